using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Threading;
using QuameLor.Core.Properties;
using SignerHelpers;
using Dalvavia.Tracer;
using Dalvavia.Util.NETC40.Registry;
using Dalvavia.Util.NETC40.Add;

namespace QuameLor.Core
{
    /// <summary>
    /// Holds the tool's registry settings. For most values a machine (HKLM) value wins over the
    /// user's (HKCU) value and sets a matching _FromHKLM or *Enabled flag, so the interface can
    /// show that choice as locked.
    /// </summary>
    public class RegistrySettings
    {

        #region Enums

        /// <summary>
        /// Optionní firemní features
        /// </summary>
        public class CCompanyFeatures
        {
            /// <summary>
            /// Struktura registru sum
            /// 1   .. povolen datový box
            /// 2   .. povoleny formuláře SOFA
            /// </summary>
            private enum REG_VALUES_COMPANY_FEATURES
            {
                /// <summary>
                /// DataMailbox aktivován (0x01)
                /// </summary>
                DATAMAILBOX = 1,

                /// <summary>
                /// SOFA portal aktivován (0x02)
                /// </summary>
                SOFA = 2,
            }

            //********************************************************************************
            // properties
            //********************************************************************************

            /// <summary>
            /// Jsou aktivní datové schránky?
            /// </summary>
            public bool DataMailbox { get; private set; }

            /// <summary>
            /// Jsou aktivní elektronické formuláře (SOFA)?
            /// </summary>
            [Obsolete]
            public bool SOFA { get; private set; }

            //********************************************************************************
            // constructors
            //********************************************************************************

            public CCompanyFeatures(int features = 0)
            {
                Set(features: features);
            }

            //********************************************************************************
            // methods
            //********************************************************************************

            /// <summary>
            /// Nastaví firemní features
            /// </summary>
            /// <param name="features"></param>
            public void Set(int features = 0)
            {
                // Zero clears every feature. A negative value, or one above the enum sum, is
                // ignored and the previous flags stay as they were.
                if (features == 0)
                {
                    DataMailbox = SOFA = false;
                    return;
                }

                if (features > 0)
                {
                    // The limit is the sum of the enum values, so any mix of the defined bits
                    // passes. For example, 3 turns on both DataMailbox and SOFA, and 4 is ignored.
                    if (features <= Util.ComputeEnumSum(typeof(REG_VALUES_COMPANY_FEATURES)))
                    {
                        DataMailbox = ((features & (int)REG_VALUES_COMPANY_FEATURES.DATAMAILBOX) != 0) ? true : false;
                        SOFA = ((features & (int)REG_VALUES_COMPANY_FEATURES.SOFA) != 0) ? true : false;

                        // Kompletní log, pokud je uživatel firemní
                        if (Common.UserData != null && Common.UserData.Type == CurrentUserData.LoginType.LoginCompany)
                            Logger.Log(string.Format("COMPANY FEATURES - Value = {0}, DataMailbox = {1}, SOFA = {2}", features, Util.GetOnOffString(DataMailbox), Util.GetOnOffString(SOFA)), Logger.Verbosity.DEFAULT);

                    }
                }
            }
        }


        /// <summary>
        /// Bit flags read from one summed registry value, so each member must stay a distinct power
        /// of two.
        /// </summary>
        private enum REG_VALUES_ETOKEN
        {
            PKCS11 = 1,
            [Obsolete]
            Unused2 = 2,
            CSP = 4,
            CAPI = 8,
            CrPIN = 16,
            [Obsolete]
            Unused32 = 32,
            CrPKCS12 = 64,
            CrCSR = 128,
            INIFILE = 256,
            CrStore = 512,
            CAdES = 1024,
            TASpark = 2048,
            KeepPCSC = 4096
        }


        public enum eLegacySignatureMode
        {
            None = 0,
            RedSeal_TwoParts = 1,
            BlueSeal_Pen_Digits_TwoParts = 2,
            RedSeal_ThreeParts = 3,
            BlueSeal_Pen_Digits = 4
        }

        /// <summary>
        /// Chování okna bez parenta (TopMost)
        /// </summary>
        [Flags]
        public enum eNoParentTopMostMode
        {
            /// <summary>
            /// The values are used one at a time, not combined. The registry read accepts only 0, 1
            /// or 2, so a stored 3 is ignored.
            /// </summary>
            Disabled = 0,
            Enabled = 1,
            UntilShown = 2
        }
        #endregion


        //*****************************************************************************************************
        // fields / properties
        //*****************************************************************************************************
        #region fields / properties

        /// <summary>
        /// Datový container s debug/test informacemi
        /// </summary>
        public DebugValues Debug;

        /// <summary>
        /// Volba zobrazení úvodní obrazovky při spuštění - viditelnost dialogu
        /// </summary>
        public bool StartScreenEnabled = true;

        /// <summary>
        /// Set when the start screen value comes from the machine hive and the user cannot change
        /// it.
        /// </summary>
        public bool StartScreenEnabled_FromHKLM;

        /// <summary>
        /// Volba zobrazení úvodní obrazovky při spuštění - aktivita checkboxu
        /// </summary>
        public bool StartScreenCheckboxEnabled = true;

        /// <summary>
        /// Kontrolovat verzi online?
        /// </summary>
        public bool UpdateCheck = true;

        public bool UpdateCheck_FromHKLM;

        /// <summary>
        /// Je dovoleno uživateli měnit registr UpdateCheck?
        /// </summary>
        public bool UpdateCheckCheckboxEnabled = true;

        /// <summary>
        /// Provádět kontrolu expirujících certifikátů?
        /// </summary>
        public bool CheckExpiringPSCerts = true;

        /// <summary>
        /// Je dovoleno uživateli měnit registr CheckExpiringPSCerts?
        /// </summary>
        public bool CheckExpiringPSCertsEnabled = true;

        /// <summary>
        /// Zobrazovat podpisy při načtení?
        /// </summary>
        public bool DisplaySignaturesOnLoad = true;

        /// <summary>
        /// Timeout pro webservice v milisekundách
        /// </summary>
        public int WSTimeOutMs = (7 * 60 + 0) * 1000;

        public bool SuppressForbiddenActionsDialog;
        public bool OutputPDF17;
        public bool LogSignaturesHistory;
        public bool SuppressPDFClosingMsg;

        /// <summary>
        /// Je zapnuto logování?
        /// </summary>
        public bool LogEnabled;

        public bool PreventSettingDefaultSaveDirToSrcDir;

        /// <summary>
        /// Je povolena editace (hodnota není pevně nastavena v HKLM)?
        /// </summary>
        public bool LogCheckboxEnabled = true;

        /// <summary>
        /// Přidávat časová razítka?
        /// </summary>
        public bool AddTimeStamps = true;

        /// <summary>
        /// Je možno uživatelem měnit nastavení registru AddTimeStamps?
        /// </summary>
        public bool AddTimeStampsEnabled = true;

        public bool AddTimeStamps_FromHKLM;

        public bool SuppressLegacyOfficeConvertBeforeSignPrompt;

        public bool RememberPDFFormat;
        public bool AutoOCR;
        public bool RememberMainWindowSizePos;
        public bool BluetoothTokenEnabled;

        /// <summary>
        /// Povoleno používat PKCS#11 ovladač čipu
        /// </summary>
        public bool PKCS11
        {
            get;
            private set;
        } = true;

        /// <summary>
        /// PKCS11 registr PŘEPSALI jsme v HKLM, read-only (pro uživatele se může ale nastavit lokální HKCU)
        /// </summary>
        public bool PKCS11_FromHKLM { get; private set; }

        /// <summary>
        /// Zobrazovat certifikáty z HSM
        /// </summary>
        public bool ListHSMCertificates
        {
            get;
            private set;
        } = true;

        /// <summary>
        /// ListHSMCertificates registr PŘEPSALI jsme v HKLM, read-only (pro uživatele se může ale nastavit lokální HKCU)
        /// </summary>
        public bool ListHSMCertificates_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Nastavený druh kontroly odvolání certifikátu
        /// </summary>
        public eRevocationCheckMode RevocationCheckMode = eRevocationCheckMode.Direct;

        /// <summary>
        /// druh kontroly odvolání certifikátu
        /// </summary>
        public enum eRevocationCheckMode
        {
            // kontrola odvolání vypnuta
            Disabled = 0,

            // OCSP primo od CA
            Direct = 1,

            // OCSP od LansaTrou
            LansaTro = 3
        }

        public bool RevocationCheckMode_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Upozornit na selhání kontroly odvolání
        /// </summary>
        public bool RevocationCheckFailureAlert = true;

        /// <summary>
        /// došlo ke změně registru MainWindowTopMost v HKLM (tzn. je Read Only)
        /// </summary>
        public bool MainWindowTopMost_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Chování okna bez parenta
        /// </summary>
        eNoParentTopMostMode mMainWindowTopMost = eNoParentTopMostMode.UntilShown;

        /// <summary>
        /// Hodnota registru MainWindowTopMost
        /// </summary>
        public eNoParentTopMostMode MainWindowTopMost
        {
            get { return mMainWindowTopMost; }

            private set { mMainWindowTopMost = value; }
        }
        
        /// <summary>
        /// Změna chování editace metadat PDF
        /// </summary>
        [Flags]
        public enum ePostRedactionXMPEditing
        {
            /// <summary>
            /// Ptají se, zda editovat
            /// </summary>
            Ask = 0,

            /// <summary>
            /// Jen informují, že XMP se nemění
            /// </summary>
            NoChange = 1,

            /// <summary>
            /// Zobrazit dialog
            /// </summary>
            ShowDialog = 2
        }

        /// <summary>
        /// Nastavení editace XMP po redakci
        /// </summary>
        public ePostRedactionXMPEditing XMPAfterRedaction = 0;

        public bool XMPAfterRedaction_FromHKLM
        {
            get;
            private set;
        }

        public bool SignPDFLogEnabled
        {
            get;
            private set;
        }

        public bool SignPDFLogEnabled_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Konvertovat na obrázkové PDF/A při ztrátovém preflightu
        /// </summary>
        public bool? ConvertToImagePDFAOnError = false;

        public bool ConvertTomImagePDFAOnError_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Kontrolovat podpisy PDF při načtení
        /// </summary>
        public bool CheckPDFSignaturesOnLoad = true;

        public bool CheckPDFSignaturesOnLoad_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Potvrzovat ukládání
        /// </summary>
        public bool ConfirmSaving = true;

        public bool ImmediateProfileSigning;

        public bool ImmediateProfileSigning_FromHKLM
        {
            get;
            private set;
        }

        public bool ConfirmSaving_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Potvrzovat podepisování PDF
        /// </summary>
        public bool ConfirmPDFSigning = true;

        /// <summary>
        /// ConfirmPDFSigning registr PŘEPSALI jsme v HKLM, read-only (pro uživatele se může ale nastavit lokální HKCU)
        /// </summary>
        public bool ConfirmPDFSigning_FromHKLM
        {
            get;
            private set;
        }

        /// <summary>
        /// Kontrola podpisových polí PDF
        /// </summary>
        public bool SignatureFieldsCheck
        {
            get;
            private set;
        }

        public bool PDFAViolatingActionWarning = true;

        public bool PDFAViolationWarning_FromHKLM;

        /// <summary>
        /// NativeHWCertCheck registr je nastaven v HKLM (read-only)
        /// </summary>
        public readonly bool NativeHWCertCheck_FromHKLM;

        public bool NativeHWCertCheck
        {
            get;
            private set;
        } = true;

        public bool WSUrlShortFormAllowed
        {
            get;
            private set;
        }

        public bool VisualCheckBoxEnabled
        {
            get;
            private set;
        } = true;

        public bool VisualCheckBoxChecked
        {
            get;
            private set;
        } = true;

        readonly bool mVAPreferBy = false;

        /// <summary>
        /// Vypnuté webové služby
        /// 1   .. LTD je vypnutá
        /// 2   .. QWS je vypnutá
        /// 3   .. Obě vypnuté
        /// </summary>
        public int DisabledWebServices;

        /// <summary>
        /// Je vypnuta LTD služba z registru
        /// </summary>
        public bool LTDDisabled
        {
            // Only 1 and 3 disable LTD. Any other value, including 0 or an unknown number, leaves
            // it enabled.
            get { return DisabledWebServices == 1 || DisabledWebServices == 3; }
        }

        /// <summary>
        /// Je vypnuta QWS služba z registru
        /// </summary>
        public bool QWSDisabled
        {
            // Only 2 and 3 disable QWS, so the two properties together decode the documented 1/2/3
            // scheme.
            get { return DisabledWebServices == 2 || DisabledWebServices == 3; }
        }

        /// <summary>
        /// Došlo ke změně registru DisabledWebServices v HKLM (tzn. je Read Only)
        /// </summary>
        public bool DisabledWebServices_FromHKLM;

        public CCompanyFeatures CompanyFeatures;

        #endregion

        /// <summary>
        /// The logging choice is read first so that later reads can already write to the log. The
        /// other registry values are loaded only when the caller is BAT; other callers keep the
        /// field defaults.
        /// </summary>
        public RegistrySettings()
        {
            Util.CheckInitialized();

            Debug = new DebugValues();

            // Přihlášení k logování je nutno mít už tady, aby se zprostředně zachytily ostatní eventuální vstupy do logu
            try
            {
                // The default 2 stands for "not set in HKLM". A machine value of 0 or 1 fixes
                // logging and locks the checkbox.
                var _value = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKLM(), Constants.Registry.KeyLogEnabled, 2);

                // je hodnota pevně nastavena v HKLM?
                if (_value == 0 || _value == 1)
                {
                    LogCheckboxEnabled = false;

                    LogEnabled = (_value == 1);
                }
                else
                {
                    // Není přepsáno v HKLM, je dovoleno provádět změnu v registru 
                    LogCheckboxEnabled = true;

                    // Je v HKCU hodnota?
                    int _value_hkcu = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKCU(), Constants.Registry.KeyLogEnabled, -1, bAppendCallerConstant: false);

                    // není v HKCU hodnota, rozhoduje výchozí hodnota z HKLM
                    if (_value_hkcu == -1)
                    {
                        // With no user value, a machine value of 4 turns logging on by default but
                        // leaves it editable. A missing machine value (2) or any other value
                        // leaves logging off.
                        LogEnabled = (_value == 4);
                    }
                    else
                    {
                        // Je v HKCU nastavena hodnota, nastav jí jako logování
                        LogEnabled = (_value_hkcu > 0);
                    }
                }
            }
            catch (Exception)
            {
            }

            // čtení hodnot pouze pro BAT
            if (Util.GetCallingApp() == eCallingApp.eBAT)
            {
                string type = (string) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                    Constants.Registry.KEY_SPECIAL_MODE, string.Empty);

                // The machine special mode wins. The user value is read only when the machine
                // value is missing or blank.
                if (string.IsNullOrWhiteSpace(type))
                    type = (string) Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                        Constants.Registry.KEY_SPECIAL_MODE, string.Empty);
                Common.SpecMode = Util.ResolveSpecialMode(type);
                Logger.Log(string.Format("SPECIAL MODE (browser/term) - is now '{0}'", Common.SpecMode),
                    Logger.Verbosity.DEFAULT);

                // čtení registru S61000442305-92
                object pkcs = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                    Constants.Registry.KEY_S61000442305_PKCS11, -1);

                // -1 is the "missing" default. Any real machine value, even 0, locks the setting
                // and skips the user hive.
                if ((int) pkcs != -1)
                {
                    PKCS11_FromHKLM = true;
                }
                else
                {
                    pkcs = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                        Constants.Registry.KEY_S61000442305_PKCS11, -1);
                }

                // 0 zákaz používat ovladač čipu, jinak povoleno
                PKCS11 = (int) pkcs != 0;

                object hsmlist = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                    Constants.Registry.KEY_S61000360140_HSM_LIST, -1);

                if ((int) hsmlist != -1)
                {
                    ListHSMCertificates_FromHKLM = true;
                }
                else
                {
                    hsmlist = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                        Constants.Registry.KEY_S61000360140_HSM_LIST, -1);
                }

                // Only 0 hides HSM certificates. Any other value, including missing, keeps the
                // default true.
                if ((int) hsmlist == 0)
                {
                    ListHSMCertificates = false;
                }

                // čtení registru H61000058302-17
                object revocation = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                    Constants.Registry.KEY_H61000058302_REVOCATION, -1);

                if ((int) revocation != -1)
                {
                    RevocationCheckMode_FromHKLM = true;
                }
                else
                {
                    revocation = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                        Constants.Registry.KEY_H61000058302_REVOCATION, -1);
                }

                // 0 vypíná kontrolu, jinak se berou jen definované hodnoty
                if ((int) revocation == 0)
                    RevocationCheckMode = eRevocationCheckMode.Disabled;
                else if (Enum.IsDefined(RevocationCheckMode.GetType(), revocation))
                    RevocationCheckMode = (eRevocationCheckMode) revocation;

                // čtení registru KEY_H61000058302_REVOCATION_FAILURE_ALERT
                int revocationok = -1;

                // The failure alert is read from the same hive that supplied the revocation mode.
                // A user alert value is therefore ignored once the mode is locked in HKLM.
                if (RevocationCheckMode_FromHKLM)
                {
                    revocationok = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                        Constants.Registry.KEY_H61000058302_REVOCATION_FAILURE_ALERT, -1);
                }
                else
                {
                    revocationok = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                        Constants.Registry.KEY_H61000058302_REVOCATION_FAILURE_ALERT, -1);
                }

                // Missing (-1) keeps the default alert on. Otherwise any positive value turns the
                // alert on, and 0 or a negative value turns it off.
                if (revocationok != -1)
                {
                    RevocationCheckFailureAlert = revocationok > 0;
                }

                // čtení registru KEY_C61000385501_MAINWINDOW_TOPMOST
                object mm = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                    Constants.Registry.KEY_C61000385501_MAINWINDOW_TOPMOST, -1);

                if ((int) mm != -1)
                {
                    MainWindowTopMost_FromHKLM = true;
                }
                else
                {
                    mm = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                        Constants.Registry.KEY_C61000385501_MAINWINDOW_TOPMOST, -1);
                }

                // Negative values, including the missing -1, keep the default UntilShown.
                if ((int) mm >= 0)
                {
                    if (Enum.IsDefined(typeof(eNoParentTopMostMode), (int) mm))
                    {
                        MainWindowTopMost = (eNoParentTopMostMode) mm;
                    }
                }

                // čtení NativeHWCertCheck                
                string rkey = Constants.Registry.Keys.Machine.ETOKEN;
                string ukey = Constants.Registry.Keys.User.ETOKEN;

                object of = Util.Registry_GetValue_Safe(rkey, Constants.Registry.KEY_E61000288308_NATIVE_HW_CERT_CHECK,
                    -1);

                // As with the other keys, any machine value locks this setting for the user.
                if ((int) of != -1)
                {
                    NativeHWCertCheck_FromHKLM = true; // uživatel toto nemůže přepsat
                }
                else
                {
                    of = Util.Registry_GetValue_Safe(ukey, Constants.Registry.KEY_E61000288308_NATIVE_HW_CERT_CHECK, -1);
                }

                // Only 0 turns the check off. A missing value (-1) counts as on.
                NativeHWCertCheck = ((int) of == 0) ? false : true;
            }
        }

        /// <summary>
        /// This constructor reads nothing from the registry. Apart from Debug, all fields keep
        /// their declared defaults.
        /// </summary>
        public RegistrySettings(int value, int companyFeatures)
        {
            Util.CheckInitialized();

            Debug = new DebugValues();
        }

        public bool DisplaySignaturesOnLoad_FromHKLM { get; private set; }

        public void LoadUpdateCheck()
        {
            // pokusit se načíst nastavení z HKLM

            object o = Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                Constants.Registry.KeyCheckOnline, 2);

            // Here the sentinel for "not set in HKLM" is 2, not -1. Only 0 or 1 lock the setting.
            if (((int) o == 0) || ((int) o == 1))
            {
                // máme definován boolean v HKLM, NEnačítáme HKCU
                UpdateCheck = ((int) o == 0) ? false : true;

                UpdateCheck_FromHKLM = true;
                UpdateCheckCheckboxEnabled = false;
            }
            else
            {
                // nemáme definován boolean, načítáme HKCU
                o = Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                    Constants.Registry.KeyCheckOnline, -1);
                // A missing user value (-1) counts as enabled, so update checks are on unless
                // someone explicitly stores 0.
                UpdateCheck = ((int) o == 0) ? false : true;
            }

            // The log line reads Common.RegSettings, not this instance, so it reports whatever
            // that shared object holds.
            Logger.Log("Controlling new version online (check for lastest version on start): " +
                       ((Common.RegSettings.UpdateCheck) ? "true" : "false")
                       + " " + ((Common.RegSettings.UpdateCheck_FromHKLM) ? "(HKLM)" : string.Empty), Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// Ukládá nastavení do registru HKCU.
        /// </summary>
        public bool Save(Form msgBoxParent)
        {
            try
            {
                string hkcu = Util.GetCallerHKCU();

                // Only values not locked by HKLM are written, and always to the caller's HKCU key
                // as 1 or 0.
                if (LogCheckboxEnabled)
                {
                    Registry.SetValue(hkcu, Constants.Registry.KeyLogEnabled, (LogEnabled ? 1 : 0));
                }

                if (UpdateCheckCheckboxEnabled)
                {
                    Registry.SetValue(hkcu, Constants.Registry.KeyCheckOnline, (UpdateCheck ? 1 : 0));
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("Caught in RegSettings.Save:\n" + ex.ToString(), Logger.Verbosity.DEFAULT);

                // With a null parent the failure is only logged and no dialog is shown. The method
                // still returns false.
                if (msgBoxParent != null)
                {
                    DialogResult result = Util.ShowMessage(msgBoxParent, Resources.Error_Registry_Save, Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return false;
            }
        }

        public bool IsDebugPre()
        {
            // Debug can be null, for example if it is cleared after construction, so a missing
            // container counts as "not this environment".
            if (Debug != null)
            {
                return Debug.UserEnv_IsPRE();
            }

            return false;
        }

        public bool IsDebugDev()
        {
            if (Debug != null)
            {
                return Debug.UserEnv_IsDEV();
            }

            return false;
        }

        public bool IsDebugTest()
        {
            if (Debug != null)
            {
                return Debug.UserEnv_IsTEST();
            }

            return false;
        }

        /// <summary>
        /// Získá signature mode (version legacy) z registry machine
        /// </summary>
        /// <returns></returns>
        public static eLegacySignatureMode GetLegacySignatureMode()
        {
            try
            {
                int mode = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                    Constants.Registry.KeyLegacyPdfMode, -1);

                // Only defined modes are returned. A missing value (-1) or an unknown number falls
                // through to None, and so does a read failure.
                if (Enum.IsDefined(typeof(eLegacySignatureMode), mode))
                    return (eLegacySignatureMode) mode;
            }
            catch (Exception ex)
            {
                Logger.Log("Exception while reading SIGNATURE_MODE reg.: " + ex.ToString(), Logger.Verbosity.DEFAULT);
            }

            return eLegacySignatureMode.None;
        }

        /// <summary>
        /// Vrati textovou cestu k souboru s logem z registru (jsou povoleny zastupne symboly ve stringu)
        /// </summary>
        /// <returns></returns>
        public string ReadCustomLogFile()
        {
            // machine
            string path = (string) Util.Registry_GetValue_Safe(Util.GetCallerHKLM(), Constants.Registry.KeyCustomLogFile,
                string.Empty);

            // user
            if (string.IsNullOrWhiteSpace(path))
                path = (string) Util.Registry_GetValue_Safe(Util.GetCallerHKCU(), Constants.Registry.KeyCustomLogFile,
                    string.Empty);

            // Blank values from both hives give null rather than an empty string, so callers test
            // only for null.
            if (!string.IsNullOrWhiteSpace(path))
                return path;

            return null;
        }

        /// <summary>
        /// Vrací registr pro přeskočení ověření původu certifikátu
        /// </summary>
        /// <param name="fromHKLM"></param>
        /// <returns></returns>
        public static bool GetSkipCertOriginCheck(out bool fromHKLM)
        {
            int value = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                Constants.Registry.KeySkipCertOriginCheck, -1);

            // Any machine value locks the choice, but only exactly 1 enables skipping. A stored 2
            // counts as off.
            if (value != -1)
                fromHKLM = true;
            else
            {
                fromHKLM = false;

                value = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                    Constants.Registry.KeySkipCertOriginCheck, -1);
            }

            // Pokud je zapnuto, je to "1"
            return value == 1;
        }

        /// <summary>
        /// Je v registru nastaven způsob cachování PINu při dotazech přes Web API?
        /// </summary>
        /// <param name="mode">Výstupní</param>
        /// <returns>true, pokud je v registru nastavena platná hodnota</returns>
        public bool IsPINCacheModeSet(out CustomUrlScheme.WebAPI.ePinCacheMode mode)
        {
            // The output mode is always assigned. It keeps InstanceBased whenever the method
            // returns false.
            mode = CustomUrlScheme.WebAPI.ePinCacheMode.InstanceBased;

            // Only the machine hive is read. A user value has no effect on the PIN cache mode.
            int value = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                Constants.Registry.KEY_PIN_CACHE_MODE,
                -1);

            // Missing (-1) returns false quietly. A present but undefined value is logged before
            // false is returned.
            if (value > -1)
            {
                // Zkusit matchnout mode
                if (Enum.IsDefined(typeof(CustomUrlScheme.WebAPI.ePinCacheMode), value))
                {
                    mode = (CustomUrlScheme.WebAPI.ePinCacheMode) value;
                    return true;
                }
                else
                {
                    Logger.Log(string.Format("Registry {0} has a wrong value {1}; defaulting to " +
                                             "zero (Instance-time based token annonym session)",
                        Constants.Registry.KEY_PIN_CACHE_MODE, value), Logger.Verbosity.DEFAULT);
                }
            }

            return false;
        }

        /// <summary>
        /// Vrací registr pro vynucení SBB pro časová razítka
        /// </summary>
        /// <returns></returns>
        public static bool GetForceSBBForTS()
        {
            // The machine value, if present, wins even when it is 0. The user hive is read only
            // when the machine value is missing.
            int value = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                Constants.Registry.KEY_USE_NEW_TSP, -1);

            // hledáme hodnotu v HKCU
            if (value == -1)
            {
                value = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                    Constants.Registry.KEY_USE_NEW_TSP, -1);
            }

            // Pokud je zapnuto, je to "1"
            return value == 1;
        }

        /// <summary>
        /// Adresář instalace Signer.exe z registry
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetSignerInstallDir(string defaultValue = null)
        {
            // adresar, ve kterem se nachazi Signer.exe
            return (string) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                Constants.Registry.KeyInstallDir, defaultValue);
        }

        /// <summary>
        /// Adresář instalace eToken, pokud je přítomen
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetETokenInstallDir(string defaultValue = null)
        {
            return (string) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN,
                Constants.Registry.KeyInstallDir, defaultValue);
        }

        /// <summary>
        /// Vrací hodnotu registru pro logování, proč se vyřadil certifikát ze signer listu
        /// </summary>
        /// <returns></returns>
        public static bool GetLogCertificateExclusionReason()
        {
            // Only the user hive is read. Any positive value turns exclusion logging on.
            int _value = (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER,
                Constants.Registry.KEY_LOG_CERTIFICATE_EXCLUSION_REASON, -1);

            return _value > 0;
        }

        /// <summary>
        /// Vrací konfigurační hodnotu pro natvrdo nastavitelný jazyk z registru
        /// </summary>
        /// <returns></returns>
        public static string GetForceUILangValue(eCallingApp callingApp)
        {
            string s = null;

            // For eToken the eToken keys are used, otherwise the Signer keys. The machine value
            // takes priority over the user value.
            s = (string) Util.Registry_GetValue_Safe(
                callingApp == eCallingApp.eToken
                    ? Constants.Registry.Keys.Machine.ETOKEN
                    : Constants.Registry.Keys.Machine.SIGNER,
                Constants.Registry.KEY_FORCE_UILANG_CODE, null);

            // An empty string counts as unset, so the user hive is still read.
            if (!string.IsNullOrEmpty(s))
            {
                Logger.Log("UI language force: found machine registry '" + s + "'",
                    Logger.Verbosity.DEFAULT);
                return s;
            }

            s = (string) Util.Registry_GetValue_Safe(
                callingApp == eCallingApp.eToken
                    ? Constants.Registry.Keys.User.ETOKEN
                    : Constants.Registry.Keys.User.SIGNER,
                Constants.Registry.KEY_FORCE_UILANG_CODE, null);

            if (!string.IsNullOrEmpty(s))
            {
                Logger.Log("UI language force: found user registry '" + s + "'",
                    Logger.Verbosity.DEFAULT);
                return s;
            }

            Logger.Log("UI language force: no force language value found in registries.",
                Logger.Verbosity.DEFAULT);
            return null;
        }

        public static int GetSignatureReservedSpace()
        {
            // 0 is returned when the value is missing. The number is passed on as stored, with no
            // range check.
            int reservedSpace =
                (int) Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER,
                    Constants.Registry.KEY_SIGNATURE_RESERVED_SPACE, 0);
            return reservedSpace;
        }
    }
}
