/*
 * Holds one stored company login made of a username, a password and a URL, together with the
 * verifying endpoint kept by the base class. The XML constructor reads the "url" and
 * verifying-endpoint children, and ToXml writes them back after BuildBaseXML creates the common
 * element, so both depend on the same node names. The other constructors take explicit values or
 * convert legacy current-user data of the company type. EqualsToUserData and Equals compare the
 * URL ignoring case, on top of the checks for credentials or the base comparison.
 */
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Login;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using static QuameLor.Core.StoredLoginManager;

namespace QuameLor.Core.Login
{
    public class AppLoginCompany : AppLogin
    {
        #region constants

        public const string NODE_URL = "url";

        #endregion

        #region private vars

        private string mURL;

        #endregion

        public AppLoginCompany(XmlElement el, LoginEncryptionMode encryptionMode) : base(el, encryptionMode)
        {
            mURL = el.GetTextOfFirstNodeWithName(NODE_URL);
            string endpointString = el.GetTextOfFirstNodeWithName(NODE_VERIFYING_ENDPOINT);
            if (!string.IsNullOrWhiteSpace(endpointString))
            {
                AppLogin.eVerifyingEndpoint parsedEndpoint;
                // Parsing ignores case; blank or unparsable text leaves the endpoint as the base
                // class set it.
                if (Enum.TryParse(endpointString, true, out parsedEndpoint))
                {
                    SetVerifyingEndpoint(parsedEndpoint);
                }
            }
        }

        public AppLoginCompany(string alias, string username, string password, string url, AppLogin.eOrigin origin, bool bDefault)
            : this(null, alias, username, password, url, origin, bDefault)
        {
        }

        public AppLoginCompany(string id, string alias, string username, string password, string url, AppLogin.eOrigin origin, bool bDefault) : base(id)
        {
            // The alias is stored as given here, with no fallback for an empty value.
            mAlias = alias;
            mURL = url;
            mUsername = username;
            mPassword = password;
            mIsDefault = bDefault;
            Origin = origin;
        }

        public AppLoginCompany(CurrentUserData legacy, string alias) : base(null)
        {
            if (legacy == null || legacy.Type != CurrentUserData.LoginType.LoginCompany)
            {
                return;
            }

            // A missing alias falls back to the legacy URL rather than the username.
            mAlias = string.IsNullOrEmpty(alias) ? legacy.URL : alias;
            mURL = legacy.URL;
            mUsername = legacy.UserName;
            mPassword = legacy.Password?.ToString();
            mIsDefault = true;
            Origin = eOrigin.Registry;
        }

        public string URL
        {
            get
            {
                // Null is turned into an empty string, so Equals can call methods on URL without a
                // null check.
                return Util.StringOrEmpty(mURL);
            }
        }

        public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            // A null document, or a null result from BuildBaseXML, makes the method return null.
            if (doc != null)
            {
                XmlElement userElement = BuildBaseXML(ref doc, StoredLoginType.SL_COMPANY, desiredEncryptionMode);

                if (userElement != null)
                {
                    // The "url" child is written only for a non-null URL; an empty string still
                    // produces an empty element.
                    if (mURL != null)
                    {
                        XmlElement elURL = doc.CreateElement(NODE_URL);
                        elURL.AppendChild(doc.CreateTextNode(mURL));
                        XmlNode urlElement = userElement.AppendChild(elURL);
                    }
                    // The endpoint is always written as its enum name, which the XML constructor's
                    // case-insensitive parse reads back.
                    XmlElement elEP = doc.CreateElement(NODE_VERIFYING_ENDPOINT);
                    XmlNode endpointValueNode = elEP.AppendChild(doc.CreateTextNode(LoginVerifyingEndpoint.ToString()));
                    XmlNode epElement = userElement.AppendChild(elEP);

                    return userElement;
                }
            }
            return null;
        }

        public override ListViewItem ToListViewItem()
        {
            // The fourth column holds the URL, not a masked password as in other login rows.
            ListViewItem item = new ListViewItem(new string[] {
                mAlias,
                QuameLor.Core.Properties.Resources.Login_Type_Company,
                Util.StringOrEmpty(mUsername),
                mURL
            });
            FontStyle style = mIsDefault ? FontStyle.Bold : FontStyle.Regular;
            item.Font = new Font(item.Font, style);

            return item;
        }

        public void SetURL(string url)
        {
            mURL = url;
        }

        public override bool EqualsToUserData(CurrentUserData userData)
        {
            if (userData == null)
            {
                return false;
            }

            // Each of the three parts treats two nulls as equal; username and URL ignore case, and
            // all three must match.
            bool usernameEquals = (userData.UserName == null && mUsername == null) ||
                (userData.UserName != null && userData.UserName.Equals(mUsername, StringComparison.OrdinalIgnoreCase));
            bool passwordEquals = (userData.Password == null && mPassword == null) ||
                (mPassword != null && mPassword.Equals(userData?.Password?.ToString(), StringComparison.OrdinalIgnoreCase));
            bool urlEquals = (userData.URL == null && mURL == null) ||
                (userData.URL != null && userData.URL.Equals(mURL, StringComparison.OrdinalIgnoreCase));

            return usernameEquals && passwordEquals && urlEquals;
        }

        public void Change(string newAlias, string newUsername, string newPassword, string newUrl)
        {
            if (!string.IsNullOrWhiteSpace(newAlias))
            {
                mAlias = newAlias;
            }

            // The username is always replaced, even by null or empty, and an empty username clears
            // the password too: Change(null, "", "secret", null) leaves mUsername "" and mPassword
            // "".
            mUsername = newUsername;
            mPassword = string.IsNullOrEmpty(newUsername) ? string.Empty : newPassword;

            if (!string.IsNullOrWhiteSpace(newUrl))
            {
                mURL = newUrl;
            }
        }

        public override bool Equals(object obj, bool compareAliases)
        {
            if (base.Equals(obj, compareAliases))
            {
                // Once the base comparison succeeds, the URLs must also match ignoring case; URL
                // returns empty for null, so two missing URLs count as equal.
                return URL.Equals((obj as AppLoginCompany).URL, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
    }
}
