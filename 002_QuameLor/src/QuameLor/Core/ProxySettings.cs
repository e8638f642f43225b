/*
 * Holds proxy mode, address, credentials and two flags in public fields, and passes the password
 * to Util.Protect under CurrentUser scope.
 */
using System;
using System.Security.Cryptography;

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
        };

        public ProxyMode Mode;
        public string URL;
        public string Username;
        public string Password;
        public Boolean Editable;
        public Boolean HTTP10Compatibility;

        public ProxySettings()
        {
            Util.CheckInitialized();
            // Defaults to IE_PROXY with no URL or credentials, so callers must set CUSTOM_PROXY
            // before URL matters.
            this.Mode = ProxyMode.IE_PROXY;
            this.URL = this.Username = this.Password = null;
            this.Editable = true;
            this.HTTP10Compatibility = false;
        }

        /// <summary>
        /// Password can still be null here, since the constructor leaves it null until a caller
        /// sets it.
        /// </summary>
        public String EncryptPassword()
        {
            return Util.Protect(Password, Constants.REG_ENT_PROXY_PASS, DataProtectionScope.CurrentUser);
        }
    }
}
