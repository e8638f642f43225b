// Stand-in for SecureBlackbox unit SecureBlackbox.Core (not served): a namespace of the newer edition that the callers import; they use the classic SB units.
namespace SecureBlackbox.Core
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class CoreUnit
    {
    }
}
