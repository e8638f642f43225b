/*
 * Holds one set of data-box login credentials: display name, box ID, password, login type, and
 * either a certificate or a MEP value depending on that type. Objects are built from a string
 * array, from newline-separated text, or from an XML element. ToXml writes the XML form back using
 * the same message-string IDs the XML constructor reads. The Type setter is the one place that
 * keeps the certificate and MEP fields consistent with the login type. In UserAndApp mode the
 * password is protected when written to XML and unprotected when read, under the current-user
 * scope; in other modes it is stored as it is.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using SBX509;

namespace DocumentSigning
{
    /// <summary>
    /// Přihlašovací údaje do ISDS.
    /// </summary>
    public class CertificateItem : QuameLor.Core.Interfaces.IMyXmlConvertible
    {
        /// <summary>
        /// Element názvů pro XML Config soubor pro přihlášení do systému ISDS.
        /// </summary>
        public const string ISDSLogin = "ISDSLogin";

        private const string BoxNameElement = "BoxName";
        private const string LoginTypeElement = "LoginType";
        private const string TypeAttribute = "type";
        private const string UserNameElement = "UserName";
        private const string PasswordElement = "Password";

        /// <summary>
        /// Typ přihlášení.
        /// </summary>
        private LoginType mType;


        /// <summary>
        /// Název datové schránky.
        /// </summary>
        public string LoginName;

        /// <summary>
        /// Přihlašovací jméno datové schránky.
        /// </summary>
        public string BoxId;

        /// <summary>
        /// Heslo do datové schránky.
        /// </summary>
        public string ProtectedPassword;

        /// <summary>
        /// Certifikát k datové schránce.
        /// </summary>
        public TElX509Certificate Certificate;

        /// <summary>
        /// Pouze mep.isds.cz
        /// </summary>
        public string MepAddress;

        private readonly char[] SplitChar = { '\n' };

        /// <summary>
        /// If the array has fewer than three entries, every field stays null and Type keeps its
        /// default, Basic. Entries after index 2 are ignored. The certificate is kept only for Cert
        /// and mepCode only for MEP; the other one is dropped.
        /// </summary>
        public CertificateItem(string[] infoFromBox, LoginType loginType = LoginType.Basic,
            TElX509Certificate certificate = null, string mepCode = null)
        {
            if (infoFromBox == null || infoFromBox.Length < 3) return;
            LoginName = infoFromBox[0];
            BoxId = infoFromBox[1];
            ProtectedPassword = infoFromBox[2];
            this.Type = loginType;
            if (loginType == LoginType.Cert)
            {
                Certificate = certificate;
            }
            else if (loginType == LoginType.MEP)
            {
                MepAddress = mepCode;
            }
        }

        /// <summary>
        /// Reads fields by line position: 0 name, 1 box ID, 2 password, 3 login type, 4 certificate
        /// serial number, 5 MEP value. Lines that are missing leave their fields null. For example,
        /// "a\nb\nc" gives LoginName "a", BoxId "b", ProtectedPassword "c" and Type Basic.
        /// </summary>
        public CertificateItem(string textFile)
        {
            if (string.IsNullOrWhiteSpace(textFile)) return;

            var values = textFile.Split(this.SplitChar);
            if (values.Length == 0) return;
            if (values.Length >= 1)
            {
                this.LoginName = values[0];
            }
            if (values.Length >= 2)
            {
                this.BoxId = values[1];
            }
            if (values.Length >= 3)
            {
                this.ProtectedPassword = values[2];
            }
            if (values.Length >= 4)
            {
                LoginType result = LoginType.Basic;
                // TryParse accepts an enum name or a number, so "Cert" and "1" both give Cert.
                // Text it cannot parse leaves Type unchanged.
                if (Enum.TryParse(values[3], out result))
                {
                    this.Type = result;
                }
            }
            if (values.Length >= 5)
            {
                // The serial-number lookup runs whatever type was parsed. Because it runs after
                // Type is set, the setter does not clear its result.
                this.Certificate = QuameLor.Core.CertDlg.FindCertificateBySerialNumber(values[4]);
            }
            if (values.Length >= 6)
            {
                this.MepAddress = values[5];
            }
        }

        /// <summary>
        /// Konstruktor pro načtení objektu z XmlDocumentu.
        /// </summary>
        /// <param name="DataBoxNode"></param>
        public CertificateItem(XmlElement DataBoxNode, QuameLor.Core.Login.LoginEncryptionMode p_storedLoginEncryptionMode)
        {
            // A null element leaves the object in its default state: null fields and Type Basic.
            if (DataBoxNode == null) return;
            // The element and attribute names come from the same message-string IDs that ToXml
            // uses, so a written element can be read back.
            this.LoginName = DataBoxNode.GetTextOfFirstNodeWithName(MessageStrings.GetString(311655));
            // GetElementsByTagName searches all descendants, and only the first match is used. The
            // type name is in an attribute; the element's text holds the certificate serial for
            // Cert or the MEP value for MEP.
            XmlNodeList loginTypeNode = DataBoxNode.GetElementsByTagName(MessageStrings.GetString(311670));
            if (loginTypeNode != null && loginTypeNode.Count > 0)
            {
                var xmlInnerText = loginTypeNode[0] as XmlElement;
                var val = xmlInnerText.GetAttribute(MessageStrings.GetString(195950));

                var result = LoginType.Basic;
                // If the attribute does not parse, Type stays Basic and the element text is
                // ignored.
                if (Enum.TryParse(val, out result))
                {
                    this.Type = result;
                    if (result == LoginType.Cert)
                    {
                        this.Certificate = QuameLor.Core.CertDlg.FindCertificateBySerialNumber(xmlInnerText.InnerText);
                    }
                    else if (result == LoginType.MEP)
                    {
                        this.MepAddress = xmlInnerText.InnerText;
                    }
                }
            }
            this.BoxId = DataBoxNode.GetTextOfFirstNodeWithName(MessageStrings.GetString(311689));
            var val1 = DataBoxNode.GetTextOfFirstNodeWithName(MessageStrings.GetString(191976));
            bool successfullyUnprotected;
            // In UserAndApp mode the stored text is unprotected with the UTF-8 bytes of the
            // application-logins constant as entropy, under the current-user scope. In any other
            // mode the stored text is used verbatim.
            this.ProtectedPassword = p_storedLoginEncryptionMode == QuameLor.Core.Login.LoginEncryptionMode.UserAndApp
                            ? QuameLor.Core.Util.Unprotect(val1, Encoding.UTF8.GetBytes(QuameLor.Core.Constants.REG_ENT_APPLOGINS), out successfullyUnprotected, System.Security.Cryptography.DataProtectionScope.CurrentUser)
                            : val1;
        }

        public LoginType Type
        {
            get => mType;
            // Setting Type nulls Certificate unless the value is Cert, and nulls MepAddress
            // unless it is MEP. Constructors therefore assign Type before these fields.
            set
            {
                if(value != LoginType.Cert)
                {
                    this.Certificate = null;
                }
                if(value != LoginType.MEP)
                {
                    this.MepAddress = null;
                }

                mType = value;
            }
        }


        /// <summary>
        /// Runs when the garbage collector finalizes the object. It replaces the string fields with
        /// empty strings and drops the certificate reference.
        /// </summary>
        ~CertificateItem()
        {
            LoginName = BoxId = ProtectedPassword = MepAddress = String.Empty;
            Certificate = null;
        }

        /// <summary>
        /// Passes its arguments in the same order as the lines the text constructor reads. The
        /// certificate appears as its serial number in hex, or as an empty string when there is
        /// none.
        /// </summary>
        [Obsolete]
        public string ToLegacyString()
        {
            return string.Format(MessageStrings.GetString(311587),
            LoginName,
            BoxId,
            ProtectedPassword,
            Type,
            Certificate == null ? "" : Certificate.GetSerialNumberAsHexString(false),
            QuameLor.Core.Util.StringOrEmpty(MepAddress));
        }

        /// <summary>
        /// Metoda pro převedení struktury do XML externího Config souboru.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public XmlElement ToXml(ref XmlDocument doc, QuameLor.Core.Login.LoginEncryptionMode desiredEncryptionMode)
        {
            // The returned element is created by doc but not attached to it; the caller must
            // insert it. Its children are written in this order: name, login type, box ID,
            // password.
            XmlElement Box = doc.CreateElement(MessageStrings.GetString(311636));
            {
                var xmlBoxName = doc.CreateElement(MessageStrings.GetString(311655));
                xmlBoxName.AppendChild(doc.CreateTextNode(QuameLor.Core.Util.StringOrEmpty(this.LoginName)));
                Box.AppendChild(xmlBoxName);
                var xmlLoginType = doc.CreateElement(MessageStrings.GetString(311670));
                xmlLoginType.SetAttribute(MessageStrings.GetString(195950), this.Type.ToString());

                // The type attribute is always written. Element text is added only for Cert when a
                // certificate exists, and for MEP. Basic, SMS and Token leave the element empty.
                switch (Type)
                {
                    case LoginType.Cert:
                        if (Certificate != null)
                        {
                            xmlLoginType.AppendChild(doc.CreateTextNode(Certificate.GetSerialNumberAsHexString(false)));
                        }
                        break;
                    case LoginType.MEP:
                        xmlLoginType.AppendChild(doc.CreateTextNode(QuameLor.Core.Util.StringOrEmpty(MepAddress)));
                        break;
                }

                Box.AppendChild(xmlLoginType);

                var xmlName = doc.CreateElement(MessageStrings.GetString(311689));
                xmlName.AppendChild(doc.CreateTextNode(QuameLor.Core.Util.StringOrEmpty(this.BoxId)));
                Box.AppendChild(xmlName);

                var xmlPass = doc.CreateElement(MessageStrings.GetString(191976));
                // Mirrors the XML constructor: in UserAndApp mode the password is protected with
                // the application-logins constant under the current-user scope; otherwise it is
                // written unchanged.
                xmlPass.AppendChild(doc.CreateTextNode(QuameLor.Core.Util.StringOrEmpty(desiredEncryptionMode == QuameLor.Core.Login.LoginEncryptionMode.UserAndApp ? QuameLor.Core.Util.Protect(ProtectedPassword, QuameLor.Core.Constants.REG_ENT_APPLOGINS, System.Security.Cryptography.DataProtectionScope.CurrentUser) : ProtectedPassword)));
                Box.AppendChild(xmlPass);
            }
            return Box;
        } // public XmlElement ToXml(ref XmlDocument doc)


        /// <summary>
        /// Returns null when a constructor returned early without setting LoginName.
        /// </summary>
        public override String ToString()
        {
            return LoginName;
        }

        /// <summary>
        /// Basic is the zero value, so a new object's type is Basic until something assigns Type.
        /// </summary>
        public enum LoginType
        {
            Basic,
            Cert,
            SMS,
            Token,
            MEP
        }
    }
}
