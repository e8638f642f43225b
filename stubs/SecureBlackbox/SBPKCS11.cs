// Stand-in for SecureBlackbox unit SBPKCS11 (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBPKCS11
{
    internal static class UnitMarker
    {
    }
}
