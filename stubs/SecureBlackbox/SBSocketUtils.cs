// Stand-in for SecureBlackbox unit SBSocketUtils (not served): socket helpers; the callers use none of them.
namespace SBSocketUtils
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class SocketUtilsUnit
    {
    }
}
