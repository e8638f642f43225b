// Stand-in for SecureBlackbox unit SecureBlackbox.Licensing (not served): a namespace of the newer edition that the callers import; the stand-in has no licence keys to check.
namespace SecureBlackbox.Licensing
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class LicensingUnit
    {
    }
}
