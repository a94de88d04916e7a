/*
 * Declares a native-layout value type whose only operation, CopyFrom, passes e then s to
 * Module1.AssignAllocator, in the same order as Buffer.CopyFrom.
 */
namespace std
{
  [Microsoft.VisualC.MiscellaneousBits(64)]
  [Microsoft.VisualC.DebugInfoInPDB]
  [System.Runtime.CompilerServices.NativeCppClass]
  internal struct Holder
  {
    [System.Runtime.CompilerServices.SpecialName]
    public unsafe static void CopyFrom(Holder* e, Holder* s)
    {
      Module1.AssignAllocator(e, s);
    }
  }
}
