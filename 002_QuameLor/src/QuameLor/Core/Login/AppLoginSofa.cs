/*
 * A Sofa-service login that carries a service environment next to the alias, username and password
 * it shares with other logins. It is built in four ways: from typed values, from a registry user
 * record of the Sofa type, from a stored-login XML element, or empty. It writes itself back to XML
 * with an env child only when the environment is not Prod. It also renders itself as a four-column
 * list view row and builds the account-settings URL for the current debug environment.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace QuameLor.Core.Login
{
    public class AppLoginSofa : AppLogin
    {
        /// <summary>
        /// Element name read by the private constructor and written by ToXml, so both sides of the
        /// round trip depend on it.
        /// </summary>
        private const string XML_ENV = "env";

        public AppLoginSofa()
            : base(null)
        {
        }

        // PRIV ctr
        private AppLoginSofa(XmlElement el, LoginEncryptionMode encryptionMode) : base(el, encryptionMode)
        {
            // A null element yields a login holding only what the base constructor set.
            if (el is null)
                return;

            // Parse Env
            string env = el.GetTextOfFirstNodeWithName(XML_ENV);
            // A missing or empty env element leaves Env at its default value.
            if (!string.IsNullOrEmpty(env))
            {
                // Matching ignores case, so "prod" and "PROD" both give Prod. Text that matches no
                // member is logged and leaves Env unchanged.
                if (Enum.TryParse(env, true, out ServiceEnvironment enEnv))
                    Env = enEnv;
                else
                    Logger.Log(string.Concat("Invalid Sofa login environment: ", Util.StringValueOrNullStr(env), " \"", Alias), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Passes a null id to the full constructor.
        /// </summary>
        public AppLoginSofa(string alias, string username, string password, eOrigin origin, bool bDefault = false,
            ServiceEnvironment environment = ServiceEnvironment.Prod) : this(null, alias, username, password, origin, bDefault, environment)
        { }

        public AppLoginSofa(string id, string alias, string username, string password, eOrigin origin, bool bDefault = false,
            ServiceEnvironment environment = ServiceEnvironment.Prod) : base(id)
        {
            // An empty or null alias falls back to the username, e.g. alias "" with username
            // "user1" gives alias "user1".
            Alias = (!string.IsNullOrEmpty(alias)) ? alias : username;
            Username = username;
            Password = password;

            Env = environment;
            IsDefault = bDefault;
            Origin = origin;
        }

        public AppLoginSofa(CurrentUserData registryLogin, string alias, ServiceEnvironment env) : base(null)
        {
            // A null record or one of another login type returns a login with nothing filled in
            // rather than throwing.
            if (registryLogin is null || registryLogin.Type != CurrentUserData.LoginType.LoginSofa)
                return;

            Alias = string.IsNullOrEmpty(alias) ? registryLogin.UserName : alias;
            Username = registryLogin.UserName;
            Password = registryLogin.Password;
            Env = env;
            // Logins taken from the registry are always marked default and given the Registry
            // origin.
            IsDefault = true;
            Origin = eOrigin.Registry;
        }
        public ServiceEnvironment Env { get; set; }

        public static AppLoginSofa Parse(XmlElement el, LoginEncryptionMode encryptionMode)
        {
            return new AppLoginSofa(el, encryptionMode);
        }
        public static string GetAccInfoUrl()
        {
            const string Url_Info = @"https://accounts{0}.service.example/myaccount/setting.aspx";
            string env = "";
            // Outside Prod a hyphen and the lower-case environment name fill the host placeholder; in Prod the
            // placeholder gets no text.
            if (!RegistrySettings.Debug.UserEnv_IsPROD())
            {
                env = "-" + RegistrySettings.Debug.UserEnv.ToString().ToLower();
            }
            return string.Format(Url_Info, env);
        }

        private string GetEnvDisplayString()
        {
            // Prod shows no suffix, so the list's type column holds the bare resource text.
            if (Env == ServiceEnvironment.Prod)
            {
                return string.Empty;
            }
            return string.Format("{0}", Env);
        }

        public override bool EqualsToUserData(CurrentUserData userData)
        {
            if (userData is null) return false;

            // Both null counts as equal and a single null as unequal. Otherwise names are compared
            // ignoring case.
            bool bLoginsEqual = (userData.UserName is null && Username is null) || (userData.UserName?.EqualsIgnoreCase(Username) ?? false);

            // Passwords follow the same null rule and are also compared ignoring case.
            bool bPasswordsEqual = (userData.Password is null && Password is null) || (Password?.EqualsIgnoreCase(userData.Password) ?? false);

            return bLoginsEqual && bPasswordsEqual;
        }

        public void Change(string newAlias, string newUsername, string newPassword)
        {
            // Null, empty or whitespace arguments leave the matching field unchanged, so Change
            // can never clear a value.
            if (!string.IsNullOrWhiteSpace(newAlias))
                Alias = newAlias;
            if (!string.IsNullOrWhiteSpace(newUsername))
                Username = newUsername;
            if (!string.IsNullOrWhiteSpace(newPassword))
                Password = newPassword;
        }

        public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            // The base element is built first. If it comes back null, no env element is added.
            XmlElement ret = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_SOFA, desiredEncryptionMode);

            // Save Env
            if (ret is not null && Env != ServiceEnvironment.Prod)
            {
                // Prod is never written. On reading, an absent env element leaves Env untouched.
                XmlElement elEnv = doc.CreateElement(XML_ENV);
                elEnv.AppendChild(doc.CreateTextNode(Env.ToString()));
                ret.AppendChild(elEnv);
            }

            return ret;
        }

        public override ListViewItem ToListViewItem(object tag)
        {
            // Columns: alias, type plus environment, username (empty when null), and an
            // always-empty fourth column.
            string[] s = new string[4];
            s[0] = Alias;
            // A non-Prod environment name is appended directly to the type text, with no
            // separator.
            s[1] = string.Concat(Properties.Resources.Login_Type_Sofa, GetEnvDisplayString());
            s[2] = Util.StringOrEmpty(Username);
            s[3] = "";
            ListViewItem li = new ListViewItem(s);
            li.Font = new Font(li.Font, GetFontStyle());
            li.Tag = tag;
            return li;
        }
    }
}
