/*
 * Handles what happens after an area is drawn on a page, and opens documents for the signing form.
 * OnAreaSelected records the page and then acts on the area mode: it signs, shows the
 * external-sign panel, starts a signature field, inserts text or an image, or re-enables the
 * redaction tools. FinishArea does the matching wind-down when an area is not set. Text insertion
 * asks a SigningSession dialog for the text, adds the annotation and refreshes the view, and
 * resets the area tool afterwards on every path. Documents open either synchronously through
 * OpenDocument, which wraps the file in a PDFDocEx and loads it, or in the background through a
 * BackgroundWorker created on first use.
 */
using QuameLor.Core;
using QuameLor.Core.Logging;
using pdftron.PDF;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace App.Signing
{
  public partial class SigningForm : FormWithWait
  {
    /// <summary>
    /// Called once an area has been drawn. isAreaPending and areaSearchPage are set before the mode
    /// check, so even NotSpecified leaves the page recorded. Only FormGetArea without an
    /// AreaDataForm, or a mode not matched below, reaches the layout step at the end.
    /// </summary>
    private void OnAreaSelected(
      DocumentCreator.AreaMode areaMode,
      Rect rect,
      Annot annot,
      int pageNumber)
    {
      this.isAreaPending = true;
      this.areaSearchPage = pageNumber;
      Logger.Log("_currPageNumber: " + areaSearchPage);
      if (areaMode == DocumentCreator.AreaMode.NotSpecified)
        return;
      if (areaMode == DocumentCreator.AreaMode.Signature)
      {
        Logger.Log("Area set for signature during view.");
        this.CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
        this.Cursor = Cursors.WaitCursor;
        // Signing goes ahead directly with the chosen area. Sender and event args are null because
        // no click raised this call.
        this.OnSignClick(null, null);
        return;
      }
      else if (areaMode == DocumentCreator.AreaMode.SignatureExternal)
      {
        this.ShowExternalSignPanel(SigningForm.ExternalSigPanelMode.VISSIGN_POST_AREA, null);
        return;
      }
      else
      {
        if (areaMode == DocumentCreator.AreaMode.SignatureField)
        {
          this.ApplyAreaModeLayout(areaMode);
          SigningForm.ActiveAreaTool.BeginSignatureField();
          return;
        }
        if (areaMode == DocumentCreator.AreaMode.TextInsertion)
        {
          this.InsertText(pageNumber);
          return;
        }
        if (areaMode == DocumentCreator.AreaMode.Redaction || areaMode == DocumentCreator.AreaMode.FormAnonymize)
        {
          FlatButton redactButton = this.redactTool;
          bool enabled;
          // The chained assignment leaves headerSettings, anonymizeTool and redactTool all
          // enabled.
          this.headerSettings.Enabled = enabled = this.anonymizeTool.Enabled = true;
          redactButton.Enabled = enabled;
          return;
        }
        if (areaMode == DocumentCreator.AreaMode.ImageAnnotation)
        {
          this.InsertImage(this.areaSearchPage);
          return;
        }
        if (areaMode == DocumentCreator.AreaMode.FormGetArea && this.AreaDataForm != null)
        {
          this.ShowExternalSignPanel(SigningForm.ExternalSigPanelMode.VISSIGN_POST_AREA, null);
          return;
        }
        // With no AreaDataForm to receive the area, the form's DialogResult becomes Ignore. On a
        // form shown modally, setting it closes the form.
        if (areaMode == DocumentCreator.AreaMode.FormGetArea && this.AreaDataForm == null)
          this.DialogResult = DialogResult.Ignore;
      }
      // While the start panel is visible, the layout is left unchanged.
      if (this.startPanel.Visible)
        return;
      this.ApplyAreaModeLayout(areaMode);
    }

    /// <summary>
    /// Returns to no area mode and re-enables the area tools; InsertText calls it once a text
    /// insertion is over.
    /// </summary>
    private void ResetAreaMode()
    {
      this.CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
      this.EnableAreaTools(true);
    }

    /// <summary>
    /// Winds down an area selection that was not set and clears isAreaPending. External-sign and
    /// form-area modes go back to the pre-area panel and re-arm the tool for the same mode.
    /// Anonymize is re-armed, redaction is left as it is, and any other mode hides the accept panel
    /// and clears the selection.
    /// </summary>
    private void FinishArea(
      DocumentCreator.AreaMode areaMode)
    {
      this.isAreaPending = false;
      if (areaMode == DocumentCreator.AreaMode.Signature)
      {
        Logger.Log("Area NOT set for signature during pre-view.");
        this.CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
      }
      else if (areaMode == DocumentCreator.AreaMode.FormGetArea || areaMode == DocumentCreator.AreaMode.SignatureExternal)
      {
        this.ShowExternalSignPanel(SigningForm.ExternalSigPanelMode.VISSIGN_PRE_AREA, null);
        SigningForm.ActiveAreaTool.SetAreaMode(areaMode);
      }
      else if (areaMode == DocumentCreator.AreaMode.FormAnonymize)
        SigningForm.ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.FormAnonymize);
      else if (areaMode != DocumentCreator.AreaMode.Redaction)
      {
        this.HideAcceptPanel(true);
        this.ClearAreaSelection(true, null);
        this.CurrentAreaMode = DocumentCreator.AreaMode.NotSpecified;
      }
    }

    /// <summary>
    /// Every exit path, including exceptions, runs the finally block. That block cleans up the area
    /// tool, resets the mode and unchecks the area button after each text insertion.
    /// </summary>
    private void InsertText(int pageNumber)
    {
      Logger.Log($"I've been called to execute AddText for page number [{pageNumber}].");
      Logger.Indent();
      try
      {
        Page page = SigningForm.CurrentDocument.GetPage(pageNumber);
        if (page == null)
        {
          Logger.Log("Got a null page object");
          Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_CurrentPage, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          this.ClearAreaSelection(true, null);
        }
        else
        {
          Rect targetRectpdfcoords = this.GetSelectedRect(page, false, true, true);
          // A null rect means no usable area was drawn, so the user is told and the selection is
          // cleared.
          if (targetRectpdfcoords == null)
          {
            Logger.Log("No Area Defined");
            Util.ShowMessage(this, ErrorMessages2.Error_CreatedArea, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            this.ClearAreaSelection(true, null);
          }
          else
          {
            // The SigningSession dialog is created on first use and reused on later insertions.
            if (this.signingSession == null)
              this.signingSession = new SigningSession();
            if (this.signingSession.ShowDialog(this, targetRectpdfcoords) == DialogResult.OK)
            {
              // The selection is cleared before the annotation is added, and the document
              // refreshes only when AddTextAnnotation reports success.
              this.ClearAreaSelection(true, null);
              if (this.AddTextAnnotation(pageNumber, targetRectpdfcoords, this.signingSession.RequestedText, this.signingSession.TextAttributes))
              {
                Logger.Log("Refreshing the document after text annotation created.");
                this.RefreshDocument(true, true, null);
              }
            }
            else
              this.ClearAreaSelection(true, null);
          }
        }
      }
      finally
      {
        this.CleanupAreaTool();
        this.ResetAreaMode();
        this.areaButton.Checked = false;
        Logger.Unindent();
        Logger.Log("Done method.");
      }
    }

    /// <summary>
    /// Caches the viewer's page index and page count, then updates the page status display; state
    /// is not used.
    /// </summary>
    private void SetViewOffset(
      int pageIndex,
      int pageCount,
      object state)
    {
      this.currentPageIndex = pageIndex;
      this.pageCountCache = pageCount;
      this.UpdatePageStatus();
    }

    private void ShowZoom(double zoom)
    {
      // Zoom arrives as a factor and is shown as a percentage with one decimal: 1.5 gives 150.0,
      // and 0.8333 gives 83.3.
      double zoomPercent = Math.Round(zoom * 100.0, 1);
      this.viewPanel.Text = string.Format(ErrorMessages2.CurrentZoom_Tab, zoomPercent);
      this.fileStatusLabel.Text = $"Zoom: {zoomPercent:0.0}%";
    }

    /// <summary>
    /// Reads the zoom from the active tool. Any failure is logged and the displayed zoom is left as
    /// it was.
    /// </summary>
    private void ShowZoom()
    {
      try
      {
        this.ShowZoom(SigningForm.ActiveAreaTool.GetZoom());
      }
      catch (Exception ex)
      {
        Logger.Log("Error getting current zoom: " + ex.Message);
      }
    }

    /// <summary>
    /// The check runs only if a connection is ensured, the signature-removal warning is accepted
    /// when signatures exist, any PDF/A violation warning passes, and the conformance dialog
    /// returns OK. It then sets ConformanceAccepted, reports a possible breach and refreshes the
    /// document.
    /// </summary>
    private void OnConformanceCheckClick(object _, EventArgs __)
    {
      if (!AppSettings.EnsureConnection(true, this))
        return;
      if (this.HasSignatures() && Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Warning_SignatureRemove, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
        return;
      if (SigningForm.CurrentDocument != null && !SigningForm.CurrentDocument.DisplayPDFAConformanceViolationWarningIfNecessary(this))
        return;
      ConformanceWarningDialog warningDialog = new ConformanceWarningDialog();
      if (warningDialog.ShowDialog(this) != DialogResult.OK)
        return;
      SigningForm.ConformanceAccepted = true;
      SigningForm.CurrentDocument?.ReportPDFAConformancePossiblyBreached();
      this.RefreshDocument(false, true, null);
    }

    /// <summary>
    /// Opens a file synchronously and returns whether it loaded. XFA documents are refused when
    /// checkXfa is set. Any exception from construction or loading is shown with its details and
    /// yields false.
    /// </summary>
    private bool OpenDocument(
      string filePath,
      string originalFilePath,
      string displayName,
      bool checkXfa)
    {
      Logger.Log($" filePath=[{filePath}] originalFilePath=[{originalFilePath}] newFileDisplayName=[{checkXfa}]");
      Logger.Indent();
      try
      {
        PDFDocEx pdfDocEx = new PDFDocEx(filePath, originalFilePath, true);
        pdfDocEx.DisplayName = displayName;
        if (checkXfa && pdfDocEx.IsXFA())
        {
          Logger.Log("Document has XFA. Cant use it.");
          Util.ShowMessage(this, ErrorMessages2.Warning_XFA, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          return false;
        }
        // Any document security held globally is cleared before the new document loads.
        if (QuameLor.Core.Common.DocSecurity != null)
          QuameLor.Core.Common.DocSecurity = null;
        this.SetVisualSignatureAwareness(SigningForm.VisualSignatureAwareness.UNKNOWN);
        // Extended compact mode opens on the security tab; any other mode uses the full-mode
        // security tab.
        SigningForm.ActiveRibbon ribbon = AppSettings.GetCompactMode() == AppSettings.CompactMode.EXTENDED ? SigningForm.ActiveRibbon.RIBBON_TAB_SECURITY : SigningForm.ActiveRibbon.RIBBON_TAB_FULLMODE_SECURITY;
        bool loaded = this.LoadDocument(pdfDocEx, originalFilePath, false, ribbon, true);
        Logger.Log("Done method.");
        return loaded;
      }
      catch (Exception ex)
      {
        Logger.Log("File does not exist. " + ex.ToString());
        Util.InvokeDetailedMessage(this, string.Format(QuameLor.Core.Properties.Resources.Error_OpenFile_Name_Exception, filePath), QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand);
        return false;
      }
      finally
      {
        Logger.Unindent();
        Logger.Log("Done method.");
      }
    }

    /// <summary>
    /// Opens a file the user picks and loads it in the background. A fresh or modified document
    /// needs confirmation to discard first. A cancelled pick simply returns, and a zero-length file
    /// is rejected with a message instead of being loaded.
    /// </summary>
    private void OpenFromDialog(
      SigningForm.ActiveRibbon ribbon)
    {
      if ((IsFresh || this.IsDocumentModified(null)) && !this.ConfirmDiscardChanges(SigningForm.WarningType.BEFORE_OPEN))
        return;
      string filename = this.SelectFileToOpen();
      if (string.IsNullOrEmpty(filename))
        return;
      if (new FileInfo(filename).Length == 0L)
      {
        Util.ShowMessage(this, ErrorMessages2.Error_File_Empty, Util.CreateMsgBoxTitle(ErrorMessages2.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      else
        this.LoadDocumentAsync(filename, ribbon);
    }

    /// <summary>
    /// Starts loading filePath in the background; the RibbonRequest carries the path and the target
    /// ribbon to the DoWork handler. Handlers are attached only when the worker is first created,
    /// and a request made while the worker is busy is dropped without notice.
    /// </summary>
    private void LoadDocumentAsync(
      string filePath,
      SigningForm.ActiveRibbon ribbon)
    {
      this.SetVisualSignatureAwareness(SigningForm.VisualSignatureAwareness.UNKNOWN);
      Logger.Log("Start opening document" + filePath + " in background.");
      if (this.documentWorker == null)
      {
        this.documentWorker = new BackgroundWorker();
        this.documentWorker.DoWork += new DoWorkEventHandler(this.OnLoadDocumentDoWork);
        this.documentWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnLoadDocumentCompleted);
        this.documentWorker.WorkerSupportsCancellation = true;
      }
      if (this.documentWorker.IsBusy)
        return;
      // The wait display is shown only once the load is actually about to start.
      this.ShowWait(ErrorMessages2.Message_Wait_LoadingDocument, false, null);
      this.documentWorker.RunWorkerAsync(new RibbonRequest(filePath, ribbon));
    }

    private void OnViewTabClick(object _, EventArgs __)
    {
      this.OpenFromDialog(SigningForm.ActiveRibbon.RIBBON_TAB_VIEW);
    }

    /// <summary>
    /// Another open path that asks a yes/no question about a modified document and then runs the
    /// shared documentWorker without an argument. The open handlers are attached only if this
    /// method is the one that creates the worker.
    /// </summary>
    [Obsolete]
    private void OnOpenClick(object _, EventArgs __)
    {
      if (this.IsDocumentModified(null) && Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Warning_DocumentModified_Open, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
        return;
      string filename = this.SelectFileToOpen();
      if (string.IsNullOrEmpty(filename))
        return;
      Logger.Log("Start opening document" + this.openFileDialog.FileName + " in background.");
      if (this.documentWorker == null)
      {
        this.documentWorker = new BackgroundWorker();
        this.documentWorker.DoWork += new DoWorkEventHandler(this.OnOpenDoWork);
        this.documentWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnOpenCompleted);
        this.documentWorker.WorkerSupportsCancellation = true;
      }
      if (this.documentWorker.IsBusy)
        return;
      this.ShowWait(null, false, null);
      this.documentWorker.RunWorkerAsync();
    }
  }
}
