using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.LTDService;

namespace App.Signing
{
    /// <summary>
    /// The program-wide settings and services of the signing program, and the checks its commands
    /// make before they run (licence, connection, open document). Values are read from the
    /// program's registry key (Constants.Registry.Keys.User.SIGNER).
    /// </summary>
    public partial class AppSettings
    {
        /// <summary>
        /// Compression levels of the PDF compression service; the value is the level it is sent.
        /// </summary>
        public enum PDFCompressLevel
        {
            LOW = 1,
            MEDIUM = 2,
            HIGH = 3
        }

        /// <summary>
        /// Window modes of the main window: NONE is the full window, the others reduced ones.
        /// Normal is the same full window under the name the start-up code tests for.
        /// </summary>
        public enum CompactMode
        {
            NONE = 0,
            Normal = NONE,
            IO = 2,
            EXTENDED = 3
        }

        /// <summary>
        /// A window position remembered from the last run: the screen it was on and the rectangle
        /// relative to that screen (Width and Height -1 for a maximized window).
        /// </summary>
        public class WindowPosition
        {
            public Screen Screen;
            public Rectangle Rectangle;
        }

        private const string CompactModeValue = "CompactMode";
        private const string LastPositionValue = "LastPosition";
        private const string SkipCertificateInfoValue = "SkipCertificateInfo";
        private const string DefaultPDFAVersionValue = "DefaultPDFAVersion";
        private const string SilentStartSwitch = "/silent";

        private static readonly object syncRoot = new object();
        private static LtdConverter webPdfConverter;
        private static BluetoothService btService;
        private static CompactMode? compactMode;

        /// <summary>
        /// Settings of the eToken PIN cache, once opened at start-up; null when it was not opened.
        /// </summary>
        public static PinCacheSettings PinCache { get; private set; }

        /// <summary>
        /// True when the command line asked for a start without prompts.
        /// </summary>
        public static bool IsSilentStart { get; private set; }

        /// <summary>
        /// Makes this the program's settings instance (Program.Guard). With initializeServices the
        /// conversion service client is created at once instead of on first use.
        /// </summary>
        public AppSettings(bool initializeServices)
        {
            Program.Guard = this;
            if (initializeServices)
            {
                var converter = WebPdfConverter;
            }
        }

        /// <summary>
        /// The client of the LTD conversion service (PDF/A conversion, compression, web pages),
        /// created on first use.
        /// </summary>
        public static LtdConverter WebPdfConverter
        {
            get
            {
                lock (syncRoot)
                {
                    if (webPdfConverter == null)
                        webPdfConverter = new LtdConverter();
                    return webPdfConverter;
                }
            }
        }

        /// <summary>
        /// The HSM sealing service of the logged-in user; null before one is created.
        /// </summary>
        public static QuameLor.Core.HSM.HSMWebServiceEx Seal
        {
            get { return Common.HSMService; }
        }

        /// <summary>
        /// The service of the Bluetooth signing device, created on first use.
        /// </summary>
        public static BluetoothService BtService
        {
            get
            {
                lock (syncRoot)
                {
                    if (btService == null)
                        btService = new BluetoothService();
                    return btService;
                }
            }
        }

        /// <summary>
        /// The PDF/A version documents are converted to when nothing else asks for one: the
        /// registry value (a PdfFormat name), else PDF/A-2b.
        /// </summary>
        public static PdfFormat DefaultPDFAVersion
        {
            get
            {
                string name = ReadString(DefaultPDFAVersionValue);
                PdfFormat format;
                if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out format))
                    return format;
                return PdfFormat.PDF_A_2b;
            }
        }

        /// <summary>
        /// True when the user chose not to see the certificate information after a login.
        /// </summary>
        public static bool SkipCertificateInfo
        {
            get { return ReadInt(SkipCertificateInfoValue, 0) != 0; }
        }

        /// <summary>
        /// The certificate store of the logged-in user that the information dialog shows; null
        /// when no user is logged in.
        /// </summary>
        public static UserCertificateInfo CertificateInformation
        {
            get
            {
                return Common.UserData == null ? null : new UserCertificateInfo(Util.GetHomeFolder(null, null));
            }
        }

        /// <summary>
        /// The main window's position from the last run, stored as "screen;left;top;width;height";
        /// null when none is stored or the stored text does not parse.
        /// </summary>
        public static WindowPosition LastPosition
        {
            get
            {
                string text = ReadString(LastPositionValue);
                if (string.IsNullOrEmpty(text))
                    return null;
                string[] parts = text.Split(';');
                int screenIndex, left, top, width, height;
                if (parts.Length != 5 || !int.TryParse(parts[0], out screenIndex) || !int.TryParse(parts[1], out left)
                    || !int.TryParse(parts[2], out top) || !int.TryParse(parts[3], out width) || !int.TryParse(parts[4], out height))
                    return null;
                Screen[] screens = Screen.AllScreens;
                return new WindowPosition
                {
                    Screen = screenIndex >= 0 && screenIndex < screens.Length ? screens[screenIndex] : Screen.PrimaryScreen,
                    Rectangle = new Rectangle(left, top, width, height)
                };
            }
        }

        /// <summary>
        /// Opens the eToken PIN cache with its configured settings.
        /// </summary>
        public static void OpenPinCache()
        {
            PinCache = PinCacheSettings.Load();
            Logger.Log(string.Format("PIN cache opened: enabled {0}, lifetime {1} min", PinCache.Enabled, PinCache.LifeTime), Logger.Verbosity.Normal);
        }

        /// <summary>
        /// Takes the switches of the command line that the settings hold (the silent start).
        /// </summary>
        public static void ApplyCommandLine(string[] args)
        {
            if (args == null)
                return;
            foreach (string arg in args)
            {
                if (string.Equals(arg, SilentStartSwitch, StringComparison.OrdinalIgnoreCase))
                    IsSilentStart = true;
            }
        }

        /// <summary>
        /// Ends what the settings hold at exit: running service calls are aborted and the PIN
        /// cache is closed.
        /// </summary>
        public static void Cleanup()
        {
            lock (syncRoot)
            {
                if (webPdfConverter != null)
                {
                    try
                    {
                        webPdfConverter.Abort();
                        webPdfConverter.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("AppSettings.Cleanup: " + ex.Message, Logger.Verbosity.Normal);
                    }
                    webPdfConverter = null;
                }
            }
            PinCache = null;
        }

        public static CompactMode GetCompactMode()
        {
            if (!compactMode.HasValue)
            {
                int value = ReadInt(CompactModeValue, (int)CompactMode.NONE);
                compactMode = Enum.IsDefined(typeof(CompactMode), value) ? (CompactMode)value : CompactMode.NONE;
            }
            return compactMode.Value;
        }

        /// <summary>
        /// Sets the window mode and stores it for the next run.
        /// </summary>
        public static void SetCompactMode(CompactMode mode)
        {
            compactMode = mode;
            WriteValue(CompactModeValue, (int)mode);
        }

        /// <summary>
        /// True when a document is open in the main window.
        /// </summary>
        public static bool DocIsActive()
        {
            return SigningForm.CurrentDocument != null;
        }

        public static void ShowNoDocumentWarning(IWin32Window owner)
        {
            Util.ShowMessage(owner, ErrorMessages2.Error_Document_NoData, ErrorMessages2.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static bool IsPdfFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    byte[] header = new byte[5];
                    return stream.Read(header, 0, 5) == 5 && header[0] == '%' && header[1] == 'P' && header[2] == 'D' && header[3] == 'F' && header[4] == '-';
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the logged-in account holds a full licence: a valid, paid signer
        /// subscription that has not expired.
        /// </summary>
        public static bool IsFullLicense()
        {
            CurrentUserData user = Common.UserData;
            return user != null && !user.HasExpired() && user.IsSignerSubscriptionAvailable() && !user.IsSignerSubscriptionPaymentRequired();
        }

        /// <summary>
        /// The licence check of commands: true when a user is logged in and the account has not
        /// expired. Otherwise false, after the expired-licence message when showMessage is set.
        /// </summary>
        public static bool LicCheck(bool showMessage, IWin32Window owner)
        {
            CurrentUserData user = Common.UserData;
            if (user != null && !user.HasExpired())
                return true;
            Logger.Log("Licence check failed: " + (user == null ? "no user" : "account expired"), Logger.Verbosity.Normal);
            if (showMessage)
                ShowLicencingInfoExpiredLicence(owner);
            return false;
        }

        public static bool ValidateLicense(bool showMessage, IWin32Window owner)
        {
            return LicCheck(showMessage, owner);
        }

        public static void ShowLicencingInfoExpiredLicence(IWin32Window owner)
        {
            CurrentUserData user = Common.UserData;
            bool trial = user != null && user.AccountStatus == CurrentUserData.eAccountStatus.ExpiredTrial;
            Util.ShowMessage(owner, trial ? ErrorMessages2.NoSubs_Msg_ExpiredTrial : ErrorMessages2.NoSubs_Msg_Expired, ErrorMessages2.NoSubs_Title_Expired, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Without a full licence the result is only a preview: the user confirms going on. True
        /// with a full licence or after Yes.
        /// </summary>
        public static bool ConfirmExpirationWarning(bool showMessage, IWin32Window owner)
        {
            if (IsFullLicense())
                return true;
            if (!showMessage)
                return false;
            return Util.ShowMessage(owner, ErrorMessages2.NoSubs_Continue_WithoutLicense, ErrorMessages2.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>
        /// Runs from the command line go on only for a logged-in user whose licence holds.
        /// </summary>
        public static bool QuitIfNoFingerprint(bool showMessage, IWin32Window owner)
        {
            return LicCheck(showMessage, owner);
        }

        /// <summary>
        /// The check of commands that need the services: the licence and the connection.
        /// </summary>
        public static bool CheckAccess(bool showMessage, IWin32Window owner)
        {
            return LicCheck(showMessage, owner) && CheckConnection(showMessage, owner);
        }

        /// <summary>
        /// True when the services are reachable (the program is not offline). Otherwise false,
        /// after the not-connected warning when showMessage is set.
        /// </summary>
        public static bool CheckConnection(bool showMessage, IWin32Window owner)
        {
            if (Common.Connection == null || !Common.Connection.IsOffline)
                return true;
            Logger.Log("Connection check failed: offline", Logger.Verbosity.Normal);
            if (showMessage)
                Util.ShowMessage(owner, QuameLor.Core.Properties.Resources.Warning_NotConnected, ErrorMessages2.Error_Title_Connection, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// Like CheckConnection, but an offline program first tries the conversion service once
        /// and counts as online again when it answers.
        /// </summary>
        public static bool EnsureConnection(bool showMessage, IWin32Window owner)
        {
            if (Common.Connection != null && Common.Connection.IsOffline && WebPdfConverter.IsReachable())
                Common.Connection.SetOnline();
            return CheckConnection(showMessage, owner);
        }

        /// <summary>
        /// The check before signing: the licence holds and a document is open.
        /// </summary>
        public static bool CertIsFullyLoaded(bool showMessage, IWin32Window owner)
        {
            return LicCheck(showMessage, owner) && CheckAndVerifyDocumentBeforeSigning(showMessage, owner);
        }

        /// <summary>
        /// True when a document is open; otherwise the no-document warning when showMessage is
        /// set.
        /// </summary>
        public static bool CheckAndVerifyDocumentBeforeSigning(bool showMessage, IWin32Window owner)
        {
            if (DocIsActive())
                return true;
            if (showMessage)
                ShowNoDocumentWarning(owner);
            return false;
        }

        /// <summary>
        /// True when the CSP timestamp settings fit a PDF/A document: a timestamp authority is
        /// configured.
        /// </summary>
        public static bool HasValidPdfectCSPConfiguration()
        {
            return !string.IsNullOrEmpty(Util.GetDefaultTSAURL());
        }

        /// <summary>
        /// Tells the user that the timestamp settings must be changed before a PDF/A document can
        /// be signed with its attachments.
        /// </summary>
        public static void SignPdfAsTimestampToDocument(IWin32Window owner)
        {
            Util.ShowMessage(owner, ErrorMessages2.Error_TimeStamp_General, ErrorMessages2.Error_Title_TimeStamp, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Asks whether the PDF/A document may be converted to PDF/A-3 to carry the attachments.
        /// </summary>
        public static bool AskToAddAndSignPdfAsTimestampToDocument(bool showMessage, IWin32Window owner)
        {
            if (!showMessage)
                return true;
            return Util.ShowMessage(owner, ErrorMessages2.Message_Wait_Converting_PDFA3, ErrorMessages2.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// True when the logged-in account may use the eIDAS forms manager (the full licence).
        /// </summary>
        public static bool IsEidasManagerEnabled()
        {
            return IsFullLicense();
        }

        public static void ReportNetworkError(IWin32Window owner, string title)
        {
            Util.ShowMessage(owner, ErrorMessages2.Error_WS_Connect, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static string ReadString(string valueName)
        {
            try
            {
                return Registry.GetValue(Constants.Registry.Keys.User.SIGNER, valueName, null) as string;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static int ReadInt(string valueName, int defaultValue)
        {
            try
            {
                object value = Registry.GetValue(Constants.Registry.Keys.User.SIGNER, valueName, defaultValue);
                return value == null ? defaultValue : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        private static void WriteValue(string valueName, int value)
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, valueName, value, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                Logger.Log("AppSettings: cannot store " + valueName + ": " + ex.Message, Logger.Verbosity.Normal);
            }
        }
    }

    /// <summary>
    /// The certificate store file of the logged-in user, in the program's home folder.
    /// </summary>
    public class UserCertificateInfo
    {
        private const string StoreFileName = "certstore.pfx";

        private readonly string folder;

        public UserCertificateInfo(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// The path of the store file, or null when the user has none.
        /// </summary>
        public string GetStorePfx()
        {
            if (string.IsNullOrEmpty(folder))
                return null;
            string path = Path.Combine(folder, StoreFileName);
            return File.Exists(path) ? path : null;
        }
    }
}
