// Stand-in for SecureBlackbox unit SBPKIConst (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBPKIConst
{
    internal static class UnitMarker
    {
    }
}
