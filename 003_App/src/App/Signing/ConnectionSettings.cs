namespace App.Signing
{
    using QuameLor.Core;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;

    /// <summary>
    /// Authentication options.
    /// </summary>
    public class ConnectionSettings
    {
        /// <summary>
        /// Login to ISDS.
        /// </summary>
        public string userName;

        /// <summary>
        /// ISDS password.
        /// </summary>
        public EncryptedString password;

        /// <summary>
        /// Form asking for All-in-one key and returning it. Needed only when authenticating with OTP.
        /// </summary>
        public Form parentForm;

        /// <summary>
        /// Neither constructor sets endpointUrl or parentForm, so callers assign them directly.
        /// </summary>
        public string endpointUrl;

        /// <summary>
        /// Client certificate for authenticating with a certificate.
        /// </summary>
        public X509Certificate2 certificate;

        public string serviceUrl;

        public string proxyUser;

        public string proxyPassword;

        public bool useEncryption = true;

        /// <summary>
        /// Create authentication options with OTP as authentication method.
        /// </summary>
        public ConnectionSettings(string userName, string password, bool useEncryption = true)
        {
            this.userName = userName;
            // The password is wrapped in EncryptedString as soon as it is received, so the plain
            // string is not kept in a field.
            this.password = new EncryptedString(password);
            this.useEncryption = useEncryption;
        }

        /// <summary>
        /// Create authentication options with certificate or cert+username+password as authentication method.
        /// </summary>
        public ConnectionSettings(string userName, string password, X509Certificate2 certificate, string serviceUrl, string proxyUser, string proxyPassword, bool useEncryption = true)
        {
            this.userName = userName;
            this.password = new EncryptedString(password);
            this.useEncryption = useEncryption;
            this.certificate = certificate;
            this.serviceUrl = serviceUrl;
            this.proxyUser = proxyUser;
            this.proxyPassword = proxyPassword;
        }
    }
}
