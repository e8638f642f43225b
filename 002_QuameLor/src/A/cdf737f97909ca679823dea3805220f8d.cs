// Placeholder stand-in for the hidden strings: the product reads its own strings from a hidden
// table by number. None is decoded here; each number gives the stable placeholder "S" + number.
namespace A
{
    internal static class cdf737f97909ca679823dea3805220f8d
    {
        /// <summary>
        /// The placeholder of the string numbered id, e.g. 108148 gives "S108148".
        /// </summary>
        internal static string c08f9929d101551add6612a6850e54c32(int id)
        {
            return "S" + id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
