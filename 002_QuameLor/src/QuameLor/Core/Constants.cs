/*
 * Gathers the program's fixed values into one static class with nested groups: web-service
 * endpoints and path suffixes, list and signature colors, registry hive names, subkeys, full key
 * paths and value names, HTTP header names, provider error codes, regex patterns, pipe names and
 * commands, temporary file names and PIN-cache limits. Most members are compile-time const, and
 * some are composed from others, e.g. the extended PIN-cache maximum 60 × 24 = 1440 and a pipe ID
 * ending in "_Signer". Members built by interpolation, from Translations or from Lookups.xor are
 * static fields instead, set when their containing class is initialized. Registry access is
 * layered: hive names plus Subkeys give the Machine and User paths, and Values names the entries
 * under them.
 */
using System;
using System.Drawing;
using QuameLor.Core.Login;

namespace QuameLor.Core
{
    public static partial class Constants
    {
        #region Common constants

        /// <summary>
        /// As a const, its value is inlined wherever it is read, so a branch on Debug is settled at
        /// compile time and its false branch is dead code; switching it takes a rebuild of every
        /// assembly that reads it.
        /// </summary>
        public const bool Debug = false;

        /// <summary>
        /// megabajt [Byte]
        /// </summary>
        public const long MEGABYTE = 1024 * 1024;

        /// <summary>
        /// Long-Term Docs Signer
        /// </summary>
        public const string APP_NAME_SIGNER_LONG = "Long-Term Docs Signer";

        /// <summary>
        /// Signer
        /// </summary>
        public const string APP_NAME_SIGNER_SHORT = "Signer";

        /// <summary>
        /// The _SHORT forms are the trailing segment of the full ones: "/ltd/ltd.asmx" ends with
        /// "/ltd.asmx", and "/lansatro/default.asmx" ends with "/default.asmx".
        /// </summary>
        public const string URL_WS_END_LTD_SHORT = "/ltd.asmx";
        public const string URL_WS_END_QWS_SHORT = "/default.asmx";
        /// <summary>
        /// Because the full forms end with the _SHORT forms, a suffix test against a _SHORT value
        /// accepts more URLs: the QWS service URLs below end with "/default.asmx" but not with
        /// "/lansatro/default.asmx". PdfaDev2ServiceUrl ends in "/LTD.asmx", so it matches
        /// "/ltd.asmx" only under a case-insensitive comparison.
        /// </summary>
        public const string URL_WS_END_LTD = "/ltd/ltd.asmx";
        public const string URL_WS_END_QWS = "/lansatro/default.asmx";
        public const string XML_ATTR_ENCRYPTION_MODE = "encryption-mode";
        /// <summary>
        /// These switches are const as well, so they are fixed for a build; nothing in the registry
        /// or at run time can change what these members return.
        /// </summary>
        public const bool USE_ISSUER_IN_VISSIGN = true;
        public const bool USE_SIGNATURE_BREACH_WARNING = true;
        public const bool TSA_LOGIN_IN_REGISTRY = true;
        public const bool USE_PROXY_SETTINGS = true;
        /// <summary>
        /// Unlike the two schemes below, this value has no trailing colon, so a plain prefix test
        /// with it also matches longer strings that merely begin with "call-signer".
        /// </summary>
        public const string SCHEME_CALL_SIGNER = "call-signer";
        public const string SCHEME_JLNP = "jnlp:";
        public const string SCHEME_FORMFLOW = "formflow:";

        /// <summary>
        /// The public const addresses are copied into the assemblies that use them, so changing one
        /// takes effect there only after a rebuild. The internal ones are visible only inside this
        /// assembly.
        /// </summary>
        public static class URL
        {
            public const string SIGNER = "https://www.vendor.example/signer";
            public const string ETOKEN = "https://www.vendor.example/e-token";
            /// <summary>
            /// An Obsolete attribute with no message and no error flag makes any reference to the
            /// member a compiler warning, not an error, so existing uses still build.
            /// </summary>
            [Obsolete]
            public const string DEFAULT_GENCERT = "https://www.stamp.example/testca/genuc";
            public const string QS_REGISTER = "https://www.vendor.example/lansatro";
            public const string TS_BUY = "http://vendor.example/links/buyqts";
            public const string MANAGE_ACCOUNT = "http://vendor.example/links/login";

            /// <summary>
            /// The PDF/A and QWS endpoints come in matching production, pre, dev2 and test
            /// variants. Their paths end with the _SHORT suffixes above, not with the full
            /// URL_WS_END_* forms.
            /// </summary>
            internal const string PdfaServiceUrl = "https://pdfa.signservice.example/ltd.asmx";
            internal const string PdfaPreServiceUrl = "https://pdfapre.signservice.example/ltd.asmx";
            internal const string PdfaDev2ServiceUrl = "https://pdfadev2.signservice.example/LTD.asmx";
            internal const string PdfaTestServiceUrl = "https://pdfatest.signservice.example/ltd.asmx";
            internal const string QwsServiceUrl = "https://qws.signservice.example/default.asmx";
            internal const string QwsPreServiceUrl = "https://qwspre.signservice.example/default.asmx";
            internal const string QwsDev2ServiceUrl = "https://qwsdev2.signservice.example/default.asmx";
            internal const string QwsTestServiceUrl = "https://qwstest.signservice.example/default.asmx";
            internal const string RegisterUrl = "http://vendor.example/links/register";
            /// <summary>
            /// The constant already carries a query string, so a further parameter appended to it
            /// needs '&amp;' as its separator; a second '?' would not start a new parameter.
            /// </summary>
            internal const string IdDev2LoginUrl = "https://iddev2.vendor.example/Fac2/QSID/Login?logintype=ID";

            public const string DEFAULT_GETPROXY = "https://www.google.cz";
            /// <summary>
            /// Not const: it takes whatever Translations.Connections_TSA_WS_URL returns when URL is
            /// first initialized. Not being readonly, it can also be reassigned at run time, which
            /// changes the value for every later reader.
            /// </summary>
            public static string DEFAULT_TIMESTAMP = Translations.Connections_TSA_WS_URL;
            [Obsolete]
            public static string DEFAULT_TIMESTAMP_SECUSTAMP = Translations.Connections_TSA_Kind1;
        }

        /// <summary>
        /// Color is a struct and cannot be const, so these are static readonly. They are fixed once
        /// Colors is initialized and are read at run time rather than inlined.
        /// </summary>
        public static class Colors
        {
            public static readonly Color LVI_BLUETOOTH = Color.Blue;
            public static readonly Color LVI_QSCD = Color.Green;
            public static readonly Color LVI_NONQSCD = Color.Chocolate;
            public static readonly Color LVI_HSM = Color.DarkOrchid;
            public static readonly Color LVI_UNAVAILABLE = Color.Silver;
            /// <summary>
            /// FromArgb with three arguments gives an opaque color (alpha 255) with red 222, green
            /// 172 and blue 7.
            /// </summary>
            public static readonly Color LVI_CLOSEEXPIRATION = Color.FromArgb(222, 172, 7);
            /// <summary>
            /// SIGNATURE_VALID and LVI_QSCD are both Color.Green, so a list item and a valid
            /// signature shown together cannot be told apart by color alone.
            /// </summary>
            public static readonly Color SIGNATURE_VALID = Color.Green;
            public static readonly Color SIGNATURE_INDETERMINATE = Color.DarkOrange;
            public static readonly Color SIGNATURE_INVALID = Color.Red;
        }

        public static partial class Registry
        {
            /// <summary>
            /// Full hive names, not abbreviations, because the Keys paths start with them. The
            /// path-taking Registry.GetValue and Registry.SetValue recognize only the full names as
            /// the first segment.
            /// </summary>
            public const string HKCR = "HKEY_CLASSES_ROOT";
            public const string HKCC = "HKEY_CURRENT_CONFIG";
            public const string HKCU = "HKEY_CURRENT_USER";
            public const string HKLM = "HKEY_LOCAL_MACHINE";

            /// <summary>
            /// These paths are relative to a hive and carry no hive prefix, the form
            /// RegistryKey.OpenSubKey takes. Joined with a hive name they give the Keys paths.
            /// </summary>
            public static class Subkeys
            {
                /// <summary>
                /// The subkey contains APP_NAME_SIGNER_LONG. Renaming the application moves the key
                /// to "Software\Dalvavia\&lt;new name&gt;", and settings stored under the old
                /// key are no longer found.
                /// </summary>
                public const string SIGNER = @"Software\Dalvavia\" + APP_NAME_SIGNER_LONG;

                /// <summary>
                /// User.KEYCHAIN below is built from this subkey, so removing it also breaks that
                /// path.
                /// </summary>
                [Obsolete("Legacy, ale zachovavam kvuli presunu polozek do HKCU eTokenu, takze nemazat!")]
                public const string KEYCHAIN = @"Software\Dalvavia\Keychain602";

                public const string ETOKEN = @"Software\Dalvavia\eToken";

                /// <summary>
                /// Under HKEY_CURRENT_USER this is the per-user Run key, and Windows starts the
                /// command stored in each value there when that user logs on. Both AUTOSTART paths
                /// join it to HKCU.
                /// </summary>
                internal const string RunKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
            }

            public static partial class Keys
            {
                public static partial class Machine
                {
                    /// <summary>
                    /// These are interpolated strings, so they are static readonly rather than
                    /// const. Each is a full path that starts with the hive name, the form
                    /// Registry.GetValue and Registry.SetValue accept, e.g.
                    /// "HKEY_LOCAL_MACHINE\Software\Dalvavia\Long-Term Docs Signer".
                    /// </summary>
                    public static readonly string SIGNER = $@"{HKLM}\{Subkeys.SIGNER}";
                    /// <summary>
                    /// Static field initializers run in textual order, so SIGNER has to stay above
                    /// this line. If it were moved below, SIGNER would still be null here, and
                    /// SIGNER_KB would become just "\KB".
                    /// </summary>
                    public static readonly string SIGNER_KB = $@"{SIGNER}\KB";
                    public static readonly string SIGNER_LOGIN_AGENT = $@"{SIGNER}\LoginAgent";
                    public static readonly string ETOKEN = $@"{HKLM}\{Subkeys.ETOKEN}";
                    public static readonly string AUTOSTART = $@"{HKCU}\{Subkeys.RunKeyPath}";
                }

                public static partial class User
                {
                    /// <summary>
                    /// Same layout under HKEY_CURRENT_USER. SIGNER_KB below becomes
                    /// "HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer\KB".
                    /// </summary>
                    public static readonly string SIGNER = $@"{HKCU}\{Subkeys.SIGNER}";
                    /// <summary>
                    /// Relies on SIGNER above being initialized first, by the same ordering rule as
                    /// in Machine.
                    /// </summary>
                    public static readonly string SIGNER_KB = $@"{SIGNER}\KB";

                    /// <summary>
                    /// Marking this field obsolete as well keeps its own use of Subkeys.KEYCHAIN
                    /// from raising a warning, since the compiler does not report obsolete
                    /// references made inside an obsolete member.
                    /// </summary>
                    [Obsolete]
                    public static readonly string KEYCHAIN = $@"{HKCU}\{Subkeys.KEYCHAIN}";

                    public static readonly string ETOKEN = $@"{HKCU}\{Subkeys.ETOKEN}";
                    /// <summary>
                    /// Resolves to
                    /// "HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Run".
                    /// </summary>
                    public static readonly string AUTOSTART = $@"{HKCU}\{Subkeys.RunKeyPath}";
                }
            }

            public static partial class Values
            {
                /// <summary>
                /// Value names, not paths: each is the name of an entry stored under one of the
                /// Keys paths, and the type of the stored data is set by the code that reads or
                /// writes it.
                /// </summary>
                public const string WSINTERVAL = "WSInterval";
                public const string INSTALLDIR = "InstallDir";

                internal const string HomeFolder = "HomeFolder";

                internal const string AuthUrl = "AuthURL";
                internal const string AuthUser = "AuthUser";
                internal const string AuthPass = "AuthPass";
                internal const string ProxyMode = "ProxyMode";
                internal const string ProxyUrl = "ProxyURL";
                internal const string ProxyUser = "ProxyUser";
                internal const string ProxyPass = "ProxyPass";
                internal const string ProxyCompat = "ProxyCompat";
                internal const string WsTimeOut = "WSTimeOut";

                /// <summary>
                /// The attribute names LogEnabled as the replacement, which has the opposite sense:
                /// true stored under one name corresponds to false under the other.
                /// </summary>
                [Obsolete("Od 12.12.2018 se jiz nepouziva. Pouzij LOGENABLED.")]
                internal const string LogDisabledLegacy = "LogDisabled";

                internal const string LogEnabled = "LogEnabled";
                internal const string CustomLogFile = "CustomLogFile";
                internal const string MaxLogMb = "MaxLogMB";
                internal const string DebugSaveUnresolvedCertificates = "Debug_SaveUnresolvedCertificates";
                internal const string SkipCertOriginCheck = "SkipCertOriginCheck";
                internal const string LogCertExclusionReason = "LogCertExclusionReason";

                internal const string ShowUnavailableCerts = "ShowUnavailableCerts";
                internal const string CertListTimeout = "CertListTimeout";
                internal const string CertListThreads = "CertListThreads";
                internal const string LoginEncryptionModeSetting = "LoginEncryptionMode";

                internal const string ForceUiLang = "ForceUILang";
                internal const string MinimumKeyLengthSign = "MinimumKeyLength_Sign";
                internal const string PinCacheMode = "PINCacheMode";
                internal const string VisualizationCheckboxMode = "VisualizationCheckboxMode";
                internal const string SignatureReservedSpace = "SignatureReservedSpace";
                internal const string NativeHwCertCheck = "NativeHWCertCheck";

                public static partial class Signer
                {
                    internal const string SigImagePath = "SigImagePath";
                    internal const string TsaServiceUrl = "TSAServiceURL";
                    internal const string TsaServiceUser = "TSAServiceUser";
                    internal const string TsaServicePass = "TSAServicePass";

                    /// <summary>
                    /// LASTFORMAT and DEFAULTPDFAVERSION are public const, so their strings are
                    /// compiled into other assemblies that use them. Renaming either changes the
                    /// registry value name there only after a rebuild.
                    /// </summary>
                    public const string LASTFORMAT = "LastPDFFormat";
                    public const string DEFAULTPDFAVERSION = "DefaultPDFAVersion";
                    internal const string ViewMode = "ViewMode";

                    internal const string SpecialMode = "SpecialMode";
                    internal const string Flags = "Flags";
                    internal const string UpdateCheck = "UpdateCheck";
                    internal const string StartScreen = "StartScreen";
                    internal const string IsdsAmount = "ISDSAmount";
                    internal const string IsdsFlags = "ISDSFlags";

                    [Obsolete]
                    internal const string IsdsLoginLegacy = "ISDSLogin";

                    internal const string CompanyFeatures = "CompanyFeatures";
                    internal const string SslVersions = "SSLVersions";
                    internal const string AddTimeStamps = "AddTimeStamps";
                    internal const string UseLegacySignatureImage = "UseLegacySignatureImage";
                    internal const string FixPdf = "FixPDF";
                    internal const string DisabledWs = "DisabledWS";
                    public const string BT_SECKEY = "BTSecKey";
                    internal const string Pkcs11 = "PKCS11";
                    internal const string CertExpDays = "CertExpDays";
                    internal const string CurrentPsStorageVersion = "CurrentPSStorageVersion";
                    internal const string SigningProfilesActive = "SigningProfilesActive";
                    internal const string ListHsmCertificates = "ListHSMCertificates";
                    internal const string Keychain602Intro = "Keychain602Intro";
                    internal const string CheckRevocation = "CheckRevocation";
                    public const string MAIN_WINDOW_SIZEPOS = "MainWindowSizePos";
                    internal const string MainWindowTopMost = "MainWindowTopMost";
                    internal const string SplashScreen = "SplashScreen";
                    internal const string WebApiTimeout = "WebAPITimeout";
                    internal const string XmpAfterRedaction = "XMPAfterRedaction";
                    internal const string RevocationCheckTimeout = "RevocationCheckTimeout";
                    internal const string SignPdfLogEnabled = "SignPDFLogEnabled";
                    internal const string ConvertToImagePdfaOnError = "ConvertToImagePDFAOnError";
                    internal const string ReassembleAfterSign = "ReassembleAfterSign";
                    internal const string ForceSignPdf = "ForceSignPDF";
                    internal const string OfferEmptyField = "OfferEmptyField";
                    internal const string CheckPdfSignaturesOnLoad = "CheckPDFSignaturesOnLoad";
                    internal const string WebApiCacheBufferSize = "WebAPICacheBufferSize";
                    internal const string IsdsCheckZip = "ISDSCheckZip";
                    internal const string BluetoothToken = "BluetoothToken";
                    internal const string ClearDmComposer = "ClearDMComposer";
                    internal const string IsdsTimeout = "ISDSTimeout";
                    internal const string ImmediateProfileSigning = "ImmediateProfileSigning";
                    internal const string ConfirmSaving = "ConfirmSaving";
                    internal const string ConfirmPdfSigning = "ConfirmPDFSigning";
                    internal const string SignatureFieldsCheck = "SignatureFieldsCheck";
                    internal const string DebugLogSbbRevocationCheck = "Debug_LogSBBRevocationCheck";

                    public const string SIGNINGPROFILES_CONFIG_PATH = "SigningProfilesConfigPath";
                    public const string SIGNINGPROFILES_CONFIG_ACCEPTED_HASH = "SigningProfilesConfigAcceptedHash";
                    internal const string CrlLifetime = "CRLLifetime";
                    internal const string PowerShellTsa = "PowerShellTSA";
                    internal const string ForceSbbForTs = "ForceSBBForTS";
                    internal const string IsdsArchiveCacheSize = "ISDSArchiveCacheSize";
                    internal const string ZfoStreamReadingThreshold = "ZFOStreamReadingThreshold";
                    internal const string SignatureValidationConfigFile = "SignatureValidationConfigFile";
                    internal const string DisplaySignaturesOnLoad = "DisplaySignaturesOnLoad";
                    internal const string UserModificationCheck = "UserModificationCheck";
                    internal const string PdfaViolatingActionsWarning = "PDFAViolatingActionsWarning";
                    internal const string SigningReasonsFile = "SigningReasonsFile";
                    internal const string UseMessageStrip = "UseMessageStrip";
                    internal const string SolraLixKeyLength = "SolraLixKeyLength";
                    internal const string RevocationCheckFailureAlert = "RevocationCheckFailureAlert";
                    internal const string SignPdfIsolation = "SignPDFIsolation";
                    internal const string SignPdfIsolationTimeoutConnect = "SignPDFIsolation_Timeout_Connect";
                    internal const string SignPdfIsolationTimeoutInvoke = "SignPDFIsolation_Timeout_Invoke";
                    internal const string SolraLixCertSideloading = "SolraLixCertSideloading";
                    internal const string OfferCertsWithoutDigSig = "OfferCertsWithoutDigSig";
                    internal const string OfferCertsWithoutDocSign = "OfferCertsWithoutDocSign";
                    internal const string ShowExpiredCerts = "ShowExpiredCerts";

                    #region Keychain 602

                    /// <summary>
                    /// Unlike its neighbours, this is a plain class rather than a static one. It
                    /// holds only constants, so the only difference is that instances of it can be
                    /// created.
                    /// </summary>
                    public class KB
                    {
                        internal const string CnbExchange = "CNBExchange";
                        internal const string CnbSignHashAlg = "CNBSignHashAlg";
                        internal const string HwPromptOnProfilesUpdate = "HWPromptOnProfilesUpdate";
                        internal const string DefaultSaveFolder = "DefaultSaveFolder";
                        internal const string ProtectedSourceFolders = "ProtectedSourceFolders";
                        internal const string AdobeReaderPath = "AdobeReaderPath";
                    }

                    #endregion Keychain 602

                    internal class LoginAgentSettings
                    {
                        internal const string EnabledSetting = "Enabled";
                        internal const string LoginCheckIntervalSetting = "LoginCheckInterval";
                        internal const string LoginDataSemaphoreTimeoutSetting = "LoginDataSemaphoreTimeout";
                        internal const string MinManualUpdateIntervalSetting = "MinManualUpdateInterval";
                        internal const string UseSignerLogSetting = "UseSignerLog";
                    }
                }
            }
        }

        public static class EnvVars
        {
            public const string SIGNER_HOME = "602SIGNER_HOME";
            public const string ETOKEN_HOME = "602ETOKEN_HOME";
        }

        public static class LoginAgent
        {
            public const int LOGIN_CHECK_INTERVAL_DEFAULT = 60;
            public const int LOGIN_DATA_SEMAPHORE_TIMEOUT_DEFAULT = 30;
            public const int MINIMUM_MANUAL_UPDATE_INTERVAL_DEFAULT = 60;
        }

        public static class MSIX
        {
            public static class Win11ContextMenu
            {
                public const string PackageFileName = "ContextMenuWin11_x64.msix";
                public const string PackageName = "Dalvavia.SignerContextMenu";
                /// <summary>
                /// An MSIX package family name is the package name, an underscore and this
                /// publisher hash, here "Dalvavia.SignerContextMenu_by49weckm73hc". The hash
                /// changes with the package's Publisher.
                /// </summary>
                public const string IssuerHash = "by49weckm73hc";
            }
        }

        public static class SolraLix
        {
            public const int DEFAULT_KEYLENGTH = 4096;
            public const int MINIMUM_KEYLENGTH = 3072;
        }

        /// <summary>
        /// Only header names are held here. HTTP header names compare case-insensitively, so the
        /// lower-case "traceparent" matches any casing on the wire.
        /// </summary>
        public static class Headers
        {
            public const string Authorization = "Authorization";
            public const string Traceparent = "traceparent";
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
            public const string XInternalID = "X-Internal-ID";
            public const string XDateTime = "X-DateTime";
        }

        public static class Providers
        {
            /// <summary>
            /// Declared uint, so comparing them with a signed int error code takes a cast.
            /// </summary>
            public static class Errors
            {
                public const uint WRONG_PIN = 12U;
                public const uint CANCELLED = 1223U;
                public const uint KEY602_TIMEOUT = 1460U;
                public const uint KEY602_REJECTED = 4320U;
            }
        }

        public static class Regex
        {
            public const string APP_VERSION = @"^\d+(\.\d+){1,3}$";
            /// <summary>
            /// Accepts only the hyphenated 8-4-4-4-12 hex form. A braced "{…}" GUID and the
            /// 32-digit form without hyphens both fail.
            /// </summary>
            public const string GUID = @"^([0-9A-Fa-f]{8}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{4}[-][0-9A-Fa-f]{12})$";
            /// <summary>
            /// Needs at least two numeric arcs: "1.2" passes, while "1", "1..2" and "1.2." fail.
            /// Leading zeros such as "01.2" are accepted.
            /// </summary>
            public const string OID = @"^[0-9]+(\.[0-9]+)+$";
        }

        public static class ScanResult
        {
            /// <summary>
            /// These are plain int codes, not an enum, so any int is accepted where one is
            /// expected. Because OK is 0, a default-initialized int reads as OK.
            /// </summary>
            public const int OK = 0;
            public const int CANCEL = 1;
            public const int ERROR = 2;
        }

        public static class SignerArgs
        {
            /// <summary>
            /// OP je spoustena jako opakovany prikaz z VC. Vyvolava podruznou UI aplikaci v task listu
            /// - nevyuzivano, jen pro lepsi orientaci ve SignerLogu.
            /// </summary>
            public const string REPEAT_TASK = "/repeatTask";
        }

        public static class SignPDFIsolation
        {
            public const bool ENABLED_DEFAULT_VALUE = false;
            public const string PROCESS_NAME = "SignPDF.Isolation";
            /// <summary>
            /// A named pipe connects by exact name, so the client and the isolation process have to
            /// use this same string and the same command words below; changing one side alone
            /// breaks the connection.
            /// </summary>
            internal const string IsolationPipeName = "signpdf_isolation_pipe";

            internal static class PipeCommands
            {
                internal const string PipeCheckCommand = "pipeCheck";
                internal const string SignCommand = "sign";
                internal const string TimestampCommand = "timestamp";
                internal const string VerifyCommand = "verify";
            }
        }

        public static class Visualization
        {
            public const string AREA_DESIGN_ANNOTATION_CONTENT = "LTDS_Visual_Area";

            internal static class VisualizationPlaceholders
            {
                /// <summary>
                /// The $ delimiters set the placeholders apart from ordinary text. Used in a
                /// regular expression, the $ characters have to be escaped, because $ is an anchor
                /// there.
                /// </summary>
                public const string SettingsImagePlaceholder = "$SettingsImage$";
                public const string DefaultImagePlaceholder = "$DefaultImage$";
            }

            internal static class VisualizationImages
            {
                internal const string Lts2ImageFile = "LTS_image_2.png";
                internal const string Lts3ImageFile = "LTS_image_3.png";
                internal const string Ltds2021ImageFile = "LTDS_image_2021.png";
            }
        }

        internal static class UiSettingKeys
        {
            internal const string CertFilterKey = "certFilter";
            internal const string DetachedWindowKey = "detachedWindow";
            internal const string SkipLoginKey = "skipLogin";
        }

        internal static class TempFileNames
        {
            /// <summary>
            /// Fixed names with no per-process or random part, so two uses of the same name in one
            /// folder refer to the same file.
            /// </summary>
            internal const string SavePdfFileName = "s602ltds.save.pdf";
            internal const string ToSignPdfFileName = "s602ltds.tosign.pdf";
            internal const string SignedPdfFileName = "s602ltds.signed.pdf";
            internal const string DisplayPdfFileName = "s602ltds.display.pdf";
            internal const string RmsgnPdfFileName = "s602ltds.rmsgn.pdf";
            internal const string BackupPdfFileName = "s602ltds.backup.pdf";
            internal const string InputFixPdfFileName = "s602ltds.inputfix.pdf";
        }

        public static class eToken
        {
            public static class Invoker
            {
                public const string SIGNER = "/Signer";
                public const string KSP = "/602KSP";
                public const string CSP = "/602CSP";
                public const string AUTOSTART = "/AutoStart";
                public const string MSI = "/MSI";
            }
        }

        #endregion Common constants

        /// <summary>
        /// 420000 ms is 420 seconds, i.e. 7 minutes.
        /// </summary>
        internal const int LongOperationTimeoutMs = 420000;
        /// <summary>
        /// A large negative number, so it cannot collide with a real non-negative count or
        /// duration. It is recognized only by an exact equality test.
        /// </summary>
        internal const int NoLimitSentinel = -999999;
        /// <summary>
        /// A truncated value of 1/72, so 72 points give 0.999999936 inch rather than exactly 1.
        /// Example: 595 points × 0.013888888 ≈ 8.2639 inch, and × CentimetersPerInch ≈ 20.99 cm.
        /// </summary>
        internal const double PointToInchRatio = 0.013888888;
        /// <summary>
        /// Exact: the inch is defined as 2.54 cm.
        /// </summary>
        internal const double CentimetersPerInch = 2.54;

        /// <summary>
        /// Passes the APP_VERSION pattern. As a string, an ordinal comparison puts "10.0" before
        /// "5.0"; parsed with System.Version, the two compare numerically.
        /// </summary>
        public const string SIGNER_STANDALONE_SINCE_VERSION = "5.0";

        public const int CLOSEEXPIRATION_THRESHOLD = 30;

        /// <summary>
        /// Subjekt.
        /// </summary>
        public const short CERT_SUBJECT = 1;

        /// <summary>
        /// Vydavatel.
        /// </summary>
        public const short CERT_ISSUER = 2;
        public const int ERROR_REVOCATION_CHECK_FAILURE = 384;

        public const string ETOKEN_AUTOSTART_APP_NAME = "602 eToken";
        public const string ETOKEN_ASSEMBLY_NAME = "eToken";

        #region eToken

        /// <summary>
        /// The three pipe IDs differ only in the last hex digit of their prefix (C, D, E), and two
        /// of them share the "_eToken" suffix, so a one-character slip yields a different pipe.
        /// </summary>
        internal const string ETokenHandshakePipeId = "F3AC5B78C6CC_eToken_Handshake";
        internal const string ETokenPipeId = "F3AC5B78C6CD_eToken";
        internal const string ETokenCertPipeId = "F3AC5B78C6CE_eToken";
        internal const string CryptoProviderName = "Dalvavia Cloud Cryptographic Provider";
        internal const string KeyStorageProviderName = "Dalvavia Cloud Key Storage Provider";
        /// <summary>
        /// Differs from KeyStorageProviderName only in the lower-case 'p' of "provider", so an
        /// ordinal comparison treats the two names as distinct.
        /// </summary>
        internal const string KeyStorageProviderLegacyName = "Dalvavia Cloud Key Storage provider";

        /// <summary>
        /// Minimalni povolena hodnota pro minimalni delku trvani cache PIN.
        /// </summary>
        public const int PinCache_Lifetime_Minimum = 1;

        /// <summary>
        /// Maximalni povolena hodnota pro minimalni delku trvani cache PIN.
        /// </summary>
        public const int PinCache_Lifetime_Maximum_Default = 60;

        /// <summary>
        /// Vychozi hodnota PIN cache.
        /// </summary>
        public const int PinCache_Lifetime_Default = 5;

        /// <summary>
        /// Nasobek pro uchovani PIN ve vetsim rozsahu nastaveni.
        /// </summary>
        public const int PinCache_Lifetime_Extra_Multiplier = 24;

        /// <summary>
        /// Maximalni povolena hodnota pro minimalni delku trvani cache PIN s extra nasoebenim.
        /// </summary>
        public const int PinCache_Lifetime_Maximum_Extra = PinCache_Lifetime_Maximum_Default * PinCache_Lifetime_Extra_Multiplier;

        /// <summary>
        /// Identifikator pipe serveru v eTokenu pro funkci "Doba uchovani PIN".
        /// </summary>
        public const string PinCachePipeID = "D335A061B5C4_" + Constants.APP_NAME_SIGNER_SHORT;

        /// <summary>
        /// Prikaz pro eToken pipe server pro ziskani PIN cache modu.
        /// </summary>
        public const string PipeCommand_GetPinCacheMode = "_" + Constants.APP_NAME_SIGNER_SHORT + "_sjbGK9_GetPinCacheMode";

        internal const string LoginAgentPipeName = "SignerLoginAgentPipe";
        internal const string LoginAgentHandshakePipeName = "SignerLoginAgentHandshakePipe";

        /// <summary>
        /// An enum value can be const, and as a public const its underlying number is compiled into
        /// callers. Renumbering LoginEncryptionMode members would leave other assemblies with the
        /// old number until they are rebuilt.
        /// </summary>
        public const LoginEncryptionMode DEFAULT_ENCRYPTION_MODE = LoginEncryptionMode.ProtectedPassword;

        public const int HSM_PIN_MIN_LENGTH = 5;
        public const int HSM_PUK_MIN_LENGTH = 8;
        public const int CRL_DEFAULT_LIFETIME = 5;

        #endregion

        /// <summary>
        /// 2500 ms is 2.5 seconds between checks.
        /// </summary>
        public const int ETOKEN_CHECK_INTERVAL_MS = 2500;

        /// <summary>
        /// In BER, the indefinite-length form is written as a single length octet 0x80 with no
        /// length value. Definite lengths are never negative, so -1 cannot be mistaken for a real
        /// length.
        /// </summary>
        public const int ASN1_INDEFINITE_LENGTH = -1;

        public const string ERROR_ID_NOTSUPPORTED_MULTIPLE_XADES_ENVELOPED = "multiple_xades_enveloped";

        #region Registry

        /// <summary>
        /// These REG_ENT_* values come from Lookups.xor when Constants' static fields are
        /// initialized, so they are mutable static fields and cannot be used in attributes, switch
        /// cases or const expressions. If Lookups.xor throws, the failure surfaces as a
        /// TypeInitializationException on any later access to Constants' static fields for the rest
        /// of the process, while the const members still work because they are inlined.
        /// </summary>
        public static string REG_ENT_TSA_PASS = Lookups.xor("priority", 904132);
        public static string REG_ENT_PROXY_PASS = Lookups.xor("onthing", 809745);
        public static string REG_ENT_LOGIN_PASS = Lookups.xor("inhouse", 991558);

        [Obsolete]
        public static string REG_ENT_ISDS_USER = Lookups.xor("autoimmune", 668265);

        [Obsolete]
        public static string REG_ENT_ISDS_PASS = Lookups.xor("explosive", 337986);

        public static string REG_ENT_ISDS_LOGINS = Lookups.xor("telemetry", 930947);

        public static string REG_ENT_BTSECTOKEN = Lookups.xor("maximize", 201656);

        public static string REG_ENT_APPLOGINS = Lookups.xor("abandonware", 624509);

        #endregion Registry

        /// <summary>
        /// Unlike the APP_NAME_SIGNER_* constants, this name is computed at initialization, so it
        /// cannot be concatenated into other const strings the way APP_NAME_SIGNER_SHORT is for
        /// PinCachePipeID.
        /// </summary>
        public static string APP_NAME_ETOKEN = Lookups.xor("randomize", 203570);
    }
}
