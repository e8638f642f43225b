// Stand-in for SecureBlackbox unit SBVerificationDotNet (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBVerificationDotNet
{
    internal static class UnitMarker
    {
    }
}
