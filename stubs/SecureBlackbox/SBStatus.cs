// Stand-in for SecureBlackbox unit SBStatus (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBStatus
{
    internal static class UnitMarker
    {
    }
}
