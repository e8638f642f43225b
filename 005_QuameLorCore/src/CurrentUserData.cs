/*
 * Holds the state of the signed-in user: identity (URL, user name, encrypted password), login
 * type, and entitlement flags such as the signer subscription mode, QS plan code, LansaTro
 * availability, remote signing and HSM certificate management. Data come in through three
 * constructors or through AssociateWithAppLogin. One constructor reads a stored login from the
 * registry, first from the machine hive and then from the user hive; the other two take explicit
 * credentials. AssociateWithAppLogin derives the type from the concrete AppLogin class. After
 * login, callers pass server results through the Roles setter and the Set... methods, and the
 * Has/Is/Get queries answer feature checks, several of which short-circuit by login type. Forget
 * resets this state and can also delete the stored login from the user hive.
 */
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace QuameLor.Core
{
    public class CurrentUserData
    {
        /// <summary>
        /// Values start at 1, so default(LoginType) matches no member. The field initializer and
        /// Forget therefore reset Type to Login602ID explicitly.
        /// </summary>
        public enum LoginType { Login602ID = 1, LoginCompany = 2, LoginSofa = 3, LoginFree = 4, LoginOAuth = 5 };

        /// <summary>
        /// In this class only ExpiredTrial is tested, by HasExpired, and AccStatus is never
        /// assigned here.
        /// </summary>
        public enum AccountStatus { NA = 0, Trial = 1, ExpiredTrial = 2, Full = 3 };

        /// <summary>
        /// With LoadFromRegistry false, only the defaults below are set. With true, the machine
        /// hive is read first, and a URL or user name found there wins and sets LoadedFromHKLM.
        /// Otherwise the same three value names are read from the user hive. Any exception is
        /// logged, and the fields keep whatever was assigned before the throw.
        /// </summary>
        public CurrentUserData(bool LoadFromRegistry)
        {
            Util.CheckInitialized();

            // IsSofaLogin is not set on this path and stays false, so SetupTypeByURL can only pick
            // LoginCompany or Login602ID for a registry-loaded user.
            Type = LoginType.Login602ID;
            URL = null;
            UserName = null;
            Password = null;
            Remember = false;
            SigImagePath = null;

            if (LoadFromRegistry)
            {
                // Paired with the Unindent in the finally block, so the log indentation is
                // restored even when loading throws.
                Logger.Indent(1);

                Logger.Log("Loading user ldat.", Logger.Verbosity.DEFAULT);

                // These are key paths for the two hives. Both hives are queried with the same
                // REG_ENT_LOGIN_* value names.
                string strHKLM = Util.GetCallerHKLM();
                string strHKCU = Util.GetCallerHKCU();

                try
                {
                    string entURL = (string)Util.Registry_GetValue_Safe(strHKLM, Constants.REG_ENT_LOGIN_URL, null);
                    string entUserName = (string)Util.Registry_GetValue_Safe(strHKLM, Constants.REG_ENT_LOGIN_USER_NAME, null);
                    string entPass = (string)Util.Registry_GetValue_Safe(strHKLM, Constants.REG_ENT_LOGIN_PASS, null);

                    // Either a URL or a user name is enough to take this branch. For example, a
                    // user name with no URL is accepted here, and SetupTypeByURL then picks
                    // Login602ID because URL is empty.
                    if (!string.IsNullOrEmpty(entURL) || !string.IsNullOrEmpty(entUserName))
                    {
                        this.LoadedFromHKLM = true;
                        Logger.Log("Entreprise login found. Url=" + entURL + ", Username=" + entUserName + ". Initializing user's data...", Logger.Verbosity.DEFAULT);
                        this.URL = entURL;
                        this.UserName = entUserName;

                        Logger.Log("Initializing Password...", Logger.Verbosity.DEFAULT);
                        // Unprotect gets the value name as its second argument and reports through
                        // isLegacy whether the stored form is the old one. If it is, the password
                        // text from Password.ToString() is protected again with the LocalMachine
                        // scope and written back under the same value name.
                        Password = new EncryptedString(Util.Unprotect(entPass, Constants.REG_ENT_LOGIN_PASS, out var isLegacy, DataProtectionScope.LocalMachine));
                        if (isLegacy)
                        {
                            bool bDummy = Util.ReEncryptInRegistry(strHKLM, Constants.REG_ENT_LOGIN_PASS, Password.ToString(), Constants.REG_ENT_LOGIN_PASS, DataProtectionScope.LocalMachine);
                        }
                        // Credentials that came from persistent storage are marked to be
                        // remembered.
                        Remember = true;
                    }
                    else
                    {
                        Logger.Log("No entreprise login found in registry.", Logger.Verbosity.DEFAULT);

                        // The user hive is consulted only when the machine hive had neither a URL
                        // nor a user name. LoadedFromHKLM stays false on this path.
                        string url = (string)Util.Registry_GetValue_Safe(strHKCU, Constants.REG_ENT_LOGIN_URL, null);
                        string userName = (string)Util.Registry_GetValue_Safe(strHKCU, Constants.REG_ENT_LOGIN_USER_NAME, null);
                        string pass = (string)Util.Registry_GetValue_Safe(strHKCU, Constants.REG_ENT_LOGIN_PASS, null);
                        if (!string.IsNullOrEmpty(url) || !string.IsNullOrEmpty(userName))
                        {
                            Logger.Log("CU Login found in HKCU. Url=" + url + ", Username=" + userName + ". Initializing user's data...", Logger.Verbosity.DEFAULT);
                            this.URL = url;
                            this.UserName = userName;
                            // Unlike the machine branch, this uses the CurrentUser scope, so each
                            // hive's value is unprotected and re-protected with the scope that
                            // matches that hive.
                            Password = new EncryptedString(Util.Unprotect(pass, Constants.REG_ENT_LOGIN_PASS, out var isLegacy, DataProtectionScope.CurrentUser));
                            if (isLegacy)
                            {
                                bool bDummy = Util.ReEncryptInRegistry(strHKCU, Constants.REG_ENT_LOGIN_PASS, Password.ToString(), Constants.REG_ENT_LOGIN_PASS, DataProtectionScope.CurrentUser);
                            }
                            Remember = true;
                        }
                        else
                        {
                            // With nothing stored, the defaults remain and Remember stays false.
                            // SetupTypeByURL still runs and yields Login602ID.
                            Logger.Log("No login info found in registry.", Logger.Verbosity.DEFAULT);
                        }
                    }

                    // Now set the Type
                    SetupTypeByURL();

                    // On this path the signature image path is set up only for the QuameLor
                    // caller. The two credential constructors call SetupSigImagePathByHKCU
                    // unconditionally.
                    if (Util.GetCallingApp() == Util.ApplicationFromWhichWereCalled.QuameLor)
                    {
                        SetupSigImagePathByHKCU();
                    }

                    Logger.Log("End of user ldat load from registry.", Logger.Verbosity.DEFAULT);
                }
                catch (Exception c_ex)
                {
                    // A throw partway through leaves a mixed state. For example, if Unprotect
                    // throws, URL and UserName are already assigned, but Password stays null and
                    // Type stays Login602ID because SetupTypeByURL was skipped.
                    Logger.Log("Couldn't load user ldat from registry. " + c_ex.ToString(), Logger.Verbosity.DEFAULT);
                }
                finally
                {
                    Logger.Unindent(1);
                }
            }
        }

        /// <summary>
        /// Unlike the registry constructor, this one does not call Util.CheckInitialized or log. A
        /// non-empty url makes Type LoginCompany. A null or empty url gives Login602ID, because
        /// IsSofaLogin is false.
        /// </summary>
        public CurrentUserData(string username, string password, string url)
        {
            this.UserName = username;
            this.Password = new EncryptedString(password);
            this.URL = url;
            this.IsSofaLogin = false;
            this.Remember = true;

            SetupTypeByURL();

            SetupSigImagePathByHKCU();
        }

        /// <summary>
        /// URL is null here, so SetupTypeByURL returns LoginSofa when sofaLogin is true and
        /// Login602ID otherwise.
        /// </summary>
        public CurrentUserData(string username, string password, bool sofaLogin)
        {
            this.UserName = username;
            this.Password = new EncryptedString(password);
            this.URL = null;
            this.IsSofaLogin = sofaLogin;
            this.Remember = true;

            SetupTypeByURL();

            SetupSigImagePathByHKCU();
        }

        /// <summary>
        /// Checks whether ET#602 ID can use eToken.
        /// </summary>
        public static bool IsETokenAvailableFor602ID
        {
            // Both eToken properties return a constant true, so IsETokenAllowedForCurrentType
            // depends only on Type.
            get => true;
        }

        /// <summary>
        /// Checks whether SofaLogin can use eToken.
        /// </summary>
        public static bool IsETokenAvailableForSofaLogin
        {
            get => true;
        }

        public delegate System.Threading.Tasks.Task<string> AccessTokenRequiredDelegate();

        public event AccessTokenRequiredDelegate OnAccessTokenRequired;

        /// <summary>
        /// A non-empty URL is what makes SetupTypeByURL choose LoginCompany. AssociateWithAppLogin
        /// may overwrite it, including with null.
        /// </summary>
        public string URL;
        public string UserName;

        /// <summary>
        /// The login is stored even when it is null, and in that case nothing else changes.
        /// Otherwise the user name and password are copied, and Type is chosen from the concrete
        /// AppLogin class, replacing whatever SetupTypeByURL derived earlier. For OAuth and the
        /// non-company types, URL becomes urlOverride as given, even when it is null.
        /// </summary>
        public void AssociateWithAppLogin(Login.AppLogin login, string urlOverride = null)
        {
            AssociatedAppLogin = login;

            if (login == null)
                return;

            UserName = login.Username;
            Password = new EncryptedString(login.Password);

            if (login is Login.AppLoginOAuth)
            {
                Type = LoginType.LoginOAuth;
                URL = urlOverride;
            }
            else if (login is Login.AppLoginCompany ltdLogin)
            {
                Type = LoginType.LoginCompany;

                // FFAUth url has a priority here.
                if (!String.IsNullOrEmpty(FFAuth?.LansaTroUrl))
                {
                    URL = FFAuth.LansaTroUrl;
                }
                else if (!String.IsNullOrEmpty(urlOverride))
                {
                    // An empty override counts as absent only in this branch. For example, with
                    // FFAuth null and urlOverride "", URL comes from ltdLogin.URL.
                    URL = urlOverride;
                }
                else
                {
                    URL = ltdLogin.URL;
                }
            }
            else
            {
                if (login is Login.AppLogin602)
                {
                    Type = LoginType.Login602ID;
                }
                else if (login is Login.AppLoginSofa)
                {
                    Type = LoginType.LoginSofa;
                }
                else  // AppLoginFree.
                {
                    // Any AppLogin that is not OAuth, company, 602 or Sofa ends up here as
                    // LoginFree.
                    Type = LoginType.LoginFree;
                }

                URL = urlOverride;
            }
        }

        /// <summary>
        /// Forget sets this to null, which is why Has602ID reads it through Password?.ToString().
        /// </summary>
        public EncryptedString Password;

        public LoginType Type = LoginType.Login602ID;

        public bool Remember;

        /// <summary>
        /// Set only by the registry constructor when the machine hive supplied the login. Forget
        /// does not reset it.
        /// </summary>
        public bool LoadedFromHKLM { get; private set; }

        /// <summary>
        /// Read only by SetupTypeByURL, and only when URL is empty. Forget does not reset it.
        /// </summary>
        public bool IsSofaLogin;

        public string SigImagePath;

        /// <summary>
        /// GetFullName combines these two. Forget leaves them unchanged.
        /// </summary>
        public string FirstName = "";
        public string LastName = "";

        public AccountStatus AccStatus;

        [Obsolete]
        public string SofaToken;

        public bool LoginSkipped;

        public FormFlow.FFAuth FFAuth;

        public int TSCount = -999999;
        public int STCount = -999999;
        public DateTime TrialValidTo = DateTime.MinValue;

        private Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode SignerSubscriptionMode;
        private bool SignerSubscriptionSet;
        private bool LansatroAvailable;
        private bool RemoteSigningAvailable;
        private bool HSMCertManagementAvailable;

        /// <summary>
        /// -1 means no plan, and HasQSPlan tests for &gt;= 0. The value is written by the Roles
        /// setter and by SetQSPlan, and Forget sets it back to -1.
        /// </summary>
        private int m_QSPlanCode = -1;
        /// <summary>
        /// Both day counts start at -99999 and Forget restores that value. The getters return them
        /// unchanged.
        /// </summary>
        private int SignerSubscriptionDays = -99999;
        private int SignerSubscriptionTrialDays = -99999;

        /// <summary>
        /// Holds the caller's list object itself. Forget calls Roles?.Clear(), which empties that
        /// same list for any other holder as well.
        /// </summary>
        private List<string> m_Roles;
        public List<string> Roles
        {
            get
            {
                return m_Roles;
            }
            set
            {
                // Assigning roles never sets LansatroAvailable back to false and never resets
                // m_QSPlanCode, so values from an earlier role list stay in place unless Forget
                // runs first.
                m_Roles = value;
                if (m_Roles == null)
                    return;

                foreach(var role in m_Roles)
                {
                    try
                    {
                        // The first role with the QS prefix ends the loop through the break below.
                        // Later roles, including HSM ones, are then not examined.
                        if (role.StartsWith(Constants.QSRolePrefix))
                        {
                            Logger.Log("Found QS Role: " + role, Logger.Verbosity.DEFAULT);

                            // By design all common Lansatro accounts has access to HSM functionalities
                            SetLansatroAvailable(true);

                            // Obtains a TSCount by "qs_plan-" role prefix.
                            int dashPos = role.LastIndexOf('-');
                            // LastIndexOf takes the text after the final dash. For example, a role
                            // ending in "-3" gives m_QSPlanCode 3. A non-numeric suffix makes
                            // TryParse write 0, which HasQSPlan treats as having a plan.
                            if (dashPos > 0)
                            {
                                Int32.TryParse(role.Substring(dashPos + 1), out this.m_QSPlanCode);
                            }
                            break;
                        }
                        else if (role.StartsWith(Constants.HSMRoleSuffix)) //This check should be performed after QS_plan role check, overhere
                        {
                            // An HSM role only turns LansaTro on and leaves the plan code as it
                            // was.
                            SetLansatroAvailable(true);
                        }
                    }
                    catch(Exception) { /* Skip role if error occurs, no need to notifiy user. */ }
                }
            }
        }

        /// <summary>
        /// Written only by AssociateWithAppLogin and cleared by Forget.
        /// </summary>
        public Login.AppLogin AssociatedAppLogin { private set; get; }

        private string m_RemoteSigningURL;
        public string RemoteSigningURL
        {
            get => m_RemoteSigningURL;
            private set => m_RemoteSigningURL = value;
        }

        /// <summary>
        /// Runs Forget without the registry step when the object is collected. It clears the
        /// in-memory fields and writes log entries.
        /// </summary>
        ~CurrentUserData()
        {
            Forget(false);
        }

        /// <summary>
        /// Determines the login type from the URL and the Sofa login flag.
        /// </summary>
        private void SetupTypeByURL()
        {
            // A non-empty URL takes precedence over IsSofaLogin.
            if (!string.IsNullOrEmpty(URL))
            {
                Type = LoginType.LoginCompany;
            }
            else if (IsSofaLogin)
            {
                Type = LoginType.LoginSofa;
            }
            else
            {
                Type = LoginType.Login602ID;
            }
        }

        /// <summary>
        /// Loads and uses custom signature path from HKCU hive, must be called as early as possible before any other operations are performed.
        /// </summary>
        private void SetupSigImagePathByHKCU()
        {
            // The value is null when it is absent. Only an image path stored under the temp folder
            // is moved below, and any other path is used as it is.
            SigImagePath = (string)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.Signer.Base.TEMP_IMG_PATH, null);
            if (SigImagePath != null)
            {
                if (SigImagePath.StartsWith(Util.GetTempFolder()))
                {
                    //Let's copy the temporary image file to user's folder otherwise, there will be issues, if user restarts computer, the temp folder is cleaned up.
                    try
                    {
                        Logger.Log("Copying custom Sig.Image path, because it is stored in temp folder, which will be cleaned up after restart...", Logger.Verbosity.DEFAULT);
                        string userAppDataFolder = Util.GetApplicationDataFolder();

                        if (string.IsNullOrEmpty(userAppDataFolder))
                        {
                            Logger.Log("Could not determine current user AppDataFolder (null or empty)", Logger.Verbosity.DEFAULT);
                            return;
                        }

                        string sigImgFileName = Util.ExtractFileName(SigImagePath);
                        // The folder string and the file name are joined directly, with no
                        // separator added between them.
                        string newSigImagePath = userAppDataFolder + sigImgFileName;
                        // The steps run in this order: copy with overwrite, point the registry at
                        // the copy, delete the original, then update the field. If any step
                        // throws, SigImagePath keeps the temp path. For example, if Delete fails,
                        // the registry already names the new file but the field still holds the
                        // old one.
                        System.IO.File.Copy(SigImagePath, newSigImagePath, true);
                        Registry.SetValue(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Values.Signer.Base.TEMP_IMG_PATH, newSigImagePath);
                        System.IO.File.Delete(SigImagePath);
                        SigImagePath = newSigImagePath;

                        Logger.Log("Sig.Image copied.", Logger.Verbosity.DEFAULT);
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Copying custom Sig.Image path failed. " + e.Message, Logger.Verbosity.DEFAULT);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the user has the ET#602 ID account.
        /// </summary>
        /// <returns>A boolean value representing the existence of the account.</returns>
        public bool Has602ID()
        {
            // The user is not ET#602 ID
            if (Type != LoginType.Login602ID)
                return false;

            // Missing username or password
            if (String.IsNullOrEmpty(UserName) || (String.IsNullOrEmpty(Password?.ToString())))
                return false;

            return true;
        }

        public bool HasExpired()
        {
            // non-et#602id users not subject to full/trial; expired trial doesn't mean the client is inaccessible, therefore we don't check for AccountStatus.NA)
            if (Type != LoginType.Login602ID)
                return false;

            return AccStatus == AccountStatus.ExpiredTrial;
        }

        /// <summary>
        /// Is called when user changes and resets data about current filled user.
        /// </summary>
        /// <param name="RemoveFromRegistry">True if data saved in HKCU persistence should be removed.</param>
        public void Forget(bool RemoveFromRegistry)
        {
            // Besides the identity fields, this resets subscription, plan, LansaTro, remote
            // signing, HSM and FFAuth state. It leaves LoadedFromHKLM, IsSofaLogin, FirstName,
            // LastName, AccStatus and SigImagePath unchanged.
            Logger.Log("Forgetting user...", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            Type = LoginType.Login602ID;
            URL = UserName = null;
            Password = null;
            Remember = false;
            LoginSkipped = false;
            Roles?.Clear();
            m_QSPlanCode = -1;

            if (RemoveFromRegistry)
            {
                try
                {
                    Logger.Log("Forgetting user in registry...", Logger.Verbosity.DEFAULT);
                    // Only REG_ROOT_KEY_NAME in the user hive is opened, and it is opened writable
                    // because values are deleted from it. A login that the registry constructor
                    // took from the machine hive stays stored.
                    using (RegistryKey settingsKey = Registry.CurrentUser.OpenSubKey(Constants.REG_ROOT_KEY_NAME, true))
                    {
                        Util.Registry_DeleteValue_Safe(settingsKey, Constants.REG_ENT_LOGIN_USER_NAME);
                        bool success = Util.Registry_DeleteValue_Safe(settingsKey, Constants.REG_ENT_LOGIN_PASS);
                        Util.Registry_DeleteValue_Safe(settingsKey, Constants.REG_ENT_LOGIN_URL);
                    }
                    Logger.Log("DONE Forgetting user in registry.", Logger.Verbosity.DEFAULT);
                }
                catch (Exception ex)
                {
                    Logger.Log("Forgetting user in registry FAILED. " + ex.ToString(), Logger.Verbosity.DEFAULT);
                }
            }

            SignerSubscriptionDays = -99999;
            // The mode returns to NOTPAID, but SignerSubscriptionSet is false.
            // IsSignerSubscriptionPaymentRequired and IsSignerPurchaseAvailable therefore return
            // false until a mode is set again.
            SignerSubscriptionMode = QuameLor.Core.Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID;
            SignerSubscriptionTrialDays = -99999;
            SignerSubscriptionSet = false;
            AssociatedAppLogin = null;

            SetLansatroAvailable(false);

            RemoteSigningAvailable = false;
            RemoteSigningURL = null;

            HSMCertManagementAvailable = false;
            FFAuth = null;
            Logger.Unindent(1);
            Logger.Log("End of forgetting user.", Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// For example, FirstName "A" and LastName "B" give "A B". Only LastName "B" gives "B".
        /// Both empty give "", or the Unknown_Neutrum resource when bReturnUnknownWhenEmpty is
        /// true.
        /// </summary>
        public string GetFullName(bool bReturnUnknownWhenEmpty = false)
        {
            string fullName = "";

            if (!string.IsNullOrEmpty(FirstName))
            {
                fullName += FirstName;
                if (!string.IsNullOrEmpty(LastName))
                {
                    fullName += " " + LastName;
                }
            }
            else if (!string.IsNullOrEmpty(LastName))
            {
                fullName += LastName;
            }

            if (string.IsNullOrEmpty(fullName) && (bReturnUnknownWhenEmpty == true))
            {
                return QuameLor.Core.Properties.Resources.Unknown_Neutrum;
            }
            else
            {
                return fullName;
            }
        }

        /// <summary>
        /// Uses the same parsing as the Roles setter, but does not mark LansaTro as available.
        /// </summary>
        public void SetQSPlan(string qsPlanRole)
        {
            // A null role, or one without the QS prefix, leaves m_QSPlanCode unchanged. This
            // includes leaving a plan code set by an earlier call.
            if (qsPlanRole == null)
                return;
            if (qsPlanRole.StartsWith(Constants.QSRolePrefix))
            {
                Logger.Log("Found QS Role: " + qsPlanRole, Logger.Verbosity.DEFAULT);

                // Obtains a TSCount by "qs_plan-" role prefix.
                int dashPos = qsPlanRole.LastIndexOf('-');
                if (dashPos > 0)
                {
                    Int32.TryParse(qsPlanRole.Substring(dashPos + 1), out this.m_QSPlanCode);
                }
            }
        }

        public bool HasQSPlan()
        {
            // ET#602 ID users don't need a QS Plan, they have everything enabled.
            if (Type == CurrentUserData.LoginType.Login602ID)
                return true;

            // For company, Sofa, OAuth and free logins, a plan exists only after a QS role has set
            // a non-negative code.
            return m_QSPlanCode >= 0;
        }

        public void SetSignerSubscriptionMode(Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode mode)
        {
            // For a company login the call is ignored, so both the mode and the set flag keep
            // their previous values. GetSignerSubscriptionMode reports VALID for that type, but
            // the private IsMode... helpers read the stored field instead.
            if (Type == LoginType.LoginCompany) return;
            SignerSubscriptionMode = mode;
            SignerSubscriptionSet = true;
        }

        public Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode GetSignerSubscriptionMode()
        {
            if (Type == LoginType.LoginCompany) return QuameLor.Core.Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.VALID;
            return SignerSubscriptionMode;
        }

        /// <summary>
        /// Set count of remaining days of signer subscription.
        /// IMPORTANT: use only for user of this st type (LoginType.Login602ID || LoginType.LoginSofa)!
        /// <param name="days">Count of remaining days of signer subscription.</param>
        /// </summary>
        public void SetSubscriptionDays(int days)
        {
            SignerSubscriptionDays = days;
            // A day count of 0 or more turns LansaTro on, and a negative count turns it off. This
            // overrides whatever the Roles setter decided earlier.
            SetLansatroAvailable(SignerSubscriptionDays >= 0);
        }

        /// <summary>
        /// Get count of remaining days of signer subscription.
        /// IMPORTANT: use only for user of this type (LoginType.Login602ID || LoginType.LoginSofa)!
        /// </summary>
        public int GetSignerSubscriptionDays()
        {
            return SignerSubscriptionDays;
        }

        /// <summary>
        /// Flag if signer subscription mode is set (not just init value).
        /// <returns>If signer subscription mode is set.</returns>
        /// </summary>
        public bool IsSignerSubscriptionSet()
        {
            return SignerSubscriptionSet;
        }

        /// <summary>
        /// Indicates whether payment is required for signer subscription.
        /// </summary>
        /// <returns>Indication of signer payment.</returns>
        public bool IsSignerSubscriptionPaymentRequired()
        {
            // Before any mode is set, the answer is false. Once a mode is set, NOTPAID, EXPIRED
            // and EXPIRED_TRIAL give true, while TRIAL, EXPIRING_TRIAL and VALID give false.
            if (!SignerSubscriptionSet)
                return false;

            return (IsModeNotPaid()
                || IsModeExpired()
                || IsModeExpiredTrial());
        }

        /// <summary>
        /// Indicates whether subscription pruchase is available for signer.
        /// </summary>
        /// <returns>Indication of signer subscription purchase.</returns>
        public bool IsSignerPurchaseAvailable()
        {
            if (!SignerSubscriptionSet)
                return false;

            // Any set mode other than VALID allows a purchase, including TRIAL and EXPIRING_TRIAL.
            return !IsModeValid();
        }

        /// <summary>
        /// Set total count of days of signer subscription trial period
        /// </summary>
        public void SetSignerSubscriptionTrialDays(int trialDays)
        {
            SignerSubscriptionTrialDays = trialDays;
        }

        /// <summary>
        /// Get total count of days of signer subscription trial period
        /// <returns>Trial days count</returns>
        /// </summary>
        public int GetSignerSubscriptionTrialDays()
        {
            return SignerSubscriptionTrialDays;
        }

        /// <summary>
        /// Indicates whether signer subscription is in trial mode.
        /// <returns>Indication about signer subscription trial.</returns>
        /// </summary>
        public bool IsSignerSubscriptionInTrial()
        {
            // Unlike the two methods above, this does not check SignerSubscriptionSet. It reads
            // the stored mode directly.
            return IsModeTrial() || IsModeExpiringTrial();
        }

        private bool IsModeNotPaid()
        {
            return SignerSubscriptionMode == Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID;
        }

        private bool IsModeValid()
        {
            return SignerSubscriptionMode == Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.VALID;
        }

        private bool IsModeTrial()
        {
            return SignerSubscriptionMode == Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.TRIAL;
        }

        private bool IsModeExpiringTrial()
        {
            return SignerSubscriptionMode == Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRING_TRIAL;
        }

        private bool IsModeExpiredTrial()
        {
            return SignerSubscriptionMode == Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED_TRIAL;
        }

        private bool IsModeExpired()
        {
            return SignerSubscriptionMode == Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED;
        }

        public SignerSubcriptionPurchaseMode GetSignerSubscriptionPurchaseMode()
        {
            // Reads the stored mode without checking SignerSubscriptionSet or applying the company
            // override. NOTPAID, EXPIRED, EXPIRED_TRIAL and any other value give INITIAL.
            Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode mode = SignerSubscriptionMode;
            switch (mode)
            {
                case Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRING_TRIAL:
                case Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.TRIAL:
                case Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode.VALID:
                    {
                        return SignerSubcriptionPurchaseMode.EXTENDING;
                    }
                default:
                    {
                        return SignerSubcriptionPurchaseMode.INITIAL;
                    }
            }
        }


        public enum SignerSubcriptionPurchaseMode
        {
            INITIAL,    //First purchase of the signer subscription
            EXTENDING     //Extending of the signer subscription
        }

        public bool GetLansatroAvailable()
        {
            return LansatroAvailable;
        }

        /// <summary>
        /// Written by the Roles setter, SetSubscriptionDays and Forget, so whichever call runs last
        /// decides the value.
        /// </summary>
        public void SetLansatroAvailable(bool available)
        {
            LansatroAvailable = available;
        }

        public bool CanAccessISDS()
        {
            // 602 and Sofa users always have access. For a company login, access follows the
            // DataMailbox company feature. Null company features, OAuth and free logins give
            // false.
            if (Type == LoginType.Login602ID || Type == LoginType.LoginSofa)
            {
                return true;
            }

            if (Type == LoginType.LoginCompany)
            {
                if (Common.RegSettings.CompanyFeatures != null)
                    return Common.RegSettings.CompanyFeatures.DataMailbox;
            }

            // Default
            return false;
        }

        /// <summary>
        /// The URL is stored even when available is false. Forget clears both.
        /// </summary>
        public void SetRemoteSigningAvailable(bool available, string remoteSigningUrl)
        {
            Logger.Log("Setting remote signing availability. available=" + available.ToString(), Logger.Verbosity.DEFAULT);
            RemoteSigningAvailable = available;
            RemoteSigningURL = remoteSigningUrl;
        }

        public bool HasRemoteSigningAvailable()
        {
            return RemoteSigningAvailable;
        }

        public void SetHSMCertManagementAvailable(bool available)
        {
            Logger.Log("Setting HSM Cert Manfagement availability. available=" + available.ToString(), Logger.Verbosity.DEFAULT);
            HSMCertManagementAvailable = available;
        }

        public bool HasHSMCertManagementAvailable()
        {
            return HSMCertManagementAvailable;
        }

        /// <summary>
        /// Indicates whether eToken is allowed for particular type of LansaTro account.
        /// </summary>
        /// <returns>Indication of eToken availability for type of account.</returns>
        public bool IsETokenAllowedForCurrentType()
        {
            // Because both static eToken properties return true, OAuth and free logins are the
            // only types that get false.
            if (Type == CurrentUserData.LoginType.LoginCompany ||
                (Type == CurrentUserData.LoginType.Login602ID && IsETokenAvailableFor602ID) ||
                (Type == CurrentUserData.LoginType.LoginSofa && IsETokenAvailableForSofaLogin))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
