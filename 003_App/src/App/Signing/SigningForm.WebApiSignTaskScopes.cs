/*
 * Handles the outcome of a background load of a web API sign request by reporting failures,
 * routing advanced signature types, loading PDFs for signing, or passing other documents to
 * SignDocument. ResultHandlerScope.OnSigningCompleted reads the worker's wrapped result and the
 * input sign data, then takes exactly one branch chosen by the result's runtime type. Small scope
 * classes carry that sign data into later callbacks, such as the detailed-result callback and the
 * cancel handler. Batches move forward when a finish callback releases the current task on the
 * form's WebApiData and calls ProcessNextTask.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.CustomUrlScheme.WebAPI.Exceptions;
using static QuameLor.Core.CustomUrlScheme.WebAPI.WebAPISignData;

namespace App.Signing
{
	public partial class SigningForm : QuameLor.Core.FormWithWait
	{
		private sealed partial class ResultHandlerScope
		{
			/// <summary>
			/// The worker's result wraps both the produced object and the input request data. The
			/// produced object's type picks the path: an Exception, an advanced signature type, a
			/// PDFDocEx, a DocumentSigningParams, or anything else, including null.
			/// </summary>
			internal void OnSigningCompleted(object sender, RunWorkerCompletedEventArgs e)
			{
				SigningForm.SignDataScope scope = new SigningForm.SignDataScope();
				scope.resultScope = this;
				// Ends the form's wait state before any dialog is shown or any further processing
				// starts.
				form.EndWait();
				WebAPIBackgroundTaskResult webAPIBackgroundTaskResult = e.Result as WebAPIBackgroundTaskResult;
				object result = webAPIBackgroundTaskResult.GetResult();
				scope.signData = (WebAPISignData)webAPIBackgroundTaskResult.GetInputWebAPIData();
				if (result is Exception) {
					Exception ex = result as Exception;
					// WebAPIProcessingException is recorded as FailedToLoadDocument and every
					// other exception as Unknown. Nothing is recorded when there is no sign data
					// or no log info.
					if (scope.signData?.SigLogInfo != null) {
						if (ex is WebAPIProcessingException)
						{
							scope.signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.FailedToLoadDocument;
						}
						else
						{
							scope.signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.Unknown;
						}
					}
					// Inside a batch, the user is asked whether to continue. Only when errors are
					// allowed and the answer is not No does the task finish and the batch move on.
					// Otherwise the whole form closes with Ignore.
					if (scope.signData != null && scope.signData.IsPartOfBatch)
					{
						DetailedMessageDlg detailedMessageDlg = new DetailedMessageDlg(ex.Message + Environment.NewLine + Environment.NewLine + QuameLor.Core.Properties.Resources.Prompt_WebAPI_ContinueWithBatch, Util.CreateMsgBoxTitle(ErrorMessages2.Error), Util.StringOrNullStr(scope.signData.Input) + Environment.NewLine + Environment.NewLine + ex.InnerException, DetailedMessageDlg.DMButtons.YesNo, MessageBoxIcon.Hand);
						if (scope.signData.ErrorsAllowed && detailedMessageDlg.ShowDialog(form, openDetails: false) != DialogResult.No)
						{
							// The callback is created once and cached in finishCallback, so later
							// failures reuse the same delegate. When finishing completes,
							// ReleaseBatchTask moves on to the next task.
							scope.signData.FinishAsync(form, null, finishCallback ?? (finishCallback = ReleaseBatchTask));
							return;
						}
						form.DialogResult = DialogResult.Ignore;
						form.Close();
					}
					else {
						// For a single request, the dialog is shown only when errors are allowed
						// or there is no sign data. The data is released and the form is closed
						// either way.
						if (scope.signData == null || scope.signData.ErrorsAllowed)
						{
							new DetailedMessageDlg(ex.Message, Util.CreateMsgBoxTitle(ErrorMessages2.Error), (scope.signData == null ? "" : Util.StringOrNullStr(scope.signData.Input)) + Environment.NewLine + Environment.NewLine + ex.InnerException, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand).ShowDialog(form, openDetails: false);
						}
						scope.signData?.ReleaseData();
						form.DialogResult = DialogResult.Ignore;
						form.Close();
					}
					return;
				}
				// Replaces the process-wide default TSA with the request's URL and credentials, so
				// later timestamps use it as well.
				if (scope.signData != null && scope.signData.IsOverridingTimeStamp)
				{
					Common.DefaultTSA = new TSAParams(scope.signData.TSParams.Url, scope.signData.TSParams.User, scope.signData.TSParams.Password);
				}
				WebAPIData activeData = null;
				// For advanced signatures the loaded result is not inspected. The window title is
				// updated for batches, and the request goes to the handler for its type.
				if (scope.signData != null && scope.signData.AdvancedType != AdvancedSignatureType.None)
				{
					activeData = form.GetActiveWebApiData(returnTopOnly: true);
					if (activeData is WebAPIBatchData)
					{
						form.Text = QuameLor.Core.Common.APP_NAME_SHORT;
						if (!string.IsNullOrEmpty(scope.signData.Input))
						{
							form.Text = form.Text + " - " + scope.signData.Input;
						}
						WebAPIBatchData webAPIBatchData = activeData as WebAPIBatchData;
						// A negative index means no current task, so the counter is left out. For
						// example, index 2 of 5 tasks gives "(3/5)".
						if (webAPIBatchData.GetCurrentTaskIndex() >= 0)
						{
							form.Text = form.Text + " (" + (webAPIBatchData.GetCurrentTaskIndex() + 1) + "/" + webAPIBatchData.TotalTaskCount + ")";
						}
					}
					// Any advanced type other than the ones listed gets no processing here, and
					// the method still returns.
					if (scope.signData.AdvancedType == AdvancedSignatureType.CAdES)
					{
						form.ProcessCosign(scope.signData);
					}
					else if (scope.signData.AdvancedType == AdvancedSignatureType.XAdES)
					{
						form.ProcessAuthentication(scope.signData);
					}
					else if (scope.signData.AdvancedType == AdvancedSignatureType.ASiC_E || scope.signData.AdvancedType == AdvancedSignatureType.ASiC_S)
					{
						form.ProcessApprobation(scope.signData);
					}
					return;
				}
				if (result is PDFDocEx)
				{
					var docEx = result as PDFDocEx;
					Logger.Log($"PDF file loaded ID=[{scope.signData.ID}] file='{docEx.FileProps.Path}' [{docEx.FileProps.LoadLength} bytes] hash={docEx.FileProps.HashHex}{Environment.NewLine}");
					// XFA documents are not signed. A warning is shown if allowed, the result is
					// set to Unknown, and the task is finished.
					if (docEx.IsXFA())
					{
						Logger.Log("PDF file uses XFA.");
						if (scope.signData == null || scope.signData.WarningsAllowed)
						{
							Util.ShowMessage(form, ErrorMessages2.Warning_XFA, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
						scope.signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.Unknown;
						form.FinishSignTask(scope.signData);
					}
					else if (form.LoadPdfDocument(docEx, scope.signData?.Input, reloadAllowed: false, ActiveRibbon.RIBBON_HIDE_ALL, conformanceRequired: true) && form.pageCountCache > 0)
					{
						// Reached only when the PDF loaded and has at least one page.
						activeData = form.GetActiveWebApiData(returnTopOnly: true);
						if (activeData != null)
						{
							// A NoGUI-compliant request signs at once and never shows the sign
							// panel.
							if (activeData.NoGUICompliant)
							{
								Logger.Log("Ignoring missing conformance for batch NOGUI" + Environment.NewLine);
								form.SignWithoutConfirmation(null);
								return;
							}
						}
						// Batches in None mode sign directly. The FirstOnly modes sign directly
						// once SigningConfirmed is set. For example, in FirstOnly_AskUser the
						// first document still shows the panel, and later ones skip it after
						// confirmation.
						if (activeData is WebAPIBatchData)
						{
							WebAPIBatchData webAPIBatchData2 = activeData as WebAPIBatchData;
							if (webAPIBatchData2.ConfirmationMode == eBatchConfirmationMode.None)
							{
								Logger.Log("Ignoring missing conformance for batch format only check." + Environment.NewLine);
								form.SignWithoutConfirmation(null);
							}
							else if ((webAPIBatchData2.ConfirmationMode == eBatchConfirmationMode.FirstOnly_AskUser || webAPIBatchData2.ConfirmationMode == eBatchConfirmationMode.FirstOnly_UseFirst) && webAPIBatchData2.SigningConfirmed)
							{
								Logger.Log("Ignoring missing conformance for confirmed batch or PDFs." + Environment.NewLine);
								form.SignWithoutConfirmation(null);
							}
							else
							{
								form.ShowExternalSignPanel(ExternalSigPanelMode.SIGN, null);
							}
						}
						else
						{
							form.ShowExternalSignPanel(ExternalSigPanelMode.SIGN, null);
						}
					}
					else
					{
						// Covers both a failed load and a document with zero pages.
						Logger.Log("PDF processing for external sign request failed." + Environment.NewLine);
						if (scope.signData == null || scope.signData.ErrorsAllowed)
						{
							Util.ShowMessage(SigningForm.Instance, QuameLor.Core.Properties.Resources.Error_CUS_External_LoadingPDF, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
						scope.signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.Unknown;
						form.FinishSignTask(scope.signData);
					}
				}
				else if (result is DocumentSigningParams)
				{
					// The scope keeps the signing params and the sign data together, so
					// OnDetailedResultReceived can record the result once SignDocument reports
					// back.
					DetailedResultScope detailedScope = new DetailedResultScope();
					detailedScope.signDataScope = scope;
					detailedScope.signingParams = result as DocumentSigningParams;
					Logger.Log($"Document metadata loaded ID=[{detailedScope.signDataScope.signData.ID}] file='{detailedScope.signingParams.InputFile}' [{detailedScope.signingParams.FileProps.LoadLength} bytes] hash={detailedScope.signingParams.FileProps.HashHex}{Environment.NewLine}");
					form.SignDocument(detailedScope.signingParams, detailedScope.OnDetailedResultReceived);
				}
				else
				{
					// A null result and an object of an unexpected type are logged differently.
					// Both are recorded as UnknownInputFormat, and the message shows the raw input
					// format.
					if (result == null)
					{
						Logger.Log("Sign request not processed for request ID=[" + scope.signData.ID + "]" + Environment.NewLine);
					}
					else
					{
						Logger.Log("Sign request not processed for request ID=[" + scope.signData.ID + "] unexpected data" + Environment.NewLine);
					}
					scope.signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.UnknownInputFormat;
					if (scope.signData == null || scope.signData.ErrorsAllowed)
					{
						DialogResult dialogResult = Util.ShowMessage(SigningForm.Instance, string.Format(QuameLor.Core.Properties.Resources.Error_CUS_External_Sign_UnknownFormat, scope.signData.InputFormatRaw), QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					form.FinishSignTask(scope.signData);
				}
			}

			/// <summary>
			/// Used as the finish callback after a batch error the user chose to continue past.
			/// When WebApiData is not a batch, only ProcessNextTask runs.
			/// </summary>
			internal void ReleaseBatchTask()
			{
				WebAPIBatchData webAPIBatchData = form.WebApiData as WebAPIBatchData;
				if (webAPIBatchData != null)
				{
					webAPIBatchData.ReleaseTask();
				}
				form.ProcessNextTask();
			}

			/// <summary>
			/// Same steps as ReleaseBatchTask, and used as the cancel path's finish callback.
			/// </summary>
			internal void ReleaseCurrentBatchTask()
			{
				(form.WebApiData as WebAPIBatchData)?.ReleaseTask();
				form.ProcessNextTask();
			}
		}

		/// <summary>
		/// Pairs the background worker with the result scope, so a cancel request can both stop the
		/// load and finish the pending request.
		/// </summary>
		private sealed class CancelScope
		{
			public BackgroundWorker worker;

			public SigningForm.ResultHandlerScope resultScope;

			/// <summary>
			/// CancelAsync only requests cancellation and does not wait for the worker. When sign
			/// data exists, the request is marked Unknown and finished with
			/// ReleaseCurrentBatchTask, which is cached in onFailure. The method returns true in
			/// every case.
			/// </summary>
			internal bool CancelSigning()
			{
				worker.CancelAsync();
				if (resultScope.signData != null)
				{
					resultScope.signData.SigLogInfo.DetailedResult = WebAPIDetailedResult.Unknown;
					resultScope.signData.FinishAsync(SigningForm.Instance, null, resultScope.onFailure ?? (resultScope.onFailure = resultScope.ReleaseCurrentBatchTask));
				}
				return true;
			}
		}

		/// <summary>
		/// Holds the request data together with its result scope so that DetailedResultScope can
		/// reach the form.
		/// </summary>
		private sealed class SignDataScope
		{
			public WebAPISignData signData;

			public SigningForm.ResultHandlerScope resultScope;
		}

		private sealed class DetailedResultScope
		{
			public DocumentSigningParams signingParams;

			public SigningForm.SignDataScope signDataScope;

			/// <summary>
			/// Records the detailed result and deletes the input file if the params ask for it,
			/// then normally finishes the task.
			/// </summary>
			internal void OnDetailedResultReceived(WebAPIDetailedResult detailedResult)
			{
				signDataScope.signData.SigLogInfo.DetailedResult = detailedResult;
				if (signingParams.DeleteInputWhenFinished)
				{
					signingParams.DeleteInputFile();
				}
				// A cancellation in a FirstOnly batch that has not been confirmed yet closes the
				// form with Ignore instead of finishing the task. For example, declining the first
				// document of a FirstOnly_AskUser batch ends the dialog.
				if (detailedResult == WebAPIDetailedResult.SigningCanceled && signDataScope.signData.IsPartOfBatch)
				{
					WebAPIBatchData webAPIBatchData = signDataScope.resultScope.form.GetActiveWebApiData(returnTopOnly: true) as WebAPIBatchData;
					if (webAPIBatchData != null)
					{
						if (webAPIBatchData.ConfirmationMode == eBatchConfirmationMode.FirstOnly_AskUser || webAPIBatchData.ConfirmationMode == eBatchConfirmationMode.FirstOnly_UseFirst)
						{
							if (!webAPIBatchData.SigningConfirmed)
							{
								Logger.Log("Document has been skipped for signing in batch." + Environment.NewLine);
								signDataScope.resultScope.form.DialogResult = DialogResult.Ignore;
								signDataScope.resultScope.form.Close();
								return;
							}
						}
					}
				}
				signDataScope.resultScope.form.FinishSignTask(signDataScope.signData);
			}
		}
	}
}
