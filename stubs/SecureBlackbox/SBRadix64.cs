// Stand-in for SecureBlackbox unit SBRadix64 (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBRadix64
{
    internal static class UnitMarker
    {
    }
}
