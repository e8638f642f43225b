/*
 * Opens PDF files into the form's shared document and writes that document back out, either to the
 * same path, to a new path picked in a save dialog, or through an upload dialog in server mode.
 * ResolveUpdatePath and ChooseSavePath decide the target and hand it to WriteToPath. In server
 * mode, or when the document is temporary, they route to UploadDocument or to a fresh save-as.
 * SaveDocument checks that the target can be written, applies PDF security, then saves with
 * options from GetSaveOptions. GetSaveOptions reads and updates the static CurrentDocument and
 * MetadataChanged, so a document must be open before any save path runs.
 */
using QuameLor.Core;
using pdftron.SDF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static QuameLor.Core.DocTemplateInfo;
using static QuameLor.Core.SignatureArea;
using Properties = QuameLor.Core.Properties;

namespace DocumentSigning
{
  public partial class SigningForm : FormWithWait
  {
    /// <summary>
    /// Static, so one document is shared by every SigningForm instance; most methods here return
    /// null or log and exit when it is null.
    /// </summary>
    public static PDFDocEx CurrentDocument;
    private ExportSettings exportOptions;
    /// <summary>
    /// When set, its folder is preferred over the document's own folder as the starting directory
    /// for save-as.
    /// </summary>
    private string secondaryPath;
    private WSSignatureLogInfo signatureLogInfo;
    private bool isTokenPresent;
    private SaveFileDialog saveOutputDialog;
    /// <summary>
    /// GetSaveOptions scans pages for signature fields only while this is zero or greater.
    /// </summary>
    private int currentPage;
    private string documentFileName;
    public static bool SecurityApplied { get; set; }
    /// <summary>
    /// Set to true by GetSaveOptions when a signature field is found on the current document;
    /// nothing here sets it back to false, so it persists across saves.
    /// </summary>
    private static bool MetadataChanged { get; set; }

    /// <summary>
    /// Opens the document pointed to by the param object.
    /// </summary>
    /// <param name="DocToOpen">The document to be opened.</param>
    private void OpenDocument(DocumentSigningParams DocToOpen)
    {
      Logger.Log("Opening document...", Logger.Verbosity.CONCISE);
      Logger.Indent();

      try
      {
        // A null request is logged and ignored; the finally block still unindents, keeping the log
        // indentation balanced.
        if (DocToOpen == null)
        {
          Logger.Log("Null DocToOpen.  Exiting...", Logger.Verbosity.CONCISE);
          return;
        }
        Logger.Log("Path = " + DocToOpen.InputFile, Logger.Verbosity.CONCISE);
        var DocInfo = new PDFDocEx(DocToOpen.InputFile, null, true);
        if (Common.DocSecurity != null)
        {
          bool Ok = DocInfo.InitStdSecurityHandler(Common.DocSecurity.OpenPass);
        }
        // The log object is reused when it exists, and reset so nothing from a previously opened
        // file carries over before the new input file is recorded.
        if (signatureLogInfo == null)
        {
          signatureLogInfo = new WSSignatureLogInfo();
        }
        else
        {
          signatureLogInfo.Reset();
        }
        signatureLogInfo.SetInputFile(DocToOpen.InputFile, null);
        OpenDocument(DocInfo, null, DocToOpen, null);
      }
      catch (Exception exc)
      {
        Logger.Log("Exception: " + exc.ToString(), Logger.Verbosity.CONCISE);
        // The error message names the file when a path is known and falls back to a generic
        // message otherwise.
        if (string.IsNullOrEmpty(DocToOpen?.InputFile))
        {
          Util.ShowMessage(this, Properties.Resources.Error_OpenFile, Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          Util.ShowMessage(this, string.Format(Properties.Resources.Error_OpenFile_Name, DocToOpen.InputFile), Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      finally
      {
        Logger.Unindent();
        Logger.Log("...Done.", Logger.Verbosity.CONCISE);
      }
    }

    private void OpenFile(string inputFile)
    {
      // Checks that the file exists before OpenDocument constructs the PDF, so a missing path gets
      // its own message instead of the generic open error.
      if (inputFile == null || !File.Exists(inputFile))
      {
        Util.ShowMessage(this, string.Format(Properties.Resources.Error_Sign_InvalidInput, inputFile), Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      OpenDocument(new DocumentSigningParams(inputFile, null));
    }

    private string ChooseSavePath(string oldPath = null)
    {
      string result = null;

      Logger.Log("Saving document as " + oldPath + "...", Logger.Verbosity.CONCISE);
      Logger.Indent();

      try
      {
        if (CurrentDocument == null)
        {
          Logger.Log("Null PDFDoc.  Exiting...", Logger.Verbosity.CONCISE);
          return null;
        }

        // Check path validity
        bool isDir = false;

        // A non-blank oldPath first has its containing directory created. Its attributes are then
        // read to see whether oldPath is itself a directory. If that read fails, for example
        // because no file exists yet at that path, the error is swallowed and the path is treated
        // as a file.
        if (!string.IsNullOrWhiteSpace(oldPath))
        {
          var dir = Directory.CreateDirectory(Util.ExtractPath(oldPath));
          try
          {
            isDir = (File.GetAttributes(oldPath) & FileAttributes.Directory) == FileAttributes.Directory;
          }
          catch { }
        }
        Logger.Log("oldPath is " + (isDir ? "a dir." : "not a dir."), Logger.Verbosity.CONCISE);

        // A concrete file path skips the dialog entirely and is written directly; the path is
        // returned only if WriteToPath succeeds.
        if (!string.IsNullOrEmpty(oldPath) && !isDir)
        {
          result = oldPath;
          return WriteToPath(null, result, true) ? result : null;
        }

        string saveDir = null;
        isTokenPresent = false;

        // Starting folder, in order of preference: the directory passed in, then, unless the
        // registry setting blocks it, the folder of secondaryPath, then the folder of the
        // document's source.
        if (isDir)
        {
          Logger.Log("isDir is true.", Logger.Verbosity.CONCISE);
          saveDir = oldPath;
        }
        else if (!Common.RegSettings.PreventSettingDefaultSaveDirToSrcDir)
        {
          Logger.Log("PreventSettingDefaultSaveDirToSrcDir is false.", Logger.Verbosity.CONCISE);
          if (!string.IsNullOrEmpty(secondaryPath))
          {
            saveDir = Util.ExtractPath(secondaryPath);
          }
          else if (!string.IsNullOrEmpty(CurrentDocument.Source))
          {
            saveDir = Util.ExtractPath(CurrentDocument.Source);
          }
        }
        Logger.Log("saveDir = " + saveDir, Logger.Verbosity.CONCISE);
        if (AppController.IsServerMode)
        {
          return UploadDocument(null, documentFileName, DocumentContext.DocumentType.PDF, saveDir, true, true);
        }

        saveOutputDialog.Filter = UiStrings.FileDialog_PDFs + "|All files (*.*)|*.*";

        string fileName = documentFileName;
        // In the last-document signing mode, a document that already carries signatures gets the
        // signed suffix added to its proposed name, unless the name already contains it.
        if (Common.SpecMode == SpecialMode.LastDocSign && CurrentDocument != null)
        {
          if (CurrentDocument.HasSignatures() && !fileName.Contains(UiStrings.Document_Suffix_Signed))
          {
            fileName = Util.AddSuffix(fileName, UiStrings.Document_Suffix_Signed);
          }
        }

        saveOutputDialog.FileName = fileName;

        // saveDir reaches the local dialog only when secondaryPath is set; otherwise the dialog
        // keeps whatever initial directory it already had.
        if (!string.IsNullOrEmpty(secondaryPath))
        {
          saveOutputDialog.InitialDirectory = saveDir;
        }

        Logger.DebugLog("SaveFileDialog saveDialog initialized:\r\n" + saveOutputDialog.InitialDirectory);

        // Cancelling returns null so callers know nothing was written; any exception below is
        // logged and also yields null.
        if (saveOutputDialog.ShowDialog(this) == DialogResult.Cancel)
        {
          Logger.Log("saveDialog was cancelled.", Logger.Verbosity.CONCISE);
          return null;
        }

        result = saveOutputDialog.FileName;

        return WriteToPath(null, result, true) ? result : null;
      }
      catch (Exception exc)
      {
        Logger.Log("Exception: " + exc.ToString(), Logger.Verbosity.CONCISE);
        return null;
      }
      finally
      {
        Logger.Unindent();
        Logger.Log("...Done.", Logger.Verbosity.CONCISE);
      }
    }

    protected string UploadDocument(
      string inputFile,
      string sourceDoc,
      DocumentContext.DocumentType documentType,
      string initialDirectory,
      bool sendDoc = true,
      bool runAsync = true
      )
    {
      // The context is handed to the dialog hook and read afterwards for ShouldUpload, UploadType,
      // DocumentId and TargetFolder.
      var context = new DocumentContext(exportOptions);
      LoggedFileDialogHook fileDialog = null;

      // PDFs use a fixed .pdf extension; other documents reuse the extension of the source name.
      if (documentType == DocumentContext.DocumentType.PDF)
      {
        fileDialog = new LoggedFileDialogHook(".pdf", sourceDoc, UiStrings.FileDialog_PDFs + "|All files (*.*)|*.*", context, initialDirectory);
      }
      else
      {
        fileDialog = new LoggedFileDialogHook(Util.ExtractExtension(sourceDoc, false), sourceDoc, UiStrings.FileDialog_Documents + "|All files (*.*)|*.*", context, initialDirectory);
      }
      bool repeat = true;

      // The dialog reopens until the write or copy to the chosen path returns true. A failed write
      // brings the user back to pick another path.
      do
      {
        if (!fileDialog.HookDialog())
        {
          // For Office documents with no checkboxes reported, the user is asked whether to
          // discard. Answering No sets repeat to false, and the while condition then reopens the
          // dialog. Any other answer, like every other cancel, returns null.
          if (documentType == DocumentContext.DocumentType.OFFICE && NativeMethods.CheckBoxCount() == 0)
          {
            Logger.Log("No registry CheckBoxCount", Logger.Verbosity.CONCISE);
            if (Util.ShowMessage(this, UiStrings.Request_Office_DiscardSigned, Util.CreateMsgBoxTitle(Properties.Resources.Request), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            { repeat = false; continue; }
            Logger.Log("User did NOT want to discard signed doc.  So discarding.", Logger.Verbosity.CONCISE);
          }

          return null; // user cancelled dialog.
        }
        else if (documentType == DocumentContext.DocumentType.PDF)
        {
          repeat = WriteToPath(inputFile, fileDialog.FileName, sendDoc);
        }
        else
        {
          repeat = CopyToPath(inputFile, fileDialog.FileName, sendDoc);
        }
      } while (!repeat);

      // Upload happens only after a successful local write, using the file just chosen in the
      // dialog. The async variants show a progress form and report through callbacks, and the sync
      // variants block on the call. On failure the progress form is closed and the details are
      // shown.
      if (context.ShouldUpload)
      {
        if (context.UploadType == DocumentContext.DocumentUploadMode.PDF)  // Upload the Document 'As Is' as a New Document
        {
          try
          {
            if (runAsync)
            {
              ShowFormProgressBarWait(UiStrings.Message_Wait_FAC_SendingDocument);
              AppController.DocumentService.UploadDocumentAsync(fileDialog.FileName, DocumentPath.ExtractMimeType(sourceDoc), context.DocumentId, context.TargetFolder, OnDocumentUploaded2, OnDocumentUploadFailed);
            }
            else
            {
              Cursor = Cursors.WaitCursor;
              UploadResult uploadResult = AppController.DocumentService.UploadDocument(fileDialog.FileName, DocumentPath.ExtractMimeType(sourceDoc), context.DocumentId, context.TargetFolder);
              Cursor = Cursors.Default;
            }
          }
          catch (Exception exc)
          {
            ClosePFormProgressBarWait();
            DialogResult result = new DetailedMessage(UiStrings.Error_FAC_DocumentUpload, Properties.Resources.Error, exc.ToString()).ShowDialog(this);
          }
        }
        else if (context.UploadType == DocumentContext.DocumentUploadMode.REWRITE)  // Upload the document to Rewrite
        {
          try
          {
            if (runAsync)
            {
              ShowFormProgressBarWait(UiStrings.Message_Wait_FAC_SendingDocument);
              AppController.DocumentService.UpdateDocumentAsync(exportOptions.CurrentSignerUsername, fileDialog.FileName, DocumentPath.ExtractMimeType(sourceDoc), context.DocumentId, context.TargetFolder, OnDocumentUpdated2, OnDocumentUpdateFailed);
            }
            else
            {
              AppController.DocumentService.UpdateDocument(exportOptions.CurrentSignerUsername, fileDialog.FileName, DocumentPath.ExtractMimeType(sourceDoc), context.DocumentId, context.TargetFolder);
            }
          }
          catch (Exception exc)
          {
            ClosePFormProgressBarWait();
            DialogResult result = new DetailedMessage(
              string.Format(UiStrings.Error_FAC_DocumentUpdate_Detail, exc.Message),
              Properties.Resources.Error,
              exc.ToString()).ShowDialog(this);
          }
        }
      }

      // The chosen file name is returned even if the upload step failed, because the local file
      // was already written.
      return fileDialog.FileName;
    }

    /// <summary>
    /// Returns output file path.
    /// </summary>
    /// <returns></returns>
    public string ResolveUpdatePath()
    {
      Logger.Log("Updating document...", Logger.Verbosity.CONCISE);

      if (CurrentDocument == null)
      {
        Logger.Log("Null PDFDoc.  Exiting...", Logger.Verbosity.CONCISE);
        return null;
      }

      // A temporary document has no lasting source to overwrite, so it always goes to save-as.
      if (CurrentDocument.IsTemporary())
      {
        Logger.Log("Document is temporary.", Logger.Verbosity.CONCISE);
        return ChooseSavePath();
      }

      // In server mode without export options, no upload is attempted and the user is asked as in
      // local mode.
      if (AppController.IsServerMode)
      {
        if (exportOptions != null)
        {
          return UploadDocument(null, documentFileName, DocumentContext.DocumentType.PDF, null, true, true);
        }
      }

      Logger.Log("Asking user what to do...", Logger.Verbosity.CONCISE);

      // Yes overwrites CurrentDocument.Source in place, No opens save-as, and Cancel returns null.
      DialogResult result = Util.ShowMessage(this, UiStrings.Request_Save_UpdateDocument,
        Properties.Resources.Question, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

      if (result == DialogResult.Cancel)
      {
        Logger.Log("The dialog was cancelled.", Logger.Verbosity.CONCISE);
        return null;
      }
      else if (result == DialogResult.No)
      {
        Logger.Log("The user decided to Save As...", Logger.Verbosity.CONCISE);
        return ChooseSavePath();
      }

      Logger.Log("The user decided to keep the same path and update the document...", Logger.Verbosity.CONCISE);
      return WriteToPath(null, CurrentDocument.Source, true) ? CurrentDocument.Source : null;
    }

    private SDFDoc.SaveOptions GetSaveOptions(PDFDocEx paramDoc = null, bool searchForAreas = true)
    {
      // Starts as the enum's default value; every branch that picks no specific option returns it
      // unchanged, as does the exception path.
      var Result = default(SDFDoc.SaveOptions);
      try
      {
        var doc = paramDoc ?? CurrentDocument;
        if (doc == null)
        {
          Logger.Log("Document was null, cannot proce to specialize save options.", Logger.Verbosity.CONCISE);
          return Result;
        }
        bool fieldsPresent = false;
        // For each page where GetSignatureFieldFromPage returns a field, an explicit paramDoc
        // marks fieldsPresent, while the current document sets the static MetadataChanged. For
        // example, with no paramDoc and a field on page 2 of 3, MetadataChanged becomes true and
        // the second branch below applies.
        if (currentPage >= 0)
        {
          int totalPages = doc.GetPageCount();
          for (int pageno = 1; pageno <= totalPages; pageno++)
          {
            if (GetSignatureFieldFromPage(pageno) != null)
            {
              if (paramDoc != null)
              {
                fieldsPresent |= true;
              }
              else
              {
                MetadataChanged |= true;
              }
            }
          }
        }
        // Branches are tried in order: removed metadata first, then signature fields, then a fresh
        // document, then a signed document; only the first match decides the result.
        if ((paramDoc != null && paramDoc.MetadataRemoved) ||
          CurrentDocument.MetadataRemoved)
        {
          Result = SDFDoc.SaveOptions.e_remove_unused;
          Logger.Log(string.Format("PDFDoc.SaveOptions.{0} returned, since metadata was removed.", Result), Logger.Verbosity.CONCISE);
        }
        else if ((paramDoc == null && MetadataChanged) ||
          (paramDoc != null && fieldsPresent))
        {
          // Two catalog entries are erased from the document itself before the save, so this call
          // has a side effect on the document being saved.
          doc.GetRoot().Erase("UnreadableCatalogKey1");
          doc.GetRoot().Erase("UnreadableCatalogKey2");
          Result = SDFDoc.SaveOptions.e_remove_unused;
          Logger.Log(string.Format("PDFDoc.SaveOptions.{0} returned, since signature fields are present.", Result), Logger.Verbosity.CONCISE);
        }
        else if (IsFresh)
        {
          //Do not add 'e_linearized', since it will invalidate signatures.
          Logger.Log(string.Format("PDFDoc.SaveOptions.{0} returned, since doc is fresh.", Result), Logger.Verbosity.CONCISE);
        }
        else if (IsSignedDocument(doc))
        {
          Logger.Log("Signed doc detected.", Logger.Verbosity.CONCISE);
          // Uses the in-memory registry setting when it exists and reads the registry directly
          // otherwise; the check only logs the detected modifications and does not change the
          // result.
          if (Common.RegSettings?.UserModificationCheck ?? RegistrySettings.GetUserModificationCheck(out bool regModCheck))
          {
            Stack<DocumentModification> paramDocStack = doc.GetModificationsStack();
            if (paramDocStack.Count > 0)
            {
              Logger.Log("User modifications were detected: " + string.Join(Environment.NewLine, paramDocStack) + ".", Logger.Verbosity.CONCISE);
            }
          }
          else
          {
            Logger.Log("User modification check not requested.", Logger.Verbosity.CONCISE);
          }
          // Incremental saving keeps the existing signed bytes intact. Documents without
          // signatures that contain added text are linearized, and any other case keeps the
          // default.
          if (doc.HasSignatures())
          {
            //Do not add e_linearized, since it will invalidate signatures.
            Result = SDFDoc.SaveOptions.e_incremental;
            Logger.Log(string.Format("PDFDoc.SaveOptions.{0} returned, since doc is signed.", Result), Logger.Verbosity.CONCISE);
          }
          else if (doc.ContainsModification(typeof(AddTextModification), true))
          {
            Result = SDFDoc.SaveOptions.e_linearized;
            Logger.Log(string.Format("PDFDoc.SaveOptions.{0} returned, since doc contains text.", Result), Logger.Verbosity.CONCISE);
          }
        }
        return Result;
      }
      catch (Exception exc)
      {
        Logger.Log("Unexpected exception arose:\r\n" + exc.ToString(), Logger.Verbosity.CONCISE);
        return Result;
      }
      finally
      {
        Logger.Log("Returning " + Result, Logger.Verbosity.CONCISE);
      }
    }

    private bool SaveDocument(string outputFile, bool askOnFailure = true)
    {
      bool CanWr = true; // assume there is write permission

      // Security is applied before the write check and the save; a true result marks the static
      // SecurityApplied flag, which nothing here clears.
      if (QuameLor.Core.Signer.SetPDFSecurity(CurrentDocument))
      {
        SecurityApplied = true;
      }
      Logger.Log("outputFile = " + outputFile, Logger.Verbosity.CONCISE);

      // check for write permission to the path.
      try
      {
        // Probes write access by opening the target. OpenOrCreate creates an empty file if none
        // exists yet, and any exception, such as access denied or a bad path, counts as no
        // permission.
        using (FileStream fs = new FileStream(outputFile, FileMode.OpenOrCreate, FileAccess.Write))
        {
          if (!fs.CanWrite)
          {
            CanWr = false;
          }
        }
      }
      catch (Exception x)
      {
        CanWr = false;
        Logger.Log("Exception: " + x.ToString(), Logger.Verbosity.CONCISE);
      }

      if (!CanWr)
      {
        // Retry starts a full save-as and reports whether it produced a path; Abort, Ignore, or
        // askOnFailure being false all return false.
        if (askOnFailure)
        {
          Logger.Log("Cannot write to path.", Logger.Verbosity.CONCISE);
          if (Util.InvokeMessageBox(this, string.Format(Properties.Resources.Error_CannotWrite, outputFile),
            Properties.Resources.Error_Title_Save,
            MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error) == DialogResult.Retry)
          {
            return ChooseSavePath() != null; // call function one more time
          }
          return false;
        }
        return false;
      }
      else
      {
        // Options are computed right before Save because GetSaveOptions may erase catalog entries
        // from CurrentDocument. After saving, the security mode is returned to Default.
        SDFDoc.SaveOptions saveOpts = GetSaveOptions(null, true);
        CurrentDocument.Save(outputFile, saveOpts);
        if (Common.DocSecurity != null)
        {
          Common.DocSecurity.Mode = DocumentSecurity.eMode.Default;
        }
      }

      return true;
    }
  }
}
