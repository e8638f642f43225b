/*
 * Represents a login entry built from a username, password and remember flag. It returns null for
 * both its XML form and its list view item, shows a resource string as its text, and matches
 * current user data by comparing name and password.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Login
{
	public class AppLoginOther : AppLogin
	{
		// Remember on client
		bool mRemember;

		public AppLoginOther() : base(null)
		{
		}

		public AppLoginOther(string username, string password, bool remember) : this(null, username, password, remember)
		{
		}

		public AppLoginOther(string id, string username, string password, bool remember) : base(id)
		{
			mUserName = username;
			mPassword = password;
			Remember = remember;
		}

		public bool Remember
		{
			get { return mRemember; }
			private set { mRemember = value; }
		}

		public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
		{
			return null;
		}

		public override string ToString()
		{
			return QuameLor.Core.Properties.Resources.Login_Other;
		}

		public override ListViewItem ToListViewItem(object tag)
		{
			return null;
		}

		public override bool EqualsToUserData(CurrentUserData userData)
		{
			if (userData == null)
				return false;

			// Names match when both are null or are equal ignoring case, so "Admin" matches
			// "admin"; if only one side is null they do not match.
			bool userMatch = (userData.UserName == null && mUserName == null) ||
							 (userData.UserName != null && userData.UserName.Equals(mUserName, StringComparison.OrdinalIgnoreCase));

			// The stored password is compared with the ToString form of the user data password,
			// also ignoring case; both null match, and one null fails.
			bool passMatch = (userData.Password == null && mPassword == null) ||
							 (mPassword != null && userData.Password != null && mPassword.Equals(userData.Password.ToString(), StringComparison.OrdinalIgnoreCase));

			return userMatch && passMatch;
		}
	}
}
