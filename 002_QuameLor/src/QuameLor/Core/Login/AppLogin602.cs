using System;
using System.Linq;
using System.Xml;

using System.Windows.Forms;
using System.Drawing;

using QuameLor.Core.Interfaces;
using QuameLor.Core.Logging;
using static QuameLor.Core.Login.AppLogin;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.Login
{
	/// <summary>
	/// Login data model for a service environment based on a proprietary identification system.
	/// </summary>
	public class AppLogin602: AppLogin
	{
		#region Constants

		/// <summary>
		/// Written only for a non-Prod Env; ToXml omits it for Prod.
		/// </summary>
		private const string NODE_ENV = @"env";

		#endregion

		#region Constructors/Destructor

		/// <summary>
		/// Only to be used by <see cref="LoginList"/> after loading logins from OS REGISTRY.
		/// </summary>
		public AppLogin602() : base(null)
		{
		}

		private AppLogin602(XmlElement root, LoginEncryptionMode encryptionMode) : base(root, encryptionMode)
		{
			if (root == null)
			{
				return;
			}

			var sEnv = root.GetTextOfFirstNodeWithName(NODE_ENV);
			if (!string.IsNullOrEmpty(sEnv))
			{
				// Parsing ignores case, and per Enum.TryParse a numeric string also parses. An
				// unrecognised value leaves Env unchanged and is only logged, so loading
				// continues.
				if(Enum.TryParse(sEnv, true, out ServiceEnvironment env))
				{
					Env = env;
				}
				else
				{
					Logger.Log($"AppLogin602.ctor: Unknown value '{Util.StringValueOrNullStr(sEnv)}' read from env node! Login: {this.Alias}", Logger.Verbosity.DEFAULT);
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="alias">A user-friendly and unique name</param>
		/// <param name="username">An ID service username</param>
		/// <param name="password">The ID service password for <paramref name="username"/></param>
		public AppLogin602(string alias, string username, string password, 
			eOrigin origin, bool bDefault = false, ServiceEnvironment environment = ServiceEnvironment.Prod) : this(null, alias, username, password, origin, bDefault, environment)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">Login id (GUID)</param>
		/// <param name="alias">A user-friendly and unique name</param>
		/// <param name="username">An ID service username</param>
		/// <param name="password">The ID service password for <paramref name="username"/></param>
		public AppLogin602(string id, string alias, string username, string password,
			eOrigin origin, bool bDefault = false, ServiceEnvironment environment = ServiceEnvironment.Prod) : base(id)
		{
			// An empty or null alias falls back to the username, so the list never shows a blank
			// alias for a named user.
			Alias = !string.IsNullOrEmpty(alias) ? alias : username;
			Username = username;
			Password = password;
			Env = environment;
			IsDefault = bDefault;
			Origin = origin;
		}

		/// <summary>
		/// Constructor for legacy account data in order to allow migration from Registry.
		/// </summary>
		/// <param name="legacy"><see cref="CurrentUserData"/> with Login602 data from the Registry</param>
        /// <param name="alias">A user-friendly and unique name</param>
        public AppLogin602(CurrentUserData legacy, string alias, ServiceEnvironment env) : base(null)
        {
            // For null or non-602 data the object keeps only the fresh GUID ID, with empty fields
            // and Origin NotSet.
            if (legacy == null || legacy.Type != CurrentUserData.LoginType.Login602ID)
            {
                return;
            }

	        Alias = (string.IsNullOrEmpty(alias) ? legacy.UserName : alias); // alias is optional, ensure at least something when being empty
	        Username = legacy.UserName;
            Password = legacy.Password;
            Env = env;
            // A migrated registry login always becomes the default one.
            IsDefault = true;

	        Origin = eOrigin.Registry;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets <see cref="ServiceEnvironment"/> of this PKI login.
        /// </summary>
		public ServiceEnvironment Env { get; set; }
        #endregion

        #region Functions

        /// <summary>
		/// Creates a login object based on the one in the XML <paramref name="el"/> node.
		/// </summary>
		/// <param name="el">An XML element with a node 'login' within it</param>
		/// <returns>Login object</returns>
		public static AppLogin602 Parse(XmlElement el, LoginEncryptionMode encryptionMode)
		{
			return new AppLogin602(el, encryptionMode);
		}

		public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
		{
			XmlElement node_login = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_602, desiredEncryptionMode);
			if (node_login != null)
			{
				// Mirrors GetEnvName: Prod carries neither an env node nor a type suffix.
				if (Env != ServiceEnvironment.Prod)
				{
					XmlElement node_env = doc.CreateElement(NODE_ENV);
					node_env.AppendChild(doc.CreateTextNode(Env.ToString()));
					node_login.AppendChild(node_env);
				}
			}
			return node_login;
		}

		public override ListViewItem ToListViewItem(object tag)
		{
			string[] s = new string[4];

			//1st column: alias
			s[0] = Alias;

			//2nd column: type
			s[1] = 
				Properties.Resources.Login_Type_602ID + GetEnvName();
			//3rd column: username
			s[2] = Util.StringOrEmpty(Username);

			// Same placeholder text as LVI_TEXT_NONE; 602 logins have no URL column value.
			s[3] = "---";

			ListViewItem lvi = new ListViewItem(s);
			lvi.Font = new Font(lvi.Font, GetFontStyle());
			lvi.Tag = tag;
			return lvi;
		}

		private string GetEnvName()
		{
			if (Env == ServiceEnvironment.Prod)
			{
				return string.Empty;
			}
			// Produces "/" followed by the enum name, appended to the type column text.
			return string.Format("/{0}", Env);
		}

		public override bool EqualsToUserData(CurrentUserData userData)
		{
			if (userData == null)
			{
				return false;
			}

			// Each field matches when both sides are null or when they are equal ignoring case.
			bool same = ((userData.UserName == null && this.Username == null) || (userData.UserName != null && userData.UserName.EqualsIgnoreCase(this.Username))) &&
				((userData.Password == null && this.Password == null) || (this.Password != null && this.Password.EqualsIgnoreCase(userData.Password)));

			return same;
		}

		/// <summary>
        /// Change details of this login.
        /// </summary>
        /// <param name="newAlias"></param>
        /// <param name="newUsername"></param>
        /// <param name="newPassword"></param>
		public void Change(string newAlias, string newUsername, string newPassword)
		{
			// Null or whitespace arguments keep the current value, so this method can never clear
			// a field.
			if (!string.IsNullOrWhiteSpace(newAlias))
			{
				Alias = newAlias;
			}

			if (!string.IsNullOrWhiteSpace(newUsername))
			{
				Username = newUsername;
			}

			if (!string.IsNullOrWhiteSpace(newPassword))
			{
				Password = newPassword;
			}
		}

        #endregion
	}
}
