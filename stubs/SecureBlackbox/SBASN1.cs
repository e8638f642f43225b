// Stand-in for SecureBlackbox unit SBASN1 (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBASN1
{
    internal static class UnitMarker
    {
    }
}
