/*
 * Holds connection settings for a hardware security module (endpoint, client certificate, login
 * and proxy), each defaulting to an empty string.
 */
namespace Dalvavia
{
    public class HSM_INFO
    {
        public string URL = "";
        public string AuthCertPath = "";
        public string AuthCertPass = "";
        public string User = "";
        public string Pass = "";
        public string ProxyURL = "";
        public string ProxyUser = "";
        public string ProxyPass = "";
    }
}
