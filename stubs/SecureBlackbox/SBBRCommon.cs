// Stand-in for SecureBlackbox unit SBBRCommon (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBBRCommon
{
    internal static class UnitMarker
    {
    }
}
