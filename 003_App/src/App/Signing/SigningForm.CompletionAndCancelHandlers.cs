namespace App.Signing
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Printing;
	using SBPDF;
	using QuameLor.Core;
	using QuameLor.Core.Logging;
	using QuameLor.Core.Properties;
	using QuameLor.Core.PS;
	using QuameLor.Core.Login;
	using QuameLor.Core.Login.Agent;
	using QuameLor.Core.Login.Agent.Structs;
	using static QuameLor.Core.Signer;
	using QuameLor.Core.SigningProfiles;
	using QuameLor.Core.SignatureValidityResolvers.Results.Internal;
	using QuameLor.Core.CustomUrlScheme;
	using QuameLor.Core.CustomUrlScheme.WebAPI;
	using QuameLor.Core.PELDERIA;
	using QuameLor.Core.Subclasses;

	/// <summary>
	/// The main form of this application. It lets the user view
	/// pdf signatures, and digitally sign the selected one. This 
	/// form also enables the user to: view the signing certificate,
	/// sign more than one signature at once, add a timestamp the the
	/// selected signature, enhance the signature validity by adding 
	/// validation information and specifying the type of signature,
	/// and printing, and printing the document with signatures.
	/// </summary>
	public partial class SigningForm : FormWithWait
	{
		private int currentPageIndex;				// Only displays this page of the document, 0 when not in Single Page Mode 
		private SignatureProperties activeSignature;		// Stored SignatureProperties for signing op
		public FormAnonymizeData AnonymizeData;																// Additional settings for SignPDF
		public WebAPIData WebApiData;			// Additional data for WebAPI (batch signing)
		private int pageTotal;		// Current page for printing

		/// <summary>
		/// Progress bar shown while refreshWorker checks
		/// for certificate expiration
		/// </summary>
		private ToolStripProgressBar progressBar2;

		/// <summary>
		/// OpenFileDialog for opening documents
		/// </summary>
		private OpenFileDialog openFileDialog2;

		/// <summary>
		/// Component on the status bar showing which certificate will Sign op use
		/// </summary>
		private ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();		



		/// <summary>
		/// Handle response from Login agent regarding login to 
		/// Long-Term Docs authentication service.
		/// </summary>
		/// <param name="loginResponse">Response from Login agent.</param>
		private void ShowLoginResponse(LoginVerificationResponse loginResponse)
		{
			// Invoke runs the body on the UI thread, so this handler may be called from any
			// thread. The caller is blocked until the body finishes.
			this.Invoke(new MethodInvoker(delegate() {
				Cursor = Cursors.Default;
				if (loginResponse.Status.Result == LoginResult.SUCCESS) {
					//Give user a status bar confirmation that login succeeded.
					LTDServer.Instance.IsLoginSaved = loginResponse.SavedCredentialsWereProvided;
					LTDServer.Instance.User.FullName = loginResponse.FullName; //If FullName is not empty, then a password was saved, or the SSO service returned the full name.
					LTDServer.Instance.User.Email = loginResponse.Email;
					// Username is filled from Email, not from a separate field of the response.
					LTDServer.Instance.User.Username = loginResponse.Email;
					LTDServer.Instance.LoginMethod = loginResponse.LoginMethod.ToString();
					//Set avatar for user
					if (loginResponse.CSharpResult.HasValue && loginResponse.CSharpResult.Value && !string.IsNullOrEmpty(LTDServer.Instance.User.Email)) {
						LTDServer.Instance.SetAvatar();
					}
					else { //Clear avatar if not
						LTDServer.Instance.ClearAvatar();
					}
					LoginAction loginAction = LoginAction.NONE;
					// Checks run in this order because "-NEW" is also a prefix of "-NEW-DEVICE".
					// Testing "-NEW" first would turn every new-device login into a plain new
					// login. The pattern is the result name plus a suffix, for example
					// "SUCCESS-NEW-DEVICE".
					if (loginResponse.Status.Message.Contains(loginResponse.Status.Result + "-KNOWN")) {
						loginAction = LoginAction.LOGIN_SUCCESS_KNOWN;
					}
					else if (loginResponse.Status.Message.Contains(loginResponse.Status.Result + "-NEW-DEVICE")) {
						loginAction = LoginAction.LOGIN_SUCCESS_NEW_DEVICE;
					}
					else if (loginResponse.Status.Message.Contains(loginResponse.Status.Result + "-NEW")) {
						loginAction = LoginAction.LOGIN_SUCCESS_NEW;
					}
					else {
						// A success message with none of the known suffixes is shown as it is. The
						// method then returns early, so the login dialog, the offline reset and
						// the cookie save are all skipped for it.
						Util.SmallPopUp(loginResponse.Status.Message, toolStripStatusLabel1);
						LTDServer.Instance.RefreshLoginState();
						return;
					}
					DialogResult pressedButton = DialogResult.OK;
					// The question is asked only when the email service is on, no credentials were
					// saved and the device is not already known. Answering it positively turns the
					// action into MARK_KNOWN.
					if (Util.EmailServiceEnabled && !LTDServer.Instance.IsLoginSaved && loginAction != LoginAction.LOGIN_SUCCESS_KNOWN) {
						if (this.Question_LoginSuccess(out pressedButton)) {
							loginAction = LoginAction.MARK_KNOWN;
						}
					}
					// MARK_KNOWN is mapped back so that it reuses the resource key of a known
					// login, for example "SUCCESS - LOGIN_SUCCESS_KNOWN".
					string message = Util.RetrieveString(LoginResult.SUCCESS.ToString() + " - " + loginAction.ToString().Replace("MARK_KNOWN", "LOGIN_SUCCESS_KNOWN"));
					// pressedButton starts as OK, so the success message also shows when no
					// question was asked. The DNS flag is updated only on this path.
					if (pressedButton == DialogResult.OK) {
						LTDServer.Instance.PublicDNSSupportForQualSigEval = loginResponse.PublicDNSSupportForQualSigEval;
						Util.ShowMessage(this, message, Util.RetrieveString("Success"), MessageBoxButtons.OK, MessageBoxIcon.Information, false);
					}
					//Login while offline might have been received. Enable full features again.
					LTDServer.Instance.OfflineMode = false;
					// Cookies are saved only after a successful login that reached the end of this
					// branch.
					Util.SaveCookies();
				}
				else if (loginResponse.Status.Result == LoginResult.ERROR) {
					Logger.Log(Util.RetrieveString("LoginError") + ": " + loginResponse.Status.Message, Logger.Verbosity.NORMAL);
					// An error switches to offline mode. Only a later successful login clears it
					// again.
					LTDServer.Instance.OfflineMode = true;
					Util.OfflineModeToast(this.toolStripStatusLabel3);
				}
				else if (loginResponse.Status.Result == LoginResult.FAILED || loginResponse.Status.Result == LoginResult.CANCEL) {
					//Indicate to user whether or not launch or login was successful.
					Util.SmallPopUp(loginResponse.Status.Message, toolStripStatusLabel1);
					toolStripStatusLabel1.ForeColor = System.Drawing.Color.Gray;
				}
				// Login state is refreshed for every result, including FAILED and CANCEL.
				LTDServer.Instance.RefreshLoginState();
			}));
		}



		/// <summary>
		/// Handler to refresh login
		/// </summary>
		private void ReloadPages()
		{
			RefreshLogin();
		}



		/// <summary>
		/// Handler to log out
		/// </summary>
		private void ReloadProfiles()
		{
			LogOut();
		}



		/// <summary>
		/// Results of getting and displaying certs soon to expire 
		/// </summary>
		private void OnRenewalCheckCompleted(object sender, RunWorkerCompletedEventArgs e) {
			Cursor = Cursors.Default;
			progressBar2.Visible = false;
			if (e.Result != null)
			{
				try
				{
					PSRenewalData renewal = null;
					string message = "";
					List<PSRenewalData> renewals = e.Result as List<PSRenewalData>;
					// A result of any other type leaves renewals null, and the exception that
					// follows is caught below and logged. An empty list returns without showing
					// anything.
					if (renewals.Count == 0) return;
					if (renewals.Count == 1) {
						renewal = renewals[0];
						// For a single certificate the wording depends on the issuing CA matching
						// one of two string table entries. Any other CA gets the generic text.
						if (StringTable.GetString2(163356).Equals(renewal.IssuingCA)) {
							message = String.Format(ErrorMessages2.Warning_ExpiringPS_One_Qualified_CertManagement, renewal.SubjectCN, renewal.SerialNoHex, renewal.ExpDateStr);
						}
						else if (StringTable.GetString2(163363).Equals(renewal.IssuingCA)) {
							message = String.Format(ErrorMessages2.Warning_ExpiringPS_One_Public_CertManagement, renewal.SubjectCN, renewal.SerialNoHex, renewal.ExpDateStr);
						}
						else {
							message = String.Format(ErrorMessages2.Warning_ExpiringPS_One_CertManagement, renewal.SubjectCN, renewal.SerialNoHex, renewal.ExpDateStr);
						}
					}
					else {
						string expiringList = "";
						for (int i = 0; i < renewals.Count; i++) {
							renewal = renewals[i];
							// Expiry wording falls into bands: 0 days, 1 day, 2 to 4 days, and
							// anything else, including 5 or more and negative values. For example,
							// 3 days uses MoreDays1 and 7 days uses MoreDays2.
							if (renewal.ExpDays == 0) {
								expiringList += String.Format(ErrorMessages2.Warning_ExpiringPS_Multiple_0Days, renewal.SubjectCN, renewal.SerialNoHex, renewal.ExpDateStr);
							}
							else if (renewal.ExpDays == 1) {
								expiringList += String.Format(ErrorMessages2.Warning_ExpiringPS_Multiple_1Day, renewal.SubjectCN, renewal.SerialNoHex, renewal.ExpDateStr);
							}
							else if (renewal.ExpDays > 1 && renewal.ExpDays < 5) {
								expiringList += String.Format(ErrorMessages2.Warning_ExpiringPS_Multiple_MoreDays1, renewal.SubjectCN, renewal.SerialNoHex, renewal.ExpDateStr, renewal.ExpDays);
							}
							else {
								expiringList += String.Format(ErrorMessages2.Warning_ExpiringPS_Multiple_MoreDays2, renewal.SubjectCN, renewal.SerialNoHex, renewal.ExpDateStr, renewal.ExpDays);
							}
							expiringList += "\n";
						}
						message = String.Format(ErrorMessages2.Warning_ExpiringPS_Multiple_CertManagement, expiringList);
					}
					if (Util.ShowMessage(this, message, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, false) == DialogResult.Yes)
					{
						DialogResult dialogResult = new CertificateManagerForm(CertificateManagerForm.StartingTab.Certificates).ShowDialog(this);
					}
				}
				catch (Exception ex)
				{
					Logger.Log(ex.ToString(), Logger.Verbosity.NORMAL);
				}
			}
			Logger.Unindent(1);
			Logger.Log(StringTable.GetString2(163370), Logger.Verbosity.NORMAL);
		}


		/// <summary>
		/// Start checking expired certs
		/// </summary>
		private void OnWorkerPollTimer(object sender, System.Timers.ElapsedEventArgs e)
		{
			// The check is skipped while the worker is still busy. RunWorkerAsync on a busy
			// BackgroundWorker throws InvalidOperationException, and this also keeps checks from
			// overlapping.
			if (refreshWorker != null) {
				if (!refreshWorker.IsBusy) {
					Logger.Log(StringTable.GetString2(163431), Logger.Verbosity.NORMAL);
					// The progress bar and the worker are started on the UI thread, so
					// RunWorkerCompleted is also raised there and can touch controls.
					this.Invoke(new MethodInvoker(delegate
					{
						progressBar2.Visible = true;
						refreshWorker.RunWorkerAsync(false);
					}));
				}
			}
		}

		

		/// <summary>
		/// Update the status bar to indicate the WebAPI service is downloading the PDF.
		/// </summary>
		private void ShowDownloadingMessage() {
			this.UpdateWaitMessage(ErrorMessages2.WebAPI_Downloading_Document);
		}



		/// <summary>
		/// Check that document is a PDF.
		/// </summary>
		private bool CancelWithResult() {
			Logger.Log("WebAPI Document uses the incorrect magic bytes.", Logger.Verbosity.NORMAL);
			CloseWithResult(WebAPIDetailedResult.UnknownInputFormat);
			return true;				
		}



		/// <summary>
		/// Continue after B-LT extension was completed. 
		/// </summary>
		private void HandleUnsignedDocument(SignatureDialog dialog) {
			Logger.Log("WebAPI: For B-LT Extension, After Successful B-LT extension.", Logger.Verbosity.NORMAL);
			if (dialog?.GlobalValidationResult is DocumentNotSignedValidationResult) {
				ShowValidationResult(dialog, null);
			}
		}



		/// <summary>
		/// Cancel/Undo the background operation which changed the visibility of 
		/// PDF fields.
		/// </summary>
		/// <returns></returns>
		private bool CancelSigning() {
			// Checking CancellationPending makes repeated cancel requests do nothing. The method
			// returns true either way. CancelAsync throws unless the worker supports cancellation.
			if (!annotationWorker.CancellationPending) {
				annotationWorker.CancelAsync();
				AppSettings.WebPdfConverter.Abort();
				HideWaitDialog();
			}
			return true;
		}



		/// <summary>
		/// Update the display to reflect the current signing 
		/// certificate, which is the one used for signing.
		/// </summary>
		/// <param name="profile">The new signing profile.</param>
		private void UpdateSigningProfileStatus(SigningProfile profile)
		{
			if (profile != null) {
				statusLabel.Text = profile.Alias;
				statusLabel.Visible = true;
				// The label shows the alias at once, while the certificate summary is built on a
				// separate worker so the UI is not held up.
				BackgroundWorker worker = new BackgroundWorker();
				worker.DoWork += delegate(object sender, DoWorkEventArgs e) {
					SigningProfile signingProfile = e.Argument as SigningProfile;
					signingProfile.ResolveCertificate((error, data) => false, null);
					e.Result = signingProfile;
				};
				worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnProfileLoaded);
				worker.RunWorkerAsync(profile);
			}
			else if (!String.IsNullOrEmpty(SigningProfilesManager.LoadingError)) {
				statusLabel.ForeColor = System.Drawing.Color.Maroon;
				statusLabel.Text = ErrorMessages2.Error_SigningProfiles;
				statusLabel.ToolTipText = null;
				statusLabel.AutoToolTip = false;
				statusLabel.Visible = true;
			}
			else {
				// With no profile and no loading error, the label is hidden.
				statusLabel.Visible = false;
			}
			// The label is enabled only when compact mode is NONE. This applies in all three
			// branches above.
			statusLabel.Enabled = (AppSettings.GetCompactMode() == AppSettings.CompactMode.NONE);
		}


		/// <summary>
		/// Update the status bar to reflect the new signing certificate, which is the one used 
		/// for signing.
		/// </summary>
		private void OnProfileLoaded(object sender, RunWorkerCompletedEventArgs e)
		{
			ApplySigningProfile(e.Result as SigningProfile);
		}

		
		
		/// <summary>
		/// Reset the page counter when printing starts.
		/// </summary>
		private void ResetPrintedPages(object sender, PrintEventArgs e)
		{
			// This runs when a print job starts, so each job counts its pages from zero.
			pageTotal = 0;
		}
		
		
		
		/// <summary>
		/// Refresh the document view.
		/// </summary>
		private void RefreshDocumentView()
		{
			RedrawDocument();
		}


		/// <summary>
		/// Sign the current document once the profiles are loaded.
		/// </summary>
		private void OnProfilesLoadedForSigning(List<SigningProfile> profiles)
		{
			SignDocument(CurrentDocument, null, null, null);
		}

		
		
		/// <summary>
		/// Filter signatures to only include those on this page.
		/// </summary>
		/// <param name="signatureInfo">Candidate signature.</param>
		/// <returns>True if the candidate meets the requirements to be shown.</returns>
		private bool IsTargetPage(TElPDFSignatureInfo signatureInfo) {
			return signatureInfo.Page + 1 == currentPageIndex;
		}


		/// <summary>
		/// Cancel the current operation.
		/// </summary>
		/// <returns>True</returns>
		private bool CancelLoading() {
			if (!printWorker.CancellationPending) {
				printWorker.CancelAsync();
				AppSettings.WebPdfConverter.Abort();
				HideWaitDialog();
			}
			return true;
		}



		/// <summary>
		/// Show the signature dialog for the given verification parameters.
		/// </summary>
		private void ShowSignatureDialog(VerificationParams verificationParams) {
			PrepareVerification(verificationParams);
			SignatureDialog dialog = SignatureDialog.Create(verificationParams, false);
			dialog.SetConfirmedHandler(new SignatureDialog.SignatureConfirmedHandler(OnSignatureConfirmed));
			dialog.SetDisclaimerHandler(new SignatureDialog.SignatureDisclaimerHandler(OnSignatureDisclaimer));
			DialogResult result = dialog.ShowDialog(this);
		}

		

		/// <summary>
		/// Leave the verification and continue with the given parameters.
		/// </summary>
		/// <param name="verificationParams">Verification parameters.</param>
		private void RetrySigning(VerificationParams verificationParams) {
			ExitVerification();
			ContinueVerification(verificationParams);
		}
		
		
		/// <summary>
		/// Continue with the given verification parameters.
		/// </summary>
		/// <param name="verificationParams">Verification parameters.</param>
		private void ContinueSigning(VerificationParams verificationParams) {
			ContinueVerification(verificationParams);
		}
		
		
		/// <summary>
		/// Process the finished signing operation and finish the pending task.
		/// </summary>
		private void OnSigningCompleted(object sender, RunWorkerCompletedEventArgs e) {
			ProcessSignOperation(e.Result as SignOperation, null);
			activeSignature = null;
			// FinishAsync runs only when an active task exists, and FinishWebApiBatch is its
			// completion callback. activeSignature is cleared first so that no stale signature is
			// reused.
			GetActiveTask(false)?.FinishAsync(this, null, FinishWebApiBatch);
		}		



		/// <summary>
		/// Release the current WebAPI batch task and continue with the next one.
		/// </summary>
		private void FinishWebApiBatch() {
			// The area tool is static and is re-enabled here for every finished task, whether or
			// not a batch is active.
			ActiveAreaTool.Enabled = true;
			WebAPIBatchData batchData = WebApiData as WebAPIBatchData;
			if (batchData != null) {
				// The batch task is released before the next one is started, so the queue can hand
				// out the following task.
				batchData.ReleaseTask();
			}
			ProcessNextTask();
		}


		/// <summary>
		/// Process WebAPI queue CUS call. No further action to be taken.
		/// </summary>
		private void HandleBatchResult() {
			WebAPIBatchData batchData = WebApiData as WebAPIBatchData;
			if (batchData != null) {
				// A pending termination closes the form with the stored result. The task is not
				// released and no next task is started.
				if (batchData.TerminationRequested) {
					CloseWithResult(batchData.TerminationResult);
					return;
				}
				batchData.ReleaseTask();
			}
			ProcessNextTask();
		}


		/// <summary>
		/// Process WebAPI queue CUS call. No further action to be taken.
		/// </summary>
		private void ReleaseBatchTask() {
			WebAPIBatchData batchData = WebApiData as WebAPIBatchData;
			if (batchData != null) {
				batchData.ReleaseTask();
			}
			ProcessNextTask();
		}


		/// <summary>
		/// Set the detailed result of the WebAPI operation.
		/// </summary>
		private void SetCancelledDetail()
		{
			WebApiData.SigLogInfo.DetailedResult = WebAPIDetailedResult.UnknownInputFormat;
		}

		

		/// <summary>
		/// Cancel the current operation.
		/// </summary>
		/// <returns>True</returns>
		private bool CancelVerification() {
			if (!loadWorker.CancellationPending) {
				loadWorker.CancelAsync();
				AppSettings.WebPdfConverter.Abort();
				HideWaitDialog();
			}
			return true;
		}



		/// <summary>
		/// Apply the loaded signing profiles.
		/// </summary>
		private void ApplyProfiles(List<SigningProfile> profiles)
		{
			UpdateSigningProfiles(profiles);
		}
		
		

		/// <summary>
		/// Load the signing profiles.
		/// </summary>
		private void LoadSigningProfiles()
		{
			SigningProfilesManager.GetSigningProfilesAsync(this, false, false, false, null, ApplyLoadedProfiles);
		}

		
		
		/// <summary>
		/// Apply the loaded signing profiles.
		/// </summary>
		private void ApplyLoadedProfiles(List<SigningProfile> profiles)
		{
			UpdateSigningProfiles(profiles);
		}


		/// <summary>
		/// Process the results for the Redact process.
		/// </summary>
		private void OnRedactionCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			HideWaitDialog();
			// Null event args or a null result count as a failed redaction. After this, an
			// Exception result shows details, a byte array is stored, and any other type does
			// nothing and leaves the form open.
			if (e == null || e.Result == null) {
				Util.ShowMessage(this, ErrorMessages2.Error_Redact, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, false);
				return;
			}
			
			Exception exception;
			if ((exception = e.Result as Exception) != null) {
				new DetailedMessageDlg(ErrorMessages2.Error_Redact, Resources.Error, exception.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this, false, null);
				return;
			}
			
			byte[] output;
			if ((output = e.Result as byte[]) != null) {
				// The redacted output is kept only when AnonymizeData exists. The form closes with
				// Ignore in both cases.
				if (AnonymizeData != null) { //SignPDF
					Logger.Log("WebAPI: Redact document stored. Done.", Logger.Verbosity.NORMAL);
					AnonymizeData.Output = output;
					AnonymizeData.Result = CUSResult.OK;
				}
				// Setting DialogResult closes a modal form. Close also covers a form shown without
				// ShowDialog.
				DialogResult = DialogResult.Ignore;
				Close();
			}
		}



		/// <summary>
		/// Process the results for the signing process.
		/// </summary>
		private void OnSignResult(SignResultData signResult)
		{
			HideWaitDialog();
			ShowSignResult(signResult);
		}



		/// <summary>
		/// Sign the named document with given parameters.
		/// </summary>
		/// <param name="profiles">The user's chosen signing profiles.</param>
		private void StartSigningWithDefaults(List<SigningProfile> profiles) {
			DocumentSigningParams signingParams = new DocumentSigningParams(openFileDialog2.FileName, null);
			StartSigning(signingParams, LogWebApiDone);
		}



		/// <summary>
		/// Cancel the current operation.
		/// </summary>
		/// <returns>True</returns>
		private bool CancelRedaction() {
			if (!pageLoadWorker.CancellationPending) {
				pageLoadWorker.CancelAsync();
				AppSettings.WebPdfConverter.Abort();
				HideWaitDialog();
			}
			return true;
		}

		

		/// <summary>
		/// Invoke the Sign PDF method.
		/// </summary>
		/// <param name="profiles">Signing profiles</param>
		private void StartDocumentSigning(List<SigningProfile> profiles) {
			DocumentSigningParams signingParams = new DocumentSigningParams(openFileDialog2.FileName, null);
			StartSigning(signingParams, LogWebApiCancelled);
		}
		
		
		/// <summary>
		/// Cancel the current operation.
		/// </summary>
		/// <returns>True</returns>
		private bool CancelDownload() {
			if (!downloadWorker2.CancellationPending) {
				downloadWorker2.CancelAsync();
				AppSettings.WebPdfConverter.Abort();
				HideWaitDialog();
			}
			return true;
		}


		

		/// <summary>
		/// Cancel the current operation.
		/// </summary>
		/// <returns>True</returns>
		private bool CancelValidation() {
			if (!annotationWorker.CancellationPending) {
				annotationWorker.CancelAsync();
				AppSettings.WebPdfConverter.Abort();
				HideWaitDialog();
			}
			return true;
		}



		/// <summary>
		/// Cancel the current operation.
		/// </summary>
		/// <returns>True</returns>
		private bool CancelBatch() {
			// Seal may be null here, so Abort is called only when it exists.
			if (!backgroundTaskRunner.CancellationPending) {
				backgroundTaskRunner.CancelAsync();
				AppSettings.Seal?.Abort();
				HideWaitDialog();
			}
			return true;
		}



		/// <summary>
		/// Sign the opened document without a result callback.
		/// </summary>
		private void SignDocumentDefault(List<SigningProfile> profiles) {
			StartSigning(new DocumentSigningParams(openFileDialog2.FileName, null), null);
		}
		
		
		/// <summary>
		/// Ignore other SigningCert failure to complete signing.
		/// 
		/// At this time, no other handling can be performed, and the user
		/// cannot be redirected.
		/// </summary>
		private void OnDownloadResult(WebAPIDetailedResult detailedResult) {
			// The message is logged only when the session holds more than one signing. With a
			// single signing nothing happens.
			if (session.GetSigningCount() > 1) {
				Logger.Log("WebAPI: Ignoring other failure related to using Signing Certificate and continuing.\n", Logger.Verbosity.NORMAL);
			}
		}
	}
}
