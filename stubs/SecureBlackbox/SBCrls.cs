// Stand-in for SecureBlackbox unit SBCrls (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBCrls
{
    internal static class UnitMarker
    {
    }
}
