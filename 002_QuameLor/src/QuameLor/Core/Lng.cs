namespace QuameLor.Core
{
    /// <summary>
    /// Stand-in for the hidden string table read as Lng.ITEM[id] (registry value names of the PIN
    /// cache settings). It decodes nothing: each id gives its stable placeholder "S" + id.
    /// </summary>
    internal static class Lng
    {
        /// <summary>
        /// The hidden string set, read by id.
        /// </summary>
        internal static readonly StringSet ITEM = new StringSet();

        internal sealed class StringSet
        {
            /// <summary>
            /// The placeholder of the string with the given id, e.g. 15443 gives "S15443".
            /// </summary>
            internal string this[int id]
            {
                get { return "S" + id; }
            }
        }
    }
}
