// Placeholder stand-in for the hidden strings: the program reads its own strings from a hidden
// table by number (global::ResourceStrings.Get). None is decoded here; each number gives the
// stable placeholder "S" + number.
using System.Globalization;

internal static class ResourceStrings
{
    /// <summary>
    /// The placeholder of the string numbered id, e.g. 7786 gives "S7786".
    /// </summary>
    internal static string Get(int id)
    {
        return "S" + id.ToString(CultureInfo.InvariantCulture);
    }
}
