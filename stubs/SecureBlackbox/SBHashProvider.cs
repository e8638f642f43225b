// Stand-in for SecureBlackbox unit SBHashProvider (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBHashProvider
{
    internal static class UnitMarker
    {
    }
}
