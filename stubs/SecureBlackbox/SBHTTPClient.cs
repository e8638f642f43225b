// Stand-in for SecureBlackbox unit SBHTTPClient (not served): the plain HTTP client unit; the client the callers use is TElHTTPSClient in SBHTTPSClient.
namespace SBHTTPClient
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class HTTPClientUnit
    {
    }
}
