using QuameLor.Core;
using QuameLor.Core.Interfaces;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Login;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System;

namespace App.Signing
{
    /// <summary>
    /// External login to ISDS - used for sending messages to ISDS system
    /// </summary>
    public class LoginInfo : IMyXmlConvertible
    {
        /// <summary>
        /// These names define the stored XML layout that the XmlElement constructor reads and ToXml
        /// writes. Renaming one stops saved logins from loading.
        /// </summary>
        public const string LoginElementName = "ISDSLogin";
        private const string BoxNameElementName = "BoxName";
        private const string LoginTypeElementName = "LoginType";
        private const string TypeAttributeName = "type";
        private const string UserNameElementName = "UserName";
        private const string PasswordElementName = "Password";

        /// <summary>
        /// Login type
        /// </summary>
        public enum LoginType { Basic, Cert, SMS, Token, MEP }

        private LoginType mType;

        /// <summary>
        /// Databox server name
        /// </summary>
        public string BoxName;
        /// <summary>
        /// User name
        /// </summary>
        public string UserName;
        /// <summary>
        /// Password
        /// </summary>
        public string Password;

        /// <summary>
        /// SBX509 certificate
        /// </summary>
        public SBX509.TElX509Certificate Certificate;

        /// <summary>
        /// MEP token
        /// </summary>
        public string MepAddress;

        /// <summary>
        /// Only '\n' separates parts, so input with "\r\n" keeps a trailing '\r' on each part.
        /// </summary>
        private readonly char[] mSeparators = new char[] { '\n' };

        /// <summary>
        /// Login constructor
        /// </summary>
        /// <param name="values">3-element array containing: boxName, username, password</param>
        /// <param name="loginType">Identification Type - Basic (Username, Password), Cert (Certificate)</param>
        /// <param name="certificate">Certificate used to authorize in Cert mode</param>
        /// <param name="mepAddress">Token used to authorize in MEP mode</param>
        public LoginInfo(string[] values, LoginType loginType = LoginType.Basic, SBX509.TElX509Certificate certificate = null, string mepAddress = null)
        {
            // With fewer than three values, every field stays null and Type stays Basic.
            if (values == null || values.Length < 3)
                return;

            BoxName = values[0];
            UserName = values[1];
            Password = values[2];
            // The type is set through the property before the type-specific field, so the setter's
            // clearing cannot erase the value assigned next.
            Type = loginType;

            if (loginType == LoginType.Cert)
                Certificate = certificate;
            else if (loginType == LoginType.MEP)
                MepAddress = mepAddress;
        }

        /// <summary>
        /// Initialize instance with newline-separated sequence of (Boxname, Username, Password, LoginMode, CertSerialno, MEPToken)
        /// </summary>
        /// <param name="sequence"></param>
        public LoginInfo(string sequence)
        {
            if (string.IsNullOrWhiteSpace(sequence))
                return;
            string[] parts = sequence.Split(mSeparators);
            if (parts.Length == 0)
                return;
            if (parts.Length >= 1) BoxName = parts[0];
            if (parts.Length >= 2) UserName = parts[1];
            if (parts.Length >= 3) Password = parts[2];
            if (parts.Length >= 4)
            {
                LoginType parsedType = LoginType.Basic;
                // An unrecognised mode string keeps Type at Basic.
                if (System.Enum.TryParse<LoginType>(parts[3], out parsedType))
                    Type = parsedType;
            }
            if (parts.Length >= 5)
                Certificate = CertDlg.FindCertificateBySerialNumber(parts[4]);
            if (parts.Length >= 6)
                MepAddress = parts[5];
        }

        /// <summary>
        /// Initialize instance with sequence stored as XML element
        /// </summary>
        /// <param name="element">XML element containing login configuration</param>
        /// <param name="encryptionMode">Encryption mode</param>
        public LoginInfo(XmlElement element, LoginEncryptionMode encryptionMode)
        {
            if (element == null)
                return;
            BoxName = element.GetTextOfFirstNodeWithName(BoxNameElementName);
            
            string value;
            var typeNodes = element.GetElementsByTagName(LoginTypeElementName);
            if (typeNodes != null && typeNodes.Count > 0)
            {
                // Only the first LoginType element counts. Its attribute holds the mode, and its
                // text holds the certificate serial for Cert or the address for MEP, matching what
                // ToXml writes.
                var elem = (XmlElement)typeNodes[0];
                value = elem.GetAttribute(TypeAttributeName);
                LoginType loginType = LoginType.Basic;
                // An unparsable attribute leaves Type Basic with no certificate or address.
                if (System.Enum.TryParse<LoginType>(value, out loginType))
                {
                    Type = loginType;
                    // Check if the Type is available on current computer (cert may not be installed for example)
                    if (loginType == LoginType.Cert)
                        Certificate = CertDlg.FindCertificateBySerialNumber(elem.InnerText);
                    else if (loginType == LoginType.MEP)
                        MepAddress = elem.InnerText;
                }
            }
            UserName = element.GetTextOfFirstNodeWithName(UserNameElementName);

            value = element.GetTextOfFirstNodeWithName(PasswordElementName);
            // This must use the same entropy constant and CurrentUser scope as ToXml. Otherwise
            // the stored password cannot be unprotected, and only the same Windows user can read
            // it.
            Password = encryptionMode == LoginEncryptionMode.ProtectedPassword ?
                Util.Unprotect(value, Encoding.UTF8.GetBytes(QuameLor.Core.Constants.REG_ENT_APPLOGINS), out _, DataProtectionScope.CurrentUser) : value;
        }

        /// <summary>
        /// Connection type
        /// </summary>
        public LoginType Type
        {
            get { return mType; }
            // Setting a type drops the certificate or MEP address that belongs to another type, so
            // a stale credential does not stay with the login.
            set
            {
                // Release cert from memory - no usage of it required.
                if (value != LoginType.Cert)
                    Certificate = null;
                if (value != LoginType.MEP)
                    MepAddress = null;
                mType = value;
            }
        }

        /// <summary>
        /// Destructor - Scrub credentials memory
        /// </summary>
        ~LoginInfo()
        {
            // clear credentials
            BoxName = UserName
                = Password = MepAddress
                = string.Empty;
            Certificate = null;
        }

        /// <summary>
        /// Convert @this to sequence of values
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        public string ToDisplayString()
        {
            // The result contains the password in plain text.
            return $"n={BoxName}\nl={UserName}\np={Password}\nd={Type}\ns={(Certificate == null ? "" : Certificate.GetSerialNumberAsHexString(false))}\nm={MepAddress.StringOrEmpty()}";
        }

        /// <summary>
        /// The returned element is created by doc but not attached to it, so the caller must append
        /// it.
        /// </summary>
        public XmlElement ToXml(ref XmlDocument doc, LoginEncryptionMode desiredEncryptionMode)
        {
            var ret = doc.CreateElement(LoginElementName);

            var boxNameNode = doc.CreateElement(BoxNameElementName);
            boxNameNode.AppendChild(doc.CreateTextNode(BoxName.StringOrEmpty()));
            ret.AppendChild(boxNameNode);

            var typeNode = doc.CreateElement(LoginTypeElementName);
            typeNode.SetAttribute(TypeAttributeName, Type.ToString());
            // A Cert login with no certificate writes the element with no serial text.
            if (Type == LoginType.Cert)
            {
                if (Certificate != null)
                    typeNode.AppendChild(doc.CreateTextNode(Certificate.GetSerialNumberAsHexString(false)));
            }
            else if (Type == LoginType.MEP)
                typeNode.AppendChild(doc.CreateTextNode(MepAddress.StringOrEmpty()));

            ret.AppendChild(typeNode);

            var usernameNode = doc.CreateElement(UserNameElementName);
            usernameNode.AppendChild(doc.CreateTextNode(UserName.StringOrEmpty()));
            ret.AppendChild(usernameNode);

            var passwordNode = doc.CreateElement(PasswordElementName);
            // In Entropy mode the stored text is the protected password. In other modes the
            // password is written in plain text.
            passwordNode.AppendChild(doc.CreateTextNode(
                desiredEncryptionMode == LoginEncryptionMode.ProtectedPassword ? Util.Protect(Password, Constants.REG_ENT_APPLOGINS, DataProtectionScope.CurrentUser).StringOrEmpty() : Password.StringOrEmpty()));
            ret.AppendChild(passwordNode);

            return ret; // root node
        }

        public override string ToString()
        {
            // Only the box name is shown, so display text carries no credentials.
            return BoxName;
        }
    }
}
