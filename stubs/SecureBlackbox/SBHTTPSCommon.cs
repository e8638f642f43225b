// Stand-in for SecureBlackbox unit SBHTTPSCommon (not served): shared HTTP(S) definitions; the callers use those of SBHTTPSClient and SBHTTPSConstants.
namespace SBHTTPSCommon
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class HTTPSCommonUnit
    {
    }
}
