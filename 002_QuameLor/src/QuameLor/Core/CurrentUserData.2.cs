/*
 * Holds the signed-in user's identity, credentials and the feature and subscription flags that
 * login code sets on it. The registry constructor reads a machine-wide entry first and falls back
 * to the current user's entry. The other constructors take credentials directly, and all
 * constructors derive the login type from the URL and the sofa flag. AssociateWithAppLogin can
 * later rebind the object to an AppLogin, replacing type, credentials and URL. Forget resets
 * credentials and every subscription, Lansatro, remote-signing and HSM flag, and can also delete
 * the stored credentials from the current user's registry key.
 */
using QuameLor.Core.Common;
using QuameLor.Core.FormFlow;
using QuameLor.Core.Login;
using QuameLor.Core.Login.SecuStamp;
using QuameLor.Core.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace QuameLor.Core {
    public class CurrentUserData {
        public enum LoginType { Login602ID = 1, LoginCompany = 2, LoginSofa = 3, LoginFree = 4, LoginOAuth = 5}
        public enum SignerSubcriptionPurchaseMode { INITIAL, EXTENDING }
        public string URL;
        public string UserName;
        public EncryptedString Password;
        public delegate Task<string> AccessTokenRequiredDelegate();
        public event AccessTokenRequiredDelegate OnAccessTokenRequired;
        public bool Remember;
        public bool LoadedFromHKLM { get; private set; }
        public bool IsSofaLogin;
        public string SigImagePath;

        public FFAuth FFAuth;
        public LoginType Type = LoginType.Login602ID;
        public string FirstName = "";
        public string LastName = "";
        /// <summary>
        /// This class never writes either count, so both stay at -999999 unless code outside the
        /// class assigns them.
        /// </summary>
        public int TSCount = -999999;
        public int STCount = -999999;
        public DateTime TrialValidTo = DateTime.MinValue;

        /// <summary>
        /// Until SetSignerSubscriptionMode or Forget writes it, this holds the enum's default
        /// value, which GetSignerSubscriptionPurchaseMode maps through its default branch if it is
        /// not listed there.
        /// </summary>
        private Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode mSignerSubscriptionMode;
        /// <summary>
        /// IsSignerSubscriptionPaymentRequired and IsSignerPurchaseAvailable both return false
        /// while this is false. Only SetSignerSubscriptionMode sets it, and only for non-company
        /// logins. Forget clears it.
        /// </summary>
        private bool mSignerSubscriptionModeSet = false;
        /// <summary>
        /// Forget resets this to -99999, and SetSubscriptionDays treats any negative value as no
        /// Lansatro.
        /// </summary>
        private int mSignerDays = -99999;
        private bool mLansatroAvailable = false;
        private bool mRemoteSigningAvailable = false;
        private bool mHSMCertManagementAvailable = false;


        /// <summary>
        /// Stored verbatim by SetSignerSubscriptionTrialDays and reset to -99999 by Forget. Nothing
        /// here interprets the value.
        /// </summary>
        private int mSignerTrialDays = -99999;

        /// <summary>
        /// Written only by SetRemoteSigningAvailable, which stores the URL even when availability
        /// is false, and cleared by Forget.
        /// </summary>
        public string RemoteSigningURL { get; private set; }
        public enum AccountStatus { NA, Trial, ExpiredTrial, Full}

        /// <summary>
        /// Starts as NA, the enum's first member. HasExpired reads it, and nothing in this class
        /// assigns it.
        /// </summary>
        public AccountStatus AccStatus;

        /// <summary>
        /// Null until Roles is assigned. Forget empties the list through Roles?.Clear(), which also
        /// empties the caller's list because the setter keeps the same reference.
        /// </summary>
        private List<string> mRoles;
        public List<string> Roles { 
            get
            {
                return mRoles;
            }
            // Assigning roles only ever switches Lansatro on. Roles without a matching prefix
            // leave the earlier availability unchanged, and whichever of this setter,
            // SetSubscriptionDays and Forget runs last decides it.
            set {
                mRoles = value;
                foreach (string role in mRoles) {
                    try
                    {
                        // The plan number is the text after the last '-'. A role ending in "-3"
                        // gives mQSPlan 3. If that text is not a number, TryParse sets mQSPlan to
                        // 0, which HasQSPlan counts as a plan. A '-' only at index 0 leaves
                        // mQSPlan unchanged.
                        if (role.StartsWith(Constants.QSZF_ADMIN))
                        {
                            Logger.Log(Constants.QSZF_FULL + role, Logger.Verbosity.DEFAULT);                            
                            SetLansatroAvailable(true);
                            int iSep = role.LastIndexOf('-');
                            if(iSep > 0) { bool ret = int.TryParse(role.Substring(iSep + 1), out mQSPlan); }
                            // The first admin role ends the scan, so roles after it are not
                            // examined. Subscription roles before it have already switched
                            // Lansatro on.
                            break;
                        }
                        else if(role.StartsWith(Constants.QSZF_SUBS)){

                            SetLansatroAvailable(true);
                        }
                    }
                    catch (Exception) { }
                }
            } 
        }

        /// <summary>
        /// Set only by AssociateWithAppLogin, including to null, and cleared by Forget.
        /// </summary>
        public AppLogin AssociatedAppLogin
        {
            get; private set;
        }

        /// <summary>
        /// This field is supposed to be obsolete but can be used as regular dumb field.
        /// </summary>
        [Obsolete]
        public string SofaToken;

        public bool LoginSkipped;
        /// <summary>
        /// -1 means no plan. HasQSPlan tests for values of zero or more.
        /// </summary>
        private int mQSPlan = -1;


        /// <summary>
        /// With LoadFromRegistry false, only defaults are set and the type stays Login602ID. With
        /// true, URL, user name and password come from the caller's HKLM key, or from its HKCU key
        /// if HKLM has neither URL nor user name. Registry failures are logged and leave the
        /// defaults in place.
        /// </summary>
        public CurrentUserData(bool LoadFromRegistry)
        {
            Util.CheckInitialized();
            Type = LoginType.Login602ID;

            URL = null;
            UserName = null;
            Password = null;
            Remember = false;
            SigImagePath = null;

            if (LoadFromRegistry)
            {
                Logger.Indent(1);
                Logger.Log(Strings.Log_Settings_LoadingFromRegistry, Logger.Verbosity.DEFAULT);

                // Both keys depend on the calling application, so each app reads its own stored
                // credentials.
                string HKLM_caller = Util.GetCallerHKLM();
                string HKCU_caller = Util.GetCallerHKCU();

                try
                {
                    /* first try in HKLM */
                    string URL = (string)Util.Registry_GetValue_Safe(HKLM_caller, Constants.Registry.Values.USER_URL, null);
                    // These locals shadow the fields of the same names, which is why the
                    // assignments below use this.
                    string UserName = (string)Util.Registry_GetValue_Safe(HKLM_caller, Constants.Registry.Values.USER_NAME, null);
                    string Password = (string)Util.Registry_GetValue_Safe(HKLM_caller, Constants.Registry.Values.USER_PASS, null);

                    // A stored password on its own does not count as an entry. A URL or user name
                    // must be present.
                    if (!string.IsNullOrEmpty(URL) || !string.IsNullOrEmpty(UserName))
                    {
                        LoadedFromHKLM = true;
                        Logger.Log(string.Format(Strings.Log_Settings_LoadingFromRegistry_HKLM_Found, URL, UserName), Logger.Verbosity.DEFAULT);
                        this.URL = URL;
                        this.UserName = UserName;

                        Logger.Log(Strings.Log_Settings_LoadingFromRegistry_PassDecrypt, Logger.Verbosity.DEFAULT);
                        // Decrypted with machine scope. If Unprotect reports that re-encryption is
                        // needed, the plain password is written back through ReEncryptInRegistry
                        // under the same key and scope.
                        this.Password = new EncryptedString(Util.Unprotect(Password, Constants.REG_ENT_LOGIN_PASS, out bool needsReEncrypt, DataProtectionScope.LocalMachine));
                        if(needsReEncrypt)
                            Util.ReEncryptInRegistry(HKLM_caller, Constants.Registry.Values.USER_PASS, this.Password.ToString(), Constants.REG_ENT_LOGIN_PASS, DataProtectionScope.LocalMachine);
                        // Credentials found in the registry are marked as remembered.
                        this.Remember = true;
                    }
                    else
                    {/* Enterprise account was not found, so fall back to current user */
                        Logger.Log(Strings.Log_Settings_LoadingFromRegistry_HKLM_None_Using_HKCU, Logger.Verbosity.DEFAULT);
                        string URL_HKCU = (string)Util.Registry_GetValue_Safe(HKCU_caller, Constants.Registry.Values.USER_URL, null);
                        string UserName_HKCU = (string)Util.Registry_GetValue_Safe(HKCU_caller, Constants.Registry.Values.USER_NAME, null);
                        string Password_HKCU = (string)Util.Registry_GetValue_Safe(HKCU_caller, Constants.Registry.Values.USER_PASS, null);
                        // Same rule as for HKLM: URL or user name must be present.
                        if (!string.IsNullOrEmpty(URL_HKCU) || !string.IsNullOrEmpty(UserName_HKCU) )
                        {
                            Logger.Log(string.Format(Strings.Log_Settings_LoadingFromRegistry_HKCU_Found, URL_HKCU, UserName_HKCU), Logger.Verbosity.DEFAULT);
                            this.URL = URL_HKCU;
                            this.UserName = UserName_HKCU;
                            this.Password = new EncryptedString(Util.Unprotect(Password_HKCU, Constants.REG_ENT_LOGIN_PASS, out bool needsReEncrypt, DataProtectionScope.CurrentUser));
                            if (needsReEncrypt)
                                /* update with CurrentUser encryption */
                                Util.ReEncryptInRegistry(HKCU_caller, Constants.Registry.Values.USER_PASS, this.Password.ToString(), Constants.REG_ENT_LOGIN_PASS, DataProtectionScope.CurrentUser);
                            this.Remember = true;
                        }
                        else
                        {
                            Logger.Log(Strings.Log_Settings_LoadingFromRegistry_HKCU_None, Logger.Verbosity.DEFAULT);
                        }
                    }

                    // Runs after either branch, including when nothing was found. IsSofaLogin is
                    // still false here, so the result is LoginCompany if a URL was read and
                    // Login602ID otherwise.
                    _ResolveLoginType();

                    // Unlike the other two constructors, this one loads the signature image path
                    // only when the caller is the signer app.
                    if (Util.GetCallingApp() == Util.CallingApp.SIGNER)
                        _LoadSigImagePathFromRegistry();

                    Logger.Log(Strings.Log_Settings_LoadingFromRegistry_Done, Logger.Verbosity.DEFAULT);
                }
                catch (Exception ex)
                {
                    // Fields assigned before the failure keep their values, so a partially loaded
                    // entry can remain.
                    Logger.Log(Strings.Log_Settings_LoadingFromRegistry_Exception + ex.ToString(), Logger.Verbosity.DEFAULT);
                }
                finally
                {
                    // Pairs with the Indent at the start of the registry branch, whether or not
                    // loading threw.
                    Logger.Unindent(1);
                }
            }
        }
        /// <summary>
        /// A non-empty url makes the login LoginCompany. Otherwise the type is Login602ID because
        /// IsSofaLogin is false. Unlike the registry constructor, Util.CheckInitialized is not
        /// called.
        /// </summary>
        public CurrentUserData(string username, string password, string url)
        {
            this.UserName = username;
            this.Password = new EncryptedString(password);
            this.URL = url;
            this.IsSofaLogin = false;
            this.Remember = true;

            _ResolveLoginType();
            _LoadSigImagePathFromRegistry();
        }
        /// <summary>
        /// URL is null, so sofaLogin alone decides the type: LoginSofa when true, Login602ID when
        /// false.
        /// </summary>
        public CurrentUserData(string username, string password, bool sofaLogin)
        {
            this.UserName = username;
            this.Password = new EncryptedString(password);
            this.URL = null;
            this.IsSofaLogin = sofaLogin;
            this.Remember = true;

            _ResolveLoginType();
            _LoadSigImagePathFromRegistry();
        }
        /// <summary>
        /// Both flags are constant true, so IsETokenAllowedForCurrentType depends only on Type for
        /// 602ID and sofa logins.
        /// </summary>
        public static bool IsETokenAvailableFor602ID => true;
        public static bool IsETokenAvailableForSofaLogin => true; 
        /// <summary>
        /// Nulling mRoles first makes the Roles?.Clear() in Forget a no-op, so a list handed to the
        /// Roles setter is not emptied. Forget(false) then resets state without touching the
        /// registry.
        /// </summary>
        ~CurrentUserData() {
            mRoles = null;
            Forget(false);
        }

        /// <summary>
        /// A null login only clears the association and leaves credentials, type and URL as they
        /// were. Otherwise the user name and password are copied from the login, and the first
        /// matching type test decides Type and URL.
        /// </summary>
        public void AssociateWithAppLogin(AppLogin login, string urlOverride = null)
        {
            AssociatedAppLogin = login;
            if (login == null) return;

            UserName = login.Username;
            Password = new EncryptedString(login.Password);

            if (login is AppLoginOAuth)
            {
                // OAuth logins take urlOverride as the URL, which is null when none is passed.
                Type = LoginType.LoginOAuth;
                this.URL = urlOverride;
                return;
            }
            else if (login is AppLoginCompany companyLogin)
            {
                Type = LoginType.LoginCompany;
                // URL priority is FFAuth's LansaTro URL, then urlOverride, then the URL stored
                // with the company login.
                if (!string.IsNullOrEmpty(FFAuth?.LansaTroUrl))
                {
                    this.URL = FFAuth.LansaTroUrl;
                }
                else if (!string.IsNullOrEmpty(urlOverride))
                {
                    this.URL = urlOverride;
                }
                else
                {
                    this.URL = companyLogin.URL;
                }
                return;
            }
            else if (login is AppLogin602) Type = LoginType.Login602ID;
            else if (login is AppLoginSofa) Type = LoginType.LoginSofa;
            else Type = LoginType.LoginFree;
            this.URL = urlOverride;
        }

        /// <summary>
        /// The URL outranks the sofa flag. A non-empty URL with IsSofaLogin true still gives
        /// LoginCompany.
        /// </summary>
        private void _ResolveLoginType()
        {
            if (!string.IsNullOrEmpty(URL))
                Type = LoginType.LoginCompany;
            else if (IsSofaLogin)
                Type = LoginType.LoginSofa;
            else
                Type = LoginType.Login602ID;
        }

        /// <summary>
        /// Reads the signature image path from the signer registry key. If the file lies under the
        /// temp folder, it is copied into the application data folder, the registry is pointed at
        /// the copy, and the temp file is deleted.
        /// </summary>
        private void _LoadSigImagePathFromRegistry()
        {
            this.SigImagePath = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.SIGIMAGEPATH, null);

            // moves signature images that were stored in the Temp folder to the application data folder
            if (SigImagePath != null && SigImagePath.StartsWith(Util.GetTempFolder(true)))
            {
                try
                {
                    Logger.Log(Strings.Log_Settings_LoadingFromRegistry_Stamp, Logger.Verbosity.DEFAULT);
                    string stampPath = Util.GetApplicationDataFolder();
                    // Without an application data folder the path stays in temp and is retried on
                    // the next load.
                    if (string.IsNullOrEmpty(stampPath))
                    {
                        Logger.Log(Strings.Log_Settings_LoadingFromRegistry_Stamp_Err, Logger.Verbosity.DEFAULT);
                        return;
                    }
                    string fileNameOnly = Util.ExtractFileName(SigImagePath, true, "");
                    // The file name is appended by plain concatenation, so the folder string has
                    // to end with a directory separator.
                    string newPath = stampPath + fileNameOnly;
                    // Overwrites a file of the same name already in the application data folder.
                    System.IO.File.Copy(SigImagePath, newPath, true);

                    // store it in registry
                    Registry.SetValue(Constants.Registry.Keys.User.SIGNER,
                      Constants.Registry.Values.SIGIMAGEPATH, newPath);

                    // delete file from TEMP
                    System.IO.File.Delete(SigImagePath);
                    // The field changes only after copy, registry update and delete all succeed.
                    // On an exception it keeps the temp path, even if the copy or registry write
                    // already happened.
                    SigImagePath = newPath;
                    Logger.Log(Strings.Log_Settings_LoadingFromRegistry_Stamp_Moven, Logger.Verbosity.DEFAULT);
                }
                catch (Exception e)
                {
                    Logger.Log(Strings.Log_Settings_LoadingFromRegistry_Stamp_Ex + e.Message, Logger.Verbosity.DEFAULT);
                }

            }

        }


        /// <summary>
        /// True only for 602ID logins that have both a user name and non-empty password text. Other
        /// login types return false even with credentials.
        /// </summary>
        public bool Has602ID()
        {
            if (Type == LoginType.Login602ID)
            {
                if (string.IsNullOrEmpty(UserName)) return false;
                if (string.IsNullOrEmpty(Password?.ToString())) return false;
                return true;
            }
            return false;
        }

        public bool HasExpired()
        {
            // An expired trial counts only for 602ID logins.
            return Type == LoginType.Login602ID && AccStatus == AccountStatus.ExpiredTrial;
        }

        /// <summary>
        /// Resets credentials, type, roles, plan, subscription state and feature flags. With
        /// RemoveFromRegistry true, it also deletes name, password and URL from the current user's
        /// software key. HKLM is untouched, so a machine-wide entry is read again by the next
        /// registry constructor.
        /// </summary>
        public void Forget(bool RemoveFromRegistry)
        {
            Logger.Log(Strings.Log_CurrentUserData_Forget, Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            Type = LoginType.Login602ID;
            URL = UserName = null;
            Password = null;
            Remember = false;
            LoginSkipped = false;
            // Empties the list in place rather than replacing it, so the Roles reference stays
            // non-null if it was set.
            Roles?.Clear();
            mQSPlan = -1;

            if (RemoveFromRegistry)
            {
                try
                {
                    Logger.Log(Strings.Log_CurrentUserData_Forget_HKCU, Logger.Verbosity.DEFAULT);
                    using (RegistryKey software = Registry.CurrentUser.OpenSubKey(Constants.Registry.Paths.SOFTWARE, true))
                    {
                        bool testRemovedVal1 = Util.Registry_DeleteValue_Safe(software, Constants.Registry.Values.USER_NAME);
                        bool testRemovedVal2 = Util.Registry_DeleteValue_Safe(software, Constants.Registry.Values.USER_PASS);
                        bool testRemovedVal3 = Util.Registry_DeleteValue_Safe(software, Constants.Registry.Values.USER_URL);
                    }
                    Logger.Log(Strings.Log_CurrentUserData_Forget_Done, Logger.Verbosity.DEFAULT);
                }
                catch (Exception ex)
                {
                    Logger.Log(Strings.Log_Error + ex.ToString(), Logger.Verbosity.DEFAULT);
                }
            }
            // Both day counts return to -99999. A later SetSubscriptionDays with that value would
            // keep Lansatro off.
            mSignerDays = -99999;
            mSignerSubscriptionMode = Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID;
            mSignerTrialDays = -99999;
            // Clearing the flag makes the payment-required and purchase-available checks return
            // false until a mode is set again, even though the mode reads NOTPAID.
            mSignerSubscriptionModeSet = false;
            AssociatedAppLogin = null;
            SetLansatroAvailable(false);
            mRemoteSigningAvailable = false;
            RemoteSigningURL = null;
            mHSMCertManagementAvailable = false;
            FFAuth = null;

            Logger.Unindent(1);
            Logger.Log(Strings.Done, Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// Joins first and last name with one space, using whichever part exists. FirstName "A"
        /// with LastName "B" gives "A B". Only "B" gives "B". With neither part, the result is ""
        /// or the Unknown resource, depending on the flag.
        /// </summary>
        public string GetFullName(bool bReturnUnknownWhenEmpty = false) {
            string fullName = "";
            if (!string.IsNullOrEmpty(FirstName)) {
                fullName += FirstName;
                if (!string.IsNullOrEmpty(LastName)) {
                    fullName += " " + LastName;
                }
             }else if (!string.IsNullOrEmpty(LastName)) {
                fullName += LastName;
            }
            if (string.IsNullOrEmpty(fullName) && bReturnUnknownWhenEmpty) {
                return Resources.Unknown_Neutrum;
            }
            return fullName;
        }

        /// <summary>
        /// Parses the plan the same way as the Roles setter but ignores null and non-admin roles
        /// and never changes Lansatro availability.
        /// </summary>
        public void SetQSPlan(string qsPlanRole) {
            if (qsPlanRole == null) return;
            if (qsPlanRole.StartsWith(Constants.QSZF_ADMIN))
            {
                Logger.Log(Constants.QSZF_FULL + qsPlanRole, Logger.Verbosity.DEFAULT);
                int iSep = qsPlanRole.LastIndexOf('-');
                if (iSep > 0) { bool ret = int.TryParse(qsPlanRole.Substring(iSep + 1), out mQSPlan); }
            }
        }
        public bool HasQSPlan()
        {
            // 602ID logins always count as having a plan. Other types need mQSPlan of zero or
            // more, so an admin role with a non-numeric suffix also passes.
            if (Type == LoginType.Login602ID) return true;
            return mQSPlan >= 0;
        }

        /// <summary>
        /// Ignored for company logins, which leaves both the stored mode and the set flag
        /// unchanged.
        /// </summary>
        public void SetSignerSubscriptionMode(Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode mode)
        {
            if (Type != LoginType.LoginCompany)
            {
                mSignerSubscriptionMode = mode;
                mSignerSubscriptionModeSet = true;
            }
        }
        public Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode GetSignerSubscriptionMode() {
            // Company logins report VALID whatever mode is stored. The private checks below read
            // the stored mode and do not apply this override.
            if (Type == LoginType.LoginCompany)
                return SecustampPlainInfoParser.SignerSubscriptionMode.VALID;
            else
                return mSignerSubscriptionMode;
        }

        /// <summary>
        /// Stores the value verbatim, so GetSignerSubscriptionDays returns it unchanged, including
        /// negative values.
        /// </summary>
        public void SetSubscriptionDays(int days)
        {
            mSignerDays = days;
            // Zero counts as available. Any negative value, including the -99999 reset value,
            // switches Lansatro off.
            SetLansatroAvailable(mSignerDays >= 0);
        }

        public int GetSignerSubscriptionDays() {
            return mSignerDays;
        }

        public bool IsSignerSubscriptionSet()
        {
            return mSignerSubscriptionModeSet;
        }
        public bool IsSignerSubscriptionPaymentRequired() {
            if (mSignerSubscriptionModeSet)
            {
                // Payment is required for NOTPAID, EXPIRED_TRIAL and EXPIRED. TRIAL,
                // EXPIRING_TRIAL and VALID return false.
                return IsSignerSubscriptionNotPaid() || IsSignerSubscriptionExpiredTrial() || IsSignerSubscriptionExpired();
            }
            else return false;
        }
        public bool IsSignerPurchaseAvailable() {
            if (mSignerSubscriptionModeSet)
            {
                // Any stored mode other than VALID allows a purchase, including an active TRIAL.
                return !IsSignerSubscriptionValid();
            }
            else return false;
        }

        public void SetSignerSubscriptionTrialDays(int trialDays) {
            mSignerTrialDays = trialDays;
        }
        public int GetSignerSubscriptionTrialDays() {
            return mSignerTrialDays;
        }
        public bool IsSignerSubscriptionInTrial() {
            // Does not check the set flag. It reads the stored mode directly, so a mode set
            // earlier stays visible until Forget resets it.
            return IsSignerSubscriptionTrial() || IsSignerSubscriptionExpiringTrial();
        }


        private bool IsSignerSubscriptionNotPaid()
        {
            return mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID;
        }
        private bool IsSignerSubscriptionValid()
        {
            return mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.VALID;
        }
        private bool IsSignerSubscriptionTrial()
        {
            return mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.TRIAL;
        }
        private bool IsSignerSubscriptionExpiringTrial()
        {
            return mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRING_TRIAL;
        }
        private bool IsSignerSubscriptionExpiredTrial()
        {
            return mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED_TRIAL;
        }
        private bool IsSignerSubscriptionExpired()
        {
            return mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED;
        }
        
        public SignerSubcriptionPurchaseMode GetSignerSubscriptionPurchaseMode() {
            // VALID and EXPIRED extend an existing subscription. Every other mode, including
            // values not listed, falls to INITIAL through the default branch.
            switch (mSignerSubscriptionMode)
            {
                case SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID:
                case SecustampPlainInfoParser.SignerSubscriptionMode.TRIAL:
                case SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRING_TRIAL:
                case SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED_TRIAL:
                default:
                    return SignerSubcriptionPurchaseMode.INITIAL;

                case SecustampPlainInfoParser.SignerSubscriptionMode.VALID:
                case SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED:
                    return SignerSubcriptionPurchaseMode.EXTENDING;
            }
        }

        public bool GetLansatroAvailable()
        {
            return mLansatroAvailable;
        }
        /// <summary>
        /// Plain assignment shared by the Roles setter, SetSubscriptionDays and Forget. The last
        /// caller decides the value.
        /// </summary>
        public void SetLansatroAvailable(bool available)
        {
            mLansatroAvailable = available;
        }

        /// <summary>
        /// 602ID and sofa logins always have access. Company logins need CompanyFeatures loaded
        /// with DataMailbox set. OAuth and free logins have none.
        /// </summary>
        public bool CanAccessISDS() {
            if (Type == LoginType.Login602ID) return true;
            if (Type == LoginType.LoginSofa) return true;
            if (Type == LoginType.LoginCompany && RegSettings.CompanyFeatures != null && RegSettings.CompanyFeatures.DataMailbox) return true;
            return false;
        }

        public void SetRemoteSigningAvailable(bool available, string remoteSigningUrl)
        {
            // Only the flag is logged. The URL is stored without being logged.
            Logger.Log("RemoteSigningAvailable: " + available.ToString(), Logger.Verbosity.DEFAULT);
            mRemoteSigningAvailable = available;
            RemoteSigningURL = remoteSigningUrl;
        }

        public bool HasRemoteSigningAvailable()
        {
            return mRemoteSigningAvailable;
        }

        public void SetHSMCertManagementAvailable(bool available) {
            Logger.Log("HSMCertManagementAvailable: " + available.ToString(), Logger.Verbosity.DEFAULT);
            mHSMCertManagementAvailable = available;
        }

        public bool HasHSMCertManagementAvailable() {
            return mHSMCertManagementAvailable;
        }

        public bool IsETokenAllowedForCurrentType() 
        {
            // Company logins are always allowed. With both availability constants true, 602ID and
            // sofa logins are allowed too, while OAuth and free logins are not.
            if (Type == LoginType.LoginCompany) return true;
            if (Type == LoginType.Login602ID && IsETokenAvailableFor602ID) return true;
            if (Type == LoginType.LoginSofa) return IsETokenAvailableForSofaLogin;
            return false;
        }
    }
}
