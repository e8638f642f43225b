namespace QuameLor.Core.PELDERIA
{
    /// <summary>
    /// Root element names of the PELDERIA task XML, in lower case because the custom URL scheme
    /// handler dispatches on the lowercased local name.
    /// </summary>
    public static class SchemaNodes
    {
        public const string checkApp = "checkapp";
        public const string chooseCert = "choosecert";
        public const string pluginInfo = "plugininfo";
        public const string sign = "sign";
        public const string attach = "attach";
        public const string sendData = "senddata";
        public const string barcode = "barcode";
        public const string certRequest = "certrequest";
        public const string makePfx = "makepfx";
        public const string getArea = "getarea";
        public const string anonymize = "anonymize";
        public const string listCerts = "listcerts";
    }

    /// <summary>
    /// Kind of certificate the PELDERIA mode works with. Numbering starts at 1, so an unset value
    /// names no kind.
    /// </summary>
    public enum PELDERIACertificateType
    {
        FILE = 1
    }
}
