// Stand-in for the QWS / LansaTro TSP web service, default.asmx, namespace
// http://dalvavia.com/lansatro/: the operations the login agent calls (GetVersionInfo) and the HSM
// operations the signing program calls (HSMWebServiceEx): ListCerts2 (the HSM's certificates),
// SealEx (seals a document on the HSM: a PDF gets a PAdES signature, any other file a CMS
// SignedData), SignHash (a PKCS#1 signature of a hash) and ImportCert (a certificate issued for the
// HSM's key joins its list). The HSM holds one seal key and its
// certificate, issued by "Signer CA", both made at start; their alias and PIN are printed on
// standard output. Signing hands on to BouncyCastle (keys, certificates, CMS) and PDFsharp (the PDF
// signature). A seal asked for with a timestamp (no AddTimestamp=No) gets a signature time-stamp
// token from the time-stamp authority of the same server (TsaService).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Signatures;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace StubServers
{
    internal sealed class QwsService : SoapService
    {
        internal const string PathName = "default.asmx";

        /// <summary>
        /// Certificate usages the client sends with ListCerts2 and SignHash (QuameLor.Core.HSM.CrossConsts).
        /// </summary>
        private static readonly string[] Usages = { "urn:pkcs11", "urn:native-hsm" };

        /// <summary>
        /// Joins an organization ID and a certificate ID in a CertificateID (CrossConsts.ID_CERT_SEPARATOR).
        /// </summary>
        private const char OrganizationSeparator = '/';

        private readonly SecureRandom random = new SecureRandom();
        private readonly AsymmetricKeyParameter sealKey;
        private readonly X509Certificate sealCertificate;
        private readonly X509Certificate caCertificate;
        private readonly string alias;
        private readonly string pin;

        /// <summary>
        /// The certificates imported for the seal key (ImportCert), by alias.
        /// </summary>
        private readonly Dictionary<string, X509Certificate> imported = new Dictionary<string, X509Certificate>();

        protected override string ServiceNamespace => "http://dalvavia.com/lansatro/";

        public QwsService()
        {
            AsymmetricCipherKeyPair caKeys = NewKeyPair();
            caCertificate = NewCertificate("CN=Signer CA, O=QWS stand-in", "CN=Signer CA, O=QWS stand-in", caKeys.Public, caKeys.Private, true);
            AsymmetricCipherKeyPair keys = NewKeyPair();
            sealCertificate = NewCertificate("CN=Signer CA, O=QWS stand-in", "CN=QWS stand-in seal, O=QWS stand-in", keys.Public, caKeys.Private, false);
            sealKey = keys.Private;
            alias = "seal-" + sealCertificate.SerialNumber.ToString(16);
            pin = random.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
            Console.WriteLine("QWS HSM seal certificate: alias {0}, PIN {1}", alias, pin);
        }

        protected override bool Answer(string operation, XmlElement request, HttpListenerRequest httpRequest, XmlWriter response)
        {
            switch (operation)
            {
                case "GetVersionInfo":
                    // The version of this stand-in and the user the request was sent for.
                    response.WriteElementString("GetVersionInfoResult", ServiceNamespace,
                        "QWS stand-in " + Assembly.GetExecutingAssembly().GetName().Version + "; user " + (GetBasicUser(httpRequest) ?? "anonymous"));
                    return true;
                case "ListCerts2":
                    ListCerts2(request, response);
                    return true;
                case "SealEx":
                    SealEx(request, httpRequest, response);
                    return true;
                case "SignHash":
                    SignHash(request, response);
                    return true;
                case "ImportCert":
                    ImportCert(request, response);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The HSM's certificates: all, or those whose alias the parameters name ("alias=...").
        /// </summary>
        private void ListCerts2(XmlElement request, XmlWriter response)
        {
            string usage = Child(request, "IncludeNotEnabled");
            Dictionary<string, string> parameters = ParseParams(Child(request, "Params"));
            int result = 0;
            string message = null;
            var listed = new List<KeyValuePair<string, X509Certificate>>();
            if (usage != null && Array.IndexOf(Usages, usage) < 0)
            {
                result = 3;
                message = "Unknown certificate usage: " + usage;
            }
            else
            {
                bool all = !parameters.TryGetValue("alias", out string wanted);
                lock (imported)
                {
                    foreach (KeyValuePair<string, X509Certificate> entry in new[] { new KeyValuePair<string, X509Certificate>(alias, sealCertificate) }.Concat(imported))
                        if (all || wanted == entry.Key)
                            listed.Add(entry);
                }
            }
            response.WriteElementString("ListCerts2Result", ServiceNamespace, result.ToString(CultureInfo.InvariantCulture));
            response.WriteStartElement("CertList", ServiceNamespace);
            foreach (KeyValuePair<string, X509Certificate> entry in listed)
            {
                response.WriteStartElement("PKCS11CertInfo2", ServiceNamespace);
                response.WriteElementString("Alias", ServiceNamespace, entry.Key);
                response.WriteElementString("X509CertData", ServiceNamespace, Convert.ToBase64String(entry.Value.GetEncoded()));
                response.WriteElementString("Status", ServiceNamespace, "ENABLED");
                response.WriteElementString("AuthMode", ServiceNamespace, "PIN");
                response.WriteEndElement();
            }
            response.WriteEndElement();
            WriteStatus(response, message);
        }

        /// <summary>
        /// Takes a certificate issued for the HSM's key into its list, under a new alias (the
        /// CertificateID returned); a certificate of another key, or one already held, is refused.
        /// </summary>
        private void ImportCert(XmlElement request, XmlWriter response)
        {
            int result = 0;
            string message = null, certificateId = null;
            X509Certificate certificate = null;
            try
            {
                certificate = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(Convert.FromBase64String(Child(request, "X509Certificate") ?? string.Empty));
            }
            catch (Exception ex)
            {
                message = "Not a certificate: " + ex.Message;
            }
            if (certificate == null)
            {
                result = 9;
                message = message ?? "No certificate";
            }
            else if (!certificate.GetPublicKey().Equals(sealCertificate.GetPublicKey()))
            {
                result = 10;
                message = "No key of this HSM matches the certificate";
            }
            else
            {
                lock (imported)
                {
                    if (certificate.Equals(sealCertificate) || imported.ContainsValue(certificate))
                    {
                        result = 11;
                        message = "The certificate is already in the HSM";
                    }
                    else
                    {
                        certificateId = "imported-" + certificate.SerialNumber.ToString(16);
                        imported[certificateId] = certificate;
                    }
                }
            }
            response.WriteElementString("ImportCertResult", ServiceNamespace, result.ToString(CultureInfo.InvariantCulture));
            if (certificateId != null)
                response.WriteElementString("CertificateID", ServiceNamespace, certificateId);
            WriteStatus(response, message);
        }

        /// <summary>
        /// Seals the document with the key the certificate ID names, once its PIN is right.
        /// </summary>
        private void SealEx(XmlElement request, HttpListenerRequest httpRequest, XmlWriter response)
        {
            byte[] output = null;
            string message = CheckKey(Child(request, "CertificateID"), Child(request, "PrivateKeyPIN"), out int result);
            if (result == 0)
            {
                Dictionary<string, string> parameters = ParseParams(Child(request, "Params"));
                byte[] input = Convert.FromBase64String(Child(request, "Input") ?? string.Empty);
                string fileType = Child(request, "FileType");
                string signatureType = Child(request, "SignatureType");
                string tsaUrl = parameters.TryGetValue("AddTimestamp", out string addTimestamp) && "No".Equals(addTimestamp, StringComparison.OrdinalIgnoreCase)
                    ? null : httpRequest.Url.GetLeftPart(UriPartial.Authority) + "/ws/" + TsaService.PathName;
                if (input.Length == 0)
                {
                    result = 6;
                    message = "No input";
                }
                else if ("DETACHED_FROM_HASH".Equals(signatureType))
                {
                    result = 7;
                    message = "Signature type not served: " + signatureType;
                }
                else
                {
                    try
                    {
                        // A file of unknown type is a PDF when its content says so.
                        bool pdf = "PDF".Equals(fileType) || ("UNKNOWN".Equals(fileType) && input.Length > 4 && input[0] == '%' && input[1] == 'P' && input[2] == 'D' && input[3] == 'F');
                        output = pdf ? SealPdf(input, tsaUrl) : Cms(input, !"DETACHED".Equals(signatureType), tsaUrl);
                    }
                    catch (Exception ex)
                    {
                        result = 8;
                        message = "Sealing failed: " + ex.Message;
                    }
                }
            }
            response.WriteElementString("SealExResult", ServiceNamespace, result.ToString(CultureInfo.InvariantCulture));
            if (output != null)
                response.WriteElementString("Output", ServiceNamespace, Convert.ToBase64String(output));
            WriteStatus(response, message);
        }

        /// <summary>
        /// Signs a hash (PKCS#1 v1.5 over its DigestInfo) with the key the certificate ID names.
        /// </summary>
        private void SignHash(XmlElement request, XmlWriter response)
        {
            byte[] signature = null;
            string message = CheckKey(Child(request, "CertificateID"), Child(request, "PrivateKeyPIN"), out int result);
            string usage = Child(request, "SignatureFormat");
            if (result == 0 && usage != null && Array.IndexOf(Usages, usage) < 0)
            {
                result = 3;
                message = "Unknown certificate usage: " + usage;
            }
            if (result == 0)
            {
                byte[] hash = Convert.FromBase64String(Child(request, "Hash") ?? string.Empty);
                try
                {
                    var signer = new RsaDigestSigner(new NullDigest(), new DerObjectIdentifier(Child(request, "HashAlgOID")));
                    signer.Init(true, sealKey);
                    signer.BlockUpdate(hash, 0, hash.Length);
                    signature = signer.GenerateSignature();
                }
                catch (Exception ex)
                {
                    result = 8;
                    message = "Signing failed: " + ex.Message;
                }
            }
            response.WriteElementString("SignHashResult", ServiceNamespace, result.ToString(CultureInfo.InvariantCulture));
            if (signature != null)
            {
                response.WriteElementString("Output", ServiceNamespace, Convert.ToBase64String(signature));
                response.WriteElementString("SigningCert", ServiceNamespace, Convert.ToBase64String(sealCertificate.GetEncoded()));
            }
            WriteStatus(response, message);
        }

        /// <summary>
        /// 0 when the certificate ID ("[organization/]alias") names the seal key (its certificate's
        /// alias or an imported one's) and the PIN opens it; otherwise the error code, and the
        /// message returned.
        /// </summary>
        private string CheckKey(string certificateId, string keyPin, out int result)
        {
            string id = certificateId ?? string.Empty;
            id = id.Substring(id.LastIndexOf(OrganizationSeparator) + 1);
            bool held;
            lock (imported)
                held = id == alias || imported.ContainsKey(id);
            if (!held)
            {
                result = 1;
                return "Certificate not found: " + certificateId;
            }
            if (keyPin != pin)
            {
                result = 2;
                return "Wrong PIN";
            }
            result = 0;
            return null;
        }

        /// <summary>
        /// CMS SignedData of the content by the seal key, the content inside it or detached; with a
        /// TSA address, its signature time-stamped there.
        /// </summary>
        private byte[] Cms(byte[] content, bool encapsulate, string tsaUrl)
        {
            var generator = new CmsSignedDataGenerator();
            generator.AddSigner(sealKey, sealCertificate, CmsSignedGenerator.DigestSha256);
            generator.AddCertificates(CollectionUtilities.CreateStore(new List<X509Certificate> { sealCertificate, caCertificate }));
            CmsSignedData signed = generator.Generate(new CmsProcessableByteArray(content), encapsulate);
            if (tsaUrl != null)
            {
                var signers = new List<SignerInformation>();
                foreach (SignerInformation signer in signed.GetSignerInfos().GetSigners())
                {
                    var token = new Org.BouncyCastle.Asn1.Cms.Attribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new DerSet(Asn1Object.FromByteArray(Timestamp(signer.GetSignature(), tsaUrl))));
                    signers.Add(SignerInformation.ReplaceUnsignedAttributes(signer, new Org.BouncyCastle.Asn1.Cms.AttributeTable(new Asn1EncodableVector(token))));
                }
                signed = CmsSignedData.ReplaceSigners(signed, new SignerInformationStore(signers));
            }
            return signed.GetEncoded(Asn1Encodable.Der);
        }

        /// <summary>
        /// The time-stamp token (RFC 3161) of the TSA at tsaUrl over the SHA-256 of data.
        /// </summary>
        private byte[] Timestamp(byte[] data, string tsaUrl)
        {
            var generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            TimeStampRequest query = generator.Generate(TspAlgorithms.Sha256, DigestUtilities.CalculateDigest("SHA-256", data), new BigInteger(64, random));
            byte[] body = query.GetEncoded();
            var http = (HttpWebRequest)WebRequest.Create(tsaUrl);
            http.Method = "POST";
            http.ContentType = "application/timestamp-query";
            http.ContentLength = body.Length;
            using (Stream stream = http.GetRequestStream())
                stream.Write(body, 0, body.Length);
            var reply = new MemoryStream();
            using (WebResponse answer = http.GetResponse())
                answer.GetResponseStream().CopyTo(reply);
            var response = new TimeStampResponse(reply.ToArray());
            response.Validate(query);
            if (response.TimeStampToken == null)
                throw new InvalidOperationException("The time-stamp authority refused: " + response.GetStatusString());
            return response.TimeStampToken.GetEncoded();
        }

        /// <summary>
        /// The PDF with a PAdES signature (detached CMS over the ByteRange) by the seal key.
        /// </summary>
        private byte[] SealPdf(byte[] input, string tsaUrl)
        {
            using (var source = new MemoryStream(input))
            using (var document = PdfReader.Open(source, PdfDocumentOpenMode.Modify))
            using (var output = new MemoryStream())
            {
                var options = new DigitalSignatureOptions { Reason = "Seal", Location = "QWS stand-in", AppName = "QWS stand-in" };
                DigitalSignatureHandler.ForDocument(document, new CmsSigner(this, tsaUrl), options);
                document.Save(output);
                return output.ToArray();
            }
        }

        /// <summary>
        /// PDFsharp's signer: the detached CMS of the signed byte ranges.
        /// </summary>
        private sealed class CmsSigner : IDigitalSigner
        {
            private readonly QwsService hsm;
            private readonly string tsaUrl;

            public CmsSigner(QwsService hsm, string tsaUrl)
            {
                this.hsm = hsm;
                this.tsaUrl = tsaUrl;
            }

            public string CertificateName => hsm.sealCertificate.SubjectDN.ToString();

            // The size of a CMS of this key over any content, with room for its varying parts and
            // a time-stamp token.
            public Task<int> GetSignatureSizeAsync() => Task.FromResult(hsm.Cms(new byte[0], false, null).Length + (tsaUrl == null ? 256 : 8192));

            public Task<byte[]> GetSignatureAsync(Stream stream)
            {
                // Read by hand from its start: PDFsharp's range stream comes positioned at its end
                // and throws on CanSeek, which Stream.CopyTo asks.
                stream.Position = 0;
                var content = new MemoryStream();
                var buffer = new byte[81920];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    content.Write(buffer, 0, read);
                return Task.FromResult(hsm.Cms(content.ToArray(), false, tsaUrl));
            }
        }

        private AsymmetricCipherKeyPair NewKeyPair()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(random, 2048));
            return generator.GenerateKeyPair();
        }

        private X509Certificate NewCertificate(string issuer, string subject, AsymmetricKeyParameter publicKey, AsymmetricKeyParameter issuerKey, bool ca)
        {
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            generator.SetIssuerDN(new X509Name(issuer));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(2));
            generator.SetPublicKey(publicKey);
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(ca));
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(ca ? KeyUsage.KeyCertSign | KeyUsage.CrlSign : KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", issuerKey, random));
        }

        /// <summary>
        /// The text of the operation's parameter element, or null without one.
        /// </summary>
        private string Child(XmlElement request, string name)
        {
            XmlElement element = request[name, ServiceNamespace];
            return element?.InnerText;
        }

        /// <summary>
        /// "a=1&amp;b=2" as a dictionary (keys case-insensitive).
        /// </summary>
        private static Dictionary<string, string> ParseParams(string text)
        {
            var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (text ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    parameters[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1);
            }
            return parameters;
        }

        private void WriteStatus(XmlWriter response, string message)
        {
            if (message != null)
                response.WriteElementString("StatusMessage", ServiceNamespace, message);
        }
    }
}
