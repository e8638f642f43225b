// Stand-in for SecureBlackbox unit SecureBlackbox.ZIP (not served): a namespace of the newer edition that the callers import; ZIP archives are in SBArcZip.
namespace SecureBlackbox.ZIP
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class ZipUnit
    {
    }
}
