// Stand-in for SecureBlackbox unit SBCertValidation (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBCertValidation
{
    internal static class UnitMarker
    {
    }
}
