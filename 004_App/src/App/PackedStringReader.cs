// Placeholder stand-in for the hidden strings: the login agent reads its strings from a hidden
// packed block by position. None is decoded here; each position gives the stable placeholder
// "S" + position.
using System.Globalization;

namespace App
{
    internal static class PackedStringReader
    {
        /// <summary>
        /// The placeholder of the string at position id, e.g. 2163 gives "S2163".
        /// </summary>
        internal static string ReadString(int id)
        {
            return "S" + id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
