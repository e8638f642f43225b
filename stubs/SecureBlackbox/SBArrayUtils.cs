// Stand-in for SecureBlackbox unit SBArrayUtils (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBArrayUtils
{
    internal static class UnitMarker
    {
    }
}
