/*
 * Holds a company login made of alias, username, password and server URL, together with a
 * verifying endpoint kept in the base class. It is built from an XML element, from explicit values
 * or from legacy CurrentUserData. ToXml writes the base XML, then a "url" node when a URL is set,
 * then a node for the endpoint that is always present. The XML constructor reads both of these
 * nodes back. EqualsToUserData and Equals add a case-insensitive URL comparison to the username
 * and password checks, and Change updates the fields under its own rules.
 */
using QuameLor.Core.ClassExtensions;
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace QuameLor.Core.Login
{
    public class AppLoginCompany : AppLogin
    {
        public const string NODE_URL = "url";

        private string mURL;

        public AppLoginCompany(XmlElement el, LoginEncryptionMode encryptionMode)
            : base(el, encryptionMode)
        {
            // The element is used without a null check here, unlike the 602 variant.
            mURL = el.GetTextOfFirstNodeWithName(NODE_URL);

            // VERIFYING ENDPOINT
            var endp = el.GetTextOfFirstNodeWithName(NODE_VERIFYING_ENDPOINT);
            if (!string.IsNullOrWhiteSpace(endp))
            {
                // An endpoint name that does not parse is dropped without logging, so the base's
                // current endpoint stays as it is.
                if (Enum.TryParse(endp, true, out eVerifyingEndpoint enumendp))
                {
                    SetVerifyingEndpoint(enumendp);
                }
            }
        }

        public AppLoginCompany(string alias, string username, string password, string url, eOrigin origin, bool bDefault)
            : this(null, alias, username, password, url, origin, bDefault)
        {

        }

        public AppLoginCompany(string id, string alias, string username, string password, string url, eOrigin origin, bool bDefault)
            : base(id)
        {
            // Unlike the legacy constructor, this one keeps the alias exactly as given, with no
            // fallback when it is empty.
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
                return;

            // When no alias is given, the legacy URL becomes the alias.
            mAlias = string.IsNullOrEmpty(alias) ? legacy.URL : alias;
            mURL = legacy.URL;
            mUsername = legacy.UserName;
            mPassword = legacy.Password?.ToString();
            mIsDefault = true;
            Origin = eOrigin.Registry;
        }

        public string URL
        {
            // A null URL is exposed as an empty string, which lets Equals call Equals on it
            // without a null check.
            get { return Util.StringOrEmpty(mURL); }
        }

        public override XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            // A null document or a null base element gives null instead of a partial element.
            if (doc != null)
            {
                XmlElement outEl = BuildBaseXML(ref doc, StoredLoginManager.StoredLoginType.SL_COMPANY, desiredEncryptionMode);
                if (outEl != null)
                {
                    if (mURL != null)
                    {
                        var urlEl = doc.CreateElement(NODE_URL);
                        urlEl.AppendChild(doc.CreateTextNode(mURL));
                        outEl.AppendChild(urlEl);
                    }

                    var epNode = doc.CreateElement(NODE_VERIFYING_ENDPOINT);
                    epNode.AppendChild(doc.CreateTextNode(LoginVerifyingEndpoint.ToString()));
                    outEl.AppendChild(epNode);

                    return outEl;
                }
            }

            return null;
        }

        public override ListViewItem ToListViewItem()
        {
            // The fourth column shows the raw mURL, which may be null, while the username is
            // passed through StringOrEmpty.
            var item = new ListViewItem(new string[4] { mAlias, Properties.Resources.Login_Type_Company, Util.StringOrEmpty(mUsername), mURL });
            item.Font = new Font(item.Font, mIsDefault ? FontStyle.Bold : FontStyle.Regular);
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

            bool areEqualUsernames = (userData.UserName == null && mUsername == null)
                || (userData.UserName != null && userData.UserName.Equals(mUsername, StringComparison.OrdinalIgnoreCase));

            bool areEqualPasswords = (userData.Password == null && mPassword == null)
                || (mPassword != null && mPassword.Equals(userData.Password?.ToString(), StringComparison.OrdinalIgnoreCase));

            bool areEqualUrls = (userData.URL == null && mURL == null)
                || (userData.URL != null && userData.URL.Equals(mURL, StringComparison.OrdinalIgnoreCase));

            return areEqualUsernames && areEqualPasswords && areEqualUrls;
        }

        public void Change(string newAlias, string newUsername, string newPassword, string newUrl)
        {
            if (!string.IsNullOrWhiteSpace(newAlias))
                mAlias = newAlias;
            // Username and password are always overwritten. An empty username also clears the
            // password: Change(null, "", "pw", null) leaves the username "" and the password "".
            mUsername = newUsername;
            mPassword = string.IsNullOrEmpty(newUsername) ? string.Empty : newPassword;
            // The URL changes only when the new value is not blank, in the same way as the alias.
            if (!string.IsNullOrWhiteSpace(newUrl))
                mURL = newUrl;
        }

        public override bool Equals(object obj, bool compareAliases)
        {
            // The && operator short-circuits, so the cast and the URL comparison run only after
            // base.Equals returns true.
            return base.Equals(obj, compareAliases) && this.URL.Equals((obj as AppLoginCompany).URL, StringComparison.OrdinalIgnoreCase);
        }
    }
}
