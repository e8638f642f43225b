// Stand-in for SecureBlackbox unit SBPKITyp (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBPKITyp
{
    internal static class UnitMarker
    {
    }
}
