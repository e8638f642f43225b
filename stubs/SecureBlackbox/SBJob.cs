// Stand-in for SecureBlackbox unit SBJob (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBJob
{
    internal static class UnitMarker
    {
    }
}
