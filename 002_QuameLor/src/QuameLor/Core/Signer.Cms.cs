using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.X509;
using QuameLor.Core.Properties;
using SBCMS;
using SBX509;
using Logger = QuameLor.Core.Logging.Logger;

namespace QuameLor.Core
{
    /// <summary>
    /// CMS and XML signature files for the CAdES, XAdES and CMS jobs: opening an existing CAdES
    /// message to add a signature, telling detached signatures apart, encrypting for a
    /// certificate, and the default texts of a visible signature.
    /// </summary>
    public partial class Signer
    {
        /// <summary>
        /// The CMS message to add a signature to: the file itself when it is an enveloping CMS
        /// (CAdES) message, whose signatures are listed in existingSignatures; otherwise a new
        /// message holding the file's content (CreateCMSFromFile), with no existing signatures.
        /// </summary>
        public static TElSignedCMSMessage CheckCAdESOrCreateNew(string file, out List<DocumentSignature> existingSignatures)
        {
            existingSignatures = new List<DocumentSignature>();
            Util.CheckInitialized();

            TElSignedCMSMessage cms = new TElSignedCMSMessage();
            try
            {
                using (FileStream stream = File.OpenRead(file))
                    cms.Open(stream, null, 0, 0);
            }
            catch (Exception e)
            {
                Logger.Log("CheckCAdESOrCreateNew: not a CMS message (" + e.Message + "), creating a new one", Logger.Verbosity.DEFAULT);
                cms.Dispose();
                return CreateCMSFromFile(file);
            }

            // A detached signature holds no data to sign again, so its file is signed as content.
            if (cms.Detached)
            {
                Logger.Log("CheckCAdESOrCreateNew: detached CMS, creating a new message over the file", Logger.Verbosity.DEFAULT);
                cms.Dispose();
                return CreateCMSFromFile(file);
            }

            foreach (TElCMSSignature signature in cms.Signatures)
                existingSignatures.Add(CreateDocumentSignature(FindSignerCertificate(cms, signature), signature.SigningTime));
            Logger.Log("CheckCAdESOrCreateNew: existing CAdES message with " + existingSignatures.Count + " signature(s)", Logger.Verbosity.DEFAULT);
            return cms;
        }

        /// <summary>
        /// The certificate of the message that the signature's signing-certificate attribute names
        /// (by serial number); the only certificate when the attribute is missing and there is one.
        /// </summary>
        private static TElX509Certificate FindSignerCertificate(TElSignedCMSMessage cms, TElCMSSignature signature)
        {
            if (cms.Certificates == null || cms.Certificates.Count == 0)
                return null;
            if (signature.SigningCertificate != null)
            {
                foreach (TElCMSSigningCertificateID id in signature.SigningCertificate.CertIDs)
                {
                    for (int i = 0; i < cms.Certificates.Count; i++)
                    {
                        TElX509Certificate candidate = cms.Certificates.get_Certificates(i);
                        if (Util.Equals(candidate.SerialNumber, id.SerialNumber))
                            return candidate;
                    }
                }
            }
            return cms.Certificates.Count == 1 ? cms.Certificates.get_Certificates(0) : null;
        }

        /// <summary>A listed signature: its signer, issuer, certificate and (local) signing time.</summary>
        private static DocumentSignature CreateDocumentSignature(TElX509Certificate cert, DateTime signingTime)
        {
            var signature = new DocumentSignature();
            signature.SetSigType(DocumentSignature.PDFSigType.Signature);
            if (cert != null)
            {
                signature.SetSigner(cert.SubjectName.CommonName);
                signature.SetIssuer(cert.IssuerName.CommonName);
                signature.SetSignerOrganization(cert.SubjectName.Organization);
                byte[] serial = cert.SerialNumber;
                if (serial != null)
                    signature.SetSerialNo(BitConverter.ToString(serial).Replace("-", string.Empty));
                signature.SetX509(cert.CertificateBinary);
            }
            signature.SetUTCDateTime(signingTime.ToUniversalTime(), DocumentSignature.eTimeSource.ComputerTime);
            return signature;
        }

        /// <summary>
        /// True when the file is a CMS signature without the signed data (a detached .p7s); false
        /// for an enveloping message. A file that is no CMS message throws.
        /// </summary>
        public static bool IsCMSDetached(string file)
        {
            byte[] data = File.ReadAllBytes(file);
            using (var cms = new TElSignedCMSMessage())
            {
                try
                {
                    cms.Open(new MemoryStream(data, false), null, 0, 0);
                }
                catch (EElCMSError)
                {
                    // The signature may be stored as Base64 (PEM body) text.
                    byte[] decoded = DecodeBase64Text(data);
                    if (decoded == null)
                        throw;
                    cms.Open(new MemoryStream(decoded, false), null, 0, 0);
                }
                return cms.Detached;
            }
        }

        private static byte[] DecodeBase64Text(byte[] data)
        {
            try
            {
                string text = System.Text.Encoding.ASCII.GetString(data);
                var body = string.Join("", text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("-----", StringComparison.Ordinal)));
                return Convert.FromBase64String(body);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// True when the XML file holds an XML signature whose references point outside the
        /// document (a detached XAdES/XMLDSig signature); false for enveloped and enveloping
        /// signatures and for files without a signature.
        /// </summary>
        public static bool IsXMLDetached(string file)
        {
            var document = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            document.Load(file);
            var namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            XmlNodeList references = document.SelectNodes("//ds:Signature/ds:SignedInfo/ds:Reference", namespaces);
            foreach (XmlElement reference in references.OfType<XmlElement>())
            {
                string type = reference.GetAttribute("Type");
                if (type.EndsWith("#SignedProperties", StringComparison.Ordinal))
                    continue;
                string uri = reference.GetAttribute("URI");
                if (reference.HasAttribute("URI") && uri.Length > 0 && !uri.StartsWith("#", StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Encrypts data for the holder of cert as CMS EnvelopedData (AES-256, RSA key transport);
        /// output is the encoded message. Returns 0, or RetCodes.EncryptionError when the
        /// certificate cannot receive it.
        /// </summary>
        public static int EncryptCMS(byte[] data, ref byte[] output, TElX509Certificate cert)
        {
            Util.CheckInitialized();
            if (data == null || cert == null || cert.CertificateBinary == null)
                return (int)RetCodes.InvalidParameter;
            try
            {
                X509Certificate recipient = new X509CertificateParser().ReadCertificate(cert.CertificateBinary);
                var generator = new CmsEnvelopedDataGenerator();
                generator.AddKeyTransRecipient(recipient);
                CmsEnvelopedData enveloped = generator.Generate(new CmsProcessableByteArray(data), CmsEnvelopedGenerator.Aes256Cbc);
                output = enveloped.GetEncoded();
                return (int)RetCodes.OK;
            }
            catch (Exception e)
            {
                Logger.Log("EncryptCMS failed: " + e.Message, Logger.Verbosity.DEFAULT);
                SetErrorText(e.Message);
                return (int)RetCodes.EncryptionError;
            }
        }

        /// <summary>
        /// Decrypts a CMS EnvelopedData message addressed to cert (DecryptCMS over streams);
        /// output receives the content and outputLength its length. Returns the decryptor's
        /// result, 0 when decrypted.
        /// </summary>
        public static int DecryptCMS(byte[] data, ref byte[] output, TElX509Certificate cert, ref int outputLength)
        {
            using (var encrypted = new MemoryStream(data ?? new byte[0], false))
            using (var decrypted = new MemoryStream())
            {
                int result = DecryptCMS(encrypted, decrypted, cert);
                output = decrypted.ToArray();
                outputLength = output.Length;
                return result;
            }
        }

        /// <summary>
        /// The default texts of a visible signature made with cert: the header names the signer;
        /// the text gives the signing time, the reason and place from props, and the issuer.
        /// </summary>
        public static void GetDefaultVisualizationText(TElX509Certificate cert, SignatureProperties props, ref string text, ref string headerText)
        {
            var lines = new List<string>();
            if (cert != null)
                headerText = cert.SubjectName.CommonName;

            lines.Add(DateTime.Now.ToString("g"));
            if (!string.IsNullOrEmpty(props?.Reason))
                lines.Add(props.Reason);
            if (!string.IsNullOrEmpty(props?.Locality))
                lines.Add(props.Locality);
            if (cert != null && !string.IsNullOrEmpty(cert.IssuerName.CommonName))
                lines.Add(Resources.Sign_Issuer + ": " + cert.IssuerName.CommonName);

            text = string.Join("\n", lines);
        }
    }
}
