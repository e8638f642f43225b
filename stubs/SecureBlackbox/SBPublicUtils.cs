// Stand-in for SecureBlackbox unit SBPublicUtils (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBPublicUtils
{
    internal static class UnitMarker
    {
    }
}
