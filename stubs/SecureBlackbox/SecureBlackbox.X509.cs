// Stand-in for SecureBlackbox unit SecureBlackbox.X509 (not served): a namespace of the newer edition that the callers import; certificates are in SBX509.
namespace SecureBlackbox.X509
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class X509Unit
    {
    }
}
