using System;
using System.Runtime.InteropServices;

/// The managed LOGFONT: Font.ToLogFont fills it, GetLogFontW copies it into the native LOGFONTW.
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal unsafe class SCLOGFONT {
    public int lfHeight;
    public int lfWidth;
    public int lfEscapement;
    public int lfOrientation;
    public int lfWeight;
    public byte lfItalic;
    public byte lfUnderline;
    public byte lfStrikeOut;
    public byte lfCharSet;
    public byte lfOutPrecision;
    public byte lfClipPrecision;
    public byte lfQuality;
    public byte lfPitchAndFamily;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string lfFaceName;

    // Every field starts zeroed, as the native ZeroMemory would leave them.
    public SCLOGFONT(bool bZeroed) {
    }

    public void GetLogFontW(tagLOGFONTW* plf) {
        Marshal.StructureToPtr(this, new IntPtr(plf), false);
    }
}
