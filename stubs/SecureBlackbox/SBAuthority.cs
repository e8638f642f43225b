// Stand-in for SecureBlackbox unit SBAuthority (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBAuthority
{
    internal static class UnitMarker
    {
    }
}
