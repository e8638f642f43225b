// Stand-in for SecureBlackbox unit SBLDAPCRLStorage (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBLDAPCRLStorage
{
    internal static class UnitMarker
    {
    }
}
