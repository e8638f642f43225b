// Stand-in for SecureBlackbox unit SBCms (not served): an older name of the CMS unit; the CMS classes are in SBCMS.
namespace SBCms
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class CmsUnit
    {
    }
}
