// Stand-in for SecureBlackbox unit SecureBlackbox (not served): the root namespace of the newer edition; the callers import it and use the classic SB units.
namespace SecureBlackbox
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class RootUnit
    {
    }
}
