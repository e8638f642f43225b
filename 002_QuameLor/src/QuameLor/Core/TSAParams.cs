/*
 * Holds a server URL with its user name and password, and reports whether that URL matches the
 * default one from Util.GetDefaultTSAURL.
 */
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    public class TSAParams
    {
        public TSAParams()
        {
            Url = User = Password = null;
        }

        public TSAParams(string url, string user, string password)
        {
            Url = url;
            User = user;
            Password = password;
        }

        public string Url;
        public string User;
        public string Password;

        /// <summary>
        /// Specifies whether current URL is the default one
        /// </summary>
        public bool UsesDefaultTSAUrl()
        {
            // A null or empty Url counts as the default, so the method returns true without asking
            // Util for the default. Otherwise the comparison ignores case.
            if (!string.IsNullOrEmpty(this.Url))
            {
                return this.Url.EqualsIgnoreCase(Util.GetDefaultTSAURL());
            }

            return true;
        }
    }
}
