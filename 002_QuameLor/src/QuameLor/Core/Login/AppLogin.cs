using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

using QuameLor.Core.Logging;
using QuameLor.Core.Interfaces;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.Login
{
    /// <summary>
    /// This is the base data model for logins used in LM P3.
    /// 
    /// Each login has a unique alias chosen by the user. The login may also have an ID (optional).
    /// If the login has an ID, the <see cref="AppLogin.Equals(object)"/> method will prioritize this ID to recognized two logins as the same
    /// instead of checking the user credentials.
    /// </summary>
    public abstract class AppLogin : IMyXmlConvertible
	{
		#region Types

		/// <summary>
		/// Origin of the login data within the app.
		/// [*Important*] If adding more, please make sure to append ONLY at the end of the enum!
		/// 			  Otherwise it is NOT going to be serialized correctly because the <see cref="LoginEncryptionMode"/> 
		/// 		     serialization depends on the underlying int values!
		/// </summary>
		public enum eOrigin
		{
			/// <summary>
			/// Zero is the value an unassigned Origin has.
			/// </summary>
			NotSet = 0,
			Registry, // was created from the Registry (account data found in this PC's registry)
			File, // was created from an XML file (login file on this PC)
			LoginDialog, // was created by LoginDialog during Login process
			Settings, // was created in the SettingsDialog
		}

		#endregion

		#region Constants
		/// <summary>
		/// The root node name to use in XML with an array of logins within it.
		/// </summary>
		/// <remarks>
	    /// <code>
		///	[root node name]
		///		[login_node]
		///		[login_node]
		///		[login_node]
		///	[/root node name]
		/// </code>
		/// </remarks>
		public const string NODE_ROOT = "logins";
        /// <summary>
        /// The login node name to use in XML to mark the start of a login object definition.
        /// </summary>
        /// <remarks>Each login node has a type (see 'Login.Login_type_XYZ' resources) 
        /// and an ID (an automatically generated GUID, see 'AppLogin.ID').
        /// <code>
        /// [login_node type='type_name' id='login_id']
        ///     [alias]alias[/alias]
        ///     [user]user[/user]
        ///     [pass]pass[/pass]
        ///     [default/default]
        ///     [url]url[/url]
        /// [/login_node]
        /// </code>
        /// </remarks>
        public const string NODE_LOGIN = "login";
		/// <summary>
		/// The alias node name to use in XML to denote the alias of the enclosing <see cref="NODE_LOGIN"/>.
		/// </summary>
		public const string NODE_ALIAS = "alias";
		/// <summary>
		/// The user node name to use in XML to denote the username of the enclosing <see cref="NODE_LOGIN"/>.
		/// </summary>
		public const string NODE_USER = "user";
		/// <summary>
		/// The pass node name to use in XML to denote the password of the enclosing <see cref="NODE_LOGIN"/>.
		/// </summary>
		public const string NODE_PASS = "pass";
		/// <summary>
		/// The default node name to use in XML to denote an indicator if enclosing <see cref="NODE_LOGIN"/> is the default one.
		/// </summary>
		public const string NODE_DEFAULT = "default";
        /// <summary>
        /// The verifying endpoint node name to use in XML to denote the verifying endpoint in an enclosing <see cref="NODE_LOGIN"/>.
        /// </summary>
        public const string NODE_VERIFYING_ENDPOINT = "verifyingEndpoint";
        /// <summary>
        /// The attribute type to use in XML to denote the type of login in the tag <see cref="NODE_LOGIN"/>.
        /// </summary>
        public const string ATTR_TYPE = "type";
        /// <summary>
        /// The attribute ID to use in XML to denote the unique identifier of the login in a tag <see cref="NODE_LOGIN"/>
        /// </summary>
        public const string ATTR_ID = "id";
		/// <summary>
		/// The text for a list view item used for empty list item.
		/// </summary>
		protected const string LVI_TEXT_NONE = "---";

		#endregion

		#region Variables

		private eVerifyingEndpoint mLoginVerifyingEndpoint;
		/// <summary>
        /// The alias to be used to refer to this Login.
        /// </summary>
        private string mAlias;
		/// <summary>
		/// The user name.
		/// </summary>
		protected string mUserName;
        /// <summary>
        /// The password to authenticate via <see cref="mUserName"/>.
        /// </summary>
        protected string mPassword;
        /// <summary>
        /// Indicates whether this Login is a default one.
        /// If is, requests will be sent automatically to it up unless the user specifies an alias of another Login.
        /// </summary>
        private bool mIsDefault;
		/// <summary>
		/// Indicates whether the login has been edited.
		/// </summary>
		private bool mEdited;
        /// <summary>
        /// Indicates whether this Login is present in an eToken device.
        /// </summary>
        private bool mPresentInEToken;
        /// <summary>
        /// ID of this login. Can be NULL if the login doesn't have an ID (usually used for login delete).
        /// </summary>
        private string mID;
		/// <summary>
		/// Idicates whether this LM instance has already offered to transfer this <see cref="AppLogin"/> to eToken.
		/// </summary>
		private bool mETokenTransferOffered;

        #endregion

        #region Constructors/Destructor

        /// <summary>
        /// Can be used for login deletion
        /// </summary>
        /// <param name="id"><see cref="mID"/></param>
        public AppLogin(string id)
        {
            // if ID hasn't been specified (not a valid UUID)
			if (string.IsNullOrWhiteSpace(id))
			{
				// generate a new ID
				ID = Guid.NewGuid().ToString();
				Logger.DebugLog($"AppLogin.ctor: generating new ID {ID}");
			}
			else
			{
				ID = id;
			}

			PresentInEToken = false;
        }

        public AppLogin(XmlElement el, LoginEncryptionMode encryptionMode)
        {
            PresentInEToken = false;
            // A null element leaves ID null, every field unset and Origin at NotSet.
            if (el == null) return;

			// set login ID (to mark this login as "same" even if the login credentials have been changed)
			ID = el.GetAttribute(ATTR_ID);

			Alias = el.GetTextOfFirstNodeWithName(NODE_ALIAS);
			mUserName = el.GetTextOfFirstNodeWithName(NODE_USER);
			var storedPassword = el.GetTextOfFirstNodeWithName(NODE_PASS);
			// With no pass node, mPassword stays unset.
			if (storedPassword != null)
			{
				bool unprotectedSuccessfully;
				// ProtectedPassword decrypts with DPAPI in CurrentUser scope, using the UTF-8
				// bytes of REG_ENT_APPLOGINS as entropy. BuildBaseXML protects with the same
				// constant and scope, so changing either on one side only leaves saved passwords
				// unreadable. A file protected by one Windows user cannot be decrypted under
				// another.
				mPassword = (encryptionMode == LoginEncryptionMode.ProtectedPassword) ? 
					Util.Unprotect(storedPassword, System.Text.Encoding.UTF8.GetBytes(Constants.REG_ENT_APPLOGINS), out unprotectedSuccessfully, 
					DataProtectionScope.CurrentUser) : 
					storedPassword;
			}

            XmlNodeList defaultNodes = el.GetElementsByTagName(NODE_DEFAULT);
            // Only the presence of the element counts, not its content. BuildBaseXML writes it as
            // an empty element.
            IsDefault = (defaultNodes != null && defaultNodes.Count > 0);

            // Set here for every XML-loaded login. Subclass constructor bodies run after this and
            // may still change fields.
            Origin = eOrigin.File;
        }

        /// <summary>
        /// Destructor, also clears the data of oneself.
        /// </summary>
        ~AppLogin()
        {
            Clear();
        }

		/// <summary>
		/// States which <see cref="LoginVerifyingEndpoint"/> is required for service access using this <see cref="AppLogin"/>
		/// </summary>
		public eVerifyingEndpoint LoginVerifyingEndpoint
		{
			get
			{
				return mLoginVerifyingEndpoint;
			}
			set
			{
				// Logged on every assignment, including those made while parsing XML.
				Logger.Log($"Setting {nameof(LoginVerifyingEndpoint)} of '{Alias}' (ID:'{ID}') to '{value}'", Logger.Verbosity.DEFAULT);
				mLoginVerifyingEndpoint = value;
			}
		}

        /// <summary>
        /// Alias of this login.
        /// </summary>
        public string Alias { 
            get
            {
                return Util.StringOrEmpty(mAlias);
            }
            set
            {
	            mAlias = value;
            }
        }

        /// <summary>
        /// Username of this login.
        /// </summary>
        public string Username { 
            get
            {
                return Util.StringOrEmpty(mUserName);
            }
            set
            {
	            mUserName = value;
            }
        }

		/// <summary>
        /// Password of this login.
        /// </summary>
        public string Password { 
            get
            {
                return Util.StringOrEmpty(mPassword);
            }
            set
            {
	            mPassword = value;
            }
        }

        /// <summary>
        /// Toggles whether this login is a default one.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return mIsDefault;
            }
            set
            {
                mIsDefault = value;
            }
        }

        /// <summary>
        /// Property by which it is determined whether this login was loaded from the Registry (legacy) or from a login file.
        /// Generally the login from file is preferred, but in the transition period legacy logins may take place.
        /// </summary>
        [Obsolete("use Origin.Registry instead")]
        public bool IsLegacy
        {
            get
            {
	            return Origin == eOrigin.Registry;
            }
        }

        /// <summary>
        /// Property by which it is determined whether this login was loaded from a login file.
        /// Generally the login from file is preferred, but in the transition period legacy logins may take place.
        /// </summary>
        [Obsolete("use Origin.File instead")]
        public bool LoadedFromFile
        {
	        get
	        {
		        return Origin == eOrigin.File;
	        }
        }

        /// <summary>
        /// Property by which it is determined whether the login is present in an eToken device.
        /// </summary>
        public bool PresentInEToken
        {
	        get
	        {
		        return mPresentInEToken;
	        }
	        set
	        {
		        mPresentInEToken = value;
	        }
        }

        /// <summary>
        /// A unique identifier of the login.
        /// It is used to mark the login as "same" even if the login alias changes etc.
        /// </summary>
        public string ID
        {
	        get
	        {
		        return mID;
	        }
	        set
	        {
		        mID = value;
	        }
        }

		/// <summary>
		/// Value indicating whether the login has been edited.
		/// </summary>
		public bool Edited
		{
			get
			{
				return mEdited;
			}
			protected set
			{
				mEdited = value;
			}
		}

		/// <summary>
		/// Property by which it is determined whether this login was loaded from the Registry (legacy) or from a login file.
		/// Generally the login from file is preferred, but in the transition period legacy logins may take place.
		/// </summary>
        public eOrigin Origin { get; set; }

		public bool eTokenTransferOffered
		{
			get
			{
				return mETokenTransferOffered;
			}
			set
			{
				mETokenTransferOffered = value;
			}
		}

		/// <summary>
		/// Returns a string representation of this login type
		/// </summary>
		public string TypeString
		{
			get
			{
				// Only the three known subclasses map to a type; any other subclass yields an
				// empty string.
				if (this as AppLogin602 != null)
				{
					return StoredLoginManager.StoredLoginType.SL_602.ToString();
				}
				if (this as AppLoginSofa != null)
				{
					return StoredLoginManager.StoredLoginType.SL_SOFA.ToString();
				}
				if (this as AppLoginCompany != null)
				{
					return StoredLoginManager.StoredLoginType.SL_COMPANY.ToString();
				}

				return string.Empty;
			}
		}

		#endregion

		#region Functions

		public abstract XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode);

		public abstract ListViewItem ToListViewItem(object tag);

		public abstract bool EqualsToUserData(CurrentUserData userData);

		protected XmlElement BuildBaseXML(ref XmlDocument doc, StoredLoginManager.StoredLoginType type, LoginEncryptionMode desiredEncryptionMode)
		{
			// Callers check for this null before adding their own nodes.
			if (doc == null)
			{
				return null;
			}

			XmlElement node_login = doc.CreateElement(NODE_LOGIN);
			node_login.SetAttribute(AppLogin602.ATTR_TYPE, type.ToString());
			// An empty ID writes no id attribute, which is what the XML constructor reads back as
			// an empty ID.
			if (!string.IsNullOrEmpty(ID))
			{
				// ID is supposed to exist for a valid login
				node_login.SetAttribute(AppLogin.ATTR_ID, ID);  
			}

			XmlElement node_alias = doc.CreateElement(NODE_ALIAS);
			node_alias.AppendChild(doc.CreateTextNode(mAlias));
			node_login.AppendChild(node_alias);

			// The password is nested under the username check, so a password without a username is
			// never written and is lost on the next load.
			if (!string.IsNullOrEmpty(mUserName))
			{
				XmlElement node_user = doc.CreateElement(NODE_USER);
				node_user.AppendChild(doc.CreateTextNode(mUserName));
				node_login.AppendChild(node_user);

				if (!string.IsNullOrEmpty(mPassword))
				{
					XmlElement node_pass = doc.CreateElement(NODE_PASS);
                    node_pass.AppendChild(doc.CreateTextNode(
						(desiredEncryptionMode == LoginEncryptionMode.ProtectedPassword) ? Util.Protect(mPassword, Constants.REG_ENT_APPLOGINS, DataProtectionScope.CurrentUser) : mPassword
						));
					node_login.AppendChild(node_pass);
				}
			}

			if (IsDefault)
			{
				// Written only when default; absence on load means not default.
				node_login.AppendChild(doc.CreateElement(NODE_DEFAULT));
			}

			return node_login;
		}

		/// <summary>
		/// The main purpose is to represent the alias in the ListView etc.
		/// </summary>
		public override string ToString()
        {
            return Alias;
        }

		public void EditCredentials(string username, string password)
		{
			mUserName = username;
			mPassword = password;
			Edited = true;
		}

		public void ClearEditedFlag()
		{
			Edited = false;
		}

		/// <summary>
		/// The one-argument form always includes aliases in the comparison.
		/// </summary>
		public bool Equals(object obj)
		{
			return Equals(obj, true);
		}

        /// <summary>
        /// Compares this login with another one.
        /// </summary>
        /// <param name="obj">the other login to compare with</param>
        /// <param name="compareAliases">Determines whether aliases are important in the comparison</param>
        /// <returns><c>TRUE</c> if the logins are the same (aliases and all), else <c>FALSE</c></returns>
        public virtual bool Equals(object obj, bool compareAliases)
        {
            // Exact runtime types must match, so logins of different subclasses are never equal
            // even with identical credentials.
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            AppLogin otherLogin = (AppLogin) obj;

			// priority to ID
			if (!string.IsNullOrEmpty(ID))
			{
				// an <login> element in the XML has an ID -> use it
				if (ID.Equals(otherLogin.ID))
				{
					return true;
				}
			}

			// With compareAliases false, two logins differing only in alias are equal.
			if (compareAliases)
			{
				// have aliases? (legacy logins don't)
				if (!this.Alias.Equals(otherLogin.Alias, StringComparison.OrdinalIgnoreCase))
				{
					// different aliases -> logins not the same
					return false;
				}
			}

			// compare user credentials
	        if (!this.Username.Equals(otherLogin.Username, StringComparison.OrdinalIgnoreCase))
	        {
		        // different usernames, passwords or envs -> logins not the same
		        return false;
	        }
	        if (!this.Password.Equals(otherLogin.Password, StringComparison.OrdinalIgnoreCase))
	        {
		        // different usernames, passwords or envs -> logins not the same
		        return false;
	        }

            // deep down we can't tell them apart
            return true;
        }

        /// <summary>
        /// Clears the data of this login. Similar to a destructor.
        /// </summary>
        public void Clear()
        {
	        // Going through EditCredentials also sets Edited to true. ID, IsDefault and Origin are
	        // left as they are.
	        EditCredentials(string.Empty, string.Empty);
	        mAlias = string.Empty;
        }

		/// <summary>
		/// Determines whether the data source for this Login is legitimate enough to be set into an eToken device.
		/// </summary>
		/// <returns><c>TRUE</c> if the data source is legitimate enough, else <c>FALSE</c></returns>
		public bool IsAcceptableByEToken()
		{
			// Company logins are always acceptable. A 602 login is accepted only when
			// IsETokenAvailableFor602ID is set, and a SOFA login only when
			// IsETokenAvailableForSofaLogin is set. Any other subclass is rejected.
			if (this as AppLoginCompany == null)
			{
				if (this as AppLogin602 == null || !CurrentUserData.IsETokenAvailableFor602ID)
				{
					if (this as AppLoginSofa != null)
					{
						return CurrentUserData.IsETokenAvailableForSofaLogin;
					}

					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Sets <see cref="mETokenTransferOffered"/> to <c>True</c>.
		/// </summary>
		public void SetETokenTransferOffered()
		{
			this.eTokenTransferOffered = true;
		}

		protected FontStyle GetFontStyle()
		{
			// default logins appear BOLD
			return IsDefault ?  FontStyle.Bold : FontStyle.Regular;
		}

		#endregion
    }
}
