// Stand-in for SecureBlackbox unit SBX509Extensions (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBX509Extensions
{
    internal static class UnitMarker
    {
    }
}
