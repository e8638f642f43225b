/*
 * Implements the PDF signing steps of Signer: timestamping a document, signing it visibly on a
 * background worker, adding an empty signature field, and signing a PDFDocEx through a file
 * stream. Timestamping first tries an isolated run through SignPDFIsolation, and it falls back to
 * the in-process PdfSigner session unless that run finished with a response or reported
 * ResponseNotReturned. Results leave through shared instance state (OutFileSigned,
 * LastSigningStatusCode, PdfSigner, PdfSignatureInfo, TsaInfo) and through onFinish callbacks
 * built by CreateSignResult. UnlockDocument and SignPDF_SBB share passwords across calls through
 * Common.DocSecurity.
 */
namespace QuameLor.Core
{
    using Dalvavia;
    using pdftron.SDF;
    using SBPDF;
    using SBPDFCore;
    using SBPDFSecurity;
    using SBWebSocketClient;
    using SBHTTPSClient;
    using SBX509;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using QuameLor.Core.Logging;
    using Logger = QuameLor.Core.Logging.Logger;
    using QuameLor.Core.Isolation;

    public partial class Signer
    {
        /// <summary>
        /// Reports that a timestamp is being requested
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="wsClient"></param>
        /// <param name="httpClient"></param>
        private void NotifyRequestingTimeStamp(object sender, TElWebSocketClient wsClient, TElHTTPSClient httpClient)
        {
            // The callback member is read once into a local, so the null test and the call use the
            // same delegate even if the member is reassigned in between; the sender and client
            // arguments are not used.
            UpdateWaitingMessageDelegate updateRoute = UpdateWaitMessageCallback;
            if (updateRoute != null)
            {
                updateRoute(Properties.Resources.Message_Wait_RequestingTimeStamp);
            }
        }

        /// <summary>
        /// Maps a numeric hash-algorithm id to one of Signer's hash name constants; for example,
        /// 28932 returns SHA256_HASH_NAME.
        /// </summary>
        public static string SBB_GetHashAlgName(int sbbHashAlgorithm)
        {
            switch (sbbHashAlgorithm)
            {
                // UNKNOWN_HASH_NAME comes back only for this exact id; every id not listed falls
                // to the default branch instead.
                case 28928:
                    return Signer.UNKNOWN_HASH_NAME;
                case 28938:
                    return Signer.CRC32_HASH_NAME;
                case 28931:
                    return Signer.MD2_HASH_NAME;
                case 28936:
                    return Signer.MD4_HASH_NAME;
                case 28930:
                    return Signer.MD5_HASH_NAME;
                case 28929:
                    return Signer.SHA1_HASH_NAME;
                case 28935:
                    return Signer.SHA224_HASH_NAME;
                case 28932:
                    return Signer.SHA256_HASH_NAME;
                case 28933:
                    return Signer.SHA384_HASH_NAME;
                case 28934:
                    return Signer.SHA512_HASH_NAME;
                case 28937:
                    return Signer.RIPEMD160_HASH_NAME;
                case 28941:
                    return Signer.WHIRLPOOL_HASH_NAME;
                default:
                    // An empty string, not UNKNOWN_HASH_NAME, marks an unlisted id, so callers
                    // have to test for both.
                    return "";
            }
        }

        /// <summary>
        /// Sets the <see cref="DocumentSecurity"/> to the doc if needed
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="canAskForPassword"></param>
        /// <returns>doc is encrypted and the password is correct</returns>
        bool UnlockDocument(TElPDFDocument doc, bool canAskForPassword)
        {
            // Indent is paired with the Unindent in finally, so every early return restores the
            // log nesting.
            Logger.Indent();
            try
            {
                Logger.Log("- load security", Logger.Verbosity.DEFAULT);
                if (doc == null)
                {
                    Logger.Log("Skip, invalid input doc passed", Logger.Verbosity.DEFAULT);
                    return false;
                }


                bool passed = false;
                // All three password attempts below set their passwords on this one handler, and
                // its final OwnerPassword is what gets saved afterwards.
                TElPDFPasswordSecurityHandler h = (doc.EncryptionHandler as TElPDFPasswordSecurityHandler);

                // The first attempt reuses the owner password saved by an earlier successful
                // unlock, so a later document with the same password opens without a prompt.
                if (Common.DocSecurity != null)
                {
                    Logger.Log("Trying with saved owner shared pass", Logger.Verbosity.DEFAULT);
                    h.OwnerPassword = Common.DocSecurity.OwnerPass;
                    passed = h.IsOwnerPasswordValid();
                }

                if (!passed)
                {
                    Logger.Log("Trying with default password", Logger.Verbosity.DEFAULT);
                    // The second attempt uses empty passwords, and passing either the owner check
                    // or the user check is enough, so a document that opens with an empty user
                    // password is accepted silently.
                    h.OwnerPassword = "";
                    h.UserPassword = "";
                    passed = h.IsOwnerPasswordValid() || h.IsUserPasswordValid();
                }

                if (!passed)
                {
                    // Without permission to prompt, the method stops here and the document stays
                    // encrypted.
                    if (!canAskForPassword)
                    {
                        Logger.Log("Skip, password incorrect", Logger.Verbosity.DEFAULT);
                        return false;
                    }


                    Logger.Log("Asking for pass", Logger.Verbosity.DEFAULT);

                    PasswordDlg dlg = null;

                    do
                    {
                        // The dialog is built once and shown again on every wrong password, and
                        // the loop only ends on a valid owner password; a user password typed here
                        // never satisfies it, and cancelling returns false.
                        if (dlg == null)
                        {
                            dlg = new PasswordDlg(PasswordDlg.PasswordDlgMode.DocumentWithOwnerPassword, null);
                        }

                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            h.OwnerPassword = dlg.Password;
                        }
                        else
                        {
                            Logger.Log("Passwords not be specified, skip", Logger.Verbosity.DEFAULT);
                            return false;
                        }
                    } while (!h.IsOwnerPasswordValid());
                }

                Logger.Log("Decrypt", Logger.Verbosity.DEFAULT);
                // Decrypt runs only after one of the password checks has passed.
                doc.Decrypt();

                // Whatever password passed, including the empty one from the default attempt,
                // becomes the saved owner password that the next call tries first.
                if (Common.DocSecurity == null)
                {
                    Common.DocSecurity = new DocumentSecurity();
                }
                Common.DocSecurity.OwnerPass = h.OwnerPassword;

                Logger.Log("Load security - done", Logger.Verbosity.DEFAULT);

                // True means a password check passed and Decrypt ran; nothing here tests whether
                // the document was encrypted to begin with.
                return true;
            }
            finally
            {
                Logger.Unindent();
            }
        }

        /// <summary>
        /// Add custom property on signature
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pSig">The signature on which to add u property</param>
        private void AddSignatureDictionaries(object sender, TElPDFSignature pSig)
        {
            // The sender is expected to be the signing document, whose PDFFile owns the new
            // dictionaries.
            Logger.Indent();
            Logger.Log("Add DocumentMDPPermission to Signature", Logger.Verbosity.DEFAULT);
            try
            {
                TElPDFDocument doc = sender as TElPDFDocument;
                // Looks up the sub-dictionary named AddDocumentMDPPermission_RefName inside the
                // signature object; when that entry is absent, nothing is added.
                TElPDFDictionary dict = SBPDFCore.__Global.GetDictionaryObjectFromDictionary(pSig.PDFObject as TElPDFDictionary, AddDocumentMDPPermission_RefName, false);
                if (dict == null)
                {
                    Logger.Log("dict is null, skip", Logger.Verbosity.DEFAULT);
                    return;
                }
                // Builds a two-level chain, dict → _AONAME → _PONAME, and sets Render on each new
                // dictionary before it is attached.
                TElPDFDictionary dictRefLvl1 = new TElPDFDictionary(doc.PDFFile);
                dictRefLvl1.Render = true;
                dict.Add(_AONAME, dictRefLvl1);

                TElPDFDictionary dictRefLvl2 = new TElPDFDictionary(doc.PDFFile);
                dictRefLvl2.Render = true;
                dictRefLvl1.Add(_PONAME, dictRefLvl2);

                // The innermost dictionary gets the short application name as a name entry and the
                // application version as a hex-encoded string entry.
                SBPDFCore.__Global.AddNameObjectToDictionary(dictRefLvl2, _TNAME, Common.APP_NAME_SHORT, false);
                SBPDFCore.__Global.AddStringObjectToDictionary(dictRefLvl2, _VNAME, SBUtils.__Global.BytesOfString(Common.AppVersion), TPDFStringEncoding.seHex, false);
                Logger.Log("Add DocumentMDPPermission to Signature - done", Logger.Verbosity.DEFAULT);
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so signing goes on without these entries.
                Logger.Log("caught Exception: " + e.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Log("END", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
        }
        /// <summary>
        /// Sing document to add timeStamp
        /// </summary>
        /// <param name="InputFile">Input document for timeStamp</param>
        /// <param name="DocPass">Password if document is password protected</param>
        /// <param name="SigProps">SignatureProperties containing TSA information</param>
        /// <param name="runIsolated"></param>
        /// <returns></returns>
        public bool SignPDF_DLL_DocTimeStamp(string InputFile, string DocPass, SignatureProperties SigProps, bool runIsolated, string saveAs = null)
        {
            #region TimeStamp_Onlx64
            
            Logger.Log("InputFile: " + InputFile, Logger.Verbosity.DEFAULT);
            Logger.Indent();
            // With runIsolated, the timestamp is tried out of process first, writing to saveAs or
            // to a fresh temp file when saveAs is null.
            if (runIsolated)
            {
                SignPDFIsolation.ResultCode res;
                Response r;
                string isolatedSaveAs = saveAs;
                if (saveAs == null)
                {
                    isolatedSaveAs = Util.GetTempFile_ToSign(true, true);
                }

                res = SignPDFIsolation.TryTimestamp(InputFile, DocPass, SigProps, isolatedSaveAs, out r);
                Logger.Log(string.Format("res from \"TryTimestamp\": {0}", res), Logger.Verbosity.DEFAULT);

                // Finished with Result 1 succeeds with error 0; any other Result fails with error
                // 7 and the response's message, while Finished with a null response falls through
                // to the in-process run.
                if (res == SignPDFIsolation.ResultCode.Finished)
                {
                    if (r == null)
                    {
                        Logger.Log("response is null", Logger.Verbosity.DEFAULT);
                    }
                    else
                    {
                        if (r.Result == 1)
                        {
                            SetError(0);
                            SetErrorText(null);
                            return true;
                        }
                        else
                        {
                            SetError(7);
                            SetErrorText(r.ErrorMessage);
                            return false;
                        }
                    }
                }
                // ResponseNotReturned fails at once with the general timestamp error and no
                // in-process retry; every other result code continues below.
                if (res == SignPDFIsolation.ResultCode.ResponseNotReturned)
                {
                    SetError(1);
                    SetErrorText(Properties.Resources.Error_TimeStamp_General);
                    return false;
                }
                Logger.Log("Proceed to execute in-process as backup.", Logger.Verbosity.DEFAULT);
            }
            
            // In-process path, reached when runIsolated is false or the isolated attempt gave no
            // usable answer.
            Util.CheckInitialized();
            try
            {
                // Cleared first, so attributes from an earlier timestamp response do not outlive
                // this call.
                LastTSResponseAttributes = null;
                //Init the the SignPDF class
                if (PdfSigner == null)
                {
                    // The session is created lazily and then kept on the instance for later calls.
                    PdfSigner = CreateSignPDFInstance();
                }

                if (PdfSigner == null)
                {
                    Logger.Log("SignPDFSession == null", Logger.Verbosity.DEFAULT);
                    return false;
                }

                // This only logs; signing proceeds whether or not the setting is on.
                if (!RegistrySettings.SignPDFLogEnabled)
                {
                    Logger.Log("RegistrySettings.SignPDFLogEnabled == false", Logger.Verbosity.DEFAULT);
                }

                string RealInputFile = InputFile;

                //Open the PDF Document
                if (!PdfSigner.Open(RealInputFile, DocPass))
                {
                    Logger.Log("Couldn't open the doc", Logger.Verbosity.DEFAULT);
                    return false;
                }

                // Set the default signature parameters
                //Set the number of bytes that will be reserved to the PKCS7 Blob in the file. Must be inferior of equal to 16384 bytes
                PdfSignatureInfo = new PDF_SIGNATURE_INFO
                {
                    dwReservedSpace = SigProps != null ? SigProps.ReservedSpace : 0,
                    dwFlags = 128u
                };
                // A null SigProps leaves the reserved space at 0, and that case is not logged.
                if (PdfSignatureInfo.dwReservedSpace > 0)
                {
                    Logger.Log(string.Format("SignPDFSignature.dwReservedSpace = {0}", PdfSignatureInfo.dwReservedSpace), Logger.Verbosity.DEFAULT);
                }

                //Set the function for TimeStampResponse
                this.TsaInfo = new TSA_INFO
                {
                    bUseTSAService = true,
                    wszUser = Util.StringOrEmpty(SigProps != null ? SigProps.TSAUsername : null),
                    wszPassword = Util.StringOrEmpty(SigProps != null ? SigProps.TSAPassword : null),
                    wszAddress = SigProps != null ? SigProps.TSAURL : null
                };
                
                // Sign calls back into this class's GetTimeStamp and receives TsaInfo by
                // reference, so both must be set beforehand; a null SigProps gives an empty user
                // and password but a null TSA address.
                PdfSigner.GetTimeStamp = new Dalvavia.SignPDF.GetTimeStampCallback(GetTimeStamp);

                int SignErr;
                //Sing document to add timeStamp
                SignErr = PdfSigner.Sign(PdfSignatureInfo, ref TsaInfo);

                // A nonzero result sets only the error text from the signer, not the error code,
                // and returns before Save or Close.
                if (SignErr != 0)
                {
                    Logger.Log(string.Format("SignPDFSession.Sign() returned error number: {0}\nMessage: {1}", SignErr, PdfSigner.LastErrorMessage), Logger.Verbosity.DEFAULT);
                    SetErrorText(PdfSigner.LastErrorMessage);
                    return false;
                }

                // When saveAs is null, the output goes to a new temp file whose path is logged but
                // not returned to the caller.
                string actualSaveAs = saveAs;
                if (saveAs == null)
                {
                    actualSaveAs = Util.GetTempFile_ToSign(true, true);
                }
                Logger.DebugLog("actualSaveAs = " + Dalvavia.Utils.GetShortPath(actualSaveAs));
                
                if (PdfSigner.Save(actualSaveAs))
                {
                    Logger.Log("saved successfuly", Logger.Verbosity.DEFAULT);
                }
                else
                {
                    Logger.Log(string.Format("couldn't save: error: {0}\nMessage: {1}", PdfSigner.LastError, PdfSigner.LastErrorMessage), Logger.Verbosity.DEFAULT);
                    return false;
                }

                // Close runs only after a successful save, so the session stays open on the
                // failure returns above.
                PdfSigner.Close();
                return true;
            }
            catch (Exception E)
            {
                Logger.Log("Caught exception:\n" + E.ToString(), Logger.Verbosity.DEFAULT);
                return false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("END", Logger.Verbosity.DEFAULT);
            }
            #endregion //TimeStamp_Onlx64
        }

        /// <summary>
        /// Runs SignPDF_DLL_Visual on a BackgroundWorker and reports through onFinish when the
        /// worker completes.
        /// </summary>
        [Obsolete("Use SignPDF_DLL_VisualAsync")]
        public void SignPDF_DLL_Async( 
            string InputFile,
            string DocPass,
            TElX509Certificate Cert,
            SignatureProperties SigProps, DocumentSigningParams SigParams,
            bool runIsolated,
            SignPDF602FinishedDelegate onFinish)
        {
            var bw = new BackgroundWorker ();
            bw.DoWork += (sender, e) =>
            {
                Logger.Log("SignPDF_DLL_Async()->doWork");
                try
                {
                    // The flag is reset before every run, so a rejection from an earlier signing
                    // does not carry over.
                    fieldInRotationRejected = false;
                    this.OutFileSigned = SignPDF_DLL_Visual
                            (
                                InputFile,
                                DocPass,
                                Cert,
                                SigProps,
                                SigParams,
                                out var saveAsLocation
                            );
                    
                    // A blank return from SignPDF_DLL_Visual falls back to its out location; for
                    // example, "" with saveAsLocation "C:\t\a.pdf" makes both e.Result and
                    // OutFileSigned that path.
                    e.Result = String.IsNullOrWhiteSpace(this.OutFileSigned)
                        ? saveAsLocation
                        : this.OutFileSigned;

                    this.OutFileSigned = (string)e.Result;
                }
                catch (Exception ex)
                {
                    // After an exception, e.Result stays null, and the completion handler passes
                    // null to CreateSignResult.
                    LastSigningStatusCode = SigningStatusCode.ExceptionInternal;
                    ExceptionsHandler.HandleException(ex);
                }
                finally
                {
                    // The status becomes ExceptionInternal whenever there is no existing output
                    // file, which covers both thrown exceptions and empty results.
                    if (string.IsNullOrEmpty(this.OutFileSigned) || !File.Exists(OutFileSigned))
                    {
                        LastSigningStatusCode = SigningStatusCode.ExceptionInternal;
                    }
                }
            };
            bw.RunWorkerCompleted += (sender, e) => {
                Logger.Log("SignPDF_DLL_Async()->RunWorkerCompleted");
                if (onFinish != null)
                {
                    // onFinish is invoked from RunWorkerCompleted, which BackgroundWorker raises
                    // on the starting thread's synchronization context, such as the WinForms UI
                    // thread.
                    onFinish(CreateSignResult((string)e.Result, Cert, SigParams));
                }
                Logger.Log($"SignPDF_DLL_Async()->RunWorkerCompleted->onFinish => {LastSigningStatusCode}");
            };
            bw.RunWorkerAsync(); //Calls doWork
        }

        /// <summary>
        /// Same worker pattern as SignPDF_DLL_Async, but it forwards runIsolated and leaves
        /// OutFileSigned untouched; the output path reaches the caller only through onFinish.
        /// </summary>
        public void SignPDF_DLL_VisualAsync(
            string InputFile,
            string DocPass,
            TElX509Certificate Cert,
            SignatureProperties SigProps,
            DocumentSigningParams SigParams,
            bool runIsolated,
            SignPDF602FinishedDelegate onFinish)
        {
            var bw = new BackgroundWorker();
            bw.DoWork += (sender, e) =>
            {
                Logger.Log("SignPDF_DLL_Async()->doWork");
                try
                {
                    fieldInRotationRejected = false;
                    var funcCallResult = SignPDF_DLL_Visual
                    (
                        InputFile,
                        DocPass,
                        Cert,
                        SigProps,
                        SigParams,
                        out var saveAsLocation,
                        runIsolated
                    );

                    // An empty or whitespace return from SignPDF_DLL_Visual means the out location
                    // is the result.
                    var result = String.IsNullOrWhiteSpace(funcCallResult)
                                ? saveAsLocation
                                : funcCallResult;
                    
                    e.Result = result;
                }
                catch (Exception ex)
                {
                    // The exception is only logged; e.Result then stays null, and the finally
                    // block marks the status.
                    Logger.Log($"{ex}");
                }
                finally
                {
                    // File.Exists(null) returns false, so a null result sets ExceptionInternal
                    // without reaching ToString.
                    if (!File.Exists((string)e.Result) || e.Result.ToString().Length == 0)
                    {
                        Logger.Log($"File.Exists(e.Result) = {File.Exists((string)e.Result)}", Logger.Verbosity.DEFAULT);
                        Logger.Log($"e.Result.Length = {e.Result?.ToString().Length ?? 0}", Logger.Verbosity.DEFAULT);

                        LastSigningStatusCode = SigningStatusCode.ExceptionInternal;
                    }
                }
            };
            bw.RunWorkerCompleted += (sender, e) =>
            {
                Logger.Log("SignPDF_DLL_Async()->RunWorkerCompleted");
                if (onFinish != null)
                {
                    onFinish(CreateSignResult((string)e.Result, Cert, SigParams));
                }
                Logger.Log($"SignPDF_DLL_Async()->RunWorkerCompleted->onFinish => {LastSigningStatusCode}");
            };
            bw.RunWorkerAsync(); //Calls doWork
        }

        public async Task SignPDF_DLL_CreateEmptyField_Async(
            string InputFile,
            string DocPass,
            SignatureProperties SigProps,
            SignPDF602FinishedDelegate onFinish)
        {
            string isolatedOutFile_ = null;
            // Only the eIDAS, eIDAS_11 and DigiGov regimes go through the isolated SignProps path.
            // Any other regime, or null SigProps, adds the field in this process (SignPDF's
            // PDF_SIGN_EMPTY mode) at SigProps' page, rectangle and field name.
            if (SigProps != null &&
                (SigProps.Regime == SignatureProperties.RegimeType.eIDAS ||
                 SigProps.Regime == SignatureProperties.RegimeType.eIDAS_11 ||
                 SigProps.Regime == SignatureProperties.RegimeType.DigiGov))
            {
                SignProps.RegimeEnum signRegime;
                // eIDAS maps to eIDAS_320 and eIDAS_11 to eIDAS_11, while DigiGov is the only
                // other regime that reaches here and takes the default DigiGov_320.
                switch (SigProps.Regime)
                {
                    case SignatureProperties.RegimeType.eIDAS:
                        signRegime = SignProps.RegimeEnum.eIDAS_320;
                        break;
                    case SignatureProperties.RegimeType.eIDAS_11:
                        signRegime = SignProps.RegimeEnum.eIDAS_11;
                        break;
                    default:
                        signRegime = SignProps.RegimeEnum.DigiGov_320;
                        break;
                }
                // Builds an invisible field on the page given by VisSignPage as text (page 2
                // becomes "2"), passing the TSA settings along; DocPass is the positional
                // argument.
                SignProps.Create.Params sProps = new SignProps.Create.Params(
                    isInvisible : true,
                    DocPass,
                    TSA_Pass : SigProps.TSAPassword,
                    TSA_URL : SigProps.TSAURL,
                    TSA_User : SigProps.TSAUsername,
                    pages : SigProps.VisSignPage.ToString(),
                    signRegime
                );

                // Only a Finished result counts as NoWarnings; the output path comes back through
                // the out parameter.
                SignPDFIsolation.ResultCode code = SignPDFIsolation.TryModifyUsingSignProps(InputFile, sProps, out isolatedOutFile_);
                LastSigningStatusCode = code == SignPDFIsolation.ResultCode.Finished ? SigningStatusCode.NoWarnings : SigningStatusCode.Error;
            }
            else
            {
                Logger.Log($"SignPDF_DLL_CreateEmptyField_Async()->SignatureProperties.Regime: {(SigProps != null ? SigProps.Regime.ToString() : "\"SigProps\" not provided")}");
                // The in-process path is awaited, and its callback sets the status; on success,
                // the output path is the temp "signed.pdf" file from GetTempFile_ToSign.
                await BeginSignPDFFromStdInAsync_InSameThread(InputFile, DocPass, SigProps, result =>
                {
                    LastSigningStatusCode = result != null && result.ResultCode == 0 ? SigningStatusCode.NoWarnings : SigningStatusCode.Error;
                    if (LastSigningStatusCode == SigningStatusCode.NoWarnings)
                        isolatedOutFile_ = Util.GetTempFile_ToSign(false, true, null, "signed.pdf");
                });
            }

            // With no output path, OutFileSigned falls back to the unchanged input file, so
            // callers need LastSigningStatusCode to tell success from failure.
            this.OutFileSigned = String.IsNullOrWhiteSpace(isolatedOutFile_) ? InputFile : isolatedOutFile_;
            if (onFinish != null)
            {
                // No certificate or signing parameters exist for an empty field, so
                // CreateSignResult receives nulls for both.
                onFinish(CreateSignResult(this.OutFileSigned, null, null));
            }
        }

        /// <summary>
        /// Writes the document to a temp save file, copies that to a to-sign temp file, opens the
        /// copy read/write and returns whatever SignPDFStream reports.
        /// </summary>
        public SignerErrorCode SignPDF_SBB(PDFDocEx doc,
          bool bUseDocumentSecurity,
          string docPass,
          SignatureProperties sigProps,
          SDFDoc.SaveOptions saveOptions = default(SDFDoc.SaveOptions))
        {
            Logger.Indent();
            Logger.Log("BEGIN", Logger.Verbosity.DEFAULT);
            Util.CheckInitialized();
            try
            {
                var saveAs = Util.GetTempFile_Save();
                var outFileSigned = Util.GetTempFile_ToSign(false, true);

                if (bUseDocumentSecurity)
                {
                    // When document security is requested and SetPDFSecurity succeeds, the saved
                    // user password replaces the docPass given by the caller.
                    if (SetPDFSecurity(doc))
                    {
                        docPass = Common.DocSecurity.UserPass;
                    }
                }

                // If the document's file on disk can be used, it is copied directly; otherwise the
                // in-memory document is saved with the given options.
                if (doc.CanUsePathFile())
                {
                    Util.CopyFile(doc.Path, saveAs, true);
                }
                else
                {
                    doc.Save(saveAs, saveOptions);
                }

                if (Common.DocSecurity != null)
                {
                    //pass is removed in all consequent saves
                    Common.DocSecurity.Mode = DocumentSecurity.eMode.Keep;
                }
                // Overwrites any existing to-sign file, so the signing step always works on a
                // fresh copy of saveAs.
                System.IO.File.Copy(saveAs, outFileSigned, true);
                Logger.Log("Doc saved to: " + outFileSigned, Logger.Verbosity.DEFAULT);

                // The stream is opened here and passed on to SignPDFStream without being closed in
                // this method.
                var stream = System.IO.File.Open(outFileSigned, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                return SignPDFStream(stream, docPass, sigProps);
            }
            catch (Exception E)
            {
                // Only the exception message is logged, and every failure maps to GeneralError.
                Logger.Log("caught Exception: " + E.Message, Logger.Verbosity.DEFAULT);
                return SignerErrorCode.GeneralError;
            }
            finally
            {
                Logger.Log("END", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
        }
    }
}
