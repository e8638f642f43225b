// Stand-in for SecureBlackbox unit SBPortableCore (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBPortableCore
{
    internal static class UnitMarker
    {
    }
}
