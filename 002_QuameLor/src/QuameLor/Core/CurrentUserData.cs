/*
 * Holds the state of the signed-in user for the session: login kind, server URL, credentials,
 * name, counters, and flags for subscription, remote signing and HSM certificate features. The
 * registry-loading constructor reads stored credentials from machine-wide settings first and falls
 * back to per-user settings only when both machine values are empty. It decrypts the stored
 * password, writes it back re-encrypted, and then derives the login kind from whether a URL is
 * present. Login results arrive later through AssociateWithAppLogin and
 * GetDataFromLoginInfoParser. Several setters derive other fields: Type clears URL,
 * SignerSubscriptionDays and Roles set LansatroAvailable, and Roles sets QSPlan, so the order of
 * assignments matters. Forget puts everything back to defaults and can also delete the per-user
 * registry entries.
 */
using QuameLor.Core.FormFlow;
using QuameLor.Core.Login.SecuStamp;
using QuameLor.Core.Localization;
using System;
using QuameLor.Core.Login;
using System.Collections.Generic;
using System.Linq;
using QuameLor.Core.Login.Sofa;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// This class contains user data (all string-type data might be set to null!)
    /// </summary>
    public class CurrentUserData
    {
        /// <summary>
        /// NA is the first member and so the zero value; mAccountStatus has no initializer and
        /// starts as NA. GetDataFromLoginInfoParser assigns Full or Trial, and HasExpired tests for
        /// ExpiredTrial.
        /// </summary>
        public enum eAccountStatus
        {
            NA,
            Trial,
            ExpiredTrial,
            Full
        }

        /// <summary>
        /// Returned by GetSignerSubscriptionPurchaseMode, which maps the stored signer subscription
        /// mode onto one of these two values.
        /// </summary>
        public enum SignerSubcriptionPurchaseMode
        {
            /// <summary>
            /// no active or expiring trial or valid subscription
            /// </summary>
            INITIAL,
            /// <summary>
            /// either expiring trial or valid subscripton (purchase would prolong the subscription)
            /// </summary>
            EXTENDING
        }

        /// <summary>
        /// Numbering starts at 1, so default(LoginType) is 0 and matches no named member; the
        /// mLoginType initializer avoids that zero value.
        /// </summary>
        public enum LoginType {
            Login602ID = 1,
            LoginCompany = 2,
            LoginSofa = 3,
            LoginFree = 4,
            LoginOAuth = 5,
            LTDWSC_LoginAgent = 6,
            LansaTroWSC_LoginAgent = 7
        };

        /// <summary>
        /// Constant true, read together with the login type by IsETokenAllowedForCurrentType.
        /// </summary>
        public static bool IsETokenAvailableFor602ID
        {
            get
            {
                return true;
            }
        }

        public static bool IsETokenAvailableForSofaLogin
        {
            get
            {
                return true;
            }
        }

        private LoginType mLoginType = LoginType.Login602ID; /* modified by setter Type */
        /// <summary>
        /// Every assignment is logged. Any type other than LoginCompany also wipes URL, so callers
        /// must set Type before they assign URL.
        /// </summary>
        public LoginType Type
        {
            get
            {
                return mLoginType;
            }
            set
            {
                Logger.Log(string.Format("LoginType set: {0}", value));
                mLoginType = value;
                // AssociateWithAppLogin sets Type first and URL afterwards in each branch for this
                // reason. DetermineLoginType only picks LoginCompany when URL is non-empty, so the
                // URL it tested survives.
                if (value != LoginType.LoginCompany)
                    URL = null;
            }
        }

        private string urlvalue;
        /// <summary>
        /// The setter only stores and logs; the login type is not re-derived when the URL changes.
        /// </summary>
        public string URL
        {
            get
            {
                return urlvalue;
            }
            set
            {
                urlvalue = value;
                Logger.Log("api url set:" + Util.StringValueOrNullStr(value));
            }
        }

        public string UserName; // might be null!

        /// <summary>
        /// Any assignment to Password, null included, creates a new EncryptedString. After that the
        /// field is non-null, so the getter returns null only before the first assignment.
        /// </summary>
        private EncryptedString PasswordValue;
        public string Password // might be null!
        {
            get {
                if (PasswordValue == null)
                    return null; // intentional direct access without verification
                return PasswordValue.ToString(); // with verification
            }
            set {
                PasswordValue = new EncryptedString(value);
            }
        }
        public bool Remember;

        public bool IsSofaLogin;

        [Obsolete]
        public string SofaToken;

        public bool LoginSkipped;

        public string FirstName = "";// might be null!
        public string LastName = "";// might be null!
        /// <summary>
        /// TSCount is overwritten from the Secustamp parser in GetDataFromLoginInfoParser; until
        /// then it keeps this negative sentinel.
        /// </summary>
        public int TSCount = -999999;
        public int STCount = -999999;
        public string SigImagePath;// might be null!

        public DateTime TrialValidTo = DateTime.MinValue;

        private eAccountStatus mAccountStatus;
        public eAccountStatus AccountStatus
        {
            get
            {
                return mAccountStatus;
            }
            set
            {
                Logger.Log(string.Format("AccountStatus set: {0}", value));
                mAccountStatus = value;
            }
        }
        /// <summary>
        /// -1 means no plan. The Roles setter and the Sofa branch of GetDataFromLoginInfoParser
        /// fill it from the numeric suffix of a remote role, HasQSPlan tests it for &gt;= 0, and
        /// Forget resets it to -1.
        /// </summary>
        private int mQSPlan = -1;
        public int QSPlan
        {
            get
            {
                return mQSPlan;
            }
            set
            {
                mQSPlan = value;
            }
        }

        private SecustampPlainInfoParser.SignerSubscriptionMode mSignerSubscriptionMode;
        /// <summary>
        /// The methods IsSignerSubscriptionAvailable, IsSignerSubscriptionPaymentRequired,
        /// IsSignerPurchaseAvailable, IsSignerSubscriptionInTrial and
        /// GetSignerSubscriptionPurchaseMode read mSignerSubscriptionMode directly, so they see the
        /// stored value, not the VALID that this getter reports for company logins.
        /// </summary>
        public SecustampPlainInfoParser.SignerSubscriptionMode SignerSubscriptionMode
        {
            get
            {
                // For company logins the getter reports VALID whatever value was stored.
                if (Type == LoginType.LoginCompany)
                {
                    return SecustampPlainInfoParser.SignerSubscriptionMode.VALID;
                }
                return mSignerSubscriptionMode;
            }
            set
            {
                Logger.Log(string.Format("SignerSubscriptionMode set: {0}", value));
                mSignerSubscriptionMode = value;
                // Any assignment through this setter marks the subscription as set.
                // GetDataFromLoginInfoParser therefore fills the mode only once until Forget
                // clears the flag.
                SignerSubscriptionSet = true;
            }
        }
        /// <summary>
        /// -99999 is the sentinel for days that were never received. Forget writes it into the
        /// field directly.
        /// </summary>
        private int mSignerSubscriptionDays = -99999;
        public int SignerSubscriptionDays
        {
            get
            {
                return mSignerSubscriptionDays;
            }
            set
            {
                mSignerSubscriptionDays = value;
                // Days of zero or more mean the feature is available. Assigning the -99999
                // sentinel through this property turns LansatroAvailable off.
                LansatroAvailable = mSignerSubscriptionDays >= 0;
            }
        }
        private bool mSignerSubscriptionSet = false;
        /// <summary>
        /// Only the SignerSubscriptionMode setter and Forget change this flag; it cannot be set
        /// from outside.
        /// </summary>
        public bool SignerSubscriptionSet
        {
            get
            {
                return mSignerSubscriptionSet;
            }
            private set
            {
                mSignerSubscriptionSet = value;
            }
        }
        /// <summary>
        /// Stays at the -99999 sentinel unless the Secustamp parser reports a trial and returns a
        /// day count without throwing.
        /// </summary>
        public int SignerSubscriptionTrialDays { get; set; } = -99999;
        /// <summary>
        /// Set to true by the registry-loading constructor when machine-wide settings supplied the
        /// URL or the user name.
        /// </summary>
        private bool mLoadedFromHKLM = false;
        public bool LoadedFromHKLM
        {
            get
            {
                return mLoadedFromHKLM;
            }
            set
            {
                mLoadedFromHKLM = value;
            }
        }
        private List<string> mRoles;
        /// <summary>
        /// Checks roles from info response and updates
        /// <see cref="LansatroAvailable"/> based on them.
        /// </summary>
        /// <param name="value">Roles from login response/SofaLoginInfo.ID-Roles</param>
        public List<string> Roles
        {
            get
            {
                return mRoles;
            }
            set
            {
                // The list is stored by reference. Forget later calls Clear on this same instance,
                // which also empties the list the caller passed in.
                mRoles = value;

                // A null list leaves LansatroAvailable and QSPlan as they were. Roles are only
                // ever able to turn LansatroAvailable on, never off.
                if (mRoles == null)
                    return;

                Logger.Log($"roles set. count:{mRoles.Count} roles: {string.Join(", ", mRoles)}");

                // Worked example: for "id.qs-sofa-remote-5", LastIndexOf('-') finds the dash
                // before "5", the suffix parses, and QSPlan becomes 5. For "id.qs-sofa-remote",
                // the last dash comes before "remote", parsing fails, and QSPlan keeps its value
                // while LansatroAvailable is still set to true.
                foreach (string s in mRoles)
                {
                    try
                    {
                        if (s.StartsWith("id.qs-sofa-remote"))
                        {
                            LansatroAvailable = true;
                            // id.qs-sofa-remote-5 etc..
                            // determine plan id                                
                            int inx = s.LastIndexOf('-');
                            if (inx > 0)                        
                            {
                                if (int.TryParse(s.Substring(inx + 1), out int plan))
                                {                            
                                    QSPlan = plan;
                                }
                            }                            
                            // Only the first remote role is examined. Any id.lansatro role after
                            // it in the list is not looked at.
                            return;                                                        
                        }

                        if (s.StartsWith("id.lansatro"))
                        {
                            LansatroAvailable = true;
                        }
                    }
                    catch (Exception) { }
                }
            }
        }
        private bool mLansatroAvailable = false;
        /// <summary>
        /// Written by the Roles setter, by the SignerSubscriptionDays setter and by Forget, so the
        /// last of these writes decides the value.
        /// </summary>
        public bool LansatroAvailable
        {
            get
            {
                return mLansatroAvailable;
            }
            set
            {
                Logger.Log(string.Format("LansatroAvailable set: {0}", value));
                mLansatroAvailable = value;
            }
        }

        /// <summary>
        /// Newtonsoft.Json serializes this property with LoginJsonConverter instead of the default
        /// handling.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(Login.LoginJsonConverter))]
        public AppLogin AssociatedAppLogin { get; set; }

        private bool mRemoteSigningAvailable = false;
        /// <summary>
        /// Set from outside through this logging setter. Forget clears the backing field directly,
        /// so no log line is written then.
        /// </summary>
        public bool RemoteSigningAvailable
        {
            get
            {
                return mRemoteSigningAvailable;
            }
            set
            {
                Logger.Log("remoteSigning set:" + value.ToString());
                mRemoteSigningAvailable = value;
            }
        }

        private string mRemoteSigningURL = null;
        public string RemoteSigningURL
        {
            get
            {
                return mRemoteSigningURL;
            }
            set
            {
                mRemoteSigningURL = value;
            }
        }

        private bool mHasHSMCertManagementAvailable = false;
        public bool HasHSMCertManagementAvailable
        {
            get
            {
                return mHasHSMCertManagementAvailable;
            }
            set
            {
                Logger.Log("HSM Cert Management set:" + value.ToString());
                mHasHSMCertManagementAvailable = value;
            }
        }

        /// <summary>
        /// AssociateWithAppLogin reads LansaTroUrl from this object for company logins, so it has
        /// to be assigned before that call to take precedence over urlOverride.
        /// </summary>
        public FFAuth FFAuth;

        // Default constructor
        public CurrentUserData() { }

        /// <summary>
        /// Util.CheckInitialized runs before anything else. Passing false gives the same defaults
        /// without touching the registry or the signature image.
        /// </summary>
        public CurrentUserData(bool LoadFromRegistry)
        {
            Util.CheckInitialized();

            // Set default values
            Type = CurrentUserData.LoginType.Login602ID;
            // The chained assignment runs right to left: Password, then UserName, then URL all
            // become null. The Type setter above has already cleared URL.
            URL = UserName = Password = null;
            Remember = false;
            SigImagePath = null;

            if (LoadFromRegistry)
            {
                Logger.Indent();
                Logger.Log(EV.StartBuildingCurrentUserData);
                try
                {
                    // Retrieve from HKLM, the BIG boss setup
                    string urlHKLM = RegistrySettings.Auth.UrlHKLM;
                    string userHKLM = RegistrySettings.Auth.UserHKLM;

                    // Machine-wide settings win when either their URL or their user name is
                    // non-empty. The per-user values are read only when both machine values are
                    // empty.
                    if (!string.IsNullOrEmpty(urlHKLM) || !string.IsNullOrEmpty(userHKLM))
                    {
                        // Take data from HKLM
                        LoadedFromHKLM = true;

                        Logger.Log(EV.HKLMReadAuth, new string[] { urlHKLM, userHKLM });

                        this.URL = urlHKLM;
                        this.UserName = userHKLM;

                        Logger.Log(EV.AttemptToUnprotectHKLMPassword);
                        // Decrypt the password
                        bool ok;
                        // Util.Unprotect decrypts with the machine scope and reports success
                        // through ok. Only on success is the plain password written back through
                        // Util.ReEncryptInRegistry under the same value name and scope.
                        this.Password = Util.Unprotect(
                            RegistrySettings.Auth.PassHKLM,
                            Constants.REG_ENT_LOGIN_PASS,
                            out ok,
                            System.Security.Cryptography.DataProtectionScope.LocalMachine);
                        if (ok)
                        {
                            bool reEncryptOk = Util.ReEncryptInRegistry(
                                Util.GetCallerHKLM(),
                                Constants.REG_KEY_OUR_KEY_AUTH,
                                Password,
                                Constants.REG_ENT_LOGIN_PASS,
                                System.Security.Cryptography.DataProtectionScope.LocalMachine);
                        }

                        // Remember is set even when decryption reported failure.
                        this.Remember = true;
                    }
                    else
                    {
                        Logger.Log(EV.HKLMNoSettings);
                        // such check is only for backward compatibility

                        // Retrieve from HKCU for backwards compatibily or preset new instances
                        string urlHKCU = RegistrySettings.Auth.UrlHKCU;
                        string userHKCU = RegistrySettings.Auth.UserHKCU;

                        if (!string.IsNullOrEmpty(urlHKCU) || !string.IsNullOrEmpty(userHKCU))
                        {
                            // Take data from HKCU
                            Logger.Log(EV.HKCUReadAuth, new string[] { urlHKCU, userHKCU });

                            this.URL = urlHKCU;
                            this.UserName = userHKCU;

                            // Decrypt the password
                            bool ok;
                            // This mirrors the machine-wide branch but uses the CurrentUser scope
                            // for both decryption and re-encryption.
                            this.Password = Util.Unprotect(
                                RegistrySettings.Auth.PassHKCU,
                                Constants.REG_ENT_LOGIN_PASS,
                                out ok,
                                System.Security.Cryptography.DataProtectionScope.CurrentUser);
                            if (ok)
                            {
                                bool reEncryptOk = Util.ReEncryptInRegistry(
                                    Util.GetCallerHKCU(),
                                    Constants.REG_KEY_OUR_KEY_AUTH,
                                    Password,
                                    Constants.REG_ENT_LOGIN_PASS,
                                    System.Security.Cryptography.DataProtectionScope.CurrentUser);
                            }

                            this.Remember = true;
                        }
                        else
                        {
                            Logger.Log(EV.HKCUNoSettings);
                        }
                    }

                    // Runs in every case. With nothing found in the registry, URL is null and
                    // IsSofaLogin is false, so the type ends up as Login602ID.
                    DetermineLoginType();

                    // The signature image is relocated only when the calling application is
                    // eToken.
                    if (Util.GetCallingApp() == eCallingApp.eToken)
                    {
                        // we need to store image file in different location to not botter user by
                        // SCAPs deleted image
                        BackupSignatureImage();
                    }

                    Logger.Log(EV.DoneBuildingCurrentUserData);
                }
                catch (Exception ex)
                {
                    // Any exception during loading is logged and swallowed. The object keeps
                    // whatever fields were filled before the throw, and the indent is undone in
                    // finally.
                    Logger.Log(EV.ExceptionWhenBuildingCurrentUserData(ex));
                }
                finally
                {
                    Logger.Unindent();
                }
            }
        }

        /// <summary>
        /// URL is assigned before DetermineLoginType, so a non-empty url yields LoginCompany and an
        /// empty one yields Login602ID, because IsSofaLogin is false here. Unlike the registry
        /// constructor, this one does not call Util.CheckInitialized.
        /// </summary>
        public CurrentUserData(string username, string password, string url)
        {
            this.UserName = username;
            this.Password = password;
            this.URL = url;
            this.IsSofaLogin = false;
            this.Remember = true;
            DetermineLoginType();
            BackupSignatureImage();
        }

        /// <summary>
        /// URL is null, so isSofaLogin alone picks between LoginSofa and Login602ID.
        /// </summary>
        private CurrentUserData(string username, string password, bool isSofaLogin)
        {
            this.UserName = username;
            this.Password = password;
            this.URL = null;
            this.IsSofaLogin = isSofaLogin;
            this.Remember = true;
            DetermineLoginType();
            BackupSignatureImage();
        }

        /// <summary>
        /// Roles is nulled before Forget runs, so Forget's Roles?.Clear() skips and a list shared
        /// with other objects is not emptied during finalization.
        /// </summary>
        ~CurrentUserData()
        {
            Logger.Log(EV.CUDDisposed);
            mRoles = null;
            Forget(false);
        }

        /// <summary>
        /// Precedence is a non-empty URL, then the Sofa flag, then the default. For example, URL
        /// "x" with IsSofaLogin true still gives LoginCompany.
        /// </summary>
        private void DetermineLoginType()
        {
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
        /// Reads the signature image path from the registry. It acts only when that path lies under
        /// the folder returned by Util.GetTempFolder(true); any other path, or null, is left as
        /// read.
        /// </summary>
        private void BackupSignatureImage()
        {
            this.SigImagePath = RegistrySettings.DocumentSignatures.SignatureImage_Direct;
            if (this.SigImagePath != null && this.SigImagePath.StartsWith(Util.GetTempFolder(true)))
            {
                // This is becauses ImageFileWriter is used for encoding signature jpg
                // which is saved to temp folder by default - but SCAP wipes temp..
                try
                {
                    Logger.Log(EV.SCAPSigCheckBackedUp);
                    
                    // Copy to safe location, did not use "Move" so it may restore to original (deletable) location
                    string safeLoc = Util.GetApplicationDataFolder();
                    if (String.IsNullOrEmpty(safeLoc))
                    {
                        Logger.Log(EV.NoAppDataCheckBackup);
                        return;
                    }
                    
                    string cleanName = Util.ExtractFileName(this.SigImagePath, true);
                    string dest = safeLoc + cleanName;
                    // The file is copied with overwrite to the file name taken from the temp path,
                    // appended to the application data folder.
                    System.IO.File.Copy(this.SigImagePath, dest, true);

                    // The registry is pointed at the copy before the temp file is deleted. If the
                    // delete throws, the registry already names the copy while SigImagePath still
                    // holds the temp path.
                    RegistrySettings.DocumentSignatures.SignatureImage_Direct = dest;
                    // remove temp
                    System.IO.File.Delete(this.SigImagePath);
                    this.SigImagePath = dest;

                    Logger.Log(EV.DoneSCAPSigCheckBackedUp);
                }
                catch (Exception ex)
                {
                    Logger.Log(EV.ExceptionWhenCheckBackingUp(ex));
                }
            }
        }

        /// <summary>
        /// A null login only clears AssociatedAppLogin and leaves the credentials, type and URL as
        /// they were. Otherwise, name and password are copied from the login first.
        /// </summary>
        public void AssociateWithAppLogin(AppLogin login, string urlOverride = null)
        {
            AssociatedAppLogin = login;
            if (login == null)
                return;
            UserName = login.Username;
            Password = login.Password;
            // The subclasses are tested in order OAuth, company, 602, Sofa. Any other AppLogin
            // becomes LoginFree.
            if (login as _AppLoginOAuth != null)
            {
                Type = LoginType.LoginOAuth;
                URL = urlOverride;
                return;
            }
            else if (login as AppLoginCompany != null)
            {
                // Type is set before URL because the Type setter would clear a URL assigned
                // earlier.
                Type = LoginType.LoginCompany;
                // URL precedence for company logins: the FFAuth LansaTro URL first, then
                // urlOverride, then the URL stored in the company login.
                if (!string.IsNullOrEmpty(FFAuth?.LansaTroUrl))
                {
                    URL = FFAuth.LansaTroUrl;
                }
                else if (!string.IsNullOrEmpty(urlOverride))
                {
                    URL = urlOverride;
                } 
                else
                {
                    URL = (login as AppLoginCompany).URL;
                }
                return;
            }
            else if (login as AppLogin602 != null)
            {
                Type = LoginType.Login602ID;
            }
            else if (login as AppLoginSofa != null)
            {
                Type = LoginType.LoginSofa;
            }
            else
            {
                Type = LoginType.LoginFree;
            }
            // For 602, Sofa and free logins the URL is urlOverride, which is null when the caller
            // omits it.
            URL = urlOverride; // sometime null..shrug.. 2-3 instances for eTokenPIN onlu
        }

        /// <summary>
        /// Checks the user has login to the seldetor ID service
        /// </summary>        
        /// <returns>True if yes, false if no</returns>
        public bool Has602ID()
        {
            // Only a Login602ID session with both a non-empty user name and a non-empty password
            // counts.
            return (
                Type == LoginType.Login602ID && // are we logging in to seldetor ID 
                !string.IsNullOrEmpty(UserName) && // Check the username
                !string.IsNullOrEmpty(Password) // Check the password
            );
        }

        /// <summary>
        /// Checks if the user's plan has expired. Works only with 602ID, but is safe to call
        /// without restrictions.
        /// </summary>
        /// <returns>True if yes, false if no</returns>
        public bool HasExpired()
        {
            // For every other login type this returns false whatever the account status is.
            return (
                Type == LoginType.Login602ID && // are we logging in to seldetor ID 
                this.AccountStatus == eAccountStatus.ExpiredTrial // user has expired plan
                );
        }

        public void Forget(bool RemoveFromRegistry)
        {
            Logger.Log(EV.BeingForgetting);
            Logger.Indent();
            // Setting Type to Login602ID also clears URL through its setter; the explicit
            // assignment below repeats that.
            Type = CurrentUserData.LoginType.Login602ID;
            URL = UserName = null;
            Password = null;
            Remember = false;
            LoginSkipped = false;
            // Clear empties the list instance handed to the Roles setter, not a copy.
            Roles?.Clear();
            QSPlan = -1;                        

            if (RemoveFromRegistry)
            {
                try
                {
                    Logger.Log(EV.AttemptToRemoveUserFromHKCU);
                    // Only the per-user registry entries are deleted. Machine-wide settings stay,
                    // so a later registry-loading constructor still picks them up.
                    RegistrySettings.Auth.DeleteFromHKCU();

                    Logger.Log(EV.RemovedUserFromHKCU);
                }
                catch (Exception ex)
                {
                    Logger.Log(EV.ExceptionWhenRemovingHKCU(ex));
                }
            }

            // This writes the field instead of the property because the setter would derive
            // LansatroAvailable from the sentinel. That flag is cleared explicitly a few lines
            // below.
            mSignerSubscriptionDays = -99999;
            // Going through the setter sets SignerSubscriptionSet to true, so the flag is cleared
            // on a later line; that assignment must stay after this one.
            SignerSubscriptionMode = SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID;
            SignerSubscriptionTrialDays = -99999;
            SignerSubscriptionSet = false;            
            AssociatedAppLogin = null;
            LansatroAvailable = false;
            // These fields are written directly, so their setters do not log here.
            mRemoteSigningAvailable = false;
            mRemoteSigningURL = null;

            mHasHSMCertManagementAvailable = false;
            FFAuth = null;
            Logger.Unindent();
            Logger.Log(EV.DoneBeingForgetting);
        }

        public string GetFullName(bool bReturnUnknownWhenEmpty=false)
        {
            // The first and last names are joined with a single space by Util.Join.
            string fullname = Util.Join(FirstName, LastName, " ");
            // Only when the joined name is empty or whitespace and the caller asked for it is the
            // localized "unknown" resource returned; otherwise the result may be empty.
            if (String.IsNullOrWhiteSpace(fullname) && bReturnUnknownWhenEmpty)
                return Properties.Resources.Unknown_Neutrum;

            return fullname;
        }

        /// <summary>
        /// Login602ID always counts as having a plan. For other types, a plan parsed from a role
        /// suffix such as 5 gives true, and the default -1 gives false.
        /// </summary>
        public bool HasQSPlan()
        {
            // since error with att list and no recipients it isn't right
            // deciding on QSPlan value
            if (Type == LoginType.Login602ID) return true;
            return (QSPlan >= 0);
        }

        /// <summary>
        /// True only after a mode was assigned, and only when that stored mode is not NOTPAID.
        /// </summary>
        public bool IsSignerSubscriptionAvailable()
        {
            return (SignerSubscriptionSet &&
                mSignerSubscriptionMode != SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID);
        }

        /// <summary>
        /// Payment is required for NOTPAID, EXPIRED and EXPIRED_TRIAL, and only once a mode has
        /// been set.
        /// </summary>
        public bool IsSignerSubscriptionPaymentRequired()
        {
            return (SignerSubscriptionSet &&
                    (
                        mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.NOTPAID ||
                        mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED ||
                        mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRED_TRIAL
                    )
                );
        }

        public bool IsSignerPurchaseAvailable()
        {
            // Every set mode except VALID allows a purchase, including TRIAL and EXPIRING.
            return (SignerSubscriptionSet && mSignerSubscriptionMode != SecustampPlainInfoParser.SignerSubscriptionMode.VALID);
        }

        /// <summary>
        /// SignerSubscriptionSet is not checked here. After Forget the mode is NOTPAID, so the
        /// result is false.
        /// </summary>
        public bool IsSignerSubscriptionInTrial()
        {
            return (
                mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.TRIAL ||
                mSignerSubscriptionMode == SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRING_TRIAL);
        }

        /// <summary>
        /// Determines appropriate signer purchase mode for PDF formfilling
        /// AddReqFlow. Initial will always use regular purchase, other modes
        /// will use extension under the hood.
        /// </summary>
        /// <returns></returns>
        public SignerSubcriptionPurchaseMode GetSignerSubscriptionPurchaseMode()
        {
            // TRIAL, EXPIRING_TRIAL and EXPIRING map to EXTENDING; every other value, VALID and
            // NOTPAID included, maps to INITIAL.
            switch (mSignerSubscriptionMode)
            {
                case SecustampPlainInfoParser.SignerSubscriptionMode.TRIAL:
                case SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRING_TRIAL:
                case SecustampPlainInfoParser.SignerSubscriptionMode.EXPIRING:
                    return SignerSubcriptionPurchaseMode.EXTENDING;
                default:
                    return SignerSubcriptionPurchaseMode.INITIAL;
            }
        }

        public bool CanAccessISDS()
        {
            if (Type == LoginType.Login602ID || Type == LoginType.LoginSofa)
            {
                return true;
            }
            // Company logins depend on the DataMailbox company feature; when CompanyFeatures is
            // null the result is false.
            if (Type == LoginType.LoginCompany)
            {
                if (RegistrySettings.CompanyFeatures != null)
                {
                    return RegistrySettings.CompanyFeatures.DataMailbox;
                }
            }
            // OAuth, free and agent login types always end here.
            return false;
        }

        /// <summary>
        /// Determines if the eToken feature is allowed for the current login type
        /// The result is theoretic and does NOT guarantee the feature will be working
        /// The theoretic result is if token stores certificate for external IdP eg. BankID..
        /// and the IdP is summoned..
        /// </summary>
        /// <returns></returns>
        public bool IsETokenAllowedForCurrentType()
        {
            // Company logins are always allowed. 602 and Sofa logins are allowed when their static
            // switches are true, and both switches return true. All other types give false.
            return (Type == LoginType.LoginCompany ||
                    (Type == LoginType.Login602ID && IsETokenAvailableFor602ID) ||
                    (Type == LoginType.LoginSofa && IsETokenAvailableForSofaLogin)
                   );
        }

        /// <summary>
        /// Dispatches on the parser's runtime type. The Secustamp branch returns early, and a
        /// parser of any other type changes nothing.
        /// </summary>
        public void GetDataFromLoginInfoParser(LoginInfoParser parser)
        {
            SecustampPlainInfoParser securesignParser = parser as SecustampPlainInfoParser;
            if (securesignParser != null)
            {
                this.FirstName = securesignParser.FirstName;
                this.LastName = securesignParser.LastName;
                this.TSCount = securesignParser.TSCount;
                Roles = securesignParser.Roles;                

                // Full is the baseline; it is downgraded to Trial below only when the subscription
                // is filled in this call and the parser reports a trial.
                this.AccountStatus = eAccountStatus.Full;
                // Only the first parse after construction or Forget fills the subscription. Later
                // parses still update names, counts and roles.
                if (!SignerSubscriptionSet) {
                    SignerSubscriptionMode = securesignParser.GetSignerSubscription();
                    try
                    {
                        // This runs after Roles was assigned, and the days setter overwrites
                        // LansatroAvailable. A role-based true becomes false when the days are
                        // below zero. If this call throws, the role-based value and the previous
                        // days stay.
                        SignerSubscriptionDays = securesignParser.GetSignerSubscriptionDays();
                    }
                    catch (Exception) { }
                    if (securesignParser.IsSignerSubscriptionInTrial())
                    {
                        this.AccountStatus = eAccountStatus.Trial;
                        try
                        {
                            SignerSubscriptionTrialDays = securesignParser.GetSignerSubscriptionTrialDays();
                        }
                        catch (Exception) { }
                    }
                    Logger.Log($"subscription set {SignerSubscriptionMode}");
                }
                else
                {
                    Logger.Log($"subscription not set from login api {SignerSubscriptionMode}");
                }


                return;
            }

            SofaLoginInfoParser sofaParser = parser as SofaLoginInfoParser;
            if (sofaParser != null)
            {                
                // The Roles setter may already set LansatroAvailable and QSPlan here; the loop
                // below parses the QSPlan suffix again.
                Roles = sofaParser.LoginInfo.UserAccountRoles;

                // The Sofa branch never sets Trial; it always reports Full.
                this.AccountStatus = eAccountStatus.Full;

                // Without an id.lansatro role the mode is not assigned here, so
                // SignerSubscriptionSet stays false for this Sofa login.
                if (!SignerSubscriptionSet)
                {
                    if (sofaParser.LoginInfo.UserAccountRoles != null)
                    {                        
                        // This is an exact match, while the Roles setter accepts any role starting
                        // with "id.lansatro".
                        if (sofaParser.LoginInfo.UserAccountRoles.Contains("id.lansatro"))
                        {
                            SignerSubscriptionMode = SecustampPlainInfoParser.SignerSubscriptionMode.VALID;
                        }
                        // The first remote role decides QSPlan and stops the loop, with the same
                        // suffix parsing as in the Roles setter. A null entry is not caught here,
                        // unlike in that setter.
                        foreach (string role in sofaParser.LoginInfo.UserAccountRoles)
                        {
                            if (role.StartsWith("id.qs-sofa-remote"))
                            {
                                Logger.Log($"parsing remote role:{role}");
                                int inx = role.LastIndexOf('-');
                                if (inx > 0)
                                {
                                    if (int.TryParse(role.Substring(inx + 1), out int plan))
                                    {
                                        QSPlan = plan;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With no roles, neither the mode nor QSPlan is touched, and
                        // SignerSubscriptionSet stays false.
                        Logger.Log("surprise: no roles received");
                    }
                }
                else
                {
                    Logger.Log($"subscription not set from login api {SignerSubscriptionMode}");
                }
            }
        }
    }
}
