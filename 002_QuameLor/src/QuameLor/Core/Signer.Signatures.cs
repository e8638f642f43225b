using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using QuameLor.Core.Isolation;
using SBPDF;
using SBPDFSecurity;
using QuameLor.Core.SignatureValidityResolvers;
using SBX509;
using Logger = QuameLor.Core.Logging.Logger;

namespace QuameLor.Core
{
    /// <summary>
    /// The signatures a document already holds (the signature list): PDF signature fields and the
    /// XML signatures of Office packages. Each becomes a DocumentSignature with what the document
    /// states (signer, time, reason, place, certificate); a validity the reader cannot establish
    /// stays Indeterminate.
    /// </summary>
    public partial class Signer
    {
        private const string XmlDSigNamespace = "http://www.w3.org/2000/09/xmldsig#";
        private const string XAdESNamespace = "http://uri.etsi.org/01903/v1.3.2#";
        private const string OfficeSignatureTimeNamespace = "http://schemas.openxmlformats.org/package/2006/digital-signature";

        /// <summary>
        /// The signatures of the PDF in input, read by SecureBlackbox (opened with the current
        /// document's password). A document that cannot be read throws.
        /// </summary>
        public List<DocumentSignature> GetPDFSignatures_SBB(Stream input)
        {
            // The previous call's error is cleared first, so a list returned from here never
            // carries an older error code.
            SetError(0);
            SetErrorText(null);
            var signatures = new List<DocumentSignature>();
            // A null stream gives an empty list here, while GetOfficeSignatures returns null for
            // it.
            if (input == null)
                return signatures;

            // The document is opened on a private in-memory copy, so closing it leaves the
            // caller's stream open. A seekable input is read from its start; a non-seekable one is
            // read from its current position.
            using (var copy = new MemoryStream())
            {
                if (input.CanSeek)
                    input.Position = 0;
                input.CopyTo(copy);
                copy.Position = 0;

                using (var doc = new TElPDFDocument())
                {
                    var unlocker = new PdfPasswordUnlocker { Document = doc };
                    doc.EncryptionHandler = new TElPDFPasswordSecurityHandler();
                    doc.DecryptionMode = 2;
                    doc.OnDecryptionInfoNeeded += unlocker.UnlockPdf;
                    try
                    {
                        // Open throws for an unreadable document. The finally block still detaches
                        // the handler and closes the copy.
                        doc.Open(copy);
                        for (int i = 0; i < doc.SignatureCount; i++)
                        {
                            TElPDFSignature pdfSignature = doc.get_Signatures(i);
                            var signature = new DocumentSignature();
                            signature.SetSigType(DocumentSignature.PDFSigType.Signature);
                            // AuthorName is only a fallback. A certificate found below replaces it
                            // with the certificate's common name.
                            signature.SetSigner(pdfSignature.AuthorName);
                            signature.SetReason(pdfSignature.Reason);
                            signature.SetLocation(pdfSignature.Location);
                            signature.SetVisualized(!pdfSignature.Invisible);
                            // An unset SigningTime (the DateTime default) leaves the time empty.
                            // ToUniversalTime treats a time of unspecified kind as local time.
                            if (pdfSignature.SigningTime != default(DateTime))
                                signature.SetUTCDateTime(pdfSignature.SigningTime.ToUniversalTime(), DocumentSignature.eTimeSource.ComputerTime);
                            // A public-key signature is checked (its CMS over the signed ranges)
                            // and named after its signing certificate.
                            if (pdfSignature.Handler is TElPDFPublicKeySecurityHandler handler)
                            {
                                signature.SetStatus(handler.Validate() ? ValidationResult.eStatus.Valid : ValidationResult.eStatus.Invalid);
                                // Only the first certificate in the storage is read. A handler
                                // without certificates still sets the status, but no signer
                                // details beyond AuthorName.
                                if (handler.CertStorage != null && handler.CertStorage.Count > 0)
                                    SetCertificate(signature, handler.CertStorage.get_Certificates(0).CertificateBinary);
                            }
                            signatures.Add(signature);
                        }
                    }
                    finally
                    {
                        doc.OnDecryptionInfoNeeded -= unlocker.UnlockPdf;
                        doc.Close(false);
                    }
                }
            }

            Logger.Log("GetPDFSignatures_SBB: " + signatures.Count + " signature(s)", Logger.Verbosity.DEFAULT);
            return signatures;
        }

        /// <summary>
        /// The signatures of the PDF in input as the SignPDF engine reports them: through the
        /// isolated service's verification when isolation is on (validityOnly asks it for the
        /// validity alone); otherwise, or when the service cannot answer, as GetPDFSignatures_SBB.
        /// </summary>
        public List<DocumentSignature> GetPDFSignatures_SignPDF(Stream input, bool validityOnly)
        {
            // The && order matters: the settings are loaded from the registry before Enabled is
            // read, and a failed load means no isolation.
            bool isolated = RegistrySettings.SignPDFIsolationSettings != null
                && RegistrySettings.SignPDFIsolationSettings.LoadFromRegistry(out _)
                && RegistrySettings.SignPDFIsolationSettings.Enabled;
            if (isolated && input != null)
            {
                // The isolated service works on a file path, so the stream is written to a temp
                // file. The finally block removes it on every path.
                string file = Util.GetTempFile(null, "pdf", true);
                try
                {
                    if (input.CanSeek)
                        input.Position = 0;
                    using (FileStream output = File.Create(file))
                        input.CopyTo(output);

                    SignPDFIsolation.ResultCode code = SignPDFIsolation.TryVerify(file, Common.DocSecurity?.OpenPass, validityOnly, out VerifyResponse response);
                    Logger.Log("GetPDFSignatures_SignPDF: isolated verification " + code, Logger.Verbosity.DEFAULT);
                    // Any code other than Finished falls through to the local reading at the end.
                    if (code == SignPDFIsolation.ResultCode.Finished)
                    {
                        // A finished run that reports an error returns that error with an empty
                        // list. It does not fall back to the local reading.
                        if (response.Result != 0)
                        {
                            SetError(response.Result);
                            SetErrorText(response.ErrorMessage);
                            return new List<DocumentSignature>();
                        }
                        SetError(0);
                        SetErrorText(null);
                        return response.Signatures ?? new List<DocumentSignature>();
                    }
                }
                finally
                {
                    try
                    {
                        // A failed delete is only logged, so it never replaces the verification's
                        // result or exception.
                        File.Delete(file);
                    }
                    catch (Exception e)
                    {
                        Logger.Log("Removal of a temp file " + file + " failed: " + e.Message, Logger.Verbosity.DEFAULT);
                    }
                }
            }
            return GetPDFSignatures_SBB(input);
        }

        /// <summary>
        /// The XML signatures of an Office package in input: OOXML (_xmlsignatures/*.xml) or
        /// OpenDocument (META-INF/documentsignatures.xml). Null when the package cannot be read.
        /// </summary>
        public List<DocumentSignature> GetOfficeSignatures(Stream input)
        {
            SetError(0);
            SetErrorText(null);
            // Null means the package could not be read. Here the error stays 0; after a failure
            // below it is InvalidFormat. An empty list means a readable package without
            // signatures.
            if (input == null)
                return null;
            try
            {
                if (input.CanSeek)
                    input.Position = 0;
                var signatures = new List<DocumentSignature>();
                // leaveOpen keeps the caller's stream usable after the archive is disposed.
                using (var package = new ZipArchive(input, ZipArchiveMode.Read, true))
                {
                    foreach (ZipArchiveEntry entry in package.Entries)
                    {
                        // Entry names written with backslashes are matched the same as names with
                        // forward slashes.
                        string name = entry.FullName.Replace('\\', '/');
                        bool ooxml = name.StartsWith("_xmlsignatures/", StringComparison.OrdinalIgnoreCase) && name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)
                            && !name.EndsWith("origin.sigs", StringComparison.OrdinalIgnoreCase);
                        bool odf = name.Equals("META-INF/documentsignatures.xml", StringComparison.OrdinalIgnoreCase);
                        if (!ooxml && !odf)
                            continue;

                        // With no resolver, DTDs and external entities are never fetched.
                        var xml = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
                        using (Stream stream = entry.Open())
                            xml.Load(stream);
                        // Each Signature element in a part gives its own entry. A malformed part
                        // or certificate fails the whole package through the catch below.
                        foreach (XmlElement signatureElement in xml.GetElementsByTagName("Signature", XmlDSigNamespace).OfType<XmlElement>())
                            signatures.Add(ReadXmlSignature(signatureElement));
                    }
                }
                Logger.Log("GetOfficeSignatures: " + signatures.Count + " signature(s)", Logger.Verbosity.DEFAULT);
                return signatures;
            }
            catch (Exception e)
            {
                Logger.Log("GetOfficeSignatures failed: " + e, Logger.Verbosity.DEFAULT);
                SetError((int)RetCodes.InvalidFormat);
                SetErrorText(e.Message);
                return null;
            }
        }

        /// <summary>
        /// The signer's names, issuer, serial number and certificate (DER) of a signature.
        /// </summary>
        private static void SetCertificate(DocumentSignature signature, byte[] der)
        {
            var cert = new TElX509Certificate();
            cert.LoadFromBuffer(der);
            signature.SetSigner(cert.SubjectName.CommonName);
            signature.SetIssuer(cert.IssuerName.CommonName);
            signature.SetSignerOrganization(cert.SubjectName.Organization);
            if (cert.SerialNumber != null)
                signature.SetSerialNo(BitConverter.ToString(cert.SerialNumber).Replace("-", string.Empty));
            signature.SetX509(der);
        }

        /// <summary>
        /// What an XML signature states: the first certificate of its KeyInfo, and the XAdES
        /// signing time or the Office signature time.
        /// </summary>
        private static DocumentSignature ReadXmlSignature(XmlElement signatureElement)
        {
            var signature = new DocumentSignature();
            signature.SetSigType(DocumentSignature.PDFSigType.Signature);

            // GetElementsByTagName searches all descendants, so the first certificate anywhere in
            // the signature is taken. Invalid base64 throws up to GetOfficeSignatures and fails
            // the whole package.
            XmlElement certificateElement = signatureElement.GetElementsByTagName("X509Certificate", XmlDSigNamespace).OfType<XmlElement>().FirstOrDefault();
            if (certificateElement != null)
                SetCertificate(signature, Convert.FromBase64String(certificateElement.InnerText.Trim()));

            // The XAdES time wins. If it is present but unparseable, the Office value is not
            // tried, because ?? only skips a missing element.
            string time = signatureElement.GetElementsByTagName("SigningTime", XAdESNamespace).OfType<XmlElement>().FirstOrDefault()?.InnerText
                ?? signatureElement.GetElementsByTagName("Value", OfficeSignatureTimeNamespace).OfType<XmlElement>().FirstOrDefault()?.InnerText;
            // A time without an offset is taken as UTC; one with an offset is converted, so
            // "10:00:00+02:00" becomes 08:00 UTC. An unparseable time leaves the time unset.
            if (!string.IsNullOrWhiteSpace(time)
                && DateTime.TryParse(time.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime utc))
            {
                signature.SetUTCDateTime(utc, DocumentSignature.eTimeSource.ComputerTime);
            }
            return signature;
        }
    }
}
