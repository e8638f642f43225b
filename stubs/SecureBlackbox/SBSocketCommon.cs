// Stand-in for SecureBlackbox unit SBSocketCommon (not served): shared socket definitions; the callers use none of them.
namespace SBSocketCommon
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class SocketCommonUnit
    {
    }
}
