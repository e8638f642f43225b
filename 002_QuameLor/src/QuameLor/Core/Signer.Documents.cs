using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using QuameLor.Core.Logging;
using SBPDF;
using SBPDFSecurity;
using Logger = QuameLor.Core.Logging.Logger;

namespace QuameLor.Core
{
    /// <summary>
    /// What the signing engine reads from documents before signing: the empty signature fields of
    /// a PDF, and the signed task packages that portals hand to the program.
    /// </summary>
    public partial class Signer
    {
        #region Empty signature fields

        /// <summary>
        /// The empty signature fields of the PDF in data (opened with openPass when it is
        /// encrypted); an empty list when it has none or cannot be read.
        /// </summary>
        public static List<TElPDFSignatureInfo> FindEmptySignatureFields(byte[] data, string openPass = null)
        {
            var fields = new List<TElPDFSignatureInfo>();
            if (data == null || data.Length == 0)
                return fields;

            Logger.Log("FindEmptySignatureFields: " + data.Length + " bytes", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                using (var stream = new MemoryStream(data, false))
                using (var doc = new TElPDFDocument())
                {
                    var unlock = new PasswordSetter { Document = doc, Password = openPass ?? string.Empty };
                    doc.EncryptionHandler = new TElPDFPasswordSecurityHandler();
                    doc.DecryptionMode = 2;
                    doc.OnDecryptionInfoNeeded += unlock.ApplyPassword;
                    try
                    {
                        doc.Open(stream);
                        for (int i = 0; i < doc.EmptySignatureFieldCount; i++)
                            fields.Add(doc.get_EmptySignatureFields(i));
                    }
                    finally
                    {
                        doc.OnDecryptionInfoNeeded -= unlock.ApplyPassword;
                        doc.Close(false);
                    }
                }
                Logger.Log("Empty signature fields found: " + fields.Count, Logger.Verbosity.DEFAULT);
            }
            catch (Exception e)
            {
                Logger.Log("FindEmptySignatureFields failed: " + e.Message, Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
            }
            return fields;
        }

        /// <summary>
        /// The empty signature field named fieldName (case-insensitive) of the PDF file at path,
        /// opened with the current document's password; null when there is none.
        /// </summary>
        public static TElPDFSignatureInfo FindEmptySignatureField(string path, string fieldName)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(fieldName) || !File.Exists(path))
                return null;
            List<TElPDFSignatureInfo> fields = FindEmptySignatureFields(File.ReadAllBytes(path), Common.DocSecurity?.OpenPass);
            return fields.FirstOrDefault(f => string.Equals(f.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Removing signatures

        /// <summary>
        /// A copy of doc without its signatures (and their fields), in a new temporary file that
        /// keeps doc's source and name. password opens an encrypted document: the user password
        /// when isUserPassword, otherwise the owner password (tried as the user password when it
        /// is not the owner's). Null when the signatures cannot be removed; the error text says why.
        /// </summary>
        public PDFDocEx RemoveSignatures(PDFDocEx doc, string password, bool isUserPassword)
        {
            if (doc == null)
                return null;
            Logger.Log("RemoveSignatures: " + Util.StringValueOrNullStr(doc.Path), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                Util.CheckInitialized();
                byte[] data = doc.CanUsePathFile() ? File.ReadAllBytes(doc.Path) : doc.Save(pdftron.SDF.SDFDoc.SaveOptions.e_incremental);

                byte[] unsigned;
                using (var stream = new MemoryStream())
                {
                    stream.Write(data, 0, data.Length);
                    stream.Position = 0;
                    using (var pdf = new TElPDFDocument())
                    {
                        pdf.EncryptionHandler = new TElPDFPasswordSecurityHandler();
                        pdf.DecryptionMode = 2;
                        TSBPDFDecryptionInfoNeededEvent unlock = sender =>
                        {
                            var handler = pdf.EncryptionHandler as TElPDFPasswordSecurityHandler;
                            if (handler == null)
                                return;
                            if (isUserPassword)
                            {
                                handler.UserPassword = password ?? string.Empty;
                                return;
                            }
                            handler.OwnerPassword = password ?? string.Empty;
                            if (!handler.IsOwnerPasswordValid())
                                handler.UserPassword = password ?? string.Empty;
                        };
                        pdf.OnDecryptionInfoNeeded += unlock;
                        try
                        {
                            pdf.Open(stream);
                            int count = pdf.SignatureCount;
                            for (int i = count - 1; i >= 0; i--)
                                pdf.RemoveSignature(i, 0);
                            Logger.Log("Signatures removed: " + count, Logger.Verbosity.DEFAULT);
                            pdf.Close(count > 0);
                        }
                        finally
                        {
                            pdf.OnDecryptionInfoNeeded -= unlock;
                        }
                    }
                    unsigned = stream.ToArray();
                }

                string output = Util.GetTempFile(null, "pdf", true);
                File.WriteAllBytes(output, unsigned);
                var result = new PDFDocEx(output, doc.Source, false) { DisplayName = doc.DisplayName };
                result.AddModification(new DocumentModifications.SignatureRemoveModification());
                return result;
            }
            catch (Exception e)
            {
                Logger.Log("RemoveSignatures failed: " + e, Logger.Verbosity.DEFAULT);
                SetErrorText(e.Message);
                return null;
            }
            finally
            {
                Logger.Unindent();
            }
        }

        #endregion

        #region Signed task packages

        /// <summary>
        /// The task XML of a package downloaded from packageUri. The package is a CMS (PKCS#7)
        /// SignedData holding the XML: its signature must be valid, and its signer certificate in
        /// force, publicly trusted and issued to the package's host. With skipTaskCheck the checks
        /// are skipped (and an unsigned package is read as the XML itself). retCode says why a
        /// package is refused; null is returned then.
        /// </summary>
        public static string GetTrustedTask(Stream taskStream, Uri packageUri, bool skipTaskCheck, out RetCodes retCode)
        {
            Logger.Log("GetTrustedTask: " + (packageUri == null ? "(no URL)" : packageUri.ToString()) + (skipTaskCheck ? ", check skipped" : ""), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                if (taskStream == null)
                {
                    retCode = RetCodes.InvalidParameter;
                    return null;
                }

                byte[] package;
                using (var copy = new MemoryStream())
                {
                    if (taskStream.CanSeek)
                        taskStream.Position = 0;
                    taskStream.CopyTo(copy);
                    package = copy.ToArray();
                }
                if (package.Length == 0)
                {
                    retCode = RetCodes.NoDescription;
                    return null;
                }

                SignedCms cms = new SignedCms();
                bool isCms;
                try
                {
                    cms.Decode(package);
                    isCms = true;
                }
                catch (CryptographicException)
                {
                    isCms = false;
                }

                byte[] content;
                if (!isCms)
                {
                    if (!skipTaskCheck)
                    {
                        Logger.Log("The task package is not signed", Logger.Verbosity.DEFAULT);
                        retCode = RetCodes.TaskNotSigned;
                        return null;
                    }
                    content = package;
                }
                else
                {
                    content = cms.ContentInfo.Content;
                    if (!skipTaskCheck)
                    {
                        retCode = CheckTaskSignature(cms, packageUri);
                        if (retCode != RetCodes.OK)
                            return null;
                    }
                }

                if (content == null || content.Length == 0)
                {
                    retCode = RetCodes.NoDescription;
                    return null;
                }

                string xml = ReadText(content);
                try
                {
                    var doc = new XmlDocument { XmlResolver = null };
                    doc.LoadXml(xml);
                }
                catch (XmlException e)
                {
                    Logger.Log("The task description is no XML: " + e.Message, Logger.Verbosity.DEFAULT);
                    retCode = RetCodes.BadDescription;
                    return null;
                }

                retCode = RetCodes.OK;
                return xml;
            }
            catch (Exception e)
            {
                Logger.Log("GetTrustedTask failed: " + e, Logger.Verbosity.DEFAULT);
                retCode = RetCodes.Exception;
                return null;
            }
            finally
            {
                Logger.Unindent();
            }
        }

        /// <summary>
        /// OK when the package's signature is valid and its signer certificate is in force,
        /// chains to a trusted root and names the package's host (as a DNS name or its common
        /// name; "*." covers one label).
        /// </summary>
        private static RetCodes CheckTaskSignature(SignedCms cms, Uri packageUri)
        {
            if (cms.SignerInfos.Count == 0)
            {
                Logger.Log("The task package has no signature", Logger.Verbosity.DEFAULT);
                return RetCodes.TaskNotSigned;
            }

            SignerInfo signer = cms.SignerInfos[0];
            X509Certificate2 certificate = signer.Certificate;
            if (certificate == null)
            {
                Logger.Log("The task package carries no signer certificate", Logger.Verbosity.DEFAULT);
                return RetCodes.NoCertificateFound;
            }

            try
            {
                signer.CheckSignature(true);
            }
            catch (CryptographicException e)
            {
                Logger.Log("The task package's signature is not valid: " + e.Message, Logger.Verbosity.DEFAULT);
                return RetCodes.TaskNotSigned;
            }

            DateTime now = DateTime.Now;
            if (now < certificate.NotBefore || now > certificate.NotAfter)
            {
                Logger.Log("The task signer's certificate is not in force: " + certificate.Subject, Logger.Verbosity.DEFAULT);
                return RetCodes.CertificateExpired;
            }

            using (var chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.ExtraStore.AddRange(cms.Certificates);
                if (!chain.Build(certificate))
                {
                    Logger.Log("The task signer's certificate does not chain to a trusted root: " + certificate.Subject, Logger.Verbosity.DEFAULT);
                    return RetCodes.CertificateNotPublic;
                }
            }

            string host = packageUri?.Host;
            if (string.IsNullOrEmpty(host) || !CertificateNamesHost(certificate, host))
            {
                Logger.Log("The task signer's certificate is not issued to " + Util.StringValueOrNullStr(host), Logger.Verbosity.DEFAULT);
                return RetCodes.UntrustedURI;
            }

            return RetCodes.OK;
        }

        private static bool CertificateNamesHost(X509Certificate2 certificate, string host)
        {
            var names = new List<string>();
            foreach (X509Extension extension in certificate.Extensions)
            {
                if (extension.Oid?.Value != "2.5.29.17")
                    continue;
                // The formatted extension lists entries as "DNS Name=host" (Windows) or "DNS:host".
                foreach (string part in extension.Format(false).Split(new[] { ',', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string entry = part.Trim();
                    int separator = entry.IndexOfAny(new[] { '=', ':' });
                    if (separator > 0 && entry.Substring(0, separator).Trim().Replace(" ", "").StartsWith("DNS", StringComparison.OrdinalIgnoreCase))
                        names.Add(entry.Substring(separator + 1).Trim());
                }
            }
            names.Add(certificate.GetNameInfo(X509NameType.DnsName, false));

            foreach (string name in names)
            {
                if (string.IsNullOrEmpty(name))
                    continue;
                if (name.Equals(host, StringComparison.OrdinalIgnoreCase))
                    return true;
                if (name.StartsWith("*.", StringComparison.Ordinal))
                {
                    int dot = host.IndexOf('.');
                    if (dot > 0 && host.Substring(dot).Equals(name.Substring(1), StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        /// <summary>The text of an XML description: its byte order mark decides the encoding, UTF-8 otherwise.</summary>
        private static string ReadText(byte[] content)
        {
            using (var reader = new StreamReader(new MemoryStream(content, false), new System.Text.UTF8Encoding(false), true))
                return reader.ReadToEnd();
        }

        #endregion
    }
}
