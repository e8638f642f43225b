// Stand-in for SecureBlackbox unit nsoftware.SecureBlackbox (not served): the namespace of the nsoftware edition that the callers import; they use the classic SB units.
namespace nsoftware.SecureBlackbox
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class SecureBlackboxUnit
    {
    }
}
