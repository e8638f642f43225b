/*
 * Wraps a stored login whose extra setting is a ServiceEnvironment, and builds it from an XML
 * element, from explicit values or from legacy CurrentUserData. The XML constructor and ToXml are
 * paired through the "env" node: ToXml writes that node only for non-Prod environments. The same
 * environment adds a suffix to the type column of the list view row. EqualsToUserData matches the
 * login against CurrentUserData, and Change edits it in place.
 */
using QuameLor.Core.ClassExtensions;
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace QuameLor.Core.Login
{
    public class AppLogin602 : AppLogin
    {
        private const string NODE_ENV = "env";

        private ServiceEnvironment mEnv;

        public AppLogin602(XmlElement el, LoginEncryptionMode encryptionMode)
            : base(el, encryptionMode)
        {
            // A null element leaves every field here at its default, and no "env" node is read.
            if (el == null)
                return;

            var envText = el.GetTextOfFirstNodeWithName(NODE_ENV);
            if (!string.IsNullOrEmpty(envText))
            {
                // Parsing ignores case, so "prod" and "PROD" both match Prod. If the text does not
                // parse, the failure is logged and mEnv keeps its field default.
                if (Enum.TryParse(envText, true, out ServiceEnvironment env))
                    mEnv = env;
                else
                    Logger.Log("Unable to parse login ID environment " + Util.StringValueOrNullStr(envText) + " for alias " + Alias, Logger.Verbosity.DEFAULT);
            }
        }

        public AppLogin602(string alias, string username, string password, eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod)
            : this(null, alias, username, password, origin, bDefault, env) { }

        public AppLogin602(string id, string alias, string username, string password, eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod)
            : base(id)
        {
            // An empty or null alias falls back to the username, so the row label is never blank
            // while a username exists.
            mAlias = string.IsNullOrEmpty(alias) ? username : alias;
            mUsername = username;
            mPassword = password;
            mEnv = env;
            mIsDefault = bDefault;
            Origin = origin;
        }

        public AppLogin602(CurrentUserData legacy, string alias, ServiceEnvironment env) : base(null)
        {
            // For a null or non-602 legacy record the constructor returns with the fields unset,
            // so the caller gets an empty login.
            if (legacy == null || legacy.Type != CurrentUserData.LoginType.Login602ID)
                return;

            mAlias = string.IsNullOrEmpty(alias) ? legacy.UserName : alias;
            mUsername = legacy.UserName;
            mPassword = legacy.Password?.ToString();
            mEnv = env;
            mIsDefault = true;
            Origin = eOrigin.Registry;
        }

        public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            XmlElement outEl = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_602, desiredEncryptionMode);
            if (outEl != null)
            {
                // Prod is stored by leaving the node out, which keeps the default case to the base
                // XML alone.
                if (mEnv != ServiceEnvironment.Prod)
                {
                    var envEl = doc.CreateElement(NODE_ENV);
                    envEl.AppendChild(doc.CreateTextNode(mEnv.ToString()));

                    outEl.AppendChild(envEl);
                }
            }

            return outEl;
        }

        public override ListViewItem ToListViewItem()
        {
            var item = new ListViewItem(new string[4] { mAlias, Properties.Resources.Login_Type_602ID + this.InternalEnvForList(), Util.StringOrEmpty(mUsername), "" });
            item.Font = new Font(item.Font, mIsDefault ? FontStyle.Bold : FontStyle.Regular);
            return item;
        }

        private string InternalEnvForList()
        {
            // A non-Prod value X gives the suffix " (X)", so the type column reads as the resource
            // label followed by " (X)".
            return mEnv == ServiceEnvironment.Prod ? string.Empty : (" (" + mEnv + ")");
        }

        public override bool EqualsToUserData(CurrentUserData userData)
        {
            if (userData == null)
            {
                return false;
            }

            // Two null usernames count as equal. Otherwise the comparison ignores case.
            bool areEqualUsernames = (userData.UserName == null && mUsername == null)
                                          || (userData.UserName != null && userData.UserName.Equals(mUsername, StringComparison.OrdinalIgnoreCase));

            // Passwords are matched with OrdinalIgnoreCase as well, after calling ToString on the
            // stored user password.
            bool areEqualPasswords = (userData.Password == null && mPassword == null)
                                          || (mPassword != null && mPassword.Equals(userData.Password?.ToString(), StringComparison.OrdinalIgnoreCase));

            return areEqualUsernames && areEqualPasswords;
        }

        public void Change(string newAlias, string newUsername, string newPassword)
        {
            // Null, empty or whitespace-only arguments keep the current values, so a caller can
            // change just one field.
            if (!string.IsNullOrWhiteSpace(newAlias))
                mAlias = newAlias;
            if (!string.IsNullOrWhiteSpace(newUsername))
                mUsername = newUsername;
            if (!string.IsNullOrWhiteSpace(newPassword))
                mPassword = newPassword;
        }
    }
}
