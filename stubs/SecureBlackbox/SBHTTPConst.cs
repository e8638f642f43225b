// Stand-in for SecureBlackbox unit SBHTTPConst (not served): HTTP constants; the callers use those of SBHTTPSConstants.
namespace SBHTTPConst
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class HTTPConstUnit
    {
    }
}
