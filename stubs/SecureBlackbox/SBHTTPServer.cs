// Stand-in for SecureBlackbox unit SBHTTPServer (not served): the HTTP server unit; the callers run no server through it.
namespace SBHTTPServer
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class HTTPServerUnit
    {
    }
}
