// Stand-in for SecureBlackbox unit SBDLL (not served): the callers import this unit but use
// nothing of it; the namespace stands so that their using lines compile.
namespace SBDLL
{
    internal static class UnitMarker
    {
    }
}
