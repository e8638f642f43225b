/*
 * Runs the form's background jobs and their completion handlers: checking login credentials
 * against the account server, opening a local ZFO file, building and showing a seal result
 * message, saving or opening a remotely sealed document, and adding a signature image. Each DoWork
 * method reports through args.Result, as a SealResult, a result object, a string or a caught
 * Exception, so that its RunWorkerCompleted partner can branch on the runtime type. The login
 * check writes the shared Common.UserData before OnLoginVerified persists its trial end to the
 * settings. The static ConformanceAccepted flag links one sealed-PDF opening to the next, and
 * TryCancelTask stops compressWorker together with the web PDF converter.
 */
namespace App.Signing
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Windows.Forms;
    using QuameLor.Core;
    using QuameLor.Core.CustomUrlScheme;
    using QuameLor.Core.CustomUrlScheme.WebAPI;
    using QuameLor.Core.Logging;
    using QuameLor.Core.Login.SecuStamp;
    using QuameLor.Core.Properties;

    public partial class SigningForm : FormWithWait
    {

        /// <summary>
        /// Static, so the flag is shared by every SigningForm instance. OnRemoteSealCompleted sets
        /// it after it opens a sealed PDF that was not saved. Once it is set, a later sealed PDF
        /// opened on the user's request must first pass ConfirmWarning(WarningType.BEFORE_OPEN).
        /// </summary>
        public static bool ConformanceAccepted { get; set; }

        /// <summary>
        /// DoWork handler. Expects a LoginCredentials in args.Argument and leaves a SealResult in
        /// args.Result. If the parsed Login is empty or IDUser is not positive, no result is set,
        /// and args.Result stays null.
        /// </summary>
        private void VerifyLoginAsync(object sender, DoWorkEventArgs args)
        {
            try
            {
                LoginCredentials credentials = (LoginCredentials)args.Argument;
                HttpWebResponse response = null;
                // A HEAD request fetches only the response headers. SecustampPlainInfoParser reads
                // the account data from that response, so no body is needed.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Common.GetAccInfoUrl());
                request.Method = "HEAD";
                request.Credentials = new NetworkCredential(credentials.UserName, credentials.Password);
                request.Headers.Add("X-AppUserAgent", Common.AppUserAgent);
                request.Headers.Add("traceparent", (Dalvavia.Generators.Traceparent.GenerateNew(false).ToString()));
                WebRequest proxiedRequest = Util.ApplyProxy(request);
                Logger.Log("User: " + credentials.UserName, Logger.Verbosity.IMPORTANT);
                // GetResponse throws a WebException for a non-success HTTP status, such as
                // rejected credentials. That exception lands in the outer catch and gives
                // ERROR_OTHER, not ERROR_NO_PERMISSION.
                response = (HttpWebResponse)request.GetResponse();
                if (response == null)
                {
                    Logger.Log("Cannot contact LTD server to verify user's credentials.", Logger.Verbosity.IMPORTANT);
                    args.Result = new SealResult(false, SealResult.OutputErrorCode.ERROR_OTHER, "HttpWebResponse is null.");
                    return;
                }
                SecustampPlainInfoParser parser = new SecustampPlainInfoParser(response);
                if (!string.IsNullOrEmpty(parser.Login))
                {
                    if (parser.IDUser > 0)
                    {
                        try
                        {
                            // A failure while reading these parser values resets all three fields
                            // together, so they never hold a mix of values from the server and old
                            // values.
                            Common.UserData.FirstName = parser.FirstName;
                            Common.UserData.LastName = parser.LastName;
                            Common.UserData.TSCount = parser.TSCount;
                        }
                        catch (Exception e)
                        {
                            Logger.Log("ERROR when reading TSCount: " + e.ToString(), Logger.Verbosity.IMPORTANT);
                            Common.UserData.FirstName = "";
                            Common.UserData.LastName = "";
                            Common.UserData.TSCount = -999999;
                        }
                        bool log_login_ok = false;
                        bool trial_login_ok = false;
                        // The full-role check and the trial check below look up the same role key.
                        // When both match, the trial branch runs second, so AccountStatus ends as
                        // Trial or ExpiredTrial and not Full.
                        if (parser.HasRole(StringTable.GetString2(164110)))
                        {
                            Logger.Log("LOGIN SUCCESSFUL.", Logger.Verbosity.IMPORTANT);
                            log_login_ok = true;
                            Common.UserData.AccountStatus = CurrentUserData.eAccountStatus.Full;
                        }
                        // A non-empty validity string marks a trial. An expired trial still sets
                        // trial_login_ok, so it produces a success result; only AccountStatus
                        // records the expiry.
                        string curr_trial = parser.GetRoleValidityStr(StringTable.GetString2(164110));
                        if (!string.IsNullOrEmpty(curr_trial))
                        {
                            trial_login_ok = true;
                            Common.UserData.AccountStatus = CurrentUserData.eAccountStatus.Trial;
                            try
                            {
                                // If DateTime.Parse fails, AccountStatus stays Trial and
                                // TrialValidTo keeps its earlier value. The failure is only
                                // logged.
                                Common.UserData.TrialValidTo = DateTime.Parse(curr_trial);
                                if (Common.UserData.TrialValidTo.CompareTo(DateTime.Now) < 0)
                                {
                                    Common.UserData.AccountStatus = CurrentUserData.eAccountStatus.ExpiredTrial;
                                    Logger.Log("Trial login failed, valid to: " + Common.UserData.TrialValidTo.ToLocalTime(), Logger.Verbosity.IMPORTANT);
                                }
                                else
                                {
                                    Logger.Log("Trial login success, trial valid to: " + Common.UserData.TrialValidTo.ToLocalTime(), Logger.Verbosity.IMPORTANT);
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Log("Trial login successful, but ERROR when reading trial info. " + e.ToString(), Logger.Verbosity.IMPORTANT);
                            }
                        }
                        // Example: the role matches and the validity string is empty, so
                        // log_login_ok is true and the result is OK. Neither flag set gives
                        // ERROR_NO_PERMISSION, with any inaccessibility reason from the server
                        // added after the localized message.
                        if (log_login_ok || trial_login_ok)
                        {
                            args.Result = new SealResult(true, SealResult.OutputErrorCode.OK, null);
                        }
                        else
                        {
                            Logger.Log("Login failed but user is logged in (we have username and password) - showing qwarning to user.", Logger.Verbosity.IMPORTANT);
                            string error_msg = Resources.Error_Login_Denied;
                            if (!string.IsNullOrEmpty(parser.SignerInaccessibilityReason))
                            {
                                error_msg = error_msg + " " + parser.SignerInaccessibilityReason;
                            }
                            args.Result = new SealResult(false, SealResult.OutputErrorCode.ERROR_NO_PERMISSION, error_msg);
                        }
                        // Runs for both outcomes, after Common.UserData has been updated, so the
                        // login state shows the new account status.
                        this.UpdateLoginState();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString(), Logger.Verbosity.IMPORTANT);
                args.Result = new SealResult(false, SealResult.OutputErrorCode.ERROR_OTHER, e.ToString());
            }
        }

        /// <summary>
        /// RunWorkerCompleted partner of VerifyLoginAsync. A null result, as left by an empty
        /// login, matches neither branch through the null-conditional checks, so nothing is saved
        /// or shown.
        /// </summary>
        private void OnLoginVerified(object sender, RunWorkerCompletedEventArgs args)
        {
            ErrorMessageClosure closure = new ErrorMessageClosure();
            closure.Owner = this;
            closure.Holder = (SealResult)args.Result;
            if (closure.Holder?.Success2 == true)
            {
                try
                {
                    // Saves the time of this verification and the trial end date to user settings.
                    // An expired TrialValidTo is saved too, since an expired trial still counts as
                    // success.
                    QuameLor.Properties.Settings.Default.LastSuccessful602IDVerification = DateTime.Now;
                    QuameLor.Properties.Settings.Default.Last602IDValidTo = Common.UserData.TrialValidTo;
                    QuameLor.Properties.Settings.Default.Save();
                }
                catch (Exception e)
                {
                    Logger.Log("ERROR during UpdateID602LoginState: " + e.Message, Logger.Verbosity.IMPORTANT);
                }
            }
            else if (closure.Holder?.ErrorCode == SealResult.OutputErrorCode.ERROR_NO_PERMISSION)
            {
                // Only a permission denial is shown to the user. ERROR_OTHER results, such as
                // network failures, are left in the log only. Invoke runs the closure's
                // ShowErrorMessage on the form's UI thread and waits for it.
                object r = this.Invoke(new MethodInvoker(closure.ShowErrorMessage));
            }
        }

        /// <summary>
        /// DoWork handler. args.Argument is the ZFO file path. Sets args.Result to a LocalZfoResult
        /// on success, or to the caught exception, including the Warning and Error thrown here.
        /// </summary>
        private void LoadLocalZfo(object sender, DoWorkEventArgs args)
        {
            try
            {
                string file_to_process = args.Argument as string;
                using (FileStream fs = new FileStream(file_to_process, FileMode.Open, FileAccess.Read))
                {
                    // Compressed ZFO files are turned away with a Warning, which OnLocalZfoLoaded
                    // shows as a warning box and not as an error.
                    if (Util.CheckZFOStreamIsCompressedForm(fs))
                    {
                        Logger.Log("Local ZFO contains compressed data - ignoring", Logger.Verbosity.IMPORTANT);
                        throw new Warning(Resources.Warning_LocalZFO_ZippedForm);
                    }
                    // The compression check has read from the stream, so the position is reset to
                    // 0. Without this, GetSignedContent would start parsing part-way through the
                    // file.
                    fs.Position = 0;
                    UpdateWaitMessage(ErrorMessages2.Message_Wait_LocalZFO_Verifying);
                    Stream zfo_data_pdf_stream;
                    ZFOSignatureVerificationResult verif_result;
                    SignatureVerificationContext zfo_data;
                    zfo_data_pdf_stream = SignedContentReader.GetSignedContent(fs, out verif_result, out zfo_data);
                    // A null content stream means the signed content could not be extracted. It is
                    // turned into an Error so the completion handler shows it as a failed
                    // verification.
                    if (zfo_data_pdf_stream == null)
                    {
                        throw new Error(ErrorMessages2.Error_LocalZFO_VerificationFailed);
                    }
                    args.Result = new LocalZfoResult(file_to_process, zfo_data_pdf_stream, verif_result, zfo_data);
                }
            }
            catch (Exception ex)
            {
                args.Result = ex;
            }
        }

        /// <summary>
        /// The Warning test must come before the Exception test. A Warning is thrown, so it is an
        /// Exception too, and with the order swapped it would be shown under the error title.
        /// </summary>
        private void OnLocalZfoLoaded(object sender, RunWorkerCompletedEventArgs args)
        {
            Warning w;
            if ((w = args.Result as Warning) != null)
            {
                this.HideWaitDialog();
                DialogResult r = Util.ShowMessage(this, w.Message, Util.CreateMsgBoxTitle(ErrorMessages2.Warning), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Exception ex;
            if ((ex = args.Result as Exception) != null)
            {
                this.HideWaitDialog();
                DialogResult r = Util.ShowMessage(this, ex.Message, Util.CreateMsgBoxTitle(ErrorMessages2.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            LocalZfoResult opened_zfo;
            if ((opened_zfo = args.Result as LocalZfoResult) != null)
            {
                try
                {
                    LocalZfoSealing sealing = new LocalZfoSealing();
                    sealing.OwnerForm = this;
                    UpdateWaitMessage(ErrorMessages2.Message_Wait_LocalZFO_Processing);
                    // Hands the verified content to a PageRangeDialog. sealing.ShowResultDialog is
                    // the progress callback that ProcessZfo reports to while it processes the
                    // stream.
                    sealing.Dialog = new PageRangeDialog(opened_zfo.FilePath, opened_zfo.VerificationResult, opened_zfo.ZfoSignatureData, exportState, true);
                    sealing.Dialog.ProcessZfo(opened_zfo.ZfoStream, new PageRangeDialog.ProgressCallback(sealing.ShowResultDialog));
                }
                catch (Exception e)
                {
                    this.HideWaitDialog();
                    Logger.Log("Could not continue with opened ZFO file: " + e.ToString(), Logger.Verbosity.IMPORTANT);
                    DialogResult r = (new DetailedMessageDlg(ErrorMessages2.Error_LocalZFO_Exception, Resources.Error, e.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error)).ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Builds the result text off the UI thread. ShowResultMessage shows it when the worker
        /// completes.
        /// </summary>
        private void BuildSealResult(object sender, DoWorkEventArgs args)
        {
            args.Result = this.GetResultMessage();
        }

        private void ShowResultMessage(object sender, RunWorkerCompletedEventArgs args)
        {
            this.HideWaitDialog();
            // If the result is not a string, the `as` cast gives null, and null is what the dialog
            // receives.
            ResultMessageDialog q = new ResultMessageDialog(args.Result as string);
            q.ShowDialog(this);
        }

        /// <summary>
        /// Completion handler for remote sealing. DocumentSource.PageNumber serves as a status code
        /// here: 0 with non-empty Data means success, 3 means the plan lacks sealing, and any other
        /// value gives a generic error. A cancelled run returns quietly after the wait dialog is
        /// hidden.
        /// </summary>
        private void OnRemoteSealCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            HideWaitDialog();
            if (args != null)
            {
                if (args.Cancelled)
                {
                    return;
                }
            }
            if (args == null || args.Result == null)
            {
                Logger.Log("Sealing seems to be successful but result is null", Logger.Verbosity.IMPORTANT);
                Util.ShowMessage(this, Resources.Error_RemoteResponseNull, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (args.Result is DocumentSource)
            {
                DocumentSource document = args.Result as DocumentSource;
                if (document.PageNumber == 0)
                {
                    // A status of 0 with empty data does not return here. It falls through to the
                    // failure log and error message below.
                    if (!Util.IsNullOrEmpty(ref document.Data))
                    {
                        Logger.Log(string.Format("Sealing successful, there are {0} bytes of sealed data.", document.Data.Length), Logger.Verbosity.IMPORTANT);
                        saveDialog.FileName = document.FileName;
                        saveDialog.Filter = string.Empty;
                        saveDialog.AddExtension = true;
                        // A detached signature is saved with the p7s default extension. An
                        // embedded one keeps the extension of the source file name, if that name
                        // has one.
                        if (document.IsDetached())
                        {
                            saveDialog.Title = ErrorMessages2.FileDialog_Title_Save_ExternalSignature;
                            saveDialog.DefaultExt = "p7s";
                        }
                        else
                        {
                            saveDialog.Title = ErrorMessages2.FileDialog_Title_Save_Sealed;
                            string extension = Util.ExtractExtension(document.FileName, false);
                            if (!string.IsNullOrEmpty(extension))
                            {
                                saveDialog.DefaultExt = extension;
                            }
                        }
                        bool save_ok = false;
                        // Cancelling the save dialog leaves save_ok false. For a PDF the open
                        // prompt below still appears.
                        if (saveDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            try
                            {
                                File.WriteAllBytes(saveDialog.FileName, document.Data);
                                save_ok = true;

                                DialogResult r = Util.ShowMessage(this, document.IsDetached() ? ErrorMessages2.Message_Seal_SignedDataSaved : ErrorMessages2.Message_Seal_SignedDocumentSaved, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            catch (Exception e)
                            {
                                Logger.Log("Could not save sealed data. " + e.ToString(), Logger.Verbosity.IMPORTANT);
                                Util.ShowMessage(this, string.Format(Resources.Error_SaveToDestination_Extended, saveDialog.FileName), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        if (document.IsPdf())
                        {
                            bool ask_to_open_pdf = false;
                            // Preview documents open without asking the user and without the
                            // conformance warning.
                            if (document.IsPreview)
                            {
                                Logger.Log("TO * Qualified Signatures - Force opening PDF without warning about external validation.", Logger.Verbosity.IMPORTANT);
                                ask_to_open_pdf = true;
                            }
                            else if (Util.ShowMessage(this, ErrorMessages2.Request_Seal_DisplayPDF, Resources.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                bool warning_accepted = true;
                                // The extra warning is asked only after an earlier unsaved sealed
                                // PDF was opened, since that is when ConformanceAccepted was set.
                                if (ConformanceAccepted)
                                {
                                    if (!ConfirmWarning(WarningType.BEFORE_OPEN))
                                    {
                                        Logger.Log("User didn't accept sealed document modification warning, ignoring open sealed document", Logger.Verbosity.IMPORTANT);
                                        warning_accepted = false;
                                    }
                                }
                                if (warning_accepted)
                                {
                                    Logger.Log("User accepted opening sealed document.", Logger.Verbosity.IMPORTANT);
                                    ask_to_open_pdf = true;
                                }
                            }
                            else
                            {
                                Logger.Log("User didn't accept opening sealed document", Logger.Verbosity.IMPORTANT);
                            }
                            if (ask_to_open_pdf)
                            {
                                // && short-circuits, so OpenDocument always runs first. The state
                                // update runs only if opening worked and the sealed data was not
                                // saved to a file.
                                if (OpenDocument(new PDFDocEx(document.Data, document.Data.Length), document.FileName, false, ActiveRibbon.RIBBON_TAB_NOCHANGE, false) && !save_ok)
                                {
                                    ConformanceAccepted = true;
                                    // A preview document is opened but not marked fresh.
                                    IsFresh = !document.IsPreview;
                                    this.RefreshDocumentState();
                                    this.UpdateControls();
                                }
                            }
                        }
                        return;
                    }
                }
                Logger.Log(string.Format("Sealing failed. Status: {0} | ZFOSigReqState: {1}", document.PageNumber, document.SourceFile), Logger.Verbosity.IMPORTANT);
                if (document.PageNumber == 3) //Not registered for this feature
                {
                    DialogResult r = (new NotRegisteredDlg(string.Format(ErrorMessages2.Error_Seal_NotAvailableForThisPlan, ErrorMessages2.Url_Lansatro_Tariffs), ErrorMessages2.Error_Title_Seal, ErrorMessages2.Url_Lansatro_Tariffs, Resources.BtnOpen, null)).ShowDialog(this);
                }
                else
                {
                    // Example: SourceFile "a.pdf" and status 5 pass "a.pdf, " and 5 to the message
                    // format. An empty SourceFile passes an empty prefix instead.
                    Util.ShowMessage(this, string.Format(ErrorMessages2.Error_Seal, string.IsNullOrEmpty(document.SourceFile) ? string.Empty : document.SourceFile + ", ", document.PageNumber), ErrorMessages2.Error_Title_Seal, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Cancels only while no cancellation is already pending, so repeated calls do not abort
        /// the converter again. Returns true in every case.
        /// </summary>
        private bool TryCancelTask()
        {
            if (!compressWorker.CancellationPending)
            {
                compressWorker.CancelAsync();
                AppSettings.WebPdfConverter.Abort();
                HideWaitDialog();
            }
            return true;
        }

        /// <summary>
        /// DoWork handler. A failure is stored in args.Result for OnRemoteSealFinished. On success
        /// args.Result is left unset, so a null result there means the image was added.
        /// </summary>
        private void SealRemoteDocument(object sender, DoWorkEventArgs args)
        {
            try
            {
                this.AddSignatureImage(args.Argument as SignatureAppearance);
            }
            catch (Exception ex)
            {
                args.Result = ex;
            }
        }

        private void OnRemoteSealFinished(object sender, RunWorkerCompletedEventArgs args)
        {
            HideWaitDialog();
            // Area mode is reset and the view refreshed before the result is checked, so both
            // happen on success and on error.
            this.ResetAreaMode();
            this.RefreshView();
            Exception ex;
            if ((ex = args.Result as Exception) != null)
            {
                Logger.Log("ERROR during adding image: " + ex.ToString(), Logger.Verbosity.IMPORTANT);
                (new DetailedMessageDlg(ErrorMessages2.Error_AddText, Resources.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error)).ShowDialog(this);
                // After a failure the document is reloaded, so a half-added image is not kept; on
                // success CommitChanges runs instead.
                this.ReloadDocument(true);
                return;
            }
            this.CommitChanges(true, true, null);
            // The confirmation box depends on the ConfirmPDFSigning registry setting. The commit
            // above runs either way.
            if (RegistrySettings.UI.ConfirmPDFSigning)
            {
                Util.ShowMessage(this, ErrorMessages2.Message_ImageAnnot_Added, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void ReleaseWebApiTask()
        {
            HideWaitDialog();
            (WebApiData as WebAPIBatchData)?.ReleaseTask();
            ProcessNextTask();
        }

        private void OnFormShown(object sender, EventArgs args)
        {
            this.ClearStatusMessage();
            // Account services start once the form is shown, after the status text has been
            // cleared.
            StartAccountServices();
        }

        private void ClearStatusText()
        {
            secondaryStatusLabel.Text = string.Empty;
        }

        /// <summary>
        /// A static field in a nested static class, so its value is shared across all instances of
        /// the form.
        /// </summary>
        private static class StartupFlags
        {
            public static bool IsInitialized;
        }

        /// <summary>
        /// Passed as the BackgroundWorker argument to VerifyLoginAsync, which builds the request's
        /// NetworkCredential from these two fields.
        /// </summary>
        private class LoginCredentials
        {
            public string UserName;
            public string Password;
            public LoginCredentials(string userName, string password)
            {
                this.UserName = userName;
                this.Password = password;
            }
        }
    }
}
