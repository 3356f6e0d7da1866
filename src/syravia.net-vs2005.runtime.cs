/*
 * Keeps two exit lists of function pointers, one for the process and one for the app domain, each
 * an unmanaged block tracked by begin and end pointers and a capacity. Callbacks are appended
 * under atexitLock and the block grows by doubling. RunExitList calls them newest first and then
 * frees the block. The other members record start-up state: whether native start-up ran, whether
 * the default and first app domains are set up, and how many modules are active.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

// The C++ runtime's start-up and shutdown plumbing of the mixed-mode build: the exit lists and the
// state of the module in the process and the app domain. Nothing in this build starts it.
internal partial class Module1
{
	/// <summary>
	/// exitListBegin points to the first stored callback and exitListEnd to the next free slot, so
	/// end minus begin is the count; exitListSize is the capacity in entries.
	/// </summary>
	internal static unsafe delegate*<void>* exitListBegin;

	internal static unsafe delegate*<void>* exitListEnd;

	internal static uint exitListSize;

	internal static object atexitLock;

	internal static uint __native_dllmain_reason = uint.MaxValue;

	internal static uint __native_vcclrit_reason = uint.MaxValue;

	internal static __enative_startup_state __native_startup_state;

	internal static bool defaultDomainInitialized;

	internal static bool firstDomainInitialized;

	internal static bool needsCexit;

	internal static int activeModuleCount;

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsAtexitInitialized()
	{
		bool result = atexitLock != null;

		return result;
	}

	internal static void InitializeAtexit()
	{
		// CompareExchange stores a new object only while atexitLock is null, so racing callers all
		// lock the same object and later calls change nothing.
		Interlocked.CompareExchange(ref atexitLock, new object(), null);
		return;
	}

	internal static unsafe void _atexit_m(delegate*<void> func)
	{
		AppendExitList(ref exitListBegin, ref exitListEnd, ref exitListSize, func);
		return;
	}

	internal static unsafe void _atexit_m_appdomain(delegate*<void> func)
	{
		AppendExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain, func);
		return;
	}

	internal static unsafe void AppendExitList(ref delegate*<void>* begin, ref delegate*<void>* end, ref uint size, delegate*<void> func)
	{
		// InitializeAtexit must have run first, because lock on a null reference throws
		// ArgumentNullException.
		lock (atexitLock)
		{
			uint	count = (uint) (end - begin);

			// The block is full when count equals size. With size 4 and four callbacks stored,
			// size becomes 8, the block is reallocated to 8 pointer slots, and end is rebuilt from
			// the new begin because the block may have moved.
			if (count == size)
			{
				size *= 2;
				begin = (delegate*<void>*) Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr(size * sizeof(delegate*<void>))).ToPointer();
				end = begin + count;
			}
			*end = func;
			end++;
		}
		return;
	}

	internal static unsafe void _exit_callback()
	{
		RunExitList(ref exitListBegin, ref exitListEnd);
		return;
	}

	internal static unsafe void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
		return;
	}

	internal static unsafe void RunExitList(ref delegate*<void>* begin, ref delegate*<void>* end)
	{
		if (begin == null)
		{
			return;
		}

		// Callbacks run newest first: with f and then g registered, g runs before f.
		while (end > begin)
		{
			end--;
			(*end)();
		}
		// Nulling both pointers after the free makes a second call stop at the null check instead
		// of running or freeing the list again.
		Marshal.FreeHGlobal(new IntPtr(begin));
		begin = null;
		end = null;
		return;
	}

	internal static unsafe void StaticCleanup()
	{
		// fixed pins managedHandle so the pointer handed on stays valid, and the slot is freed
		// only while it still has a target.
		fixed (CrtSupport.ManagedHandleHolder* pHolder = &managedHandle)
		{
			if (GetHandleTarget(pHolder) != null)
			{
				FreeHandleSlot((HandleSlot*) pHolder);
			}
		}
		return;
	}

	internal static void AppDomainUnwind()
	{
		ResetStartupStateA();
		ResetStartupStateF();
		ResetStartupStateK();
		ResetStartupStateN();
		ClearStartupFlag();
		return;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDefaultAppDomain()
	{
		bool result = AppDomain.CurrentDomain.IsDefaultAppDomain();

		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsFirstAppDomain()
	{
		bool result = activeModuleCount == 1;

		return result;
	}

	internal static void InitializeDefaultDomain()
	{
		firstDomainInitialized = true;

		// Only the first call moves the state out of uninitialized and sets needsCexit, while
		// defaultDomainInitialized is set on every call.
		if (__native_startup_state == __enative_startup_state.__uninitialized)
		{
			__native_startup_state = __enative_startup_state.__initialized;
			needsCexit = true;
		}

		_initatexit_m();
		RegisterExitCallback();
		defaultDomainInitialized = true;
		return;
	}

	internal static unsafe void OnLastModuleUnload()
	{
		OnExitCallback(null);
		return;
	}

	internal static unsafe void InitializeLanguageSupport(CrtSupport.LanguageSupport* m)
	{
		OnDefaultAppDomainLoadFailed(m);

		SetHandleMessage((HandleSlot*) m, "The C++ module failed to load during appdomain initialization.\n");
		_initatexit_app_domain();
		RegisterAppDomainExit();

		OnUnloadRegistrationFailed(m);
		startupCount = 1;
		return;
	}
}
