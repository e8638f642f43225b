// Placeholder stand-in for the hidden strings: the product reads its own strings from a hidden
// table by number. None is decoded here; each number gives the stable placeholder "S" + number.
namespace CertificateFilters
{
    internal static class StringTable
    {
        /// <summary>
        /// The placeholder of the string numbered id, e.g. 163621 gives "S163621".
        /// </summary>
        internal static string Get(int id)
        {
            return "S" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
