// Constants that callers use and that neither copy of Constants (002 nor 005) has. Names of
// files, XML items and headers follow the formats the code reads and writes; log texts carry
// their own name.
namespace QuameLor.Core
{
    public static partial class Constants
    {
        public const string STR_NULL = "null";
        public const string STR_EMPTY_STRING = "";
        public const string STR_DOT = ".";
        public const string STR_ZERO = "0";
        public const string STR_SLASH = "/";
        public const string STR_BACKSLASH = "\\";
        public const string STR_COLON = ":";
        public const string STR_QUESTION_MARK = "?";
        public const string STR_ASTERISK = "*";
        public const string STR_UNDERSCORE = "_";
        public const string STR_SCHEME_HTTP = "http://";
        public const string STR_SCHEME_HTTPS = "https://";
        public const string STR_PORT_80 = ":80";
        public const string COMMA_SEPARATOR = ",";

        /// <summary>
        /// W3C trace context header sent with the program's HTTP requests.
        /// </summary>
        public const string HeaderTraceparent = "traceparent";

        /// <summary>
        /// Registry value that holds the protected login password (see Registry.Values.AuthPass).
        /// </summary>
        public const string REG_KEY_OUR_KEY_AUTH = Registry.Values.AuthPass;

        /// <summary>
        /// Root element of the stored logins XML.
        /// </summary>
        public const string XML_NODE_APPLOGINS = "logins";

        /// <summary>
        /// Replies of the login agent's pipe servers to a request they cannot serve.
        /// </summary>
        public const string KeyError = "ERROR";
        public const string KeyUnknownCommand = "UNKNOWN_COMMAND";

        /// <summary>
        /// Element and attribute names of the stored logins XML, as StoredLoginXmlHelper writes
        /// and reads it.
        /// </summary>
        public static class Xml
        {
            public const string ELEM_NAME_STORED_LOGINS = XML_NODE_APPLOGINS;
            public const string ELEM_NAME_STORED_LOGIN = Login.AppLogin.NODE_LOGIN;
            public const string ATTRIB_NAME_LOGINTYPE = Login.AppLogin602.ATTR_TYPE;
            public const string ATTRIB_NAME_LOGINSENCRYPTION = "encryption";
        }

        /// <summary>
        /// Names of the XMP metadata items (XMP specification, PDF/A and PDF/UA identification
        /// schemas) and PDF document information keys the XMP parser looks for.
        /// </summary>
        public static class XMLData
        {
            public static class Keys
            {
                public const string PART = "part";
                public const string CONFORMANCE = "conformance";
                public const string PDFA = "PDF/A-";
                public const string FORMAT = "format";
                public const string TITLE = "title";
                public const string CREATOR = "creator";
                public const string DESCRIPTION = "description";
                public const string PUBLISHER = "publisher";
                public const string CONTRIBUTOR = "contributor";
                public const string SUBJECT = "subject";
                public const string PRODUCER = "Producer";
                public const string PDF_VERSION = "PDFVersion";
                public const string KEYWORDS = "Keywords";
                public const string PDFXVERSION = "GTS_PDFXVersion";
                public const string LANG_ALT = "lang";
                public const string BAG = "Bag";
                public const string SEQ = "Seq";
                public const string ALT = "Alt";
                public const string LI = "li";
            }

            public static class PDFUA
            {
                public const string PDFUA_ID_PART = "pdfuaid:part";
            }
        }

        public static class TextSymbols
        {
            /// <summary>
            /// Stands for a line break in one-line texts.
            /// </summary>
            public const string GENERATED_NEWLINE_SHORT = " ";
        }

        public static class FILE
        {
            public const string ETOKEN_EXE = "eToken.exe";
        }

        public static partial class Registry
        {
            /// <summary>
            /// Paths relative to HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE.
            /// </summary>
            public static class Paths
            {
                public const string SOFTWARE = "Software";
                public const string mSigner = Subkeys.SIGNER;
            }

            public static partial class Keys
            {
                /// <summary>
                /// Names of the applications' own subkeys (the last part of Subkeys.SIGNER and
                /// Subkeys.ETOKEN); they also name the environment variables that override an
                /// application's home folder.
                /// </summary>
                public const string Signer = APP_NAME_SIGNER_LONG;
                public const string eToken = "eToken";

                public static partial class Machine
                {
                    /// <summary>
                    /// Root names that Util.GetRegistryKey maps to the machine hive and to the
                    /// current hardware profile.
                    /// </summary>
                    public const string ROOT = HKLM;
                    public const string CONFIG = HKCC;
                }

                public static partial class User
                {
                    public const string ROOT = HKCU;
                }

                public static class Classes
                {
                    public const string ROOT = HKCR;
                }
            }

            public static partial class Values
            {
                /// <summary>
                /// Folder (environment variables allowed) under which the application keeps its
                /// working folders, read from the machine key first, then the user key.
                /// </summary>
                public const string PARENT_APP_FOLDER = "ParentAppFolder";
            }
        }

        /// <summary>
        /// File name endings with their dot, lower case (the file name is lowered before the
        /// suffix test).
        /// </summary>
        public const string PDF_FILENAMEEXT = ".pdf";
        public const string ZFO_FILENAMEEXT = ".zfo";

        /// <summary>
        /// Extensions without the dot, compared ignoring case: Office documents, and the
        /// containers that hold signed content (ZFO, ASiC-E, ASiC-S, CMS, and a generic ZIP).
        /// </summary>
        public const string DOCX = "docx";
        public const string DOCM = "docm";
        public const string DOC = "doc";
        public const string XLSX = "xlsx";
        public const string XLSM = "xlsm";
        public const string XLS = "xls";
        public const string PPTX = "pptx";
        public const string PPTM = "pptm";
        public const string PPT = "ppt";
        public const string ZFO = "zfo";
        public const string ASICE = "asice";
        public const string ASICS = "asics";
        public const string CMS = "p7m";
        public const string GEN = "zip";

        /// <summary>
        /// Value names of the proxy settings under an application's key are RegPathMinBase
        /// followed by the item (no subkey); REG_PROXY is the encrypted proxy password, the value
        /// RegistrySettings.Proxy reads as "ProxyPassword".
        /// </summary>
        public const string RegPathMinBase = "";
        public const string REG_PROXY = "ProxyPassword";
    }

    /// <summary>
    /// Stand-in for the hidden registry value names: no table, a stable placeholder made from the
    /// id ("S" + id), like StringTable.
    /// </summary>
    public static class Lookups
    {
        public static string xor(string text, int id)
        {
            return "S" + id;
        }
    }
}
