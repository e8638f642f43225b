/*
 * Runs the form's background work and completion handlers for account login, local ZFO
 * verification, and document download, update and upload. RunLoginCheck and VerifyLocalZfoWork run
 * as DoWork handlers and pass their outcome through e.Result: an OperationResult for login, and a
 * Triplet or an exception for ZFO. The matching completion handlers then inspect that result.
 * Login writes account data into the shared Common.UserData, which OnLoginCompleted then saves to
 * the application settings. The other handlers are success and failure callbacks that end the wait
 * state before reporting in a message box; some close the open document, while the update and
 * upload error paths re-enable the action panel instead.
 */
using QuameLor.Core;
using QuameLor.Core.Login.SecuStamp;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Logs in to the account-info URL with HTTP credentials and classifies the account from
        /// the parsed reply. Every path, including a thrown exception, leaves e.Result set to an
        /// OperationResult, so OnLoginCompleted can cast it without checking for null.
        /// </summary>
        private void RunLoginCheck(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // e.Argument must be a LoginArgs; any other type makes the cast throw, and the
                // outer catch reports it as ERROR_OTHER.
                SigningForm.LoginArgs loginArgs = (SigningForm.LoginArgs)e.Argument;
                System.Net.HttpWebResponse response = null;
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(QuameLor.Core.Common.GetAccInfoUrl());
                request.Method = MessageStrings.GetString(10566);
                request.Credentials = new System.Net.NetworkCredential(loginArgs.UserName, loginArgs.Password);
                request.Headers.Add(MessageStrings.GetString(10663), QuameLor.Core.Common.AppUserAgent);
                System.Net.WebRequest proxiedRequest = QuameLor.Core.Util.ApplyProxy(request);
                QuameLor.Core.Logger.Log(MessageStrings.GetString(160287) + loginArgs.UserName, QuameLor.Core.Logger.Verbosity.REGULAR);
                // GetResponse throws on a connection failure or an HTTP error status; that goes to
                // the outer catch as ERROR_OTHER carrying the full exception text, so the null
                // branch below covers only a null response.
                response = (System.Net.HttpWebResponse)request.GetResponse();
                if (response == null)
                {
                    QuameLor.Core.Logger.Log(MessageStrings.GetString(160354), QuameLor.Core.Logger.Verbosity.REGULAR);
                    e.Result = new SigningForm.OperationResult(false, SigningForm.OperationResult.OutputErrorCode.ERROR_OTHER, MessageStrings.GetString(160391));
                }
                else
                {
                    QuameLor.Core.Login.SecuStamp.SecustampPlainInfoParser parser = new QuameLor.Core.Login.SecuStamp.SecustampPlainInfoParser(response);
                    // When Login is empty or IDUser is not positive, e.Result keeps the failure
                    // result assigned here.
                    e.Result = new SigningForm.OperationResult(false, SigningForm.OperationResult.OutputErrorCode.ERROR_OTHER, MessageStrings.GetString(160391));
                    if (!string.IsNullOrEmpty(parser.Login))
                    {
                        // A login needs both a non-empty Login and a positive IDUser. For example,
                        // IDUser 0 leaves the preset failure result in place and skips
                        // UpdateUserInfo.
                        if (parser.IDUser > 0L)
                        {
                            // The profile fields are copied inside their own try, so a failure
                            // here does not stop the role checks. On failure the names are cleared
                            // and TSCount is set to -999999.
                            try
                            {
                                QuameLor.Core.Common.UserData.FirstName = parser.FirstName;
                                QuameLor.Core.Common.UserData.LastName = parser.LastName;
                                QuameLor.Core.Common.UserData.TSCount = parser.TSCount;
                            }
                            catch (System.Exception userDataError)
                            {
                                QuameLor.Core.Logger.Log(MessageStrings.GetString(160424) + userDataError.ToString(), QuameLor.Core.Logger.Verbosity.REGULAR);
                                QuameLor.Core.Common.UserData.FirstName = "";
                                QuameLor.Core.Common.UserData.LastName = "";
                                QuameLor.Core.Common.UserData.TSCount = -999999;
                            }
                            bool hasKeyRole = false;
                            bool hasTrialRole = false;
                            // The same role name is used for this check and for the validity
                            // lookup below. A holder of the role is marked KEY, but if a validity
                            // string is also present the status is overwritten to TRIAL, so a role
                            // that has an expiry counts as a trial.
                            if (parser.HasRole(MessageStrings.GetString(160570)))
                            {
                                QuameLor.Core.Logger.Log(MessageStrings.GetString(160583), QuameLor.Core.Logger.Verbosity.REGULAR);
                                hasKeyRole = true;
                                QuameLor.Core.Common.UserData.AccStatus = QuameLor.Core.CurrentUserData.AccountStatus.KEY;
                            }
                            string roleValidity = parser.GetRoleValidityStr(MessageStrings.GetString(160570));
                            if (!string.IsNullOrEmpty(roleValidity))
                            {
                                hasTrialRole = true;
                                QuameLor.Core.Common.UserData.AccStatus = QuameLor.Core.CurrentUserData.AccountStatus.TRIAL;
                                try
                                {
                                    // If Parse throws, the catch only logs. AccStatus stays TRIAL
                                    // and TrialValidTo keeps its earlier value, because the
                                    // assignment never runs.
                                    QuameLor.Core.Common.UserData.TrialValidTo = System.DateTime.Parse(roleValidity);
                                    // Example: a validity that parses to a moment before
                                    // DateTime.Now makes CompareTo return a negative value, so the
                                    // status becomes EXPIRED_TRIAL. hasTrialRole is still true, so
                                    // the login result is success and the expiry shows only in
                                    // AccStatus.
                                    if (QuameLor.Core.Common.UserData.TrialValidTo.CompareTo(System.DateTime.Now) < 0)
                                    {
                                        QuameLor.Core.Common.UserData.AccStatus = QuameLor.Core.CurrentUserData.AccountStatus.EXPIRED_TRIAL;
                                        QuameLor.Core.Logger.Log(MessageStrings.GetString(160652) + QuameLor.Core.Common.UserData.TrialValidTo.ToLocalTime(), QuameLor.Core.Logger.Verbosity.REGULAR);
                                    }
                                    else
                                    {
                                        QuameLor.Core.Logger.Log(MessageStrings.GetString(160707) + QuameLor.Core.Common.UserData.TrialValidTo.ToLocalTime(), QuameLor.Core.Logger.Verbosity.REGULAR);
                                    }
                                }
                                catch (System.Exception parseError)
                                {
                                    QuameLor.Core.Logger.Log(MessageStrings.GetString(160754) + parseError.ToString(), QuameLor.Core.Logger.Verbosity.REGULAR);
                                }
                            }
                            // Either role gives success. With neither, the denial message gets the
                            // server's inaccessibility reason appended when the reply contains
                            // one.
                            if (hasKeyRole | hasTrialRole)
                            {
                                e.Result = new SigningForm.OperationResult(true, SigningForm.OperationResult.OutputErrorCode.OK, null);
                            }
                            else
                            {
                                QuameLor.Core.Logger.Log(MessageStrings.GetString(160833), QuameLor.Core.Logger.Verbosity.REGULAR);
                                string message = QuameLor.Core.Properties.Resources.Error_Login_Denied;
                                if (!string.IsNullOrEmpty(parser.SignerInaccessibilityReason))
                                {
                                    message = message + MessageStrings.GetString(13980) + parser.SignerInaccessibilityReason;
                                }
                                e.Result = new SigningForm.OperationResult(false, SigningForm.OperationResult.OutputErrorCode.ERROR_NO_PERMISSION, message);
                            }
                            // Runs after both the success and the denial result, since UserData
                            // was updated in either case.
                            UpdateUserInfo();
                        }
                    }
                }
            }
            catch (System.Exception error)
            {
                QuameLor.Core.Logger.Log(error.ToString(), QuameLor.Core.Logger.Verbosity.REGULAR);
                e.Result = new SigningForm.OperationResult(false, SigningForm.OperationResult.OutputErrorCode.ERROR_OTHER, error.ToString());
            }
        }

        /// <summary>
        /// Completion handler for RunLoginCheck. On success it saves the time of this verification
        /// and the trial end date to the user settings, and a failed save is only logged. Only
        /// ERROR_NO_PERMISSION shows an error from here; ERROR_OTHER results show no dialog in this
        /// handler.
        /// </summary>
        private void OnLoginCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SigningForm.ErrorDisplay errorDisplay = new SigningForm.ErrorDisplay();
            errorDisplay.OwnerForm = this;
            errorDisplay.state = (SigningForm.OperationResult)e.Result;
            if (errorDisplay.state.Success)
            {
                try
                {
                    QuameLor.Properties.Settings.Default.LastSuccessful602IDVerification = System.DateTime.Now;
                    // TrialValidTo is stored for a KEY account too; in that case it holds whatever
                    // value UserData already had, because this login set no validity.
                    QuameLor.Properties.Settings.Default.Last602IDValidTo = QuameLor.Core.Common.UserData.TrialValidTo;
                    QuameLor.Properties.Settings.Default.Save();
                }
                catch (System.Exception error)
                {
                    QuameLor.Core.Logger.Log(MessageStrings.GetString(160910) + error.Message, QuameLor.Core.Logger.Verbosity.REGULAR);
                }
            }
            else if (errorDisplay.state.ErrorCode == SigningForm.OperationResult.OutputErrorCode.ERROR_NO_PERMISSION)
            {
                // ShowError runs through the form's Invoke, with this form as the owner set above.
                object invokeResult = base.Invoke(new MethodInvoker(errorDisplay.ShowError));
            }
        }

        /// <summary>
        /// Callback for the data-message access check. The wait state ends first; with access the
        /// settings dialog opens modally owned by this form, otherwise an error box is shown.
        /// </summary>
        private void OnDmAccessChecked(DmAccessCheckResult result)
        {
            bool hasAccess = result.HasAccess;
            StopWaiting();
            if (!hasAccess)
            {
                System.Windows.Forms.DialogResult messageResult = QuameLor.Core.Util.ShowMessage(this, CoreMessages.Error_DataMessages_NoDMAccess, QuameLor.Core.Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
            }
            else
            {
                DataMessageSettingsForm settingsForm = new DataMessageSettingsForm();
                System.Windows.Forms.DialogResult dialogResult = settingsForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Failure callback for the same check; the exception's message is formatted into the error
        /// text.
        /// </summary>
        private void ShowDmAccessError(System.Exception error)
        {
            StopWaiting();
            System.Windows.Forms.DialogResult messageResult = QuameLor.Core.Util.ShowMessage(this, string.Format(CoreMessages.Error_CheckingDMAccessRights, error.Message), QuameLor.Core.Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
        }

        /// <summary>
        /// Opens a downloaded document as a PDF with all ribbons hidden and keeps its settings in
        /// exportOptions. If opening succeeds and the status action equals the configured value,
        /// signing starts at once through OnSignClick with null arguments. The return after a
        /// non-null Data skips the error path even when OpenDocument fails; only a null document or
        /// null Data reaches the invalid-data message, which also closes the document.
        /// </summary>
        private void OnDocumentDownloaded(ExportSettings document)
        {
            StopWaiting();
            if (document != null)
            {
                if (document.Data != null)
                {
                    QuameLor.Core.Logger.Log(MessageStrings.GetString(161005), QuameLor.Core.Logger.Verbosity.REGULAR);
                    exportOptions = document;
                    QuameLor.Core.PDFDocEx pdfDocument = new QuameLor.Core.PDFDocEx(document.Data, document.Data.Length, null, true);
                    if (OpenDocument(pdfDocument, document.FileName, false, SigningForm.ActiveRibbon.RIBBON_HIDE_ALL, true) && documentStatus.Action == MessageStrings.GetString(90030))
                    {
                        QuameLor.Core.Logger.Log(MessageStrings.GetString(161042), QuameLor.Core.Logger.Verbosity.REGULAR);
                        OnSignClick(null, null);
                    }
                    return;
                }
            }
            QuameLor.Core.Logger.Log(MessageStrings.GetString(161073), QuameLor.Core.Logger.Verbosity.REGULAR);
            StopWaiting();
            System.Windows.Forms.DialogResult messageResult = QuameLor.Core.Util.ShowMessage(this, string.Format(CoreMessages.Error_Document_DownloadUnnamed, CoreMessages.Error_InvalidData), QuameLor.Core.Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
            CloseDocument();
        }

        /// <summary>
        /// Download failure callback: logs the full exception, shows only its message and closes
        /// the document, as the invalid-data path does.
        /// </summary>
        private void ShowDownloadError(System.Exception error)
        {
            QuameLor.Core.Logger.Log(MessageStrings.GetString(12116) + error.ToString(), QuameLor.Core.Logger.Verbosity.REGULAR);
            StopWaiting();
            System.Windows.Forms.DialogResult messageResult = QuameLor.Core.Util.ShowMessage(this, string.Format(CoreMessages.Error_Document_DownloadUnnamed, error.Message), QuameLor.Core.Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
            CloseDocument();
        }

        /// <summary>
        /// After a successful update the document is closed; the result argument is not read.
        /// </summary>
        private void OnDocumentUpdated(DocumentUpdateResult result)
        {
            QuameLor.Core.Logger.Log(MessageStrings.GetString(161128), QuameLor.Core.Logger.Verbosity.REGULAR);
            StopWaiting();
            QuameLor.Core.Util.ShowMessage(this, UiMessages.Message_FAC_DocumentUpdated, UiMessages.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, false);
            CloseDocument();
        }

        /// <summary>
        /// On update failure the document stays open and actionPanel is re-enabled, so its actions
        /// can be used again.
        /// </summary>
        private void ShowDocumentUpdateError(System.Exception error)
        {
            QuameLor.Core.Logger.Log(MessageStrings.GetString(27476) + error.ToString(), QuameLor.Core.Logger.Verbosity.REGULAR);
            StopWaiting();
            actionPanel.Enabled = true;
            QuameLor.Core.Util.ShowMessage(this, string.Format(UiMessages.Error_FAC_DocumentUpdate_Detail, error.Message), QuameLor.Core.Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
        }

        /// <summary>
        /// After a successful upload the document is closed; the result argument is not read.
        /// </summary>
        private void OnDocumentUploaded(UploadResult result)
        {
            QuameLor.Core.Logger.Log(MessageStrings.GetString(161128), QuameLor.Core.Logger.Verbosity.REGULAR);
            StopWaiting();
            QuameLor.Core.Util.ShowMessage(this, UiMessages.Message_FAC_DocumentUploaded, UiMessages.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, false);
            CloseDocument();
        }

        /// <summary>
        /// On upload failure the document stays open and actionPanel is re-enabled, as for an
        /// update failure.
        /// </summary>
        private void ShowDocumentUploadError(System.Exception error)
        {
            QuameLor.Core.Logger.Log(MessageStrings.GetString(27476) + error.ToString(), QuameLor.Core.Logger.Verbosity.REGULAR);
            StopWaiting();
            actionPanel.Enabled = true;
            QuameLor.Core.Util.ShowMessage(this, string.Format(UiMessages.Error_FAC_DocumentUpload_Detail, error.Message), QuameLor.Core.Properties.Resources.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
        }

        /// <summary>
        /// Background step of local ZFO verification. Every outcome, errors included, is returned
        /// in e.Result instead of being thrown, so OnLocalZfoVerified tells the outcomes apart by
        /// type.
        /// </summary>
        private void VerifyLocalZfoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The file is opened read-only with shared read access, and the using block
                // disposes it once Verify has returned.
                using (System.IO.FileStream fileStream = new System.IO.FileStream(openFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    // A file whose first four bytes are 80, 75, 3 and 4 is rejected with the
                    // zipped-form warning before verification. ReadByte returns -1 at end of file,
                    // so a shorter file goes on to verification.
                    if (fileStream.ReadByte() == 80)
                    {
                        if (fileStream.ReadByte() == 75)
                        {
                            if (fileStream.ReadByte() == 3)
                            {
                                if (fileStream.ReadByte() == 4)
                                {
                                    QuameLor.Core.Logger.Log(MessageStrings.GetString(161147), QuameLor.Core.Logger.Verbosity.REGULAR);
                                    throw new QuameLor.Core.Warning(QuameLor.Core.Properties.Resources.Warning_LocalZFO_ZippedForm);
                                }
                            }
                        }
                    }
                    // Rewinds past the up to four bytes read above, so Verify reads the file from
                    // its start.
                    fileStream.Position = 0L;
                    base.UpdateWaitMessage(UiMessages.Message_Wait_LocalZFO_Verifying);
                    System.IO.Stream content;
                    SBCustomCertStorage.TElCustomCertStorage certStorage;
                    QuameLor.Core.ZFOVerificationResult verificationResult;
                    content = ZfoVerifier.Verify(fileStream, out certStorage, out verificationResult);
                    // A null content stream means verification failed, and this is reported as an
                    // Error.
                    if (content == null)
                    {
                        throw new QuameLor.Core.Error(UiMessages.Error_LocalZFO_VerificationFailed, null);
                    }
                    // Content, certificate storage and verification result travel in one Triplet
                    // in this order, and OnLocalZfoVerified unpacks them by position.
                    e.Result = new QuameLor.Core.Tuples.Triplet(content, certStorage, verificationResult);
                }
            }
            catch (System.Exception error)
            {
                e.Result = error;
            }
        }

        /// <summary>
        /// Branch order matters: Warning is thrown above, so it must derive from Exception. Testing
        /// Exception first would show warnings with the error title and icon.
        /// </summary>
        private void OnLocalZfoVerified(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Result is QuameLor.Core.Warning)
            {
                StopWaiting();
                System.Windows.Forms.DialogResult messageResult = QuameLor.Core.Util.ShowMessage(this, (e.Result as QuameLor.Core.Warning).Message, QuameLor.Core.Util.CreateMsgBoxTitle(UiMessages.Warning), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, false);
            }
            else if (e.Result is System.Exception)
            {
                StopWaiting();
                QuameLor.Core.Util.ShowMessage(this, (e.Result as System.Exception).Message, QuameLor.Core.Util.CreateMsgBoxTitle(UiMessages.Error), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand, false);
            }
            else
            {
                // On success the wait state is kept and only its message changes. The document is
                // loaded from the verified content, with dialogShower.OnFinished as the load
                // callback.
                QuameLor.Core.Tuples.Triplet triplet;
                if ((triplet = e.Result as QuameLor.Core.Tuples.Triplet) != null)
                {
                    System.IO.Stream content = triplet.Param1 as System.IO.Stream;
                    SBCustomCertStorage.TElCustomCertStorage certStorage = triplet.Param2 as SBCustomCertStorage.TElCustomCertStorage;
                    QuameLor.Core.ZFOVerificationResult verificationResult = (QuameLor.Core.ZFOVerificationResult)triplet.Param3;
                    try
                    {
                        SigningForm.DialogShower dialogShower = new SigningForm.DialogShower();
                        dialogShower.OwnerForm = this;
                        base.UpdateWaitMessage(UiMessages.Message_Wait_LocalZFO_Processing);
                        dialogShower.Document = new LocalZfoDocument(openFileDialog.FileName, certStorage, verificationResult, true);
                        dialogShower.Document.Load(content, new LocalZfoDocument.LoadCompletedCallback(dialogShower.OnFinished));
                    }
                    catch (System.Exception error)
                    {
                        StopWaiting();
                        QuameLor.Core.Logger.Log(MessageStrings.GetString(161264) + error.ToString(), QuameLor.Core.Logger.Verbosity.REGULAR);
                        System.Windows.Forms.DialogResult dialogResult = new QuameLor.Core.DetailedMessage(UiMessages.Error_LocalZFO_Exception, QuameLor.Core.Properties.Resources.Error, error.ToString(), QuameLor.Core.DetailedMessage.DMButtons.DM_OK, System.Windows.Forms.MessageBoxIcon.Hand).ShowDialog(this, false, null);
                    }
                }
            }
        }

        /// <summary>
        /// Computes the verification summary on the worker thread; ShowResultDialog receives it as
        /// e.Result.
        /// </summary>
        private void RunSecondaryWork(object sender, DoWorkEventArgs e)
        {
            e.Result = GetVerificationSummary();
        }

        /// <summary>
        /// Ends the wait and shows the summary in a modal VerificationResultForm; a result that is
        /// not a string is passed as null.
        /// </summary>
        private void ShowResultDialog(object sender, RunWorkerCompletedEventArgs e)
        {
            StopWaiting();
            System.Windows.Forms.DialogResult dialogResult = new VerificationResultForm(e.Result as string).ShowDialog(this);
        }
    }
}
