// Stand-in for SecureBlackbox unit SecureBlackbox.ASiCMsCAPILib (not served): a namespace of the newer edition that the callers import; ASiC containers are in SBASiCContainer.
namespace SecureBlackbox.ASiCMsCAPILib
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class ASiCMsCAPILibUnit
    {
    }
}
