// Stand-in for SecureBlackbox unit SBSocketClient (not served): the socket client unit; connections are made by HttpWebRequest in SBHTTPSClient.
namespace SBSocketClient
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class SocketClientUnit
    {
    }
}
