// Stand-in for SecureBlackbox unit SBCrt (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBCrt
{
    internal static class UnitMarker
    {
    }
}
