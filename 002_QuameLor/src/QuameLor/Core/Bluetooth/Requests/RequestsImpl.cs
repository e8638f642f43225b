// Placeholder stand-in for the hidden strings: the Bluetooth requests read their texts from a
// hidden string set by name. None is decoded here; each name gives the stable placeholder
// "S" + a hash of the name.
using System.Globalization;

namespace QuameLor.Core.Bluetooth.Requests
{
    internal static class RequestsImpl
    {
        /// <summary>
        /// The placeholder of the string named name: "S" + the FNV-1a hash of its characters.
        /// </summary>
        internal static string __(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
            return "S" + hash.ToString(CultureInfo.InvariantCulture);
        }
    }
}
