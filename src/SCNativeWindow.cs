/*
 * Attaches a NativeWindow to an existing window, given either a Control or a raw HWND pointer, and
 * detaches it on Dispose or DeinitSCNW. The Control overload keeps the parent and passes its
 * handle to the pointer overload, which stores the handle and hooks it through AssignHandle.
 */
using NativeTypes;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
using System.Windows.Forms;

/// Dot Net safe wrapper for our win Native window.
/// Helper for Dot Net. This class is helper only.
public unsafe class SCNativeWindow : NativeWindow, IDisposable {
    public SCNativeWindow() {

    }

    protected unsafe HWND__* m_hWnd;//= NULL;
    protected Control m_pParent;//= NULL;

    public void InitSCNW(Control pParent, int lpWndProc) {
        m_pParent = pParent;
        // Reading Control.Handle creates the control's window if it does not exist yet.
        InitSCNW((HWND__*)pParent.Handle.ToPointer(), lpWndProc);
    }

    public void InitSCNW(HWND__* hWnd, int lpWndProc) {
        m_hWnd = hWnd;
        AssignHandle(new IntPtr(hWnd));
    }

    private void DisposeManaged() {
        DeinitSCNW();
    }

    public void DeinitSCNW() {
        ReleaseHandle();
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing)
            DisposeManaged();
    }

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
