/*
 * Holds the names and values shared across the core library: application names, web-service path
 * endings and endpoints, feature switches, colours, registry hive, key, subkey and value names,
 * HTTP header names, temporary PDF file names, provider error codes and eToken start options. The
 * only run-time work is done by static initializers: registry key paths built by string
 * interpolation, Color values, and string fields filled through
 * utf8base64.StringSecure.FromBase64. Public and internal const values are copied into each
 * compiled caller, so changing one means rebuilding every assembly that reads it, while static
 * fields are read at run time. The nested classes only group names, and Registry.Keys builds on
 * the hive constants declared in Registry.
 */
namespace QuameLor.Core
{
    using System;
    using System.Drawing;

    using QuameLor.Core.CSP;
    using QuameLor.Core.External;
    using QuameLor.Core.Login;

    using Dalvavia.Signer.Common;

    /// <summary>
    /// Static, so it is never instantiated; members are reached as Constants.X or through nested
    /// classes such as Constants.Registry.Keys.User, and the non-const fields declared directly in
    /// it are set by its own type initializer.
    /// </summary>
    public static class Constants
    {
        #region general constants

        #region app_names

        /// <summary>
        /// The long form is the same text as the last segment of the Signer paths in Registry.Keys
        /// and Registry.Subkeys, so the two must change together.
        /// </summary>
        public const string APP_NAME_SIGNER_LONG = "Long-Term Docs Signer";
        public const string APP_NAME_SIGNER_SHORT = "Signer";

        #endregion

        /// <summary>
        /// Number of bytes in one megabyte
        /// </summary>
        public const long MEGABYTE = 1048576L;

        #region URLEndings

        /// <summary>
        /// Short endings name only the .asmx file, and the full forms below put a directory segment
        /// in front of them; for example, URL_WS_END_LTD equals "/ltd" followed by
        /// URL_WS_END_LTD_SHORT.
        /// </summary>
        public const string URL_WS_END_LTD_SHORT = "/ltd.asmx";
        /// <summary>
        /// WS_QWS and each of its variants in the URL class end with this same text.
        /// </summary>
        public const string URL_WS_END_QWS_SHORT = "/default.asmx";

        public const string URL_WS_END_LTD = "/ltd/ltd.asmx";
        public const string URL_WS_END_QWS = "/lansatro/default.asmx";

        #endregion

        #region XmlAttributes
        public const string XML_ATTR_ENCRYPTION_MODE = @"encryption-mode";
        #endregion

        #region Features
        /// <summary>
        /// These switches are const true, so the compiler treats any if on them as always taken and
        /// reports the other branch as unreachable; to turn one off, edit it here and rebuild every
        /// assembly that reads it.
        /// </summary>
        public const bool USE_ISSUER_IN_VISSIGN = true;
        public const bool USE_SIGNATURE_BREACH_WARNING = true;
        public const bool TSA_LOGIN_IN_REGISTRY = true;
        public const bool USE_PROXY_SETTINGS = true;
        #endregion

        #region Schemes
        /// <summary>
        /// SCHEME_CUS and SCHEME_FAC602 have no trailing colon, while SCHEME_JLNP and
        /// SCHEME_FORMFLOW end in one, so the two pairs cannot be matched against a URI in the same
        /// way.
        /// </summary>
        public const string SCHEME_CUS = "call-signer";
        public const string SCHEME_FAC602 = "fac602";
        public const string SCHEME_JLNP = "jnlp:";
        public const string SCHEME_FORMFLOW = "formflow:";
        #endregion

#pragma warning disable SA1310 // FieldNamesMustNotContainUnderscore
        // ReSharper disable once InconsistentNaming
        internal const int EMPTY_DWORDVALUE2 = 420000;

        // ReSharper disable once InconsistentNaming
        internal const int EMPTY_DWORDVALUE_ZERO = -999999;
#pragma warning restore SA1310 // FieldNamesMustNotContainUnderscore

        /// <summary>
        /// The value is 1/72 cut off after nine decimals, so 72 times it gives 0.999999936 rather
        /// than exactly 1; results built on it differ slightly from an exact ratio.
        /// </summary>
        internal const double C1CENTIMETER_POINTS = 0.013888888;

        /// <summary>
        /// Centimetres in one inch; multiplied by the constant above it gives about 0.03528.
        /// </summary>
        internal const double C1CENTIMETER_INCH = 2.54;

        /// <summary>
        /// Kept as text, not System.Version, so comparisons must parse it first; an ordinal string
        /// comparison would put "10.0" before "5.0".
        /// </summary>
        public const string SIGNER_STANDALONE_SINCE_VERSION = "5.0";

        /// <summary>
        /// Matched as exact text, so letter case and underscores must stay as written wherever this
        /// content is written or looked up.
        /// </summary>
        public const string VISUAL_AREA_DESIGN_ANNOTATION_CONTENT = "LTDS_Visual_Area";

        /// <summary>
        /// Nastaveny počet dní, kdy se má zobrazit varování o expiraci.
        /// </summary>
        public const int CLOSEEXPIRATION_THRESHOLD = 30;

        #region CertificateNames

        /// <summary>
        /// Typed short, so they convert to int on their own, but an int needs a cast before it can
        /// be passed where a short is required.
        /// </summary>
        public const short CERT_SUBJECT = 1;
        public const short CERT_ISSUER = 2;

        public const int ERROR_REVOCATION_CHECK_FAILURE = 384;

        #endregion

        #endregion

        /// <summary>
        /// Export of all basic URLs
        /// </summary>
        public static class URL
        {
            /// <summary>
            /// Plain addresses are const strings, but the two timestamp defaults at the end of this
            /// class are static fields, because their text comes from a method call that runs
            /// before URL is first used.
            /// </summary>
            public const string SIGNER = @"https://www.vendor.example/signer";
            public const string ETOKEN = @"https://www.vendor.example/e-token";

            /// <summary>
            /// Adresa uživatelského certifikátu.
            /// </summary>
            [Obsolete]
            public const string DEFAULT_GENCERT = @"https://www.stampservice.example/testca/genuc";

            /// <summary>
            /// Adresa pro registraci k podepisování
            /// </summary>
            public const string QS_REGISTER = @"https://www.vendor.example/lansatro";

            /// <summary>
            /// Adresa na koupi SecuStamp žetonů pro časová razítka.
            /// </summary>
            public const string TS_BUY = @"http://vendor.example/links/buyqts";

            public const string MANAGE_ACCOUNT = @"http://vendor.example/links/login";

            /// <summary>
            /// Adresa služby PdfA
            /// </summary>
            internal const string WS_PDFA = @"https://pdfa.signservice.example/ltd.asmx";

            /// <summary>
            /// Adresa služby PdfAPre
            /// </summary>
            internal const string WS_PDFA_PRE = @"https://pdfapre.signservice.example/ltd.asmx";

            /// <summary>
            /// Internal like the other WS_PDFA* addresses, so only this assembly and any friend
            /// assemblies can read it.
            /// </summary>
            internal const string WS_PDFA_DEV2 = @"https://pdfadev2.signservice.example/LTD.asmx";

            /// <summary>
            /// Adresa služby PdfATest
            /// </summary>
            internal const string WS_PDFA_TEST = @"https://pdfatest.signservice.example/ltd.asmx";

            /// <summary>
            /// Adresa služby QWS
            /// </summary>
            internal const string WS_QWS = @"https://qws.signservice.example/default.asmx";

            /// <summary>
            /// Adresa služby QWSPre
            /// </summary>
            internal const string WS_QWS_PRE = @"https://qwspre.signservice.example/default.asmx";

            /// <summary>
            /// Each WS_QWS* address has a WS_PDFA* partner with the same suffix (none, PRE, DEV2 or
            /// TEST).
            /// </summary>
            internal const string WS_QWS_DEV2 = @"https://qwsdev2.signservice.example/default.asmx";

            /// <summary>
            /// Adresa služby QWSTest
            /// </summary>
            internal const string WS_QWS_TEST = @"https://qwstest.signservice.example/default.asmx";

            /// <summary>
            /// Výchozí adresa pro registraci serveru Signer.
            /// </summary>
            internal const string DEFAULT_SIGNER_REGISTER = @"http://vendor.example/links/register";

            /// <summary>
            /// The address already holds a query string, so any further parameter added to it must
            /// begin with &amp; rather than ?.
            /// </summary>
            internal const string DEFAULT_ID_TEST = @"https://iddev2.vendor.example/Fac2/QS602ID/Login?logintype=602ID";

            /// <summary>
            /// Výchozí adresa pro zjištění adresníku serveru Signer.
            /// </summary>
            public const string DEFAULT_GETPROXY = @"https://www.google.cz";

            /// <summary>
            /// Výchozí adresa serveru pro časová razítka
            /// </summary>
            public static string DEFAULT_TIMESTAMP = utf8base64.StringSecure.FromBase64("aHR0cDovL3dzLnNlY3VtaWsuY29tL3RzYS9vbmxpbmU=");

            /// <summary>
            /// Výchozí adresa serveru s časovými razítky SecuStamp.
            /// </summary>
            [Obsolete]
            public static string DEFAULT_TIMESTAMP_SECUSTAMP = utf8base64.StringSecure.FromBase64("aHR0cDovL3RzdC5tb2JpbHRydXN0LmN6L1RpbWVTdGFtcFdlYlNlcnZlci9UaW1lU3RhbXBTZXJ2ZXI=");
        }

        /// <summary>
        /// Color is a struct and cannot be const, so these are static readonly; they are created
        /// once when Colors is first used and cannot be reassigned afterwards.
        /// </summary>
        public static class Colors
        {
            /// <summary>
            /// LVI_QSCD and SIGNATURE_VALID are both Color.Green, so a colour alone cannot tell
            /// which of the two states it came from; keep track of the field instead.
            /// </summary>
            public static readonly Color LVI_BLUETOOTH = Color.Blue;
            public static readonly Color LVI_QSCD = Color.Green;
            public static readonly Color LVI_NONQSCD = Color.Chocolate;
            public static readonly Color LVI_HSM = Color.DarkOrchid;
            public static readonly Color LVI_UNAVAILABLE = Color.Silver;
            /// <summary>
            /// The three-argument FromArgb sets alpha to 255, so this colour (red 222, green 172,
            /// blue 7) is fully opaque, and unlike the named colours around it, IsKnownColor
            /// returns false for it.
            /// </summary>
            public static readonly Color LVI_CLOSEEXPIRATION = Color.FromArgb(222, 172, 7);
            public static readonly Color SIGNATURE_VALID = Color.Green;
            public static readonly Color SIGNATURE_INDETERMINATE = Color.DarkOrange;
            public static readonly Color SIGNATURE_INVALID = Color.Red;
        }

        /// <summary>
        /// Export of registry-related values used in the application
        /// </summary>
        public static class Registry
        {
            /// <summary>
            /// Full hive names; Keys puts HKLM or HKCU in front of its paths, separated from the
            /// rest by a backslash.
            /// </summary>
            public const string HKCR = "HKEY_CLASSES_ROOT";
            public const string HKCC = "HKEY_CURRENT_CONFIG";
            public const string HKCU = "HKEY_CURRENT_USER";
            public const string HKLM = "HKEY_LOCAL_MACHINE";

            #region keys
            /// <summary>
            /// Keys holds absolute paths that begin with a hive name, while Subkeys below holds
            /// paths relative to a hive.
            /// </summary>
            public static class Keys
            {
                public static class Machine
                {
                    /// <summary>
                    /// The verbatim interpolated string keeps each backslash literal, so the result
                    /// is HKEY_LOCAL_MACHINE, then \SOFTWARE\, then the vendor and product
                    /// segments.
                    /// </summary>
                    public static readonly string SIGNER = $@"{HKLM}\SOFTWARE\Dalvavia\Long-Term Docs Signer";
                    /// <summary>
                    /// Static field initializers run in textual order, so SIGNER must stay above
                    /// this line; if this line came first, SIGNER would still be null and the
                    /// result would be only \KB.
                    /// </summary>
                    public static readonly string SIGNER_KB = SIGNER + @"\KB";
                    public static readonly string ETOKEN = $@"{HKLM}\SOFTWARE\Dalvavia\eToken";
                    /// <summary>
                    /// Names the machine-wide Run key, not an application key; Subkeys.AUTOSTART is
                    /// the same path without the hive.
                    /// </summary>
                    public static readonly string AUTOSTART = $@"{HKLM}\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                }

                public static class User
                {
                    /// <summary>
                    /// The user paths spell Software in mixed case where Machine uses SOFTWARE;
                    /// registry key names ignore case, so both open the same key, but plain string
                    /// comparisons of these paths will see them as different.
                    /// </summary>
                    public static readonly string SIGNER = $@"{HKCU}\Software\Dalvavia\Long-Term Docs Signer";
                    /// <summary>
                    /// Reads SIGNER just like Machine.SIGNER_KB does, so it must likewise be
                    /// declared after it.
                    /// </summary>
                    public static readonly string SIGNER_KB = SIGNER + @"\KB";
                    [Obsolete]
                    public static readonly string KEYCHAIN = $@"{HKCU}\Software\Dalvavia\Keychain602";
                    public static readonly string ETOKEN = $@"{HKCU}\Software\Dalvavia\eToken";
                    /// <summary>
                    /// Same relative path as Machine.AUTOSTART, but under the current-user hive.
                    /// </summary>
                    public static readonly string AUTOSTART = $@"{HKCU}\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                }
            }
            #endregion keys

            #region subkeys
            /// <summary>
            /// The caller chooses the hive for these paths; each one matches the tail of the
            /// corresponding Keys path after the hive name and backslash, apart from the letter
            /// case of Software in Keys.Machine.
            /// </summary>
            public static class Subkeys
            {
                public const string SIGNER = @"Software\Dalvavia\Long-Term Docs Signer";
                [Obsolete]
                public const string KEYCHAIN = @"Software\Dalvavia\Keychain602";
                public const string ETOKEN = @"Software\Dalvavia\eToken";
                /// <summary>
                /// Internal, unlike the other Subkeys, so code outside this assembly cannot read
                /// it.
                /// </summary>
                internal const string AUTOSTART = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
            }
            #endregion subkeys

            #region values

            /// <summary>
            /// Names of single registry values, not key paths; the mix of public and internal
            /// access decides which assemblies may read each name.
            /// </summary>
            public static class Values
            {
                /// <summary>
                /// The registry matches value names without regard to case, so two entries here
                /// that differed only in case would address the same stored value.
                /// </summary>
                public const string TSAURL = "TSAServiceURL";
                public const string LASTFORMAT = "LastPDFFormat";
                public const string DEFAULTPDFAVERSION = "DefaultPDFAVersion";
                public const string VIEWMODE = "ViewMode";
                public const string WSINTERVAL = "WSInterval";
                public const string TSAUSER = "TSAServiceUser";
                public const string TSAPASS = "TSAServicePass";
                public const string INSTALLDIR = "InstallDir";
                internal const string AUTHURL = "AuthURL";
                internal const string AUTHUSER = "AuthUser";
                internal const string AUTHPASS = "AuthPass";
                public const string SIGIMAGE = "SigImagePath";
                public const string STARTSCREEN = "StartScreen";
                public const string PROXYMODE = "ProxyMode";
                public const string PROXYURL = "ProxyURL";
                public const string PROXYUSER = "ProxyUser";
                public const string PROXYPASS = "ProxyPass";
                public const string PROXYCOMPAT = "ProxyCompat";
                internal const string SPECIALMODE = "SpecialMode";
                public const string FLAGS = "Flags";
                internal const string UPDATECHECK = "UpdateCheck";
                public const string WSTIMEOUT = "WSTimeOut";
                public const string ISDS_AMOUNT = "ISDSAmount";
                public const string ISDS_FLAGS = "ISDSFlags";
                [Obsolete]
                public const string ISDSLOGIN = "ISDSLogin";
                public const string COMPANYFEATURES = "CompanyFeatures";
                internal const string DISABLEPDFCHECK = "DisablePDFCheck";
                internal const string SSLVERSIONS = "SSLVersions";
                [Obsolete]
#pragma warning disable SA1310 // FieldNamesMustNotContainUnderscore
                internal const string LOGDISABLED = "LogDisabled";
#pragma warning restore SA1310 // FieldNamesMustNotContainUnderscore
                /// <summary>
                /// LOGENABLED and the obsolete LOGDISABLED above it name two separate values;
                /// reading one tells nothing about the other.
                /// </summary>
                public const string LOGENABLED = "LogEnabled";
                internal const string CUSTOMLOGFILE = "CustomLogFile";
                public const string ADDTIMESTAMPS = "AddTimeStamps";
                internal const string USELEGACYSIGNATUREIMAGE = "UseLegacySignatureImage";
                internal const string FIXPDF = "FixPDF";
                internal const string MAXLOGMB = "MaxLogMB";
                public const string DISABLEDWS = "DisabledWS";
                public const string BT_SECKEY = "BTSecKey";
                /// <summary>
                /// The constant name and the stored name differ here:
                /// DEBUG_SAVECERTFAILCERTIFICATES maps to Debug_SaveUnresolvedCertificates, so
                /// search for the string when tracing this setting.
                /// </summary>
                internal const string DEBUG_SAVECERTFAILCERTIFICATES = "Debug_SaveUnresolvedCertificates";
                internal const string PKCS11 = "PKCS11";
                internal const string CERT_EXP_DAYS = "CertExpDays";
                public const string PS_STORAGE_VERSION = "CurrentPSStorageVersion";
                internal const string PS_PROFILESACTIVE = "SigningProfilesActive";
                internal const string LIST_HSM_CERTIFICATES = "ListHSMCertificates";
                public const string KEYCHAIN_INTRO = "Keychain602Intro";
                internal const string SKIPCERTORIGINCHECK = "SkipCertOriginCheck";
                internal const string CHECKREVOCATION = "CheckRevocation";
                public const string MAIN_WINDOW_SIZEPOS = "MainWindowSizePos";
                internal const string MAIN_WINDOW_TOPMOST = "MainWindowTopMost";
                public const string SPLASHSCREEN = "SplashScreen";
                internal const string WEBAPI_TIMEOUT = "WebAPITimeout";
                /// <summary>
                /// Here too the stored names differ from the constant names: POSTSIGN_XMP maps to
                /// XMPAfterRedaction and CRL_CHECK_TIMEOUT maps to RevocationCheckTimeout.
                /// </summary>
                internal const string POSTSIGN_XMP = "XMPAfterRedaction";
                internal const string CRL_CHECK_TIMEOUT = "RevocationCheckTimeout";
                internal const string LOG_CERT_REASON = "LogCertExclusionReason";
                internal const string SHOW_UNAVAILABLE_CERT = "ShowUnavailableCerts";
                internal const string LOG_PDF_SIGN = "SignPDFLogEnabled";
                internal const string CONVERT_ON_SIGN_ERROR = "ConvertToImagePDFAOnError";
                internal const string REASSEMBLE_AFTER_SIGN = "ReassembleAfterSign";
                internal const string FORCE_SIGNPDF = "ForceSignPDF";
                public const string OFFER_EMPTY_FIELD = "OfferEmptyField";
                internal const string CHECK_PDF_SIGNATURES_ON_LOAD = "CheckPDFSignaturesOnLoad";
                internal const string CERTLIST_TIMEOUT = "CertListTimeout";
                internal const string CERTLIST_THREADS = "CertListThreads";
                internal const string WEBAPI_CACHE_BUFFER_SIZE = "WebAPICacheBufferSize";
                public const string ISDS_CHECKZIP = "ISDSCheckZip";
                internal const string BT_TOKEN = "BluetoothToken";
                public const string CLEAR_DM_COMPOSER = "ClearDMComposer";
                internal const string LOGIN_ENCRYPT = "LoginEncryptionMode";
                public const string ISDS_TIMEOUT = "ISDSTimeout";
                internal const string IMMEDIATE_PROFILE_SIGNING = "ImmediateProfileSigning";
                internal const string CONFIRM_SAVING = "ConfirmSaving";
                internal const string FORCE_UI_LANG = "ForceUILang";
                internal const string CONFIRM_SIGNATURE = "ConfirmPDFSigning";
                internal const string SIGNATURE_FIELD_CHECK = "SignatureFieldsCheck";
                internal const string MIN_KEY_LENGTH = "MinimumKeyLength_Sign";
                internal const string DEBUG_LOG_SBB_REVOCATION_CHECK = "Debug_LogSBBRevocationCheck";
                public const string SIGNINGPROFILES_CONFIG_PATH = "SigningProfilesConfigPath";
                public const string SIGNINGPROFILES_CONFIG_ACCEPTED_HASH = "SigningProfilesConfigAcceptedHash";
                internal const string CRL_LIFETIME = "CRLLifetime";
                /// <summary>
                /// This names PINCacheMode, a different value from the PinCacheActive and
                /// PinCacheLifetime names given by the REG_VALUE_NAME_ETOKEN_ constants further
                /// down.
                /// </summary>
                internal const string ETOKEN_PINCACHE = "PINCacheMode";
                public const string POWERSHELL_TSA = "PowerShellTSA";
                internal const string FORCE_SBB_FOR_TS = "ForceSBBForTS";
                internal const string ISDS_ARCHIVECACHESIZE = "ISDSArchiveCacheSize";
                internal const string ZFO_STREAM_READING_THRESHOLD = "ZFOStreamReadingThreshold";
                internal const string SIG_VALIDATION_CONFIG_FILE = "SignatureValidationConfigFile";
                internal const string DISPLAY_SIG_ON_LOAD = "DisplaySignaturesOnLoad";
                internal const string USER_MODIFICATION_CHECK = "UserModificationCheck";
                internal const string VISUALIZATION_CHECKBOX_MODE = "VisualizationCheckboxMode";
                internal const string PDFA_VIOLATING_ACTIONS_WARNING = "PDFAViolatingActionsWarning";
                internal const string SIGNING_REASONS_FILE = "SigningReasonsFile";
                internal const string CNBEXCHANGE = "CNBExchange";
                internal const string CNBSIGNHASHALG = "CNBSignHashAlg";
                internal const string USE_MESSAGE_STRIP = "UseMessageStrip";
                /// <summary>
                /// Shares its subject with SOLRALIX_DEFAULT_KEYLENGTH, which holds 4096 and is
                /// declared near the end of Constants.
                /// </summary>
                internal const string SOLRALIX_KEYLENGTH = "SolraLixKeyLength";
                internal const string REVOCATION_CHECK_FAILURE_ALERT = "RevocationCheckFailureAlert";
                internal const string SIGNATURE_RESERVED_SPACE = "SignatureReservedSpace";
                internal const string NATIVE_HWCERT_CHECK = "NativeHWCertCheck";
            }
            #endregion values
        }

        /// <summary>
        /// Export of headers used in communication 
        /// </summary>
        public static class Headers
        {
            /// <summary>
            /// HTTP matches header names without regard to case, but hyphens must stay exactly as
            /// written; X-UserSpace has no hyphen between User and Space, unlike the other X-User-
            /// names.
            /// </summary>
            public const string Authorization = "Authorization";

            #region UserAgentComposition
            public const string UserAgent = "User-Agent";
            public const string XRT = "X-RT";
            public const string XSecToken = "X-SecToken";
            public const string XTSReason = "X-TS-Reason";
            public const string XUserAgent = "X-User-Agent";
            public const string XUserEnv = "X-User-Env";
            public const string XUserLang = "X-User-Lang";
            public const string XUserName = "X-User-Name";
            public const string XUserRole = "X-User-Role";
            public const string XUserSpace = "X-UserSpace";
            public const string XUserTrial = "X-User-Trial";
            #endregion
        }

        /// <summary>
        /// Export of file system files
        /// </summary>
        internal static class Filename
        {
            /// <summary>
            /// Every name shares the s602ltds. prefix and the .pdf suffix and differs only in the
            /// middle word, so two of them used in one folder never overwrite each other.
            /// </summary>
            internal const string OUTPUT_FILENAME_PDF_SAVE = @"s602ltds.save.pdf";
            internal const string OUTPUT_FILENAME_PDF_TOSIGN = @"s602ltds.tosign.pdf";
            internal const string OUTPUT_FILENAME_PDF_SIGNED = @"s602ltds.signed.pdf";
            internal const string OUTPUT_FILENAME_PDF_DISPLAY = @"s602ltds.display.pdf";
            internal const string OUTPUT_FILENAME_PDF_TEMP = @"s602ltds.rmsgn.pdf";
            internal const string OUTPUT_FILENAME_PDF_BACKUP = @"s602ltds.backup.pdf";
            internal const string OUTPUT_FILENAME_PDF_INPUTFIX = @"s602ltds.inputfix.pdf";
        }

        /// <summary>
        /// Typed uint; comparing one with an int converts both to long, so a negative int never
        /// equals any of these codes.
        /// </summary>
        public static class ProviderError
        {
            /// <summary>
            /// Wrong hsm pin was entered
            /// </summary>
            public const uint WRONG_PIN = 12;

            /// <summary>
            /// User cancelled key entry or some other blocking action
            /// </summary>
            public const uint CANCELLED = 1223;

            /// <summary>
            /// The "z tokeny" waiting time was exceeded
            /// </summary>
            public const uint KEY602_TIMEOUT = 1460;

            /// <summary>
            /// The request was rejected on the phone
            /// </summary>
            public const uint KEY602_REJECTED = 4320;
        }

#pragma warning disable SA1310 // FieldNamesMustNotContainUnderscore
        /// <summary>
        /// These are filled through utf8base64.StringSecure.FromBase64 when Constants is
        /// initialized, together with APP_NAME_ETOKEN; an exception thrown there surfaces as a
        /// TypeInitializationException on later use of any non-const Constants member, while const
        /// members stay readable.
        /// </summary>
        public static string REG_ENT_TSA_PASS = utf8base64.StringSecure.FromBase64("U2V0dGluZyAtIHByb3h5IHBhc3N3b3Jk");
        public static string REG_ENT_PROXY_PASS = utf8base64.StringSecure.FromBase64("U2V0dGluZyAtIHRzYSBwYXNzd29yZA==");
        public static string REG_ENT_LOGIN_PASS = utf8base64.StringSecure.FromBase64("U2V0dGluZyAtIHNpZ25lciBsb2dpbiBwYXNzd29yZA==");
        /// <summary>
        /// An Obsolete attribute with no message turns each use into a compiler warning, not an
        /// error; REG_ENT_ISDS_LOGINS is the only ISDS entry here without it.
        /// </summary>
        [Obsolete]
        public static string REG_ENT_ISDS_USER = utf8base64.StringSecure.FromBase64("U2V0dGluZyAtIGRhdGEgYm94IHVzZXI=");
        [Obsolete]
        public static string REG_ENT_ISDS_PASS = utf8base64.StringSecure.FromBase64("U2V0dGluZyAtIGRhdGEgYm94IHBhc3N3b3Jk");
        public static string REG_ENT_ISDS_LOGINS = utf8base64.StringSecure.FromBase64("U2V0dGluZyAtIGRhdGEgYm94IGxvZ2lucw==");
        public static string REG_ENT_BTSECTOKEN = utf8base64.StringSecure.FromBase64("U2V0dGluZ0Jsb3V0b290aCAtIHNlY3VyaXR5IHRva2Vu");
        public static string REG_ENT_APPLOGINS = utf8base64.StringSecure.FromBase64("U2V0dGluZyAtIGFwcGxldCBsb2dpbnM=");
#pragma warning restore SA1310 // FieldNamesMustNotContainUnderscore

        /// <summary>
        /// An enum member counts as a compile-time constant, so this is a true const, copied into
        /// each caller when that caller is built.
        /// </summary>
        public const LoginEncryptionMode DEFAULT_ENCRYPTION_MODE = LoginEncryptionMode.ProtectedPassword;

        /// <summary>
        /// The application's name
        /// </summary>
        public static string APP_NAME_ETOKEN = utf8base64.StringSecure.FromBase64("NjAyIGVUb2tlbg==");
        /// <summary>
        /// Being const, this name can appear in switch cases and attribute arguments, which
        /// APP_NAME_ETOKEN cannot, since it is filled at run time.
        /// </summary>
        public const string ETOKEN_AUTOSTART_APP_NAME = "602 eToken";

        /// <summary>
        /// The eToken's assembly's name (remoting isolation)
        /// </summary>
        public const string ETOKEN_ASSEMBLY_NAME = "eToken";

        /// <summary>
        /// Životnost CRL
        /// </summary>
        public const int CRL_DEFAULT_LIFETIME = 5;

        /// <summary>
        /// Interval between eToken checks
        /// </summary>
        public const int ETOKEN_CHECK_INTERVAL_MS = 2500;

        /// <summary>
        /// etoken-starter's KSP Crypto Service Provider (hsm)
        /// </summary>
        public const string ETOKEN_KSP_CRYPTO_PROVIDER = "Dalvavia Cloud Key Storage Provider";

        /// <summary>
        /// etoken-starter's KSP Crypto Service Provider (software)
        /// </summary>
        public const string ETOKEN_KSP_LEGACY_CRYPTO_PROVIDER = "Dalvavia Cloud Key Storage provider";

        /// <summary>
        /// etoken-starter's CSP Crypto Service Provider (hsm)
        /// </summary>
        public const string ETOKEN_CSP_PROVIDER = "Dalvavia Cloud Cryptographic Provider";

        /// <summary>
        /// These eToken value names sit directly in Constants rather than in Registry.Values, and
        /// each one is public; the REG_VALUE_NAME_ETOKEN_ prefix keeps them grouped.
        /// </summary>
        public const string REG_VALUE_NAME_ETOKEN_ALREADYRUNNINGMESSAGE = "AlreadyRunningMessage";
        public const string REG_VALUE_NAME_ETOKEN_AUTOLOGIN = "AutoLogin";
        public const string REG_VALUE_NAME_ETOKEN_LOGINTIMEOUT = "LoginTimeout";
        public const string REG_VALUE_NAME_ETOKEN_PROVIDER = "Provider";
        public const string REG_VALUE_NAME_ETOKEN_IMPORT_RULE = "ExpiredHSMImportRule";
        public const string REG_VALUE_NAME_ETOKEN_REMOVAL_RULE = "ExpiredHSMRemovalRule";
        public const string REG_VALUE_NAME_ETOKEN_PINCACHE_ACTIVE = "PinCacheActive";
        public const string REG_VALUE_NAME_ETOKEN_PINCACHE_LIFETIME = "PinCacheLifetime";
        /// <summary>
        /// Among the PinCache constants below, the extra multiplier 24 times the default maximum of
        /// 60 gives 1440, the value of PinCache_Lifetime_Maximum_Extra.
        /// </summary>
        public const string REG_VALUE_NAME_ETOKEN_PINCACHE_EXTRA_LIFETIME = "PinCacheExtraLifetime";
        public const string REG_VALUE_NAME_ETOKEN_AUTOLOGOUT = "AutoLogout";
        public const string REG_VALUE_NAME_ETOKEN_UPDATEINTERVAL = "UpdateInterval";
        public const string REG_VALUE_NAME_ETOKEN_OMIT_TRAYSTARTNOTIFICATION = "OmitTrayStartNotification";
        public const string REG_VALUE_NAME_ETOKEN_INSTALLED_FROM_BUNDLE = "InstalledFromBundle";
        public const string REG_VALUE_NAME_ETOKEN_KEYCHAIN_HKCU_DATA_COPIED = "KeychainHKCUDataCopied";

#pragma warning disable SA1310 // FieldNamesMustNotContainUnderscore
        // ReSharper disable once InconsistentNaming
        internal const string HSM_DUMMY_CERT_ALIAS_FIRST = "F3AC5B78C6CD_eToken";

        // ReSharper disable once InconsistentNaming
        internal const string HSM_DUMMY_CERT_ALIAS_LAST = "F3AC5B78C6CE_eToken";
#pragma warning restore SA1310 // FieldNamesMustNotContainUnderscore

        /// <summary>
        /// Starter switches begin with a slash, while the eTokenStartParameter_ values below begin
        /// with a hyphen, so the two sets stay distinct when both appear in one argument list.
        /// </summary>
        public const string eTokenStarter_Signer = @"/Signer";
        public const string eTokenStarter_602KSP = @"/602KSP";
        public const string eTokenStarter_602CSP = @"/602CSP";
        public const string eTokenStarter_AutoStart = @"/AutoStart";
        public const string eTokenStarter_MSI = @"/MSI";

        /// <summary>
        /// Each option includes its leading hyphen, so callers pass it as written without adding a
        /// prefix.
        /// </summary>
        public const string eTokenStartParameter_Quiet = @"-q";
        public const string eTokenStartParameter_NoLogin = @"-nologin";
        public const string eTokenStartParameter_AutoStartUpdate = @"-autostartupdate";
        public const string eTokenStartParameter_RemoveAutoStart = @"-removeautostart";

        /// <summary>
        /// Minimalni doba ulozeni PINu.
        /// </summary>
        public const int PinCache_Lifetime_Minimum = 1;

        /// <summary>
        /// Výchozí maximální doba výchozího uložení PINu.
        /// </summary>
        public const int PinCache_Lifetime_Maximum_Default = 60;

        /// <summary>
        /// Vychozi doba ulozeni PINu.
        /// </summary>
        public const int PinCache_Lifetime_Default = 5;

        /// <summary>
        /// Multiplikační faktor pro násobení zadané délky prodlužovacího intervalu.
        /// </summary>
        public const int PinCache_Lifetime_Extra_Multiplier = 24;
        /// <summary>
        /// Maximálně možná doba extra intervalu.
        /// </summary>
        public const int PinCache_Lifetime_Maximum_Extra = 1440;

        /// <summary>
        /// Název kanálu pro ověření PIN cache v systému.
        /// </summary>
        public const string PinCachePipeID = @"D335A061B5C4_Signer";

        /// <summary>
        /// Příkaz pro zjištění, zda je PIN cache v daném nastavení zapnuta.
        /// </summary>
        public const string PipeCommand_GetPinCacheMode = @"_Signer_sjbGK9_GetPinCacheMode";

        /// <summary>
        /// Minimální délka PINu HSM nosiče.
        /// </summary>
        public const int HSM_PIN_MIN_LENGTH = 5;

        /// <summary>
        /// Minimální délka PUK HSM nosiče.
        /// </summary>
        public const int HSM_PUK_MIN_LENGTH = 8;

        /// <summary>
        /// Indefinite ASN.1 sequence length
        /// </summary>
        public const int ASN1_INDEFINITE_LENGTH = -1;

        /// <summary>
        /// An identifier compared as text, so its lower-case, underscore spelling must match
        /// exactly wherever it is produced and wherever it is checked.
        /// </summary>
        public const string ERROR_ID_NOTSUPPORTED_MULTIPLE_XADES_ENVELOPED = @"multiple_xades_enveloped";

        /// <summary>
        /// Default key length of the required certificate for a SolraLix CA
        /// </summary>
        public const int SOLRALIX_DEFAULT_KEYLENGTH = 4096;

        /// <summary>
        /// Regular expression for LansaTro version evaluation
        /// </summary>
        public const string REGEX_VERSION = @"^\d+(\.\d+){1,3}$";

        /// <summary>
        /// Signer's home environment variable
        /// </summary>
        public const string ENVVAR_SIGNER_HOME = @"602SIGNER_HOME";

        /// <summary>
        /// eToken's home environment variable
        /// </summary>
        public const string ENVVAR_ETOKEN_HOME = @"602ETOKEN_HOME";
    }
}
