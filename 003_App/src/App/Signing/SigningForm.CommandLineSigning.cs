/*
 * Drives signing from command-line arguments and runs the queued document commands of the
 * SigningForm. RunFromArguments checks the input PDF and builds signing and certificate-dialog
 * options from the arguments. It then either sends a ConvertRequest to Signit (preview mode) or
 * opens a temporary copy and calls RetrievePDF with a SignJob callback. PrepareSigning reads
 * visual-signature and SharePoint options, subscribes OnCertificateSelected to SignCompleted and
 * asks Signit for a PDF/A-2b conversion. In EGovernmentPortugal mode that handler fills
 * documentOptions and uploads through convertWorker, either directly or after ShowUploadDialog.
 * HandleSelectedItem takes commands from printerState one at a time and dispatches them.
 */
using QuameLor.Core;
using static QuameLor.Core.CertDlg;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SBX509;
using static QuameLor.Core.CertDlg.CertDlgOptions;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Options are read from index 2 onward, so the first two arguments are never treated as
        /// options here. Each validation failure sets mCloseOptions to AFTER_EXTERNAL_SIGN and
        /// returns before any signing starts.
        /// </summary>
        private void RunFromArguments(string[] aArgs)
        {
            // The SignJob in the non-preview branch reaches the signing parameters through this
            // session's signParams.
            SignSession dlg = new SignSession();
            dlg.ownerForm = this;

            // The fingerprint check runs only when ConnectionRequired is false; a false result
            // clears the app and stops the run.
            if (!ConnectionRequired)
            {
                if (!AppSettings.QuitIfNoFingerprint(true, this))
                {
                    ClearApp();
                    return;
                }
            }

            // The form is hidden before any of the error message boxes below are shown with it as
            // owner.
            this.Visible = false;

            isDirty = true;

            if (!File.Exists(inputFilePath))
            {
                Logger.Log(Resources.Error_InvalidInputFile + inputFilePath + Resources._is_invalid_, Logger.Verbosity.BASIC);
                Util.ShowMessage(this, String.Format(Resources.Error_InvalidInputFile, inputFilePath), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                return;
            }

            // Only files that GetDocType_General classifies as PDF go on; any other type is logged
            // and reported as an error.
            if (Util.GetDocType_General(inputFilePath) != DocTypeGeneral.PDF)
            {
                Logger.Log(Resources.Error + Resources.Error_InputDocument_NotPDF, Logger.Verbosity.BASIC);
                DialogResult dialogResult = Util.ShowMessage(this, Resources.Error_InputDocument_NotPDF, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                return;
            }

            // Command-line defaults: exit when done, no Office preview, and the input file is
            // deleted once signing finishes.
            DocumentSigningParams lDocParams = new DocumentSigningParams();
            dlg.signParams = lDocParams;
            lDocParams.InputFile = inputFilePath;
            lDocParams.ExitWhenFinished = true;
            lDocParams.ShowOfficePreview = false;
            lDocParams.DefaultFileName = Util.ExtractFileName(inputFilePath, true, "");
            lDocParams.DeleteInputWhenFinished = true;
            // The certificate dialog starts topmost, lists native HSM certificates and has time
            // stamping unchecked until -Visualize forces it on.
            CertDlgOptions lCertDlgOptions = new CertDlgOptions(DialogConfiguration.Default);
            lCertDlgOptions.MakeTopMost = true;
            lCertDlgOptions.TimeStampCheckbox.Checked = false;
            lCertDlgOptions.AllowNativeHSMCertificatesListing = true;

            bool lPromptDisplayPDFOuput = false;
            bool lVisualize = false;

            // Example: arguments x, y, -Visualize, out give lVisualize true, a checked and locked
            // time-stamp box, and DefaultSavePath "out". Only the first argument without a leading
            // dash becomes the save path; later ones and unknown dash options are ignored.
            for (int i = 2; i < aArgs.Length; i++)
            {
                if (aArgs[i].EqualsIgnoreCase("-Visualize"))
                {
                    lVisualize = true;
                    lCertDlgOptions.TimeStampCheckbox.Checked = true;
                    lCertDlgOptions.TimeStampCheckbox.Enabled = false;
                }
                else if (aArgs[i].EqualsIgnoreCase("-PreviewSigningResult"))
                {
                    lPromptDisplayPDFOuput = true;
                    lDocParams.PromptDisplayPDFOutputInSigner = false;
                    // In preview mode the parameters carry no input file; the path is passed to
                    // ConvertRequest directly.
                    lDocParams.InputFile = null;
                }
                else
                {
                    if (string.IsNullOrEmpty(lDocParams.DefaultSavePath))
                    {
                        if (!aArgs[i].StartsWith("-"))
                            lDocParams.DefaultSavePath = aArgs[i];
                    }
                }
            }

            lDocParams.CertDlgOptions = lCertDlgOptions;

            // Without a full licence either option aborts after showing the licensing info; both
            // log lines are written when both options are given.
            if (!AppSettings.IsFullLicense() && (lPromptDisplayPDFOuput || lVisualize))
            {
                if (lVisualize)
                {
                    Logger.Log(Resources.Log_VisualizeNotAllowedWithoutLicence, Logger.Verbosity.BASIC);
                }
                if (lPromptDisplayPDFOuput)
                {
                    Logger.Log(Resources.Log_OptionPreviewSigningResultNotAvailableInDemoMode, Logger.Verbosity.BASIC);
                }
                AppSettings.ShowLicencingInfoExpiredLicence(this);
                mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                return;
            }
            if (lPromptDisplayPDFOuput)
            {
                // Declining the expiration warning returns without setting mCloseOptions, unlike
                // the other early exits.
                if (!AppSettings.ConfirmExpirationWarning(true, this))
                {
                    return;//cancel
                }
            }

            if (lPromptDisplayPDFOuput)
            {
                Signit(new ConvertRequest(inputFilePath, inputFilePath, null, null, lDocParams, true, false));
            }
            else
            {
                SignJob lPDFToBeSigned = new SignJob();
                lPDFToBeSigned.parentState = dlg;

                // Signing works on a writable temporary copy, so PDFDocEx never opens the caller's
                // input file.
                string lInputTempPath = Util.GetTempFile_Display(true, ".pdf");
                Util.CopyFile(inputFilePath, lInputTempPath, true);
                bool success = Util.SetReadOnly_Safe(lInputTempPath, false, false);
                lPDFToBeSigned.document = new PDFDocEx(lInputTempPath, null, true);

                // signatureLog is created once and reset on later runs, then tied to the original
                // input path rather than to the temporary copy.
                if (signatureLog == null)
                {
                    signatureLog = new WSSignatureLogInfo();
                }
                else
                {
                    signatureLog.Reset();
                }
                signatureLog.SetInputFile(inputFilePath, null);

#pragma warning disable CS0612 // Type or member is obsolete
                RetrievePDF(lPDFToBeSigned.document, null, lPDFToBeSigned.parentState.signParams, lPDFToBeSigned.OnSignPdfCompleted);
#pragma warning restore CS0612 // Type or member is obsolete
            }
        }

        /// <summary>
        /// Returns false when validation fails and true once the request is handed to Signit; the
        /// chosen certificate arrives later through SignCompleted.
        /// </summary>
        private bool PrepareSigning(string[] aArgs)
        {
            if (!ConnectionRequired)
            {
                if (!AppSettings.QuitIfNoFingerprint(true, this))
                {
                    ClearApp();
                    return false;
                }
            }

            if (!File.Exists(inputFilePath))
            {
                Logger.Log(Resources.Error_InvalidInputFile + inputFilePath + Resources._is_invalid_, Logger.Verbosity.BASIC);
                DialogResult dialogResult = Util.ShowMessage(this, String.Format(Resources.Error_InvalidInputFile, inputFilePath), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                return false;
            }

            // In EGovernmentPortugal mode visual parameters start from Load(null); a -Visualize
            // path replaces them, and elsewhere they stay null.
            QuameLor.Core.VisualSignatureParams lVP = null;
            
            if (Common.SpecMode == SpecialMode.EGovernmentPortugal)
            {
                lVP = VisualSignatureParams.Load(null);
            }

            // Each value option consumes the next argument only if it exists and has no leading
            // dash; the i = i + 1 inside the index skips it. Example: a, b,
            // -SharePointTargetFolder, Docs sets TargetFolder to "Docs/" and leaves i at 3, ending
            // the loop.
            for (int i = 2; i < aArgs.Length; i++)
            {
                if (aArgs[i].EqualsIgnoreCase("-Visualize"))
                {
                    if (i + 1 < aArgs.Length)
                    {
                        if (!aArgs[i + 1].StartsWith("-"))
                        {
                            lVP = QuameLor.Core.VisualSignatureParams.Load(aArgs[i = i + 1]);
                        }
                    }
                }
                else if (aArgs[i].EqualsIgnoreCase("-SharePointOptions"))
                {
                    if (i + 1 < aArgs.Length)
                    {
                        if (!aArgs[i + 1].StartsWith("-"))
                        {
                            if (documentOptions == null)
                            {
                                documentOptions = new SharePointUpload.UploadOptions();
                            }
                            // A load failure is shown to the user but parsing continues, and
                            // documentOptions stays non-null.
                            try
                            {
                                documentOptions.Load(aArgs[i = i + 1]);
                            }
                            catch (Exception ex)
                            {
                                DialogResult dr = Util.ShowMessage(this, ex.Message, ErrorMessages2.Error_SharePoint_LoadAuth, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
                else if (aArgs[i].EqualsIgnoreCase("-SharePointTargetFolder"))
                {
                    if (i + 1 < aArgs.Length)
                    {
                        if (!aArgs[i + 1].StartsWith("-"))
                        {
                            if (documentOptions == null)
                            {
                                documentOptions = new SharePointUpload.UploadOptions();
                            }
                            documentOptions.TargetFolder = aArgs[i = i + 1];
                            // A non-blank folder always ends with "/"; "Docs" becomes "Docs/" and
                            // "Docs/" is left as is.
                            if (!string.IsNullOrWhiteSpace(documentOptions.TargetFolder))
                            {
                                if (!documentOptions.TargetFolder.EndsWith(@"/"))
                                    documentOptions.TargetFolder += @"/";
                            }
                        }
                    }
                }
            }
            // Any SharePoint option makes a target folder mandatory, so -SharePointOptions alone
            // works only if the loaded options supply TargetFolder.
            if (documentOptions != null)
            {
                if (string.IsNullOrWhiteSpace(documentOptions.TargetFolder))
                {
                    Logger.Log(Resources.Error_SharePoint_NoTargetFolderSpecified, Logger.Verbosity.BASIC);
                    DialogResult lDR = Util.ShowMessage(this, ErrorMessages2.Error_SharePoint_NoTargetFolderSpecified, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    mCloseOptions = AppCloseType.AFTER_EXTERNAL_SIGN;
                    return false;
                }
            }

            // Each successful call adds one more subscription of OnCertificateSelected.
            SignCompleted += OnCertificateSelected;

            // Unlike RunFromArguments, the form stays open and the input file is kept;
            // visualization is always on, even when lVP is null.
            DocumentSigningParams lDocParams = new DocumentSigningParams();
            lDocParams.InputFile = inputFilePath;
            lDocParams.ExitWhenFinished = false;
            lDocParams.ShowOfficePreview = false;
            lDocParams.DefaultFileName = Util.ExtractFileName(inputFilePath, true, "");
            lDocParams.DeleteInputWhenFinished = false;

            lDocParams.Visualize = true;
            lDocParams.VisualizationAttributes = lVP;

            // The input is converted to PDF/A-2b with OCR off before signing.
            QuameLor.LTDService.ConvertOptions lConvertOptions = new QuameLor.LTDService.ConvertOptions() { PdfFormat = QuameLor.LTDService.PdfFormat.PDF_A_2b, EnableOCR = false };

            Signit(new ConvertRequest(inputFilePath, inputFilePath, null, lConvertOptions, lDocParams, true, false));

            return true;
        }

        /// <summary>
        /// Called through SignCompleted; only EGovernmentPortugal mode does anything beyond
        /// creating the session.
        /// </summary>
        private void OnCertificateSelected(bool aPDFPrepared, string aPDFPath, TElX509Certificate aMatchingCert, object aState)
        {
            CertificateSignSession lSession = new CertificateSignSession();
            lSession.ownerForm = this;
            lSession.userState = aState;

            if (Common.SpecMode == SpecialMode.EGovernmentPortugal)
            {
                // An unprepared PDF closes Instance with DialogResult.Ignore and
                // ConformanceAccepted set to false.
                if (!aPDFPrepared)
                {
                    ConformanceAccepted = false;
                    Instance.DialogResult = DialogResult.Ignore;
                    Instance.Close();
                    return;
                }

                // The worker is created once, so its DoWork and completion handlers stay bound to
                // the session created on the first call.
                if (convertWorker == null)
                {
                    convertWorker = new BackgroundWorker();
                    convertWorker.DoWork += lSession.DoUpload;
                    convertWorker.RunWorkerCompleted += lSession.OnUploadCompleted;
                }

                if (documentOptions == null)
                {
                    documentOptions = new SharePointUpload.UploadOptions();
                }
                documentOptions.SourceFile = aPDFPath;

                // The upload property text combines signer and issuer common names with a validity
                // time. That time is CertValidTo from the last time-stamp response when available,
                // otherwise the certificate's ValidTo. It is passed through GetAdobeLikeTime and
                // formatted with the invariant culture.
                string lFormat = StringTable.GetString2(79925);
                string lSignerName = aMatchingCert.GetCertDisplayName(1, CertDisplayNameOptions.CommonName);
                TName lIssuer = aMatchingCert.IssuerName;
                DateTimeOffset lValidTo;
                string lMessage = string.Format(lFormat, lSignerName, lIssuer.CommonName);
                if (Common.Signer != null && Common.Signer.LastTSResponseAttributes != null)
                {
                    lValidTo = Common.Signer.LastTSResponseAttributes.CertValidTo;
                }
                else
                {
                    lValidTo = aMatchingCert.ValidTo;
                }
                DateTimeOffset lAdobeTime = QuameLor.Core.Signer.GetAdobeLikeTime(lValidTo);
                lMessage = string.Concat(lMessage, StringTable.GetString2(3475), lAdobeTime.ToString(StringTable.GetString2(79944), CultureInfo.InvariantCulture));
                documentOptions.SetProperty(StringTable.GetString2(79991), lMessage);

                // The target name always ends in .pdf: "report.docx" becomes "report.pdf", while
                // "report.PDF" is kept because the check ignores case.
                documentOptions.TargetFileName = defaultFileName;
                if (!".pdf".Equals(Util.ExtractExtension(defaultFileName, false), StringComparison.OrdinalIgnoreCase))
                {
                    documentOptions.TargetFileName = Path.ChangeExtension(defaultFileName, ".pdf");
                }

                // With interactive authentication the upload waits for the dialog, which starts
                // the worker itself.
                if (documentOptions.AuthMode == SharePointAuthMode.Interactive)
                {
                    ShowUploadDialog();
                    return;
                }

                // The upload starts only when the worker is idle; otherwise this call uploads
                // nothing.
                if (!convertWorker.IsBusy)
                {
                    ShowWait(ErrorMessages2.WebAPI_Uploading_Document, false, null);
                    convertWorker.RunWorkerAsync(documentOptions);
                }
            }
        }

        /// <summary>
        /// Takes one command from printerState; a null state or an empty queue ends here. Only a
        /// successful OpenCommand recurses to take the next command at once, and unrecognized
        /// commands are logged and ignored.
        /// </summary>
        private void HandleSelectedItem()
        {
            XmlValueNode lCommand = printerState?.TakeNextCommand();
            if (lCommand == null)
            {
                return;
            }

            Logger.Log(string.Format(StringTable.GetString2(80030), lCommand), Logger.Verbosity.BASIC);

            if (lCommand is OpenCommand lOpen)
            {
                if (OpenDocument(lOpen.Param, lOpen.Param, null, false))
                {
                    HandleSelectedItem();
                }
            }
            else if (lCommand is TimeStampCommand lTimeStamp)
            {
                TimeStampDocument(lTimeStamp, null);
            }
            else if (lCommand is SignCommand lSign)
            {
                SignDocument(lSign, null);
            }
            else if (lCommand is SaveCommand lSave)
            {
                // A blank parameter saves in place; any other value is handled as Save As.
                if (string.IsNullOrWhiteSpace(lSave.Param))
                {
                    SaveDocument(lSave, null);
                }
                else
                {
                    SaveDocumentAs(lSave, null);
                }
            }
            else if (lCommand is OcrCommand lOcr)
            {
                RunOcr(lOcr, null);
            }
            else if (lCommand is CompressCommand lCompress)
            {
                CompressDocument(lCompress, null);
            }
            else if (lCommand is CloseCommand)
            {
                CloseDocument(lCommand, null);
            }
            else if (lCommand is ExitCommand)
            {
                ClearApp();
            }
        }

        /// <summary>
        /// Fills the dialog from documentOptions when present, and cancelling returns without
        /// uploading. Relies on convertWorker having been created in OnCertificateSelected.
        /// </summary>
        private void ShowUploadDialog()
        {
            SharePointUploadDialog lDialog = new SharePointUploadDialog();
            if (documentOptions != null)
            {
                lDialog.FolderUrl = documentOptions.TargetFolder;
                lDialog.UserName = documentOptions.Login;
                lDialog.Password = documentOptions.Password;
                lDialog.FileName = documentOptions.TargetFileName;
            }

            if (lDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            if (!convertWorker.IsBusy)
            {
                ShowWait(ErrorMessages2.WebAPI_Uploading_Document, false, null);
                if (documentOptions == null)
                {
                    documentOptions = new SharePointUpload.UploadOptions();
                }
                // Values confirmed in the dialog overwrite the stored upload options before the
                // background upload starts.
                documentOptions.TargetFileName = lDialog.FileName;
                documentOptions.TargetFolder = lDialog.FolderUrl;
                documentOptions.Login = lDialog.UserName;
                documentOptions.Password = lDialog.Password;
                convertWorker.RunWorkerAsync(documentOptions);
            }
        }

    }//SigningForm
}//namespace App.Signing
