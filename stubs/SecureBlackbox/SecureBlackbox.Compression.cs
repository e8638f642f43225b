// Stand-in for SecureBlackbox unit SecureBlackbox.Compression (not served): a namespace of the newer edition that the callers import; compression is done in SBArcZip.
namespace SecureBlackbox.Compression
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class CompressionUnit
    {
    }
}
