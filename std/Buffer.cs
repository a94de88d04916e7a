/*
 * Declares a fixed-size, native-layout value type whose copy and release operations take pointers
 * and pass them on to Module1 helpers.
 */
using System;
using System.Runtime.InteropServices;

namespace std
{
  /// <summary>
  /// Size = 28 fixes the struct at 28 bytes, whatever fields are declared.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 28)]
  [Microsoft.VisualC.MiscellaneousBits(64)]
  [System.Runtime.CompilerServices.NativeCppClass]
  [Microsoft.VisualC.DebugInfoInPDB]
  [System.Runtime.CompilerServices.UnsafeValueType]
  internal struct Buffer
  {
    /// <summary>
    /// Passes e then s unchanged to Module1.CopyString.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public unsafe static void CopyFrom(Buffer* e, Buffer* s)
    {
      Module1.CopyString(e, s);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public unsafe static void Release(Buffer* e)
    {
      Module1.DestroyString(e);
    }
  }
}
