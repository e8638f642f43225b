// Members of Common that the Bluetooth and MSGraph callers use and that neither copy of
// Common (002 nor 005) has.
using System;

namespace QuameLor.Core
{
    public partial class Common
    {
        /// <summary>
        /// Device type of this signing master in the Bluetooth handshake ID: the platform the
        /// program runs on (e.g. Win32NT, Unix).
        /// </summary>
        public static string BT_DEVICE_TYPE => Environment.OSVersion.Platform.ToString();

        /// <summary>
        /// Microsoft's sign-in page (the authority MSEntraAuth logs in at); a Graph request that
        /// ends anywhere else did not pass through the login.
        /// </summary>
        public static readonly Uri GraphLoginHomePageUri = new Uri("https://login.microsoftonline.com/common");
    }
}
