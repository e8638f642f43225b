// Stand-in for SecureBlackbox unit SBWinSock (not served): the Windows socket unit; the callers use none of it.
namespace SBWinSock
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class WinSockUnit
    {
    }
}
