/*
 * Signs one prepared local document as an ASiC container for a web API request and holds the small
 * closure classes that the form's callbacks use. SignASiCDocument picks the certificate in one of
 * three ways: the first entry of the CA storage, a signing profile, or a certificate dialog. It
 * then starts asynchronous signing with OnASiCSigningCompleted as the callback. Each early exit
 * sets a detailed result and still calls OnASiCSigningCompleted, so completion handling runs
 * either way. The release closures send the sign log, release the current task when the form's web
 * API data is a batch, then call FinishProcessing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Properties;
using QuameLor.Core.SigningProfiles;
using SBCustomCertStorage;
using SBX509;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
		private async void SignASiCDocument(WebAPISignData signData)
		{
			// Timestamping starts off and is set again on every path that goes on to sign.
			SignatureProperties signatureProperties = new SignatureProperties { AddTimestamp = false };
			List<ASiCSigning.ASiCInputFile> inputFiles = new List<ASiCSigning.ASiCInputFile>();
			inputFiles.Add(new ASiCSigning.ASiCInputFile(signData.PreparedLocalDocument.Path));
			WebAPISignData.ASiCSignatureType asicType = signData.ASiCType;
			// The signing object is built with no certificate or storage; SetCertificate supplies
			// the certificate later on each signing path.
			ASiCSigning signing = new ASiCSigning(inputFiles, (TElX509Certificate)null, (TElMemoryCertStorage)null, asicType);

			signing.SetObject(signData);
			// A TimeStamp-type container needs no signing certificate, so only the timestamp flag
			// is turned on.
			if (signData.ASiCType == WebAPISignData.ASiCSignatureType.TimeStamp)
			{
				signatureProperties.AddTimestamp = true;
			}
			else
			{
				TElX509Certificate fileCert = null;

				// When a qualified certificate restriction is present, the first certificate in
				// the CA storage is used and the user is not asked.
				if (!string.IsNullOrEmpty(GetQualifiedCertificateRestriction()))
				{
					Logger.Log(MessageStrings.Get(389646), Logger.Verbosity.Release);
					TElMemoryCertStorage certStorage = LoadCaCertificateStorage();
					if (certStorage != null && certStorage.Count > 0)
					{
						fileCert = certStorage.get_Certificates(0);
					}

					// Reached when the storage is null or empty; the request ends with
					// CertNotFound and the message is shown only when errors are allowed.
					if (fileCert == null)
					{
						Logger.Log(MessageStrings.Get(389780), Logger.Verbosity.Release);
						if (signData == null || signData.ErrorsAllowed)
						{
							Util.ShowMessage(this, UiMessages.Error_WebAPI_CertificateNotFound, UiMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, false);
						}
						signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.CAsLTLV_Selector_CertNotFound;
						OnASiCSigningCompleted(signing, signatureProperties);
						return;
					}

					Logger.Log(MessageStrings.Get(389827) + fileCert.GetCertDisplayName(1, false), Logger.Verbosity.Release);
				}

				if (fileCert != null)
				{
					signing.SetCertificate(fileCert);
					// A storage certificate has no profile preference, so TimeStampAllowed alone
					// is enough to add a timestamp.
					signatureProperties.AddTimestamp = signData.TimeStampRequired || signData.TimeStampAllowed;
				}
				else
				{
					// The profile dialog excludes SBT certificates and applies the request's
					// certificate filter.
					ProfileDialogResult val = await SelectSigningProfileAsync(new SigningProfileRestrictions
					{
						SBTCertsAllowed = false,
						WAPICertFilter = signData.CertificateFilter
					}, SignatureType.Undefined, this);
					if (val.Result == DialogResult.OK)
					{
						SigningProfile selProfile = val.SelectedProfile;

						signing.SetCertificate(selProfile.Certificate);

						if (signData != null)
						{
							// Required always forces a timestamp, while Allowed only adds one if
							// the profile asks for it; for example Required false, Allowed true
							// and profile AddTimeStamp false gives no timestamp.
							signatureProperties.AddTimestamp =
								signData.TimeStampRequired ||
								(signData.TimeStampAllowed && selProfile.AddTimeStamp);
						}
						else
						{
							signatureProperties.AddTimestamp = selProfile.AddTimeStamp;
							// A custom TSA is used only when the profile wants a timestamp, has a
							// non-empty URL and custom TSAs are allowed globally.
							if (selProfile.AddTimeStamp && !string.IsNullOrEmpty(selProfile.TSA?.Url) && SigningProfilesManager.CustomTSAAllowed)
							{
								signatureProperties.TSAURL = selProfile.TSA.Url;
								signatureProperties.TSAUsername = selProfile.TSA.User;
								signatureProperties.TSAPassword = selProfile.TSA.Password;
							}
						}

						Logger.Log(MessageStrings.Get(389969) + signData.ASiCType + MessageStrings.Get(390002) + selProfile + MessageStrings.Get(10613),
							Logger.Verbosity.Release);
					}
					else
					{
						// If the profile dialog does not return OK, the certificate dialog is
						// offered, and it can also list native HSM certificates.
						CertDlg hSMCertDlg = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.Signing,
							signData?.CertificateFilter);

						if (signData != null)
						{
							hSMCertDlg.Options.SetTimeStampCheckBox(GetTimeStampOptions());
						}
						hSMCertDlg.Options.AllowNativeHSMCertificatesListing = true;
						// Closing the certificate dialog without OK ends the request with ERROR,
						// not UserCancelled.
						if (hSMCertDlg.ShowDialog(this) != DialogResult.OK)
						{
							signData.SigLogInfo.DetailedResult =
								WebAPIDetailedResult.ERROR;
							OnASiCSigningCompleted(signing, signatureProperties);
							return;
						}

						// A native HSM certificate needs a PIN from the seal dialog before
						// signing, and cancelling that dialog ends the request as UserCancelled.
						if (hSMCertDlg.selectedCert.IsFromNativeHSM())
						{
							SealDlg sealDlg = new SealDlg(SealDlg.Options.PINOnly, Resources.Seal_Title_HSM);
							DialogResult dialogResult2 = sealDlg.ShowDialog(this);
							if (dialogResult2 != DialogResult.OK)
							{
								signData.SigLogInfo.DetailedResult =
									WebAPIDetailedResult.UserCancelled;
								OnASiCSigningCompleted(signing, signatureProperties);
								return;
							}

							signing.SetHSMPIN(sealDlg.PIN);
						}

						signing.SetCertificate(hSMCertDlg.selectedCert);
						// On this path the timestamp choice comes only from the dialog's checkbox.
						signatureProperties.AddTimestamp = hSMCertDlg.UseTimeStamp;
					}
				}
			}

			// Progress is shown and the log's signing start is recorded before the asynchronous
			// call, so the timing covers the whole signing run.
			ShowSigningProgress(null, false, null);
			signData.SigLogInfo.StartSigning();
			Signer.SignASiC_Async(signing, signatureProperties, OnASiCSigningCompleted);
		}

		/// <summary>
		/// Captures the request and the form so a later callback can send the log and release the
		/// batch task.
		/// </summary>
		private sealed class SignDataReleaseClosure
		{
			public WebAPISignData SignData;
			public SigningForm Form;

			internal void ReleaseBatchTask()
			{
				SignLogReporter.Send(SignData.SigLogInfo);
				WebAPIBatchData batchData = Form.WebApiData as WebAPIBatchData;
				if (batchData != null)
				{
					batchData.ReleaseTask();
				}
				Form.FinishProcessing();
			}
		}

		/// <summary>
		/// Handles the background batch download; in cached mode each downloaded task raises a
		/// progress event, which hides the wait indicator and continues processing.
		/// </summary>
		private sealed class BatchProgressClosure
		{
			public SigningForm Form;
			public WebAPIBatchData BatchData;

			internal void OnProgressChanged(object sender, ProgressChangedEventArgs e)
			{
				Form.HideWaitIndicator();
				Form.FinishProcessing();
			}

			internal void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
			{
				Form.HideWaitIndicator();
				// A null result comes from a cached download that was not cancelled, where
				// progress events have already driven processing.
				if (e.Result == null)
				{
					return;
				}
				WebAPIBackgroundTaskResult webAPIBackgroundTaskResult = e.Result as WebAPIBackgroundTaskResult;
				object result = webAPIBackgroundTaskResult.GetResult();
				WebAPIBatchData webAPIBatchData = webAPIBackgroundTaskResult.GetInputWebAPIData() as WebAPIBatchData;
				if (result is Exception)
				{
					Exception ex = result as Exception;
					Logger.Log(MessageStrings.Get(390055) + ex.ToString(), Logger.Verbosity.Release);
					// A failure in a cached batch after a task index has been set is only logged,
					// and the form stays open.
					if (webAPIBatchData.Cached && webAPIBatchData.GetCurrentTaskIndex() >= 0)
					{
						return;
					}
					if (webAPIBatchData.TotalTaskCount == 0)
					{
						Logger.Log(MessageStrings.Get(390142), Logger.Verbosity.Release);
					}
					if (webAPIBatchData == null || webAPIBatchData.ErrorsAllowed)
					{
						// The text is a document-download error when the batch already has tasks,
						// and a batch-download error when it has none.
						new DetailedMessage((webAPIBatchData.TotalTaskCount > 0) ? Resources.Error_Document_Download : Resources.Error_WebAPI_Batch_Download, Util.CreateMsgBoxTitle(Resources.Error), ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand).ShowDialog(Instance);
					}
					// The failure is recorded as DownloadError and the form closes with Ignore.
					webAPIBatchData.SigLogInfo.DetailedResult = WebAPIDetailedResult.DownloadError;
					((Form)Form).DialogResult = DialogResult.Ignore;
					((Form)Form).Close();
				}
				else
				{
					WebAPIBatchData webAPIBatchData2 = result as WebAPIBatchData;
					if (result is WebAPIBatchData)
					{
						webAPIBatchData2.ReleaseTask();
					}
					Form.FinishProcessing();
				}
			}

			/// <summary>
			/// Asks the batch to stop and returns false.
			/// </summary>
			internal bool RequestCancel()
			{
				BatchData.CancelProcessing();
				return false;
			}
		}

		/// <summary>
		/// DoWork handler for the batch download; progressCount is shared with
		/// TaskDownloadedClosure so that each reported value grows by one.
		/// </summary>
		private sealed class BatchDownloadWorkClosure
		{
			public int progressCount;

			internal void DownloadBatchWork(object sender, DoWorkEventArgs e)
			{
				TaskDownloadedClosure taskDownloadedClosure = new TaskDownloadedClosure();
				taskDownloadedClosure.Parent = this;
				taskDownloadedClosure.Sender = sender;
				WebAPIBatchData batchData = e.Argument as WebAPIBatchData;
				try
				{
					// In DontUseHsmPin mode the user is asked for the PIN when a certificate is
					// selected.
					if (batchData.PinCacheMode == ePinCacheMode.DontUseHsmPin)
					{
						Logger.Log(MessageStrings.Get(390207), Logger.Verbosity.Release);
						PathValidator.ProvideUserPinOnSelect();
					}

					if (batchData.Cached)
					{
						batchData.OnTaskDownloaded += taskDownloadedClosure.OnTaskDownloaded;
					}

					batchData.DownloadInput();
					// A result is set only for a cancelled or uncached batch; a cached batch that
					// goes on leaves it null and is handled by progress events.
					if (batchData.Cancelled)
					{
						e.Result = new WebAPIBackgroundTaskResult(batchData, null);
					}
					else if (!batchData.Cached)
					{
						e.Result = new WebAPIBackgroundTaskResult(batchData, null);
					}
				}
				catch (Exception ex)
				{
					Logger.Log(MessageStrings.Get(390326) + ex.ToString(), Logger.Verbosity.Release);
					// The exception and the batch are wrapped together so OnWorkCompleted can log
					// it and close the form.
					e.Result = new WebAPIBackgroundTaskResult(batchData, ex);
				}
			}
		}

		private sealed class TaskDownloadedClosure
		{
			public object Sender;
			public BatchDownloadWorkClosure Parent;

			/// <summary>
			/// Each downloaded task adds one to the shared counter and reports it; for example the
			/// third task reports progress 3.
			/// </summary>
			internal void OnTaskDownloaded(object source, WebAPITask task)
			{
				BackgroundWorker backgroundWorker = Sender as BackgroundWorker;
				int count = Parent.progressCount + 1;
				Parent.progressCount = count;
				backgroundWorker.ReportProgress(count);
			}
		}

		/// <summary>
		/// Both methods run the same steps: send the log, release the batch task if there is one,
		/// and finish processing.
		/// </summary>
		private sealed class SignDataTaskClosure
		{
			public WebAPISignData SignData;
			public SigningForm Form;

			internal void ReleaseSignedTask()
			{
				SignLogReporter.Send(SignData.SigLogInfo);
				WebAPIBatchData batchData = Form.WebApiData as WebAPIBatchData;
				if (batchData != null)
				{
					batchData.ReleaseTask();
				}
				Form.FinishProcessing();
			}

			internal void ReleaseSignedTaskOnError()
			{
				SignLogReporter.Send(SignData.SigLogInfo);
				WebAPIBatchData batchData = Form.WebApiData as WebAPIBatchData;
				if (batchData != null)
				{
					batchData.ReleaseTask();
				}
				Form.FinishProcessing();
			}
		}

		/// <summary>
		/// Same release steps as the sign-data closure, but it sends the visual request's log.
		/// </summary>
		private sealed class VisualDataReleaseClosure
		{
			public WebAPIVisualData VisualData;
			public SigningForm Form;

			internal void ReleaseVisualTask()
			{
				SignLogReporter.Send(VisualData.SigLogInfo);
				(Form.WebApiData as WebAPIBatchData)?.ReleaseTask();
				Form.FinishProcessing();
			}

			internal void ReleaseVisualTaskOnError()
			{
				SignLogReporter.Send(VisualData.SigLogInfo);
				WebAPIBatchData batchData = Form.WebApiData as WebAPIBatchData;
				if (batchData != null)
				{
					batchData.ReleaseTask();
				}
				Form.FinishProcessing();
			}
		}

		private sealed partial class VisualSigningClosure
		{
			/// <summary>
			/// State shared by the visual signing callbacks, including separate actions for
			/// continuing, failing and cancelling.
			/// </summary>
			public SigningForm Form;
			public ExternalVisualSignatureMode mode;
			public BackgroundWorker worker;
			public WebAPIVisualData visualData;
			public Action ContinueAction;
			public Action FailAction;
			public Action CancelAction;
		}
	}
}
