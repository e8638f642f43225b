// Placeholder stand-in for the hidden constants: the login agent reads its numbers from a hidden
// data block by position. None is decoded here; each read gives the argument's own number.
namespace App
{
    internal static class DataReader
    {
        /// <summary>
        /// The placeholder of the int at position id: id itself.
        /// </summary>
        internal static int ReadInt32(int id)
        {
            return id;
        }

        /// <summary>
        /// The placeholder of the double at position id: id itself.
        /// </summary>
        internal static double ReadDouble(int id)
        {
            return id;
        }
    }
}
