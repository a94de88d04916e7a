// Stand-in for the MSVC C runtime's managed start-up (the mixed-mode module's load, exit and
// handle state) that the native bridge (Module1) reads. Only what Module1.NativeBridge.cs uses
// is here.
using System;
using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
  internal class Progress
  {
    internal enum State
    {
      Initial = 0,
      Started = 1,
      Completed = 2
    }
  }

  /// <summary>Holds a GC handle (as an int) to the current load error message.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 4)]
  internal struct LanguageSupport { }

  /// <summary>A type of this module, to reach its ModuleHandle.</summary>
  internal class ThisModule { }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeHandle { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _s__ThrowInfo { }

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _EXCEPTION_POINTERS { }

internal partial class Module1
{
  internal enum __enative_startup_state
  {
    __uninitialized = 0,
    __initializing = 1,
    __initialized = 2
  }

  internal static __enative_startup_state __native_startup_state;
  /// <summary>uint.MaxValue: the module was not loaded through DllMain.</summary>
  internal static uint __native_dllmain_reason = uint.MaxValue;
  internal static uint __native_vcclrit_reason = uint.MaxValue;

  /// <summary>This domain's native part is initialised.</summary>
  internal static bool domainNativeInitialized;
  /// <summary>The default domain's native part is initialised.</summary>
  internal static bool defaultDomainInitialized;
  /// <summary>The C runtime was started by this module, so it is also ended by it.</summary>
  internal static bool crtStartedByModule;
  /// <summary>The number of domains that use the module.</summary>
  internal static int domainCount;

  /// <summary>The process exit list: its capacity, and its encoded begin and end.</summary>
  internal static uint __exit_list_size_m;
  internal unsafe static delegate*<void>* __onexitbegin_m;
  internal unsafe static delegate*<void>* __onexitend_m;

  static object domainHandleValue;

  internal static bool IsDefaultDomain()
  {
    return AppDomain.CurrentDomain.IsDefaultAppDomain();
  }

  internal static bool IsInDllMain()
  {
    return __native_dllmain_reason != uint.MaxValue;
  }

  /// <summary>Initialises the default domain: its exit list.</summary>
  internal static void InitializeDefaultDomain()
  {
    _initatexit_app_domain();
    defaultDomainInitialized = true;
  }

  /// <summary>Initialises the native part for this domain.</summary>
  internal unsafe static void InitializeNative(CrtImplementationDetails.LanguageSupport* support)
  {
    __native_startup_state = __enative_startup_state.__initializing;
    _initatexit_m();
    __native_startup_state = __enative_startup_state.__initialized;
    crtStartedByModule = true;
    domainNativeInitialized = true;
  }

  /// <summary>The last domain is gone: the process exit work runs.</summary>
  internal unsafe static void OnLastDomainUnloaded()
  {
    RunProcessExit(null);
  }

  internal static void SetDomainHandleValue(object value)
  {
    domainHandleValue = value;
  }

  internal static object GetDomainHandleValue()
  {
    return domainHandleValue;
  }

  internal static void ClearDomainHandleValue()
  {
    domainHandleValue = null;
  }

  internal unsafe static void _app_exit_callback()
  {
    runExitList(__onexitbegin_app_domain, __onexitend_app_domain);
  }

  internal unsafe static void _exit_callback()
  {
    runExitList(__onexitbegin_m, __onexitend_m);
  }

  /// <summary>Calls the registered functions from the last to the first.</summary>
  unsafe static void runExitList(delegate*<void>* encodedBegin, delegate*<void>* encodedEnd)
  {
    if (encodedBegin == null)
      return;
    delegate*<void>* begin = (delegate*<void>*)_decode_pointer(encodedBegin);
    delegate*<void>* end = (delegate*<void>*)_decode_pointer(encodedEnd);
    while (end > begin)
    {
      end--;
      (*end)();
    }
  }
}
