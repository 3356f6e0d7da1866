/*
 * Lets a native module ask Windows Forms about its controls. Native code passes window, tree-item
 * and device-context handles in. Each helper finds the managed control behind a handle with
 * Control.FromHandle and answers with plain integers, native color values, OLE dates or native
 * buffers. Managed objects such as window subclassers and startup failure text are handed to
 * native code as 32-bit GCHandle values, and each one lives until a matching free call. The rest
 * of the code runs module startup and shutdown: it counts active modules, fills per-process and
 * per-appdomain exit lists, and guards the unload path so the exit callbacks run only once. Static
 * fields marked FixedAddressValueType hold this shared state.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Drawing;
using System.Security;
using System.Runtime;
using System.Threading;
using System.Security.Permissions;


internal partial class Module1 {
	/// <summary>
	/// OnAppDomainUnload swaps this from 0 to 1 with Interlocked.Exchange, so only the first unload
	/// event runs the exit work. ResetExitGuard sets it back to 0. FixedAddressValueType keeps each
	/// of these statics at one address, so native code can hold pointers to them.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitGuard;

	[FixedAddressValueType]
	internal static CrtSupport.Progress.State startupStateA;

	[FixedAddressValueType]
	internal static bool startupFlag;

	[FixedAddressValueType]
	internal static CrtSupport.Progress.State startupStateF;

	/// <summary>
	/// While this is 0, OnAppDomainUnload skips all exit work. ResetStartupCount clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int startupCount;

	[FixedAddressValueType]
	internal static CrtSupport.Progress.State startupStateK;

	[FixedAddressValueType]
	internal static CrtSupport.Progress.State startupStateN;

	/// <summary>
	/// Capacity of the per-appdomain exit list, counted in entries. _initatexit_app_domain sets it
	/// to 32.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static CrtSupport.ManagedHandleHolder managedHandle;

	/// <summary>
	/// Start of the per-appdomain exit list buffer. The list is empty while __onexitend_app_domain
	/// equals this pointer.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// One past the last registered entry. It starts equal to the begin pointer.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall, PreserveSig = true, EntryPoint = "??0?$_String_con@_W@std@@QAE@ABQBG@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe NativeTypes.NativeHandle* AssignString(NativeTypes.NativeHandle* _this, NativeTypes.NativeHandle* s);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall, PreserveSig = true, EntryPoint = "??1?$_String_con@_W@std@@QAE@XZ", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void ReleaseString(NativeTypes.NativeHandle* _this);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "?AfxThrowInvalidArgException@@YGXXZ", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void AfxThrowInvalidArgException();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "DeleteCriticalSection", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* _CriticalSection);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "SysFreeString", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void SysFreeString(char* bstrString);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "?AfxThrowOleException@@YGXJ@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void AfxThrowOleException(int _hr);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, PreserveSig = true, EntryPoint = "??3@YAXPAX@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void delete(void* _Ptr);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, PreserveSig = true, EntryPoint = "??_V@YAXPAX@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void FreeMemoryBlock(void* _Ptr);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "?AfxThrowMemoryException@@YGXXZ", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void AfxThrowMemoryException();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall, PreserveSig = true, EntryPoint = "?GetData@CAtlStringData@ATL@@QAEPADXZ", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe sbyte* GetStringBuffer(NativeTypes.AtlStringBuffer* _this);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall, PreserveSig = true, EntryPoint = "??0CAtlStringW@ATL@@QAE@ABV01@@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe NativeTypes.NativeHandle* AppendAnsiString(NativeTypes.NativeHandle* _this, sbyte* str);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall, PreserveSig = true, EntryPoint = "??0CAtlStringW@ATL@@QAE@PBDQAUIAtlStringMgr@1@@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe NativeTypes.AtlStringBuffer* InitStringBuffer(NativeTypes.AtlStringBuffer* _this, NativeTypes.IAtlStringMgr* pStringMgr);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall, PreserveSig = true, EntryPoint = "??1CAtlStringW@ATL@@QAE@XZ", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void DestroyStringBuffer(NativeTypes.AtlStringBuffer* _this);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.ThisCall, PreserveSig = true, EntryPoint = "?GetString@CAtlStringW@ATL@@QBEPBGXZ", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe NativeTypes.NativeHandle* AssignWideString(NativeTypes.NativeHandle* _this, char* pszSrc);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, PreserveSig = true, EntryPoint = "??2@YAPAXI@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void* AllocateMemory(uint _Size);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GetModuleHandleA", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe HINSTANCE__* GetModuleHandleA(sbyte* _ModuleName);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, PreserveSig = true, EntryPoint = "_strnicmp", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int strnicmp(sbyte* _Str1, sbyte* _Str2, uint _MaxCount);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GetClientRect", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int GetClientRect(HWND__* _WindowHandle, tagRECT* _Rect);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "SendMessageA", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int SendMessageA(HWND__* _WindowHandle, uint _Message, uint _WParam, int _LParam);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "PtInRect", ExactSpelling = false)]
	public static extern unsafe int PtInRect(tagRECT* _Rect, tagPOINT _P);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "SetRect", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int SetRect(tagRECT* _Rect, int _Left, int _Top, int _Right, int _Bottom);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "SystemTimeToVariantTime", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int SystemTimeToVariantTime(_SYSTEMTIME* _SystemTime, double* _VariantTime);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GetSysColor", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern uint GetSysColor(int _Index);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "?AfxGetStringManager@@YGPAVIAtlStringMgr@ATL@@XZ", ExactSpelling = false)]
	public static extern unsafe NativeTypes.IAtlStringMgr* AfxGetStringManager();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "VariantTimeToSystemTime", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int VariantTimeToSystemTime(double _VariantTime, _SYSTEMTIME* _SystemTime);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, PreserveSig = true, EntryPoint = "strncmp", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe int strncmp(sbyte* _Str1, sbyte* _Str2, uint _MaxCount);

	/// <summary>
	/// Binds the same export as AllocateMemory, so its name does not promise zeroed memory.
	/// MGetMCBoldedDates clears each element itself.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, PreserveSig = true, EntryPoint = "??2@YAPAXI@Z", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void* AllocateZeroed(uint _Size);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GdipCloneImage", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe Gdiplus.Status GdipCloneImage(Gdiplus.GpImage* p0, Gdiplus.GpImage** p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GdipDisposeImage", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe Gdiplus.Status GdipDisposeImage(Gdiplus.GpImage* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GdipAlloc", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void* GdipAlloc(uint size);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GdipCreateBitmapFromScan0", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe Gdiplus.Status GdipCreateBitmapFromScan0(int width, int height, int stride, int format, byte* scan0, Gdiplus.GpBitmap** bitmap);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "GdipFree", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void GdipFree(void* ptr);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "FindResourceA", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe HRSRC__* FindResourceA(HINSTANCE__* p0, sbyte* p1, sbyte* p2);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "SysAllocString", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe char* SysAllocString(char* v);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern unsafe int InternalDllMain(HINSTANCE__* _hDll, uint _dwReason, void* _lpReserved);

	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "?AfxIsModuleDll@@YGHXZ", ExactSpelling = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern int AfxIsModuleDll();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "?AfxGetInstanceHandleHelper@@YGPAUHINSTANCE__@@XZ", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe HINSTANCE__* AfxGetInstanceHandleHelper();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	public static extern unsafe int RawDllMain(HINSTANCE__* _hDll, uint _dwReason, void* _lpReserved);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl, PreserveSig = true, EntryPoint = "_amsg_exit", ExactSpelling = false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void _amsg_exit(int _Code);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true, EntryPoint = "Sleep", ExactSpelling = false)]
	public static extern void Sleep(uint dwMilliseconds);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void LogExceptionMessage(string message, Exception innerException);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void LogMessage(string message);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void RunNativeCleanup();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	public static extern void LinkExceptions(Exception innerException, Exception primaryException);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void RegisterUnloadHandler(EventHandler evHandler);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern void terminate();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("EXT - syravia.net/source/syravia.net.dll", PreserveSig = true, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* pExPtrs);

	/// <summary>
	/// Turns a negative HRESULT-style status into a native exception and returns quietly on
	/// success. Callers can pass a status straight through without checking it first.
	/// </summary>
	internal static void ThrowIfFailed(int hr)
	{
		// Zero and positive values count as success.
		if (hr >= 0)
		{
			return;
		}

		// This one failure code goes to the memory exception. Every other negative code reaches
		// AfxThrowOleException with the code unchanged.
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}

		AfxThrowOleException(hr);
		return;
	}

	/// <summary>
	/// Adds StaticCleanup to the exit list that _atexit_m maintains, so it runs when that list is
	/// processed at shutdown.
	/// </summary>
	internal static unsafe void RegisterExitCallback()
	{
		_atexit_m((delegate*<void>)(&StaticCleanup));
		return;
	}

	/// <summary>
	/// Thin wrapper that passes the message straight to SendMessageA and returns its result
	/// unchanged.
	/// </summary>
	internal static unsafe int SendMessage(HWND__* hWnd, uint Msg, uint wParam, int lParam)
	{
		int result = SendMessageA(hWnd, Msg, wParam, lParam) ;
		
		return result;
	}

	/// <summary>
	/// Frees memory through GDI+. Only pointers obtained from AllocNative (GdipAlloc) belong here;
	/// the allocators in this class do not mix.
	/// </summary>
	internal static unsafe void FreeNative(void* in_pVoid)
	{
		GdipFree(in_pVoid);
		return;
	}

	/// <summary>
	/// Allocates through GDI+ so the block can be released with FreeNative.
	/// </summary>
	internal static unsafe void* AllocNative(uint in_size)
	{
		void* result = GdipAlloc(in_size) ;
		
		return result;
	}

	/// <summary>
	/// Converts a native tree window handle and item handle into the managed TreeNode. Returns null
	/// when the window is not a managed control. The window is assumed to be a TreeView, and the
	/// cast throws if it is not.
	/// </summary>
	internal static unsafe TreeNode	MGetTreeItem(HWND__* hwnd, _TREEITEM* hItem)
	{
		Control	hControl = Control.FromHandle(new IntPtr(hwnd));
		TreeNode	result = null;

		if (hControl != null)
		{
			result = TreeNode.FromHandle( (TreeView)hControl, new IntPtr(hItem));
		}
		return result;
	}

	/// <summary>
	/// Reports a tree node's back color, fore color and font to native drawing code. Returns 1 when
	/// the node was found and 0 otherwise.
	/// </summary>
	internal static unsafe int MGetTreeItemInfo(HWND__* hwnd, _TREEITEM* hItem, uint* pBackColor, uint* pForeColor, HFONT__** phFont)
	{
		TreeNode	hTNode;
		int	result;

		// The three outputs are written before the null check, so the caller gets defined values
		// even for an unknown node: 0xff000000 for both colors and a null font.
		hTNode = MGetTreeItem(hwnd, hItem);

		*pBackColor = 0xff000000;
		*pForeColor =  0xff000000;
		*phFont = null;

		result = 0;

		if (hTNode != null)
		{
			Font	hFont;
			Color	crColor;

			result = 1;

			// ToHfont creates a new GDI font handle on every call, and that handle passes to the
			// native receiver.
			hFont = hTNode.NodeFont;
			if (hFont != null)
			{
				*phFont = (HFONT__*) hFont.ToHfont().ToPointer();
			}

			crColor = hTNode.BackColor;

			// Converts the ARGB value to native BGR order and drops the alpha byte. For example,
			// red is 0xFFFF0000; masking gives 0xFF0000, and the swap gives (0) | (0 << 16) |
			// (0xFF) = 0x0000FF.
			if (crColor != Color.Empty)
			{
				int i = crColor.ToArgb() & 0x00ffffff;
				int	j = (i & 0xff00) | ((i & 0xff) << 0x10) | (i >> 0x10);
				*pBackColor = (uint)j;
			}

			// The text color uses the same conversion. An empty ForeColor leaves the preset value
			// in place.
			crColor = hTNode.ForeColor;

			if (crColor != Color.Empty)
			{
				int i;
				i = crColor.ToArgb() & 0x00ffffff;
				i = (i & 0xff00) | ((i & 0xff) << 0x10) | (i >> 0x10);
				*pForeColor = (uint)i;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns 1 only when the window is a Form whose MainMenu has RightToLeft set to Yes. *cnt
	/// receives the number of top-level menu items, but only when a menu exists; otherwise it is
	/// left unchanged.
	/// </summary>
	internal static unsafe int isMenuRightToLeft(HWND__* hwnd, int*	cnt)
	{
		Control	hControl = Control.FromHandle(new IntPtr(hwnd));
		int	result = 0;

		if (hControl != null)
		{
			Form	hForm = (Form) hControl;
			if (hForm != null)
			{
				MainMenu	hMenu = hForm.Menu;
				if (hMenu != null)
				{
					*cnt = hMenu.MenuItems.Count;
					if (hForm.Menu.RightToLeft == RightToLeft.Yes)
					{
						result = 1;
					}
				}
				else
				{
					result = 0;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Moves a vertical scroll position. If the first handle is a managed control, it is treated as
	/// a VScrollBar and its Value is set. Otherwise the second handle's scrollable form is
	/// scrolled.
	/// </summary>
	internal static unsafe void MSetVScrollBarPos(HWND__* HSBwnd, HWND__* hFormWnd, int nNewPos)
	{
		Control	hControl;
		ScrollableControl	hScrollable;

		hControl = Control.FromHandle(new IntPtr(HSBwnd));
		if (hControl != null)
		{
			VScrollBar	hScrollBar;

			hScrollBar = (VScrollBar) hControl;
			hScrollBar.Value = nNewPos;
			return;
		}

		hScrollable = (ScrollableControl) Control.FromHandle(new IntPtr(hFormWnd));
		if (hScrollable != null)
		{
			// The AutoScrollPosition getter reports offsets as negative numbers, while the setter
			// expects positive ones. The X axis, which is kept as it is, is flipped back to
			// positive so that only Y changes. For example, a reading of (-30, -50) with nNewPos
			// 80 is set as (30, 80).
			Point	hPoint = hScrollable.AutoScrollPosition;

			hPoint.Y = nNewPos;
			if (hPoint.X < 0)
			{
				hPoint.X = -hPoint.X;
			}
			hScrollable.AutoScrollPosition = hPoint;
		}
		return;
	}

	/// <summary>
	/// Horizontal counterpart of MSetVScrollBarPos. It sets HScrollBar.Value, or else sets the
	/// form's X scroll offset and keeps Y by flipping its negative reading back to positive.
	/// </summary>
	internal static unsafe void MSetHScrollBarPos(HWND__* HSBwnd, HWND__* hFormWnd, int nNewPos)
	{
		Control	hControl;

		hControl = Control.FromHandle(new IntPtr(HSBwnd));
		if (hControl != null)
		{
			HScrollBar	hScrollBar;

			hScrollBar = (HScrollBar) hControl;
			hScrollBar.Value = nNewPos;
			return;
		}

		hControl = Control.FromHandle(new IntPtr(hFormWnd));
		{
			ScrollableControl	hScrollable;

			hScrollable = (ScrollableControl) hControl;
			if (hScrollable != null)
			{
				Point	hPoint = hScrollable.AutoScrollPosition;

				hPoint.X = nNewPos;
				if (hPoint.Y < 0)
				{
					hPoint.Y = -hPoint.Y;
				}
				hScrollable.AutoScrollPosition = hPoint;
			}
		}
		return;
	}

	/// <summary>
	/// Draws a PictureBox image onto a native device context while honoring the box's SizeMode.
	/// Returns 1 when something was drawn. Returns 0 when the handle is not a PictureBox or the box
	/// has no image.
	/// </summary>
	internal static unsafe int MDrawPictureBoxImage(HWND__* hWnd, HDC__* hDC)
	{
		PictureBox	hPictureBox;
		Image	hImage;
		int	result;
		result = 0;

		hPictureBox = Control.FromHandle(new IntPtr(hWnd)) as PictureBox;

		if (hPictureBox != null)
		{
			hImage = hPictureBox.Image;
			if (hImage != null)
			{
				Graphics	hGraphics;
				Rectangle	hSourceRect;
				Rectangle	hDestinationRect = new Rectangle();
				
				// The Graphics object wraps the caller's DC, so the output goes wherever the
				// native caller is painting.
				hGraphics = Graphics.FromHdc(new IntPtr(hDC));
				hSourceRect=new Rectangle(0, 0, hImage.Width, hImage.Height);
				PictureBoxSizeMode	hMode = hPictureBox.SizeMode;

				switch (hMode)
				{
				case PictureBoxSizeMode.StretchImage:
					hDestinationRect.Location = new Point(0, 0);
					hDestinationRect.Size = hPictureBox.ClientSize;
					break;

				// Centers the image within the client area. For example, a 200x100 client with a
				// 50x40 image gives an offset of ((200-50)/2, (100-40)/2) = (75, 30). The offset
				// can go negative when the image is larger than the client area.
				case PictureBoxSizeMode.CenterImage:
					hDestinationRect = hSourceRect;
					hDestinationRect.Offset((hPictureBox.ClientSize.Width - hDestinationRect.Width) / 2,(hPictureBox.ClientSize.Height - hDestinationRect.Height) / 2);
					break;

				// Every other mode draws the image at its own size from the top-left corner, with
				// no scaling.
				default:
					hDestinationRect = hSourceRect;
					break;
				}

				// The source rectangle always covers the whole image in pixels. Only the
				// destination rectangle varies by mode.
				hGraphics.DrawImage(hImage, hDestinationRect, hSourceRect, GraphicsUnit.Pixel);
				result = 1;
			}
		}
		return result;
	}

	/// <summary>
	/// Maps a button's ContentAlignment to a fixed native alignment value. The starting value 8192
	/// is returned when the handle has no managed control, and also for any alignment not listed. A
	/// non-ButtonBase control makes the cast throw.
	/// </summary>
	internal static unsafe uint MGetButtonBaseTextAlign(HWND__* HBtnWnd)
	{
		uint 	mdwTextAlignment = 8192;
		Control 	hControl;

		hControl = Control.FromHandle(new IntPtr(HBtnWnd));
		if (hControl != null)
		{
			ButtonBase hButtonBase;
			hButtonBase = (ButtonBase) hControl;

			switch (hButtonBase.TextAlign)
			{
			case ContentAlignment.MiddleCenter:
				mdwTextAlignment = 12032;
				break;

			case ContentAlignment.TopLeft:
				mdwTextAlignment = 9472;
				break;
 
			case ContentAlignment.TopRight:
				mdwTextAlignment = 9728;
				break;

			case ContentAlignment.BottomCenter:
				mdwTextAlignment = 11008;
				break;

			case ContentAlignment.BottomLeft:
				mdwTextAlignment = 10496;
				break;

			case ContentAlignment.BottomRight:
				mdwTextAlignment = 10752;
				break;

			case ContentAlignment.MiddleLeft:
				mdwTextAlignment = 11520;
				break;

			case ContentAlignment.MiddleRight:
				mdwTextAlignment = 11776;
				break;

			case ContentAlignment.TopCenter:
				mdwTextAlignment = 9984;
				break;

			default:
				break;
			}

		}

		uint result;

		result= mdwTextAlignment;
		return result;
	}

	/// <summary>
	/// Writes a date into a native COleDateTime-shaped block: the OLE automation date as a double
	/// at offset 0, then a zero int at offset 8. Only year, month and day are used, so the time of
	/// day is 0. For example, 1900-01-01 becomes 2.0. It always returns 0.
	/// </summary>
	internal static unsafe int SetOleDate(NativeTypes.COleDateTime* m, int nYear, int nMonth, int nDay)
	{
		int	result;

		*((double*) m) = new DateTime(nYear, nMonth, nDay).ToOADate();
		((int*) m)[2] = 0;

		result = 0;
		return result;
	}

	/// <summary>
	/// Copies a MonthCalendar's bolded dates into a new native array. iType 0 selects the annual
	/// dates, 1 the one-off dates and 2 the monthly dates; any other value returns null. The
	/// element count goes out through iNumElements, and the returned buffer passes to the caller.
	/// </summary>
	internal static unsafe NativeTypes.COleDateTime* MGetMCBoldedDates(HWND__* hwnd, int iType, int* iNumElements)
	{
		MonthCalendar	hMonthCalendar;
		NativeTypes.COleDateTime*	phDates;
		NativeTypes.COleDateTime*	phReturnBuffer;

		Control	hControl;
		DateTime[]	hBoldedDates;
		int	result;
		int 	iCnt;

		hControl = Control.FromHandle(new IntPtr(hwnd));
		if ((hMonthCalendar = (MonthCalendar) hControl) == null)
		{
			return null;
		}

		if (iType == 0)
		{
			hBoldedDates = hMonthCalendar.AnnuallyBoldedDates;
		}
		else if (iType == 1)
		{
			hBoldedDates = hMonthCalendar.BoldedDates;
		}
		else if (iType != 2)
		{
			return null;
		}
		else
		{
			hBoldedDates = hMonthCalendar.MonthlyBoldedDates;
		}

		// The count is published before the allocation, so the caller sees it even when the
		// returned buffer is null.
		result = hBoldedDates.Length;
		*iNumElements = result;


		uint	uiCount = (uint) result;

		// Above the cap, count times element size would not fit in 32 bits. In that case the
		// request becomes 0xffffffff instead of a wrapped-around small size.
		uint	uiAllocSize = uiCount <= 357913941 ? ((uint) (uiCount * sizeof(NativeTypes.COleDateTime))) : 0xffffffff;

		phDates = ((NativeTypes.COleDateTime*) AllocateZeroed(uiAllocSize));

		if (phDates != null)
		{
			uint	uiTemp;
			void*	pMem;

			pMem = phDates;
			// Counts down from count-1 as a signed value. With zero dates, uiTemp wraps to
			// 0xFFFFFFFF, which reads as -1, so the loop body never runs. With three dates it runs
			// for 2, 1 and 0.
			uiTemp = uiCount - 1;
			if ((int) uiTemp >= 0)
			{
				do
				{
					*((double*) pMem) = 0.0;
					((int*) pMem)[2] = 0;
					pMem = (void*) ((byte*) pMem + sizeof(NativeTypes.COleDateTime));
					uiTemp -= 1;
				} while ((int) uiTemp >= 0);

			}

			phReturnBuffer = phDates;
		}
		else
		{
			phReturnBuffer = null;
		}

		NativeTypes.COleDateTime*	phCurrent = phReturnBuffer;
		// Fills each element in order with SetOleDate, advancing one element size per date. This
		// loop uses the count in *iNumElements, not the allocation result.
		for (iCnt = 0; iCnt < *iNumElements; iCnt++)
		{
			DateTime	hDate = hBoldedDates[iCnt];

			SetOleDate(phCurrent, hDate.Year, hDate.Month, hDate.Day);
			phCurrent = (NativeTypes.COleDateTime*) ((byte*) phCurrent + sizeof(NativeTypes.COleDateTime));
		}

		return phReturnBuffer;
	}

	/// <summary>
	/// Returns a list-view item or subitem color as a native BGR value. The result starts from a
	/// native query for the list view: a message for background, or a system color for foreground.
	/// That default is replaced only when the item, and the subitem if one is given, exist in the
	/// managed list.
	/// </summary>
	internal static unsafe uint MGetLVItemColor(HWND__* hWndLV, int iItem, int iSubItem, int bForeColor)
	{
		uint	result;
		uint	retcol;
		ListView	hListView;

		retcol = (uint) Module1.SendMessageA(hWndLV, 0x1000, 0, 0);

		Color	colColor = default(Color);

		if (bForeColor != 0)
		{
			retcol = Module1.GetSysColor(8);
		}

		hListView = ((ListView) Control.FromHandle(new IntPtr(hWndLV)));
		if (hListView != null)
		{
			// Only the upper bound is checked against Items.Count. An out-of-range iItem keeps the
			// native default.
			if (iItem < hListView.Items.Count)
			{
				// Subitem 0 is the item itself, so its color comes from the ListViewItem rather
				// than from SubItems.
				if (iSubItem != 0)
				{
					if (iSubItem < hListView.Items[iItem].SubItems.Count)
					{
						if (bForeColor != 0)
						{
							colColor = hListView.Items[iItem].SubItems[iSubItem].ForeColor;
						}
						else
						{
							colColor = hListView.Items[iItem].SubItems[iSubItem].BackColor;
						}
						// Packs the color as R | G << 8 | B << 16. For example, R=0x12, G=0x34,
						// B=0x56 gives 0x563412.
						retcol = ((uint) colColor.R) | ((((uint) colColor.G) | (((uint) colColor.B) << 8)) << 8);
					}
				}
				else
				{
					if (bForeColor != 0)
					{
						colColor = hListView.Items[iItem].ForeColor;
					}
					else
					{
						colColor = hListView.Items[iItem].BackColor;
					}

					retcol = ((uint) colColor.R) | ((((uint) colColor.G) | (((uint) colColor.B) << 8)) << 8);
				}
			}
		}
		result = retcol;
		return result;
	}

	/// <summary>
	/// Reports whether subitems should be drawn with the item's own style. Returns 1 when the list
	/// view or the item cannot be found, so unknown cases fall back to the item style.
	/// </summary>
	internal static unsafe int MLVUseItemStyleForSubitems(HWND__* hWndLV, int iItem)
	{
		ListView	hListView;
		int	result;

		hListView = ((ListView) Control.FromHandle(new IntPtr(hWndLV)));
		if (hListView != null)
		{
			if (iItem < hListView.Items.Count)
			{
				if (hListView.Items[iItem].UseItemStyleForSubItems)
				{
					result = 1;
					return result;
				}
				else
				{
					result = 0;
					return result;
				}
			}
		}
		result = 1;
		return result;
	}

	/// <summary>
	/// Fills a native LOGFONTW from a list-view item's Font. Returns 1 on success and 0 when the
	/// list view or the item is missing.
	/// </summary>
	internal static unsafe int MGetLVItemLogFont(HWND__* hwnd, tagLOGFONTW* plf, int iItem)
	{
		ListView	hListView;
		SCLOGFONT	hLogFont;
		int	result;

		hListView = ((ListView) Control.FromHandle(new IntPtr(hwnd)));
		if (hListView != null)
		{
			if (iItem < hListView.Items.Count)
			{
				hLogFont = new SCLOGFONT(true);
				hListView.Items[iItem].Font.ToLogFont(hLogFont);
				// The face name is copied from Font.Name after ToLogFont, so the native structure
				// carries the managed font's name.
				hLogFont.lfFaceName = hListView.Items[iItem].Font.Name;
				hLogFont.GetLogFontW(plf);

				result = 1;
				return result;
			}
		}
		result = 0;
		return result;
	}

	/// <summary>
	/// Returns 1 when the window is a CheckBox drawn with button appearance, and 0 when no managed
	/// control exists or the appearance is normal.
	/// </summary>
	internal static unsafe int MIsCheckButtonLike(HWND__* hWndCheck)
	{
		Control	hControl;
		CheckBox	hCheckBox;
		int	result;

		hControl = Control.FromHandle(new IntPtr(hWndCheck));
		if (hControl == null)
		{
			result = 0;
			return result;
		}

		hCheckBox = (CheckBox) hControl;

		if (hCheckBox.Appearance == Appearance.Button)
		{
			result = 1;
			return result;
		}

		result = 0;
		return result;
	}

	/// <summary>
	/// Same test as MIsCheckButtonLike, but for a RadioButton.
	/// </summary>
	internal static unsafe int MIsRadioButtonLike(HWND__* hWndRadio)
	{
		Control	hControl;
		RadioButton	hRadioButton;
		int	result;

		hControl = Control.FromHandle(new IntPtr(hWndRadio));
		if (hControl == null)
		{
			result = 0;
			return result;
		}

		hRadioButton = (RadioButton) hControl;

		if (hRadioButton.Appearance == Appearance.Button)
		{
			result = 1;
			return result;
		}

		result = 0;
		return result;
	}

	/// <summary>
	/// Returns 1 only for a Form that has a MainMenu attached. Other controls and menuless forms
	/// give 0.
	/// </summary>
	internal static unsafe int MIsMenu(HWND__* hwnd)
	{
		Control	hControl;
		Form	hForm;
		int	result;

		hControl = Control.FromHandle(new IntPtr(hwnd));
		if (hControl != null)
		{
			hForm = hControl as Form;
			if (hForm != null)
			{
				if (hForm.Menu != null)
				{
					result = 1;
					return result;
				}
			}
		}

		result = 0;
		return result;
	}

	/// <summary>
	/// Gives the alignment of one status bar panel as 0 for left or default, 1 for center and 2 for
	/// right.
	/// </summary>
	internal static unsafe uint MGetStatusBarItemAlignment(HWND__* Hwnd, int nIndex)
	{
		Control	hControl;
		StatusBar	hStatusBar;
		StatusBarPanel	hPanel;

		hControl = Control.FromHandle(new IntPtr(Hwnd));
		if (hControl != null)
		{
			hStatusBar = hControl as StatusBar;
			if (hStatusBar != null)
			{
				// A bar that hides its panels, or has none, reports 0 without reading nIndex.
				if (!hStatusBar.ShowPanels || (hStatusBar.Panels.Count == 0))
				{
					return 0;
				}
				hPanel = hStatusBar.Panels[nIndex];

				if (hPanel != null)
				{
					switch (hPanel.Alignment)
					{
					case	HorizontalAlignment.Center:
						return 1;

					case	HorizontalAlignment.Right:
						return 2;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 when a managed control owns the window handle, otherwise 0.
	/// </summary>
	internal static unsafe int MIsDotNetControl(HWND__* Hwnd)
	{
		Control	hControl;
		int	result;

		hControl = Control.FromHandle(new IntPtr(Hwnd));
		if (hControl==null)
		{
			result = 0;
			return result;
		}

		result = 1;
		return result;
	}

	/// <summary>
	/// Returns 1 for a Form with any border style other than None, and 0 for borderless forms and
	/// for anything that is not a Form.
	/// </summary>
	internal static unsafe int MIsWindowFrame(HWND__* hwnd)
	{
		Control	hControl;
		Form	hForm;

		hControl = Control.FromHandle(new IntPtr(hwnd));
		if (hControl != null)
		{
			hForm = hControl as Form;
			if (hForm != null)
			{
				if (hForm.FormBorderStyle != FormBorderStyle.None)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Translates a CheckedListBox item state into 0 for unchecked, 1 for checked and 2 for
	/// indeterminate. A missing control also gives 0.
	/// </summary>
	internal static unsafe int MGetCLBItemCheckState(HWND__* hWnd, int iItem)
	{
		CheckedListBox hCheckedListBox;
		int result;
		result = 0;

		hCheckedListBox = (CheckedListBox) Control.FromHandle(new IntPtr(hWnd));
		if (hCheckedListBox != null)
		{
			CheckState	hCheckState = hCheckedListBox.GetItemCheckState(iItem);

			if (hCheckState == CheckState.Checked)
			{
				result = 1;
			}
			else if (hCheckState == CheckState.Indeterminate)
			{
				result = 2;
			}
		}
		return result;
	}

	/// <summary>
	/// Attaches an SCNativeWindow to the window with the given native window procedure. It returns
	/// a GCHandle value as an int that native code must keep. The same value is passed to
	/// MSCNWDefWndProc for default processing and finally to MUnsubclassWindow, which disposes the
	/// wrapper and frees the handle.
	/// </summary>
	internal static unsafe int MSubclassWindow(HWND__* hWnd, int lpWndProc)
	{
		SCNativeWindow	hSCNativeWnd;

		GCHandle	hHandle;
		int	result;
		Control	hControl = Control.FromHandle(new IntPtr(hWnd));
		
		hSCNativeWnd = new SCNativeWindow();

		if (hControl != null)
		{
			// A managed control is attached through the control object. A purely native window is
			// attached through its raw handle.
			hSCNativeWnd.InitSCNW(hControl, lpWndProc);
		}
		else
		{
			hSCNativeWnd.InitSCNW(hWnd, lpWndProc);
		}

		// The GCHandle is the only thing keeping the wrapper alive between native calls, so it
		// must not be freed before unsubclassing.
		hHandle = GCHandle.Alloc(hSCNativeWnd);

		result = ((IntPtr) hHandle).ToInt32();

		return result;
	}

	/// <summary>
	/// Counterpart of MSubclassWindow. It disposes the subclasser and then frees the handle, so the
	/// int must not be used again afterwards.
	/// </summary>
	internal static void MUnsubclassWindow(int lptrSCNW)
	{
		GCHandle	hHandle;
		SCNativeWindow	hSCNativeWindow;

		hHandle = (GCHandle) new IntPtr(lptrSCNW);
		hSCNativeWindow = (SCNativeWindow) hHandle.Target;
		hSCNativeWindow.Dispose();
		hHandle.Free();
	}

	/// <summary>
	/// Forwards a message to the subclassed window's default procedure and returns the message
	/// Result as an int. A handle whose target is null gives 0 instead.
	/// </summary>
	internal static unsafe int MSCNWDefWndProc(int lptrSCNW, HWND__* hWnd, int message, uint wParam, int lParam)
	{
		GCHandle	hHandle;
		hHandle = GCHandle.FromIntPtr(new IntPtr(lptrSCNW));
		SCNativeWindow	hSCNativeWindow;

		hSCNativeWindow = (SCNativeWindow) hHandle.Target;

		if (hSCNativeWindow == null)
		{
			return 0;
		}

		Message hMessage=new Message();
		hMessage.HWnd = new IntPtr(hWnd);
		hMessage.Msg = message;
		// wParam is converted through int, so values above int.MaxValue keep their bit pattern as
		// a negative IntPtr.
		hMessage.WParam = new IntPtr((int) wParam);
		hMessage.LParam = new IntPtr(lParam);


		hSCNativeWindow.DefWndProc(ref hMessage);
		int result;
		result = hMessage.Result.ToInt32();

		return result;
	}

	/// <summary>
	/// Fills a two-int record: the first slot holds the AfxIsModuleDll flag and the second the
	/// instance handle. When the flag is nonzero, InternalDllMain runs with reason 1.
	/// UnloadPostDllMain later reads the same record to make the matching reason 0 call.
	/// </summary>
	internal static unsafe PostDllMain* InitPostDllMain(PostDllMain* m)
	{
		*((int*) m) = 0;
		int i= AfxIsModuleDll();
		*((int*)m)=i;
		HINSTANCE__* j = AfxGetInstanceHandleHelper();
		((int*) m)[1] = (int) j;

		if (*((int*) m) != 0)
		{
			InternalDllMain(j, 1, null);
		}

		return m;
	}

	/// <summary>
	/// Issues the reason 0 InternalDllMain call with the handle saved at init. Nothing happens when
	/// the module was not flagged as a DLL.
	/// </summary>
	internal static unsafe void UnloadPostDllMain(PostDllMain* m)
	{
		if (*((int*) m) != 0)
		{
			InternalDllMain((HINSTANCE__*) ((int*) m)[1], 0, null);
		}
	}

	/// <summary>
	/// Runs RawDllMain with reason 1 only. No shutdown call is registered here, unlike
	/// RegisterRawStartup.
	/// </summary>
	internal static unsafe PostRawDllMain* InitPostRawDllMain(PostRawDllMain* m)
	{
		RawDllMain(null, 1, null);
		return m;
	}

	/// <summary>
	/// Runs RawDllMain with reason 1 now and registers RawShutdown, so the reason 0 call follows at
	/// exit.
	/// </summary>
	internal static unsafe void RegisterRawStartup()
	{
		RawDllMain(null, 1, null);
		_atexit_m((delegate*<void>)(&RawShutdown));
		return;
	}

	internal static unsafe void RawShutdown()
	{
		RawDllMain(null, 0, null);
		return;
	}

	/// <summary>
	/// Returns true when __native_dllmain_reason is uint.MaxValue, or when __native_vcclrit_reason
	/// is anything but uint.MaxValue. Otherwise it returns true only when the dllmain reason is
	/// neither 1 nor 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeRuntimeActive()
	{
		bool result;

		if (__native_dllmain_reason == uint.MaxValue)
		{
			result = true;
			return result;
		}

		if (__native_vcclrit_reason != uint.MaxValue)
		{
			result = true;
			return result;
		}
				
		result = ((__native_dllmain_reason != 1) && (__native_dllmain_reason != 0));
		return result;
	}

	/// <summary>
	/// Always returns 0; the cookie argument is not read.
	/// </summary>
	internal static unsafe int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, this is true when the default domain is not yet
	/// initialized, or when the first domain is not initialized and native startup is still
	/// uninitialized.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunStartupCleanup()
	{
		bool result;
		if (((IsDefaultAppDomain() && (!defaultDomainInitialized)) || (IsFirstAppDomain() && (!firstDomainInitialized)) && (__native_startup_state == __enative_startup_state.__uninitialized)))
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal static void ResetStartupCount()
	{
		startupCount = 0;
		return;
	}

	internal static void ResetExitGuard()
	{
		exitGuard = 0;
		return;
	}

	internal static void ClearStartupFlag()
	{
		startupFlag = false;
		return;
	}

	internal static void ResetStartupStateK()
	{
		startupStateK = CrtSupport.Progress.State.Uninitialized;
		return;
	}

	internal static void ResetStartupStateF()
	{
		startupStateF = CrtSupport.Progress.State.Uninitialized;
		return;
	}

	internal static void ResetStartupStateN()
	{
		startupStateN = CrtSupport.Progress.State.Uninitialized;
		return;
	}

	internal static void ResetStartupStateA()
	{
		startupStateA = CrtSupport.Progress.State.Uninitialized;
		return;
	}

	/// <summary>
	/// Stores the failure text in the slot first and only then initializes the default domain. If
	/// that step throws, any message later read from the slot names this stage.
	/// </summary>
	internal static unsafe void OnDefaultAppDomainLoadFailed(CrtSupport.LanguageSupport* m)
	{
		SetHandleMessage((HandleSlot*) m, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
		return;
	}

	/// <summary>
	/// Stores the stage text, then hooks OnAppDomainUnload to the unload notification.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void OnUnloadRegistrationFailed(CrtSupport.LanguageSupport* m)
	{
		SetHandleMessage((HandleSlot*) m, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(new EventHandler(OnAppDomainUnload));
		return;
	}

	internal static void OnAppExit()
	{
		_app_exit_callback();
		return;
	}

	/// <summary>
	/// Runs the exit callbacks and clears both domain-initialized flags. _cexit runs only while
	/// needsCexit is set, and clearing the flag afterwards stops a second call from repeating it.
	/// </summary>
	internal static unsafe int OnExitCallback(void* cookie)
	{
		_exit_callback();
		defaultDomainInitialized = false;

		if (needsCexit)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			needsCexit = false;
		}
		firstDomainInitialized = false;

		return 0;
	}

	/// <summary>
	/// Runs the exit work once per startup. A zero startupCount skips everything, and the exitGuard
	/// swap lets only the first caller through. The module that brings activeModuleCount down to
	/// zero also runs OnLastModuleUnload.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnAppDomainUnload(object source, EventArgs arguments)
	{
		if (startupCount!=0&&Interlocked.Exchange(ref exitGuard, 1)==0)
		{
			bool	bLastModule=Interlocked.Decrement(ref activeModuleCount)==0;

			_app_exit_callback();

			if (bLastModule)
			{
				OnLastModuleUnload();
			}
		}
		return;
	}

	/// <summary>
	/// Undoes the activeModuleCount increment made by StartNativeModule and runs the exit
	/// callbacks. Any exception raised during this cleanup is linked to the startup exception with
	/// LinkExceptions instead of replacing it.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void ReleaseOnFailure(CrtSupport.LanguageSupport* m, Exception innerException)
	{
		try
		{
			bool bExit = Interlocked.Decrement(ref activeModuleCount) == 0;

			OnAppExit();

			if (bExit)
			{
				OnLastModuleUnload();
			}	
		}
		catch(Exception xEx1)
		{
			LinkExceptions(innerException, xEx1);
		}
		catch
		{
			LinkExceptions(innerException, null);
		}

		return;
	}

	/// <summary>
	/// Starts the module, with failure text staged in the handle slot. On any throw the count is
	/// rolled back only if it was raised, and the slot text is logged with the exception.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal static unsafe void StartNativeModule(CrtSupport.LanguageSupport* m)
	{
		bool  bVar = false;

		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetHandleMessage((HandleSlot*) m, "The C++ module failed to load.\n");

			// The increment and the flag sit in the finally block of an empty try inside a
			// constrained region. A thread abort therefore cannot fall between them, so bVar
			// always tells whether ReleaseOnFailure must decrement.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref activeModuleCount);
				bVar = true;
			}

			InitializeLanguageSupport(m);
		}
		catch(Exception xEx3)
		{
			if(bVar)
			{
				ReleaseOnFailure(m, xEx3);
			}
			LogExceptionMessage(GetHandleMessage((HandleSlot*) m), xEx3);
		}
		catch
		{
			if (bVar)
			{
				ReleaseOnFailure(m, null);
			}

			LogExceptionMessage(GetHandleMessage((HandleSlot*) m), null);
		}

		return;
	}

	/// <summary>
	/// Allocates the message handle in the first word of the block. It must run before any
	/// SetHandleMessage or GetHandleMessage call on it.
	/// </summary>
	internal static unsafe CrtSupport.LanguageSupport* PinLanguageSupport(CrtSupport.LanguageSupport* m)
	{
		AllocHandleSlot((HandleSlot*) m);
		return m;
	}

	internal static unsafe void UnpinLanguageSupport(CrtSupport.LanguageSupport* m)
	{
		FreeHandleSlot((HandleSlot*) m);
		return;
	}

	/// <summary>
	/// Stores a new GCHandle with a null target as an int in the first word. The slot then holds
	/// whatever SetHandleMessage puts there until FreeHandleSlot runs.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe HandleSlot* AllocHandleSlot(HandleSlot* m)
	{
		IntPtr	value_1;

		value_1 = (IntPtr) GCHandle.Alloc(null);
		*((int*) m) = (int) value_1.ToPointer();

		return m;
	}

	/// <summary>
	/// Frees the stored GCHandle and zeroes the word, so the slot holds no stale handle afterwards.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe void FreeHandleSlot(HandleSlot* m)
	{
		GCHandle	value_1;
		IntPtr		value_2;

		value_2 = new IntPtr(*((int*) m));
		value_1 = (GCHandle) value_2;

		value_1.Free();
		*((int*) m) = 0;

		return;
	}

	/// <summary>
	/// Replaces the slot's target string. Returning m allows calls to be chained.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe HandleSlot* SetHandleMessage(HandleSlot* m, string t)
	{
		GCHandle	value_1;
		IntPtr		value_2;

		value_2 = new IntPtr(*((int*) m));
		value_1 = (GCHandle) value_2;

		value_1.Target = t;
		return m;
	}

	/// <summary>
	/// Reads back the last string stored with SetHandleMessage. The result is null if none was set.
	/// </summary>
	internal static unsafe string GetHandleMessage(HandleSlot* m)
	{
		IntPtr	value_1;
		GCHandle	value_2;

		value_1 = new IntPtr(*((int*) m));
		value_2 = (GCHandle) value_1;

		return (string) value_2.Target;
	}

	/// <summary>
	/// Registers AppDomainUnwind on the per-appdomain exit list, not the process list.
	/// </summary>
	internal static unsafe void RegisterAppDomainExit()
	{
		_atexit_m_appdomain((delegate*<void>)(&AppDomainUnwind));
		return;
	}

	/// <summary>
	/// Initializes atexit support only when it is not already ready, then checks again. It returns
	/// true only if support is ready after that attempt.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	internal static bool EnsureAtexitReady()
	{
		bool	bVar;

		bVar = IsAtexitInitialized();
		if (!bVar)
		{
			InitializeAtexit();
		}
		bVar = IsAtexitInitialized();
		
		return bVar;		
	}

	/// <summary>
	/// Allocates 128 bytes for the process exit list. With 4-byte entries that gives 32 slots,
	/// matching exitListSize. Begin equals end, so the list starts empty. Returns 0 when atexit
	/// support could not be made ready.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_m()
	{

		int result=0;
		
		if (EnsureAtexitReady())
		{
			exitListBegin = (delegate*<void>*) Marshal.AllocHGlobal(128).ToPointer();
			exitListEnd = exitListBegin;
			exitListSize = 32;
			result = 1;
		}

		return result;
	}

	/// <summary>
	/// Sets up the per-appdomain list the same way as _initatexit_m, with 128 bytes and 32 slots.
	/// Unlike _initatexit_m, it reports 1 whether or not the list was allocated.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe int _initatexit_app_domain()
	{
		if (EnsureAtexitReady())
		{
			__onexitbegin_app_domain = (delegate*<void>*) Marshal.AllocHGlobal(128).ToPointer();
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32;
		}
		return 1;
	}

	/// <summary>
	/// Returns the stored handle as a boxed GCHandle, or null when the first word is 0.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe ValueType GetHandleTarget(CrtSupport.ManagedHandleHolder* m)
	{
		int i = *((int*) m);
		if (i!=0)
		{
			return GCHandle.FromIntPtr(new IntPtr(i));
		}
		return null;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtSupport.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata method token of this module. It resolves the token to
	/// a method handle and returns that method's native entry point.
	/// </summary>
	[DebuggerStepThrough]
	internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		IntPtr	value_1;
		RuntimeMethodHandle	value_2;
		ModuleHandle	value_3;

		value_3 = GetThisModuleHandle();
		value_2 = value_3.ResolveMethodHandle((int) methodToken);

		value_1 = value_2.GetFunctionPointer();

		return (delegate*<void*>) value_1.ToPointer();
	}
}
