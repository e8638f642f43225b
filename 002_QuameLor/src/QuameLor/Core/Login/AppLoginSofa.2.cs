/*
 * Adds a service environment to a Sofa-type stored login, read from and written to an extra child
 * element that is emitted only for non-Prod environments. Logins can come from XML through the
 * base reader, or from explicit values, where an empty alias falls back to the username. They can
 * also come from CurrentUserData, in which case they are marked default with origin Registry. The
 * environment also appears as a suffix in the list view type column, and EqualsToUserData matches
 * a login against current user data by username and password.
 */
#region Using

using QuameLor.Core.ClassExtensions;
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;

#endregion

namespace QuameLor.Core.Login
{
    public class AppLoginSofa : AppLogin
    {
        private const string NODE_ENV = "env";
        private ServiceEnvironment mEnv;

        public AppLoginSofa(XmlElement el, LoginEncryptionMode encryptionMode) : base(el, encryptionMode)
        {
            // The base constructor returns early on null, but execution still reaches this body,
            // so this guard is needed before reading children.
            if (el == null) return;

            var env = el.GetTextOfFirstNodeWithName(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(233261));
            // With no environment element, mEnv keeps default(ServiceEnvironment).
            if (string.IsNullOrEmpty(env)) return;

            // Parsing ignores case; an unrecognised name is logged together with the alias, and
            // mEnv stays at its default.
            if (Enum.TryParse(env, true, out ServiceEnvironment e))
                mEnv = e;
            else
                Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236623) + env.StringValueOrNullStr() + A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236688) + Alias, Logger.Verbosity.DEFAULT);
        }
        /// <summary>
        /// Passes a null id, so the base constructor generates a new GUID.
        /// </summary>
        public AppLoginSofa(string alias, string username, string password, eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod)
            : this(null, alias, username, password, origin, bDefault, env)
        {
        }
        public AppLoginSofa(string id, string alias, string username, string password, eOrigin origin, bool bDefault, ServiceEnvironment env = ServiceEnvironment.Prod)
            : base(id)
        {
            // A null or empty alias falls back to the username.
            mAlias = !string.IsNullOrEmpty(alias) ? alias : username;
            mUsername = username;
            mPassword = password;
            mEnv = env;
            mIsDefault = bDefault;
            Origin = origin;
        }

        /// <summary>
        /// A null or non-Sofa entry leaves alias, credentials and environment unset, while the base
        /// constructor has already assigned a new GUID and origin stays NotSet.
        /// </summary>
        public AppLoginSofa(CurrentUserData registryLogin, string alias, ServiceEnvironment env)
                : base(null)
        {
            if (registryLogin == null) return;    // nechame defaultni unset user
            if (registryLogin.Type != CurrentUserData.LoginType.LoginSofa) return;    // nechame defaultni unset user

            mAlias = !string.IsNullOrEmpty(alias) ? alias : registryLogin.UserName;
            mUsername = registryLogin.UserName;
            mPassword = registryLogin.Password?.ToString();
            mEnv = env;
            // A login built from registry user data is always marked default, with origin
            // Registry.
            mIsDefault = true;
            Origin = eOrigin.Registry;
        }

        /// <summary>
        /// Fills the stored URL template with an environment string. The string stays empty unless
        /// debug settings exist and report a non-PROD user environment, in which case it is that
        /// environment's lowercase name.
        /// </summary>
        public static string GetAccInfoUrl()
        {
            string url = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236550);
            var env_s = "";

            if (RegistrySettings.Debug != null)
            {
                if (RegistrySettings.Debug.UserEnv_IsPROD() == false)
                    env_s = RegistrySettings.Debug.UserEnv.ToString().ToLower();
            }
            return string.Format(url, env_s);
        }

        private string UniqueEnvString()
        {
            // Returns an empty string for Prod and otherwise wraps the environment name between
            // two fixed strings; ToListViewItem appends the result to the type column.
            return (mEnv != ServiceEnvironment.Prod ? string.Concat(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(8394), mEnv, A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(4578)) : string.Empty);
        }

        public override bool EqualsToUserData(CurrentUserData userData)
        {
            // Null userData gives false. Usernames must both be null or match ignoring case.
            // Passwords must both be null or match ignoring case after userData.Password is turned
            // into a string.
            return userData != null && (userData.UserName == null && mUsername == null || userData.UserName != null && userData.UserName.Equals(mUsername, StringComparison.OrdinalIgnoreCase))
                && (userData.Password == null && mPassword == null || mPassword != null && mPassword.Equals(userData.Password?.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        public void Change(string newAlias, string newUsername, string newPassword)
        {
            // Null, empty or whitespace arguments keep the current value; unlike EditCredentials,
            // this does not set Edited.
            if (!string.IsNullOrWhiteSpace(newAlias)) mAlias = newAlias;
            if (!string.IsNullOrWhiteSpace(newUsername)) mUsername = newUsername;
            if (!string.IsNullOrWhiteSpace(newPassword)) mPassword = newPassword;
        }

        public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            XmlElement el = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_SOFA, desiredEncryptionMode);
            // The environment element is added only for non-Prod values and only when the base
            // returned an element.
            if (el != null && mEnv != ServiceEnvironment.Prod)
            {
                XmlElement envEl = doc.CreateElement(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(233261));
                envEl.AppendChild(doc.CreateTextNode(mEnv.ToString()));
                el.AppendChild(envEl);
            }

            return el;
        }

        public override ListViewItem ToListViewItem()
        {
            var item = new ListViewItem(new[]
                                           {
            mAlias,
            Properties.Resources.Login_Type_Sofa + UniqueEnvString(),
            mUsername.StringOrEmpty(),
            A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(106887)
                                           });
            // Default logins are shown in bold.
            item.Font = new Font(item.Font,
                mIsDefault
                    ? FontStyle.Bold
                    : FontStyle.Regular);

            return item;
        }
    }
}
