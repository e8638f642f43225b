// Placeholder stand-in for the hidden strings: the product reads its own strings from a hidden
// table by number. None is decoded here; each number gives the stable placeholder "S" + number.
namespace QuameLor.Core.CustomUrlScheme
{
    internal static class A
    {
        /// <summary>
        /// The placeholder of the string numbered id, e.g. 193751 gives "S193751".
        /// </summary>
        internal static string Get(int id)
        {
            return "S" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
