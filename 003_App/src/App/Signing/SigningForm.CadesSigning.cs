/*
 * Signs a PDF or any chosen file with a CAdES signature and saves the result as a .p7s file.
 * SignCades picks the input: a temporary copy of the open document, or a file the user selects. It
 * then starts signWorker2, which runs PrepareCmsFromFile on a background thread and reports to
 * OnSignWorkerCompleted. FinishCadesSigning takes a finished signing result, maps any failure to a
 * message and to a detailed result on the shared signatureLog, and then loops on a save dialog
 * until the output is stored or discarded. Its finally block always submits the log, disposes the
 * CMS and deletes the temporary input. The three ASiC menu handlers run a connection or access
 * check and then start SignAsicAsync with a fixed signature type.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Signing
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Starts a CAdES signature; cadesType only decides whether the signature is detached.
        /// </summary>
        private void SignCades(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_CAdESType cadesType)
        {
            // Access is checked only when no connection is required, and a refusal ends the call
            // quietly.
            if (!ConnectionRequired && !AppSettings.CheckAccess(true, this))
                return;
            // One signing at a time: a click while the worker is still running is ignored.
            if (signWorker2 != null && signWorker2.IsBusy)
                return;
         
            QuameLor.Core.Logging.Logger.Log("Creating CAdES signature", QuameLor.Core.Logging.Logger.Verbosity.Full);
            QuameLor.Core.Logging.Logger.Indent(1);
            string tempFile = null;
            QuameLor.Core.PrepareCMSInput input = new QuameLor.Core.PrepareCMSInput();
            // Only the Detached type sets this; any other CAdES type leaves Detached false.
            input.Detached = cadesType == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_CAdESType.Detached;
            // signatureLog is kept across runs, so a later run resets it rather than starting from
            // stale results.
            if (signatureLog == null)
                signatureLog = new QuameLor.Core.WSSignatureLogInfo();
            else
                signatureLog.Reset();
            // With a document open, its current state is saved to disk and signed, so unsaved
            // edits are included.
            if (CurrentDocument != null)
            {
                string fileName = QuameLor.Core.Util.ExtractFileName(CurrentDocument.Source, false, "");
                // The temp name is the document's file name plus ".pdfx" inside the temp folder,
                // and each run for the same document reuses it.
                tempFile = QuameLor.Core.Util.GetTempFolder(true) + fileName + ".pdfx";
                DialogResult dialogResult = DialogResult.OK;
                // Retry repeats the save. Abort ends signing. Ignore leaves input.InputFile empty,
                // so the file dialog below asks the user for a file instead.
                do
                {
                    try
                    {
                        QuameLor.Core.Logging.Logger.Log("Saving current PDF to temporary location", QuameLor.Core.Logging.Logger.Verbosity.Full);
                        File.WriteAllBytes(tempFile, CurrentDocument.Save(GetSaveOptions(CurrentDocument, true)));
                        input.InputFile = tempFile;
                        input.ProposedSaveName = fileName + ".pdfx";
                        input.UsingCurrentPDF = true;
                        // The log records the document's original source, not the temporary path
                        // that is actually signed.
                        signatureLog.SetInputFile(CurrentDocument.Source, null);
                        // Reset to OK on success so that an earlier Retry does not loop forever.
                        dialogResult = DialogResult.OK;
                    }
                    catch (Exception ex)
                    {
                        QuameLor.Core.Logging.Logger.Log("Failed to save PDF to temporary location - " + ex.ToString(), QuameLor.Core.Logging.Logger.Verbosity.Full);
                        dialogResult = QuameLor.Core.Util.ShowMessage(this, string.Format(ErrorMessages2.Error_Save_Temporary, ex.Message), QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand, false);
                    }
                } while (dialogResult == DialogResult.Retry);
                if (dialogResult == DialogResult.Abort)
                {
                    QuameLor.Core.Logging.Logger.Log("Aborting signing", QuameLor.Core.Logging.Logger.Verbosity.Full);
                    return;
                }
                else if (dialogResult == DialogResult.Ignore)
                    QuameLor.Core.Logging.Logger.Log("Using exising CMS", QuameLor.Core.Logging.Logger.Verbosity.Full);
            }
            // Reached with no document open, or after Ignore on a failed temp save.
            if (string.IsNullOrEmpty(input.InputFile))
            {
                if (openFileDialog2 == null)
                    openFileDialog2 = new OpenFileDialog();
                openFileDialog2.Title = ErrorMessages2.FileDialog_Title_Select_Sign;
                openFileDialog2.Filter = ErrorMessages2.FileDialog_All + "|*.*";
                // Clears the name left from the previous selection, since the dialog object is
                // reused.
                openFileDialog2.FileName = "";
                openFileDialog2.Multiselect = false;
                // Any result other than OK, such as closing the dialog, cancels signing before any
                // background work starts.
                if (openFileDialog2.ShowDialog(this) != DialogResult.OK)
                {
                    QuameLor.Core.Logging.Logger.Log("Cancelling signing", QuameLor.Core.Logging.Logger.Verbosity.Full);
                    return;
                }
                input.InputFile = openFileDialog2.FileName;
                // For a user-chosen file, the proposed save name comes from that file's own name.
                input.ProposedSaveName = QuameLor.Core.Util.ExtractFileName(openFileDialog2.FileName, false, "");
            }

            // The worker is created once and its handlers are attached only then, so repeated
            // calls never subscribe twice.
            if (signWorker2 == null)
            {
                signWorker2 = new BackgroundWorker();
                signWorker2.DoWork += new DoWorkEventHandler(PrepareCmsFromFile);
                signWorker2.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnSignWorkerCompleted);
            }
            // Checked again because the worker may already exist from an earlier run.
            if (!signWorker2.IsBusy)
            {
                // FinishCadesSigning hides this wait display as its first step.
                this.ShowWait(null, false, null);
                // input becomes DoWorkEventArgs.Argument for PrepareCmsFromFile on the worker
                // thread.
                signWorker2.RunWorkerAsync(input);
            }
        }

        /// <summary>
        /// A null signing is treated as a cancelled signature. signatureProperties may be null,
        /// which means no timestamp.
        /// </summary>
        private void FinishCadesSigning(QuameLor.Core.CAdESSigning signing, QuameLor.Core.SignatureProperties signatureProperties)
        {
            // Declared outside the try so the finally block can release the CMS and delete the
            // temp file whichever way the method exits.
            QuameLor.Core.PrepareCMSOutput result = null;
            try
            {
                HideWait();
                // Runs before every early return, so the log marks the end of signing for success
                // and failure alike.
                signatureLog.EndSigning();
                if (signing == null)
                {
                    signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.SigningCanceled;
                    QuameLor.Core.Logging.Logger.Log("Could not create signature", QuameLor.Core.Logging.Logger.Verbosity.Full);
                    return;
                }
                // The checks run in order and the first match wins: cancelled prompt, wrong PIN,
                // HTTPS client errors, then CMS errors by code, and finally any other exception.
                if (signing.OutputException != null)
                {
                    QuameLor.Core.Logging.Logger.Log("Exception while signing - " + signing.OutputException.ToString(), QuameLor.Core.Logging.Logger.Verbosity.Full);
                    string errorDetails;
                    if (QuameLor.Core.Util.IsProviderException_Cancelled(signing.OutputException))
                    {
                        QuameLor.Core.Logging.Logger.Log("Signature prompt was cancelled", QuameLor.Core.Logging.Logger.Verbosity.Full);
                        errorDetails = QuameLor.Core.Properties.Resources.Error_Sign_Cancelled;
                        signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.SigningCanceled;
                    }
                    else if (QuameLor.Core.Util.IsProviderException_WrongPIN(signing.OutputException))
                    {
                        QuameLor.Core.Logging.Logger.Log("WrongPIN", QuameLor.Core.Logging.Logger.Verbosity.Full);
                        errorDetails = QuameLor.Core.Properties.Resources.Error_Sign_WrongPIN;
                        signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.InvalidPIN;
                    }
                    else if (signing.OutputException is SBHTTPSClient.EElHTTPSConnectionShutdownError || signing.OutputException is SBHTTPSClient.EElHTTPSClientError)
                    {
                        QuameLor.Core.Logging.Logger.Log("CAdES signature failed, either because of an HTTPSClient error or TS", QuameLor.Core.Logging.Logger.Verbosity.Full);
                        errorDetails = ErrorMessages2.Error_CAdES_Failed_TS;
                        signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.FailedToSignDocument;
                    }
                    else if (signing.OutputException is SBCMS.EElCMSError)
                    {
                        SBCMS.EElCMSError cmsError = (signing.OutputException as SBCMS.EElCMSError);
                        // SupplErrorCode values in these two ranges are reported as an invalid
                        // timestamp server response; any other CMS error shows the full exception
                        // text.
                        if ((cmsError.SupplErrorCode >= 0x14801 && cmsError.SupplErrorCode <= 0x14808) || (cmsError.SupplErrorCode >= 0x14001 && cmsError.SupplErrorCode <= 0x14005))
                        {
                            QuameLor.Core.Logging.Logger.Log("CAdES signature failed because the response from the TS server was invalid/unrecognised", QuameLor.Core.Logging.Logger.Verbosity.Full);
                            errorDetails = ErrorMessages2.Error_CAdES_Failed_TS_Data;
                            signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.FailedToSignDocument;
                        }
                        else
                        {
                            errorDetails = signing.OutputException.ToString();
                            signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.FailedToSignDocument;
                        }
                    }
                    else
                    {
                        errorDetails = signing.OutputException.ToString();
                        signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.FailedToSignDocument;
                    }
                    // Every failure shows the same headline; only the detail text differs.
                    DialogResult messageResult = QuameLor.Core.Util.InvokeDetailedMessage(this, ErrorMessages2.Error_CAdES_Failed, QuameLor.Core.Properties.Resources.Error, errorDetails, QuameLor.Core.DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand, true);
                    return;
                }
                // A run can end with no exception and still produce no output file, so this is
                // handled as a separate failure.
                if (signing.OutputFile == null)
                {
                    QuameLor.Core.Logging.Logger.Log("No suitable output found, yet no exceptions occured", QuameLor.Core.Logging.Logger.Verbosity.Full);
                    signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.FailedToSignDocument;
                    QuameLor.Core.Util.InvokeMessageBox(this, ErrorMessages2.Error_CAdES_Failed, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                result = signing.CMSData;
                QuameLor.Core.SignatureProperties Properties = new QuameLor.Core.SignatureProperties();
                // The chained assignment sets the record's timestamp flag and signatureLog.UsedTS
                // to the same value, which is false when signatureProperties is null.
                Properties.AddTimestamp = signatureLog.UsedTS = (signatureProperties != null && signatureProperties.AddTimestamp);
                // Records CAdES_detached only when the CMS exists and is detached; every other
                // case is recorded as PAdES.
                Properties.SigType = (result.CMS != null && result.CMS.Detached) ? QuameLor.Core.SignLog.SignatureType.CAdES_detached : QuameLor.Core.SignLog.SignatureType.PAdES;
                // When the temp copy of the open document was signed, the record points to the
                // document's real source, not the temp file.
                QuameLor.Core.SignLog.SignRecord signRecord = QuameLor.Core.SignLog.SignRecord.SaveSignRecord(((result.Input.UsingCurrentPDF && CurrentDocument != null) ? CurrentDocument.Source : result.Input.InputFile), signing.SigningCertificate, Properties, signing.OutputFile);
                signatureLog?.SetSignRecord(signRecord);
                // The success text depends on whether a timestamp was added, and includes the
                // signer's common name.
                QuameLor.Core.Util.InvokeMessageBox(this, string.Format(Properties.AddTimestamp ? ErrorMessages2.Message_CAdES_TS_Successfull : ErrorMessages2.Message_CAdES_Successfull, QuameLor.Core.ClassExtensions.TElX509CertificateExtension.GetCertDisplayName(signing.SigningCertificate, 1, QuameLor.Core.CertDisplayNameOptions.CommonName)), ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (saveDialog == null)
                    saveDialog = new SaveFileDialog();
                saveDialog.FileName = QuameLor.Core.Util.ExtractFileName(QuameLor.Core.Util.AddSuffix(result.Input.ProposedSaveName, "_signed", false), false, "");
                // For a signed open document, this points to the temp folder, because InputFile is
                // the temp copy.
                saveDialog.InitialDirectory = QuameLor.Core.Util.ExtractPath(result.Input.InputFile);
                saveDialog.DefaultExt = "p7s";
                saveDialog.AddExtension = true;
                saveDialog.Title = ErrorMessages2.FileDialog_Title_SaveAs;
                saveDialog.Filter = ErrorMessages2.FileDialog_P7S + "|*.p7s";
                // Repeats until a copy succeeds. Cancelling the dialog asks whether to discard the
                // signature; No, or a failed copy, opens the dialog again.
                bool saved = false;
                do
                {
                    if (saveDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        DialogResult discardResult = QuameLor.Core.Util.ShowMessage(this, ErrorMessages2.Request_CAdES_DiscardSigned, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Question), MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
                        if (discardResult == DialogResult.Yes)
                        {
                            QuameLor.Core.Logging.Logger.Log("Cancelling saving", QuameLor.Core.Logging.Logger.Verbosity.Full);
                            // The signed temp output is recorded as the output, with an empty
                            // second value, because nothing was saved.
                            signatureLog.SetOutputFile(signing.OutputFile, "");
                            return;
                        }
                    }
                    else
                    {
                        // A detached signature does not hold the signed data, so the input is
                        // first copied next to it under the same name with an input suffix and its
                        // original extension.
                        if (signing.CMSData != null && signing.CMSData.CMS != null && signing.CMSData.CMS.Detached)
                        {
                            string inputCopyPath = QuameLor.Core.Util.AddSuffix(saveDialog.FileName, "_" + ErrorMessages2.Input, true);
                            inputCopyPath = Path.ChangeExtension(inputCopyPath, QuameLor.Core.Util.ExtractExtension(result.Input.InputFile, true));
                            try
                            {
                                QuameLor.Core.Util.CopyFile(result.Input.InputFile, inputCopyPath, true);
                            }
                            catch (Exception copyEx)
                            {
                                QuameLor.Core.Logging.Logger.Log("Can't copy to " + inputCopyPath + " - " + copyEx.ToString(), QuameLor.Core.Logging.Logger.Verbosity.Full);
                                QuameLor.Core.Util.InvokeDetailedMessage(this, string.Format(ErrorMessages2.Error_CAdES_Detached_FailedToSaveInput, inputCopyPath), QuameLor.Core.Properties.Resources.Error, copyEx.ToString(), QuameLor.Core.DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand, true);
                                // With saved still false, continue jumps to the loop test, the
                                // dialog reopens and the signature itself is not copied.
                                continue;
                            }
                        }
                        try
                        {
                            // An existing file at the chosen path is overwritten.
                            QuameLor.Core.Util.CopyFile(signing.OutputFile, saveDialog.FileName, true);
                            saved = true;
                        }
                        catch (Exception saveEx)
                        {
                            QuameLor.Core.Logging.Logger.Log("Unable to save to " + saveDialog.FileName + " - " + saveEx.ToString(), QuameLor.Core.Logging.Logger.Verbosity.Full);
                            // After the error is shown, the loop repeats and the save dialog opens
                            // again.
                            DialogResult saveErrorResult = QuameLor.Core.Util.InvokeDetailedMessage(this, string.Format(QuameLor.Core.Properties.Resources.Error_SaveToDestination_Path, saveDialog.FileName), QuameLor.Core.Properties.Resources.Error, saveEx.ToString(), QuameLor.Core.DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand, true);
                        }
                    }
                }
                while (!saved);
                // Reached only after a successful copy, so the log records the user's chosen path
                // and an OK result.
                signatureLog.SetOutputFile(saveDialog.FileName, null);
                signatureLog.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.OK;
                DialogResult savedResult = QuameLor.Core.Util.InvokeMessageBox(this, ErrorMessages2.Message_CAdES_Saved, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                // Runs on every exit, including cancellation and early returns, so each attempt is
                // submitted once with whatever result was set.
                SigLogWriter.Submit(signatureLog);
                // result is still null when signing failed or produced no output, so cleanup is
                // skipped.
                if (result != null)
                {
                    if (result.CMS != null)
                    {
                        // Both Close and Dispose are called, and only after the saving loop has
                        // finished.
                        result.CMS.Close();
                        result.CMS.Dispose();
                    }
                    // Only the temp copy of the open document is deleted; a file the user picked
                    // is never removed.
                    if (result.Input.UsingCurrentPDF && result.Input.InputFile != null && System.IO.File.Exists(result.Input.InputFile))
                    {
                        try
                        {
                            System.IO.File.Delete(result.Input.InputFile);
                        }
                        catch (Exception ex)
                        {
                            QuameLor.Core.Logging.Logger.Log("Unable to delete temporary file " + result.Input.InputFile + " - " + ex.Message, QuameLor.Core.Logging.Logger.Verbosity.Full);
                        }
                    }
                }
                QuameLor.Core.Logging.Logger.Log("Finished creating CAdES signature", QuameLor.Core.Logging.Logger.Verbosity.Full);
                QuameLor.Core.Logging.Logger.Unindent(1);
            }
        }

        private void OnSignAsicType1Click(object sender, EventArgs e)
        {
            // The same ASiC entry check is used by all three menu handlers. When a connection is
            // required, only the offline check runs; otherwise only the access check runs.
            QuameLor.Core.Logging.Logger.Log("Context Menu 'AdobePKCS7Detached'", QuameLor.Core.Logging.Logger.Verbosity.Full);
            if (ConnectionRequired && QuameLor.Core.Common.Connection.IsOffline)
            {
                QuameLor.Core.Util.DisplayNotConnectedWarning(this);
                return;
            }
                
            if (!ConnectionRequired && !AppSettings.CheckAccess(true, this))
            {
                return;
            }
           
            // Starts ASiC signing with the CAdES type.
            SignAsicAsync(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType.CAdES);
        }

        private void OnSignAsicType0Click(object sender, EventArgs e)
        {
            QuameLor.Core.Logging.Logger.Log("Context Menu 'PADES'", QuameLor.Core.Logging.Logger.Verbosity.Full);
            if (ConnectionRequired && QuameLor.Core.Common.Connection.IsOffline)
            {
                QuameLor.Core.Util.DisplayNotConnectedWarning(this);
                return;
            }
                
            if (!ConnectionRequired && !AppSettings.CheckAccess(true, this))
            {
                return;
            }
             
            // Starts ASiC signing with the XAdES type.
            SignAsicAsync(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType.XAdES);
        }

        private void OnSignAsicType2Click(object sender, EventArgs e)
        {
            QuameLor.Core.Logging.Logger.Log("Context Menu 'PAdESProfile_Enhanced'", QuameLor.Core.Logging.Logger.Verbosity.Full);
            if (ConnectionRequired && QuameLor.Core.Common.Connection.IsOffline)
            {
                QuameLor.Core.Util.DisplayNotConnectedWarning(this);
                return;
            }
                
            if (!ConnectionRequired && !AppSettings.CheckAccess(true, this))
            {
                return;
            }
              
            // Starts ASiC signing with the TimeStamp type.
            SignAsicAsync(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.ASiCSignatureType.TimeStamp);
        }

        private void OnNoOpClick(object sender, EventArgs e)
        {
        }
    }
}
