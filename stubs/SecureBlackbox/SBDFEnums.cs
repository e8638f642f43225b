// Stand-in for SecureBlackbox unit SBDFEnums (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBDFEnums
{
    internal static class UnitMarker
    {
    }
}
