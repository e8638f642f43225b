/*
 * Defines the shared state of a stored login (ID, alias, username, password, default flag, origin
 * and eToken flags) and converts it to and from an XML login element. One constructor builds a
 * login from an id and generates a GUID when the id is blank. The other reads the element's id
 * attribute and its alias, user, pass and default children, and decrypts the password when the
 * mode is ProtectedPassword. Subclasses call BuildBaseXML from their ToXml to write the same
 * children back, encrypting the password under the mode chosen by the caller. Equality first
 * matches on a non-empty ID, then falls back to comparing alias, username and password.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Interfaces;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Login
{
	public abstract class AppLogin : IMyXmlConvertible
	{
        /// <summary>
        /// Element and attribute names shared by the XML constructor and BuildBaseXML;
        /// StoredLoginXmlHelper also finds login elements by NODE_LOGIN and ATTR_TYPE, so a rename
        /// changes which existing files can be read.
        /// </summary>
        public const string NODE_ROOT = "logins";
        public const string NODE_LOGIN = "login";
        public const string NODE_ALIAS = "alias";
        public const string NODE_USER = "user";
        public const string NODE_PASS = "pass";
        public const string NODE_DEFAULT = "default";
        public const string NODE_VERIFYING_ENDPOINT = "verifyingEndpoint";

        public const string ATTR_TYPE = "type";
        public const string ATTR_ID = "id";
        
        protected string mAlias = null;
        protected string mUsername = null;
        protected string mPassword = null;
        protected bool mIsDefault = false;
        /// <summary>
        /// Backing field written only through the PresentInEToken setter, which also marks presence
        /// as resolved.
        /// </summary>
        private bool mPresentInEToken;


        public eVerifyingEndpoint LoginVerifyingEndpoint { get; private set; }    // enum eVerifyingEndpoint

        public AppLogin(string id)
        {
            // A null, empty or whitespace id yields a fresh GUID string, so a login built this way
            // always has a non-empty ID.
            if (String.IsNullOrWhiteSpace(id))
                GenerateNewID();
            else
                ID = id;

            // The setter flips eTokenPresenceResolved to true, so the next line must come after it
            // to leave presence unresolved.
            PresentInEToken = false;
            eTokenPresenceResolved = false;
        }
        public AppLogin(XmlElement el, LoginEncryptionMode encryptionMode)
        {
            PresentInEToken = false;
            eTokenPresenceResolved = false;

            if (el == null)
                return;

            // GetAttribute returns an empty string when the attribute is absent, which leaves ID
            // empty; BuildBaseXML then omits the id attribute, and Equals falls back to comparing
            // fields.
            ID = el.GetAttribute(ATTR_ID);
            mAlias = el.GetTextOfFirstNodeWithName(NODE_ALIAS);
            mUsername = el.GetTextOfFirstNodeWithName(NODE_USER);
            // A missing pass child leaves mPassword null, and the Password property reports that
            // as empty.
            string tmpPass = el.GetTextOfFirstNodeWithName(NODE_PASS);
            if (tmpPass != null)
            {
                // With ProtectedPassword the stored text goes to Util.Unprotect with the UTF-8
                // bytes of REG_ENT_APPLOGINS and the current-user scope, mirroring the
                // Util.Protect call in BuildBaseXML; any other mode takes the text as plain.
                mPassword = encryptionMode == LoginEncryptionMode.ProtectedPassword 
                    ? Util.Unprotect(tmpPass, Encoding.UTF8.GetBytes(Constants.REG_ENT_APPLOGINS), out _, DataProtectionScope.CurrentUser)
                    : tmpPass;
            }

            // Only presence matters: an empty default element, or one nested deeper, marks the
            // login as default.
            XmlNodeList x = el.GetElementsByTagName(NODE_DEFAULT);
            mIsDefault = x != null && x.Count > 0;
            Origin = eOrigin.File;
        }

        #region Properties
        /// <summary>
        /// Null backing fields read as empty strings, so Equals and callers can compare without
        /// null checks.
        /// </summary>
        public string Alias { get { return mAlias.StringOrEmpty(); } } 
		public string Username { get { return mUsername.StringOrEmpty(); } }
		public string Password { get { return mPassword.StringOrEmpty(); } }
        public bool IsDefault { get { return mIsDefault; } }
        [Obsolete("use Origin.Registry instead")]
        public bool IsLegacy { get => Origin == eOrigin.Registry; }
        [Obsolete("use Origin.File instead")]
        public bool LoadedFromFile { get { return Origin == eOrigin.File; } }

        [Obsolete]
        public bool eTokenPresenceResolved { get; protected set; }
        public bool PresentInEToken
        {
            get { return mPresentInEToken; }
            set
            {
                eTokenPresenceResolved = true;
                mPresentInEToken = value;
            }
        }
        public string ID { get; protected set; }
        public bool Edited { get; protected set; }
        public eOrigin Origin { get; protected set; }
        public bool eTokenTransferOffered { get; private set; }
        /// <summary>
        /// Maps the runtime subclass to the StoredLoginType name that is written as the type
        /// attribute; any other subclass gets an empty string.
        /// </summary>
        public string TypeString
        {
            get
            {
                if (this is AppLogin602)
                    return StoredLoginManager.StoredLoginType.SL_602.ToString();
                if (this is AppLoginSofa)
                    return StoredLoginManager.StoredLoginType.SL_SOFA.ToString();
                if (this is AppLoginCompany)
                    return StoredLoginManager.StoredLoginType.SL_COMPANY.ToString();

                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Blanks alias and credentials when the object is finalized; because this goes through
        /// EditCredentials, it also sets Edited.
        /// </summary>
        ~AppLogin()
		{
            Clear();
		}
        void GenerateNewID()
        {
            ID = Guid.NewGuid().ToString();
            Logger.DebugLog(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(239367) + ID);
        }

        /// <summary>
        /// Returns null when doc is null, so a subclass must check the result before adding its own
        /// children, as AppLoginSofa does.
        /// </summary>
        protected XmlElement BuildBaseXML(ref XmlDocument doc, StoredLoginManager.StoredLoginType type, LoginEncryptionMode desiredEncryptionMode)
        {
            if (doc == null)
                return null;

            XmlElement el = doc.CreateElement(NODE_LOGIN);
            el.SetAttribute(ATTR_TYPE, type.ToString());
            if (!string.IsNullOrEmpty(ID))
                el.SetAttribute(ATTR_ID, ID);

            // The alias element is written for every login, even when the alias is empty.
            var aliasEl = doc.CreateElement(NODE_ALIAS);
            aliasEl.AppendChild(doc.CreateTextNode(mAlias));
            el.AppendChild(aliasEl);

            if (!string.IsNullOrEmpty(mUsername))
            {
                var userEl = doc.CreateElement(NODE_USER);
                userEl.AppendChild(doc.CreateTextNode(mUsername));
                el.AppendChild(userEl);

                // The password is written only inside the username branch, so a password with no
                // username is not saved.
                if (!string.IsNullOrEmpty(mPassword))
                {
                    var passEl = doc.CreateElement(NODE_PASS);
                    // With ProtectedPassword the text node holds Util.Protect output, which the
                    // XML constructor reverses on load; with any other mode the plain password is
                    // written.
                    passEl.AppendChild(doc.CreateTextNode(desiredEncryptionMode == LoginEncryptionMode.ProtectedPassword
                        ? Util.Protect(mPassword, Constants.REG_ENT_APPLOGINS, DataProtectionScope.CurrentUser)
                        : mPassword));
                    el.AppendChild(passEl);
                }
            }

            if (mIsDefault)
                el.AppendChild(doc.CreateElement(NODE_DEFAULT));

            return el;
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
        /// Unlike SetAlias and SetDefault, this marks the login as Edited until ClearEditedFlag is
        /// called.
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

        public bool Equals(object obj)
        {
            return Equals(obj, true);
        }

        /// <summary>
        /// Objects of different runtime types are never equal. Two logins sharing a non-empty ID
        /// are equal at once, but differing IDs do not make them unequal: the method goes on to
        /// compare fields. For example, IDs "a" and "b" with the same alias, username and password
        /// still return true. All three fields are compared ignoring case, and the alias check is
        /// skipped when compareAliases is false.
        /// </summary>
        public virtual bool Equals(object obj, bool compareAliases)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            AppLogin applogin = (AppLogin)obj;
            if(!string.IsNullOrEmpty(ID))
                if(ID.Equals(applogin.ID))
                    return true;

            if (compareAliases)
            {
                if (!Alias.Equals(applogin.Alias, StringComparison.OrdinalIgnoreCase))
                    return false;
            }

            if (!Username.Equals(applogin.Username, StringComparison.OrdinalIgnoreCase))
                return false;
            if (!Password.Equals(applogin.Password, StringComparison.OrdinalIgnoreCase))
                return false;

            return true;
        }

		public void Clear()
		{
			EditCredentials(string.Empty, string.Empty);
			SetAlias(string.Empty);
		}

        public abstract XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode);
        public abstract ListViewItem ToListViewItem();
        public abstract bool EqualsToUserData(CurrentUserData userData);

        /// <summary>
        /// Company logins always qualify; 602 and Sofa logins qualify only when the matching static
        /// flag on CurrentUserData is set.
        /// </summary>
        public bool IsAcceptableByEToken()
        {
            return this is AppLoginCompany || (this is AppLogin602 && CurrentUserData.IsETokenAvailableFor602ID) || (this is AppLoginSofa && CurrentUserData.IsETokenAvailableForSofaLogin);
        }

        public void SetETokenTransferOffered()
        {
            eTokenTransferOffered = true;
        }

        public void SetVerifyingEndpoint(eVerifyingEndpoint endpoint)
        {
            // Logs alias, ID and the new endpoint before storing it.
            Logger.Log(string.Format(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(239396), Alias, ID, endpoint), Logger.Verbosity.DEFAULT);
            LoginVerifyingEndpoint = endpoint;            
        }

        /// <summary>
        /// Records where a login came from. The XML constructor sets File, while the id constructor
        /// leaves NotSet unless a subclass assigns Origin.
        /// </summary>
        public enum eOrigin
        {
            NotSet,
            Registry,
            File,
            LoginDialog,
            Settings
        }
    }
}
