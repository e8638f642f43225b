/*
 * Loads the signer application's settings from the Windows registry into static fields and nested
 * static classes, and writes the user-editable ones back. Load reads each setting, mostly through
 * helpers that also return a fromHKLM flag telling whether the value came from the machine hive.
 * It resolves Common.SpecMode partway through, then applies the packed user Flags bits through
 * ApplyFlags, which depends on that mode. A value whose _FromHKLM marker is true is treated as
 * policy: its checkbox is disabled and Save skips writing it. Properties with a _Direct suffix and
 * the Get methods read or write the registry on each call instead of using the loaded fields.
 */
namespace QuameLor.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CertificateFilters;
    using QuameLor.Core.CustomUrlScheme;
    using QuameLor.Core.Isolation;
    using QuameLor.Core.Logging;
    using QuameLor.Core.Properties;
    using Microsoft.Win32;
    using WebAPI = QuameLor.Core.CustomUrlScheme.WebAPI;

    public static partial class RegistrySettings
    {
        /// <summary>
        /// Passed to the int and string lookup helpers in Load and the top-level getters; the
        /// nested classes pass eCallingApp.Signer directly, which is the same value.
        /// </summary>
        private const eCallingApp mCallingApp = eCallingApp.Signer;

        /// <summary>
        /// Stored exactly as read in Load, including negative results. Save does not write it;
        /// SaveKeychainIntroResult does.
        /// </summary>
        public static int KeychainIntroResult;

        /// <summary>
        /// Keeps this default until Load calls LoadCheckForUpdate; in MIVOVEL mode ApplyFlags later
        /// forces both this and UpdateCheckCheckboxEnabled to false, and that runs after the load.
        /// </summary>
        public static bool UpdateCheck = true;
        public static bool UpdateCheckCheckboxEnabled = true;

        private static bool mUpdateCheck_FromHKLM = false;

        /// <summary>
        /// Set from the EXPIRING_PSCERTS bit only when the user Flags value is positive; otherwise
        /// it keeps this default. Load changes CheckExpiringPSCertsEnabled only through the MIVOVEL
        /// override in ApplyFlags.
        /// </summary>
        public static bool CheckExpiringPSCerts = true;
        public static bool CheckExpiringPSCertsEnabled = true;

        public static partial class UI
        {
            /// <summary>
            /// Load reads ConfirmSaving and ConfirmSigning only while UseMessageStrip is false, and
            /// a lookup result of -1 leaves these defaults in place.
            /// </summary>
            [Obsolete("Pri MessageStrip se nepouziva")]
            public static bool ConfirmSaving = true;
            [Obsolete("Pri MessageStrip se nepouziva")]
            public static bool ConfirmSaving_FromHKLM { get; internal set; }
            [Obsolete("Pri MessageStrip se nepouziva")]
            public static bool ConfirmPDFSigning = true;
            [Obsolete("Pri MessageStrip se nepouziva")]
            public static bool ConfirmPDFSigning_FromHKLM { get; internal set; }

            /// <summary>
            /// Taken from the REMEMBER_MAIN_WINDOW_SIZEPOS flag bit. When it is true at the end of
            /// Load, MainWindowLastSizeAndPosition is read from the user key.
            /// </summary>
            public static bool RememberMainWindowSizePos = false;

            public static string MainWindowLastSizeAndPosition = Util.mEmpty;

            /// <summary>
            /// Loaded from the StartScreen value, not from a value of its own name; 0, 1 and 2 are
            /// accepted. Because Enum.IsDefined does not combine flag bits, 3 is rejected and the
            /// current mode stays.
            /// </summary>
            public static eNoParentTopMostMode MainWindowTopMost { get; internal set; } = eNoParentTopMostMode.UntilShown;

            public static bool MainWindowTopMost_FromHKLM { get; internal set; }

            /// <summary>
            /// When the user Flags is positive, a set STARTSCREEN bit forces this on without
            /// reading StartScreenEnable, and a clear bit makes ApplyFlags call
            /// LoadStartScreenEnabled. With Flags not positive, it keeps its current value.
            /// </summary>
            public static bool StartScreenEnabled = true;
            public static bool StartScreenEnabled_FromHKLM { get; internal set; }
            public static bool StartScreenCheckboxEnabled = true;

            /// <summary>
            /// Read early in Load because the confirm settings are loaded, and ConfirmSaving is
            /// saved, only while this is false.
            /// </summary>
            public static bool UseMessageStrip { get; internal set; } = false;

            public static bool UseMessageStrip_FromHKLM { get; internal set; }

            /// <summary>
            /// Both flags come from bits of the machine UseLoginAppFeatures value: bit 2 enables
            /// the checkbox and bit 1 checks it.
            /// </summary>
            public static bool CertDlgVisualCheckBoxEnabled { get; internal set; } = true;

            public static bool CertDlgVisualCheckBoxChecked { get; internal set; } = true;

            /// <summary>
            /// Load sets this only in LANVORO mode (SpecialMode.KB), and only exactly 1 in
            /// EnableCNBExchg turns it on.
            /// </summary>
            public static bool KB_CNBExchange { get; internal set; } = false;

            /// <summary>
            /// The caller supplies the fallback, and the value is read from the user signer key
            /// only.
            /// </summary>
            public static int GetViewMode(int defaultValue) => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "ViewMode", defaultValue).ToInt();

            /// <summary>
            /// Registry.SetValue creates the user key if it is missing and stores an int as a
            /// DWORD.
            /// </summary>
            public static void SaveViewMode(int viewMode) => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "ViewMode", viewMode);
        }

        /// <summary>
        /// Each member reads or writes the registry on every access; nothing is kept in fields.
        /// </summary>
        public static class ISDS
        {
            /// <summary>
            /// -1 is passed as the fallback, so callers see -1 when nothing is stored.
            /// </summary>
            public static int LoadAmount_Direct
            {
                get => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "ISDS_LoadAmount", -1).ToInt();
                set => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "ISDS_LoadAmount", value);
            }

            public static int Flags_Direct
            {
                get => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "ISDS_Flags", -1).ToInt();
                set => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "ISDS_Flags", value);
            }

            /// <summary>
            /// The out flag tells the caller whether the timeout came from the machine hive.
            /// SaveTimeout always writes the user key.
            /// </summary>
            public static int LoadTimeout(out bool fromHKLM) => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, "ISDS_LoadTimeout", out fromHKLM);

            public static void SaveTimeout(int minutes) => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "ISDS_LoadTimeout", minutes);

            /// <summary>
            /// Any result other than 0 turns the check on, so -1 enables it.
            /// </summary>
            public static bool CheckZIP => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, "ISDS_CheckZIP", out _) != 0;

            /// <summary>
            /// Read from the user key only, with fallback -1, so an absent value counts as true.
            /// </summary>
            public static bool ClearComposerAfterSend => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "ISDS_ClearComposerAfterSend", -1).ToInt() != 0;

            public static int ZFOCacheSize => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, "ISDS_ZFOCacheSize", out _);

            [Obsolete]
            public static string Login => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "ISDS_Login").ToNullableString();

            /// <summary>
            /// OpenSubKey returns null when the user signer key does not exist; the helper then
            /// receives null.
            /// </summary>
            public static void DeleteLogin()
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(Constants.Registry.Paths.mSigner, true);
                _ = Util.Registry_DeleteValue_Safe(key, "ISDS_Login");
            }
        }

        public static class DocumentProcessing
        {
            /// <summary>
            /// Loaded from PDFAViolationWarning. SavePDFAViolatingActionWarning writes it only
            /// while the _FromHKLM marker below is false.
            /// </summary>
            public static bool PDFAViolatingActionWarning = true;
            public static bool PDFAViolationWarning_FromHKLM { get; internal set; }

            public static bool ConvertTomImagePDFAOnError_FromHKLM { get; internal set; }

            /// <summary>
            /// Tri-state: null means no value is stored. Load sets null for a lookup result of -1,
            /// and SaveConvertToImagePDFAOnError deletes the value for null, so the unset state
            /// survives a save.
            /// </summary>
            public static bool? ConvertToImagePDFAOnError = false;
            /// <summary>
            /// Set from the AUTO_OCR bit, but only when Util.IsWSEnabledForCurrentAccount also
            /// returns true.
            /// </summary>
            public static bool AutoOCR = false;
            public static bool RememberPDFFormat = false;
            /// <summary>
            /// ApplyFlags only ever sets this to true; a clear PDF_VERSION_1_7 bit leaves the
            /// current value.
            /// </summary>
            public static bool OutputPDF17 = false;

            /// <summary>
            /// Values outside the enum reset this to Ask and clear the HKLM marker. This includes
            /// -1, and also 3, because IsDefined does not combine flags.
            /// </summary>
            public static ePostRedactionXMPEditing XMPAfterRedaction = ePostRedactionXMPEditing.Ask;

            public static bool XMPAfterRedaction_FromHKLM { get; internal set; }

            /// <summary>
            /// Driven by the DISPLAY_FORBIDDEN_ACTIONS_ON_LOAD bit; a set bit makes this true.
            /// </summary>
            public static bool SuppressForbiddenActionsDialog = false;

            public static bool PreventSettingDefaultSaveDirToSrcDir = false;

            /// <summary>
            /// Fallback is 1 when the user key holds no SpecialPDF value.
            /// </summary>
            public static int FixPDF => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "SpecialPDF", 1).ToInt();
        }

        public static class DocumentSignatures
        {
            /// <summary>
            /// After Load, AddTimeStampsEnabled is the inverse of AddTimeStamps_FromHKLM, and Save
            /// writes AddTimeStamps only while it is true.
            /// </summary>
            public static bool AddTimeStamps = true;
            public static bool AddTimeStampsEnabled = true;
            public static bool AddTimeStamps_FromHKLM { get; internal set; }

            /// <summary>
            /// Read from the machine key only, with -1 as fallback; no user value is consulted.
            /// </summary>
            public static int MinimumSignatureKeyLength => Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "MinimalSignatureKeyLength", -1).ToInt();

            /// <summary>
            /// From SignCheck: 0 disables and anything else, including -1, enables. SaveCheckOnLoad
            /// writes it only when it did not come from the machine.
            /// </summary>
            public static bool CheckOnLoad = true;
            public static bool CheckOnLoad_FromHKLM { get; internal set; }

            public static bool SuppressLegacyOfficeConvertBeforeSignPrompt = false;

            public static bool DisplayOnLoad = true;

            /// <summary>
            /// True when DisplaySignaturesOnLoad exists as its own value, or when LANVORO mode
            /// forces it. While false, ApplyFlags takes DisplayOnLoad from the legacy flag bit and
            /// writes the standalone value, and ComputeSaveValue keeps emitting the bit.
            /// </summary>
            internal static bool displayOnLoadValueExists = false;

            public static bool DisplayOnLoad_FromHKLM { get; internal set; }

            public static bool SuppressPDFClosingMsg = false;

            /// <summary>
            /// Null is stored as an empty string because Registry.SetValue rejects a null value.
            /// </summary>
            public static string SignatureImage_Direct
            {
                get => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "SignatureImage").ToNullableString();
                set => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "SignatureImage", value ?? string.Empty);
            }

            /// <summary>
            /// Load keeps the current value when the stored number is neither 0 nor an enum member,
            /// for example 2.
            /// </summary>
            public static eRevocationCheckMode RevocationCheckMode = eRevocationCheckMode.Direct;
            public static bool RevocationCheckMode_FromHKLM { get; internal set; }
            public static bool RevocationCheckFailureAlert = true;

            /// <summary>
            /// -1 and positive values both offer the field; only 0 turns it off.
            /// </summary>
            public static bool OfferEmptyField => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, "PDFEmptyFieldOffer", out _) != 0;

            public static string PowerShellTSA => Util.Registry_GetStringValue_Safe(eCallingApp.Signer, "PowerShellTSA", out _);

            public static string SigningProfilesConfigPath => Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "SigningProfilesConfigPath").ToNullableString();

            /// <summary>
            /// Only exactly 1 skips the check; -1 and every other value do not.
            /// </summary>
            public static bool GetSkipCertOriginCheck(out bool fromHKLM) => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, "SkipCertOriginCheck", out fromHKLM) == 1;

            public static bool LogSBBRevocationCheck => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, "sdb_revcheck", out _) == 1;

            /// <summary>
            /// URL has to be read before User_Direct or Password_Direct. It sets LoadedFromHKLM,
            /// which decides whether the credentials are read from the machine key or the user key.
            /// </summary>
            public static class TSA
            {
                public static bool LoadedFromHKLM { get; private set; }

                public static string URL
                {
                    get
                    {
                        string result = Util.Registry_GetStringValue_Safe(eCallingApp.Signer, "TSA", out bool fromHKLM);
                        // A null result keeps the previous LoadedFromHKLM, so the credentials
                        // follow the source of the last URL that was found.
                        if (result != null)
                            LoadedFromHKLM = fromHKLM;
                        return result;
                    }
                }

                public static string User_Direct
                {
                    get => Util.Registry_GetValue_Safe(LoadedFromHKLM ? Constants.Registry.Keys.Machine.SIGNER : Constants.Registry.Keys.User.SIGNER, "TSAAuthentication").ToNullableString();
                    // Writes always go to the user key, even when reads come from the machine key.
                    set => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "TSAAuthentication", value);
                }

                public static string Password_Direct
                {
                    get => Util.Registry_GetValue_Safe(LoadedFromHKLM ? Constants.Registry.Keys.Machine.SIGNER : Constants.Registry.Keys.User.SIGNER, "TSAAuthorizationPass").ToNullableString();
                    set => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "TSAAuthorizationPass", value);
                }

                public static void DeleteUserAndPassword()
                {
                    using var key = Registry.CurrentUser.OpenSubKey(Constants.Registry.Paths.mSigner, true);
                    // A missing value is ignored; the null-conditional covers a missing key.
                    key?.DeleteValue("TSAAuthentication", false);
                    key?.DeleteValue("TSAAuthorizationPass", false);
                }
            }
        }

        /// <summary>
        /// Load fills the public fields and Save writes them all back; changes to the fields reach
        /// the registry only through Save.
        /// </summary>
        public static class Proxy
        {
            public static bool LoadedFromHKLM { get; private set; }
            public static int ModeInt;
            public static string URL;
            public static string UserName;
            public static string EncryptedPassword;
            public static int Compat;

            public static void Load()
            {
                // The source of the mode decides the key for the URL, user name, password and
                // compat values. If the mode is reported as coming from the machine, ProxyUrl and
                // the rest are read from the machine key too, even if the user key holds them.
                ModeInt = LoadModeInt(eCallingApp.Signer, out bool fromHKLM);
                LoadedFromHKLM = fromHKLM;
                string regPath = LoadedFromHKLM ? mRegistryFlagsForMachineKey : mRegistryFlagsForCurUserKey;

                URL = Util.Registry_GetValue_Safe(regPath, "ProxyUrl").ToNullableString();
                UserName = Util.Registry_GetValue_Safe(regPath, "proxyUsername").ToNullableString();
                EncryptedPassword = Util.Registry_GetValue_Safe(regPath, "ProxyPassword").ToNullableString();

                Compat = Util.Registry_GetValue_Safe(regPath, "ProxyCompat", 0).ToInt();
            }

            /// <summary>
            /// The validator lets only positive modes through.
            /// </summary>
            public static int LoadModeInt(eCallingApp app, out bool fromHKLM) => Util.Registry_GetIntValue_Safe(app, "Proxy", i => i > 0, out fromHKLM);

            /// <summary>
            /// Always writes the user key, whatever LoadedFromHKLM says, and stores null strings as
            /// empty strings.
            /// </summary>
            public static void Save()
            {
                // The boolean results of the safe setter are discarded, so Save returns nothing
                // that would report a failed write.
                _ = Util.Registry_SetValue_Safe(mRegistryFlagsForCurUserKey, "Proxy", ModeInt, RegistryValueKind.DWord);

                _ = Util.Registry_SetValue_Safe(mRegistryFlagsForCurUserKey, "ProxyUrl", URL ?? string.Empty, RegistryValueKind.String);
                _ = Util.Registry_SetValue_Safe(mRegistryFlagsForCurUserKey, "proxyUsername", UserName ?? string.Empty, RegistryValueKind.String);
                _ = Util.Registry_SetValue_Safe(mRegistryFlagsForCurUserKey, "ProxyPassword", EncryptedPassword ?? string.Empty, RegistryValueKind.String);

                _ = Util.Registry_SetValue_Safe(mRegistryFlagsForCurUserKey, "ProxyCompat", Compat, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Exposes the machine and user values separately and leaves the choice between them to the
        /// caller. DeleteFromHKCU clears only the user copies.
        /// </summary>
        public static class Auth
        {
            public static string UrlHKLM => Util.Registry_GetValue_Safe(mRegistryFlagsForMachineKey, "AuthUrl").ToNullableString();
            public static string UrlHKCU => Util.Registry_GetValue_Safe(mRegistryFlagsForCurUserKey, "AuthUrl").ToNullableString();
            public static string UserHKLM => Util.Registry_GetValue_Safe(mRegistryFlagsForMachineKey, "AuthUser").ToNullableString();
            public static string UserHKCU => Util.Registry_GetValue_Safe(mRegistryFlagsForCurUserKey, "AuthUser").ToNullableString();
            public static string PassHKLM => Util.Registry_GetValue_Safe(mRegistryFlagsForMachineKey, "AuthPass").ToNullableString();
            public static string PassHKCU => Util.Registry_GetValue_Safe(mRegistryFlagsForCurUserKey, "AuthPass").ToNullableString();

            public static void DeleteFromHKCU()
            {
                string registryKeysPath = Constants.Registry.Paths.mSigner;
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKeysPath, true);

                _ = Util.Registry_DeleteValue_Safe(key, "AuthUser");
                _ = Util.Registry_DeleteValue_Safe(key, "AuthPass");
                _ = Util.Registry_DeleteValue_Safe(key, "AuthUrl");
            }
        }

        public static class KB
        {
            /// <summary>
            /// The machine SIGNER_KB value wins when it passes validateValue, or, with no
            /// validator, when it is above -1. Otherwise the user value is returned without
            /// validation and fromHKLM is false. For example, a missing machine value (-1) with
            /// user 3 returns 3 with fromHKLM false.
            /// </summary>
            private static int LoadKB_CNB_KeyUsage(string name, Func<int, bool> validateValue, out bool fromHKLM)
            {
                int valueHKLM = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_KB, name, -1).ToInt();

                if (validateValue != null ? validateValue(valueHKLM) : valueHKLM > -1)
                {
                    fromHKLM = true;
                    return valueHKLM;
                }

                fromHKLM = false;
                return Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER_KB, name, -1).ToInt();
            }

            public static short GetCNBSighHashAlg(out bool fromHKLM)
            {
                // Maps the stored selector to an algorithm code. Any other value, including -1 and
                // 1, gives the SHA-256 code.
                switch (LoadKB_CNB_KeyUsage("CNBSignHashAlg", null, out fromHKLM))
                {
                    case 2:
                        return 28933; // SHA-384
                    case 3:
                        return 28934; // SHA-512
                    default:
                        return 28932; // SHA-256
                }
            }

            /// <summary>
            /// 0 hides the prompt; -1 (nothing stored) and other values show it.
            /// </summary>
            public static bool GetDisplayHWPromptOnProfilesUpdate(out bool fromHKLM) => LoadKB_CNB_KeyUsage("DisplayHW_ProfilesUpdate", null, out fromHKLM) != 0;

            /// <summary>
            /// Writes 1 or 0 to the user SIGNER_KB key; a failure is logged and returned as false.
            /// </summary>
            public static bool SaveDisplayHWPromptOnProfilesUpdate(bool display)
            {
                bool result = false;

                try
                {
                    string registryKeysPath = Constants.Registry.Keys.User.SIGNER_KB;
                    Registry.SetValue(registryKeysPath, "DisplayHW_ProfilesUpdate", display ? 1 : 0);
                    result = true;
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format(Resources.RegistryValueFail, "DisplayHW_ProfilesUpdate", ex), Logger.Verbosity.DEFAULT);
                }

                return result;
            }

            /// <summary>
            /// Read from the machine LANVORO key only. Expansion happens after the fallback, so
            /// the default %userProfile% is expanded too. A null defaultValue with no registry
            /// value would reach ExpandEnvironmentVariables, which throws on null.
            /// </summary>
            public static string GetDefaultSaveFolder(string defaultValue = "%userProfile%")
            {
                string result = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_KB, "DefaultSaveFolder").ToNullableString();

                if (string.IsNullOrEmpty(result))
                {
                    Logger.Log("DefaultSaveFolder is empty => Using default value = " + Util.StringValueOrNullStr(defaultValue), Logger.Verbosity.DEFAULT);
                    result = defaultValue;
                }
                else
                    Logger.Log("DefaultSaveFolder = " + result, Logger.Verbosity.DEFAULT);

                result = Environment.ExpandEnvironmentVariables(result);
                Logger.Log("Expanded DefaultSaveFolder = " + Util.StringValueOrNullStr(result), Logger.Verbosity.DEFAULT);

                return result;
            }

            public static List<string> GetProtectedSourceFolders(bool expandVariables)
            {
                List<string> result;
                // Read from the machine key only; users cannot add entries.
                string registryValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_KB, "ForbiddenSigningDirs").ToNullableString();

                // With no machine value, two built-in entries from the string table are used
                // instead.
                if (string.IsNullOrEmpty(registryValue))
                {
                    Logger.Log(StringTable.Get(291335), Logger.Verbosity.DEFAULT);
                    result = new List<string>()
                    {
                        StringTable.Get(291456),
                        StringTable.Get(291483)
                    };
                }
                else
                {
                    Logger.Log("ForbiddenSigningDirs = '" + registryValue + "'", Logger.Verbosity.DEFAULT);
                    // Entries are split on commas and semicolons and trimmed. Empty entries, as in
                    // "a;;b", stay in the list as empty strings.
                    result = new List<string>(registryValue.Split(',', ';').Select(c => c.Trim()));
                }

                // Expansion applies to the built-in entries and the configured ones alike.
                if (expandVariables)
                    result = result.Select(c => Environment.ExpandEnvironmentVariables(c)).ToList();

                Logger.Log("Using ForbiddenSigningDirs " + string.Join(", ", Util.GetQuotedValues(result)), Logger.Verbosity.DEFAULT);

                return result;
            }

            /// <summary>
            /// Nacita cestu k Adobe Readeru ze specialni hodnoty registru.
            /// </summary>
            /// <param name="useFallback">Nastavuje pouziti Fallbacku</param>
            public static string GetAdobeReaderPath(bool useFallback)
            {
                // The machine LANVORO value wins. The fallback reads the unnamed default value of
                // the App Paths entries in the 64-bit view, trying the first executable name
                // before the second.
                string result = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_KB, "AdobeReaderPath").ToNullableString();

                if (string.IsNullOrEmpty(result) && useFallback)
                {
                    using (RegistryKey localkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        const string basePathRegistry = @"SOFTWARE\WOW6432Node\Classes\Software\Microsoft\Windows\CurrentVersion\App Paths";

                        using (RegistryKey key = localkey.OpenSubKey($@"{basePathRegistry}\Acrobat.exe"))
                        {
                            result = key?.GetValue(string.Empty).ToNullableString();
                        }

                        if (result is null)
                        {
                            using (RegistryKey key = localkey.OpenSubKey($@"{basePathRegistry}\AcroRd32.exe"))
                            {
                                result = key?.GetValue(string.Empty).ToNullableString();
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Each getter reads the machine login-agent key, with value names taken from the string
        /// table. The interval getters replace 0 or negative values with their defaults.
        /// </summary>
        public static class LoginAgent
        {
            public static bool GetEnabled()
            {
                // Fallback 1 keeps the agent enabled unless the stored value is 0.
                return Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_LOGIN_AGENT, StringTable.Get(291806), 1).ToInt() != 0;
            }

            public static int GetLoginCheckInterval()
            {
                // For example, -5 or 0 both give 60, while 120 gives 120.
                int settingValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_LOGIN_AGENT, StringTable.Get(291821), 60).ToInt();
                if (settingValue <= 0)
                    return 60;

                return settingValue;
            }

            public static int GetLoginDataSemaphoreTimeout()
            {
                int settingValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_LOGIN_AGENT, StringTable.Get(291858), 30).ToInt();
                if (settingValue <= 0)
                    return 30;

                return settingValue;
            }

            public static int GetMinimumManualUpdateInterval()
            {
                int settingValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_LOGIN_AGENT, StringTable.Get(291909), 60).ToInt();
                if (settingValue <= 0)
                    return 60;

                return settingValue;
            }

            public static bool GetUseSignerLog()
            {
                // Fallback -1 means off; only positive values enable it.
                return Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_LOGIN_AGENT, StringTable.Get(291956), -1).ToInt() > 0;
            }
        }

        /// <summary>
        /// Decodes a company-features bitmask into booleans; ApplyFlags passes it the machine Flags
        /// value.
        /// </summary>
        public class CCompanyFeatures
        {
            private enum REG_VALUES_COMPANY_FEATURES
            {
                DATAMAILBOX = 1,
                SOFA = 2,
            }

            /// <summary>
            /// The constructor goes through Set, so a value that Set ignores leaves both properties
            /// at false.
            /// </summary>
            public CCompanyFeatures(int features = 0)
            {
                Set(features);
            }

            public bool DataMailbox { get; private set; }

            [Obsolete]
            public bool SOFA { get; private set; }

            public void Set(int features = 0)
            {
                // Zero clears both flags. Values from 1 up to the bound that Util.ComputeEnumSum
                // gives for the enum set each flag from its bit. Negative or larger values leave
                // the properties unchanged. For example, within the bound, 1 sets only
                // DataMailbox.
                if (features == 0)
                    DataMailbox = SOFA = false;
                else if (features > 0 && features <= (int)Util.ComputeEnumSum(typeof(REG_VALUES_COMPANY_FEATURES)))
                {
                    DataMailbox = (features & (int)REG_VALUES_COMPANY_FEATURES.DATAMAILBOX) != 0;
                    SOFA = (features & (int)REG_VALUES_COMPANY_FEATURES.SOFA) != 0;

                    // Logged only when the current user has a company login.
                    if (Common.UserData != null && Common.UserData.Type == CurrentUserData.LoginType.LoginCompany)
                        Logger.Log(string.Format("Using PSContract.CompanyFeatures: features {0}: DataMailbox={1}, SOFA(Obsolete)={2}", features, Util.GetOnOffString(DataMailbox), Util.GetOnOffString(SOFA)), Logger.Verbosity.DEFAULT);
                }
            }
        }

        /// <summary>
        /// Bit positions in the user Flags DWORD that ApplyFlags reads and ComputeSaveValue builds.
        /// ApplyFlags does not read CHECKUPDATE; update checking comes from CheckUpdateStartup
        /// instead.
        /// </summary>
        private enum FLAG_VALUES
        {
            [Obsolete] STARTSCREEN = 0X01,
            [Obsolete] CHECKUPDATE = 0X02,
            EXPIRING_PSCERTS = 0X04,
            CONVERSION_PDFFORMAT = 0X08,
            AUTO_OCR = 0X10,
            [Obsolete("Presunuto do samostatne polozky")] DISPLAY_SIGNATURES_ON_LOAD = 0X20,
            DISPLAY_FORBIDDEN_ACTIONS_ON_LOAD = 0X40,
            PDF_VERSION_1_7 = 0X80,
            LOG_SIGNATURES_HISTORY = 0X100,
            SUPPRESS_PDF_CLOSING_MSG = 0x200,
            PREVENT_SETTING_SAVE_DIR_TO_SRC = 0x400,
            SUPPRESS_LEGACY_OFFICE_CONVERT_BEFORE_SIGN_PROMPT = 0x800,
            REMEMBER_MAIN_WINDOW_SIZEPOS = 0x1000
        }

        /// <summary>
        /// Marked with [Flags], but the value is stored as a whole number and checked with
        /// Enum.IsDefined, so only 0, 1 and 2 load.
        /// </summary>
        [Flags]
        public enum eNoParentTopMostMode
        {
            Disabled = 0x00,
            Enabled = 0x01,
            UntilShown = 0x02,
        }

        [Flags]
        public enum ePostRedactionXMPEditing
        {
            Ask = 0,
            NoChange = 1,
            ShowDialog = 2
        }

        /// <summary>
        /// 2 is not a member, so Load leaves the mode unchanged for it.
        /// </summary>
        public enum eRevocationCheckMode
        {
            Disabled = 0,
            Direct = 1,
            LansaTro = 3
        }

        /// <summary>
        /// Hive paths used by Proxy, Auth and the log, update-check and proxy values; both are
        /// computed once when the class is initialized.
        /// </summary>
        private static readonly string mRegistryFlagsForMachineKey = Util.GetHKLMKeyFor(eCallingApp.Signer);

        private static readonly string mRegistryFlagsForCurUserKey = Util.GetHKCUKeyFor(eCallingApp.Signer);

        public static bool LogEnabled = false;
        public static bool LogCheckboxEnabled = true;
        /// <summary>
        /// Works as a two-bit mask: 1 sets LTDDisabled, 2 sets QWSDisabled, 3 sets both, and 4 or
        /// more set neither.
        /// </summary>
        public static int DisabledWebServices = 0;

        private static bool mDWS_FromHKLM = false;

        private static bool mListHSMCertificates = true;

        private static bool mListHSMCertificates_FromHKLM = false;

        private static bool mPKCS11 = true;

        private static bool mPKCS11_FromHKLM = false;

        private static bool mSignPDFLogEnabled = false;

        private static bool mSignPDFLogEnabled_FromHKLM = false;

        public static bool LogSignaturesHistory = false;
        /// <summary>
        /// The default of 420000 ms is 7 minutes. Load replaces it with a positive StreamTimeOut,
        /// which is given in minutes.
        /// </summary>
        public static int WSTimeOutMs = 420000;

        public static bool BluetoothTokenEnabled = false;

        private static bool mNativeHWCertCheck = true;

        private static bool mNativeHWCertCheck_FromHKLM = false;

        private static bool mImmediateProfileSigning_FromHKLM = false;

        public static bool ImmediateProfileSigning = false;

        private static bool mSignatureFieldsCheck = true;
        /// <summary>
        /// Filled by LoadFromRegistry near the end of Load.
        /// </summary>
        public static IsolationSettings SignPDFIsolationSettings = new IsolationSettings();

        private static bool mWSUrlShortFormAllowed = false;

        public static CCompanyFeatures CompanyFeatures = null;

        /// <summary>
        /// Debug.Load runs first in both Load and Init, before anything else in them.
        /// </summary>
        public static DebugValues Debug = new DebugValues();

        public static bool UpdateCheck_FromHKLM
        {
            get => mUpdateCheck_FromHKLM;
            private set => mUpdateCheck_FromHKLM = value;
        }

        public static bool DisabledWebServices_FromHKLM
        {
            get => mDWS_FromHKLM;
            private set => mDWS_FromHKLM = value;
        }

        public static bool LTDDisabled => DisabledWebServices == 1 || DisabledWebServices == 3;

        public static bool QWSDisabled => DisabledWebServices == 2 || DisabledWebServices == 3;

        public static bool ListHSMCertificates
        {
            get => mListHSMCertificates;
            private set => mListHSMCertificates = value;
        }

        public static bool ListHSMCertificates_FromHKLM
        {
            get => mListHSMCertificates_FromHKLM;
            private set => mListHSMCertificates_FromHKLM = value;
        }

        public static bool PKCS11
        {
            get => mPKCS11;
            private set => mPKCS11 = value;
        }

        public static bool PKCS11_FromHKLM
        {
            get => mPKCS11_FromHKLM;
            private set => mPKCS11_FromHKLM = value;
        }

        public static bool SignPDFLogEnabled
        {
            get => mSignPDFLogEnabled;
            private set => mSignPDFLogEnabled = value;
        }

        public static bool SignPDFLogEnabled_FromHKLM
        {
            get => mSignPDFLogEnabled_FromHKLM;
            private set => mSignPDFLogEnabled_FromHKLM = value;
        }

        public static int WebAPICacheBufferSize => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, "WebApiCacheSize", out _);

        public static bool ImmediateProfileSigning_FromHKLM
        {
            get => mImmediateProfileSigning_FromHKLM;
            private set => mImmediateProfileSigning_FromHKLM = value;
        }

        public static bool SignatureFieldsCheck
        {
            get => mSignatureFieldsCheck;
            private set => mSignatureFieldsCheck = value;
        }

        /// <summary>
        /// Reads the registry on each access and drops the source flag.
        /// </summary>
        public static bool UserModificationCheck => GetUserModificationCheck(out bool _);

        /// <summary>
        /// The value name comes from the string table, and the fallback is 1.
        /// </summary>
        public static int SolraLixStorageVersion_Direct
        {
            get => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, StringTable.Get(51382), 1).ToInt();
            set => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, StringTable.Get(51382), value);
        }

        public static int SplashScreen => Util.Registry_GetIntValue_Safe(eCallingApp.Signer, StringTable.Get(51429), out _);

        public static bool WSUrlShortFormAllowed
        {
            get => mWSUrlShortFormAllowed;
            private set => mWSUrlShortFormAllowed = value;
        }

        public static bool NativeHWCertCheck
        {
            get => mNativeHWCertCheck;
            private set => mNativeHWCertCheck = value;
        }

        public static bool NativeHWCertCheck_FromHKLM
        {
            get => mNativeHWCertCheck_FromHKLM;
            private set => mNativeHWCertCheck_FromHKLM = value;
        }

        private static bool mLoaded = false;

        /// <summary>
        /// Set as the last step of Load; Init does not set it.
        /// </summary>
        public static bool Loaded
        {
            get => mLoaded;
            private set => mLoaded = value;
        }

        /// <summary>
        /// Order matters here. Debug is loaded first. Common.SpecMode is resolved before the
        /// DisplayOnLoad, CNB exchange and ApplyFlags steps that test it. UseMessageStrip comes
        /// before the confirm settings. displayOnLoadValueExists is set before ApplyFlags reads it,
        /// and RememberMainWindowSizePos is known only after ApplyFlags. Calling Load again rereads
        /// most values but keeps any field that a skipped branch leaves alone, such as WSTimeOutMs.
        /// </summary>
        public static void Load()
        {
            Util.CheckInitialized();

            Debug.Load();

            try
            {
                // Machine fallback 2 means no lock. For example, machine 1 locks the checkbox with
                // logging on. Machine 2 or absent, with user 0, gives off. Machine 4 with no user
                // value gives on, while any other unlocked machine value with no user value gives
                // off.
                int settingValue = Util.Registry_GetValue_Safe(mRegistryFlagsForMachineKey, "LTDLogEnable", 2).ToInt();
                if (settingValue == 0 || settingValue == 1)
                {
                    LogCheckboxEnabled = false;
                    LogEnabled = settingValue == 1;
                }
                else
                {
                    LogCheckboxEnabled = true;
                    // The user value is read only when the machine value does not lock the
                    // checkbox.
                    int settingValueCU = Util.Registry_GetValue_Safe(mRegistryFlagsForCurUserKey, "LTDLogEnable", -1).ToInt();
                    if (settingValueCU == -1)
                        LogEnabled = settingValue == 4;
                    else
                        LogEnabled = settingValueCU > 0;
                }
            }
            catch (Exception) { }

            // The source flag is kept for display only; Save does not write this setting.
            int settingValue_NativeHWCertCheck = Util.Registry_GetIntValue_Safe(mCallingApp, "NativeHWCertCheck", out bool fromHKLM_NativeHWCertCheck);
            //// 0: false, -1: true, 1: true
            NativeHWCertCheck_FromHKLM = fromHKLM_NativeHWCertCheck;
            NativeHWCertCheck = settingValue_NativeHWCertCheck != 0;

            // Has to run before ApplyFlags so that the MIVOVEL override there replaces the loaded
            // value.
            LoadCheckForUpdate();

            int settingValue_Stream = Util.Registry_GetIntValue_Safe(mCallingApp, "StreamTimeOut", out bool fromHKLM_Stream);
            if (settingValue_Stream > 0)
            {
                Logger.Log(string.Format(Resources.LTDRegistryValueSet, settingValue_Stream, "StreamTimeOut", fromHKLM_Stream ? Common.GreenTrue : Common.GreenFalse), Logger.Verbosity.DEFAULT);
                // For example, StreamTimeOut 5 gives 5 * 60 * 1000 = 300000 ms. 0 or a negative
                // value leaves the previous timeout.
                WSTimeOutMs = settingValue_Stream * 60 * 1000;
            }

            // 0 disables HSM listing; -1 and positive values allow it.
            int settingValue_ListHSM = Util.Registry_GetIntValue_Safe(mCallingApp, "HSMListMode", out bool fromHKLM_ListHSM);
            ListHSMCertificates_FromHKLM = fromHKLM_ListHSM;
            ListHSMCertificates = settingValue_ListHSM != 0;

            int settingValue_DWS = Util.Registry_GetIntValue_Safe(mCallingApp, "DisableWebService", out bool fromHKLM_DWS);
            // Only positive values are applied; 0 or -1 leaves DisabledWebServices and its source
            // flag as they were.
            if (settingValue_DWS > 0)
            {
                DisabledWebServices_FromHKLM = fromHKLM_DWS;
                DisabledWebServices = settingValue_DWS;
                Logger.Log(string.Format(Resources.ForceAppOfflineMode, fromHKLM_DWS ? Common.GreenTrue : Common.GreenFalse, DisabledWebServices), Logger.Verbosity.DEFAULT);
            }
            try
            {
                // The validator accepts only 0 and 1, and any other result counts as on. A machine
                // value also disables the checkbox, which stops Save from writing AddTimeStamps.
                DocumentSignatures.AddTimeStamps = Util.Registry_GetIntValue_Safe(mCallingApp, "AddTimeStamps", vals => vals == 0 || vals == 1, out bool fromHKLM) != 0;
                DocumentSignatures.AddTimeStamps_FromHKLM = fromHKLM;
                DocumentSignatures.AddTimeStampsEnabled = !DocumentSignatures.AddTimeStamps_FromHKLM;
                Logger.Log(string.Format(Resources.DocumentProcessingAddTimeStamps, DocumentSignatures.AddTimeStamps, DocumentSignatures.AddTimeStamps_FromHKLM ? Common.GreenTrue : Common.GreenFalse), Logger.Verbosity.DEFAULT);
            }
            catch (Exception ex)
            {
                Logger.Log(Resources.WarningComment + ex.Message, Logger.Verbosity.DEFAULT);
            }

            UI.UseMessageStrip = Util.Registry_GetIntValue_Safe(mCallingApp, "UseMessageStrip", out bool fromHKLM_UseMessageStrip) != 0;
            UI.UseMessageStrip_FromHKLM = fromHKLM_UseMessageStrip;

            // The machine value wins, and the user value is read only when the machine one is
            // empty or whitespace. Later steps and ApplyFlags test Common.SpecMode, so this has to
            // stay before them.
            string registryValue_SpecMode = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "SpecMode", string.Empty).ToNullableString();
            if (string.IsNullOrWhiteSpace(registryValue_SpecMode))
                registryValue_SpecMode = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "SpecMode", string.Empty).ToNullableString();

            Common.SpecMode = Util.ResolveSpecialMode(registryValue_SpecMode);
            Logger.Log(string.Format(Resources.SpecialMode, Common.SpecMode), Logger.Verbosity.DEFAULT);

            int settingValue_PKCS11 = Util.Registry_GetIntValue_Safe(mCallingApp, "AllowPKCS11", out bool fromHKLM_PKCS11);
            PKCS11_FromHKLM = fromHKLM_PKCS11;
            PKCS11 = settingValue_PKCS11 != 0;

            {
                // The machine value is read directly here. Both -1 and 4 defer to the user value,
                // with 4 logged first. Any other machine value, even a non-member such as 2, marks
                // the mode as machine policy.
                int settingValue_RevCheck = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "RevocationCheckMode", -1).ToInt();
                if (settingValue_RevCheck == -1 || settingValue_RevCheck == 4)
                {
                    if (settingValue_RevCheck == 4)
                        Logger.Log(string.Format(Resources.LoadingRevocationCheckMode, "RevocationCheckMode", settingValue_RevCheck), Logger.Verbosity.DEFAULT);

                    settingValue_RevCheck = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "RevocationCheckMode", -1).ToInt();
                }
                else
                    DocumentSignatures.RevocationCheckMode_FromHKLM = true;

                // 0 maps to Disabled and members 1 and 3 are cast. Anything else, including a user
                // -1, keeps the current mode.
                if (settingValue_RevCheck == 0)
                    DocumentSignatures.RevocationCheckMode = eRevocationCheckMode.Disabled;
                else if (Enum.IsDefined(DocumentSignatures.RevocationCheckMode.GetType(), settingValue_RevCheck))
                    DocumentSignatures.RevocationCheckMode = (eRevocationCheckMode)settingValue_RevCheck;

                Logger.Log(string.Format(Resources.LoadingRevocationCheckMode, "RevocationCheckMode", settingValue_RevCheck, DocumentSignatures.RevocationCheckMode.ToString()), Logger.Verbosity.DEFAULT);

                {
                    // The alert is read from the same hive that decided the mode. -1 keeps the
                    // current value, 0 turns the alert off and positive values turn it on.
                    int settingValue_RevocationCheckFailureAlert = Util.Registry_GetValue_Safe(DocumentSignatures.RevocationCheckMode_FromHKLM ? Constants.Registry.Keys.Machine.SIGNER : Constants.Registry.Keys.User.SIGNER, "RevocationCheckAlert", -1).ToInt();
                    if (settingValue_RevocationCheckFailureAlert != -1)
                        DocumentSignatures.RevocationCheckFailureAlert = settingValue_RevocationCheckFailureAlert > 0;
                }
            }

            // StartScreen sets the main window top-most mode. The source flag is set for any
            // stored value, even one that the enum check then rejects.
            int settingValue_StartScreen = Util.Registry_GetIntValue_Safe(mCallingApp, "StartScreen", out bool fromHKLM_StartScreen);
            if (settingValue_StartScreen != -1)
            {
                UI.MainWindowTopMost_FromHKLM = fromHKLM_StartScreen;
            }

            if (settingValue_StartScreen >= 0)
            {
                if (Enum.IsDefined(typeof(eNoParentTopMostMode), settingValue_StartScreen))
                    UI.MainWindowTopMost = (eNoParentTopMostMode)settingValue_StartScreen;
            }

            // Stored as read, including -1, and logged only when it is not negative.
            KeychainIntroResult = Util.Registry_GetIntValue_Safe(mCallingApp, "KeychainIntroResult", out bool fromHKLM_KC);
            if (KeychainIntroResult >= 0)
            {
                Logger.Log(string.Format(Resources.RegistryValueBoolInt, fromHKLM_KC ? Common.GreenTrue : Common.GreenFalse, KeychainIntroResult), Logger.Verbosity.DEFAULT);
            }

            // For example, 2 selects ShowDialog, while 3 or -1 fall back to Ask with the HKLM
            // marker cleared.
            int settingValue_XMPrPDF = Util.Registry_GetIntValue_Safe(mCallingApp, "XMPAfterRedaction", out bool fromHKLM_XMPrPDF);
            if (Enum.IsDefined(typeof(ePostRedactionXMPEditing), settingValue_XMPrPDF))
            {
                DocumentProcessing.XMPAfterRedaction = (ePostRedactionXMPEditing)settingValue_XMPrPDF;
                DocumentProcessing.XMPAfterRedaction_FromHKLM = fromHKLM_XMPrPDF;
            }
            else
            {
                DocumentProcessing.XMPAfterRedaction = ePostRedactionXMPEditing.Ask;
                DocumentProcessing.XMPAfterRedaction_FromHKLM = false;
            }

            {
                int settingValue_SignPDFLog = Util.Registry_GetIntValue_Safe(mCallingApp, "SignPDFLogEnable", out bool fromHKLM_SignPDFLog);
                // Only positive values enable the log; -1 leaves it off.
                SignPDFLogEnabled = settingValue_SignPDFLog > 0;
                SignPDFLogEnabled_FromHKLM = fromHKLM_SignPDFLog;
            }

            {
                int settingValue_ConvertToImagePDFAOnError = Util.Registry_GetIntValue_Safe(mCallingApp, "ConvertToImagePDFAOnError", out bool fromHKLM_ConvertToImagePDFAOnError);
                // -1 means no stored value and maps to null, which SaveConvertToImagePDFAOnError
                // turns back into a deleted value.
                if (settingValue_ConvertToImagePDFAOnError == -1)
                {
                    DocumentProcessing.ConvertToImagePDFAOnError = null;   // default
                    DocumentProcessing.ConvertTomImagePDFAOnError_FromHKLM = false;
                }
                else
                {
                    DocumentProcessing.ConvertToImagePDFAOnError = settingValue_ConvertToImagePDFAOnError > 0;
                    DocumentProcessing.ConvertTomImagePDFAOnError_FromHKLM = fromHKLM_ConvertToImagePDFAOnError;
                }
            }

            {
                int settingValueSignCheck = Util.Registry_GetIntValue_Safe(mCallingApp, "SignCheck", out bool fromHKLM_SignCheck);
                //// 0: false, -1: true, 1: true
                DocumentSignatures.CheckOnLoad = settingValueSignCheck != 0;
                DocumentSignatures.CheckOnLoad_FromHKLM = fromHKLM_SignCheck;
            }

            // Read from the machine key only, and only exactly 1 enables it.
            BluetoothTokenEnabled = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "BTEnable", -1).ToInt() == 1;

            int settingValue_ImmediateProfileSigning = Util.Registry_GetIntValue_Safe(mCallingApp, "ImmediateProfileSigning", out bool fromHKLM_ImmediateProfileSigning);
            // Only positive values enable it. SaveImmediateProfileSigning writes it back; Save
            // does not.
            ImmediateProfileSigning = settingValue_ImmediateProfileSigning > 0;
            ImmediateProfileSigning_FromHKLM = fromHKLM_ImmediateProfileSigning;

            {
                // With the message strip on, both confirm settings keep their current values and
                // are not read.
                if (!UI.UseMessageStrip)
                {
                    int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "ConfirmSaving", out bool fromHKLM_ConfirmSaving);
                    // -1 keeps the current value, but the source flag is still taken from the
                    // lookup.
                    if (settingValue != -1)
                        UI.ConfirmSaving = settingValue > 0;
                    UI.ConfirmSaving_FromHKLM = fromHKLM_ConfirmSaving;

                    int settingValue_ConfirmSigning = Util.Registry_GetIntValue_Safe(mCallingApp, "ConfirmSigning", out bool fromHKLM_ConfirmSigning);
                    if (settingValue_ConfirmSigning != -1)
                        UI.ConfirmPDFSigning = settingValue_ConfirmSigning > 0;
                    UI.ConfirmPDFSigning_FromHKLM = fromHKLM_ConfirmSigning;
                }

                // The source flag is discarded, and Save does not write this setting.
                int settingValue_SignatureFieldsCheck = Util.Registry_GetIntValue_Safe(mCallingApp, "SignatureFieldsCheck", out _);
                //// 0: false, -1: true, 1: true
                SignatureFieldsCheck = settingValue_SignatureFieldsCheck != 0;

                // LANVORO mode forces DisplayOnLoad on. It marks it as policy so Save skips
                // writing it, and as existing so ApplyFlags does not take it from the legacy flag
                // bit.
                if (Common.SpecMode == SpecialMode.KB)
                {
                    DocumentSignatures.DisplayOnLoad = true;
                    DocumentSignatures.DisplayOnLoad_FromHKLM = true;
                    DocumentSignatures.displayOnLoadValueExists = true;
                }
                else
                {
                    // Any stored value, 0 included, counts as existing. Only -1 leaves
                    // displayOnLoadValueExists false, so that ApplyFlags falls back to the flag
                    // bit.
                    int settingValue_DisplaySignaturesOnLoad = Util.Registry_GetIntValue_Safe(mCallingApp, "DisplaySignaturesOnLoad", out bool fromHKLM_DisplaySignaturesOnLoad);
                    DocumentSignatures.DisplayOnLoad_FromHKLM = fromHKLM_DisplaySignaturesOnLoad;
                    //// 0: false, -1: true, 1: true
                    DocumentSignatures.displayOnLoadValueExists = settingValue_DisplaySignaturesOnLoad > -1;
                    DocumentSignatures.DisplayOnLoad = settingValue_DisplaySignaturesOnLoad != 0;
                }
            }

            // Machine fallback 3 enables and checks the checkbox. Only 0 to 3 are applied: 2
            // enables the checkbox unchecked, and 1 checks a disabled checkbox.
            int settingValue_LTDApp =
              Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "UseLoginAppFeatures", 3).ToInt();
            if (settingValue_LTDApp > -1 && settingValue_LTDApp < 4)
            {
                UI.CertDlgVisualCheckBoxEnabled = (settingValue_LTDApp & 2) != 0;
                UI.CertDlgVisualCheckBoxChecked = (settingValue_LTDApp & 1) != 0;
            }

            // Save writes this back only when the value did not come from the machine.
            int settingValuePDFAWarning = Util.Registry_GetIntValue_Safe(mCallingApp, "PDFAViolationWarning", out bool fromHKLM_PDFAWarning);
            DocumentProcessing.PDFAViolationWarning_FromHKLM = fromHKLM_PDFAWarning;
            //// 0: false, -1: true, >= 1: true
            DocumentProcessing.PDFAViolatingActionWarning = settingValuePDFAWarning != 0;

            // Outside LANVORO mode this keeps its default (off).
            if (Common.SpecMode == SpecialMode.KB)
            {
                // Only exactly 1 enables the exchange.
                int settingValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER_KB, "EnableCNBExchg", -1).ToInt();
                UI.KB_CNBExchange = settingValue == 1;
            }

            bool loadedSuccess = SignPDFIsolationSettings.LoadFromRegistry(out bool isolationFromHKLM);

            // The user Flags defaults to -1, so the flag bits are applied only when the user hive
            // holds a positive value. The machine Flags (default 1) is passed as the
            // company-features value. When the bits are not applied, StartScreenEnable is not
            // read.
            int flagsForSignerSettings = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "Flags", -1).ToInt();
            int flagsForMachineSettings = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "Flags", 1).ToInt();
            Logger.Log(string.Format("flagsForSignerSettings = {0}, flagsForMachineSettings = {1}", flagsForSignerSettings, flagsForMachineSettings), Logger.Verbosity.DEFAULT);
            // For example, user Flags 0x104 (260) turns on expiring-certificate checks and
            // signature history and clears the other bit-driven settings. A user Flags of 0
            // applies no bits, and those settings keep their current values.
            ApplyFlags(flagsForSignerSettings, flagsForMachineSettings);

            // Runs after ApplyFlags because that is where RememberMainWindowSizePos is set.
            if (UI.RememberMainWindowSizePos)
                UI.MainWindowLastSizeAndPosition = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "MainWindowLastSizeAndPosition", string.Empty).ToNullableString();

            Loaded = true;
        }

        /// <summary>
        /// Applies caller-supplied flag and company-feature values without reading the other
        /// settings. Common.SpecMode keeps whatever it already holds, so the MIVOVEL override
        /// depends on that mode having been set earlier.
        /// </summary>
        public static void Init(int value, int companyFeatures)
        {
            Util.CheckInitialized();

            Debug.Load();

            ApplyFlags(value, companyFeatures);
        }

        private static void LoadStartScreenEnabled()
        {
            // The validator accepts 0 and 1. Any other result, including -1, enables the start
            // screen.
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "StartScreenEnable", val => val == 0 || val == 1, out bool fromHKLM_StartScreen);
            if (settingValue != -1)
                Logger.Log(string.Format(Resources.StartScreenStoreLoadFrom, "StartScreenEnable", settingValue, fromHKLM_StartScreen ? Common.GreenTrue : Common.GreenFalse), Logger.Verbosity.DEFAULT);

            UI.StartScreenEnabled = settingValue != 0;
            UI.StartScreenEnabled_FromHKLM = fromHKLM_StartScreen;
            // A machine value locks the checkbox and stops SaveStartScreen from writing.
            UI.StartScreenCheckboxEnabled = !fromHKLM_StartScreen;

            Logger.Log(string.Format(Resources.StartScreenStoreLoadIfAllowed, UI.StartScreenEnabled), Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// Returns false both when the value is machine policy and when the write fails.
        /// </summary>
        public static bool SaveStartScreen()
        {
            bool result = false;

            if (UI.StartScreenEnabled_FromHKLM == false)
            {
                try
                {
                    Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "StartScreenEnable", UI.StartScreenEnabled ? 1 : 0);
                    result = true;
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format(Resources.RegistryValueFail, "StartScreenEnable", ex), Logger.Verbosity.DEFAULT);
                }
            }
            return result;
        }

        private static void LoadCheckForUpdate()
        {
            // For example, a machine CheckUpdateStartup of 0 gives UpdateCheck off with the
            // checkbox locked. A result of -1 that is not from the machine gives on with the
            // checkbox enabled.
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "CheckUpdateStartup", i => i == 0 || i == 1, out bool fromHKLM);
            UpdateCheck = settingValue != 0;
            UpdateCheck_FromHKLM = fromHKLM;
            UpdateCheckCheckboxEnabled = !UpdateCheck_FromHKLM;
            Logger.Log("CheckForUpdate.Flags: Status checking for update enabled: " + (UpdateCheck ? "ON" : "OFF") + ", UpdateCheck_FromHKLM: " + (UpdateCheck_FromHKLM ? Common.GreenTrue : Common.GreenFalse), Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// flags carries the FLAG_VALUES bits and companyFeatures the CCompanyFeatures bits. Bits
        /// are applied only for positive flags. The special-mode override and the company features
        /// are applied in every case. CompanyFeatures is created on first use and updated in place
        /// afterwards.
        /// </summary>
        private static void ApplyFlags(int flags, int companyFeatures)
        {
            Logger.Log(string.Format(Resources.RegistrySigner_Init, flags, companyFeatures), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                // Pokud jsou v registrech hodnoty, tak vychozi hodnoty nastavi podle toho
                if (flags > 0)
                {
                    // A set STARTSCREEN bit turns the start screen on without reading
                    // StartScreenEnable, so its source and checkbox flags keep their current
                    // values.
                    if ((flags & (int)FLAG_VALUES.STARTSCREEN) != 0)
                    {
                        UI.StartScreenEnabled = true;
                    }
                    else
                    {
                        LoadStartScreenEnabled();
                    }

                    CheckExpiringPSCerts = (flags & (int)FLAG_VALUES.EXPIRING_PSCERTS) != 0;

                    DocumentProcessing.RememberPDFFormat = (flags & (int)FLAG_VALUES.CONVERSION_PDFFORMAT) != 0;

                    DocumentProcessing.AutoOCR = (flags & (int)FLAG_VALUES.AUTO_OCR) != 0 && Util.IsWSEnabledForCurrentAccount();

                    // With no separate value, the bit decides and the result is written as
                    // DisplaySignaturesOnLoad. Once that write succeeds, the next Load finds the
                    // value and skips this branch. Until then displayOnLoadValueExists stays
                    // false, so ComputeSaveValue keeps emitting the bit.
                    if (DocumentSignatures.displayOnLoadValueExists == false)
                    {
                        DocumentSignatures.DisplayOnLoad = (flags & (int)FLAG_VALUES.DISPLAY_SIGNATURES_ON_LOAD) != 0;

                        SaveDisplaySignaturesOnLoad();
                    }

                    DocumentProcessing.SuppressForbiddenActionsDialog = (flags & (int)FLAG_VALUES.DISPLAY_FORBIDDEN_ACTIONS_ON_LOAD) != 0;
                    LogSignaturesHistory = (flags & (int)FLAG_VALUES.LOG_SIGNATURES_HISTORY) != 0;

                    DocumentSignatures.SuppressPDFClosingMsg = (flags & (int)FLAG_VALUES.SUPPRESS_PDF_CLOSING_MSG) != 0;

                    DocumentProcessing.PreventSettingDefaultSaveDirToSrcDir = (flags & (int)FLAG_VALUES.PREVENT_SETTING_SAVE_DIR_TO_SRC) != 0;

                    DocumentSignatures.SuppressLegacyOfficeConvertBeforeSignPrompt = (flags & (int)FLAG_VALUES.SUPPRESS_LEGACY_OFFICE_CONVERT_BEFORE_SIGN_PROMPT) != 0;

                    UI.RememberMainWindowSizePos = (flags & (int)FLAG_VALUES.REMEMBER_MAIN_WINDOW_SIZEPOS) != 0;

                    if ((flags & (int)FLAG_VALUES.PDF_VERSION_1_7) != 0)
                    {
                        DocumentProcessing.OutputPDF17 = true;
                    }
                }

                // Runs whatever the flags are and after LoadCheckForUpdate. In MIVOVEL mode,
                // update checks and expiring-certificate checks therefore end up off with their
                // checkboxes locked, and Save then skips CheckUpdateStartup.
                if (Common.SpecMode == SpecialMode.MIVOVEL)
                {
                    Logger.Log(Resources.SpecialMIVOVEL_NoCheckNoUpdate, Logger.Verbosity.DEFAULT);
                    CheckExpiringPSCerts = CheckExpiringPSCertsEnabled = false;
                    UpdateCheck = UpdateCheckCheckboxEnabled = false;
                }

                //// Company feature flags

                if (CompanyFeatures == null)
                    CompanyFeatures = new CCompanyFeatures(companyFeatures);
                else
                    CompanyFeatures.Set(companyFeatures);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(Resources.Done, Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Writes the user Flags DWORD. An exception is not caught here and reaches the caller.
        /// </summary>
        private static void SaveFlags()
        {
            Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "Flags", ComputeSaveValue());
        }

        /// <summary>
        /// Builds the value written to the user Flags. The obsolete STARTSCREEN and CHECKUPDATE
        /// bits are never written; those settings are saved as their own values. For example,
        /// expiring-certificate checks plus signature history give 0x04 | 0x100 = 0x104 = 260. If
        /// every bit is clear this returns 0, and Load applies no flag bits for a value that is
        /// not positive.
        /// </summary>
        public static int ComputeSaveValue()
        {
            int result = 0;

            if (CheckExpiringPSCerts)
                result |= (int)FLAG_VALUES.EXPIRING_PSCERTS;

            // RememberPDFFormat is persisted only in QUAMELIX mode. In any other mode a loaded bit
            // is dropped on the next save.
            if (Common.SpecMode == SpecialMode.QUAMELIX && DocumentProcessing.RememberPDFFormat)
                result |= (int)FLAG_VALUES.CONVERSION_PDFFORMAT;

            if (DocumentProcessing.AutoOCR)
                result |= (int)FLAG_VALUES.AUTO_OCR;

            if (DocumentProcessing.SuppressForbiddenActionsDialog)
                result |= (int)FLAG_VALUES.DISPLAY_FORBIDDEN_ACTIONS_ON_LOAD;

            // The legacy bit is written only while no separate DisplaySignaturesOnLoad value was
            // found at load.
            if (DocumentSignatures.DisplayOnLoad && DocumentSignatures.displayOnLoadValueExists == false)
                result |= (int)FLAG_VALUES.DISPLAY_SIGNATURES_ON_LOAD;

            if (DocumentProcessing.OutputPDF17)
                result |= (int)FLAG_VALUES.PDF_VERSION_1_7;

            if (LogSignaturesHistory)
                result |= (int)FLAG_VALUES.LOG_SIGNATURES_HISTORY;

            if (DocumentSignatures.SuppressPDFClosingMsg)
                result |= (int)FLAG_VALUES.SUPPRESS_PDF_CLOSING_MSG;

            if (DocumentProcessing.PreventSettingDefaultSaveDirToSrcDir)
                result |= (int)FLAG_VALUES.PREVENT_SETTING_SAVE_DIR_TO_SRC;

            if (DocumentSignatures.SuppressLegacyOfficeConvertBeforeSignPrompt)
                result |= (int)FLAG_VALUES.SUPPRESS_LEGACY_OFFICE_CONVERT_BEFORE_SIGN_PROMPT;

            if (UI.RememberMainWindowSizePos)
                result |= (int)FLAG_VALUES.REMEMBER_MAIN_WINDOW_SIZEPOS;

            return result;
        }

        /// <summary>
        /// The unguarded writes (Flags, AddTimeStamps, LTDLogEnable and CheckUpdateStartup) throw
        /// into the catch. The catch stops the remaining writes and returns false, with a message
        /// box when a parent form is given. The Save helpers catch their own failures; their
        /// results are kept in locals, so a failed helper still lets Save return true.
        /// </summary>
        public static bool Save(System.Windows.Forms.Form msgBoxParent)
        {
            try
            {
                // Runs first, so a failure here means nothing else is written.
                SaveFlags();

                bool effectiveSaveXMPAfterRedaction = SaveXMPAfterRedaction();
                bool effectiveSaveCOonvertToImagePDFAOnError = SaveConvertToImagePDFAOnError();
                bool effectiveSavePDFAViolatingActionWarning = SavePDFAViolatingActionWarning();

                if (!UI.UseMessageStrip)
                {
                    // Skipped when the message strip is on, or when the machine supplied
                    // ConfirmSaving.
                    if (!UI.ConfirmSaving_FromHKLM)
                    {
                        bool effectiveSaveConfirmSaving = SaveConfirmSaving();
                    }
                }

                bool effectiveSaveVerification = SaveCheckOnLoad();


                if (DocumentSignatures.AddTimeStampsEnabled)
                {
                    Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "AddTimeStamps", DocumentSignatures.AddTimeStamps ? 1 : 0);
                }

                // SaveDisplaySignaturesOnLoad has no policy check of its own, so the check is made
                // here; ApplyFlags calls it without one.
                if (DocumentSignatures.DisplayOnLoad_FromHKLM == false)
                {
                    bool effectiveSaveDisplaySignaturesOnLoad = SaveDisplaySignaturesOnLoad();
                }

                // Written only when the machine value does not lock logging.
                if (LogCheckboxEnabled)
                    SaveLogEnabled();

                // The checkbox is disabled by machine policy or by MIVOVEL mode; in both cases
                // nothing is written.
                if (UpdateCheckCheckboxEnabled)
                    Registry.SetValue(mRegistryFlagsForCurUserKey, "CheckUpdateStartup", UpdateCheck ? 1 : 0);

                bool effectiveSaveSegnatureParam = SaveSignatureParam();
                bool effectiveSaveStartScreen = SaveStartScreen();

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception in RegistrySettings.Save: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                // Without a parent form, the failure is only logged.
                if (msgBoxParent is not null)
                {
                    _ = Util.ShowMessage(msgBoxParent, Resources.Error_Registry_Save, Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                return false;
            }
        }

        public static bool IsDebugPre()
        {
            return Debug.UserEnv_IsPRE();
        }

        public static bool IsDebugDev()
        {
            return Debug.UserEnv_IsDEV();
        }

        public static bool IsDebugTest()
        {
            return Debug.UserEnv_IsTEST();
        }

        /// <summary>
        /// Whitespace and empty values both give null.
        /// </summary>
        public static string ReadCustomLogFile()
        {
            string result = Util.Registry_GetStringValue_Safe(mCallingApp, "CustomLogFile", out _);
            if (!string.IsNullOrWhiteSpace(result))
                return result;

            return null;
        }

        /// <summary>
        /// Members are numbered 0 to 4 in order, and GetLegacySignatureMode accepts only these.
        /// </summary>
        public enum eLegacySignatureMode
        {
            None = 0,
            RedSeal_TwoParts,
            BlueSeal_Pen_Digits_TwoParts,
            RedSeal_ThreeParts,
            BlueSeal_Pen_Digits,
        }

        public static eLegacySignatureMode GetLegacySignatureMode()
        {
            try
            {
                // Read from the machine key only. -1, or any number outside 0 to 4, yields None.
                int settingValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "LegacySignatureMode", -1).ToInt();
                if (Enum.IsDefined(typeof(eLegacySignatureMode), settingValue))
                    return (eLegacySignatureMode)settingValue;
            }
            catch (Exception ex)
            {
                Logger.Log("GetLegacySignatureMode: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            return eLegacySignatureMode.None;
        }

        /// <summary>
        /// Writes 1 or 0 to the user key; GetSkipCertOriginCheck treats only 1 as set.
        /// </summary>
        public static bool SaveSkipCertOriginCheck(bool value)
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "SkipCertOriginCheck", value ? 1 : 0);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.RegistryValueFail, "SkipCertOriginCheck", ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// Writes the enum as its integer value to the user key; a failure is logged and returned
        /// as false.
        /// </summary>
        public static bool SaveXMPAfterRedaction()
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "XMPAfterRedaction", (int)DocumentProcessing.XMPAfterRedaction);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.RegistryValueFail, "XMPAfterRedaction", ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        public static bool SaveConvertToImagePDFAOnError()
        {
            try
            {
                // Unlike Registry.SetValue, OpenSubKey does not create the key. When the key is
                // missing, the save is skipped and logged but still reported as true.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Constants.Registry.Paths.mSigner, true))
                {
                    if (key is not null)
                    {
                        if (DocumentProcessing.ConvertToImagePDFAOnError is null)
                        {
                            //// null smazu z registru
                            key.DeleteValue("ConvertToImagePDFAOnError", false);
                        }
                        else
                        {
                            key.SetValue("ConvertToImagePDFAOnError", DocumentProcessing.ConvertToImagePDFAOnError.Value ? 1 : 0, RegistryValueKind.DWord);
                        }
                    }
                    else
                    {
                        Logger.Log(Resources.ConvertToImagePDFAOnError_InvalidKey, Logger.Verbosity.DEFAULT);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.ConvertToImagePDFAOnError_Exception, nameof(DocumentProcessing.ConvertToImagePDFAOnError), ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// Save calls this only when the message strip is off and ConfirmSaving did not come from
        /// the machine.
        /// </summary>
        private static bool SaveConfirmSaving()
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "ConfirmSaving", UI.ConfirmSaving ? 1 : 0);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.RegistryValueFail, "ConfirmSaving", ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// Returns false both when the value is machine policy and when the write fails.
        /// </summary>
        private static bool SaveCheckOnLoad()
        {
            if (DocumentSignatures.CheckOnLoad_FromHKLM == false)
            {
                try
                {
                    Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "SignCheck", DocumentSignatures.CheckOnLoad ? 1 : 0);
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format(Resources.RegistryValueFail, "SignCheck", ex), Logger.Verbosity.DEFAULT);
                }
            }
            return false;
        }

        public static bool GetForceSignPDF()
        {
            // The source flag is dropped; only the value decides.
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "ForceSignPDF", out bool fromHKLM);
            //// 0: false, -1: true, > 0: true
            return settingValue != 0;
        }

        public static bool SaveImmediateProfileSigning()
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "ImmediateProfileSigning", ImmediateProfileSigning ? 1 : 0);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.RegistryValueFail, "ImmediateProfileSigning", ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// -1 and 0 both return the default 30, each with its own log line. Any other value is
        /// returned as read.
        /// </summary>
        public static int GetCertExpDays()
        {
            int result = 30;
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "PPSCertExpWarnDays", out _);
            if (settingValue == -1)
            {
                Logger.Log(string.Format(Resources.LTDDefault_PpsCertExpWarn, result), Logger.Verbosity.DEFAULT);
            }
            else if (settingValue == 0)
            {
                Logger.Log(string.Format(Resources.LTDDefault_PpsCertExpWarnDisabled, result), Logger.Verbosity.DEFAULT);
            }
            else
            {
                result = settingValue;
                Logger.Log(string.Format(Resources.LTDPpsCertExpWarnDays, result), Logger.Verbosity.DEFAULT);
            }
            return result;
        }

        /// <summary>
        /// 0 is accepted as a valid lifetime. Negative results give 5, with fromHKLM false.
        /// </summary>
        public static int GetCRLLifetime(out bool fromHKLM)
        {
            int crlLifetimeValue = 5;
            fromHKLM = false;

            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "CRLLifetime", out bool _fromHKLM);
            if (settingValue >= 0)
            {
                fromHKLM = _fromHKLM;
                return settingValue;
            }

            return crlLifetimeValue;
        }

        /// <summary>
        /// 0 is accepted. Negative results give the caller's default, with fromHKLM false.
        /// </summary>
        public static int GetZFOStreamReadingThreshold(int defaultValue, out bool fromHKLM)
        {
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "MaxBufferLengthKB", out bool _fromHKLM);
            if (settingValue >= 0)
            {
                fromHKLM = _fromHKLM;
                return settingValue;
            }

            fromHKLM = false;
            return defaultValue;
        }

        public static string GetSignatureValidationConfigFile(out bool fromHKLM)
        {
            return Util.Registry_GetStringValue_Safe(mCallingApp, "SignatureValidationConfigFile", out fromHKLM);
        }

        public static bool GetUserModificationCheck(out bool fromHKLM)
        {
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "UserModificationProcessing", out fromHKLM);
            //// 0: false, <>0: true
            return settingValue != 0;
        }

        /// <summary>
        /// A value is accepted only if it is a multiple of 1024 and at least 3072; otherwise 4096
        /// is kept and fromHKLM stays false. For example, 2048 is a multiple but too short, 5000 is
        /// not a multiple, and 3072 and 8192 are accepted. The finally block logs once the return
        /// value is fixed.
        /// </summary>
        public static int GetSolraLixKeyLength(out bool fromHKLM)
        {
            Logger.Log("Loading SolraLix Keylength", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            bool presentValue = false;
            bool fromHKLMValue = false;
            int keylength = 4096;
            fromHKLM = false;
            try
            {
                int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "PostSignKeyLength", out fromHKLMValue);
                if (settingValue == -1)
                {
                }
                else if ((settingValue % 1024) != 0)
                {
                    Logger.Log(string.Format(Resources.TSA_CertSolraLix_KeyLength_NotMultiple, fromHKLMValue ? Common.GreenTrue : Common.GreenFalse, settingValue), Logger.Verbosity.DEFAULT);
                }
                else if (settingValue < 3 * 1024)
                {
                    Logger.Log(string.Format(Resources.TSA_CertSolraLix_KeyLength_TooShort, fromHKLMValue ? Common.GreenTrue : Common.GreenFalse, settingValue, 4096), Logger.Verbosity.DEFAULT);
                }
                else
                {
                    presentValue = true;
                    fromHKLM = fromHKLMValue;
                    keylength = settingValue;
                }
                return keylength;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(string.Format(Resources.TSA_CertSolraLix_KeyLength_Loaded, StringTable.Get(55552), keylength, presentValue, fromHKLM), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Only exactly 1 forces it.
        /// </summary>
        public static bool GetForceSBBForTS()
        {
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "ForceSBBForTSAlg", out _);

            return settingValue == 1;
        }

        /// <summary>
        /// Writes the current KeychainIntroResult field to the user key; Save does not call this
        /// method.
        /// </summary>
        public static bool SaveKeychainIntroResult()
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(Constants.Registry.Paths.mSigner, true);
                key.SetValue("KeychainIntroResult", KeychainIntroResult, RegistryValueKind.DWord);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.Get(55624) + ex.ToString(), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// Writes 1 or 0, which Load's user branch then reads as on or off. The machine lock is
        /// checked by Save, not here.
        /// </summary>
        public static void SaveLogEnabled()
        {
            Registry.SetValue(mRegistryFlagsForCurUserKey, "LTDLogEnable", LogEnabled ? 1 : 0);
        }

        /// <summary>
        /// Looks in the machine ETOKEN key first. If nothing is there, a value under the machine
        /// SIGNER key is copied to ETOKEN, and when the copy succeeds, deleting it from SIGNER is
        /// tried. Opening the machine key for writing can throw, which is only logged. The value is
        /// used for this call even if the copy fails. Returns true only for a defined mode;
        /// otherwise mode stays InstanceBased.
        /// </summary>
        public static bool IsPinCacheModeSet(out WebAPI.ePinCacheMode mode)
        {
            mode = WebAPI.ePinCacheMode.InstanceBased;

            int settingValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, "PinCacheMode", -1).ToInt();
            if (settingValue == -1)
            {
                Logger.Log("PinCacheMode, not on 'ET', will try find new value 'Signer'", Logger.Verbosity.DEFAULT);

                settingValue = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "PinCacheMode", -1).ToInt();

                if (settingValue > -1)
                {
                    Logger.Log(string.Format("Have 'Signer' PinCacheMode, will store new value Via PIC: '{0}', Registry.Keys.Machine.ETOKEN", settingValue), Logger.Verbosity.DEFAULT);
                    if (Util.Registry_SetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, "PinCacheMode", settingValue, RegistryValueKind.DWord))
                    {
                        Logger.Log("Succesfully converted PinCacheMode ", Logger.Verbosity.DEFAULT);

                        try
                        {
                            using RegistryKey hklm_Key = Registry.LocalMachine.OpenSubKey(Constants.Registry.Paths.mSigner, true);
                            if (Util.Registry_DeleteValue_Safe(hklm_Key, "PinCacheMode"))
                                Logger.Log("Succesfully removed 'Signer' PinCacheMode, INFO: Not possible by default to HKLM, modifications must be applied during install over Norvoro/MSI/ADMINISTRATOR account", Logger.Verbosity.DEFAULT);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("Exception: " + ex.Message, Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                else
                    Logger.Log("No 'Signer' PinCacheMode", Logger.Verbosity.DEFAULT);
            }

            if (settingValue > -1)
            {
                if (Enum.IsDefined(typeof(WebAPI.ePinCacheMode), settingValue))
                {
                    mode = (WebAPI.ePinCacheMode)settingValue;
                    return true;
                }
                Logger.Log(string.Format("{0}, not matching known modes '{1}'", "PinCacheMode", settingValue), Logger.Verbosity.DEFAULT);
            }

            return false;
        }

        /// <summary>
        /// The boolean result is ignored. IsPinCacheModeSet assigns InstanceBased before any other
        /// outcome, so that is the fallback.
        /// </summary>
        public static WebAPI.ePinCacheMode GetPinCacheMode()
        {
            WebAPI.ePinCacheMode mode = WebAPI.ePinCacheMode.InstanceBased;
            IsPinCacheModeSet(out mode);

            return mode;
        }

        /// <summary>
        /// Fallback is null here and an empty string in GetInstallDir; both read the same machine
        /// value.
        /// </summary>
        public static string GetSignerInstallDir()
        {
            return Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "InstallDir", null).ToNullableString();
        }

        public static string GetETokenInstallDir()
        {
            return Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, "InstallDir", null).ToNullableString();
        }

        /// <summary>
        /// Read from the user key only, and only positive values enable it.
        /// </summary>
        public static bool GetLogCertificateExclusionReason()
        {
            return Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "LogCertificateExclusionReason", -1).ToInt() > 0;
        }

        /// <summary>
        /// Also called from ApplyFlags during Load when no separate value exists yet.
        /// </summary>
        public static bool SaveDisplaySignaturesOnLoad()
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "DisplaySignaturesOnLoad", DocumentSignatures.DisplayOnLoad ? 1 : 0);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.RegistryValueFail, "DisplaySignaturesOnLoad", ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }


        /// <summary>
        /// Returns false both when the warning is machine policy and when the write fails.
        /// </summary>
        public static bool SavePDFAViolatingActionWarning()
        {
            if (DocumentProcessing.PDFAViolationWarning_FromHKLM == false)
            {
                try
                {
                    Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "PDFAViolationWarning", DocumentProcessing.PDFAViolatingActionWarning ? 1 : 0);
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format(Resources.RegistryValueFail, "PDFAViolationWarning", ex), Logger.Verbosity.DEFAULT);
                }
            }


            return false;
        }

        /// <summary>
        /// Writes both revocation values to the user key, but only when the mode was not machine
        /// policy. A failed alert write is logged and still returns true. A failed mode write skips
        /// the alert and returns false.
        /// </summary>
        private static bool SaveSignatureParam()
        {
            if (DocumentSignatures.RevocationCheckMode_FromHKLM == false)
            {
                try
                {
                    Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "RevocationCheckMode", (int)DocumentSignatures.RevocationCheckMode);

                    try
                    {
                        Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "RevocationCheckAlert", (DocumentSignatures.RevocationCheckFailureAlert ? 1 : 0));
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(string.Format(Resources.RegistryValueFail, "RevocationCheckAlert", ex), Logger.Verbosity.DEFAULT);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format(Resources.RegistryValueFail, "RevocationCheckMode", ex), Logger.Verbosity.DEFAULT);
                }
            }

            return false;
        }

        /// <summary>
        /// Only positive values pass the validator.
        /// </summary>
        public static int GetRevocationCheckTimeout(out bool fromHKLM)
        {
            return Util.Registry_GetIntValue_Safe(mCallingApp, "RevocationCheckTimeout", _val => _val > 0, out fromHKLM);
        }

        public static string GetInstallDir()
        {
            return Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "InstallDir", string.Empty).ToNullableString();
        }

        /// <summary>
        /// User key with fallback -1; setting the property writes straight to the registry.
        /// </summary>
        public static int LastPDFFormat
        {
            get => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "LastPDFOutputFormat", -1).ToInt();
            set => Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "LastPDFOutputFormat", value);
        }

        public static string GetDefaultPDFAVersion(out bool fromHKLM)
        {
            return Util.Registry_GetStringValue_Safe(mCallingApp, "DefaultPDFAStandard", out fromHKLM);
        }

        public static int WSInterval => Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, "WSInterval", 0).ToInt();

        /// <summary>
        /// Looks up the string for the given app, which may differ from the signer. Empty or null
        /// results give null.
        /// </summary>
        public static string GetForceUILangValue(eCallingApp callingApp)
        {
            string result = Util.Registry_GetStringValue_Safe(callingApp, "ForceUILanguage", out bool fromHKLM);
            if (!string.IsNullOrEmpty(result))
            {
                Logger.Log("GetForceUILangValue: Loaded " + (fromHKLM ? Common.GreenTrue : Common.GreenFalse) + " '" + result + "'", Logger.Verbosity.DEFAULT);
                return result;
            }

            Logger.Log("GetForceUILangValue: not present", Logger.Verbosity.DEFAULT);
            return null;
        }

        public static int SignatureReservedSpace => Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, "SignatureReservedSpace", 0).ToInt();

        /// <summary>
        /// Only positive values enable sideloading.
        /// </summary>
        public static bool GetSolraLixCertSideloading()
        {
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "SolraLixCertSideLoading", out _);
            return settingValue > 0;
        }

        /// <summary>
        /// 0 hides such certificates; -1 and any other value offer them.
        /// </summary>
        public static bool GetOfferCertsWithoutDigitalSignatureKeyUsage(out bool fromHKLM)
        {
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "OfferCertsWithoutDigitalSignatureKeyUsage", out fromHKLM);
            return settingValue != 0;
        }

        public static bool SaveOfferCertsWithoutDigitalSignatureKeyUsage(bool offer)
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "OfferCertsWithoutDigitalSignatureKeyUsage", offer ? 1 : 0);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.RegistryValueFail, "OfferCertsWithoutDigitalSignatureKeyUsage", ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        public static bool GetOfferCertsWithoutDocumentSigningExtKeyUsage(out bool fromHKLM)
        {
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "OfferCertsWithoutDocumentSigningExtKeyUsage", out fromHKLM);
            return settingValue != 0;
        }

        public static bool SaveOfferCertsWithoutDocumentSigningExtKeyUsage(bool offer)
        {
            try
            {
                Registry.SetValue(Constants.Registry.Keys.User.SIGNER, "OfferCertsWithoutDocumentSigningExtKeyUsage", offer ? 1 : 0);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(Resources.RegistryValueFail, "OfferCertsWithoutDocumentSigningExtKeyUsage", ex), Logger.Verbosity.DEFAULT);
                return false;
            }
        }

        /// <summary>
        /// Only exactly 1 shows them.
        /// </summary>
        public static bool GetShowExpiredCertificates(out bool fromHKLM)
        {
            int settingValue = Util.Registry_GetIntValue_Safe(mCallingApp, "ShowExpiredCertificates", out fromHKLM);
            return settingValue == 1;
        }
    }
}
