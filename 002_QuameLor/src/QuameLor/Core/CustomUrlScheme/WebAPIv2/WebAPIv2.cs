namespace QuameLor.Core.CustomUrlScheme.WebAPIv2
{
    /// <summary>
    /// Element, attribute and header names of a Web API task (input, output, status receiver and
    /// the switches read from the task), as WebAPIData reads them.
    /// </summary>
    public static class WebAPIv2
    {
        public const string INPUT_XML_NODE_NAME = "input";
        public const string OUTPUT_XML_NODE_NAME = "Output";
        public const string STATUS_RECEIVER_XML_NODE_NAME = "StatusReceiver";
        public const string MESSAGES_OFF_XML_NODE_NAME = "SilentMode";
        public const string CERTIFICATE_FILTER_XML_NODE_NAME = "CertificateFilter";
        public const string DETACHED_WINDOW_NODE_NAME = "DetachedWindow";
        public const string SKIP_LOGIN_NODE_NAME = "SkipLogin";

        public const string TYPE = "type";
        public const string TYPE_LOCAL = "local";
        public const string TYPE_URL = "url";
        public const string FORMAT = "contentType";
        public const string REQUEST_HEADER_XML_NODE = "headers";

        /// <summary>
        /// HTTP header carrying the task id on every download, upload and status request.
        /// </summary>
        public const string XHEADER_REQUEST_ID = "X-Request-ID";
    }
}
