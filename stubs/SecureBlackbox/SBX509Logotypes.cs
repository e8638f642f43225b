// Stand-in for SecureBlackbox unit SBX509Logotypes (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBX509Logotypes
{
    internal static class UnitMarker
    {
    }
}
