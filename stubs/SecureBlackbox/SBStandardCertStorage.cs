// Stand-in for SecureBlackbox unit SBStandardCertStorage (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBStandardCertStorage
{
    internal static class UnitMarker
    {
    }
}
