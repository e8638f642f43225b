/*
 * Creates CAdES signatures over CMS messages and builds signed ASiC containers, writing each
 * result to a file and returning that file's path. SignCAdES adds a signature to a CMS message,
 * timestamps it through a TSP client when the properties ask for it, and saves the message.
 * SignAsiCWebRequest either opens an existing container or creates one around a prepared document.
 * It then adds a CAdES signature, an XAdES signature or a timestamp, links it through a manifest
 * in the extended form, and compresses the container to a temporary file. The async wrappers run
 * the signing on a BackgroundWorker and hand the results to a listener once the work completes.
 * Each signing method pairs Logger.Indent with Logger.Unindent in a finally block, so early
 * returns still restore the log indentation.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;

using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Logging;
using QuameLor.Core.Subclasses;
using QuameLor.Core.Tuples;

using LoggerVerbosity = QuameLor.Core.Logging.Logger.Verbosity;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;

namespace QuameLor.Core
{
    /// <summary>
    /// Poskytuje metody pro podepisování PDF a elektronických dokumentů.
    /// </summary>
    public partial class Signer
    {
        /// <summary>
        /// Přidá CAdES podpis do podepisovaného dokumentu.
        /// </summary>
        /// <param name="cms">Message, které se má podepsat</param>
        /// <param name="cert">Konkrétní certifikát, kterým se má podepsat</param>
        /// <param name="sigProps">Vlastnosti podpisu</param>
        /// <param name="requestedOutputFile">Požadovaný název výstupního souboru</param>
        /// <returns>Název výstupního souboru</returns>
        public static string SignCAdES(SBCMS.TElSignedCMSMessage cms, SBX509.TElX509Certificate cert, SignatureProperties sigProps, string requestedOutputFile = null)
        {
            Logger.Log("SignCAdES v2.0 signing STARTED.", LoggerVerbosity.DEFAULT);
            Logger.Indent();

            // This runs before the try, so it is checked before any input validation.
            Util.CheckInitialized();


            // The helpers start as null outside the try so the finally can dispose only those
            // actually created; an early return leaves them null and the ?. calls skip them.
            SBHTTPTSPClient.TElHTTPTSPClient httpClient = null;
            SBCAdES.TElCAdESSignatureProcessor processor = null;

            try
            {
                // A null message and a message with null Content both end here, and the caller
                // gets null instead of a path.
                if (cms?.Content == null)
                {
                    Logger.Log("Input cms NULL or empty. Returning.", LoggerVerbosity.DEFAULT);
                    return null;
                }

                if (cert == null)
                {
                    Logger.Log("SignCAdES cert is NULL.", LoggerVerbosity.DEFAULT);
                    return null;
                }

                Logger.Log("Input size: " + cms.Content.Size, LoggerVerbosity.DEFAULT);

                processor = new SBCAdES.TElCAdESSignatureProcessor();

                Logger.Log("OnBeforeSignEventHandler registered.", LoggerVerbosity.DEFAULT);

                // AddSignature returns the index of the new signature, which is used to fetch that
                // signature from Signatures; its signing time is local time.
                var signature = cms.Signatures[cms.AddSignature()];
                signature.SigningTime = DateTime.Now;
                processor.Signature = signature;
                // The handler is attached before CreateT or CreateBES runs below, so it is in
                // place by the time the signature is created.
                processor.OnBeforeSign += new SBCAdES.TSBCAdESBeforeSignEvent(Handlers.Callbacks2.ValidateSigningTime);

                // Without properties the signature keeps its default digest.
                if (sigProps != null)
                    signature.DigestAlgorithm = sigProps.DigestAlgoritm;

                // The signature is timestamped only when properties exist and ask for it; a null
                // sigProps always yields a plain BES signature.
                if (sigProps != null && sigProps.AddTimestamp)
                {
                    // The TSP client created here is disposed in the finally, after CreateT has
                    // used it.
                    httpClient = CreateTspClient(sigProps);

                    Logger.Log("Signing by client " + cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg) + ", CreateT with tsa " + Util.StringOrNullStr(sigProps?.TSAURL), LoggerVerbosity.DEFAULT);

                    // create Basic Timestamped signature
                    processor.CreateT(cert, httpClient);
                }
                else
                {
                    Logger.Log("Signing by client " + cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg) + ", CreateBES", LoggerVerbosity.DEFAULT);

                    // create Basic Electronic Signature
                    processor.CreateBES(cert);
                }

                // An empty or whitespace-only requested name falls back to a fresh temporary file,
                // the same as null.
                string outputFile = requestedOutputFile;

                if (string.IsNullOrWhiteSpace(outputFile))
                    outputFile = Util.GetTempFile_Signed();

                Logger.Log("Saving CAdES P7S cms to " + outputFile + " ...", LoggerVerbosity.DEFAULT);

                // FileMode.Create overwrites any existing file at the requested path.
                using (FileStream fs = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                {
                    cms.Save(fs);
                    fs.Flush();
                }

                // The size is read after the using block has closed the stream, so it includes all
                // flushed data.
                Logger.Log("Output file size: " + new FileInfo(outputFile).Length, LoggerVerbosity.DEFAULT);

                return outputFile;
            }
            finally
            {
                httpClient?.Dispose();
                processor?.Dispose();

                Logger.Unindent();
                Logger.Log("SignCAdES signing DONE.", LoggerVerbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Runs the CAdES signing on a background worker and passes csig through as the worker
        /// argument; sigProps reaches the worker and the listener through the lambdas' closure
        /// instead.
        /// </summary>
        public static void SignCAdESAsync(CAdESSigning csig, SignatureProperties sigProps, Action<CAdESSigning, SignatureProperties> finishListener)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (object sender, DoWorkEventArgs e) =>
            {
                CAdESSigning cs = e.Argument as CAdESSigning;

                // A new state object is created for each run and gets the worker's sender and
                // event args, so it can read e.Argument itself.
                new AsyncCAdESState { Properties = sigProps }.SignCAdESDocument(sender, e);

                // The result is set after SignCAdESDocument returns, replacing anything it stored
                // in e.Result; the completion handler therefore receives the same object that was
                // passed in.
                e.Result = cs;
            };
            bw.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
            {
                // The listener receives null if e.Result does not hold a CAdESSigning.
                finishListener(e.Result as CAdESSigning, sigProps);
            };

            bw.RunWorkerAsync(csig);
        }

        /// <summary>
        /// The XML is signed on a worker thread (XAdESSigningWorker); finishListener gets the
        /// signing with its output file or exception, on the thread that called this.
        /// </summary>
        public static void SignXAdESAsync(XAdESSigning xsig, SignatureProperties sigProps, Action<XAdESSigning, SignatureProperties> finishListener)
        {
            // Each call gets its own worker object, which keeps the properties and the listener
            // for both of its handlers.
            var worker = new XAdESSigningWorker { Properties = sigProps, Completed = finishListener };
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += worker.SignXAdES;
            bw.RunWorkerCompleted += worker.OnXAdESCompleted;
            bw.RunWorkerAsync(xsig);
        }

        /// <summary>
        /// Provede vytvoření sifnace CMS ze vstupního souboru
        /// </summary>
        /// <param name="file">Cesta k souboru</param>
        /// <returns>Nově vytvořený SBSignedCMSMessage z daného souboru</returns>
        public static SBCMS.TElSignedCMSMessage CreateCMSFromFile(string file)
        {
            // The whole file is read into memory, and the message is built over all of its bytes,
            // from offset 0 to the full length.
            byte[] bytes = File.ReadAllBytes(file);
            SBCMS.TElSignedCMSMessage cms = new SBCMS.TElSignedCMSMessage();
            cms.CreateNew(bytes, 0, bytes.Length);

            return cms;
        }

        [Obsolete]
        public static string SignCAdES(string file, SBX509.TElX509Certificate cert, SignatureProperties sigProps)
        {
            // The indent comes before the start message here, and the finally unindents after the
            // final message, so both lines are logged indented.
            Logger.Indent();
            Logger.Log("Signer.SignCAdES of file \"" + file + "\"", LoggerVerbosity.DEFAULT);

            Util.CheckInitialized();

            SBHTTPSClient.TElHTTPSClient httpClient = null;
            SBHTTPTSPClient.TElHTTPTSPClient httpTSAClient = null;
            SBCAdES.TElCAdESSignatureProcessor processor = null;

            try
            {
                // A null, empty or whitespace-only path returns null before any file is opened.
                if (string.IsNullOrWhiteSpace(file))
                {
                    Logger.Log("Input file NULL or empty. Returning.", LoggerVerbosity.DEFAULT);
                    return null;
                }

                if (cert == null)
                {
                    Logger.Log("cert is NULL. Returning.", LoggerVerbosity.DEFAULT);
                    return null;
                }

                processor = new SBCAdES.TElCAdESSignatureProcessor();

                SBCMS.TElSignedCMSMessage cmsDetached = new SBCMS.TElSignedCMSMessage();

                Logger.Log("Reading from file \"" + file, LoggerVerbosity.DEFAULT);

                // FileShare.Read lets other readers open the input while it is being read; signing
                // and saving both happen inside this block, so the input stays open until the
                // output has been written.
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    int offset = 0;
                    cmsDetached.CreateNew(fs, 0, fs.Length);
                    var signature = cmsDetached.Signatures[cmsDetached.AddSignature()];
                    signature.SigningTime = DateTime.Now;
                    processor.Signature = signature;

                    if (offset == 0)
                    {
                        if (sigProps != null && sigProps.AddTimestamp)
                        {
                            httpTSAClient = CreateTspClient(sigProps);

                            Logger.Log("Signing by client " + cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg) + ", CreateT with tsa " + Common.DefaultTSA?.Url, LoggerVerbosity.DEFAULT);

                            // create Basic Timestamped signature
                            processor.CreateT(cert, httpTSAClient);
                        }
                        else
                        {
                            Logger.Log("Signing by client " + cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg), LoggerVerbosity.DEFAULT);

                            // create Basic Electronic Signature
                            processor.CreateBES(cert);
                        }
                    }

                    // This overload always writes to a new temporary file.
                    string outputFile = Util.GetTempFile_Signed();

                    Logger.Log("Creating configurable CAdES output \"" + outputFile, LoggerVerbosity.DEFAULT);

                    // output the P7S to the file
                    using (FileStream fs2 = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                    {
                        cmsDetached.Save(fs2);
                        fs2.Flush();
                    }

                    return outputFile;
                }
            }
            finally
            {
                httpTSAClient?.Dispose();
                httpClient?.Dispose();
                processor?.Dispose();

                Logger.Log("SignCAdES signing DONE.", LoggerVerbosity.DEFAULT);
                Logger.Unindent();
            }
        }

        #region Private

        /// <summary>
        /// Builds a container from input paths and reports through simple_form whether the
        /// container was created here. A single path is first tried as an existing container; if
        /// Open throws, a new container is created around that file and simple_form is true.
        /// Several paths always go into a new container. Null or empty input returns a container on
        /// which neither Open nor CreateContainer was called, with simple_form false.
        /// </summary>
        private static SBASiCContainer.TElASiCContainer CreateAsiCContainer(List<string> inputPaths, out bool simple_form)
        {
            var container = new SBASiCContainer.TElASiCContainer();

            if (inputPaths != null && inputPaths.Count > 0)
            {
                if (inputPaths.Count == 1)
                {
                    try
                    {
                        container.Open(inputPaths[0], false);

                        simple_form = false;
                    }
                    catch (Exception)
                    {
                        container.CreateContainer();

                        container.Add(inputPaths[0]);

                        simple_form = true;
                    }
                }
                else
                {
                    container.CreateContainer();

                    foreach (var input in inputPaths)
                    {
                        container.Add(input);
                    }

                    simple_form = true;
                }
            }
            else
            {
                simple_form = false;
            }

            return container;
        }

        /// <summary>
        /// Signs one web request as an ASiC container and returns the path of the compressed
        /// result, or null when wasd is null.
        /// </summary>
        private static string SignAsiCWebRequest(WebAPISignData wasd, SBX509.TElX509Certificate caseProvidedCert, SignatureProperties sigProps)
        {
            Logger.Log("CreateASiCContainer of signData.", LoggerVerbosity.DEFAULT);
            Logger.Indent();

            SBHTTPSClient.TElHTTPSClient httpClient = null;
            SBHTTPTSPClient.TElHTTPTSPClient httpTSAClient = null;
            SBASiCContainer.TElASiCManifest manifest = null;

            bool flat_form = true;
            // When true, the container holds only the prepared document, so references name that
            // entry directly instead of scanning the directory.
            bool userCreatedContainer = false;

            try
            {
                // Unlike SignCAdES, this check sits inside the try, so a failure here still
                // reaches the Unindent in the finally.
                Util.CheckInitialized();


                if (wasd == null)
                {
                    Logger.Log("signData is NULL! Returning.", LoggerVerbosity.DEFAULT);
                    return null;
                }

                // ASiC_S selects the flat form (ASiC-S) and any other type the extended form
                // (ASiC-E); for an opened container this is still decided by the request, not by
                // the container.
                flat_form = wasd.AdvancedType == WebAPISignData.AdvancedSignatureType.ASiC_S;

                // The container is disposed when this block ends, after Compress has written the
                // output.
                using (var container = new TElASiCContainerEx())
                {
                    if (wasd.InputFormat == WebAPIData.IOFormat.ASiC)
                    {
                        container.Open(wasd.PreparedLocalDocument.Path, false);
                    }
                    else
                    {
                        userCreatedContainer = true;

                        container.CreateContainer();

                        container.SignatureForm = (flat_form) ?
                                                    SBASiCContainer.TSBASiCSignatureForm.ffFlat :
                                                    SBASiCContainer.TSBASiCSignatureForm.ffSimple;

                        // The document is added under its Name, and later steps look it up by that
                        // name through EntryWithName.
                        var files1 = container.Add(new FileStream(wasd.PreparedLocalDocument.Path, FileMode.Open, FileAccess.Read), wasd.PreparedLocalDocument.Name);
                    }

                    string outputFile;

                    // If ASiCType matches none of the three branches, no signature is added, but
                    // the container is still compressed and its path is returned.
                    if (wasd.ASiCType == WebAPISignData.ASiCSignatureType.CAdES)
                    {
                        Logger.Log("ASIC-S CAdES params user/cert: \"" + caseProvidedCert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg) + "\"", LoggerVerbosity.DEFAULT);

                        var leasic = container.AddCAdESSignature();

                        var i = leasic.AddSignatureEntry(caseProvidedCert, null);
                        // For CAdES, sigProps is stored in Tag whether or not timestamping is
                        // requested; the XAdES branch stores it only when a timestamp is wanted.
                        container.Tag = sigProps;

                        // The external-sign handler is attached only when a timestamp is
                        // requested.
                        if (sigProps != null && sigProps.AddTimestamp)
                            container.OnExternalCAdESSign += new SBASiCContainer.TSBASiCCAdESExternalSignEvent(HandleExternalCAdESSign);

                        if (!flat_form)
                        {
                            // add manifests for every cades signature added
                            manifest = container.AddManifest();

                            if (userCreatedContainer)
                            {
                                // A container created here holds only the prepared document, so
                                // the manifest references that one entry.
                                manifest.AddReference(container.Directory.EntryWithName(wasd.PreparedLocalDocument.Name));
                            }
                            else
                            {
                                SBArcZip.TElZipArchiveDirectoryEntry element = null;

                                // An opened container has every file entry referenced except the
                                // mimetype entry, and directories are skipped; with entries
                                // "mimetype", "a.pdf" and "b.txt", only a.pdf and b.txt are added.
                                for (int i2 = 0; i2 < container.Directory.EntriesCount; i2++)
                                {
                                    element = container.Directory[i2];

                                    if (!element.IsDirectory)
                                    {
                                        if (!element.FileName.Equals(SBASiCContainerConstants.FN_MIMETYPE, StringComparison.OrdinalIgnoreCase))
                                            manifest.AddReference(container.Directory.EntryWithName(element.FileName));
                                    }
                                }
                            }

                            // The manifest is bound to the CAdES signature just added.
                            manifest.Signature = leasic;
                        }
                    }
                    else if (wasd.ASiCType == WebAPISignData.ASiCSignatureType.XAdES)
                    {
                        Logger.Log("ASIC-S XAdES params user/cert: \"" + caseProvidedCert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg) + "\"", LoggerVerbosity.DEFAULT);

                        var lxasic = container.AddXAdESSignature(caseProvidedCert, null);
                        // The entry index is the container's XAdES count minus one; if the
                        // container had no XAdES signature before, the count is 1 and entry 0 is
                        // used.
                        int xadesSignatureIndex = container.XAdESSignatureCount - 1;
                        var xasicEntry1 = lxasic.SignatureEntries[xadesSignatureIndex];

                        xasicEntry1.SignatureMethod = XmlSignatureMethodDefault;

                        if (sigProps != null && sigProps.AddTimestamp)
                        {
                            container.OnPrepareXAdESSignature += new SBASiCContainer.TSBASiCXAdESPrepareSignatureEvent(HandlePrepareXAdESSignature);
                            container.Tag = sigProps;
                        }

                        if (flat_form)
                        {
                            // For flat form of container the only one level reference
                            // with ASiCSSignedEntry SHALL be added.
                            if (xasicEntry1.ReferenceCount > 0)
                            {
                                // If the entry already has references, only the first one has its
                                // hash changed to SHA-256; otherwise a single reference to the
                                // ASiC-S signed entry is added.
                                xasicEntry1.References[0].HashAlgorithm = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;
                            }
                            else
                            {
                                xasicEntry1.AddReference(container.ASiCSSignedEntry());
                            }
                        }
                        else
                        {
                            // For a container created here, the signature references the document
                            // directly, and a manifest named "signedData.xml" also lists it with a
                            // MIME type looked up from its file extension.
                            if (userCreatedContainer)
                            {
                                xasicEntry1.AddReference(container.Directory.EntryWithName(wasd.PreparedLocalDocument.Name));
                                manifest = container.AddManifest();
                                manifest.AddReference(container.Directory.EntryWithName(wasd.PreparedLocalDocument.Name), Util.StringOrEmpty(MimeTypeMap.GetMimeType(Util.ExtractExtension(wasd.PreparedLocalDocument.Path, true), MimeTypeMap.Mode.General)));

                                manifest.Signature = lxasic;
                                manifest.FileName = "signedData.xml";
                            }
                            else
                            {
                                // For an opened container, each non-directory entry other than
                                // mimetype becomes a direct reference of the XAdES signature, and
                                // no manifest is added.
                                SBArcZip.TElZipArchiveDirectoryEntry element = null;

                                for (int i2 = 0; i2 < container.Directory.EntriesCount; i2++)
                                {
                                    element = container.Directory[i2];

                                    if (!element.IsDirectory)
                                    {
                                        if (!element.FileName.Equals(SBASiCContainerConstants.FN_MIMETYPE, StringComparison.OrdinalIgnoreCase))
                                            xasicEntry1.AddReference(container.Directory.EntryWithName(element.FileName));
                                    }
                                }
                            }
                        }
                    }
                    else if (wasd.ASiCType == WebAPISignData.ASiCSignatureType.TimeStamp)
                    {
                        // A timestamp-only container gets its TSP client from sigProps; the client
                        // is disposed in the finally.
                        httpTSAClient = CreateTspClient(sigProps);

                        Logger.Log("ASIC-E TimeStamp params user/client/TSA/url: \"" + httpTSAClient.URL, LoggerVerbosity.DEFAULT);

                        var leasic = container.AddTimestamp(httpTSAClient);


                        // In the extended form, the added entries are listed in a manifest, which
                        // is then bound to the timestamp just added.
                        if (!flat_form)
                        {
                            manifest = container.AddManifest();

                            if (userCreatedContainer)
                            {
                                manifest.AddReference(container.Directory.EntryWithName(wasd.PreparedLocalDocument.Name));
                            }
                            else
                            {
                                SBArcZip.TElZipArchiveDirectoryEntry element = null;

                                for (int i2 = 0; i2 < container.Directory.EntriesCount; i2++)
                                {
                                    element = container.Directory[i2];

                                    if (!element.IsDirectory)
                                    {
                                        if (!element.FileName.Equals(SBASiCContainerConstants.FN_MIMETYPE, StringComparison.OrdinalIgnoreCase))
                                            manifest.AddReference(container.Directory.EntryWithName(element.FileName));
                                    }
                                }
                            }

                            manifest.Signature = leasic;
                        }
                    }

                    // The extension follows flat_form: the ASiC-S extension for the flat form, the
                    // ASiC-E extension otherwise.
                    outputFile = Util.GetTempFile_Signed(true, (flat_form) ? SBASiCContainerConstants.FN_EXTENSION_ASIC_S : SBASiCContainerConstants.FN_EXTENSION_ASIC_E);

                    Logger.Log("Compressing ASIC to  \"" + outputFile, LoggerVerbosity.DEFAULT);
                    // FileMode.Create overwrites the temporary file, and Compress writes the
                    // entire container into it.
                    using (FileStream fs = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                    {
                        container.Compress(fs);
                    }

                    return outputFile;
                }
            }
            finally
            {
                httpTSAClient?.Dispose();
                httpClient?.Dispose();

                // By the time this runs, the using block has already disposed the container.
                Logger.Unindent();
                Logger.Log("CreateASiCContainer signed.", LoggerVerbosity.DEFAULT);
            }

        }

        #endregion

        /// <summary>
        /// Runs ASiC signing on a background worker and passes the signing and its properties
        /// together as one Pair argument; the completion handler unpacks them for the listener.
        /// </summary>
        public static void SignASiC_Async(ASiCSigning asig, SignatureProperties signatureProperties, Action<ASiCSigning, SignatureProperties> finishListener)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += delegate (object sender, DoWorkEventArgs e)
            {
                var args = e.Argument as Pair<ASiCSigning, SignatureProperties>;

                ASiCSigning cs = args.Param1;
                SignatureProperties signProps = args.Param2;

                // The helper receives the same sender and event args, so it sees the Pair as
                // e.Argument.
                Handlers.Callbacks2.SignInBackground(sender, e);

                // A new Pair of the original values replaces whatever the helper put in e.Result,
                // so the listener always receives the objects that were passed in.
                e.Result = new Pair<ASiCSigning, SignatureProperties>(cs, signProps);
            };
            bw.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
            {
                var param = e.Result as Pair<ASiCSigning, SignatureProperties>;
                finishListener(param.Param1, param.Param2);
            };

            bw.RunWorkerAsync(new Pair<ASiCSigning, SignatureProperties>(asig, signatureProperties));
        }
    }
}
