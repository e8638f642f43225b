// Stand-in for SecureBlackbox unit SBOfficeXMLCore (not served): what the XML signatures of Office
// packages share - the Office signature details (SignatureInfoV1) and the signing run of an XML
// signature handler (signer, XAdES processor, events), done by the XML signer of SBXMLSig.
using System;
using System.Xml;
using SBOffice;
using SBOfficeSecurity;
using SBXMLAdESIntf;
using SBXMLSec;
using SBXMLSig;
using SBX509;

namespace SBOfficeXMLCore
{
    /// <summary>The Office signature details written as SignatureInfoV1 (http://schemas.microsoft.com/office/2006/digsig).</summary>
    public class TElOfficeXMLSignatureInfoV1
    {
        internal const string Namespace = "http://schemas.microsoft.com/office/2006/digsig";

        public bool Included { get; set; }

        public string SignatureText { get; set; } = "";

        public string SignatureComments { get; set; } = "";

        public string ApplicationVersion { get; set; } = "";

        internal XmlElement ToXml(XmlDocument doc)
        {
            XmlElement info = doc.CreateElement("SignatureInfoV1", Namespace);
            Add(info, "SetupID", "");
            Add(info, "SignatureText", SignatureText);
            Add(info, "SignatureImage", "");
            Add(info, "SignatureComments", SignatureComments);
            Add(info, "WindowsVersion", Environment.OSVersion.Version.ToString(2));
            Add(info, "OfficeVersion", "");
            Add(info, "ApplicationVersion", ApplicationVersion);
            Add(info, "Monitors", "1");
            Add(info, "HorizontalResolution", "0");
            Add(info, "VerticalResolution", "0");
            Add(info, "ColorDepth", "32");
            Add(info, "SignatureProviderId", "{00000000-0000-0000-0000-000000000000}");
            Add(info, "SignatureProviderUrl", "");
            Add(info, "SignatureProviderDetails", "9");
            Add(info, "SignatureType", "1");
            return info;
        }

        private static void Add(XmlElement parent, string name, string text)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(name, Namespace);
            e.InnerText = text ?? "";
            parent.AppendChild(e);
        }
    }

    /// <summary>The base of the handlers that sign a package with an XML signature.</summary>
    public abstract class TElOfficeXMLCustomSignatureHandler : TElOfficeCustomSignatureHandler
    {
        /// <summary>Raised with the new signer, before its references are set up.</summary>
        public event TSBOfficeXMLPrepareSignatureEvent OnPrepareSignature;

        /// <summary>Raised when the signature is prepared (references, XAdES properties) and about to be signed.</summary>
        public event TSBOfficeXMLBeforeSignEvent OnBeforeSign;

        public TElXAdESSigner XAdESProcessor { get; set; }

        /// <summary>Adds the package's parts to the signature.</summary>
        public abstract void AddDocument();

        public void Sign(TElX509Certificate Certificate)
        {
            using (var keyData = new TElXMLKeyInfoX509Data(false) { Certificate = Certificate })
                SignWith(keyData);
        }

        /// <summary>Signs the package and stores the signature in it.</summary>
        internal void SignWith(TElXMLKeyInfoData keyData)
        {
            if (keyData?.SigningCertificate == null) throw new EElOfficeError("No signing certificate");
            using (var signer = new TElXMLSigner { SignatureType = 1, KeyData = keyData, IncludeKey = true, XAdESProcessor = XAdESProcessor })
            {
                OnPrepareSignature?.Invoke(this, signer);
                AddReferences(signer);
                signer.GenerateSignature();
                signer.Signature.ID = SignatureId;
                signer.Signature.SignaturePrefix = "";
                OnBeforeSign?.Invoke(this, signer);
                StoreSignature(signer);
            }
        }

        internal abstract string SignatureId { get; }

        /// <summary>Sets the signer's references and the objects they point at.</summary>
        internal abstract void AddReferences(TElXMLSigner signer);

        /// <summary>Writes the signed signature into the package.</summary>
        internal abstract void StoreSignature(TElXMLSigner signer);
    }
}
