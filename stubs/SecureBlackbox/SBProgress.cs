// Stand-in for SecureBlackbox unit SBProgress (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBProgress
{
    internal static class UnitMarker
    {
    }
}
