// Placeholder stand-in for the hidden strings: the product reads its own strings from a hidden
// table by number. None is decoded here; each number gives the stable placeholder "S" + number.
namespace A
{
    internal static class DialogsWindows
    {
        /// <summary>
        /// The placeholder of the string numbered id, e.g. 21021 gives "S21021".
        /// </summary>
        internal static string L(int id)
        {
            return "S" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
