// Stand-in for SecureBlackbox unit SecureBlackbox.XAdES (not served): a namespace of the newer edition that the callers import; XAdES is in the SBXML units.
namespace SecureBlackbox.XAdES
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class XAdESUnit
    {
    }
}
