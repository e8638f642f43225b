// Placeholder stand-in for the hidden strings: the program reads its own strings from a hidden
// table by number. None is decoded here; each number gives the stable placeholder "S" + number.
using System.Globalization;

namespace App.Signing
{
    internal static class StringLookup
    {
        /// <summary>
        /// The placeholder of the string numbered id, e.g. 279914 gives "S279914".
        /// </summary>
        internal static string GetString(int id)
        {
            return "S" + id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
