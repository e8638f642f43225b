// Stand-in for SecureBlackbox unit SBPKIFmt (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBPKIFmt
{
    internal static class UnitMarker
    {
    }
}
