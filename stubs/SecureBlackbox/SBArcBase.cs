// Stand-in for SecureBlackbox unit SBArcBase (not served): the archive base unit; the ZIP classes the callers use are in SBArcZip.
namespace SBArcBase
{
    // The callers import this namespace but call nothing that lives only here; the class keeps the
    // namespace in existence.
    internal static class ArcBaseUnit
    {
    }
}
