/*
 * Holds proxy configuration as public fields. A new instance defaults to IE proxy mode with no URL
 * or credentials, is editable, and has HTTP 1.0 compatibility off.
 */
namespace QuameLor.Core
{
    public class ProxySettings
    {
        public enum ProxyMode
        {
            NOT_SPECIFIED,
            NO_PROXY,
            IE_PROXY,
            CUSTOM_PROXY
        }

        /*Fields*/

        public ProxyMode Mode;

        public string URL;

        public string Username;

        public string Password;

        public bool Editable;

        public bool HTTP10Compatibility;

        /*Constructor*/

        public ProxySettings()
        {
            Util.CheckInitialized();

            Mode = ProxyMode.IE_PROXY;

            // All three strings start as null, not "", so code that reads them must handle null.
            this.URL = this.Username = this.Password = null;

            Editable = true;
            HTTP10Compatibility = false;
        }
    }
}
