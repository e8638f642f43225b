// Stand-in for SecureBlackbox unit SBWinUtils (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBWinUtils
{
    internal static class UnitMarker
    {
    }
}
