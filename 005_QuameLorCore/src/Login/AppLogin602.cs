/*
 * Holds one stored login made of a username, a password and a service environment, and builds it
 * from an XML element, from explicit values or from legacy current-user data. ToXml lets
 * BuildBaseXML create the common element and then adds an "env" child, which the XML constructor
 * reads back by the same node name. ToListViewItem shows the login as a list row with a masked
 * password and bold text for the default login, and EqualsToUserData matches it against legacy
 * user data.
 */
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Login;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Login
{
    public class AppLogin602 : AppLogin
    {
        private const string NODE_ENVIRONMENT = "env";

        private ServiceEnvironment mEnvironment;

        public AppLogin602(XmlElement el, LoginEncryptionMode encryptionMode) : base(el, encryptionMode)
        {
            // The base constructor has already received el; when it is null the environment is
            // left unset.
            if (el == null)
            {
                return;
            }

            string env = el.GetTextOfFirstNodeWithName(NODE_ENVIRONMENT);
            if (!string.IsNullOrEmpty(env))
            {
                ServiceEnvironment parsedEnv;
                // Parsing ignores case, so "prod" maps to ServiceEnvironment.Prod; on failure the
                // field keeps its prior value and only a log line is written.
                if (Enum.TryParse(env, true, out parsedEnv))
                {
                    mEnvironment = parsedEnv;
                }
                else
                {
                    Logger.Log("AppLogin: Could not parse environment [" + Util.StringValueOrNullStr(env) + "] of login " + Alias, Logger.Verbosity.DEFAULT);
                }
            }
        }

        public AppLogin602(string alias, string username, string password, AppLogin.eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod) : this(null, alias, username, password, origin, bDefault, env)
        {
        }

        public AppLogin602(string id, string alias, string username, string password, AppLogin.eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod) : base(id)
        {
            // A null or empty alias falls back to the username, so alias "" with username "user1"
            // stores "user1" as the alias.
            mAlias = !string.IsNullOrEmpty(alias) ? alias : username;
            mUsername = username;
            mPassword = password;
            mEnvironment = env;
            mIsDefault = bDefault;
            Origin = origin;
        }

        public AppLogin602(CurrentUserData legacy, string alias, ServiceEnvironment env) : base(null)
        {
            // Only legacy data of type Login602ID is converted; anything else leaves the object
            // with just the state set by base(null).
            if (legacy == null || legacy.Type != CurrentUserData.LoginType.Login602ID)
            {
                return;
            }

            mAlias = string.IsNullOrEmpty(alias) ? legacy.UserName : alias;
            mUsername = legacy.UserName;
            // A null legacy password stays null instead of becoming a string.
            mPassword = legacy.Password?.ToString();
            mEnvironment = env;
            mIsDefault = true;
            Origin = eOrigin.Registry;
        }

        public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            XmlElement userElementContainer = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_seldetor, desiredEncryptionMode);
            if (userElementContainer != null)
            {
                // Environment Element
                if (mEnvironment != ServiceEnvironment.None)
                {
                    // This runs only for a value other than None, so a None environment writes no
                    // "env" child and the XML constructor then leaves the environment unset.
                    XmlElement elEnv = doc.CreateElement(NODE_ENVIRONMENT);
                    XmlNode envValueNode = elEnv.AppendChild(doc.CreateTextNode(mEnvironment.ToString()));
                    XmlNode envElement = userElementContainer.AppendChild(elEnv);
                }
            }
            return userElementContainer;
        }

        public override ListViewItem ToListViewItem()
        {
            ListViewItem item = new ListViewItem(new string[]
            {
                    mAlias,
                    QuameLor.Core.Properties.Resources.Login_Type_602ID + GetEnvNameForList(),
                    Util.StringOrEmpty(mUsername),
                    "********"
            });
            // The default login is shown in bold and every other login in regular text.
            item.Font = new Font(item.Font, mIsDefault ? FontStyle.Bold : FontStyle.Regular);
            return item;
        }

        private string GetEnvNameForList()
        {
            if (mEnvironment == ServiceEnvironment.None)
            {
                return string.Empty;
            }
            // The name is wrapped in spaces and parentheses, so Prod yields " (Prod) ", appended
            // directly to the type label.
            return " (" + mEnvironment + ") ";
        }

        public override bool EqualsToUserData(CurrentUserData userData)
        {
            if (userData == null)
            {
                return false;
            }
            // Two null usernames or two null passwords count as equal; usernames are compared
            // ignoring case, and both parts must match for a true result.
            return (userData.UserName == null && mUsername == null || userData.UserName != null && userData.UserName.Equals(mUsername, StringComparison.OrdinalIgnoreCase))
                && (userData.Password == null && mPassword == null || mPassword != null && mPassword.Equals(userData?.Password?.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        public void Change(string newAlias, string newUsername, string newPassword)
        {
            // Null or whitespace-only arguments leave the matching field unchanged, so Change can
            // replace values but never clear them.
            if (!string.IsNullOrWhiteSpace(newAlias))
            {
                mAlias = newAlias;
            }
            if (!string.IsNullOrWhiteSpace(newUsername))
            {
                mUsername = newUsername;
            }
            if (!string.IsNullOrWhiteSpace(newPassword))
            {
                mPassword = newPassword;
            }
        }
    }
}
