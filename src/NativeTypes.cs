/*
 * Declares fixed-size placeholder structs and small enums that give native handles, buffers and
 * Win32 structures a managed name. None of the structs has fields: StructLayout Size alone sets
 * the byte count, so sizeof and pointer arithmetic see a block of that length, while its content
 * is reached only through pointers. Two of the three enums declare only their zero member.
 */
using System.Runtime.InteropServices;

// The native types that the managed side of syravia.net.dll passes through, at their size in the 32-bit build.

[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct HWND__ {
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HDC__ {
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HFONT__ {
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HINSTANCE__ {
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HRSRC__ {
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct _TREEITEM {
}

/// <summary>
/// 16 bytes: four 32-bit coordinates, which are left, top, right and bottom.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct tagRECT {
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct tagPOINT {
}

/// <summary>
/// 16 bytes: eight 16-bit fields, from year down to milliseconds.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _SYSTEMTIME {
}

/// <summary>
/// 92 bytes: five ints (20), then eight bytes (28), then a 32-character UTF-16 face name (64),
/// which is the layout SCLOGFONT.GetLogFontW writes into.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 92)]
internal struct tagLOGFONTW {
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _RTL_CRITICAL_SECTION {
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _EXCEPTION_POINTERS {
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct PostDllMain {
}

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct PostRawDllMain {
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HandleSlot {
}

/// <summary>
/// Starts at zero with __uninitialized, so a zeroed value reads as not yet initialized.
/// </summary>
internal enum __enative_startup_state {
    __uninitialized,
    __initialized
}

namespace NativeTypes {
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct AtlStringBuffer {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct IAtlStringMgr {
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct COleDateTime {
    }
}

namespace Gdiplus {
    internal enum Status {
        Ok
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct GpImage {
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct GpBitmap {
    }
}

namespace CrtSupport {
    internal struct Progress {
        internal enum State {
            Uninitialized
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct ManagedHandleHolder {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport {
    }

    internal struct ThisModule {
    }
}
