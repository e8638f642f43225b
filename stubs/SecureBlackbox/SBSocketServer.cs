// Stand-in for SecureBlackbox unit SBSocketServer (not served): the socket server unit; the callers run no server through it.
namespace SBSocketServer
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class SocketServerUnit
    {
    }
}
