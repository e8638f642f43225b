// Stand-in for SecureBlackbox unit SBSSLClient (not served): the TLS client unit; TLS itself is done by HttpWebRequest in SBHTTPSClient.
namespace SBSSLClient
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class SSLClientUnit
    {
    }
}
