// Stand-in for SecureBlackbox unit SBXMLAdESIntf (not served): the XAdES processor of an XML signer.
// It writes the qualifying properties (signing time, signing certificate digest, production place, data
// object formats) and, after the signature value, the signature timestamp (XAdES-T) got from the TSP
// client; digests are handed on to BouncyCastle, canonicalization to System.Security.Cryptography.Xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using SBCustomCertStorage;
using SBXMLAdES;
using SBXMLDefs;
using SBXMLTransform;
using SBxadessd;

namespace SBXMLAdESIntf
{
    /// <summary>
    /// Only the city is kept in this stub; the SecureBlackbox production place also has state or
    /// province, postal code and country.
    /// </summary>
    public class TElXAdESProductionPlace
    {
        public string City { get; set; } = "";
    }

    public class TElXAdESSigner : IDisposable
    {
        // Included flags.
        internal const int IncludeSigningTime = 1, IncludeProductionPlace = 2, IncludeSigningCertificate = 4, IncludeDataObjectFormats = 8;

        private readonly List<SBTSPClient.TElCustomTSPClient> _timestampClients = new List<SBTSPClient.TElCustomTSPClient>();
        private bool _generated;

        /// <summary>1 = 1.1.1, 2 = 1.2.2, 3 = 1.3.2, 4 = 1.4.1.</summary>
        public int XAdESVersion { get; set; } = 3;

        /// <summary>The XAdES form (2 = BES); a timestamp client makes it XAdES-T.</summary>
        public int XAdESForm { get; set; } = 2;

        public TElCustomCertStorage SigningCertificates { get; set; }

        /// <summary>Digest method code (SBXMLDefs) of the signing certificate digest.</summary>
        public int SigningCertificatesDigestMethod { get; set; } = 3;

        public DateTime SigningTime { get; set; } = DateTime.UtcNow;

        /// <summary>Which signed properties are written: 1 signing time, 2 production place, 4 signing certificate, 8 data object formats.</summary>
        public int Included { get; set; } = IncludeSigningTime | IncludeSigningCertificate | IncludeDataObjectFormats;

        public TElXAdESProductionPlace ProductionPlace { get; } = new TElXAdESProductionPlace();

        public SBTSPClient.TElCustomTSPClient TSPClient { get; set; }

        public bool IgnoreTimestampFailure { get; set; }

        public int SignedPropertiesReferenceDigestMethod { get; set; } = 3;

        public TElXAdESQualifyingProperties QualifyingProperties { get; private set; }

        /// <summary>Prepares the qualifying properties (kept when already prepared).</summary>
        public void Generate()
        {
            if (SigningCertificates == null || SigningCertificates.Count == 0)
                throw new EElXMLSecurityError("No signing certificate for the XAdES properties", XmlAlgorithms.ErrorSigning, 0);
            XAdESNamespaces.ForVersion(XAdESVersion);
            if (QualifyingProperties == null) QualifyingProperties = new TElXAdESQualifyingProperties();
            if (string.IsNullOrEmpty(QualifyingProperties.SignedProperties.ID))
                QualifyingProperties.SignedProperties.ID = "SignedProperties-" + Guid.NewGuid().ToString("N").Substring(0, 16);
            _generated = true;
        }

        public void Generate(int Form)
        {
            // The form is only stored in this stub, which writes BES properties plus any signature
            // timestamp whatever form is asked for; SecureBlackbox also builds the later forms (C,
            // X, X-L, A).
            XAdESForm = Form;
            Generate();
        }

        /// <summary>Asks for a signature timestamp from the client once the signature value exists; returns its index.</summary>
        public int AddSignatureTimestamp(SBTSPClient.TElCustomTSPClient Client)
        {
            _timestampClients.Add(Client ?? throw new ArgumentNullException(nameof(Client)));
            return _timestampClients.Count - 1;
        }

        internal void EnsureGenerated()
        {
            if (!_generated) Generate();
        }

        /// <summary>Writes xades:QualifyingProperties for the signature.</summary>
        internal XmlElement BuildQualifyingProperties(XmlDocument doc, string dsPrefix, string signatureId)
        {
            EnsureGenerated();
            TElXAdESQualifyingProperties qp = QualifyingProperties;
            string ns = XAdESNamespaces.ForVersion(XAdESVersion);
            string px = string.IsNullOrEmpty(qp.XAdESPrefix) ? "xades" : qp.XAdESPrefix;
            string ds = XmlAlgorithms.DSigNamespace;

            XmlElement root = doc.CreateElement(px, "QualifyingProperties", ns);
            root.SetAttribute("Target", string.IsNullOrEmpty(qp.Target) ? "#" + signatureId : qp.Target);
            XmlElement signedProps = Add(root, px, "SignedProperties", ns);
            signedProps.SetAttribute("Id", qp.SignedProperties.ID);
            XmlElement sigProps = Add(signedProps, px, "SignedSignatureProperties", ns);
            if ((Included & IncludeSigningTime) != 0)
                Add(sigProps, px, "SigningTime", ns).InnerText = SigningTime.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
            if ((Included & IncludeSigningCertificate) != 0)
            {
                XmlElement signingCert = Add(sigProps, px, "SigningCertificate", ns);
                for (int i = 0; i < SigningCertificates.Count; i++)
                {
                    byte[] der = SigningCertificates.get_Certificates(i).CertificateBinary;
                    XmlElement cert = Add(signingCert, px, "Cert", ns);
                    XmlElement digest = Add(cert, px, "CertDigest", ns);
                    XmlElement method = XmlCanonicalizer.CreateElement(doc, dsPrefix, "DigestMethod", ds);
                    method.SetAttribute("Algorithm", XmlAlgorithms.DigestUri(SigningCertificatesDigestMethod));
                    digest.AppendChild(method);
                    XmlElement value = XmlCanonicalizer.CreateElement(doc, dsPrefix, "DigestValue", ds);
                    value.InnerText = Convert.ToBase64String(XmlAlgorithms.Digest(SigningCertificatesDigestMethod, der));
                    digest.AppendChild(value);
                    XmlElement issuerSerial = Add(cert, px, "IssuerSerial", ns);
                    XmlElement issuer = XmlCanonicalizer.CreateElement(doc, dsPrefix, "X509IssuerName", ds);
                    issuer.InnerText = new X509Certificate2(der).Issuer;
                    issuerSerial.AppendChild(issuer);
                    XmlElement serial = XmlCanonicalizer.CreateElement(doc, dsPrefix, "X509SerialNumber", ds);
                    serial.InnerText = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(der).SerialNumber.ToString();
                    issuerSerial.AppendChild(serial);
                }
            }
            if ((Included & IncludeProductionPlace) != 0 && !string.IsNullOrEmpty(ProductionPlace.City))
            {
                XmlElement place = Add(sigProps, px, "SignatureProductionPlace", ns);
                Add(place, px, "City", ns).InnerText = ProductionPlace.City;
            }
            List<TElXMLDataObjectFormat> formats = qp.SignedProperties.SignedDataObjectProperties.DataObjectFormats.Items;
            if ((Included & IncludeDataObjectFormats) != 0 && formats.Count > 0)
            {
                XmlElement dataProps = Add(signedProps, px, "SignedDataObjectProperties", ns);
                foreach (TElXMLDataObjectFormat f in formats)
                {
                    XmlElement format = Add(dataProps, px, "DataObjectFormat", ns);
                    format.SetAttribute("ObjectReference", f.ObjectReference);
                    Add(format, px, "MimeType", ns).InnerText = f.MimeType;
                }
            }
            return root;
        }

        internal string SignedPropertiesId => QualifyingProperties?.SignedProperties.ID;

        internal bool WantsTimestamp => TSPClient != null || _timestampClients.Count > 0;

        /// <summary>Adds the signature timestamps (over the canonical SignatureValue) as unsigned properties.</summary>
        internal void AddTimestamps(XmlElement qualifyingProperties, XmlElement signatureValue, string dsPrefix, Func<string, int, string, string> format)
        {
            var clients = new List<SBTSPClient.TElCustomTSPClient>();
            if (TSPClient != null) clients.Add(TSPClient);
            clients.AddRange(_timestampClients);
            if (clients.Count == 0) return;
            XmlDocument doc = qualifyingProperties.OwnerDocument;
            string ns = qualifyingProperties.NamespaceURI;
            string px = qualifyingProperties.Prefix;
            byte[] canonical = XmlCanonicalizer.Canonicalize(signatureValue, 1);
            var tokens = new List<byte[]>();
            foreach (SBTSPClient.TElCustomTSPClient client in clients)
            {
                byte[] hash = SBStandIn.Algorithms.Hash(client.HashAlgorithm, canonical);
                int serverResult = 0, failureInfo = 0;
                byte[] reply = null;
                int rc = client.Timestamp(hash, ref serverResult, ref failureInfo, ref reply);
                if (rc != 0 || reply == null || reply.Length == 0)
                {
                    if (IgnoreTimestampFailure) continue;
                    throw new EElXMLSecurityError(string.Format("Timestamping failed (error {0}, server result {1}, failure info {2})", rc, serverResult, failureInfo),
                        XmlAlgorithms.ErrorTimestamp, rc != 0 ? rc : 0x14801);
                }
                tokens.Add(SBPDFSecurity.CmsSignatureBuilder.TokenOf(reply).GetEncoded(Org.BouncyCastle.Asn1.Asn1Encodable.Der));
            }
            if (tokens.Count == 0) return;
            XmlElement unsigned = Add(qualifyingProperties, px, "UnsignedProperties", ns);
            XmlElement unsignedSig = Add(unsigned, px, "UnsignedSignatureProperties", ns);
            foreach (byte[] token in tokens)
            {
                XmlElement ts = Add(unsignedSig, px, "SignatureTimeStamp", ns);
                ts.SetAttribute("Id", "SignatureTimeStamp-" + Guid.NewGuid().ToString("N").Substring(0, 16));
                XmlElement c14n = XmlCanonicalizer.CreateElement(doc, dsPrefix, "CanonicalizationMethod", XmlAlgorithms.DSigNamespace);
                c14n.SetAttribute("Algorithm", XmlAlgorithms.CanonicalizationUri(1));
                ts.AppendChild(c14n);
                XmlElement enc = Add(ts, px, "EncapsulatedTimeStamp", ns);
                enc.InnerText = format(Convert.ToBase64String(token), 7, "EncapsulatedTimeStamp");
            }
        }

        private static XmlElement Add(XmlElement parent, string prefix, string name, string ns)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(prefix, name, ns);
            parent.AppendChild(e);
            return e;
        }

        public void Dispose() { }
    }
}
