// Stand-in for SecureBlackbox unit SBITSTypes (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBITSTypes
{
    internal static class UnitMarker
    {
    }
}
