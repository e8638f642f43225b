// Stand-in for SecureBlackbox unit SBXMLSec (not served): the parts of an XML signature - references
// (same-document, enveloping or detached data, their transforms and digests), the X.509 key info and
// the signature's own record (Id, prefix, SignedInfo, XAdES properties). Digests are handed on to
// BouncyCastle, canonicalization to System.Security.Cryptography.Xml (SBXMLTransform).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Org.BouncyCastle.Crypto.Parameters;
using SBXMLCore;
using SBXMLDefs;
using SBXMLTransform;
using SBX509;

namespace SBXMLSec
{
    /// <summary>Lets the caller reformat a text section (e.g. base64 values) before it is written.</summary>
    public delegate void TSBXMLFormatTextEvent(object Sender, ref string Text, short SectionType, int Level, string SectionName);

    public class TElXMLReference : IDisposable
    {
        public string ID { get; set; } = "";

        public string URI { get; set; } = "";

        /// <summary>The Type attribute of the reference.</summary>
        public string RefType { get; set; } = "";

        /// <summary>Digest method code (see SBXMLDefs).</summary>
        public int DigestMethod { get; set; } = 3;

        internal byte[] DigestValue { get; set; }

        /// <summary>The data of a detached reference.</summary>
        public Stream URIStream { get; set; }

        /// <summary>The node the reference points at in the document.</summary>
        public TElXMLDOMNode URINode { get; set; }

        public TElXMLTransformChain TransformChain { get; } = new TElXMLTransformChain();

        /// <summary>Data of a detached reference given as bytes (used instead of URIStream).</summary>
        internal byte[] URIData { get; set; }

        /// <summary>Computes the digest of detached data (stream or bytes) through the transforms.</summary>
        internal bool TryDigestDetached()
        {
            byte[] data = URIData;
            if (data == null && URIStream != null)
            {
                if (URIStream.CanSeek) URIStream.Position = 0;
                using (var ms = new MemoryStream())
                {
                    URIStream.CopyTo(ms);
                    data = ms.ToArray();
                }
            }
            if (data == null) return false;
            var input = XmlReferenceData.FromOctets(data);
            foreach (TElXMLTransform t in TransformChain.Items) t.Apply(input);
            DigestValue = XmlAlgorithms.Digest(DigestMethod, input.Octets);
            return true;
        }

        /// <summary>Computes the digest of a node of the document the signature sits in.</summary>
        internal void DigestNode(XmlNode target, XmlElement signature)
        {
            XmlReferenceData input = XmlReferenceData.FromNode(target, signature);
            foreach (TElXMLTransform t in TransformChain.Items) t.Apply(input);
            byte[] octets = input.Document != null ? XmlCanonicalizer.Canonicalize(input, 1) : input.Octets;
            DigestValue = XmlAlgorithms.Digest(DigestMethod, octets);
        }

        public void Dispose() { }
    }

    public class TElXMLReferenceList
    {
        internal readonly List<TElXMLReference> Items = new List<TElXMLReference>();

        public int Add(TElXMLReference Reference)
        {
            Items.Add(Reference ?? throw new ArgumentNullException(nameof(Reference)));
            return Items.Count - 1;
        }

        public int Count => Items.Count;

        public TElXMLReference get_Reference(int Index) => Items[Index];
    }

    public abstract class TElXMLKeyInfoData : IDisposable
    {
        internal abstract TElX509Certificate SigningCertificate { get; }

        /// <summary>Appends the key info content to ds:KeyInfo.</summary>
        internal abstract void WriteTo(XmlElement keyInfo, string prefix, Func<string, int, string, string> format);

        public virtual void Dispose() { }
    }

    /// <summary>
    /// Key info from an X.509 certificate. IncludeDataParams flags: 1 issuer and serial, 2 subject
    /// name, 4 subject key identifier, 8 the certificate.
    /// </summary>
    public class TElXMLKeyInfoX509Data : TElXMLKeyInfoData
    {
        public TElXMLKeyInfoX509Data(bool OwnCertificate)
        {
            this.OwnCertificate = OwnCertificate;
        }

        private bool OwnCertificate { get; }

        public TElX509Certificate Certificate { get; set; }

        public bool IncludeKeyValue { get; set; }

        public int IncludeDataParams { get; set; } = 8;

        /// <summary>Adds ds:KeyName with the subject's common name.</summary>
        internal bool IncludeKeyName { get; set; }

        internal override TElX509Certificate SigningCertificate => Certificate;

        internal override void WriteTo(XmlElement keyInfo, string prefix, Func<string, int, string, string> format)
        {
            if (Certificate == null) throw new EElXMLSecurityError("No certificate in the key info", XmlAlgorithms.ErrorSigning, 0);
            XmlDocument doc = keyInfo.OwnerDocument;
            string ns = XmlAlgorithms.DSigNamespace;
            byte[] der = Certificate.CertificateBinary;
            var x509 = new X509Certificate2(der);
            if (IncludeKeyName)
                Add(keyInfo, prefix, "KeyName", x509.GetNameInfo(X509NameType.SimpleName, false));
            if (IncludeKeyValue)
            {
                XmlElement kv = XmlCanonicalizer.CreateElement(doc, prefix, "KeyValue", ns);
                keyInfo.AppendChild(kv);
                var key = SBPDFSecurity.CertificateKey.ToBc(Certificate).GetPublicKey();
                if (key is RsaKeyParameters rsa)
                {
                    XmlElement r = XmlCanonicalizer.CreateElement(doc, prefix, "RSAKeyValue", ns);
                    kv.AppendChild(r);
                    Add(r, prefix, "Modulus", Convert.ToBase64String(rsa.Modulus.ToByteArrayUnsigned()));
                    Add(r, prefix, "Exponent", Convert.ToBase64String(rsa.Exponent.ToByteArrayUnsigned()));
                }
                else if (key is ECPublicKeyParameters ec)
                {
                    const string dsig11 = "http://www.w3.org/2009/xmldsig11#";
                    XmlElement e = doc.CreateElement("dsig11", "ECKeyValue", dsig11);
                    kv.AppendChild(e);
                    XmlElement curve = doc.CreateElement("dsig11", "NamedCurve", dsig11);
                    curve.SetAttribute("URI", "urn:oid:" + ec.PublicKeyParamSet?.Id);
                    e.AppendChild(curve);
                    XmlElement pub = doc.CreateElement("dsig11", "PublicKey", dsig11);
                    pub.InnerText = Convert.ToBase64String(ec.Q.GetEncoded(false));
                    e.AppendChild(pub);
                }
            }
            if ((IncludeDataParams & 15) == 0) return;
            XmlElement data = XmlCanonicalizer.CreateElement(doc, prefix, "X509Data", ns);
            keyInfo.AppendChild(data);
            if ((IncludeDataParams & 1) != 0)
            {
                XmlElement issuerSerial = XmlCanonicalizer.CreateElement(doc, prefix, "X509IssuerSerial", ns);
                data.AppendChild(issuerSerial);
                Add(issuerSerial, prefix, "X509IssuerName", x509.Issuer);
                Add(issuerSerial, prefix, "X509SerialNumber", SBPDFSecurity.CertificateKey.ToBc(Certificate).SerialNumber.ToString());
            }
            if ((IncludeDataParams & 2) != 0)
                Add(data, prefix, "X509SubjectName", x509.Subject);
            if ((IncludeDataParams & 4) != 0)
            {
                var ski = SBPDFSecurity.CertificateKey.ToBc(Certificate).GetExtensionValue(Org.BouncyCastle.Asn1.X509.X509Extensions.SubjectKeyIdentifier);
                if (ski != null)
                    Add(data, prefix, "X509SKI", Convert.ToBase64String(Org.BouncyCastle.Asn1.X509.SubjectKeyIdentifier.GetInstance(
                        Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(ski.GetOctets())).GetKeyIdentifier()));
            }
            if ((IncludeDataParams & 8) != 0)
            {
                XmlElement c = Add(data, prefix, "X509Certificate", Convert.ToBase64String(der));
                c.InnerText = format(c.InnerText, 4, "X509Certificate");
            }
        }

        private static XmlElement Add(XmlElement parent, string prefix, string name, string text)
        {
            XmlElement e = XmlCanonicalizer.CreateElement(parent.OwnerDocument, prefix, name, XmlAlgorithms.DSigNamespace);
            e.InnerText = text ?? "";
            parent.AppendChild(e);
            return e;
        }

        public override void Dispose()
        {
            if (OwnCertificate) Certificate?.Dispose();
        }
    }

    public class TElXMLSignedInfo
    {
        /// <summary>The reference to the XAdES SignedProperties (null without XAdES).</summary>
        public TElXMLReference SigPropRef { get; internal set; }
    }

    /// <summary>The signature being made: its Id and element prefix, SignedInfo and XAdES properties.</summary>
    public class TElXMLSignature
    {
        public string ID { get; set; } = "";

        /// <summary>Prefix of the signature elements ("ds" by default; empty for the default namespace).</summary>
        public string SignaturePrefix { get; set; } = "ds";

        public TElXMLSignedInfo SignedInfo { get; } = new TElXMLSignedInfo();

        public SBXMLAdES.TElXAdESQualifyingProperties QualifyingProperties { get; internal set; }
    }
}
