/*
 * Prepares a signature verification request and switches the form into visible-signature area
 * mode. OpenDocument fills the shared inputDocument field in one of two ways: from the open
 * CurrentDocument, read as a file stream or through a temporary copy, or from a file the caller
 * passes or the user picks. It detects the file's type and, for detached CMS or XML signatures,
 * asks for the signed content. It then picks one of three verification routes from
 * ConnectionRequired, the offline state and StrictMode, and attaches a different callback for
 * each. ShowSignatureArea checks the connection, certificate and modify permission before setting
 * CurrentAreaMode to Signature.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using System.Security.Authentication;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;

namespace App.Signing {
    public partial class SigningForm : QuameLor.Core.FormWithWait {

        /// <summary>
        /// Call the long-term verification
        /// </summary>
        private void OpenDocument(VerificationParams initTask, bool silentMode = false, bool standaloneMode = false) {
            // The indent opened here is closed by the Unindent in ExitVerification, which also
            // writes the matching end log line.
            Logger.Log($"Started Validate(): {silentMode}", Logger.Verbosity.Normal);
            Logger.Indent(1);

            try {
                // This branch runs only when a document is open and the call isn't silent. Silent
                // calls and calls with no open document go to the file-based branch below instead.
                if (CurrentDocument != null && !silentMode) {
                    Logger.Log("originalPDF is not null and not silentMode", Logger.Verbosity.Normal);
                    // An unsigned open document ends verification here. The message's wording,
                    // icon and last flag depend on ConnectionRequired.
                    if (!CurrentDocument.HasSignatures()) {
                        Logger.Log("No sigs found", Logger.Verbosity.Normal);

                        if (ConnectionRequired) {
                            DialogResult nosigs = Util.ShowMessage(this, ErrorMessages2.Message_Verify_NotSigned, Util.CreateMsgBoxTitle(ErrorMessages2.Message),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk, true);
                        } else {
                            Util.ShowMessage(this, ErrorMessages2.Warning_Verify_NotSigned, Util.CreateMsgBoxTitle(ErrorMessages2.Warning),
                                MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                        }

                        // Cleanup is tied to a validated initTask and is repeated on each cancel
                        // or reject path below: close the log scope, then leave LTD mode.
                        if (initTask != null && initTask.IsValidated) {
                            ExitVerification();
                            DisableLtdMode();
                        }

                        return;
                    }

                    // Disposing the stream from an earlier run before the field is replaced
                    // releases the file it was reading.
                    if (inputDocument != null)
                        inputDocument.Input_DocumentStream?.Dispose();

                    inputDocument = new VerificationParams();

                    // A document backed by a usable file on disk is read straight from that file.
                    // A document opened from a stream is first saved to a temp .pdf, and that copy
                    // is opened read-only.
                    if (CurrentDocument.CanUsePathFile()) {
                        inputDocument.FilePath = CurrentDocument.Path;
                        inputDocument.SetDocumentStream(new FileStream(CurrentDocument.Path, FileMode.Open, FileAccess.Read));
                    } else { //PdfDocEx was opened from stream 
                        // The return value tells whether this call paused page-list event updates,
                        // and only then are they re-enabled after the save.
                        bool wasEventDisabled = UpdateAllTabsPageList(2000, 100);

                        string tempfn = Util.GetTempFile(null, ".pdf", true);
                        CurrentDocument.Save(tempfn, GetSaveOptions(null, true));

                        inputDocument.FilePath = tempfn;
                        inputDocument.SetDocumentStream(new FileStream(tempfn, FileMode.Open, FileAccess.Read));

                        if (wasEventDisabled)
                            EnableEventUpdatePageList();
                    }

                    // The type is set to PDF without detection, because this branch only handles
                    // the already opened document.
                    inputDocument.Title = Util.ExtractFileName(CurrentDocument.GetPathToDisplay(), true, "");
                    inputDocument.Input_Type = QuameLor.LTDService.DocType.PDF;
                } else {
                    // An initTask that already carries a FilePath is used as is, with no dialog.
                    // Otherwise, or with no initTask, the user picks a file.
                    inputDocument = (initTask != null) ? initTask : (new VerificationParams());

                    if (string.IsNullOrEmpty(inputDocument.FilePath)) {
                        openFileDialog2.Title = ErrorMessages2.FileDialog_Title_Open_Verify;
                        openFileDialog2.Filter = $"{ErrorMessages2.FileDialog_Verify_AllSupportedFormats}|*.pdf;*.tsr;*.cms;*.p7s;*.txt;*.xml;"
                            + $";*.gsig;*.p7b;*.p7m;*.eml;*.sep;*.vsd;*.vsdx;*.pades|{ErrorMessages2.FileDialog_Documents}|*.pdf;*.tsr|{ErrorMessages2.FileDialog_DataMessages}|*.5mg;*.cms"
                            + $";" +
                            $"*.eml;*.sep;*.txt|{ErrorMessages2.FileDialog_XMLs}|*.xml;*.vsd;*.vsdx|{ErrorMessages2.FileDialog_Containers}|*.zip;*.pades;*.asics;*.asice;*.7z"
                            + $";" +
                            $"*.cme;*.scs;*.scx;*.eec|{ErrorMessages2.FileDialog_P7S}|*.p7s";
                        openFileDialog2.Multiselect = false;

                        Logger.Log("Before openFileDialog.ShowDialog() if no input file path is provided", Logger.Verbosity.Normal);

                        // Clearing FileName stops the dialog from pre-filling the previous pick.
                        openFileDialog2.FileName = "";
                        // Cancelling the dialog returns with no verification.
                        if (openFileDialog2.ShowDialog(this) != DialogResult.OK) {
                            Logger.Log("openFileDialog.ShowDialog()", Logger.Verbosity.Normal);
                            if (initTask != null && initTask.IsValidated) {
                                ExitVerification();
                                DisableLtdMode();
                            }

                            return;
                        }

                        ConvertToRelative();

                        inputDocument.FilePath = openFileDialog2.FileName;
                        inputDocument.Title = Util.ExtractFileName(openFileDialog2.FileName, true, "");
                    }

                    // Type detection uses the path alone, so it runs the same way for a picked
                    // file and for a FilePath supplied through initTask.
                    inputDocument.Input_Type = ConversionOptionsFactory.GetDocType_Detailed(inputDocument.FilePath);

                    Logger.Log($"Detected Input_Type = {inputDocument.Input_Type}", Logger.Verbosity.Normal);

                    // A PDF is first opened in the form by the path-based OpenDocument overload.
                    // On success, this method calls itself with silentMode false, so the now-open
                    // CurrentDocument takes the first branch. If opening fails, the code falls
                    // through to the routing below and no stream is set here.
                    if (inputDocument.Input_Type == QuameLor.LTDService.DocType.PDF) {
                        if (OpenDocument(inputDocument.FilePath, inputDocument.FilePath, null, true)) {
                            OpenDocument(initTask, false, false);
                            return;
                        }
                    } else {
                        string ext = Util.ExtractExtension(inputDocument.FilePath, false);
                        // Office files are passed on as an open read-only stream, not as loaded
                        // bytes.
                        if (Util.IsOfficeExtension(ext)) {
                            inputDocument.SetDocumentStream(File.Open(inputDocument.FilePath, FileMode.Open, FileAccess.Read));
                        } else if (IsSupportedSignatureType(inputDocument.Input_Type)) {
                            // Despite its name, isDetachedCms also records a detached XML
                            // signature. detachTest remembers which of the two checks ran.
                            bool isDetachedCms = false;
                            SignedFileDialog.FileType detachTest = SignedFileDialog.FileType.NotSpecified;
                            try {
                                // The extension is compared with the FileTypeExtensions entry
                                // after dropping that entry's first two characters. Other
                                // signature types skip the detachment check.
                                if (ext.EqualsIgnoreCase(LTDServiceUtil.FileTypeExtensions["CMS"].Substring(2))) {
                                    detachTest = SignedFileDialog.FileType.CMS;
                                    isDetachedCms = Signer.IsCMSDetached(inputDocument.FilePath);
                                    if (isDetachedCms)
                                        Logger.Log("Content is detached, so prompt user for input file ...", Logger.Verbosity.Normal);
                                } else if (ext.EqualsIgnoreCase(LTDServiceUtil.FileTypeExtensions["XML"].Substring(2))
                                    || ext.EqualsIgnoreCase(LTDServiceUtil.FileTypeExtensions["602XML"].Substring(2))) {
                                    detachTest = SignedFileDialog.FileType.XML;
                                    isDetachedCms = Signer.IsXMLDetached(inputDocument.FilePath);
                                    if (isDetachedCms)
                                        Logger.Log("Content is detached, so prompt user for input file ...", Logger.Verbosity.Normal);
                                }
                            } catch (Exception ex) {
                                Logger.Log("Signer.IsXMLDetached exception: " + ex.Message, Logger.Verbosity.Normal);
                            }

                            if (isDetachedCms) {
                                // When ShowDetailDialog is false, a detached file gets no prompt
                                // and is read as it stands.
                                if (ShowDetailDialog) {
                                    Logger.Log("Before PromptUserToLocateCMSContent call ...", Logger.Verbosity.Normal);
                                    var dlg = new SignedFileDialog(inputDocument.FilePath, detachTest, openFileDialog2);
                                    if (dlg.ShowDialog(this) == DialogResult.OK) {
                                        Logger.Log($"InputFilePath: {dlg.InputFilePath}; newDocType: {ConversionOptionsFactory.GetDocType_Detailed(dlg.InputFilePath)}; Contentfile: {dlg.ContentFilePath}", Logger.Verbosity.Normal);
                                        inputDocument.FilePath = dlg.InputFilePath;
                                        // The document type is forced by which check found the
                                        // detachment. Description carries the path of the separate
                                        // content file.
                                        inputDocument.Input_Type = ((detachTest == SignedFileDialog.FileType.XML) ? QuameLor.LTDService.DocType.XML : QuameLor.LTDService.DocType.CMSPKCS7);
                                        inputDocument.Description = dlg.ContentFilePath;
                                        inputDocument.Title = Util.ExtractFileName(inputDocument.FilePath, true, "");
                                    } else {
                                        if (initTask != null && initTask.IsValidated) {
                                            ExitVerification();
                                            DisableLtdMode();
                                        }
                                        return;
                                    }
                                }
                            }
                            // Signature files are loaded fully into memory. StrictMode sends them
                            // to the RetrySigning route below unless the connection-required route
                            // applies first.
                            inputDocument.SetStreamBytes(File.ReadAllBytes(inputDocument.FilePath));
                            inputDocument.StrictMode = true;
                        } else {
                            // Any type that is not PDF, Office or a listed signature type is
                            // rejected with a warning.
                            DialogResult _userSelection = Util.InvokeMessageBox(this, ErrorMessages2.Warning_Verify_InvalidInputFormat, QuameLor.Core.Properties.Resources.Warning,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            if (initTask != null && initTask.IsValidated) {
                                ExitVerification();
                                DisableLtdMode();
                            }

                            return;
                        }
                    }
                }

                // ValidateSignatures follows standaloneMode, which VerifyCore and the recursive
                // PDF call both pass as false.
                if (inputDocument != null)
                    inputDocument.ValidateSignatures = standaloneMode;

                // Route 1 is connection-required mode while online. It forces strict mode and
                // caching and reports through ShowSignatureDialog.
                if (ConnectionRequired && !QuameLor.Core.Common.Connection.IsOffline) {
                    inputDocument.StrictMode = true;
                    inputDocument.AllowCaching = true;
                    inputDocument.Callback = new VerificationParams.VerificationCallback(ShowSignatureDialog);

                    // An encrypted document with a user password is refused before any request is
                    // sent, and its stream is disposed first.
                    if (CurrentDocument != null && QuameLor.Core.Common.DocSecurity != null
                        && QuameLor.Core.Common.DocSecurity.IsSecured && QuameLor.Core.Common.DocSecurity.HasUserPass) {
                        DialogResult warning = Util.ShowMessage(this, ErrorMessages2.Warning_SignatureVerification_EncryptedDocument,
                            ErrorMessages2.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                        inputDocument.Input_DocumentStream?.Dispose();
                        if (initTask != null && initTask.IsValidated) {
                            ExitVerification();
                            DisableLtdMode();
                        }
                        return;
                    }

                    InitiateVerifyButtonClick(null);
                } else if (inputDocument.StrictMode) {
                    if (inputDocument != null)
                        inputDocument.Callback = new VerificationParams.VerificationCallback(RetrySigning);
                    InitiateVerifyButtonClick(null);
                } else {
                    // Route 3 uses the ContinueSigning callback and passes ExitVerification to
                    // StartVerification as its completion step.
                    if (inputDocument != null)
                        inputDocument.Callback = new VerificationParams.VerificationCallback(ContinueSigning);
                    StartVerification(ExitVerification);
                }

            } catch (Exception e) {
                // Any exception above ends in a detailed error dialog. ExitVerification always
                // runs here, and DisableLtdMode only for a validated initTask.
                Logger.Log("Exception in Validate(): " + e.ToString(), Logger.Verbosity.Normal);
                DialogResult result = ShowDetailedMessage(ErrorMessages2.Error_Verify, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), e.ToString(),
                    DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);

                ExitVerification();
                if (initTask != null && initTask.IsValidated)
                    DisableLtdMode();
            }
        }

        void ExitVerification() {
            Logger.Unindent(1);
            Logger.Log("Ended Validate()", Logger.Verbosity.Normal);
        }

        /// <summary>
        /// These are the types that the file-based branch reads as raw bytes with strict mode.
        /// Types that are neither PDF, Office nor listed here are rejected.
        /// </summary>
        bool IsSupportedSignatureType(QuameLor.LTDService.DocType docType) => docType == QuameLor.LTDService.DocType.CMSPKCS7 ||
            docType == QuameLor.LTDService.DocType.XML ||
            docType == QuameLor.LTDService.DocType.ASiC_E_XAdES || docType == QuameLor.LTDService.DocType.ASiC_S_CAdES || docType == QuameLor.LTDService.DocType.XML602FORM;

        private void OnVerifyClicked(object sender, EventArgs e) {
            Logger.Log(nameof(OnVerifyClicked) + " clicked!", Logger.Verbosity.Normal);
            VerifyCore();
        }

        private void VerifyCore() {
            // Holding Ctrl while clicking turns on silent mode, unless ConnectionRequired is set.
            // For example, a Ctrl+click with a PDF open skips that PDF and opens the file picker,
            // because initTask is null and so FilePath is empty.
            bool silentMode = !ConnectionRequired && Control.ModifierKeys == Keys.Control;
            OpenDocument(null, silentMode, false);
        }

        /// <summary>
        /// This legacy handler goes to the visual signature area flow instead of verification.
        /// </summary>
        [Obsolete]
        private void OnLegacyVerifyClick(object sender, EventArgs e) {
            ShowSignatureArea();
        }

        private void ShowSignatureArea() {

            // The connection check runs only when ConnectionRequired is false, and a failed check
            // cancels area mode.
            if (!ConnectionRequired) {
                if (!AppSettings.CheckConnection(true, this)) {
                    CancelSignatureArea();
                    return;
                }
            }

            // When the area tool has no value yet, a time-stamp file is loaded as a PDFDocEx to
            // select a certificate and check modify permission. A missing file, a failed
            // selection, a read-only document or an exception all cancel area mode.
            if (ActiveAreaTool != null) {
                if (ActiveAreaTool.GetValue() == null) {
                    string timeStampFile = GetTimeStampFile();
                    if (timeStampFile == null) {
                        CancelSignatureArea();
                        return;
                    }

                    try {
                        PDFDocEx tmp = new PDFDocEx(timeStampFile, null, true);

                        if (!SelectCertificate(tmp, tmp.Source, false, ActiveRibbon.RIBBON_TAB_NOCHANGE, false)) {
                            DialogResult result = Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_OpenFile_Exception, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error),
                                MessageBoxButtons.OK, MessageBoxIcon.Error, false);
                            CancelSignatureArea();
                            return;
                        }

                        if (QuameLor.Core.Common.DocSecurity != null) {
                            if (!QuameLor.Core.Common.DocSecurity.CanModify()) {
                                DialogResult result = new ReadOnlyNoticeDialog(false).ShowDialog(this);
                                CancelSignatureArea();
                                return;
                            }
                        }
                    } catch (Exception ex) {
                        ShowDetailedMessage(QuameLor.Core.Properties.Resources.Error_OpenFile_Exception, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), ex.ToString(),
                            DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
                        CancelSignatureArea();
                        return;
                    }
                }
            }

            // Area mode starts only from an idle state or text selection. In any other mode, the
            // whole block is skipped.
            if (CurrentAreaMode == DocumentCreator.AreaMode.Nothing || CurrentAreaMode == DocumentCreator.AreaMode.NotSpecified || CurrentAreaMode == DocumentCreator.AreaMode.SelectTextByArea) {

                // A PDF/A part 3 document switches the session to no-transparency images. The
                // session context is created here if none exists yet.
                if (CurrentDocument.GetXMP().PdfADesc.Part != null) //this is how we detect a PDF/A document
                    if (CurrentDocument.GetXMP().PdfADesc.Part.Equals(@"3")) {
                        if (sessionContext == null)
                            sessionContext = new SessionContext(SessionContext.DialogMode.VisualizedSignature);
                        sessionContext.Mode = SessionContext.PDFAImageMode.NoTransparency;
                    }

                Logger.Log("Visualize Signature Button", Logger.Verbosity.Normal);
                RibbonButtonEvents(aboutButton, ribbonButtonList);
                // If the area can't be created, the create button is restored and the mode stays
                // unchanged.
                if (!CreateSignatureArea(null)) {
                    RestoreCreateButton();
                    return;
                }
                // In SPECV1 mode, the visual signature settings decide whether manual placement
                // goes on. If they load with no rectangle errors, the rectangles are reset and the
                // method returns before entering Signature mode. If they have errors, answering No
                // resets them and returns, while Yes continues.
                if (QuameLor.Core.Common.SpecMode.Equals(QuameLor.Core.SpecialMode.SPECV1)) {
                    QuameLor.Core.VisualSignatureParams vsParams = QuameLor.Core.VisualSignatureParams.Load(null);
                    if (vsParams.LoadFailure == null) {
                        string error_desc = vsParams.GetRectangleErrors();
                        if (!String.IsNullOrEmpty(error_desc)) {
                            Logger.Log(QuameLor.Core.Properties.Resources.Error_SignatureConfigFile_ValueErrors + error_desc, Logger.Verbosity.Normal);
                            DetailedMessageDlg dlg = new DetailedMessageDlg(ErrorMessages2.Warning_SignatureConfigFile_InvalidArea, QuameLor.Core.Util.CreateMsgBoxTitle(ErrorMessages2.Warning),
                                error_desc, DetailedMessageDlg.DMButtons.YesNo, MessageBoxIcon.Warning);
                            if (dlg.ShowDialog() == DialogResult.No) {
                                ResetVisualRectangles(vsParams, null);
                                return;
                            }
                        } else {
                            Logger.Log($"ResetVisualRectangles: no errors", Logger.Verbosity.Normal);
                            ResetVisualRectangles(vsParams, null);
                            return;
                        }
                    } else {
                        Logger.Log($"Failed to load {QuameLor.Core.VisualSignatureParams.VIS_PARAM_FILE} vsParams", Logger.Verbosity.Normal);
                        DialogResult userCmd = Util.ShowMessage(this, string.Format(QuameLor.Core.Properties.Resources.Error_SignatureConfigFile_Read, QuameLor.Core.VisualSignatureParams.VIS_PARAM_FILE),
                            QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), MessageBoxButtons.YesNo, MessageBoxIcon.Error, false);

                        // After a load failure, No restores the create button and stops, while Yes
                        // continues into manual placement.
                        if (userCmd == DialogResult.No) {
                            RestoreCreateButton();
                            Logger.Log("RestoreCreateButton()", Logger.Verbosity.Normal);
                            return;
                        }
                    }
                }

                Logger.Log("Enter visualized signature area mode", Logger.Verbosity.Normal);

                // Mode entry runs in this order: layout for Signature mode, focus to the area
                // tool, then the mode field, and finally a cursor update that reads the new mode.
                ApplyAreaModeLayout(DocumentCreator.AreaMode.Signature);
                ActiveAreaTool.Focus();

                CurrentAreaMode = DocumentCreator.AreaMode.Signature;
                ActiveAreaTool.UpdateCursor(CurrentAreaMode);
            }
        }
    }
}
