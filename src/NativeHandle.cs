/*
 * Exposes a 4-byte sequential native handle struct whose copy and release operations forward by
 * pointer to Module1 string routines.
 */
using System.Runtime.InteropServices;

namespace NativeTypes {
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct NativeHandle {
        public static unsafe void CopyTo(NativeHandle* m, NativeHandle* t) {
            Module1.AssignString(m, t);
        }

        public static unsafe void Release(NativeHandle* m) {
            Module1.ReleaseString(m);
        }
    }
}
