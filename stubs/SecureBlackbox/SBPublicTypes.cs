// Stand-in for SecureBlackbox unit SBPublicTypes (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBPublicTypes
{
    internal static class UnitMarker
    {
    }
}
