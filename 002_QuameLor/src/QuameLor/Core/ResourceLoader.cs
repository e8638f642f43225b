// Placeholder stand-in for the hidden strings: the product reads its own strings from a hidden
// string set by key ("ID_STRINGS_<number>"). None is decoded here; each key gives the stable
// placeholder "S" + the key's number (or + a hash of the key when it has no number).
using System.Globalization;

namespace QuameLor.Core
{
    internal static class ResourceLoader
    {
        /// <summary>
        /// The hidden string set, read by key.
        /// </summary>
        internal static readonly StringSet WS = new StringSet();

        internal sealed class StringSet
        {
            /// <summary>
            /// The placeholder of the string keyed key, e.g. "ID_STRINGS_27975" gives "S27975".
            /// </summary>
            internal string this[string key]
            {
                get
                {
                    if (key == null) return "S0";
                    int start = key.Length;
                    while (start > 0 && char.IsDigit(key[start - 1])) start--;
                    if (start < key.Length) return "S" + key.Substring(start);
                    // FNV-1a hash of the key's characters.
                    uint hash = 2166136261;
                    foreach (char c in key) hash = (hash ^ c) * 16777619;
                    return "S" + hash.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
