// Stand-in for SecureBlackbox unit SBXMLSig (not served): the XML signer (XMLDSig, optionally XAdES).
// It writes ds:Signature (detached, enveloping or enveloped), digests every reference in place,
// canonicalizes SignedInfo (System.Security.Cryptography.Xml) and signs it with the certificate's key
// (.NET or BouncyCastle) or through OnRemoteSign; the XAdES processor adds its qualifying properties
// and signature timestamp.
using System;
using System.Collections.Generic;
using System.Xml;
using SBPDFSecurity;
using SBXMLAdESIntf;
using SBXMLCore;
using SBXMLDefs;
using SBXMLSec;
using SBXMLTransform;
using SBX509;
using SBxadessd;

namespace SBXMLSig
{
    /// <summary>Raised when the signature value is made elsewhere: Hash is the digest of SignedInfo, SignedHash receives the signature value.</summary>
    public delegate void TSBXMLRemoteSignEvent(object Sender, byte[] Hash, ref byte[] SignedHash);

    public class TElXMLSigner : SBBaseClasses.TSBControlBase
    {
        internal const int SignatureTypeDetached = 1, SignatureTypeEnveloping = 2, SignatureTypeEnveloped = 4;

        /// <summary>Objects added to the signature by a caller inside the stand-in (Office packages): built into the signature document.</summary>
        internal readonly List<Func<XmlDocument, string, XmlElement>> ExtraObjects = new List<Func<XmlDocument, string, XmlElement>>();

        /// <summary>1 detached, 2 enveloping, 4 enveloped.</summary>
        public int SignatureType { get; set; } = SignatureTypeDetached;

        /// <summary>0: a public-key signature (the only kind made here).</summary>
        public int SignatureMethodType { get; set; }

        /// <summary>Signature method code (SBXMLDefs); RSA or ECDSA follows the key.</summary>
        public int SignatureMethod { get; set; } = 3;

        /// <summary>Canonicalization method code of SignedInfo (SBXMLDefs).</summary>
        public int CanonicalizationMethod { get; set; } = 1;

        public bool IncludeKey { get; set; } = true;

        public TElXMLKeyInfoData KeyData { get; set; }

        public TElXMLReferenceList References { get; set; } = new TElXMLReferenceList();

        public TElXAdESSigner XAdESProcessor { get; set; }

        /// <summary>Id of the ds:Object holding the data of an enveloping signature.</summary>
        public string EnvelopingObjectID { get; set; } = "";

        /// <summary>The signature, available after GenerateSignature.</summary>
        public TElXMLSignature Signature { get; private set; }

        public event TSBXMLFormatTextEvent OnFormatText;

        public event TSBXMLRemoteSignEvent OnRemoteSign;

        /// <summary>Computes the digests of detached references; references into the document are digested where the signature is placed (Save).</summary>
        public void UpdateReferencesDigest()
        {
            // In this stub, references into the document are left undigested here and are digested
            // only in Save; in SecureBlackbox this call digests every reference.
            foreach (TElXMLReference r in References.Items) r.TryDigestDetached();
        }

        /// <summary>Prepares the signature (Id, XAdES properties and their reference); it is written and signed by Save.</summary>
        public void GenerateSignature()
        {
            // Any method type other than 0 throws in this stub; the SecureBlackbox signer also
            // makes HMAC signatures.
            if (SignatureMethodType != 0)
                throw new EElXMLSecurityError("Only public-key signatures are supported", XmlAlgorithms.ErrorUnsupportedAlgorithm, 0);
            if (References == null || References.Count == 0)
                throw new EElXMLSecurityError("The signature has no references", XmlAlgorithms.ErrorReference, 0);
            if (SigningCertificate == null)
                throw new EElXMLSecurityError("No signing certificate", XmlAlgorithms.ErrorSigning, 0);
            XmlAlgorithms.CanonicalizationUri(CanonicalizationMethod);
            Signature = new TElXMLSignature { ID = "Signature-" + Guid.NewGuid().ToString("N").Substring(0, 16) };
            if (XAdESProcessor != null)
            {
                XAdESProcessor.EnsureGenerated();
                Signature.QualifyingProperties = XAdESProcessor.QualifyingProperties;
                Signature.SignedInfo.SigPropRef = new TElXMLReference
                {
                    URI = "#" + XAdESProcessor.SignedPropertiesId,
                    RefType = XAdESNamespaces.SignedPropertiesType,
                    DigestMethod = XAdESProcessor.SignedPropertiesReferenceDigestMethod,
                };
            }
            UpdateReferencesDigest();
        }

        private TElX509Certificate SigningCertificate
        {
            get
            {
                TElX509Certificate cert = KeyData?.SigningCertificate;
                if (cert == null && XAdESProcessor?.SigningCertificates != null && XAdESProcessor.SigningCertificates.Count > 0)
                    cert = XAdESProcessor.SigningCertificates.get_Certificates(0);
                return cert;
            }
        }

        /// <summary>
        /// Writes the signature and signs it. Node is where it goes: null for a new document (detached),
        /// the element that gets it as its last child (enveloped), or the data element it replaces and
        /// holds in its ds:Object (enveloping). On return Node is the ds:Signature element.
        /// </summary>
        public void Save(ref TElXMLDOMNode Node)
        {
            if (Signature == null) GenerateSignature();
            XmlDocument doc;
            XmlNode target = Node?.Node;
            if (target == null) doc = new TElXMLDOMDocument().Document;
            else doc = target as XmlDocument ?? target.OwnerDocument;
            XmlElement sig = Build(doc, out XmlElement signedInfo, out XmlElement signatureValue, out XmlElement qualifying);
            Place(doc, target, sig);
            SignInPlace(sig, signedInfo, signatureValue, qualifying);
            Node = TElXMLDOMNode.Wrap(sig);
        }

        /// <summary>Writes and signs the signature as the root of Doc (used for package signatures).</summary>
        internal XmlElement SaveAsDocument(XmlDocument doc)
        {
            if (Signature == null) GenerateSignature();
            XmlElement sig = Build(doc, out XmlElement signedInfo, out XmlElement signatureValue, out XmlElement qualifying);
            doc.AppendChild(sig);
            SignInPlace(sig, signedInfo, signatureValue, qualifying);
            return sig;
        }

        private string Format(string text, int level, string section)
        {
            var handler = OnFormatText;
            if (handler == null) return text;
            handler(this, ref text, 1, level, section);
            return text;
        }

        private XmlElement E(XmlDocument doc, string name) => XmlCanonicalizer.CreateElement(doc, Signature.SignaturePrefix, name, XmlAlgorithms.DSigNamespace);

        private XmlElement Build(XmlDocument doc, out XmlElement signedInfo, out XmlElement signatureValue, out XmlElement qualifying)
        {
            TElX509Certificate cert = SigningCertificate;
            bool ec = CertificateKey.IsEC(cert);
            XmlElement sig = E(doc, "Signature");
            if (!string.IsNullOrEmpty(Signature.ID)) sig.SetAttribute("Id", Signature.ID);
            signedInfo = E(doc, "SignedInfo");
            sig.AppendChild(signedInfo);
            XmlElement c14n = E(doc, "CanonicalizationMethod");
            c14n.SetAttribute("Algorithm", XmlAlgorithms.CanonicalizationUri(CanonicalizationMethod));
            signedInfo.AppendChild(c14n);
            XmlElement method = E(doc, "SignatureMethod");
            method.SetAttribute("Algorithm", XmlAlgorithms.SignatureUri(SignatureMethod, ec));
            signedInfo.AppendChild(method);
            foreach (TElXMLReference r in AllReferences())
                signedInfo.AppendChild(BuildReference(doc, r));

            signatureValue = E(doc, "SignatureValue");
            sig.AppendChild(signatureValue);

            if (IncludeKey)
            {
                XmlElement keyInfo = E(doc, "KeyInfo");
                TElXMLKeyInfoData keyData = KeyData ?? new TElXMLKeyInfoX509Data(false) { Certificate = cert };
                keyData.WriteTo(keyInfo, Signature.SignaturePrefix, Format);
                sig.AppendChild(keyInfo);
            }

            if (SignatureType == SignatureTypeEnveloping)
            {
                if (string.IsNullOrEmpty(EnvelopingObjectID)) EnvelopingObjectID = "Object-" + Guid.NewGuid().ToString("N").Substring(0, 16);
                XmlElement obj = E(doc, "Object");
                obj.SetAttribute("Id", EnvelopingObjectID);
                sig.AppendChild(obj);
            }
            foreach (var build in ExtraObjects)
                sig.AppendChild(build(doc, Signature.SignaturePrefix));

            qualifying = null;
            if (XAdESProcessor != null)
            {
                XmlElement obj = E(doc, "Object");
                qualifying = XAdESProcessor.BuildQualifyingProperties(doc, Signature.SignaturePrefix, Signature.ID);
                obj.AppendChild(qualifying);
                sig.AppendChild(obj);
            }
            return sig;
        }

        private IEnumerable<TElXMLReference> AllReferences()
        {
            foreach (TElXMLReference r in References.Items) yield return r;
            if (Signature.SignedInfo.SigPropRef != null) yield return Signature.SignedInfo.SigPropRef;
        }

        private XmlElement BuildReference(XmlDocument doc, TElXMLReference r)
        {
            XmlElement e = E(doc, "Reference");
            if (!string.IsNullOrEmpty(r.ID)) e.SetAttribute("Id", r.ID);
            e.SetAttribute("URI", r.URI ?? "");
            if (!string.IsNullOrEmpty(r.RefType)) e.SetAttribute("Type", r.RefType);
            if (r.TransformChain.Count > 0)
            {
                XmlElement transforms = E(doc, "Transforms");
                foreach (TElXMLTransform t in r.TransformChain.Items)
                    transforms.AppendChild(t.ToXml(doc, Signature.SignaturePrefix, XmlAlgorithms.DSigNamespace));
                e.AppendChild(transforms);
            }
            XmlElement dm = E(doc, "DigestMethod");
            dm.SetAttribute("Algorithm", XmlAlgorithms.DigestUri(r.DigestMethod));
            e.AppendChild(dm);
            e.AppendChild(E(doc, "DigestValue"));
            return e;
        }

        private void Place(XmlDocument doc, XmlNode target, XmlElement sig)
        {
            if (target == null)
            {
                doc.AppendChild(sig);
                return;
            }
            if (target is XmlDocument) target = doc.DocumentElement;
            if (SignatureType == SignatureTypeEnveloping)
            {
                XmlElement obj = null;
                foreach (XmlNode n in sig.ChildNodes)
                    if (n is XmlElement el && el.LocalName == "Object" && el.GetAttribute("Id") == EnvelopingObjectID) obj = el;
                XmlNode data = null;
                foreach (TElXMLReference r in References.Items)
                    if (r.URINode != null && r.URI == "#" + EnvelopingObjectID) data = r.URINode.Node;
                if (data != null && data == target && target.ParentNode != null)
                {
                    // The signature takes the data's place and holds the data in its object.
                    target.ParentNode.ReplaceChild(sig, target);
                    obj.AppendChild(target);
                    return;
                }
                if (data != null) obj.AppendChild(doc.ImportNode(data, true));
            }
            target.AppendChild(sig);
        }

        private void SignInPlace(XmlElement sig, XmlElement signedInfo, XmlElement signatureValue, XmlElement qualifying)
        {
            XmlDocument doc = sig.OwnerDocument;
            XmlCanonicalizer.DeclareNamespaces(sig);
            int index = 0;
            foreach (TElXMLReference r in AllReferences())
            {
                XmlElement refElement = ChildElements(signedInfo, "Reference")[index++];
                if (r.URIStream == null && r.URIData == null)
                {
                    XmlNode targetNode;
                    if (string.IsNullOrEmpty(r.URI)) targetNode = doc;
                    else if (r.URI.StartsWith("#")) targetNode = FindById(doc, r.URI.Substring(1)) ?? r.URINode?.Node;
                    else targetNode = r.URINode?.Node;
                    if (targetNode == null)
                        throw new EElXMLSecurityError("The target of reference '" + r.URI + "' was not found", XmlAlgorithms.ErrorReference, 0);
                    if (targetNode.OwnerDocument != doc && targetNode != doc)
                        targetNode = FindById(doc, r.URI.TrimStart('#')) ?? throw new EElXMLSecurityError("The target of reference '" + r.URI + "' is not in the signature's document", XmlAlgorithms.ErrorReference, 0);
                    r.DigestNode(targetNode, sig);
                }
                else r.TryDigestDetached();
                ChildElements(refElement, "DigestValue")[0].InnerText = Format(Convert.ToBase64String(r.DigestValue), 4, "DigestValue");
            }

            byte[] canonical = XmlCanonicalizer.Canonicalize(signedInfo, CanonicalizationMethod);
            TElX509Certificate cert = SigningCertificate;
            string digestName = XmlAlgorithms.SignatureDigestName(SignatureMethod);
            bool ec = CertificateKey.IsEC(cert);
            byte[] value;
            var remote = OnRemoteSign;
            if (remote != null && !cert.PrivateKeyExists)
            {
                byte[] hash = Org.BouncyCastle.Security.DigestUtilities.CalculateDigest(digestName, canonical);
                value = null;
                remote(this, hash, ref value);
                if (value == null || value.Length == 0)
                    throw new EElXMLSecurityError("The remote signer returned no signature", XmlAlgorithms.ErrorSigning, 0);
                if (ec && value[0] == 0x30) value = CertificateKey.EcdsaDerToRaw(value, CertificateKey.EcFieldBytes(cert));
            }
            else value = CertificateKey.Sign(cert, digestName, canonical, true);
            signatureValue.InnerText = Format(Convert.ToBase64String(value), 2, "SignatureValue");

            if (qualifying != null && XAdESProcessor.WantsTimestamp)
                XAdESProcessor.AddTimestamps(qualifying, signatureValue, Signature.SignaturePrefix, Format);
        }

        private static List<XmlElement> ChildElements(XmlElement parent, string localName)
        {
            var list = new List<XmlElement>();
            foreach (XmlNode n in parent.ChildNodes)
                if (n is XmlElement e && e.LocalName == localName) list.Add(e);
            return list;
        }

        internal static XmlElement FindById(XmlDocument doc, string id)
        {
            foreach (XmlNode n in doc.SelectNodes("//*[@Id or @ID or @id]"))
            {
                var e = (XmlElement)n;
                if (e.GetAttribute("Id") == id || e.GetAttribute("ID") == id || e.GetAttribute("id") == id) return e;
            }
            return null;
        }

        public override void Dispose() { }
    }
}
