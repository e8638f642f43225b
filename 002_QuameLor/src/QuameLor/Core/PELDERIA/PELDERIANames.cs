namespace QuameLor.Core.PELDERIA
{
    /// <summary>
    /// Element names of the PELDERIA form XML. The values are the names the older FormSignData
    /// and FormListCertsData copies read.
    /// </summary>
    internal static class TagNames
    {
        public const string FORM_CERT = "Certificates";
        public const string CONTENT = "DataListIdentical";
        public const string PREVIEW = "PreviewTransform";
    }

    /// <summary>
    /// Attribute names of the PELDERIA form XML, as the older copies read them.
    /// </summary>
    internal static class AttributeNames
    {
        public const string CERTID = "Identifier";
        public const string FILTER = "FilterStr";
        public const string TYPE = "Type";
        public const string FORMAT = "Format";
        public const string GET_REASON = "GetReason";
        public const string GET_LOCATION = "GetLocation";
        public const string BINARYTYPE = "Algorithm";
        public const string DATA_HASH_ALG = "HashAlg";
        public const string PREVIEW_URL = "Base";
    }

    /// <summary>
    /// Attribute values of the PELDERIA form XML, as the older copies compare and default them.
    /// </summary>
    internal static class NamespaceStrings
    {
        /// <summary>
        /// Value of a yes/no attribute that switches an option on; compared without regard to case.
        /// </summary>
        public const string XStringTrue = "yes";

        /// <summary>
        /// Data algorithm assumed when the content element names none.
        /// </summary>
        public const string XBinTypeSignaturePkcs7 = "RC4";
    }
}
