// Stand-in for SecureBlackbox unit SBEnums (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBEnums
{
    internal static class UnitMarker
    {
    }
}
