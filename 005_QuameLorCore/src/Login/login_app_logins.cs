/*
 * Reads and writes a stored-login XML document and models the login entries it holds.
 * ParseStoredLoginsXml loads the XML and takes the root element's encryption attribute. It lets
 * ResolveEncryptionMode reconcile that attribute with the registry setting and report whether a
 * resave is needed. It then builds an AppLogin subclass for each login element according to its
 * type attribute. Each entry's constructor reads the shared child nodes through the AppLogin base
 * and unprotects the password when the mode is ProtectedPassword. BuildXmlDocument goes the other
 * way: it picks the mode from the registry, writes it on the root and asks each login for its
 * element via ToXml, which in AppLoginSofa starts from BuildBaseXML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;
using SecureBlackbox.Core;
using QuameLor.Core.Interfaces;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Login
{

    #region Login types

    /// <summary>
    /// Login entry of the Sofa type. Beyond the base fields it keeps a service environment, which
    /// is written to XML only when it is not Prod.
    /// </summary>
    public class AppLoginSofa : AppLogin
    {
        private const string NODE_ENV = "env";

        /// <summary>
        /// Left at the enum's default value when the XML has no env node or an unparsable one; the
        /// other constructors set it explicitly.
        /// </summary>
        private ServiceEnvironment _environment;

        public AppLoginSofa(XmlElement el, LoginEncryptionMode encryptionMode)
            : base(el, encryptionMode)
        {
            // The base constructor has already read the alias, user, password and default flag, so
            // with no element there is nothing more to read.
            if (el == null) return;

            string strEnv = el.GetTextOfFirstNodeWithName( NODE_ENV );
            if( !string.IsNullOrEmpty(strEnv) )
            {
                ServiceEnvironment pei;
                // The parse ignores case, so "prod" and "PROD" both match; Enum.TryParse also
                // accepts numeric text.
                if (Enum.TryParse(strEnv, true, out pei))
                {
                    _environment = pei;
                }
                else
                {
                    // On an unknown value the environment keeps its default, and only a log line
                    // records the problem.
                    Logger.Log("Unknown environment detected: " + Util.StringValueOrNullStr(strEnv) + "; env set to null for login " + this.Alias, Logger.Verbosity.DEFAULT);
                }
            }
        }

        /// <summary>
        /// Delegates with a null id, which makes the base constructor generate a new GUID.
        /// </summary>
        public AppLoginSofa(string alias, string username, string password, AppLogin.eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod)
            : this(null, alias, username, password, origin, bDefault, env)
        {}

        public AppLoginSofa(string id, string alias, string username, string password, AppLogin.eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod)
            : base(id)
        {
            // The alias falls back to the username when empty; for example, alias "" with username
            // "user1" gives alias "user1".
            mAlias = !string.IsNullOrEmpty(alias) ? alias : username;
            mUsername = username;
            mPassword = password;
            _environment = env;
            mIsDefault = bDefault;
            Origin = origin;
        }

        /// <summary>
        /// Builds a login from registry user data, always marked as default with Registry origin.
        /// If the data is null or not of the LoginSofa type, the object keeps only the GUID that
        /// base(null) generated.
        /// </summary>
        public AppLoginSofa(CurrentUserData registryLogin, string alias, ServiceEnvironment env) : base(null)
        {
            if (registryLogin == null || registryLogin.Type != CurrentUserData.LoginType.LoginSofa)
                return;

            mAlias = string.IsNullOrEmpty(alias) ? registryLogin.UserName : alias;
            mUsername = registryLogin.UserName;
            // The null-conditional call leaves mPassword null when the registry data has no
            // password.
            mPassword = registryLogin.Password?.ToString();
            _environment = env;
            mIsDefault = true;

            Origin = AppLogin.eOrigin.Registry;
        }

        /// <summary>
        /// Fills the account-info URL template with an environment name. The name is empty when no
        /// debug settings exist or the debug user environment is production; otherwise it is the
        /// lower-cased name of the debug environment.
        /// </summary>
        public static string GetAccInfoUrl()
        {
            string url = Constants.URLS.SOFA_ACCOUNT_INFO;
            string envStr = "";
            if (RegistrySettings.Debug != null && !RegistrySettings.Debug.UserEnv_IsPROD())
                envStr = RegistrySettings.Debug.UserEnv.ToString().ToLower();

            return string.Format(url, envStr);
        }

        /// <summary>
        /// Suffix for the list view type column: empty for Prod, otherwise the environment in
        /// parentheses with a leading space, e.g. " (X)" for a member named X.
        /// </summary>
        private string GetEnvString()
        {
            if(_environment == ServiceEnvironment.Prod)
                return string.Empty;
            return " (" + _environment +")";
        }

        public override bool EqualsToUserData(CurrentUserData userData)
        {
            if (userData == null) return false;
            // Usernames match when both are null or equal ignoring case; a null userData never
            // matches, as checked above.
            bool usernameEquals = (userData.UserName == null && mUsername == null) || (userData.UserName != null && userData.UserName.Equals(mUsername, StringComparison.OrdinalIgnoreCase));
            // Passwords match when both are null, or when the text of userData's password equals
            // mPassword ignoring case.
            bool passEquals = (userData.Password == null) ? (mPassword == null) : (mPassword != null && mPassword.Equals(userData.Password?.ToString(), StringComparison.OrdinalIgnoreCase));
            return usernameEquals && passEquals;
        }

        /// <summary>
        /// Updates only the fields given non-blank values, so null or whitespace keeps the current
        /// alias, username or password. Unlike EditCredentials, it leaves Edited unchanged.
        /// </summary>
        public void Change(string newAlias, string newUsername, string newPassword)
        {
            if (!string.IsNullOrWhiteSpace(newAlias))
                mAlias = newAlias;

            if (!string.IsNullOrWhiteSpace(newUsername))
                mUsername = newUsername;

            if (!string.IsNullOrWhiteSpace(newPassword))
                mPassword = newPassword;
        }

        public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            // Starts from the shared base element tagged SL_SOFA, which the parser maps back to
            // AppLoginSofa.
            XmlElement root = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_SOFA, desiredEncryptionMode);
            // BuildBaseXML returns null for a null document, and then nothing more is added.
            if (root != null)
            {
                // Prod is written as no env node at all.
                if (_environment != ServiceEnvironment.Prod )
                {
                    XmlElement el = doc.CreateElement(NODE_ENV);
                    el.AppendChild(doc.CreateTextNode(_environment.ToString()));
                    root.AppendChild(el);
                }
            }

            return root;
        }

        public override ListViewItem ToListViewItem()
        {
            // Columns are the alias, the type label with its environment suffix, the username and
            // a fixed mask in place of the password.
            var item = new ListViewItem(new string[] { mAlias, Resources.Login_Type_Sofa + GetEnvString(), Util.StringOrEmpty(mUsername), "***" });
            item.Font = new Font(item.Font, mIsDefault ? FontStyle.Bold : FontStyle.Regular);
            return item;
        }
    }

    #endregion

    /// <summary>
    /// Static helpers that convert between stored-login XML text and lists of login objects.
    /// </summary>
    public class StoredLoginXmlHelper
    {
        #region Parsing

        /// <summary>
        /// Returns the mode used to read the file's passwords and reports through resaveNeeded
        /// whether the file should be rewritten. A parsable attribute wins, and resaveNeeded is set
        /// when it differs from the registry mode, or from ProtectedPassword when the registry has
        /// no valid value. An unparsable attribute yields the fallback and always requests a
        /// resave. An exception leaves the mode as set so far, with no resave.
        /// </summary>
        public static LoginEncryptionMode ResolveEncryptionMode(string encryptionModeAttributeValue, LoginEncryptionMode fallbackEncryptionMode, out bool resaveNeeded)
        {
            LoginEncryptionMode encryptionMode = fallbackEncryptionMode;
            Logger.Log("START: encryption mode (default: " + fallbackEncryptionMode + ")", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                // BuildXmlDocument writes the attribute as a number, which Enum.TryParse accepts
                // just as it accepts a member name; null or empty text fails.
                if (Enum.TryParse(encryptionModeAttributeValue, out LoginEncryptionMode attributeEncryptionMode))
                {
                    encryptionMode = attributeEncryptionMode;
                    Logger.Log("Login encryption mode specified in login file: " + encryptionMode, Logger.Verbosity.DEFAULT);

                    string regPath_logins_encryption = Constants.Registry.Values.ENCRYPTION_PASSMGR;

                    // for legacy compatibility, look in HKLM first, then HKCU
                    int regEncryptionMode = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKLM(), Constants.Registry.Keys.Parts.SIGNER, -1);
                    // -1 is the default passed for an absent value. When the HKLM value is
                    // missing, HKCU is read instead and the logged path switches to the user
                    // value.
                    if (regEncryptionMode == -1)
                    {
                        regEncryptionMode = (int)Util.Registry_GetValue_Safe(Util.GetCallerHKCU(), Constants.Registry.Keys.Parts.SIGNER, -1);
                        regPath_logins_encryption = Constants.Registry.Values.ENCRYPTION_USER_PASSMGR;
                    }

                    // Enum.IsDefined rejects both the -1 sentinel and any number that is not a
                    // defined member.
                    if (Enum.IsDefined(typeof(LoginEncryptionMode), regEncryptionMode))
                    {
                        Logger.Log("Login encryption mode as specified in registry (" + regPath_logins_encryption + "): " + (LoginEncryptionMode)regEncryptionMode, Logger.Verbosity.DEFAULT);
                        // Example: the file says ProtectedPassword and the registry says
                        // NoEncryption. The file is still read as ProtectedPassword, and
                        // resaveNeeded is true so that BuildXmlDocument can rewrite it in the
                        // registry mode.
                        resaveNeeded = (encryptionMode != (LoginEncryptionMode)regEncryptionMode);
                        if (resaveNeeded) {
                            Logger.Log("Resave is needed due to encryption mode mismatch", Logger.Verbosity.DEFAULT);
                        }
                        else {
                            Logger.Log("Registry encryption mode match required login encryption mode", Logger.Verbosity.DEFAULT);
                        }
                    }
                    else
                    {
                        if (regEncryptionMode != -1)
                        {
                            Logger.Log("*** Invalid registry setting for login encryption mode (" + regEncryptionMode + ") at " + regPath_logins_encryption + ". Using default: " + LoginEncryptionMode.ProtectedPassword, Logger.Verbosity.DEFAULT);
                        }
                        // With no valid registry value, ProtectedPassword is the assumed target,
                        // the same default BuildXmlDocument uses.
                        resaveNeeded = encryptionMode != LoginEncryptionMode.ProtectedPassword;
                        if (resaveNeeded) {
                            Logger.Log("Resave is needed due to encryption mode default (" + LoginEncryptionMode.ProtectedPassword + ") being different", Logger.Verbosity.DEFAULT);
                        }
                        else {
                            Logger.Log("Default registry encryption mode match required login encryption mode", Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                else
                {
                    Logger.Log("Using predefined login encryption mode as configured in att xml att: " + Util.StringValueOrNullStr(encryptionModeAttributeValue) + " (for fallback use " + fallbackEncryptionMode + ")", Logger.Verbosity.DEFAULT);
                    encryptionMode = fallbackEncryptionMode;
                    // A missing or unparsable attribute means the file is read with the fallback
                    // mode and flagged so that a rewrite gives it an explicit attribute.
                    resaveNeeded = true;
                }
            }
            catch (Exception e)
            {
                Logger.Log("ERR: encryption mode detection: Using current value: " + fallbackEncryptionMode + "; exception: " + e, Logger.Verbosity.DEFAULT);
                resaveNeeded = false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("RESULT login encryption mode: " + encryptionMode, Logger.Verbosity.DEFAULT);
            }

            return encryptionMode;
        }

        /// <summary>
        /// Parses stored-login XML into login objects. Empty input or a missing root element
        /// returns an empty list with resaveNeeded false. Malformed XML throws from LoadXml to the
        /// caller, because only a finally block surrounds it.
        /// </summary>
        public static List<AppLogin> ParseStoredLoginsXml(string xml, LoginEncryptionMode fallbackEncryptionMode, out bool resaveNeeded)
        {
            Logger.Log("START: default encryption mode: " + fallbackEncryptionMode, Logger.Verbosity.DEFAULT);
            Logger.Indent();
            // Replaced by ResolveEncryptionMode's result once the root element is found.
            LoginEncryptionMode encryptionMode = LoginEncryptionMode.NoEncryption;
            List<AppLogin> logins = new List<AppLogin>();
            int cnt = 0;
            int legacy_cnt = 0;
            int company_cnt = 0;
            int sofa_cnt = 0;
            resaveNeeded = false;

            try
            {
                if (string.IsNullOrEmpty(xml))
                {
                    Logger.Log("XML string is empty - no login parsing performed", Logger.Verbosity.DEFAULT);
                    return logins;
                }

                Logger.DebugLog("Login Manager XML: " + xml.Length + " characters");

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);

                XmlNodeList attributes_root = doc.GetElementsByTagName(AppLogin.NODE_ROOT);
                if (attributes_root == null || attributes_root.Count == 0)
                {
                    Logger.Log("Body water node is missing", Logger.Verbosity.DEFAULT);
                    return logins;
                }

                // Only the first root element is consulted; a missing attribute gives an empty
                // string, which sends ResolveEncryptionMode down its fallback path with a resave
                // requested.
                string encryptionModeString = (attributes_root[0] as XmlElement)?.GetAttribute("encryption");

                encryptionMode = ResolveEncryptionMode(encryptionModeString, fallbackEncryptionMode, out resaveNeeded);

                // GetElementsByTagName searches the whole document, so login elements at any depth
                // are taken, not only direct children of the root.
                attributes_root = doc.GetElementsByTagName(AppLogin.NODE_LOGIN);
                foreach (XmlElement el in attributes_root)
                {
                    string typeString = el.GetAttribute(AppLogin.ATTR_TYPE);
                    if (string.IsNullOrEmpty(typeString))
                    {
                        Logger.Log("login without type found - skipping", Logger.Verbosity.DEFAULT);
                        continue;
                    }

                    // The type is matched against enum names ignoring case, and each of the three
                    // known types maps to its subclass. Every entry is decoded with the one
                    // document-wide mode.
                    if (typeString.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_602.ToString()))
                    {
                        legacy_cnt++;
                        cnt++;
                        logins.Add(new AppLogin602(el, encryptionMode));
                    }
                    else if (typeString.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_COMPANY.ToString()))
                    {
                        company_cnt++;
                        cnt++;
                        logins.Add(new AppLoginCompany(el, encryptionMode));
                    }
                    else if (typeString.EqualsIgnoreCase(StoredLoginManager.StoredLoginType.SL_SOFA.ToString()))
                    {
                        sofa_cnt++;
                        cnt++;
                        logins.Add(new AppLoginSofa(el, encryptionMode));
                    }
                    else
                    {
                        Logger.Log("Unknown login type: " + typeString + " - skipping", Logger.Verbosity.DEFAULT);
                    }
                }
                if (cnt == 0)
                {
                    Logger.Log("OK: No logins parsed", Logger.Verbosity.DEFAULT);
                }
                else
                {
                    Logger.Log("OK: " + cnt + " logins parsed (" + sofa_cnt + " SofaID logins, " + legacy_cnt + " 602ID logins, " + company_cnt + " company logins)", Logger.Verbosity.DEFAULT);
                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("DONE: Loading stored logins.", Logger.Verbosity.DEFAULT);
            }

            return logins;

        }

        #endregion

        #region Building

        /// <summary>
        /// Serializes logins under an element named rootName. The mode is taken from the registry,
        /// machine key first and then user key, and defaults to ProtectedPassword. Each item's
        /// ToXml receives this mode, and null elements are skipped. A null list gives a root that
        /// carries only the attribute.
        /// </summary>
        public static XmlDocument BuildXmlDocument<T>(List<T> logins, string rootName) where T : IMyXmlConvertible
        {
            Logger.Log("START: " + (logins == null ? 0 : logins.Count) + " logins, root name '" + rootName +"'", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            LoginEncryptionMode encryptionMode = LoginEncryptionMode.ProtectedPassword;

            try
            {
                string regPath_logins_encryption = Constants.Registry.Values.ENCRYPTION_PASSMGR;

                // for legacy compatibility, look in HKLM first, then HKCU
                int regEncryptionMode = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.SIGNER, Constants.Registry.Keys.Parts.SIGNER, -1);
                if (regEncryptionMode == -1)
                {
                    regEncryptionMode = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.SIGNER, Constants.Registry.Keys.Parts.SIGNER, -1);
                    regPath_logins_encryption = Constants.Registry.Values.ENCRYPTION_USER_PASSMGR;
                }

                if (Enum.IsDefined(typeof(LoginEncryptionMode), regEncryptionMode))
                {
                    Logger.Log("Login encryption mode as specified in registry (" + regPath_logins_encryption + "): " + (LoginEncryptionMode)regEncryptionMode, Logger.Verbosity.DEFAULT);
                    encryptionMode = (LoginEncryptionMode)regEncryptionMode;
                }
                else if (regEncryptionMode != -1)
                {
                    Logger.Log("*** Invalid registry setting for login encryption mode (" + regEncryptionMode + ") at " + regPath_logins_encryption + ". Using default: " + LoginEncryptionMode.ProtectedPassword, Logger.Verbosity.DEFAULT);
                }

                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement(rootName);
                // Stored as the integer value rather than the name; ResolveEncryptionMode parses
                // either form.
                root.SetAttribute("encryption", ((int)encryptionMode).ToString() );
                if (logins != null)
                {
                    foreach (T lg in logins)
                    {
                        XmlElement el = lg.ToXml(ref doc, encryptionMode);
                        if (el != null)
                            root.AppendChild(el);
                    }
                }
                doc.AppendChild(root);
                return doc;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("DONE: Building login xml", Logger.Verbosity.DEFAULT);
            }
        }

        #endregion


    }

    /// <summary>
    /// Base for stored logins. It holds the alias, username, password, default flag, ID and origin,
    /// reads the shared nodes from XML and writes them back through BuildBaseXML. Subclasses add
    /// their own nodes, list view row and user-data comparison.
    /// </summary>
    public abstract class AppLogin : IMyXmlConvertible
    {
        public enum eOrigin
        {
            NotSet = 0,
            Registry,
            File,
            LoginDialog,
            Settings 
        }

        #region Login Types
        public const string NODE_ROOT = "logins";
        public const string NODE_LOGIN = "login";

        public const string NODE_ALIAS = "alias";
        public const string NODE_USER = "user";
        public const string NODE_PASS = "pass";
        public const string NODE_DEFAULT = "default";
        public const string NODE_VERIFYING_ENDPOINT = "verifyingEndpoint";
        public const string ATTR_TYPE = "type";
        public const string ATTR_ID = "id";
        #endregion

        /// <summary>
        /// Set only through SetVerifyingEndpoint; this code neither reads it from XML nor writes it
        /// to XML.
        /// </summary>
        private eVerifyingEndpoint _verifyingEndpoint;

        public eVerifyingEndpoint LoginVerifyingEndpoint
        {
            get => _verifyingEndpoint;
            private set => _verifyingEndpoint = value;
        }

        protected string mAlias;
        /// <summary>
        /// Public accessors pass the raw fields through Util.StringOrEmpty, and Equals compares
        /// these accessor values rather than the fields.
        /// </summary>
        public string Alias { get { return Util.StringOrEmpty(mAlias); } }

        protected string mUsername;
        public string Username { get { return Util.StringOrEmpty(mUsername); } }

        protected string mPassword;
        public string Password { get { return Util.StringOrEmpty(mPassword); } }

        protected bool mIsDefault;
        public bool IsDefault { get { return mIsDefault; } }

        [Obsolete("use Origin.Registry instead")]
        public bool IsLegacy { get { return Origin == eOrigin.Registry; } }

        [Obsolete("use Origin.File instead")]
        public bool LoadedFromFile { get { return Origin == eOrigin.File; } }

        [Obsolete]
        public bool eTokenPresenceResolved { get; protected set; } //deprecated

        private bool _PresentInEToken;

        public bool PresentInEToken
        {
            get { return _PresentInEToken; }
            // Assigning a value also marks presence as resolved, which is why the constructors
            // reset the resolved flag right after assigning false.
            set { eTokenPresenceResolved = true; _PresentInEToken = value; }
        }

        private string _ID;

        public string ID
        {
            get { return _ID; }
            protected set => _ID = value;
        }

        public bool Edited { get; protected set; }

        public eOrigin Origin { get; protected set; }

        public bool eTokenTransferOffered { get; private set; }

        /// <summary>
        /// Yields the same enum name that the parser matches on; any other subclass gives an empty
        /// string.
        /// </summary>
        public string TypeString
        {
            get
            {
                if (this is AppLogin602)
                    return StoredLoginManager.StoredLoginType.SL_602.ToString();
                else if( this is AppLoginSofa)
                    return StoredLoginManager.StoredLoginType.SL_SOFA.ToString();
                else if (this is AppLoginCompany)
                    return StoredLoginManager.StoredLoginType.SL_COMPANY.ToString();

                return string.Empty;
            }
        }

        public abstract XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode);
        public abstract ListViewItem ToListViewItem();
        public abstract bool EqualsToUserData(CurrentUserData userData);

        /// <summary>
        /// When the object is finalized, Clear blanks the credentials and the alias.
        /// </summary>
        ~AppLogin()
        {
            this.Clear();
        }

        /// <summary>
        /// A null or blank id gets a freshly generated GUID string.
        /// </summary>
        public AppLogin(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                GenerateNewId();
            else
                ID = id;

            PresentInEToken = false;
            eTokenPresenceResolved = false;
        }

        /// <summary>
        /// With a null element only the eToken flags are set and ID stays null. An element without
        /// an id attribute gives an empty ID, because GetAttribute returns an empty string.
        /// </summary>
        public AppLogin(XmlElement el, LoginEncryptionMode encryptionMode)
        {
            PresentInEToken = false;
            eTokenPresenceResolved = false;

            if (el == null) return;
            ID = el.GetAttribute(AppLogin.ATTR_ID);
            mAlias = el.GetTextOfFirstNodeWithName(NODE_ALIAS);
            mUsername = el.GetTextOfFirstNodeWithName(NODE_USER);
            string pass = el.GetTextOfFirstNodeWithName(NODE_PASS);
            if (pass != null)
            {
                bool unused;
                // With ProtectedPassword, the pass text is unprotected with the UTF-8 bytes of
                // Constants.REG_ENT_APPLOGINS, the same constant BuildBaseXML passes to
                // Util.Protect. In any other mode the text is used as it is.
                mPassword = (encryptionMode == LoginEncryptionMode.ProtectedPassword ? 
                    Util.Unprotect(pass, Encoding.UTF8.GetBytes(Constants.REG_ENT_APPLOGINS), out unused) : 
                    pass);
            }
            XmlNodeList def = el.GetElementsByTagName(NODE_DEFAULT);
            // The mere presence of a default node marks the login as default; the node's content
            // is not read.
            mIsDefault = (def != null && def.Count > 0);
            Origin = eOrigin.File;
        }

        private void GenerateNewId()
        {
            _ID = System.Guid.NewGuid().ToString();
            Logger.DebugLog("No ID in stored credentials. New ID generated: " + _ID);
        }

        /// <summary>
        /// Builds the element every subclass shares. It holds the type attribute, the id when set,
        /// the alias always, the user only when non-empty and an empty default node when the login
        /// is default. The pass node is written only when both the username and the password are
        /// non-empty, so a password without a username is dropped.
        /// </summary>
        protected XmlElement BuildBaseXML(ref XmlDocument doc, StoredLoginManager.StoredLoginType type, LoginEncryptionMode desiredEncryptionMode)
        {
            // A null document returns null, which callers such as AppLoginSofa.ToXml check for.
            if (doc == null) return null;
            XmlElement root = doc.CreateElement(AppLogin.NODE_LOGIN);
            root.SetAttribute(ATTR_TYPE, type.ToString());
            if( !string.IsNullOrEmpty(ID) )
                root.SetAttribute(ATTR_ID, ID);

            XmlElement el = doc.CreateElement(NODE_ALIAS);
            el.AppendChild(doc.CreateTextNode(mAlias));
            root.AppendChild(el);
            if (!string.IsNullOrEmpty(mUsername))
            {
                XmlElement el2 = doc.CreateElement(NODE_USER);
                el2.AppendChild(doc.CreateTextNode(mUsername));
                root.AppendChild(el2);
                if (!string.IsNullOrEmpty(mPassword))
                {
                    XmlElement el3 = doc.CreateElement(NODE_PASS);
                    // In ProtectedPassword mode the password is protected with CurrentUser scope;
                    // in other modes it is written as plain text.
                    el3.AppendChild(doc.CreateTextNode( desiredEncryptionMode == LoginEncryptionMode.ProtectedPassword ? 
                        Util.Protect(mPassword, Constants.REG_ENT_APPLOGINS, DataProtectionScope.CurrentUser) : 
                        mPassword));
                    root.AppendChild(el3);
                }
            }
            if (mIsDefault)
            {
                root.AppendChild(doc.CreateElement(NODE_DEFAULT));
            }

            return root;
        }

        public void SetDefault(bool isDefault)
        {
            mIsDefault = isDefault;
        }

        public void SetAlias(string alias)
        {
            mAlias = alias;
        }

        public override string ToString()
        {
            return mAlias;
        }

        /// <summary>
        /// Sets both credentials unconditionally, nulls included, and raises Edited until
        /// ClearEditedFlag is called.
        /// </summary>
        public void EditCredentials(string username, string password)
        {
            mUsername = username;
            mPassword = password;
            Edited = true;
        }

        public void ClearEditedFlag()
        {
            Edited = false;
        }

        /// <summary>
        /// Compares with aliases included.
        /// </summary>
        public bool Equals(object obj)
        {
            return Equals(obj, true);
        }

        /// <summary>
        /// The exact runtime types must match. Equal non-empty IDs decide true at once. Otherwise
        /// the comparison falls through to the alias (when requested), the username and the
        /// password, all ignoring case. Example: two logins with different IDs but the same alias,
        /// user and password compare equal.
        /// </summary>
        public virtual bool Equals(object obj, bool compareAliases)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            AppLogin a = (AppLogin)obj;
            if( !string.IsNullOrEmpty(ID) )
            {
                if (ID.Equals(a.ID))
                {
                    return true;
                }
            }
            if (compareAliases)
            {
                if (!Alias.Equals(a.Alias, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            if (!Username.Equals(a.Username, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!Password.Equals(a.Password, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blanks the credentials through EditCredentials, so Edited becomes true as well.
        /// </summary>
        public void Clear()
        {
            EditCredentials(string.Empty, string.Empty);
            SetAlias(string.Empty);
        }
        
        /// <summary>
        /// Company logins always qualify; 602 and Sofa logins qualify only when CurrentUserData
        /// reports eToken support for that type.
        /// </summary>
        public bool IsAcceptableByEToken()
        {
            return (this is AppLoginCompany) || 
                   (this is AppLogin602 && CurrentUserData.IsETokenAvailableFor602ID) || 
                   (this is AppLoginSofa && CurrentUserData.IsETokenAvailableForSofaLogin);
        }

        public void SetETokenTransferOffered()
        {
            eTokenTransferOffered = true;
        }

        public void SetVerifyingEndpoint(eVerifyingEndpoint endpoint)
        {
            // Logs the alias, ID and endpoint before storing the endpoint.
            Logger.Log($"Setting verifying endpoint for {Alias}: {ID}: {endpoint}", Logger.Verbosity.DEFAULT);
            LoginVerifyingEndpoint = endpoint;
        }
    }
}
