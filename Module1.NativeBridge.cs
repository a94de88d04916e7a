/*
 * Connects native code in SpellNative.dll to the managed runtime through P/Invoke declarations,
 * load and unload bookkeeping, and helpers that read native structs at fixed byte offsets. Loading
 * goes through LoadNativeModule, which stores a failure message, raises the shared domainCount and
 * then runs InitializeNative; any failure goes to HandleUnloadFailure, which lowers the count
 * again. A native support struct keeps a 32-bit GCHandle in its first four bytes, and that handle
 * holds the current error message string. Native menu structs keep an int index into
 * Globals.dnmContainerList at offset 0 and a tag pointer at offset 4, and every menu accessor
 * resolves its WinForms control through that index. The list helpers walk a native doubly linked
 * list whose head node pointer is at offset 20 and whose element count is at offset 24.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Spell.Menu;
internal partial class Module1
{
    /// <summary>
    /// OnAppDomainUnload swaps this from 0 to 1 with Interlocked.Exchange, so once unloadEventCount
    /// is nonzero only the first call gets past the guard; ResetExitGuard sets it back to 0.
    /// </summary>
    [FixedAddressValueType()]
    internal static int exitGuard;

    [FixedAddressValueType()]
    internal static CrtImplementationDetails.Progress.State importState;

    [FixedAddressValueType()]
    internal static bool unloadRegistered;

    [FixedAddressValueType()]
    internal static CrtImplementationDetails.Progress.State exitState;

    /// <summary>
    /// While this is 0, OnAppDomainUnload does nothing at all, and the &amp;&amp; short-circuit
    /// means exitGuard is not touched in that case.
    /// </summary>
    [FixedAddressValueType()]
    internal static int unloadEventCount;

    [FixedAddressValueType()]
    internal static CrtImplementationDetails.Progress.State loadState;

    [FixedAddressValueType()]
    internal static CrtImplementationDetails.Progress.State unloadState;

    /// <summary>
    /// GetNativeHandleValue rebuilds a GCHandle from this when it is non-null; EnsureNativeHandle
    /// sets it to zero when it creates a new domain handle value.
    /// </summary>
    [FixedAddressValueType()]
    internal unsafe static void* handleCookie;

    /// <summary>
    /// EnsureNativeHandle raises this and ReleaseNativeHandle lowers it; ClearDomainHandleValue
    /// runs only on the release that brings it to exactly 0.
    /// </summary>
    [FixedAddressValueType()]
    internal static int referenceCount;

    [MethodImpl( MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe static extern void* _getFiberPtrId();

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void _amsg_exit(int p0);

    [MethodImpl( MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void __security_init_cookie();

    /// <summary>
    /// _initatexit_app_domain sets this to 32 together with a 128-byte block, which gives 32 slots
    /// of four bytes each.
    /// </summary>
    [FixedAddressValueType()]
    internal static uint __exit_list_size_app_domain;

    /// <summary>
    /// Holds the start of the exit list in the form _encode_pointer returns; the list is empty when
    /// __onexitend_app_domain is equal to this value, which is how _initatexit_app_domain leaves
    /// it.
    /// </summary>
    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitbegin_app_domain;

    [FixedAddressValueType()]
    internal unsafe static delegate*<void>* __onexitend_app_domain;

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void Sleep(uint p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void ReportFatalError(string p0, System.Exception p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void ReportFatalMessage(string p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void RaiseAbort();

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void ReportNestedFailure(System.Exception p0, System.Exception p1);

    /// <summary>
    /// RegisterUnloadEvents passes OnAppDomainUnload here, so that method becomes the managed side
    /// of unload notification.
    /// </summary>
    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void RegisterUnloadHandler(System.EventHandler p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void _cexit();

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void terminate();

    /// <summary>
    /// With CallingConvention.ThisCall the first argument goes to the native code as its this
    /// pointer, and the same holds for every ThisCall import below.
    /// </summary>
    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std._Yarn* AssignIterator(std._Yarn* p0, std._Yarn* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DestroyIterator(std._Yarn* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* Allocate(uint p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void delete(void* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void FreeBlock(void* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std.exception* AssignException(std.exception* p0, std.exception* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DestroyException(std.exception* p0);

    /// <summary>
    /// _initatexit_m and _initatexit_app_domain store the start of their exit lists only in the
    /// form this call returns.
    /// </summary>
    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* _encode_pointer(void* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* _decode_pointer(void* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void* _encoded_null();

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std._Yarn* AssignIteratorFromString(std._Yarn* p0, sbyte* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std.Buffer* InitString(std.Buffer* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std.Buffer* AssignString(std.Buffer* p0, char* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std.Buffer* CopyString(std.Buffer* p0, std.Buffer* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void DestroyString(std.Buffer* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std.Buffer* ConcatString(std.Buffer* p0, std.Buffer* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static int __CxxQueryExceptionSize();

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __CxxDetectRethrow(void* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.StdCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public extern static void _invalid_parameter_noinfo();

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std.exception* ConstructException(std.exception* p0, sbyte** p1);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static std.exception* DefaultException(std.exception* p0);

    [DllImport("SpellNative.dll", SetLastError=true, CallingConvention=CallingConvention.ThisCall)]
    [MethodImpl( MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity()]
    public unsafe extern static sbyte* ExceptionMessage(std.exception* p0);

    /// <summary>
    /// Returns true when the DllMain reason is uint.MaxValue, or when the vcclrit reason is
    /// anything other than uint.MaxValue; otherwise it is true unless the DllMain reason is 0 or 1.
    /// Example: a DllMain reason of 1 with a vcclrit reason of uint.MaxValue gives false, and a
    /// DllMain reason of 3 with the same vcclrit reason gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeShutdownPending()
    {
        if(__native_dllmain_reason == uint.MaxValue)
            return true;
        if(__native_vcclrit_reason != uint.MaxValue)
            return true;
        return (__native_dllmain_reason != 1u) && (__native_dllmain_reason != 0u);
    }

    internal unsafe static int NoOpExitCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// True either in the default domain before domainNativeInitialized is set, or inside DllMain
    /// before the default domain is initialized while the native startup state is still
    /// __uninitialized.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunNativeCleanup()
    {
        return (IsDefaultDomain() && !domainNativeInitialized) || (IsInDllMain() && !defaultDomainInitialized && (__native_startup_state == __enative_startup_state.__uninitialized));
    }

    /// <summary>
    /// Once this sets the count to 0, later OnAppDomainUnload calls skip all teardown until the
    /// count is raised again.
    /// </summary>
    internal static void ResetUnloadEventCount()
    {
        unloadEventCount = 0;
    }

    internal static void ResetExitGuard()
    {
        exitGuard = 0;
    }

    internal static void ResetUnloadRegistered()
    {
        unloadRegistered = false;
    }

    internal static void ResetLoadState()
    {
        loadState = 0;
    }

    internal static void ResetExitState()
    {
        exitState = 0;
    }

    internal static void ResetUnloadState()
    {
        unloadState = 0;
    }

    internal static void ResetImportState()
    {
        importState = 0;
    }

    /// <summary>
    /// The message is stored before InitializeDefaultDomain runs, so if that call throws,
    /// GetNativeErrorMessage returns this text rather than an earlier one.
    /// </summary>
    internal unsafe static void ReportDefaultDomainLoadFailure(CrtImplementationDetails.LanguageSupport* support)
    {
        SetNativeErrorMessage((NativeHandle*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    /// <summary>
    /// The message is set before the handler is registered, so a throw from RegisterUnloadHandler
    /// leaves this text in the support handle.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* support)
    {
        SetNativeErrorMessage((NativeHandle*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUnloadHandler(OnAppDomainUnload);
    }

    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Always returns 0. domainNativeInitialized and defaultDomainInitialized are cleared whether
    /// or not crtStartedByModule was set.
    /// </summary>
    internal unsafe static int RunProcessExit(void* cookie)
    {
        // Exit callbacks run first; _cexit and the reset to __uninitialized happen only if
        // crtStartedByModule is set, so native state is torn down once.
        _exit_callback();
        domainNativeInitialized = false;
        if(crtStartedByModule)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            crtStartedByModule = false;
        }
        defaultDomainInitialized = false;
        return 0;
    }

    /// <summary>
    /// Each call that passes both checks runs _app_exit_callback; the final teardown runs only for
    /// the last domain. Example: with domainCount at 2 the decrement gives 1, so only the exit
    /// callback runs, and later calls are stopped by exitGuard until ResetExitGuard runs.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod()]
    internal static void OnAppDomainUnload(object source, EventArgs arguments)
    {
        if((unloadEventCount != 0) && (Interlocked.Exchange(ref exitGuard, 1) == 0))
        {
            // Only the call that brings the shared count domainCount to zero runs the final
            // teardown OnLastDomainUnloaded().
            bool lastUser = (Interlocked.Decrement(ref domainCount) == 0);
            _app_exit_callback();
            if(lastUser)
                OnLastDomainUnloaded();
        }
    }

    /// <summary>
    /// Undoes the domainCount increment made by LoadNativeModule and runs the exit callback. If
    /// that cleanup throws, both the original failure and the new one are passed to
    /// ReportNestedFailure; the untyped catch passes null when the thrown object is not a
    /// System.Exception.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough()]
    internal unsafe static void HandleUnloadFailure(CrtImplementationDetails.LanguageSupport* support, System.Exception innerException)
    {
        try
        {
            bool lastUser = (Interlocked.Decrement(ref domainCount) == 0);
            RunAppExitCallback();
            if(lastUser)
                OnLastDomainUnloaded();
        }
        catch (System.Exception badthing)
        {
            ReportNestedFailure(innerException, badthing);
        }
        catch
        {
            ReportNestedFailure(innerException, null);
        }
    }

    /// <summary>
    /// The failure message is stored first, then domainCount is raised, then InitializeNative runs.
    /// On any throw the failure path lowers the count only if it had been raised, and then reports
    /// the stored message.
    /// </summary>
    [DebuggerStepThrough()]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void LoadNativeModule(CrtImplementationDetails.LanguageSupport* support)
    {
        // Records whether domainCount was incremented, so the catch blocks know whether there is
        // an increment to undo.
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetNativeErrorMessage((NativeHandle*)support, "The C++ module failed to load.\n");
            // The increment and the flag are set inside a finally block of a constrained region,
            // so a thread abort cannot fall between them and leave the count raised with the flag
            // still false.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref domainCount);
                flag = true;
            }
            InitializeNative(support);
        }
        catch (System.Exception caughtExc)
        {
            // The count is undone only if it was raised, so a failure before the increment does
            // not drop domainCount below its true value.
            if(flag)
                HandleUnloadFailure(support, caughtExc);
            // The message is read from the GC handle set before InitializeNative ran, then reported
            // along with the caught exception.
            ReportFatalError(GetNativeErrorMessage((NativeHandle*)support), caughtExc);
        }
        catch
        {
            // Mirrors the typed catch for thrown objects that are not System.Exception, with null
            // in place of the exception.
            if(flag)
                HandleUnloadFailure(support, null);
            ReportFatalError(GetNativeErrorMessage((NativeHandle*)support), null);
        }
    }

    /// <summary>
    /// Must be paired with ReleaseNativeSupport; SetNativeErrorMessage and GetNativeErrorMessage
    /// read the handle stored here, so they only work on support that went through this call.
    /// </summary>
    internal unsafe static CrtImplementationDetails.LanguageSupport* AllocateNativeSupport(CrtImplementationDetails.LanguageSupport* _this)
    {
        AllocGcHandle((NativeHandle*)_this);
        return _this;
    }

    internal unsafe static void ReleaseNativeSupport(CrtImplementationDetails.LanguageSupport* _this)
    {
        FreeGcHandle((NativeHandle*)_this);
    }

    /// <summary>
    /// Allocates a normal handle whose target is null and keeps its value as 32 bits in the first
    /// four bytes of the struct. FreeGcHandle, SetNativeErrorMessage and GetNativeErrorMessage all
    /// rebuild the GCHandle from those bytes.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static NativeHandle* AllocGcHandle(NativeHandle* _this)
    {
        IntPtr h = (IntPtr)GCHandle.Alloc(null);
        *(int*)_this = h.ToInt32();
        return _this;
    }

    /// <summary>
    /// Frees the handle and then zeroes the stored bytes. Converting IntPtr.Zero to a GCHandle
    /// throws InvalidOperationException, so a second free, or a read after the free, fails at the
    /// cast.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static void FreeGcHandle(NativeHandle* _this)
    {
        IntPtr rawHandle = new IntPtr(*(int*)_this);
        GCHandle handle = (GCHandle)rawHandle;
        handle.Free();
        *(int*)_this = 0;
    }

    /// <summary>
    /// Replaces the handle's target, so the string stays reachable through the handle until the
    /// next call replaces it or the handle is freed.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static NativeHandle* SetNativeErrorMessage(NativeHandle* _this, string value)
    {
        IntPtr rawHandle = new IntPtr(*(int*)_this);
        GCHandle handle = (GCHandle)rawHandle;
        handle.Target = value;
        return _this;
    }

    /// <summary>
    /// Returns null if no message was stored since AllocGcHandle, because the handle starts with a
    /// null target.
    /// </summary>
    internal unsafe static string GetNativeErrorMessage(NativeHandle* _this)
    {
        IntPtr rawHandle = new IntPtr(*(int*)_this);
        GCHandle handle = (GCHandle)rawHandle;
        return (string)handle.Target;
    }

    /// <summary>
    /// The GCHandle is returned boxed as a ValueType, so a null result means no cookie is set.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static ValueType GetNativeHandleValue()
    {
        if(handleCookie != null)
        {
            IntPtr h = new IntPtr(handleCookie);
            return GCHandle.FromIntPtr(h);
        }
        return null;
    }

    [DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNativeHandle()
    {
        return GetDomainHandleValue() != null;
    }

    /// <summary>
    /// When no domain handle value exists, this creates a fresh object, stores it and restarts the
    /// count at 0; every call then adds one. Example: two calls on a fresh domain leave the count
    /// at 2, so two ReleaseNativeHandle calls are needed before the value is cleared.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static void EnsureNativeHandle()
    {
        if(!HasNativeHandle())
        {
            object handleValue = new object();
            handleCookie = (void*)IntPtr.Zero;
            SetDomainHandleValue(handleValue);
            referenceCount = 0;
        }
        referenceCount = referenceCount + 1;
    }

    [DebuggerStepThrough()]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureAndCheckHandle()
    {
        EnsureNativeHandle();
        return HasNativeHandle();
    }

    [DebuggerStepThrough()]
    internal static void ReleaseNativeHandle()
    {
        // Must be paired one-for-one with EnsureNativeHandle; ClearDomainHandleValue() runs only
        // when the count reaches exactly zero, so an extra release sends the count negative and it
        // never runs.
        referenceCount = referenceCount - 1;
        if(referenceCount == 0)
        {
            ClearDomainHandleValue();
        }
    }

    /// <summary>
    /// Each call also raises referenceCount through EnsureAndCheckHandle. This returns 1 only when
    /// a handle exists afterward, and in that case it sets up an empty 32-slot exit list in a
    /// 128-byte unmanaged block whose begin and end pointers are equal.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static int _initatexit_m()
    {
        int status = 0;
        if(EnsureAndCheckHandle())
        {
            IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)_encode_pointer(block.ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32u;
            status = 1;
        }
        return status;
    }

    /// <summary>
    /// Does the same setup as _initatexit_m for the app-domain list, but returns 1 whether or not
    /// the handle check passed.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static int _initatexit_app_domain()
    {
        if(EnsureAndCheckHandle())
        {
            IntPtr block = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(block.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    /// <summary>
    /// Resolves against the module that contains CrtImplementationDetails.ThisModule, so the tokens
    /// given to ResolveMethodPointer must come from that module's metadata.
    /// </summary>
    [DebuggerStepThrough()]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The argument's value is read as a metadata token, not called. It is cast to int, resolved to
    /// a method handle in this module, and that method's native entry point is returned.
    /// </summary>
    [DebuggerStepThrough()]
    internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer().ToPointer();
    }

    /// <summary>
    /// Allocates nothing and ignores size; it hands back _Where, so callers build a value directly
    /// in memory they already own.
    /// </summary>
    internal unsafe static void* AllocatePlacement(uint size, void* _Where)
    {
        return _Where;
    }

    internal unsafe static void delete(void* ptr, void* place)
    {
    }

    /// <summary>
    /// The first pointer-sized slot of the aux object holds the container pointer, and
    /// GetContainerBase reads that same slot back.
    /// </summary>
    internal unsafe static std._Aux_cont* SetContainerBase(std._Aux_cont* pThis, std._Container_base_aux* _Pcont)
    {
        *(std._Container_base_aux**)pThis = _Pcont;
        return pThis;
    }

    internal unsafe static std._Container_base_aux* GetContainerBase(std._Aux_cont* _this)
    {
        return *(std._Container_base_aux**)_this;
    }

    internal unsafe static std._Container_base_aux* ToContainerBase(std._Container_base_aux* _this)
    {
        return _this;
    }

    internal unsafe static void ReleaseContainerBase(std._Container_base_aux* container)
    {
    }

    /// <summary>
    /// A zero first int marks the iterator as not attached to any container, and IsIteratorValid
    /// tests for exactly that.
    /// </summary>
    internal unsafe static std._Iterator_base_aux* InitIteratorBase(std._Iterator_base_aux* _this)
    {
        *(int*)_this = 0;
        return _this;
    }

    /// <summary>
    /// The iterator takes the container's first int as its owner tag; IteratorsEqual then compares
    /// these tags to decide whether two iterators share a container.
    /// </summary>
    internal unsafe static void CopyIteratorContainer(std._Iterator_base_aux* _this, std._Container_base_aux* _Pcont)
    {
        *(int*)_this = *(int*)_Pcont;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IteratorsEqual(std._Iterator_base_aux* _this, std._Iterator_base_aux* _Other)
    {
        return *(int*)_this == *(int*)_Other;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsIteratorValid(std._Iterator_base_aux* _this)
    {
        return *(int*)_this != 0;
    }

    /// <summary>
    /// The first int of the native item is its index into Globals.dnmContainerList. The name is
    /// copied into a new managed string, reading the characters up to the terminating null.
    /// </summary>
    internal unsafe static void SetMenuItemName(Spell.Menu.NCMenuItem* item, char* value)
    {
        Globals.dnmContainerList[*(int*)item].menuItem.Name = new string(value);
    }

    internal unsafe static int GetMenuItemWidth(Spell.Menu.NCMenuItem* item)
    {
        return Globals.dnmContainerList[*(int*)item].menuItem.Size.Width;
    }

    /// <summary>
    /// Size is a struct, so it is copied out, changed and assigned back; changing the copy alone
    /// would leave the control as it was.
    /// </summary>
    internal unsafe static void SetMenuItemWidth(Spell.Menu.NCMenuItem* item, int value)
    {
        Size size = Globals.dnmContainerList[*(int*)item].menuItem.Size;
        size.Width = value;
        Globals.dnmContainerList[*(int*)item].menuItem.Size = size;
    }

    internal unsafe static int GetMenuItemHeight(Spell.Menu.NCMenuItem* item)
    {
        return Globals.dnmContainerList[*(int*)item].menuItem.Size.Height;
    }

    internal unsafe static void SetMenuItemHeight(Spell.Menu.NCMenuItem* item, int value)
    {
        Size size = Globals.dnmContainerList[*(int*)item].menuItem.Size;
        size.Height = value;
        Globals.dnmContainerList[*(int*)item].menuItem.Size = size;
    }

    internal unsafe static void SetMenuItemText(Spell.Menu.NCMenuItem* item, char* value)
    {
        Globals.dnmContainerList[*(int*)item].menuItem.Text = new string(value);
    }

    /// <summary>
    /// The tag pointer lives only in the native struct at byte offset 4, next to the list index,
    /// and is never stored on the managed side.
    /// </summary>
    internal unsafe static void* GetMenuItemTag(Spell.Menu.NCMenuItem* _this)
    {
        return *(void**)((int)_this + 4);
    }

    internal unsafe static void SetMenuItemTag(Spell.Menu.NCMenuItem* _this, void* value)
    {
        *(void**)((int)_this + 4) = value;
    }

    /// <summary>
    /// Both items are found through their list indices, and the child's ToolStripMenuItem is added
    /// to the parent's DropDownItems.
    /// </summary>
    internal unsafe static void AddMenuItemChild(Spell.Menu.NCMenuItem* item, Spell.Menu.NCMenuItem* menuItem)
    {
        DNMContainer child = Globals.dnmContainerList[*(int*)menuItem];
        Globals.dnmContainerList[*(int*)item].menuItem.DropDownItems.Add(child.menuItem);
    }

    /// <summary>
    /// index is a position in the parent's DropDownItems; a value outside that collection's range
    /// makes Insert throw ArgumentOutOfRangeException.
    /// </summary>
    internal unsafe static void InsertMenuItemChild(Spell.Menu.NCMenuItem* item, int index, Spell.Menu.NCMenuItem* menuItem)
    {
        DNMContainer child = Globals.dnmContainerList[*(int*)menuItem];
        Globals.dnmContainerList[*(int*)item].menuItem.DropDownItems.Insert(index, child.menuItem);
    }

    /// <summary>
    /// Turns the bool into the 1 or 0 int that the native caller expects.
    /// </summary>
    internal unsafe static int GetMenuItemChecked(Spell.Menu.NCMenuItem* item)
    {
        return Globals.dnmContainerList[*(int*)item].menuItem.Checked ? 1 : 0;
    }

    /// <summary>
    /// Only exactly 1 checks the item; any other value, such as 2 or -1, clears it.
    /// </summary>
    internal unsafe static void SetMenuItemChecked(Spell.Menu.NCMenuItem* item, int value)
    {
        ToolStripMenuItem menuItem = Globals.dnmContainerList[*(int*)item].menuItem;
        menuItem.Checked = (value == 1);
    }

    /// <summary>
    /// Adds a new container entry for a context menu and writes its position into the native
    /// struct, then zeroes the tag at offset 4. Example: if the list already holds 3 entries, the
    /// new entry is at index 3 and 3 is written. Entries are found by position, so the stored index
    /// only stays correct while list positions do not shift.
    /// </summary>
    internal unsafe static Spell.Menu.NCContextMenu* CreateContextMenu(Spell.Menu.NCContextMenu* _this)
    {
        DNMContainer container = new DNMContainer();
        container.containerType = DNMContainerType.dnmContexMenu;
        container.ncContexMenu = _this;
        container.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
        Globals.dnmContainerList.Add(container);
        *(int*)_this = Globals.dnmContainerList.Count - 1;
        *(int*)((int)_this + 4) = 0;
        return _this;
    }

    internal unsafe static void SetContextMenuName(Spell.Menu.NCContextMenu* menu, char* value)
    {
        Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Name = new string(value);
    }

    internal unsafe static int GetContextMenuWidth(Spell.Menu.NCContextMenu* menu)
    {
        return Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Size.Width;
    }

    internal unsafe static void SetContextMenuWidth(Spell.Menu.NCContextMenu* menu, int value)
    {
        Size size = Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Size;
        size.Width = value;
        Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Size = size;
    }

    internal unsafe static int GetContextMenuHeight(Spell.Menu.NCContextMenu* menu)
    {
        return Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Size.Height;
    }

    internal unsafe static void SetContextMenuHeight(Spell.Menu.NCContextMenu* menu, int value)
    {
        Size size = Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Size;
        size.Height = value;
        Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Size = size;
    }

    internal unsafe static void AddContextMenuItem(Spell.Menu.NCContextMenu* menu, Spell.Menu.NCMenuItem* menuItem)
    {
        DNMContainer child = Globals.dnmContainerList[*(int*)menuItem];
        Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Items.Add(child.menuItem);
    }

    internal unsafe static void InsertContextMenuItem(Spell.Menu.NCContextMenu* menu, int index, Spell.Menu.NCMenuItem* menuItem)
    {
        DNMContainer child = Globals.dnmContainerList[*(int*)menuItem];
        Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Items.Insert(index, child.menuItem);
    }

    internal unsafe static void ShowContextMenu(Spell.Menu.NCContextMenu* menu, int x, int y)
    {
        // ContextMenuStrip.Show with two ints places the menu at that point in screen coordinates.
        Globals.dnmContainerList[*(int*)menu].contextMenuStrip.Show(x, y);
    }

    internal unsafe static void* GetContextMenuTag(Spell.Menu.NCContextMenu* _this)
    {
        return *(void**)((int)_this + 4);
    }

    internal unsafe static void SetContextMenuTag(Spell.Menu.NCContextMenu* _this, void* value)
    {
        *(void**)((int)_this + 4) = value;
    }

    /// <summary>
    /// Goes from the last list entry to the first; every type other than dnmMenuItem is handled as
    /// a context menu. A null native pointer is skipped, and flag 1 asks for the native memory to
    /// be freed as well.
    /// </summary>
    internal unsafe static void DestroyAllMenus()
    {
        for(int elementIndex = Globals.dnmContainerList.Count - 1; elementIndex >= 0; elementIndex--)
        {
            DNMContainer container = Globals.dnmContainerList[elementIndex];
            if(container.containerType == DNMContainerType.dnmMenuItem)
            {
                Spell.Menu.NCMenuItem* menuItem = container.ncMenuItem;
                if(menuItem != null)
                    DestroyMenuItem(menuItem, 1u);
            }
            else
            {
                Spell.Menu.NCContextMenu* contextMenu = container.ncContexMenu;
                if(contextMenu != null)
                    DestroyContextMenu(contextMenu, 1u);
            }
        }
    }

    /// <summary>
    /// Runs the destructor and then frees the memory only when bit 0 of flags is set. Example:
    /// flags 1 destroys and frees, flags 0 only destroys. After a free, the returned pointer no
    /// longer refers to live memory.
    /// </summary>
    internal unsafe static void* DestroyMenuItem(Spell.Menu.NCMenuItem* pThis, uint flags)
    {
        MenuItemDestructor(pThis);
        if((flags & 1u) != 0u)
        {
            delete(pThis);
        }
        return pThis;
    }

    internal unsafe static void* DestroyContextMenu(Spell.Menu.NCContextMenu* pThis, uint flags)
    {
        ContextMenuDestructor(pThis);
        if((flags & 1u) != 0u)
        {
            delete(pThis);
        }
        return pThis;
    }

    /// <summary>
    /// The link at offset 0 of the head node leads to the first element, so the iterator built here
    /// points at that element, or at the head itself when the list is empty.
    /// </summary>
    internal unsafe static std.list.iterator* ListInsertBefore(std.list* _this, std.list.iterator* _Result)
    {
        EmplaceNode(_Result, *GetNodeHandle(*(std._List_nod._Node**)((uint)_this + 20)), _this);
        return _Result;
    }

    /// <summary>
    /// The iterator built here points at the head node itself, which DereferenceListItem and
    /// IncrementIterator both reject.
    /// </summary>
    internal unsafe static std.list.iterator* ListInsertHead(std.list* _this, std.list.iterator* _Result)
    {
        EmplaceNode(_Result, *(std._List_nod._Node**)((uint)_this + 20), _this);
        return _Result;
    }

    /// <summary>
    /// Returns the address of the listener pointer stored in the node, after the checks in
    /// DereferenceListItem.
    /// </summary>
    internal unsafe static Spell.Menu.MenuItemListener** GetListItemListener(std.list.iterator* _this)
    {
        return DereferenceListItem((std.list.const_iterator*)_this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IteratorNotEqual(std.list.const_iterator* _this, std.list.const_iterator* _Right)
    {
        return !IteratorEquals(_this, _Right);
    }

    /// <summary>
    /// Passes through DestroyListHead and DestroyListNodes with only pointer casts, ending in
    /// FreeContainerAux on the same address.
    /// </summary>
    internal unsafe static void ClearListBase(std._List_val* _this)
    {
        DestroyListHead((std._List_ptr*)_this);
    }

    internal unsafe static void DestroyListHead(std._List_ptr* listHead)
    {
        DestroyListNodes((std._List_nod*)listHead);
    }

    internal unsafe static void DestroyListNodes(std._List_nod* pThis)
    {
        FreeContainerAux((std._Container_base_aux_alloc_real*)pThis);
    }

    /// <summary>
    /// A node's first field is the link that IncrementIterator follows forward, so casting the node
    /// pointer gives the address of that link.
    /// </summary>
    internal unsafe static std._List_nod._Node** GetNodeHandle(std._List_nod._Node* _Pnode)
    {
        return (std._List_nod._Node**)_Pnode;
    }

    /// <summary>
    /// ClearNodes must run first, because it walks the list until it returns to the head and so
    /// needs the head to still exist. After that the head node itself is freed, and offset 20 is
    /// zeroed so the list no longer refers to it.
    /// </summary>
    internal unsafe static void ClearList(std.list* _this)
    {
        ClearNodes(_this);
        DestroyNodePtr((std.nodeptr_allocator*)((uint)_this + 12), GetNodeHandle(*(std._List_nod._Node**)((uint)_this + 20)));
        DestroyNodePtr((std.nodeptr_allocator*)((uint)_this + 12), GetNodeNext(*(std._List_nod._Node**)((uint)_this + 20)));
        FreeNode((std.node_allocator*)((uint)_this + 8), *(std._List_nod._Node**)((uint)_this + 20), 1u);
        *(int*)((uint)_this + 20) = 0;
    }

    internal unsafe static std.Holder* GetAllocator(std.Holder* pThis)
    {
        return pThis;
    }

    [SpecialName()]
    internal unsafe static std.Holder* AssignAllocator(std.Holder* pThis, std.Holder* rs)
    {
        return pThis;
    }

    /// <summary>
    /// Sets up the iterator with the node and the owning list through InitListIterator.
    /// </summary>
    internal unsafe static std.list.iterator* EmplaceNode(std.list.iterator* _this, std._List_nod._Node* _Pnode, std.list* _Plist)
    {
        InitListIterator((std.list.const_iterator*)_this, _Pnode, _Plist);
        return _this;
    }

    internal unsafe static std.list.iterator* AdvanceListItem(std.list.iterator* pThis)
    {
        IncrementIterator((std.list.const_iterator*)pThis);
        return pThis;
    }

    /// <summary>
    /// Two checks come before the read: the iterator must be attached, and its node at offset 4
    /// must not be the container's head at offset 20, since the head holds no element. The value is
    /// then read from offset 8 of the node.
    /// </summary>
    internal unsafe static Spell.Menu.MenuItemListener** DereferenceListItem(std.list.const_iterator* _this)
    {
        if(!IsIteratorValid((std._Iterator_base_aux*)_this))
            _invalid_parameter_noinfo();
        if(*(int*)((int)_this + 4) == *(int*)((int)GetIteratorContainer((std._Iterator_base_aux*)_this) + 20))
            _invalid_parameter_noinfo();
        return GetNodeValue(*(std._List_nod._Node**)((int)_this + 4));
    }

    /// <summary>
    /// _this must be attached and must carry the same owner tag as _Right before the node pointers
    /// at offset 4 are compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IteratorEquals(std.list.const_iterator* _this, std.list.const_iterator* _Right)
    {
        if(!IsIteratorValid((std._Iterator_base_aux*)_this) || !IteratorsEqual((std._Iterator_base_aux*)_this, (std._Iterator_base_aux*)_Right))
            _invalid_parameter_noinfo();
        return *(int*)((int)_this + 4) == *(int*)((int)_Right + 4);
    }

    /// <summary>
    /// Offset 4 of a node holds its second link, after the forward link at offset 0.
    /// </summary>
    internal unsafe static std._List_nod._Node** GetNodeNext(std._List_nod._Node* _Pnode)
    {
        return (std._List_nod._Node**)((int)_Pnode + 4);
    }

    /// <summary>
    /// The stored value begins at offset 8, after the two four-byte links.
    /// </summary>
    internal unsafe static Spell.Menu.MenuItemListener** GetNodeValue(std._List_nod._Node* _Pnode)
    {
        return (Spell.Menu.MenuItemListener**)((int)_Pnode + 8);
    }

    /// <summary>
    /// Keeps the first element, makes the head link to itself both ways and sets the count at
    /// offset 24 to 0, so the list already reads as empty; then it frees each old node. Example:
    /// head→A→B→head frees A, then B, and stops when it is back at the head.
    /// </summary>
    internal unsafe static void ClearNodes(std.list* pThis)
    {
        std._List_nod._Node* _Pnode = *GetNodeHandle(*(std._List_nod._Node**)((uint)pThis + 20));
        *GetNodeHandle(*(std._List_nod._Node**)((uint)pThis + 20)) = *(std._List_nod._Node**)((uint)pThis + 20);
        *GetNodeNext(*(std._List_nod._Node**)((uint)pThis + 20)) = *(std._List_nod._Node**)((uint)pThis + 20);
        *(int*)((uint)pThis + 24) = 0;
        while(_Pnode != *(std._List_nod._Node**)((uint)pThis + 20))
        {
            // The next link is read before the node is freed, because the node's memory is gone
            // after FreeNode.
            std._List_nod._Node* _Pnext = *GetNodeHandle(_Pnode);
            FreeNodeHandle((std.node_allocator*)((uint)pThis + 8), _Pnode);
            FreeNode((std.node_allocator*)((uint)pThis + 8), _Pnode, 1u);
            _Pnode = _Pnext;
        }
    }

    /// <summary>
    /// count is ignored; the block is released with one delete, as in FreeNode.
    /// </summary>
    internal unsafe static void FreeAllocatedBlock(std.aux_allocator* allocator, std._Aux_cont* _Ptr, uint count)
    {
        delete(_Ptr);
    }

    internal unsafe static void FreeNode(std.node_allocator* allocator, std._List_nod._Node* _Ptr, uint count)
    {
        delete(_Ptr);
    }

    internal unsafe static std._List_nod._Node* AllocateNodes(std.node_allocator* allocator, uint _Count)
    {
        return AllocateNodeArray(_Count, 0);
    }

    internal unsafe static void ConstructNodePtr(std.nodeptr_allocator* allocator, std._List_nod._Node** _Ptr, std._List_nod._Node** _Val)
    {
        ConstructNodePtrValue(_Ptr, _Val);
    }

    internal unsafe static void DestroyNodePtr(std.nodeptr_allocator* allocator, std._List_nod._Node** _Ptr)
    {
        DestroyNodePtrValue(_Ptr);
    }

    /// <summary>
    /// Zeroes the owner tag through the base initializers, stores the node at offset 4, and then
    /// copies the list's first int as the owner tag.
    /// </summary>
    internal unsafe static std.list.const_iterator* InitListIterator(std.list.const_iterator* _this, std._List_nod._Node* _Pnode, std.list* _Plist)
    {
        InitListProxy((std.list_iterator_base*)_this);
        *(std._List_nod._Node**)((int)_this + 4) = _Pnode;
        if(_Plist == null)
            _invalid_parameter_noinfo();
        CopyIteratorContainer((std._Iterator_base_aux*)_this, (std._Container_base_aux*)_Plist);
        return _this;
    }

    /// <summary>
    /// Uses the same attached and not-at-head checks as DereferenceListItem, then moves along the
    /// node's offset-0 link. Example: advancing from the last element reaches the head, which is
    /// the position ListInsertHead returns.
    /// </summary>
    internal unsafe static std.list.const_iterator* IncrementIterator(std.list.const_iterator* _this)
    {
        if(!IsIteratorValid((std._Iterator_base_aux*)_this))
            _invalid_parameter_noinfo();
        if(*(int*)((int)_this + 4) == *(int*)((int)GetIteratorContainer((std._Iterator_base_aux*)_this) + 20))
            _invalid_parameter_noinfo();
        *(std._List_nod._Node**)((int)_this + 4) = *GetNodeHandle(*(std._List_nod._Node**)((int)_this + 4));
        return _this;
    }

    internal unsafe static std._List_nod._Node* GetIteratorNode(std.list.const_iterator* _this)
    {
        return *(std._List_nod._Node**)((int)_this + 4);
    }

    internal unsafe static std.list_iterator_base* InitListProxy(std.list_iterator_base* pThis)
    {
        InitIteratorBaseProxy((std.iterator_base*)pThis);
        return pThis;
    }

    internal unsafe static std.iterator_base* InitIteratorBaseProxy(std.iterator_base* pThis)
    {
        InitIteratorBase((std._Iterator_base_aux*)pThis);
        return pThis;
    }

    /// <summary>
    /// The allocator at offset 16 is passed along, but GetMaxAllocCount returns its fixed maxCount
    /// without reading it, so the result is the same for every list.
    /// </summary>
    internal unsafe static uint GetListMaxSize(std.list* pThis)
    {
        return GetMaxAllocCount((std.Holder*)((uint)pThis + 16));
    }

    internal unsafe static void ConstructListenerPtr(std.Holder* _this, Spell.Menu.MenuItemListener** _Ptr, Spell.Menu.MenuItemListener** _Val)
    {
        ConstructListenerPtrValue(_Ptr, _Val);
    }

    internal unsafe static void FreeNodeHandle(std.node_allocator* pThis, std._List_nod._Node* _Ptr)
    {
        DestroyNodeValue(_Ptr);
    }

    internal unsafe static uint GetMaxAllocCount(std.Holder* pThis)
    {
        uint maxCount = 1073741823;
        uint result;
        if(0u < maxCount)
        {
            result = maxCount;
        }
        else
        {
            result = 1u;
        }
        return result;
    }

    internal unsafe static std._Aux_cont* AllocateContainerAux(std.aux_allocator* pThis, uint _Count)
    {
        return AllocateAuxArray(_Count, 0);
    }

    internal unsafe static std.nodeptr_allocator* AssignAllocatorRef(std.nodeptr_allocator* pThis, std.Holder* other)
    {
        return pThis;
    }

    /// <summary>
    /// Copies the four-byte pointer in _Val into the slot at _Ptr. AllocatePlacement returns _Ptr
    /// unchanged, so a null _Ptr skips the write.
    /// </summary>
    internal unsafe static void ConstructNodePtrValue(std._List_nod._Node** _Ptr, std._List_nod._Node** _Val)
    {
        std._List_nod._Node** slot = (std._List_nod._Node**)AllocatePlacement(4u, _Ptr);
        if(slot != null)
        {
            *(int*)slot = *(int*)_Val;
        }
    }

    internal unsafe static void DestroyNodePtrValue(std._List_nod._Node** _Ptr)
    {
    }

    internal unsafe static std.node_allocator* AssignAllocatorPtr(std.node_allocator* pThis, std.Holder* other)
    {
        return pThis;
    }

    /// <summary>
    /// Same placement copy as ConstructNodePtrValue, applied to a listener pointer slot.
    /// </summary>
    internal unsafe static void ConstructListenerPtrValue(Spell.Menu.MenuItemListener** _Ptr, Spell.Menu.MenuItemListener** _Val)
    {
        Spell.Menu.MenuItemListener** slot = (Spell.Menu.MenuItemListener**)AllocatePlacement(4u, _Ptr);
        if(slot != null)
        {
            *(int*)slot = *(int*)_Val;
        }
    }

    internal unsafe static void DestroyNodeValue(std._List_nod._Node* _Ptr)
    {
    }

    internal unsafe static std.aux_allocator* AssignAllocatorAlt(std.aux_allocator* pThis, std.Holder* other)
    {
        return pThis;
    }
}
