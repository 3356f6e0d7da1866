/* Stand-in for the two Windows window-system calls (user32) that syravia.net's list view callback makes:
   no Windows window system runs here. Built into libwin32.so; syravia.net.dll.config maps the entries to it. */

/* No native window answers here: every message gets 0, as DefWindowProc gives for one it does not handle. */
int SendMessageA(void *hWnd, unsigned int msg, unsigned int wParam, int lParam)
{
    return 0;
}

/* The classic Windows colours (COLORREF, 0x00BBGGRR) of the indexes it knows; 0 for another. */
unsigned int GetSysColor(int nIndex)
{
    switch (nIndex) {
    case 5:  /* COLOR_WINDOW */
    case 14: /* COLOR_HIGHLIGHTTEXT */
        return 0xFFFFFF;
    case 13: /* COLOR_HIGHLIGHT */
        return 0x6A240A;
    case 15: /* COLOR_BTNFACE */
        return 0xC8D0D4;
    case 17: /* COLOR_GRAYTEXT */
        return 0x808080;
    default: /* COLOR_WINDOWTEXT (8), COLOR_BTNTEXT (18) and the rest */
        return 0x000000;
    }
}
