// Placeholder stand-in for the hidden strings: the program reads its own strings from a hidden
// table by number, through several readers. None is decoded here; each number gives the stable
// placeholder "S" + number, whichever reader is called.
using System.Globalization;

namespace DocumentSigning
{
    internal static class MessageStrings
    {
        /// <summary>
        /// The placeholder of the string numbered id, e.g. 171509 gives "S171509".
        /// </summary>
        internal static string Get(int id)
        {
            return "S" + id.ToString(CultureInfo.InvariantCulture);
        }

        internal static string GetString(int id)
        {
            return Get(id);
        }

        internal static string Decode(int id)
        {
            return Get(id);
        }

        internal static string c08f9929d101551add6612a6850e54c32(int id)
        {
            return Get(id);
        }
    }
}
