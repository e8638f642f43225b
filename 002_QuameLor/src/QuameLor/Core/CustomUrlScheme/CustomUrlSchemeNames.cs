namespace QuameLor.Core.CustomUrlScheme
{
    /// <summary>
    /// Texts of the plugin responses built by CertificateRequestHandler: the name of the element
    /// that wraps a response, and the log lines of the attachment response.
    /// </summary>
    internal static class Localization
    {
        public const string PluginResponseTemplateRootElem = "PluginResponse";
        public const string AttachmentResponseCreate_NonexistentOrCorruptedFile = "Attachment response: the file does not exist or cannot be read.";
        public const string AttachmentResponseCreate_UnknownException = "Attachment response: unexpected exception: ";
    }

    /// <summary>
    /// Element and attribute names of the plugin responses, the result values, and the HTTP method
    /// client data is sent with.
    /// </summary>
    internal static class Settings
    {
        public const string ElementSigValue = "SignatureValue";
        public const string ElementX509Data = "X509Data";
        public const string ElementFormData = "FormData";
        public const string AttIgid = "igid";
        public const string AttReason = "reason";
        public const string AttLocality = "locality";
        public const string AttDocId = "docId";
        public const string AttSendResult = "sendResult";
        public const string AttSignHeadersOut = "headersOut";
        public const string AttFieldName = "fieldName";
        public const string AttCertChainFormat = "format";
        public const string AttRes = "result";
        public const string AttResOK = "OK";
        public const string AttResCANCEL = "CANCEL";
        public const string AttResERROR = "ERROR";
        public const string AttError = "error";
        public const string PelderiaClientDataMethod = HttpMethod.POST;
    }

    /// <summary>
    /// Marks the end of a plain-text (non-XML) response such as the make-certificate reply.
    /// </summary>
    internal static class CustomUrlParser
    {
        public const string EOF_Message_Tag = "\nEOF\n";
    }

    /// <summary>
    /// Whether a get-area response lists only the existing signature fields or adds new ones too.
    /// </summary>
    internal enum FieldMode
    {
        ExistingFields,
        IncludeAddFields
    }

    internal static class HttpMethod
    {
        public const string GET = "GET";
        public const string POST = "POST";
    }

    internal static class WebMediaType
    {
        public static class Application
        {
            public const string Xml = "application/xml";
        }
    }

    internal static class Strings
    {
        public static class Common
        {
            /// <summary>
            /// Answer to a form operation that is not known.
            /// </summary>
            public const string MESSAGE_RESPONSE = @"<?xml version=""1.0"" encoding=""utf-8""?><exception type=""CUS"" time=""What am I?""/>";
        }
    }

    /// <summary>
    /// Link prefixes of the Outlook add-in and web tasks: login links carry a prefix that is
    /// removed, an Outlook task link carries its query after WEB_PREFIX_URL_OUTLOOKTASK.
    /// </summary>
    internal static class CUSDesinalConstants
    {
        public const string OFFICE_ADDIN_PREFIX_URL_LOGIN = "call-signer://officeaddin/login/";
        public const string WEB_PREFIX_URL_LOGIN = "call-signer://login/";
        public const string WEB_PREFIX_URL_OUTLOOKTASK = "call-signer://outlooktask/?";
        public const string QUERY_EMPTY = "";
    }
}
