namespace QuameLor.Core
{
    /// <summary>
    /// Proxy settings.
    /// </summary>
    public class ProxySettings
    {
        /// <summary>
        /// Proxy modes.
        /// </summary>
        public enum ProxyMode
        {
            /// <summary>
            /// Not specified.
            /// </summary>
            NOT_SPECIFIED = 0,

            /// <summary>
            /// No proxy.
            /// </summary>
            NO_PROXY,

            /// <summary>
            /// IE proxy.
            /// </summary>
            IE_PROXY,

            /// <summary>
            /// Custom proxy.
            /// </summary>
            CUSTOM_PROXY
        }

        /// <summary>
        /// Proxy mode.
        /// </summary>
        public ProxyMode Mode;
        /// <summary>
        /// Proxy URL.
        /// </summary>
        public string URL;
        /// <summary>
        /// Proxy username.
        /// </summary>
        public string Username;
        /// <summary>
        /// Proxy password.
        /// </summary>
        public string Password;
        /// <summary>
        /// Are settings editable?
        /// </summary>
        public bool Editable;
        /// <summary>
        /// Use HTTP/1.0 compatibility mode?
        /// </summary>
        public bool HTTP10Compatibility;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProxySettings()
        {
            // Util.CheckInitialized runs before any field is assigned, so construction stops there
            // if its check fails.
            Util.CheckInitialized();

            // The default is IE_PROXY rather than NOT_SPECIFIED, so a freshly constructed instance
            // already names a concrete mode.
            this.Mode = ProxyMode.IE_PROXY;
            // The URL, Username and Password fields are all null by default, so a reader must not
            // assume an empty string; with IE_PROXY as the default mode none of them are set until
            // a custom proxy is chosen.
            this.URL = this.Username = this.Password = null;
            this.Editable = true;
            this.HTTP10Compatibility = false;
        }
    }
}
