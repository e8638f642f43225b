/*
 * Holds credentials for a web request, together with the AuthMethod that says which of them apply.
 * Each constructor and Set method sets Method and clears the fields the chosen method does not
 * use. Most Set methods keep the stored username and password, and SetNtlm changes only Method.
 * The fields are public and can also be changed directly.
 */
using System.Security.Cryptography.X509Certificates;
using QuameLor.Core.CustomUrlScheme;

namespace QuameLor.Core
{
    public class WebRequestAuth
    {
        public string Username;
        public string Password;
        public X509Certificate2 Certificate;
        public string Token;
        /// <summary>
        /// Every constructor overwrites this initializer, so UNKNOWN is not seen after
        /// construction.
        /// </summary>
        public AuthMethod Method = AuthMethod.UNKNOWN;

        public WebRequestAuth()
        {
            Method = AuthMethod.NONE;
            Username = Password = Token = null;
            Certificate = null;
        }
        /// <summary>
        /// ntlm selects NTLM instead of Basic; both methods use the username and password.
        /// </summary>
        public WebRequestAuth(string username, string password, bool ntlm)
        {
            Method = (ntlm ? AuthMethod.NTLM : AuthMethod.BASIC);
            Username = username;
            Password = password;
            Certificate = null;
            Token = null;
        }
        public WebRequestAuth(string username, string password, X509Certificate2 cert)
        {
            Method = AuthMethod.CERT;
            Username = username;
            Password = password;
            Certificate = cert;
            Token = null;
        }
        /// <summary>
        /// sms selects SMS instead of TOKEN; the username and password are kept alongside the
        /// token.
        /// </summary>
        public WebRequestAuth(string username, string password, string token, bool sms)
        {
            Method = (sms ? AuthMethod.SMS : AuthMethod.TOKEN);
            Username = username;
            Password = password;
            Certificate = null;
            Token = token;
        }

        public void SetNoAuth()
        {
            Method = AuthMethod.NONE;
            Username = Password = Token = null;
            Certificate = null;
        }
        public void SetBasic(string username, string password)
        {
            Method = AuthMethod.BASIC;
            Username = username;
            Password = password;
            Certificate = null;
            Token = null;
        }
        /// <summary>
        /// Switches only the method; the stored username, password, certificate and token stay as
        /// they are.
        /// </summary>
        public void SetNtlm()
        {
            Method = AuthMethod.NTLM;
        }
        /// <summary>
        /// Username and password are kept.
        /// </summary>
        public void SetCertAuth(X509Certificate2 cert)
        {
            Method = AuthMethod.CERT;
            Certificate = cert;
            Token = null;
        }
        public void SetSMSToken(string token)
        {
            Method = AuthMethod.SMS;
            Token = token;
            Certificate = null;
        }
        public void SetToken(string token)
        {
            Method = AuthMethod.TOKEN;
            Token = token;
            Certificate = null;
        }
    }
}
