using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

using QuameLor.Core.Logging;
using QuameLor.Core.Interfaces;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core.Login
{
    /// <summary>
    /// Login data model for enterprise company (self-build) systems.
    /// </summary>
    public class AppLoginCompany: AppLogin
    {
		#region Constants
		/// <summary>
		/// The url node name to use in XML to denote the target URL in an enclosing <see cref="AppLogin.NODE_LOGIN"/>.
		/// </summary>
		public const string NODE_URL = "url";

		#endregion

		/// <summary>
        /// The web service URL of this login.
        /// </summary>
        private string mURL;

		#region Constructors/Destructor

		/// <summary>
		/// Only to be used by <see cref="LoginList"/> after loading logins from OS REGISTRY.
		/// </summary>
		public AppLoginCompany() : base(null)
		{
		}

		/// <summary>
        /// Constructor to parse XML login object for company logging.
        /// </summary>
        /// <param name="root">an XML element with a node 'login' within it</param>
		private AppLoginCompany(XmlElement root, LoginEncryptionMode encryptionMode) : base(root, encryptionMode)
        {
            // Assumes a non-null root; the base constructor returns early on null, but this line
            // runs regardless.
            URL = root.GetTextOfFirstNodeWithName(NODE_URL);

			var sEndpoint = root.GetTextOfFirstNodeWithName(NODE_VERIFYING_ENDPOINT);

			// A missing, blank or unrecognised endpoint leaves LoginVerifyingEndpoint at its
			// default without logging.
			if(!string.IsNullOrWhiteSpace(sEndpoint) && Enum.TryParse(sEndpoint, true, out eVerifyingEndpoint endpoint))
			{
				LoginVerifyingEndpoint = endpoint;
			}
        }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="alias">A user-friendly and unique name</param>
		/// <param name="username">A user name for the company account</param>
		/// <param name="password">The password for <paramref name="username"/></param>
		/// <param name="url">The web service URL to log in to</param>
		public AppLoginCompany(string alias, string username, string password, string url,
			eOrigin origin, bool bDefault = false) : this(null, alias, username, password, url, origin, bDefault)
		{
		}

		/// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">Login id (GUID)</param>
        /// <param name="alias">A user-friendly and unique name</param>
        /// <param name="username">A user name for the company account</param>
        /// <param name="password">The password for <paramref name="username"/></param>
        /// <param name="url">The web service URL to log in to</param>
        /// <param name="bDefault">should the login be the default one (e.g. see LM login at rundll32)</param>
        public AppLoginCompany(string id, string alias, string username, string password, string url,
			eOrigin origin, bool bDefault = false): base(id)
        {
            // Unlike AppLogin602, an empty alias is kept as given, with no fallback.
            Alias = alias;
            URL = url;
            Username = username;
            Password = password;
            IsDefault = bDefault;
            Origin = origin;
        }

        /// <summary>
        /// Constructor to migrate legacy account data to a login object
        /// </summary>
        /// <param name="legacy">legacy account data read from LM config</param>
        /// <param name="alias">A user-friendly and unique name</param>
        public AppLoginCompany(CurrentUserData legacy, string alias) : base(null)
        {
            if (legacy == null || legacy.Type != CurrentUserData.LoginType.LoginCompany)
            {
                return;
            }

	        // An empty alias falls back to the URL, which is what identifies a company account in
	        // the list.
	        Alias = (string.IsNullOrEmpty(alias) ? legacy.URL : alias);
            URL = legacy.URL;
            Username = legacy.UserName; 
            Password = legacy.Password;
            // A migrated registry login always becomes the default one.
            IsDefault = true;

            Origin = eOrigin.Registry;
        }
		#endregion

		/// <summary>
		/// Login URL of this login.
		/// </summary>
		public string URL
		{
			get
			{
				return Util.StringOrEmpty(mURL);
			}
			set
			{
				mURL = value;
			}
		}

		#region Functions

		/// <summary>
		/// Creates a login object based on the one in the XML <paramref name="el"/> node.
		/// </summary>
		/// <param name="el">An XML element with a node 'login' within it</param>
		/// <returns>Login object</returns>
		public static AppLoginCompany Parse(XmlElement el, LoginEncryptionMode encryptionMode)
		{
			return new AppLoginCompany(el, encryptionMode);
		}

		public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            if (doc == null) return null;

            XmlElement node_login = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_COMPANY, desiredEncryptionMode);
            if (node_login == null) return null;


			// now onto our custom fields...
			// url
			if (URL != null)
			{
				XmlElement node_url = doc.CreateElement(NODE_URL);
				node_url.AppendChild(doc.CreateTextNode(URL));
				node_login.AppendChild(node_url);
			}

			// verifying endpoint
			XmlElement node_endpoint = doc.CreateElement(NODE_VERIFYING_ENDPOINT);
			node_endpoint.AppendChild(doc.CreateTextNode(LoginVerifyingEndpoint.ToString()));
			node_login.AppendChild(node_endpoint);

			return node_login;
        }

        public override ListViewItem ToListViewItem(object tag)
        {
            string[] s = new string[4];

            //1st column: alias
            s[0] = Alias;

            //2nd column: type
	        s[1] = Properties.Resources.Login_Type_Company;

            //3rd column: username
            s[2] = Util.StringOrEmpty(Username);

            //4th column: URL
            s[3] = URL;

            ListViewItem lvi = new ListViewItem(s);
            lvi.Font = new Font(lvi.Font, GetFontStyle());
            lvi.Tag = tag; //ref the object to the widget
            return lvi;
        }

		public override bool EqualsToUserData(CurrentUserData userData)
		{
			if (userData == null)
			{
				return false;
			}

			// Same rule as in AppLogin602, with URL added as a third field that must match.
			bool same = ((userData.UserName == null && this.Username == null) || (userData.UserName != null && userData.UserName.EqualsIgnoreCase(this.Username))) &&
				((userData.Password == null && this.Password == null) || (this.Password != null && this.Password.EqualsIgnoreCase(userData.Password))) &&
				((userData.URL == null && this.URL == null) || (userData.URL != null && userData.URL.EqualsIgnoreCase(this.URL)));

			return same;
		}

		/// <summary>
		/// Changes the details of this login.
		/// </summary>
		/// <param name="newAlias">new alias</param>
		/// <param name="newUsername">new Company username</param>
		/// <param name="newPassword">new Company password</param>
		/// <param name="newUrl">new Company URL</param>
		public void Change(string newAlias, string newUsername, string newPassword, string newUrl)
		{
			if (!string.IsNullOrWhiteSpace(newAlias))
			{
				Alias = newAlias;
			}

			// Unlike the other fields, the username is always replaced, even by an empty value.
			Username = newUsername;
			// An empty username clears the password too, matching BuildBaseXML, which never saves
			// a password without a username.
			Password = string.IsNullOrEmpty(newUsername) ? string.Empty : newPassword;

			if (!string.IsNullOrWhiteSpace(newUrl))
			{
				// Assigns the field directly; a blank URL keeps the current one.
				mURL = newUrl;
			}
		}

		#endregion

		#region Overridden Operators

		public override bool Equals(object obj, bool compareAliases)
		{
			// Base returns false unless obj has exactly this type, so the cast after && is never
			// null here. Because the URL is checked after the base result, a matching ID alone no
			// longer makes two company logins equal: their URLs must also match, ignoring case.
			return base.Equals(obj, compareAliases) && URL.Equals((obj as AppLoginCompany).URL, StringComparison.OrdinalIgnoreCase);
		}

		#endregion
	}
}
