/*
 * Prepares the open document for external conversion and signing, cleans up when the signing form
 * closes, reacts to login changes, and lays out the accept panel and external-sign panel for each
 * mode. StartConversion collects a working copy path, source path, display name, open password and
 * signature-preservation choice. It then fills the shared ConvertOptions field from a
 * ConvertOptionsDialog and hands everything to ExportAndSign. ApplyAreaModeLayout and
 * HideAcceptPanel share footerFont and headerFont: the first switches the subtitle to a bold
 * 9-point font in Signature mode, and the second restores the saved font. ShowExternalSignPanel
 * sets labels and button visibility from the panel mode, the current area mode and any unexpired
 * WebAPI batch data.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Drawing.Text;
using System.Windows.Forms;
using QuameLor.LTDService;
using QuameLor.Core;
using QuameLor.Core.Logging;
using AreaMode = App.Signing.DocumentCreator.AreaMode;

namespace App.Signing
{
	public partial class SigningForm : QuameLor.Core.FormWithWait
	{

		/// <summary>
		/// Uses the open CurrentDocument directly when it exists and bTechnicalExternalSignPanel is
		/// false; otherwise it asks GetDocPathForExportAndUpdateFileTabWithPDFA for a path. Each
		/// early return (license, no document, failed verification, Cancel, preparation error,
		/// rejected attachment restriction) ends without calling ExportAndSign.
		/// </summary>
		private void StartConversion(object sender, bool bTechnicalExternalSignPanel = false)
		{
			Logger.Log($"ButtonSignExternal_Click(bTechnicalExternalSignPanel={bTechnicalExternalSignPanel})", Logger.Verbosity.Full);

			// The license is checked only when ConnectionRequired is false.
			if (!this.ConnectionRequired)
			{
				if (!AppSettings.LicCheck(true, this)) return;
			}

			string docPath = null;
			string docSourcePath = null;
			string docDisplayName = null;
			// Defaults to keeping signatures; only the warning dialog's answer or the helper's out
			// value can turn it off.
			bool bPreserveExistingSignatures = true;
			string docOpenPassword = null;
			// Set to true only on the CurrentDocument path, and carried into ConvertRequest
			// unchanged.
			bool bExportWasInvokedExplicitly = false;

			// Stays null unless attachments or an uncompressed ZFO file are found; when it is
			// null, RestrictionMissingAttachments is skipped.
			AttachmentConversionDialog.eInputType? inputType = null;

			if (!AppSettings.DocIsActive())
			{
				Logger.Log($"No document is selected, nothing to do..", Logger.Verbosity.Full);
				AppSettings.ShowNoDocumentWarning(this);
				return;
			}
			else
			{
				if (!AppSettings.CheckAndVerifyDocumentBeforeSigning(true, this)) return;

				if (CurrentDocument != null && false == bTechnicalExternalSignPanel)
				{
					Logger.Log($"Going to sign file via WebAPI..", Logger.Verbosity.Full);

					try
					{
						// An answer of Yes leaves bPreserveExistingSignatures false, No sets it
						// true, and Cancel aborts before any file is written.
						if (NoteWarnAboutDeletingSignaturesDuringConversion())
						{
							DialogResult dr = Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Warning_Conversion_RemoveSignaturesDuringConversion, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, false);
							if (dr == DialogResult.Cancel) return;
							Logger.Log($"DialogResult: {dr}", Logger.Verbosity.Full);

							bPreserveExistingSignatures = dr == DialogResult.No;
						}

						bExportWasInvokedExplicitly = true;

						docDisplayName = CurrentDocument.DisplayName;
						docSourcePath = CurrentDocument.Source;

						var attachments = CurrentDocument.GetAttachments();
						// A null attachment list and an empty one both leave inputType null.
						if (attachments != null)
						{
							if (attachments.Count() > 0)
							{
								inputType = AttachmentConversionDialog.eInputType.PDF;
							}
						}

						// The document is first copied, or saved when CanUsePathFile is false, to
						// a backup temp path. That file is then copied again to a separate save
						// temp path, and docPath ends up pointing at the second copy.
						docPath = Util.GetTempFile_Backup(true);
						
						if (CurrentDocument.CanUsePathFile())
							Util.CopyFile(CurrentDocument.Path, docPath, true);
						else
							CurrentDocument.Save(docPath);

						string sTmpSavePath = Util.GetTempFile_Save(true);
						Util.CopyFile(docPath, sTmpSavePath, true);
						docPath = sTmpSavePath;

						// When DocSecurity is null, docOpenPassword stays null and no PdfSecurity
						// is attached to the options later.
						if (QuameLor.Core.Common.DocSecurity != null)
						{
							docOpenPassword = Util.StringOrEmpty(QuameLor.Core.Common.DocSecurity.OpenPass);
						}
					}
					catch (Exception ex)
					{
						// Any exception while preparing the copies shows the full exception text
						// to the user and stops the conversion.
						ShowDetailedMessage(ErrorMessages2.Error_Conversion_PrepareDocument, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), ex.ToString());
						return;
					}
				}
				else
				{
					// A null path stops here; the helper also supplies the source path, password
					// and preservation flag through out parameters, and fileSize is not used.
					docPath = GetDocPathForExportAndUpdateFileTabWithPDFA(sender, null, true, out docSourcePath, out docOpenPassword, out bPreserveExistingSignatures, out long fileSize);
					if (docPath == null)
					{
						return;
					}

					// PDFs are opened only to look for attachments; a failure is logged and
					// conversion continues with inputType still null.
					if (Util.GetDocType_General(docPath) == DocTypeGeneral.PDF)
					{
						try
						{
							Logger.Log($"The document {docPath} is of PDF type, checking for attachments...", Logger.Verbosity.Full);
							using (PDFDocEx doc = new PDFDocEx(docPath, null, true))
							{
								var attachments = doc.GetAttachments();
								if (attachments != null)
								{
									if (attachments.Count() > 0)
									{
										inputType = AttachmentConversionDialog.eInputType.PDF;
									}
								}
							}
						}
						catch (Exception e2)
						{
							Logger.Log($"Failed while checking document {docPath} for attachments: {e2.Message}", Logger.Verbosity.Full);
						}
					}
					else if (Util.HasZFOExtension(docPath))
					{
						// A ZFO file is treated as an attachment source only when it is not in
						// compressed form.
						if (!Util.CheckZFOFileIsCompressedForm(docPath))
						{
							inputType = AttachmentConversionDialog.eInputType.Zfo;
						}
					}
				}
			}

			// ConvertOptions is a field that is replaced on every call, so nothing from an earlier
			// conversion carries over. It is passed by ref to RestrictionMissingAttachments, which
			// can change it or cancel the conversion.
			ConvertOptions = new QuameLor.LTDService.ConvertOptions();

			ConvertOptionsDialog optionsDialog = new ConvertOptionsDialog();
			// Any result other than OK skips the conversion and only logs the finish message.
			if (optionsDialog.ShowDialog(this) == DialogResult.OK)
			{
				ConvertOptions.PdfFormat = optionsDialog.Format;

				if (optionsDialog.OutputPDF17)
				{
					// The forced version string is read from StringTable entry 78025.
					ConvertOptions.ForcePDFVersion = StringTable.GetString2(78025);
				}

				// Written only when false, so a choice to preserve signatures leaves the
				// ConvertOptions default in place.
				if (!bPreserveExistingSignatures) ConvertOptions.PreserveExistingSignatures = bPreserveExistingSignatures;

				ConvertOptions.EnableOCR = false;

				if (inputType != null)
				{
					if (!RestrictionMissingAttachments(docPath, inputType.Value, ref ConvertOptions))
					{
						return;
					}
				}

				// An empty password still creates a PdfSecurity; only null skips it.
				if (docOpenPassword != null)
				{
					ConvertOptions.Security = new PdfSecurity()
					{
						OpenPasswordPlaintext = docOpenPassword
					};
				}

				ExportAndSign(new ConvertRequest(docPath, docSourcePath, docDisplayName, ConvertOptions, null, false, bExportWasInvokedExplicitly));
			}
			Logger.Log($"ButtonSignExternal_Click finish", Logger.Verbosity.Full);
		}

		/// <summary>
		/// Releases watchers and account services, detaches the activity-tab handler, and reports
		/// closure to a caller in IO compact mode. It then deletes the temp certificate file, ends
		/// a browser session, disposes component holders, forgets user data and deletes requested
		/// files.
		/// </summary>
		private void HandleFormClosed(object sender, FormClosedEventArgs e)
		{
			MyCRLAgeInfo.Clear();
			QuameLor.Core.Usb.SmartCardWatcher.Dispose();
			StopAccountServices();
			FileChangeNotifier.TaskQueueStateChanged -= UpdateActivityTab;

			// In IO compact mode, FormGetArea sets AreaDataForm.Result to CANCEL, or shows a
			// message when no AreaDataForm exists. Other area modes notify the web page only when
			// no unexpired WebAPI data is left.
			if (AppSettings.GetCompactMode() == AppSettings.CompactMode.IO)
			{
				if (CurrentAreaMode == AreaMode.FormGetArea)
				{
					if (AreaDataForm == null)
					{
						DMessageBox($"Form close event.");
					}
					else
					{
						AreaDataForm.Result = QuameLor.Core.CustomUrlScheme.CUSResult.CANCEL;
					}
				}
				else
				{
					if (GetWebAPIDataIfNotExpired(false) == null)
					{
						NotifyCUSWebPageAboutOutcome($"Form close event.");
					}
				}
			}

			if (!String.IsNullOrEmpty(currentFileName))
			{
				if (File.Exists(currentFileName))
				{
					// A failed delete is only logged, so the rest of the cleanup still runs.
					try
					{
						Logger.Log($"Deleting temp cert file", Logger.Verbosity.Debug);
						File.Delete(currentFileName);
					}
					catch (Exception ex)
					{
						Logger.Log("Ex" + ex.ToString());
					}
				}
			}

			if (QuameLor.Core.Common.WasInvokedByBrowser())
			{
				BrowserSession.SendRequestEnd();
			}

			exportState?.ComponentsDispose();
			MessageListForm.AppViewContext?.ComponentsDispose();

			QuameLor.Core.Common.UserData?.Forget(false);

			QuameLor.Core.Common.DeleteRequestedFiles();

			Logger.Log(QuameLor.Core.Common.APP_NAME_SHORT + ".Exe.Exit", Logger.Verbosity.Debug);
		}

		private void HandleLoginStateChanged(object sender, EventArgs e)
		{
			// LTDWSC_LoginAgent logins go straight to UI configuration; the two other listed login
			// types show certificate info unless SkipCertificateInfo is set; any other type does
			// nothing here.
			Logger.Log($"SigningTaskbar_Load", Logger.Verbosity.Full);

			if (QuameLor.Core.Common.UserData.Type == QuameLor.Core.CurrentUserData.LoginType.LTDWSC_LoginAgent)
			{
				ConfigureUIAfterLoginAndLicChecking(sender, e);
				return;
			}

			if (QuameLor.Core.Common.UserData.Type == QuameLor.Core.CurrentUserData.LoginType.Login602ID ||
			QuameLor.Core.Common.UserData.Type == QuameLor.Core.CurrentUserData.LoginType.LoginOAuth)
			{
				if (!AppSettings.SkipCertificateInfo)
				{
					ShowCertificateInfo(AppSettings.CertificateInformation?.GetStorePfx());
				}
			}
		}

		/// <summary>
		/// Each control's Left is the previous control's Left plus its Width plus a gap. For
		/// example, in Redaction with a subtitle width of 200 and a headerSettings width of 80,
		/// headerSettings.Left is 210 and redactTool.Left is 295.
		/// </summary>
		private void ApplyAreaModeLayout(AreaMode mode) // sets gui to selected mode
		{
			ShowClipBoardInfoPanel();

			startPanel.Visible = true;

			redactTool.Text = ErrorMessages2.AcceptPanel_Button_Confirm;
			redactTool.Enabled = true;
			headerSettings.Text = ErrorMessages2.AcceptPanel_Button_Edit;
			redactTool.Visible = true;

			// Local aliases for the three redaction controls; they are visible only in
			// FormAnonymize and Redaction modes.
			Label lblRedactDescription = welcomeLabel;
			FlatButton lblRedactChooseOpion = pageNumberSettings;
			FlatButton cboAnonymization = anonymizeTool;

			bool bRedactionOptionsVisible;
			bRedactionOptionsVisible = mode == AreaMode.FormAnonymize || mode == AreaMode.Redaction;
			lblRedactDescription.Visible = lblRedactChooseOpion.Visible = cboAnonymization.Visible = bRedactionOptionsVisible;

			switch (mode)
			{
				case AreaMode.Export:
					subtitleLabel.Text = ErrorMessages2.AcceptPanel_Export;
					headerSettings.Visible = false;
					redactTool.Left = subtitleLabel.Width + 5;
					break;
				case AreaMode.FormGetArea:
					subtitleLabel.Text = ErrorMessages2.AcceptPanel_BatchVisualSign;
					headerSettings.Visible = false;
					redactTool.Left = subtitleLabel.Width + 5;
					saveButton.Visible = false;
					break;
				case AreaMode.Redaction:
				case AreaMode.FormAnonymize:
					subtitleLabel.Text = ErrorMessages2.AcceptPanel_Redact;
					headerSettings.Visible = true;
					headerSettings.Left = subtitleLabel.Width + 10;
					redactTool.Left = headerSettings.Left + headerSettings.Width + 5;
					lblRedactDescription.Left = redactTool.Left + redactTool.Width + 30;
					lblRedactChooseOpion.Left = lblRedactDescription.Left + lblRedactDescription.Width + 10;
					cboAnonymization.Left = lblRedactChooseOpion.Left + lblRedactChooseOpion.Width + 5;
					break;
				case AreaMode.TextExtraction:
					subtitleLabel.Text = ErrorMessages2.AcceptPanel_Extract;
					headerSettings.Visible = false;
					redactTool.Left = subtitleLabel.Width + 5;
					redactTool.Text = ErrorMessages2.AcceptPanel_Button_ExtractToClipboard;
					break;
				case AreaMode.SignatureField:
					subtitleLabel.Text = ErrorMessages2.AcceptPanel_SignatureField;
					headerSettings.Visible = false;
					redactTool.Left = subtitleLabel.Width + 10;
					break;
				case AreaMode.Signature:
					// Both fonts are set only once; headerFont keeps the subtitle's original font
					// so that HideAcceptPanel can put it back.
					if (ConnectionRequired)
					{
						if (footerFont == null)
						{
							footerFont = new Font(subtitleLabel.Font.FontFamily, 9.0f, FontStyle.Bold);
						}

						if (headerFont == null)
						{
							headerFont = subtitleLabel.Font;
						}

						subtitleLabel.Font = footerFont;
					}
					subtitleLabel.Text = ErrorMessages2.Message_Sign_CreateArea;
					redactTool.Visible = false;
					headerSettings.Visible = false;
					break;

				default:
					headerSettings.Visible = false;
					redactTool.Left = subtitleLabel.Width + 10;
					break;
			}

			SetDocViewerToolStripPan();

		}
		/// <summary>
		/// When bSetPanOn is true the pan tool is selected. The subtitle font is restored only if
		/// it is currently footerFont and headerFont was saved.
		/// </summary>
		private void HideAcceptPanel(bool bSetPanOn = true)
		{
			ShowClipBoardInfoPanel();
			startPanel.Visible = false;
			SetDocViewerToolStripPan();

			if (bSetPanOn)
				SelectPan();

			if (subtitleLabel.Font == footerFont)
			{
				if (headerFont != null)
				{
					subtitleLabel.Font = headerFont;
				}
			}
		}

		private void ShowExternalSignPanel(ExternalSigPanelMode mode, string sMessage = null)
		{
			// The sidebar is shown in every mode; the three branches below differ only in labels,
			// button texts and which controls are visible.
			Logger.Log(string.Format("ecpmode {0}, sMessage {1}", mode, Util.StringValueOrNullStr(sMessage)), Logger.Verbosity.Full);

			ShowClipBoardInfoPanel();
			ResetPanelAcceptButtons(false);

			sidebarPanel.Visible = true;

			SetDocViewerToolStripPan();

			if (mode == ExternalSigPanelMode.VISSIGN_PRE_AREA)
			{
				thumbnailLabel.Visible = thumbnailSizeComboBox.Visible = false;
				thumbnailSizeLabel.Text = sMessage ?? ErrorMessages2.PanelExternalSign_Label_Visual_PreArea;

				footerSettings.Visible = stampSettings.Visible = false;

				// The refresh button appears only when the unexpired data is part of a batch and
				// the batch data fetched with true reports at least one task.
				QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData wad = GetWebAPIDataIfNotExpired(false);
				if (wad != null)
				{
					if (wad.IsPartOfBatch)
					{
						wad = GetWebAPIDataIfNotExpired(true);
						refreshThumbnailsButton.Visible = wad != null && (wad as QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData).TotalTaskCount > 0;
					}
					else { refreshThumbnailsButton.Visible = false; }
				}
				else { refreshThumbnailsButton.Visible = false; }
			}
			else if (mode == ExternalSigPanelMode.VISSIGN_POST_SIGN)
			{
				// When batch data exists after signing, layout is handed to
				// ExternalSigning_ConfigureUIForBatchMode_PostSign instead of the single-document
				// labels.
				if ((GetWebAPIDataIfNotExpired(true) as QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData) != null)
				{
					ExternalSigning_ConfigureUIForBatchMode_PostSign(false);
				}
				else
				{
					thumbnailLabel.Visible = thumbnailSizeComboBox.Visible = false;
					thumbnailSizeLabel.Text = sMessage ?? ErrorMessages2.Message_Document_Signed_UploadOnClose;
					footerSettings.Visible = stampSettings.Visible = false;
					refreshThumbnailsButton.Visible = false;
				}
			}
			else
			{
				footerSettings.Visible = true;
				footerSettings.Enabled = true;

				// In FormGetArea the profile selector is hidden; the empty-field variant also
				// hides the sign, refresh and stamp buttons.
				if (this.CurrentAreaMode == AreaMode.FormGetArea)
				{
					thumbnailLabel.Visible = thumbnailSizeComboBox.Visible = false;

					if (mode == ExternalSigPanelMode.SIGN_EMPTY_FIELD_PELDERIA)
					{
						thumbnailSizeLabel.Text = ErrorMessages2.PanelExternalSign_Label_EmptyFields_PELDERIA;
						footerSettings.Visible = false;
						refreshThumbnailsButton.Visible = false;
						stampSettings.Visible = false;
					}
				}
				else
				{
					// The profile selector is shown only when the URL yields no secure HTML UUID
					// and at least one active signing profile exists. Its controls stay disabled
					// until GetSigningProfilesAsync calls back into ApplyProfiles.
					if (String.IsNullOrWhiteSpace(GetSecureHTMLUUIDFromURL()))
					{
						if (QuameLor.Core.SigningProfiles.SigningProfilesManager.SigningProfilesActive &&
						QuameLor.Core.SigningProfiles.SigningProfilesManager.GetProfilesCount() > 0)
						{
							thumbnailSizeComboBox.Enabled = footerSettings.Enabled = stampSettings.Enabled = false;
							QuameLor.Core.SigningProfiles.SigningProfilesManager.GetSigningProfilesAsync(this, false, false, false, null, ApplyProfiles);
							QuameLor.Core.SigningProfiles.SigningProfilesManager.ChangedFileReloaded += SigningProfileChanged_ExternalSigningPanel;

							thumbnailLabel.Visible = thumbnailSizeComboBox.Visible = true;
						}
						else
						{
							thumbnailLabel.Visible = thumbnailSizeComboBox.Visible = false;
						}
					}
					else
					{
						thumbnailLabel.Visible = thumbnailSizeComboBox.Visible = false;
					}
				}

				if (mode == ExternalSigPanelMode.SIGN || mode == ExternalSigPanelMode.SIGN_EMPTY_FIELD_WEBAPI)
				{
					thumbnailSizeLabel.Text = sMessage ?? ErrorMessages2.PanelExternalSign_Label;
					stampSettings.Visible = false;
					bool bChangeUIForBatch = false; 

					if (mode == ExternalSigPanelMode.SIGN)
					{
						QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData data = GetWebAPIDataIfNotExpired(true);
						if (data is QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData)
						{
							var batch = data as QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIBatchData;

							if (batch.ConfirmationMode == QuameLor.Core.CustomUrlScheme.WebAPI.eBatchConfirmationMode.FirstOnly_AskUser)
							{

								// Counts the tasks after the first one. A TotalTaskCount of 2
								// gives the OneMore text, 4 gives FewMore with 3, 6 gives ManyMore
								// with 5, and 1 leaves the default sign label.
								int iMore = batch.TotalTaskCount - 1;

								if (iMore > 0)
								{
									if (iMore == 1)
										footerSettings.Text = ErrorMessages2.AcceptPanel_Button_Sign_Batch_OneMore;
									else if (iMore <= 4)
										footerSettings.Text = String.Format(ErrorMessages2.AcceptPanel_Button_Sign_Batch_FewMore, iMore);
									else
										footerSettings.Text = String.Format(ErrorMessages2.AcceptPanel_Button_Sign_Batch_ManyMore, iMore);

                                    bChangeUIForBatch = true;
								}
							}
						}
					}
					
					// Used when there is no multi-task FirstOnly_AskUser batch, and always for
					// SIGN_EMPTY_FIELD_WEBAPI.
					if (!bChangeUIForBatch)
						footerSettings.Text = mode == ExternalSigPanelMode.SIGN_EMPTY_FIELD_WEBAPI ? ErrorMessages2.AcceptPanel_Button_GoToEmptyField : ErrorMessages2.AcceptPanel_Button_Sign;
				}
				else if (mode == ExternalSigPanelMode.VISSIGN_POST_AREA)
				{
					footerSettings.Text = ErrorMessages2.AcceptPanel_Button_Confirm;

					// FormGetArea only confirms the area, while other modes also show
					// stampSettings and use the start-over wording.
					if (CurrentAreaMode == AreaMode.FormGetArea)
					{
						thumbnailSizeLabel.Text = sMessage ?? ErrorMessages2.PanelExternalSign_Label_Visual_PostArea;
						stampSettings.Visible = false;
					}
					else
					{
						thumbnailSizeLabel.Text = sMessage ?? ErrorMessages2.PanelExternalSign_Label_Visual_PostArea_StartOver;
						stampSettings.Visible = true;
					}
				}
			}

			// The closing log text comes from StringTable entry 116890.
			Logger.Log(StringTable.GetString2(116890), Logger.Verbosity.Full);
		}
	}
}
