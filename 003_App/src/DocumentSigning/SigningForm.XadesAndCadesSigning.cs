/*
 * Finishes an XAdES signing run and starts a CAdES (PKCS#7) signing run on a background worker.
 * OnXadesSigned takes the finished signer and works through the outcomes in order: cancellation,
 * failure with an exception, missing output, then success. Each outcome records its result on the
 * shared signatureLogInfo and shows dialogs unless the web request forbids them. On success it
 * saves a sign record and keeps asking for a save location until the copy succeeds or the user
 * discards the file. SignCades checks that signing may start, resets signatureLogInfo, and gets
 * its input from the current document (written to a temp PDF) or from a file picker. It then runs
 * cleanupWorker with a PrepareCMSInput, and the worker's completion hands off to
 * ProcessSignWorkResult; the dialogs and the worker are fields reused across runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.XPath;


using QuameLor.Core.ClassExtensions;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// A null signer means the run was cancelled. Every failure path sets DetailedResult and
        /// returns early, and only the path that saves the file reaches NoError. The finally block
        /// runs on every one of these returns, so pending sign jobs are always cleaned and one
        /// level of logger indentation is undone.
        /// </summary>
        private void OnXadesSigned(QuameLor.Core.XAdESSigning xadesSigning, QuameLor.Core.SignatureProperties signatureProperties)
        {
            try
            {
                // Dokončení podpisování, změna stavu WSSignatureLogInfo
                signatureLogInfo.EndSigning();
                // Temp folders are cleared before the outcome is examined, so cancelled and failed
                // runs clean them too.
                CleanupTempFolders();

                // Error dialogs below are shown only when webData is null or its ErrorsAllowed is
                // true; otherwise failures are only logged and recorded in signatureLogInfo.
                var webData = GetWebApiData(true);

                // Cancellation is recorded as Error_Cancelled and logged, with no dialog and no
                // SetError call.
                if (xadesSigning == null)
                {
                    signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error_Cancelled;
                    QuameLor.Core.Logger.Log(QuameLor.Core.Properties.Resources.LogMessage_WasCancelled, QuameLor.Core.Logger.Verbosity.Essential);
                    return;
                }

                // Podepisovani XAdES dokoncilo s chybou
                if (xadesSigning.OutputException != null)
                {
                    if (xadesSigning.OutputException is NotSupportedException)
                    {
                        NotSupportedException notSupportedException = xadesSigning.OutputException as NotSupportedException;
                        // The exception is matched by its exact message text. Only this message
                        // gets a warning and an early return, and that return happens without
                        // SetError or a DetailedResult. Any other NotSupportedException falls
                        // through to the generic handling below.
                        if (notSupportedException.Message.Equals("Multiple enveloped signatures are not supported"))
                        {
                            QuameLor.Core.Logger.Log("XAdES: MultipleEnveloped are not supported", QuameLor.Core.Logger.Verbosity.Essential);
                            var warningResult = QuameLor.Core.Util.ShowMessage(this, UiMessages.Error_XML_MultipleEnvelopedSignaturesNotSupported, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning, false);
                            return;
                        }
                    }

                    // Every remaining exception is recorded with code -1 and its message before it
                    // is classified.
                    signatureLogInfo.SetError(-1, xadesSigning.OutputException.Message);

                    // XML syntax errors show their own dialog with the full exception text. They
                    // then return with a plain Error result, skipping the shared dialog at the end
                    // of this block.
                    if (xadesSigning.OutputException is SBXMLCore.EXMLDOMSyntax)
                    {
                        QuameLor.Core.Logger.Log(QuameLor.Core.Properties.Resources.Logger_XAdES + xadesSigning.InputXAdESType + " XAdES Failed: Syntax\n" + xadesSigning.OutputException.ToString(), QuameLor.Core.Logger.Verbosity.Essential);
                        if (webData == null || webData.ErrorsAllowed)
                        {
                            QuameLor.Core.Util.InvokeDetailedMessage(this, UiMessages.Error_XAdES_Failed_Syntax, QuameLor.Core.Properties.Resources.Error, xadesSigning.OutputException.ToString(),
                                QuameLor.Core.DetailedMessage.DMButtons.OK, MessageBoxIcon.Error, false);
                        }

                        signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error;
                        return;
                    }

                    // The checks below run in order and the first match wins. Each branch picks
                    // the detail text shown to the user and the DetailedResult; the final else
                    // uses the full exception text.
                    string errorMessage;

                    if (QuameLor.Core.Util.IsProviderException_Cancelled(xadesSigning.OutputException))
                    {
                        QuameLor.Core.Logger.Log(QuameLor.Core.Properties.Resources.Logger_XAdES + xadesSigning.InputXAdESType + " XAdES Failed: User Canceled!", QuameLor.Core.Logger.Verbosity.Essential);
                        errorMessage = QuameLor.Core.Properties.Resources.Error_Sign_Cancelled;
                        signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error_Cancelled;
                    }
                    else if (QuameLor.Core.Util.IsProviderException_WrongPIN(xadesSigning.OutputException))
                    {
                        QuameLor.Core.Logger.Log("XAdES Failed: Wrong PIN!", QuameLor.Core.Logger.Verbosity.Essential);
                        errorMessage = QuameLor.Core.Properties.Resources.Error_Sign_WrongPIN;
                        signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error_WrongPIN;
                    }
                    else if (xadesSigning.OutputException is SBHTTPSClient.EElHTTPSConnectionShutdownError ||
                        xadesSigning.OutputException is SBHTTPSClient.EElHTTPSClientError)
                    {
                        // Shutdown and client errors from the HTTPS client are reported with the
                        // Error_XAdES_Failed_TS text.
                        QuameLor.Core.Logger.Log("XAdES Failed: Error connecting to server: " + xadesSigning.OutputException.Message, QuameLor.Core.Logger.Verbosity.Essential);
                        errorMessage = UiMessages.Error_XAdES_Failed_TS;
                        signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error;
                    }
                    else if (xadesSigning.OutputException is SBXMLDefs.EElXMLSecurityError && (
                                (((SBXMLDefs.EElXMLSecurityError)xadesSigning.OutputException).SupplErrorCode >= 83969 &&
                                ((SBXMLDefs.EElXMLSecurityError)xadesSigning.OutputException).SupplErrorCode <= 83976) ||
                                (((SBXMLDefs.EElXMLSecurityError)xadesSigning.OutputException).SupplErrorCode >= 81921 &&
                                ((SBXMLDefs.EElXMLSecurityError)xadesSigning.OutputException).SupplErrorCode <= 81925))
                            )
                    {
                        // Reached only for an EElXMLSecurityError whose SupplErrorCode lies in one
                        // of two inclusive ranges. For example, 83970 and 81923 match, while 81926
                        // and 83977 fall to the else branch.
                        QuameLor.Core.Logger.Log("XAdES Failed: Unable to retrieve timestamp from server", QuameLor.Core.Logger.Verbosity.Essential);
                        errorMessage = UiMessages.Error_XAdES_Failed_TS_Data;
                        signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error;
                    }
                    else
                    {
                        errorMessage = xadesSigning.OutputException.ToString();
                        QuameLor.Core.Logger.Log(QuameLor.Core.Properties.Resources.Logger_XAdES + xadesSigning.InputXAdESType + " XAdES Failed: " + errorMessage, QuameLor.Core.Logger.Verbosity.Essential);
                        signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error;
                    }

                    // This is the shared failure dialog for every branch above, showing the
                    // errorMessage each branch chose.
                    if (webData == null || webData.ErrorsAllowed)
                    {
                        QuameLor.Core.Util.InvokeDetailedMessage(this, UiMessages.Error_XAdES_Failed, QuameLor.Core.Properties.Resources.Error, errorMessage, QuameLor.Core.DetailedMessage.DMButtons.OK, MessageBoxIcon.Error,
                            true);
                    }

                    return;
                }

                // A run without an exception but without an output path is still a failure. It is
                // shown as a plain message box with no detail text.
                if (xadesSigning.OutputFile == null)
                {
                    QuameLor.Core.Logger.Log(QuameLor.Core.Properties.Resources.Logger_XAdES + xadesSigning.InputXAdESType + " XAdES Failed: Output file == null", QuameLor.Core.Logger.Verbosity.Essential);
                    if (webData == null || webData.ErrorsAllowed)
                    {
                        QuameLor.Core.Util.InvokeMessageBox(this, UiMessages.Error_XAdES_Failed, QuameLor.Core.Properties.Resources.Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.Error;
                    return;
                }

                // useTimestamp is false when no properties were passed. The chained assignment
                // also stores it in signatureLogInfo.UsedTS.
                var useTimestamp = (signatureProperties != null && signatureProperties.AddTimestamp);
                var recordProperties = new QuameLor.Core.SignatureProperties() { AddTimestamp = signatureLogInfo.UsedTS = useTimestamp };
                // The signing type maps to the record type as follows: attached gives
                // XML_Enveloping, detached gives XML_Enveloped, and any other value gives
                // XML_External.
                if (xadesSigning.InputXAdESType == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_XAdESType.attached)
                {
                    recordProperties.SigType = QuameLor.Core.SignLog.SignatureType.XML_Enveloping;
                }
                else if (xadesSigning.InputXAdESType == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_XAdESType.detached)
                {
                    recordProperties.SigType = QuameLor.Core.SignLog.SignatureType.XML_Enveloped;
                }
                else
                {
                    // XML_External
                    recordProperties.SigType = QuameLor.Core.SignLog.SignatureType.XML_External;
                }
                // The record is saved against signatureLogInfo's input file before the user picks
                // a save location. It therefore exists even if the signed file is discarded later.
                var signRecord = QuameLor.Core.SignLog.SignRecord.SaveSignRecord(signatureLogInfo.InputFile, xadesSigning.SigningCertificate, recordProperties);
                signatureLogInfo?.SetSignRecord(signRecord);

                // The success text is chosen by useTimestamp and formatted with the signing
                // certificate's display name.
                QuameLor.Core.Util.InvokeMessageBox(this, String.Format(((useTimestamp == true) ?
                    UiMessages.Message_XAdES_TS_Successfull :
                    UiMessages.Message_XAdES_Successfull), xadesSigning.SigningCertificate.GetCertDisplayName(1, false)),
                    UiMessages.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // The dialog is created once and kept in a field, so its settings carry over
                // between runs until they are overwritten below.
                if (saveFileDialog == null)
                {
                    saveFileDialog = new SaveFileDialog();

                }

                // The proposed name adds "_" plus the lowercased type name to the input file, so
                // the attached type adds "_attached".
                saveFileDialog.FileName = QuameLor.Core.Util.AddSuffix(xadesSigning.InputFile, "_" + xadesSigning.InputXAdESType.ToString().ToLower(), false);
                saveFileDialog.InitialDirectory = QuameLor.Core.Util.ExtractPath(xadesSigning.InputFile);
                saveFileDialog.Title = UiMessages.FileDialog_Title_SaveAs;
                saveFileDialog.AddExtension = true;
                saveFileDialog.DefaultExt = "xml";
                saveFileDialog.Filter = UiMessages.FileDialog_XMLs + "|*.xml;*.xsig|All Files (*.*)|*.*";

                // The loop repeats until a copy succeeds. In a do-while, continue jumps to the
                // condition, and saved is still false there. Answering No to the discard question
                // therefore reopens the save dialog.
                bool saved = false;
                do
                {
                    if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        QuameLor.Core.Logger.Log("Cancelled by user", QuameLor.Core.Logger.Verbosity.Essential);
                        if (QuameLor.Core.Util.ShowMessage(this, UiMessages.Request_XAdES_DiscardSigned, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Question),
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, false) != DialogResult.Yes)
                        {
                            continue;
                        }

                        QuameLor.Core.Logger.Log("Discarding signed file", QuameLor.Core.Logger.Verbosity.Essential);

                        // On discard, the signer's output path is recorded with an empty second
                        // argument, and the method returns without setting DetailedResult.
                        signatureLogInfo.SetOutputFile(xadesSigning.OutputFile, "");

                        return;
                    }

                    try
                    {
                        // The overwrite flag is true, so an existing file at the chosen path is
                        // replaced. Any failure is recorded, shown, and followed by another pass
                        // through the dialog.
                        File.Copy(xadesSigning.OutputFile, saveFileDialog.FileName, true);
                        saved = true;
                    }
                    catch (Exception copyException)
                    {
                        signatureLogInfo.SetError(-1, copyException.Message);

                        QuameLor.Core.Logger.Log(QuameLor.Core.Properties.Resources.Logger_XAdES + xadesSigning.InputXAdESType + " Failed: " + copyException.Message, QuameLor.Core.Logger.Verbosity.Essential);

                        var detailedMessage = new QuameLor.Core.DetailedMessage(string.Format(QuameLor.Core.Properties.Resources.Error_SaveToDestination_Path, saveFileDialog.FileName), QuameLor.Core.Properties.Resources.Error, 
                            copyException.Message, QuameLor.Core.DetailedMessage.DMButtons.OK, MessageBoxIcon.Error);
                        var detailedResult = detailedMessage.ShowDialog(this, true, null);
                    }
                } while (saved != true);

                // Reached only after a successful copy, so the recorded output is the user's
                // chosen path.
                signatureLogInfo.SetOutputFile(saveFileDialog.FileName, null);
                signatureLogInfo.DetailedResult = QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIDetailedResult.NoError;

                // XML_Enveloping, which comes from the attached type, selects
                // Message_XAdES_Detached_Saved; every other type selects Message_XAdES_Saved.
                var savedResult = QuameLor.Core.Util.ShowMessage(this,
                    (recordProperties.SigType == QuameLor.Core.SignLog.SignatureType.XML_Enveloping) ? UiMessages.Message_XAdES_Detached_Saved : UiMessages.Message_XAdES_Saved,
                    UiMessages.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
            }
            finally
            {
                // vymazani zbylych souboru, jelikoz podepisovani dobehlo k zakoncovani
                int cleanedCount = SigLogger.CleanupPendingSignJobs(signatureLogInfo);

                QuameLor.Core.Logger.Log(QuameLor.Core.Properties.Resources.Logger_CleaningPendingSignJobs_Msg, QuameLor.Core.Logger.Verbosity.Essential);
                // Because this sits in finally, indentation is undone on every return path above.
                QuameLor.Core.Logger.Unindent();
            }
        }

        // ----------------------------------------------------------
        // PKCS#7
        // ----------------------------------------------------------
        /// <summary>
        /// Obsluha polozky menu pro PKCS#7 podepisovani
        /// </summary>
        /// <param name="sender">Objekt volajici event</param>
        /// <param name="e">Argumenty eventu</param>
        private void OnCadesMenuClick(object sender, EventArgs e)
        {
            // The menu item always requests the attached CAdES type.
            SignCades(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_CAdESType.attached);
        }

        /// <summary>
        /// The method returns without starting any work if CanSign refuses or the worker is busy.
        /// Returns after Logger.Indent (Abort, or cancelling the file picker) leave the worker
        /// unstarted.
        /// </summary>
        private void SignCades(QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_CAdESType cadesType)
        {
            string tempFile = null;
            // kontrola ci je mozne aktualne podepsat soubor
            if (!PathValidator.CanSign(true, this))
            {
                return;
            }

            // A run already in progress blocks a new one before any shared state is touched.
            if (cleanupWorker != null && cleanupWorker.IsBusy)
            {
                return;
            }

            QuameLor.Core.Logger.Indent();
            QuameLor.Core.Logger.Log("SignRestDetached request was called", QuameLor.Core.Logger.Verbosity.Essential);

            // Detached is true only for the detached type.
            var branch_params = new QuameLor.Core.PrepareCMSInput() { Detached = (cadesType == QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData.e_CAdESType.detached) };

            // signatureLogInfo is shared with the completion handlers. It is created on first use
            // and reset on later runs, so stale results do not carry over.
            if (signatureLogInfo == null)
            {
                signatureLogInfo = new QuameLor.Core.WSSignatureLogInfo();
            }
            else
            {
                signatureLogInfo.Reset();
            }

            // uloz do temp
            if (CurrentDocument != null)
            {
                var fileName = QuameLor.Core.Util.ExtractFileName(CurrentDocument.Source, false, "");
                // The temp path is the temp folder plus the extracted name plus "_cz.pdf". For
                // example, a name of report gives a temp file ending in report_cz.pdf.
                tempFile = QuameLor.Core.Util.GetTempFolder(true) + fileName + "_cz.pdf";

                // dialogResult starts as OK so that a successful first save ends the loop; only
                // Retry repeats it.
                var dialogResult = DialogResult.OK;

                do
                {
                    try
                    {
                        QuameLor.Core.Logger.Log("Saving into PDF..", QuameLor.Core.Logger.Verbosity.Essential);
                        // InputFile and the other parameters are set only after the bytes are
                        // written. After Ignore, InputFile stays empty and the file picker below
                        // asks for a file instead.
                        File.WriteAllBytes(tempFile, CurrentDocument.Save(GetSaveOptions(CurrentDocument, true)));
                        branch_params.InputFile = tempFile;
                        branch_params.ProposedSaveName = fileName + "_cz.pdf";
                        branch_params.UsingCurrentPDF = true;
                        signatureLogInfo.SetInputFile(CurrentDocument.Source, null);
                    }
                    catch (Exception saveException)
                    {
                        QuameLor.Core.Logger.Log("Error saving temporary: " + saveException.ToString(), QuameLor.Core.Logger.Verbosity.Essential);
                        dialogResult = QuameLor.Core.Util.ShowMessage(this,
                            string.Format(UiMessages.Error_Save_Temporary, saveException.Message), QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error, false);
                    }
                }
                while (dialogResult == DialogResult.Retry);

                // Abort stops here without starting the worker.
                if (dialogResult == DialogResult.Abort)
                {
                    QuameLor.Core.Logger.Log("User pressed Abort", QuameLor.Core.Logger.Verbosity.Essential);
                    return;
                }
                else if (dialogResult == DialogResult.Ignore)
                {
                    QuameLor.Core.Logger.Log("Save into PDF failed, nevertheless trying to detached sign unsaved document", QuameLor.Core.Logger.Verbosity.Essential);
                }
            }

            // Also reached when no document is open.
            if (string.IsNullOrEmpty(branch_params.InputFile))
            {
                if (openFileDialog == null)
                {
                    openFileDialog = new OpenFileDialog();
                }

                openFileDialog.Title = UiMessages.FileDialog_Title_Select_Sign;
                openFileDialog.Filter = UiMessages.FileDialog_All + "|*.*";
                // FileName is cleared because the dialog is reused and would otherwise preselect
                // the previous choice.
                openFileDialog.FileName = "";
                openFileDialog.Multiselect = false;

                if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                {
                    QuameLor.Core.Logger.Log("Cancelled by user", QuameLor.Core.Logger.Verbosity.Essential);
                    return;
                }

                branch_params.InputFile = openFileDialog.FileName;
                branch_params.ProposedSaveName = QuameLor.Core.Util.ExtractFileName(openFileDialog.FileName, false, "");
            }

            // The worker and its handlers are created once, so the handlers are never subscribed
            // twice.
            if (cleanupWorker == null)
            {
                cleanupWorker = new BackgroundWorker();
                cleanupWorker.DoWork += new DoWorkEventHandler(OnSignWorkDoWork);

                cleanupWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnSignWorkCompleted);
            }

            // The wait indicator is shown before the run starts. branch_params reaches
            // OnSignWorkDoWork as the DoWork event's Argument.
            if (!cleanupWorker.IsBusy)
            {
                ShowWait(null, false, null);
                cleanupWorker.RunWorkerAsync(branch_params);
            }
        }

        /// <summary>
        /// Task.Yield posts the rest of this handler back through the current synchronization
        /// context, so ProcessSignWorkResult runs after the completed event has returned.
        /// </summary>
        private async void OnSignWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            await Task.Yield();
            ProcessSignWorkResult();
        }
    }
}
