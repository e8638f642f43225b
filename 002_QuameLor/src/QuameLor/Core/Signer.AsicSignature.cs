/*
 * Builds a signed ASiC container from one or more input files and writes it to a temporary output
 * file, returning that file's path. A single input ending in .asice, .zip, .sxw, .doc or .odt is
 * reopened as an existing container; any other input set becomes a new container. One of three
 * paths then adds a CAdES signature, a XAdES signature or a timestamp, and in the extended form
 * also fills a manifest with references to the container's files. The two event handlers are
 * attached to the container and read the SignatureProperties stored in its Tag, so Tag must be set
 * before the handlers are hooked up. CreateTspClient builds the HTTP time-stamp client used by all
 * three paths, and CreateSignPDFInstance is a separate factory for the PDF signer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using SBArcBase;
using SBArcZip;
using SBASiCContainer;
using SBCAdES;
using SBCMS;
using SBConstants;
using SBCustomCertStorage;
using SBHTTPSClient;
using SBHTTPTSPClient;
using SBSocketClient;
using SBTSPClient;
using SBUtils;
using SBX509;
using SBXMLAdESIntf;
using SBXMLSig;
using Dalvavia;
using File = System.IO.File;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Exceptions;
using QuameLor.Core.Logging;
using Logger = QuameLor.Core.Logging.Logger;
using ASiCInputFile = QuameLor.Core.ASiCSigning.ASiCInputFile;
using QuameLor.Core.Subclasses;
using QuameLor.Core.SignLog;
using QuameLor.Core.Interfaces;
using QuameLor.Core.CustomUrlScheme.WebAPI;

namespace QuameLor.Core {
    public partial class Signer {
        /// <summary>
        /// Returns the path of the newly written container file. inputFiles must hold at least one
        /// entry, because its first item decides whether a container is reopened. properties is put
        /// in the container Tag so that the signing handlers can read it.
        /// </summary>
        static string CreateAsicSignature(List<ASiCInputFile> inputFiles, SBX509.TElX509Certificate certificate, SBCustomCertStorage.TElMemoryCertStorage certStorage, QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType signatureType, SignatureProperties properties)
        {
            Logger.Log(@"CreateASiCSignature:", Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            // These three locals live outside the try block so that the finally block can dispose
            // the TSP client and delete the temporary copy on every exit path.
            SBHTTPTSPClient.TElHTTPTSPClient tspClient = null;
            SBASiCContainer.TElASiCManifest manifest = null;
            string tempCopy = null;

            try
            {
                // Runs before any file is touched, so a missing initialisation fails without
                // leaving temporary files behind.
                Util.CheckInitialized();

                // Only the first input decides the container mode. The path is lowercased so the
                // extension checks below ignore case, and this lowercased string is also the path
                // that is opened.
                string inputPath = inputFiles[0].PhysicalInput.ToLower();

                bool inputIsArchive = inputPath.EndsWith(@".zip") || inputPath.EndsWith(@".sxw");
                bool inputIsFinalDoc = inputPath.EndsWith(@".doc") || inputPath.EndsWith(@".odt");
                // Reopening needs exactly one input with a listed extension. For example, a single
                // "Report.ASICE" reopens that container, but two inputs where one is a .zip build
                // a new container holding both files.
                bool cotainerAfterCont = inputFiles.Count == 1 && (inputPath.EndsWith(@".asice") || inputIsArchive || inputIsFinalDoc);

                using (SBASiCContainer.TElASiCContainer container = new SBASiCContainer.TElASiCContainer())
                {
                    if (cotainerAfterCont)
                    {
                        // If the existing container is read-only, it is copied to a writable
                        // temporary .asice file and the copy is opened instead. Any failure while
                        // copying or clearing the flag is reported as FileReadOnlyException for
                        // the original path. The finally block deletes the copy.
                        if (new FileInfo(inputPath).IsReadOnly)
                        {
                            Logger.Log(@"Input container is readonly, making copy.", Logger.Verbosity.DEFAULT);
                            try
                            {
                                tempCopy = Util.GetTempFile_ToSign(false, true, null, @".asice");
                                System.IO.File.Copy(inputPath, tempCopy, true);
                                bool readOnlyCleared = Util.SetReadOnly_Safe(tempCopy, false, true);
                            }
                            catch (System.Exception)
                            {
                                throw new FileReadOnlyException(inputPath);
                            }
                            Logger.Log(@"Created copy", Logger.Verbosity.DEFAULT);
                            inputPath = tempCopy;
                        }

                        Logger.Log($@"Opening existing {container.GetType().FullName} here.", Logger.Verbosity.DEFAULT);
                        container.Open(inputPath, false);
                    }
                    else
                    {
	                    // When reopening, SignatureForm is not set here. The branches below see
	                    // whatever form the opened container reports.
	                    Logger.Log($@"Creating new {container.GetType().FullName} here.", Logger.Verbosity.DEFAULT);
                        container.CreateContainer();
                        // One input gives the simple form and two or more give the extended form.
                        // That choice later decides whether a manifest is built and which suffix
                        // the output file gets.
                        container.SignatureForm = inputFiles.Count == 1 ? TSBASiCSignatureForm.sfSimple : TSBASiCSignatureForm.sfExtended;

                        foreach (ASiCInputFile inputFile in inputFiles)
                        {
                            // Each input is added from its physical path. The manifest steps below
                            // find these entries again by the file-name part of PhysicalInput.
                            TElZipArchiveDirectoryEntry addedEntry = container.Add(inputFile.PhysicalInput);
                        }
                    }

                    if (signatureType == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType.CAdES)
                    {
                        if (properties != null)
                            properties.SigType = QuameLor.Core.SignLog.SignatureType.ASiC_CAdES;

                        // Tag is set before the handler is attached, so HandleExternalCAdESSign
                        // can read properties when it fires. Tag may be null, and the handler then
                        // produces a plain BES signature.
                        container.Tag = properties;
                        container.OnExternalCAdESSign += HandleExternalCAdESSign;

                        Logger.Log($@"Adding CAdES signature to {container.GetType().FullName}.", Logger.Verbosity.DEFAULT);
                        SBASiCContainer.TElASiCCAdESSignature cadesSignature = container.AddCAdESSignature();

                        // The entry is read back by the index that AddSignatureEntry returned. Its
                        // digest is switched to SHA-256 only when the entry and its CMS signature
                        // object exist.
                        int entryIndex = cadesSignature.AddSignatureEntry(certificate, certStorage);
                        TElASiCCAdESSignatureEntry signatureEntry = cadesSignature.get_SignatureEntries(entryIndex);
                        if (signatureEntry?.Signature != null)
                            signatureEntry.Signature.DigestAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
                        // The signature's file name keeps its base name but gets a .p7m extension.
                        cadesSignature.FileName = Util.ChangeExtension(cadesSignature.FileName, @".p7m");

                        if (container.SignatureForm == TSBASiCSignatureForm.sfExtended)
                        {
                            manifest = container.AddManifest();
                            manifest.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
                            // For a reopened container, every zip entry is referenced except
                            // folders and the entry named "mimetype". Each entry's MIME type comes
                            // from its extension, and an empty string is used when the map has
                            // none.
                            if (cotainerAfterCont)
                            {
                                TElZipArchiveDirectoryEntry directoryEntry = null;
                                for (int i = 0; i < container.Directory.EntriesCount; i++)
                                {
                                    directoryEntry = container.Directory.get_Entries(i);
                                    if (directoryEntry.IsDirectory)
                                        continue;
                                    if (directoryEntry.FileName.Equals(@"mimetype", StringComparison.OrdinalIgnoreCase))
                                        continue;

                                    int referenceIndex = manifest.AddReference(container.Directory.EntryWithName(directoryEntry.FileName), MimeTypeMap.GetMimeType(Util.ExtractExtension(directoryEntry.FileName, true), MimeTypeMap.Mode.General) ?? string.Empty);
                                }
                            }
                            else
                            {
                                foreach (ASiCInputFile inputFile in inputFiles)
                                {
                                    int referenceIndex = manifest.AddReference(container.Directory.EntryWithName(Util.ExtractFileName(inputFile.PhysicalInput, true)), MimeTypeMap.GetMimeType(Util.ExtractExtension(inputFile.PhysicalInput, true), MimeTypeMap.Mode.General) ?? string.Empty);
                                }
                            }
                            // The signing time is set explicitly, as local time, only on this
                            // extended-form CAdES path. The manifest is then bound to the CAdES
                            // signature.
                            cadesSignature.get_SignatureEntries(entryIndex).Signature.SigningTime = System.DateTime.Now;
                            manifest.Signature = cadesSignature;
                        }
                    }
                    else if (signatureType == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType.XAdES)
                    {
                        Logger.Log($@"Adding XAdES signature to {container.GetType().FullName}.", Logger.Verbosity.DEFAULT);
                        SBASiCContainer.TElASiCXAdESSignature xadesSignature = container.AddXAdESSignature(certificate, null);
                        // The entry just created is the last one, so it is read at index
                        // SignatureEntryCount - 1.
                        TElASiCXAdESSignatureEntry xadesEntry = xadesSignature.get_SignatureEntries(xadesSignature.SignatureEntryCount - 1);
                        xadesEntry.SignatureMethod = XmlSignatureMethodDefault;

                        if (properties != null)
                        {
                            properties.SigType = QuameLor.Core.SignLog.SignatureType.ASiC_XAdES;

                            // The timestamp handler and Tag are set only when a timestamp is
                            // requested. Without a timestamp, no prepare handler runs for XAdES.
                            if (properties.AddTimestamp)
                            {
                                container.OnPrepareXAdESSignature += HandlePrepareXAdESSignature;
                                container.Tag = properties;
                            }
                        }

                        // In the simple form, an existing first reference only has its hash
                        // changed to SHA-256. If the signature has no reference yet, one is added
                        // that points at the container's signed entry.
                        if (container.SignatureForm == TSBASiCSignatureForm.sfSimple)
                        {
                            if (xadesEntry.ReferenceCount > 0)
                                xadesEntry.get_References(0).HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
                            else
                            {
                                int referenceIndex = xadesEntry.AddReference(container.ASiCSSignedEntry());
                            }
                        }
                        else
                        {
                            // A new extended container gets each input referenced twice, once in
                            // the XAdES signature and once in the manifest. The manifest is then
                            // bound to the signature and stored as META-INF/signatures.xml.
                            if (!cotainerAfterCont)
                            {
                                manifest = container.AddManifest();
                                foreach (ASiCInputFile inputFile in inputFiles)
                                {
                                    string fileName = Util.ExtractFileName(inputFile.PhysicalInput, true);
                                    int signatureReferenceIndex = xadesEntry.AddReference(container.Directory.EntryWithName(fileName));
                                    int manifestReferenceIndex = manifest.AddReference(container.Directory.EntryWithName(fileName), MimeTypeMap.GetMimeType(Util.ExtractExtension(inputFile.PhysicalInput, true), MimeTypeMap.Mode.General) ?? string.Empty);
                                }

                                manifest.Signature = xadesSignature;
                                manifest.FileName = @"META-INF/signatures.xml";
                            }
                            else
                            {
                                // A reopened extended container gets signature references for
                                // every file entry except folders and "mimetype". No manifest is
                                // added on this path.
                                TElZipArchiveDirectoryEntry directoryEntry = null;
                                for (int i = 0; i < container.Directory.EntriesCount; i++)
                                {
                                    directoryEntry = container.Directory.get_Entries(i);
                                    if (directoryEntry.IsDirectory)
                                        continue;
                                    if (directoryEntry.FileName.Equals(@"mimetype", StringComparison.OrdinalIgnoreCase))
                                        continue;

                                    int referenceIndex = xadesEntry.AddReference(container.Directory.EntryWithName(directoryEntry.FileName));
                                }
                            }
                        }
                    }
                    else if (signatureType == WebAPISignData.ASiCSignatureType.TimeStamp)
                    {
                        if (properties != null)
                            properties.SigType = QuameLor.Core.SignLog.SignatureType.ASiC_timestamp;

                        // The client is kept in the outer variable so the finally block disposes
                        // it after the container has been compressed.
                        tspClient = CreateTspClient(properties);
                        Logger.Log($@"Adding {container.GetType().FullName} using TSA: {tspClient.URL}.", Logger.Verbosity.DEFAULT);
                        SBASiCContainer.TElASiCTimestamp timestamp = container.AddTimestamp(tspClient);

                        if (container.SignatureForm == TSBASiCSignatureForm.sfExtended)
                        {
                            // In the extended form the timestamp covers a manifest. Its references
                            // here are added without a MIME type, unlike the CAdES path.
                            manifest = container.AddManifest();

                            if (!cotainerAfterCont)
                            {
                                foreach (ASiCInputFile inputFile in inputFiles)
                                {
                                    int referenceIndex = manifest.AddReference(container.Directory.EntryWithName(Util.ExtractFileName(inputFile.PhysicalInput, true)));
                                }
                            }
                            else
                            {
                                TElZipArchiveDirectoryEntry directoryEntry = null;
                                for (int i = 0; i < container.Directory.EntriesCount; i++)
                                {
                                    directoryEntry = container.Directory.get_Entries(i);
                                    if (directoryEntry.IsDirectory)
                                        continue;
                                    if (directoryEntry.FileName.Equals(@"mimetype", StringComparison.OrdinalIgnoreCase))
                                        continue;

                                    int referenceIndex = manifest.AddReference(container.Directory.EntryWithName(directoryEntry.FileName));
                                }
                            }
                            manifest.Signature = timestamp;
                        }
                    }

                    // The output suffix follows the form: simple writes .zip and extended writes
                    // .sxw.
                    string signedFile = Util.GetTempFile_Signed(true, container.SignatureForm == TSBASiCSignatureForm.sfSimple ? @".zip" : @".sxw");
                    Logger.Log($@"Compressing {container.GetType().FullName} to: `{signedFile}`", Logger.Verbosity.DEFAULT);

                    // The output stream is closed by the using block before the path is returned,
                    // so callers get a complete file.
                    using (FileStream outputStream = new System.IO.FileStream(signedFile, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        container.Compress(outputStream);
                    }

                    return signedFile;
                }
            }
            finally
            {
                // A failure to delete the temporary copy is only logged. That way it neither hides
                // the returned path nor replaces an exception already in flight.
                if (tempCopy != null)
                {
                    if (System.IO.File.Exists(tempCopy))
                    {
                        try
                        {
                            System.IO.File.Delete(tempCopy);
                        }
                        catch (System.Exception ex)
                        {
                            QuameLor.Core.Logging.Logger.Log(string.Format(@"Deleting temp file `{0}` failed: {1}", tempCopy, ex.Message), Logger.Verbosity.DEFAULT);
                        }
                    }
                }

                tspClient?.Dispose();

                // Undoes the Indent(1) made at entry, on both success and failure.
                Logger.Unindent(1);
                Logger.Log(@"CreateASiCSignature: done", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Recovers SignatureProperties from the sender's Tag. If the sender is not an ASiC
        /// container, properties stays null and a BES signature is made. CheckSigningTime is hooked
        /// to run before signing.
        /// </summary>
        static void HandleExternalCAdESSign(object sender, SBCMS.TElCMSSignature cmsSignature, SBX509.TElX509Certificate certificate, SBCustomCertStorage.TElCustomCertStorage certStorage)
        {
            SignatureProperties properties = null;

            if ((sender as TElASiCContainer) != null)
                properties = (((sender as TElASiCContainer).Tag) as SignatureProperties);

            using (TElCAdESSignatureProcessor processor = new TElCAdESSignatureProcessor(cmsSignature))
            {
                processor.OnBeforeSign += Handlers.Callbacks2.CheckSigningTime;

                if (properties != null && properties.AddTimestamp)
                {
                    Logger.Log(@"Using TSAClient for TS signature", Logger.Verbosity.DEFAULT);
                    // With a timestamp requested, a CAdES-T signature is made through a fresh TSP
                    // client. The return inside the using block still disposes the client.
                    using (TElHTTPTSPClient tspClient = CreateTspClient(properties))
                    {
                        processor.CreateT(certificate, tspClient);
                        return;
                    }
                }
                else
                {
                    Logger.Log($@"Using TS URL `{certificate.GetCertDisplayName(1, CertDisplayNameOptions.CommonName)}` for TS signature", Logger.Verbosity.DEFAULT);
                    processor.CreateBES(certificate);
                }
            }
        }

        static void HandlePrepareXAdESSignature(object sender, SBXMLSig.TElXMLSigner xmlSigner, SBXMLAdESIntf.TElXAdESSigner xadesSigner)
        {
            TElASiCContainer container = sender as TElASiCContainer;
            SignatureProperties properties = (container?.Tag as SignatureProperties);
            Logger.Log(@"Using TSAClient for TS signature", Logger.Verbosity.DEFAULT);

            // Both XAdES digest methods are set before Generate. Generate is called before
            // AddSignatureTimestamp, and that order must be kept.
            xadesSigner.SigningCertificatesDigestMethod = XmlDigestMethod;
            xadesSigner.SignedPropertiesReferenceDigestMethod = XmlDigestMethod;
            xadesSigner.Generate();
            xadesSigner.AddSignatureTimestamp(CreateTspClient(properties));
        }

        /// <summary>
        /// Returns true for eight signature types: CAdES, CAdES_detached, the three non-ASiC XAdES
        /// kinds and the three ASiC kinds. Every other type returns false.
        /// </summary>
        private static bool ShouldExtractSignedData(QuameLor.Core.SignLog.SignatureType signatureType)
        {
            return (signatureType == QuameLor.Core.SignLog.SignatureType.CAdES)
                    || (signatureType == QuameLor.Core.SignLog.SignatureType.CAdES_detached)
                    || (signatureType == QuameLor.Core.SignLog.SignatureType.XAdES_detached)
                    || (signatureType == QuameLor.Core.SignLog.SignatureType.XAdES_enveloped)
                    || (signatureType == QuameLor.Core.SignLog.SignatureType.XAdES_enveloping)
                    || (signatureType == QuameLor.Core.SignLog.SignatureType.ASiC_CAdES)
                    || (signatureType == QuameLor.Core.SignLog.SignatureType.ASiC_XAdES)
                    || (signatureType == QuameLor.Core.SignLog.SignatureType.ASiC_timestamp);
        }

        /// <summary>
        /// Builds a time-stamp client with SHA-256 hashing and an HTTPS transport with logging,
        /// authentication and certificate-check handlers. It throws InvalidDataException when there
        /// are no user credentials and no TSA URL.
        /// </summary>
        private static SBHTTPTSPClient.TElHTTPTSPClient CreateTspClient(SignatureProperties properties)
        {
            SBHTTPTSPClient.TElHTTPTSPClient tspClient = null;

            // The registry flag selects the plain library client. Otherwise MyTSPClient is used,
            // with options chosen from the signature type.
            if (RegistrySettings.GetForceSBBForTS())
            {
                Logger.Log(@"Forcing SB TSClient as configured in registry.", Logger.Verbosity.DEFAULT);
                tspClient = new SBHTTPTSPClient.TElHTTPTSPClient();
            }
            else
            {
                QuameLor.Core.Subclasses.MyTSPClient.MyTSPClientOptions option = QuameLor.Core.Subclasses.MyTSPClient.MyTSPClientOptions.Default;
                // The ASiC branches set SigType before they call this method. For example,
                // ASiC_timestamp is in the list, so the options become Default combined with
                // ExtractSignedDataSequence.
                if (ShouldExtractSignedData(properties.SigType))
                {
                    option |= QuameLor.Core.Subclasses.MyTSPClient.MyTSPClientOptions.ExtractSignedDataSequence;
                }
                tspClient = new QuameLor.Core.Subclasses.MyTSPClient(option);
            }

            SBHTTPSClient.TElHTTPSClient httpsClient = new SBHTTPSClient.TElHTTPSClient();
            httpsClient.OnReceivingHeaders += OnHttpReceivingHeaders;
            httpsClient.OnError += LogSignatureState;
            httpsClient.OnData += Handlers.Callbacks2.LogInputLength;

            // User credentials take priority. A new token is fetched for every client created, and
            // NTLM is enabled. On this path the TSA URL check is skipped, so URL is copied through
            // unchanged.
            if (Common.UserData != null && Common.UserData.FFAuth != null)
            {
                httpsClient.RequestParameters.Username = @"FF_WIN_NEGOTIATED";
                httpsClient.RequestParameters.Password = Common.UserData.FFAuth.FetchNewToken();
                httpsClient.UseNTLMAuth = true;
            }
            else if (!string.IsNullOrEmpty(properties != null ? properties.TSAURL : null))
            {
                // A configured TSA username only switches authentication on. The user name and
                // password sent come from Common.DefaultTSA, not from properties.
                if (!string.IsNullOrEmpty(properties != null ? properties.TSAUsername : null))
                {
                    httpsClient.RequestParameters.Username = Common.DefaultTSA.User;
                    httpsClient.RequestParameters.Password = Common.DefaultTSA.Password;
                    httpsClient.UseNTLMAuth = true;
                }
            }
            else
            {
                throw new System.IO.InvalidDataException(@"TSA URL not exists");
            }

            tspClient.HTTPClient = httpsClient;
            tspClient.URL = properties != null ? properties.TSAURL : null;
            tspClient.OnHTTPError += Handlers.Callbacks2.LogValue;
            tspClient.OnTSPError += Handlers.Callbacks2.LogFormatted;

            // ConfigureHttpsClient is called after the URL has been assigned, because it receives
            // tspClient.URL. The certificate validation handler is attached after configuration.
            ConfigureHttpsClient(ref httpsClient, tspClient.URL, false);
            httpsClient.OnCertificateValidate += CheckIssuerCertificate;

            Logger.Log($@"TSClient prepared. URL: {tspClient.URL}", Logger.Verbosity.DEFAULT);
            tspClient.HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;

            return tspClient;
        }

        /// <summary>
        /// Callback passed to SignPDF. It ignores level, prefixes the format with "SignPDF: ", logs
        /// the formatted text and always returns an empty string.
        /// </summary>
        private static string LogSignPdfMessage(int level, string format, params object[] args)
        {
            Logger.Log(string.Format(@"SignPDF: " + format, args), Logger.Verbosity.DEFAULT);
            return string.Empty;
        }

        /// <summary>
        /// The registry setting decides whether SignPDF gets the logger's file path or null. A
        /// failure while logging the OpenSSL version is only logged, and the instance is still
        /// returned.
        /// </summary>
        public static Dalvavia.SignPDF CreateSignPDFInstance()
        {
            bool signPdfLogEnabled = RegistrySettings.SignPDFLogEnabled;
            if (signPdfLogEnabled)
            {
                // The logged target is Logger.LogFile followed by ".signpdf", but the constructor
                // below receives Logger.LogFile itself.
                Logger.Log(string.Format(@"Logging SignPDF to: `{0}{1}`", Logger.LogFile, @".signpdf"), Logger.Verbosity.DEFAULT);
            }

            Dalvavia.SignPDF result = new SignPDF(string.Empty, (signPdfLogEnabled ? Logger.LogFile : null), LogSignPdfMessage, string.Empty);

            try
            {
                result.LogOpenSSLVersion();
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(@"CreateSignPDFInstance failed: `{0}`", ex.Message), Logger.Verbosity.DEFAULT);
            }

            return result;
        }
    }
}
