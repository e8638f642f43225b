// Stand-in for SecureBlackbox unit nsoftware.SecureBlackbox.IdentityServices (not served): a namespace of the nsoftware edition that the callers import; they use nothing of it.
namespace nsoftware.SecureBlackbox.IdentityServices
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class IdentityServicesUnit
    {
    }
}
