/*
 * Reacts to the end of an area selection in the PDF view and to the ribbon's signature and open
 * commands, and opens PDF files. HandleAreaSelected and CancelAreaSelection branch on the area
 * mode. They share currentPage, isBusy and CurrentAreaMode with the rest of the form. Opening can
 * run directly through TryOpenDocument, or on the lazily created signWorker. OpenSelectedFile
 * first confirms unsaved changes, then picks a file and rejects empty files before
 * LoadDocumentAsync starts the worker.
 */
using QuameLor.Core;
using Microsoft.SharePoint.Client;
using Microsoft.Win32;
using pdftron;
using pdftron.PDF;
using Dalvavia.SignPDF.NET;
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Compilation;
using System.Windows.Forms;
namespace DocumentSigning
{
	public partial class SigningForm : FormWithWait
	{
		/// <summary>
		/// Sets isBusy and stores pageNumber as currentPage before any branch, so later branches
		/// and calls act on the selected page. Modes are tested in a fixed order and each handled
		/// mode returns at once. NotSpecified returns after logging, with isBusy still set.
		/// </summary>
		private void HandleAreaSelected(SigningView.AreaMode areaMode, Rect area, Annot annot, int pageNumber)
		{
			this.isBusy = true;
			this.currentPage = pageNumber;
			Logger.Log("[BOUNDING_BOX]Completed with area, selected page: " + this.currentPage, Logger.Verbosity.Basic);
			if (areaMode == SigningView.AreaMode.NotSpecified)
			{
				return;
			}
			if (areaMode == SigningView.AreaMode.Signature)
			{
				Logger.Log("VisArea completed. Starting singning", Logger.Verbosity.Basic);
				// The mode is cleared before signing begins, and OnSignClick is called directly
				// with null sender and event args.
				this.CurrentAreaMode = SigningView.AreaMode.NotSpecified;
				base.Cursor = Cursors.WaitCursor;
				OnSignClick(null, null);
				return;
			}
			if (areaMode == SigningView.AreaMode.SignatureExternal)
			{
				this.ShowExternalSignPanel(ExternalSigPanelMode.VISSIGN_POST_AREA, null);
				return;
			}
			if (areaMode == SigningView.AreaMode.SignatureField)
			{
				this.ShowAcceptPanel(areaMode);
				SigningForm.SharedAreaOptions.ClearSelection();
				return;
			}
			if (areaMode == SigningView.AreaMode.TextInsertion)
			{
				// A null page shows an error and then runs the same cleanup as the normal path:
				// reset the area mode and uncheck devConsoleButton.
				Page page = SigningForm.CurrentDocument.GetPage(this.currentPage);
				if (page == null)
				{
					QuameLor.Core.Logger.Log("[FitBufferToArea]PageBuffer is null with selectedPage = ", QuameLor.Core.Logger.Verbosity.Basic);
					DialogResult dialogResult = QuameLor.Core.Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_CurrentPage, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					this.ResetAreaMode2();
					this.devConsoleButton.Checked = false;
					return;
				}
				Rect textArea = this.GetPageBox(page, false, true, true);
				// The text dialog is created once and reused, so the text and attributes from one
				// insertion are still there at the next.
				if (this.auditLog == null)
				{
					this.auditLog = new LogSession();
				}
				// Cancelling restores the ribbon. On OK, changes are applied only when a text area
				// exists and InsertText returns true.
				if (this.auditLog.ShowDialog(this, textArea) != DialogResult.OK)
				{
					this.RestoreRibbonState(true, null);
				}
				else if (textArea != null && this.InsertText(this.currentPage, textArea, this.auditLog.RequestedText, this.auditLog.TextAttributes))
				{
					bool flag = this.ApplyDocumentChanges(true, true, null);
				}
				// The toolbar update and the mode reset run whether the dialog was accepted or
				// cancelled.
				this.UpdateToolbar();
				this.ResetAreaMode2();
				this.devConsoleButton.Checked = false;
				return;
			}
			else
			{
				if (areaMode == SigningView.AreaMode.Redaction || areaMode == SigningView.AreaMode.FormAnonymize)
				{
					// Redaction and anonymize selections re-enable three signature slot controls
					// and leave the current area mode active.
					this.secondSignatureSlot.Enabled = (this.firstSignatureSlot.Enabled = (this.sixthSignatureSlot.Enabled = true));
					return;
				}
				if (areaMode == SigningView.AreaMode.ImageAnnotation)
				{
					this.InsertImageAnnotation(this.currentPage);
					return;
				}
				// FormGetArea with an AreaDataForm goes back to the external sign panel. Without
				// one, the form's DialogResult becomes Ignore and the accept panel may open. Every
				// other remaining mode also falls through to the accept panel, shown only when
				// contentPanel is hidden.
				if (areaMode == SigningView.AreaMode.FormGetArea && this.AreaDataForm != null)
				{
					this.ShowExternalSignPanel(ExternalSigPanelMode.VISSIGN_POST_AREA, null);
				}
				else
				{
					if (areaMode == SigningView.AreaMode.FormGetArea && this.AreaDataForm == null)
					{
						base.DialogResult = DialogResult.Ignore;
					}
					if (!this.contentPanel.Visible)
					{
						this.ShowAcceptPanel(areaMode);
					}
				}
				return;
			}
		}

		/// <summary>
		/// Clears the mode first, then ends the selection in the view.
		/// </summary>
		private void ResetAreaMode2()
		{
			this.CurrentAreaMode = SigningView.AreaMode.NotSpecified;
			this.EndAreaSelection(true);
		}

		/// <summary>
		/// Clears isBusy, then picks the cancel action by mode. Signature only clears the mode.
		/// FormGetArea and SignatureExternal show the pre-area panel and restart selection in the
		/// same mode, and FormAnonymize restarts as well, so none of these three leave their mode.
		/// Redaction does nothing more. Every other mode hides the accept panel, restores the
		/// ribbon and clears the mode.
		/// </summary>
		private void CancelAreaSelection(SigningView.AreaMode areaMode)
		{
			this.isBusy = false;
			if (areaMode == SigningView.AreaMode.Signature)
			{
				Logger.Log("VisArea cancelled", Logger.Verbosity.Basic);
				this.CurrentAreaMode = SigningView.AreaMode.NotSpecified;
				return;
			}
			if (areaMode == SigningView.AreaMode.FormGetArea || areaMode == SigningView.AreaMode.SignatureExternal)
			{
				this.ShowExternalSignPanel(ExternalSigPanelMode.VISSIGN_PRE_AREA, null);
				SigningForm.SharedAreaOptions.StartAreaSelection(areaMode);
				return;
			}
			if (areaMode == SigningView.AreaMode.FormAnonymize)
			{
				SigningForm.SharedAreaOptions.StartAreaSelection(SigningView.AreaMode.FormAnonymize);
				return;
			}
			if (areaMode != SigningView.AreaMode.Redaction)
			{
				this.HideAcceptPanel(true);
				this.RestoreRibbonState(true, null);
				this.CurrentAreaMode = SigningView.AreaMode.NotSpecified;
			}
		}

		/// <summary>
		/// Stores the progress and retry counts, then refreshes the page status. userState is
		/// ignored.
		/// </summary>
		private void OnScrollChanged(int progress, int retries, object userState)
		{
			this.progressValue = progress;
			this.retryCount = retries;
			this.UpdatePageStatus();
		}

		private void UpdateZoomLabels(double zoom)
		{
			// Converts the zoom factor to a percentage rounded to one decimal. For example, 0.7563
			// becomes 75.63 and then 75.6, and that value fills both labels.
			double num = Math.Round(zoom * 100.0, 1);
			this.fileOpsPanel.Text = string.Format(UiMessages.CurrentZoom_Tab, num);
			this.pageStatusLabel.Text = string.Format(MessageStrings.GetString(90307), num);
		}

		private void RefreshZoomLabels()
		{
			// If GetZoom throws, the error is logged and both labels keep their previous text.
			try
			{
				this.UpdateZoomLabels(SigningForm.SharedAreaOptions.GetZoom());
			}
			catch (Exception ex)
			{
				Logger.Log(MessageStrings.GetString(90318) + ex.Message, Logger.Verbosity.Basic);
			}
		}

		/// <summary>
		/// A series of gates, each of which can stop the flow: internet availability, a Yes/No
		/// warning when signatures already exist (No aborts), and the PDF/A conformance warning
		/// (false aborts). Only an OK from ConfirmSignatureDialog sets SecurityApplied, flags a
		/// possible PDF/A breach and applies the changes.
		/// </summary>
		private void OnSignatureClick(object sender, EventArgs e)
		{
			if (!PathValidator.CheckInternetAvailable(true, this))
			{
				return;
			}
			if (this.HasSignatures())
			{
				if (QuameLor.Core.Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Warning_SignatureRemove, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
				{
					return;
				}
			}
			if (SigningForm.CurrentDocument != null && !SigningForm.CurrentDocument.DisplayPDFAConformanceViolationWarningIfNecessary(this))
			{
				return;
			}
			ConfirmSignatureDialog confirmDialog = new ConfirmSignatureDialog();
			if (confirmDialog.ShowDialog(this) == DialogResult.OK)
			{
				SigningForm.SecurityApplied = true;
				SigningForm.CurrentDocument.ReportPDFAConformancePossiblyBreached();
				bool flag = this.ApplyDocumentChanges(false, true, null);
			}
		}

		/// <summary>
		/// The log shows the path and masks any non-empty password as asterisks. When checkXfa is
		/// true, an XFA form produces a warning and returns false without loading. Otherwise
		/// DocSecurity and mVisSignAw are reset, and LoadDocument decides the result.
		/// </summary>
		private bool TryOpenDocument(string filePath, string password, bool checkXfa)
		{
			Logger.Log(string.Format(MessageStrings.GetString(90393), filePath, string.IsNullOrEmpty(password) ? string.Empty : "********", checkXfa), Logger.Verbosity.Basic);
			Logger.Indent();
			bool result;
			try
			{
				PDFDocEx document = new PDFDocEx(filePath, password, true);
				if (checkXfa && document.IsXFA())
				{
					Logger.Log("XFA detected", Logger.Verbosity.Basic);
					DialogResult dr = QuameLor.Core.Util.ShowMessage(this, UiMessages.Warning_XFA, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					result = false;
				}
				else
				{
					if (QuameLor.Core.Common.DocSecurity != null)
					{
						QuameLor.Core.Common.DocSecurity = null;
					}
					this.mVisSignAw = VisSignAwareness.UNKNOWN;
					// CompactMode NONE opens on the home ribbon tab; any other compact mode opens
					// on the compact tab.
					ActiveRibbon activeRibbon = PathValidator.GetCompactMode() == CompactMode.NONE ? ActiveRibbon.RIBBON_TAB_HOME : ActiveRibbon.RIBBON_TAB_COMPACT;
					result = this.LoadDocument(document, password, false, activeRibbon, true);
					Logger.Log("[LOAD] Finished", Logger.Verbosity.Basic);
				}
			}
			catch (Exception ex)
			{
				Logger.Log("[LOAD] Error loading a document: " + ex.ToString(), Logger.Verbosity.Basic);
				QuameLor.Core.Util.InvokeDetailedMessage(this, string.Format(QuameLor.Core.Properties.Resources.Error_OpenFile_Name_Exception, filePath), QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand, false);
				result = false;
			}
			finally
			{
				// Unindent pairs with the Indent above, so it runs on every path, including XFA
				// rejection and exceptions.
				Logger.Unindent();
				Logger.Log("[LOAD] Finished", Logger.Verbosity.Basic);
			}
			return result;
		}

		/// <summary>
		/// Asks about unsaved changes when the form is fresh or the document is modified, and stops
		/// if ConfirmUnsavedChanges returns false.
		/// </summary>
		private void OpenSelectedFile(ActiveRibbon ribbon)
		{
			if (this.IsFresh || this.IsDocumentModified(null))
			{
				if (!this.ConfirmUnsavedChanges(SigningForm.WarningType.BEFORE_OPEN))
				{
					return;
				}
			}
			string text2 = this.SelectInputFile();
			if (!string.IsNullOrEmpty(text2))
			{
				FileInfo fileInfo = new FileInfo(text2);
				// A null or empty path from the dialog does nothing. A zero-length file is refused
				// before any worker starts.
				if (fileInfo.Length == 0L)
				{
					QuameLor.Core.Util.ShowMessage(this, UiMessages.Error_File_Empty, QuameLor.Core.Util.CreateMsgBoxTitle(UiMessages.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				this.LoadDocumentAsync(text2, ribbon);
			}
		}

		/// <summary>
		/// The worker is created once, and its load handlers are attached only at that point. A
		/// request made while the worker is busy is dropped without any message.
		/// </summary>
		private void LoadDocumentAsync(string filePath, ActiveRibbon ribbon)
		{
			this.mVisSignAw = VisSignAwareness.UNKNOWN;
			Logger.Log("[LOADING] Loading document: " + filePath + "...", Logger.Verbosity.Basic);
			if (this.signWorker == null)
			{
				this.signWorker = new BackgroundWorker();
				this.signWorker.DoWork += new DoWorkEventHandler(this.OnLoadDocumentDoWork);
				this.signWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnLoadDocumentCompleted);
				this.signWorker.WorkerSupportsCancellation = true;
			}
			if (!this.signWorker.IsBusy)
			{
				this.ShowWait(UiMessages.Message_Wait_LoadingDocument, false, null);
				this.signWorker.RunWorkerAsync(new DocumentLoadArguments(filePath, ribbon));
			}
		}

		private void OnViewTabClick(object sender, EventArgs e)
		{
			this.OpenSelectedFile(ActiveRibbon.RIBBON_TAB_VIEW);
		}

		/// <summary>
		/// Shares the signWorker field with LoadDocumentAsync but attaches the open-file handlers
		/// only when it creates the worker itself. If the worker already exists, its existing
		/// handlers run. The log reads openInputDialog.FileName rather than the returned path.
		/// </summary>
		[Obsolete]
		private void OnOpenFileClick(object sender, EventArgs e)
		{
			if (this.IsDocumentModified(null))
			{
				DialogResult dialogResult = QuameLor.Core.Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Warning_DocumentModified_Open, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if (dialogResult == DialogResult.No)
				{
					return;
				}
			}
			if (!string.IsNullOrEmpty(this.SelectInputFile()))
			{
				QuameLor.Core.Logger.Log("Loading document: " + this.openInputDialog.FileName + "...", QuameLor.Core.Logger.Verbosity.Basic);
				if (this.signWorker == null)
				{
					this.signWorker = new BackgroundWorker();
					this.signWorker.DoWork += new DoWorkEventHandler(this.OnOpenFileDoWork);
					this.signWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnOpenFileCompleted);
					this.signWorker.WorkerSupportsCancellation = true;
				}
				if (!this.signWorker.IsBusy)
				{
					this.ShowWait(null, false, null);
					this.signWorker.RunWorkerAsync();
				}
			}
		}
	}
}
