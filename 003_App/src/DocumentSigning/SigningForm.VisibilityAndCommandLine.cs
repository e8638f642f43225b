/*
 * Decides which parts of the signing form are visible and turns the program's command-line
 * arguments into actions. ApplyVisibilityState recomputes the setup-check flag, hides or shows
 * status controls and, in non-compact mode, may run a server check. ProcessCommandLine first marks
 * the app as externally invoked, then branches on the argument count. A single argument is read as
 * a custom URL, a web API or anonymization switch, or a file path. Two or more arguments name a
 * command plus a path, and most commands hand off to a dedicated Run method. The two methods share
 * form state such as isClosing, mCloseOptions, WebApiData and the compact mode held by
 * AppController.
 */
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.ContainersAndProviders;
using QuameLor.Core.CsCode;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.DirMonitor;
using QuameLor.Core.DocInfo;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.LocalZFO;
using QuameLor.Core.LongTermDocsPanel;
using QuameLor.Core.ProxyUtils;
using QuameLor.LTD_PDF_STS;
using QuameLor.LTDService;
using QuameLor.NowSign;
using QuameLor.Signing;
using Microsoft.SharePoint.Client;
using nsoftware.SecureBlackbox;
using Dalvavia.Signing;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace DocumentSigning
{
    public partial class SigningForm : QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Static, so it is shared by every SigningForm instance; ApplyVisibilityState enables the
        /// document controls only while it is non-null.
        /// </summary>
        public static QuameLor.Core.PDFDocEx CurrentDocument;

        /// <summary>
        /// Set to MISSING by the -BATCH command when the chosen PDF has no signatures.
        /// </summary>
        VisSignAwareness mVisSignAw;
        /// <summary>
        /// Set to WEBAPI by each web API command-line branch.
        /// </summary>
        AppCloseType mCloseOptions;
        /// <summary>
        /// Taken from WebApiData.NoGUICompliant in the web API branches, and forced to true by
        /// -OPENCONTEXT in batch mode.
        /// </summary>
        bool isClosing;
        public QuameLor.Core.PELDERIA.FormAnonymizeData AnonymizeData;
        public QuameLor.Core.CustomUrlScheme.WebAPI.WebAPIData WebApiData;

        /// <summary>
        /// Set only after a server check has run in ApplyVisibilityState.
        /// </summary>
        bool closeRequested;
        /// <summary>
        /// Holds args[1] for every command that has two or more arguments; -BATCH uses it as both
        /// the input path and the output path.
        /// </summary>
        string secondaryPath;

        public System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        ToolStripProgressBar progressBar2;

        /// <summary>
        /// Refreshes control visibility from the current setup, document and compact-mode state;
        /// showServerCheck lets the caller allow or suppress the server check.
        /// </summary>
        void ApplyVisibilityState(bool showServerCheck)
        {
            // Recomputed on each call; it is false whenever no proxy is configured, so the status
            // label is then shown.
            AppController.CheckingSetup = AppController.Proxy != null && AppController.Proxy.IsSetupCheckRequired();
			Logger.Log("called; Common.CheckingSetup: ", Logger.Verbosity.Verbose99);

            UpdateDocumentControls(CurrentDocument != null);
			progressBar2.Visible = false;

            // In VisibleReadOnly mode the status label is left as it is; otherwise it is hidden
            // while a setup check is pending.
            if (QuameLor.Core.Common.SpecMode != SpecialMode.VisibleReadOnly)
            {
                StatusLabel.Visible = !AppController.CheckingSetup;
            }

            // Any compact mode skips the server check entirely and only logs which mode is active.
            if (AppController.GetCompactMode() == AppController.CompactMode.NONE)
            {
                if (!AppController.CheckingSetup && showServerCheck)
                {
                    // A hidden form returns here before any server check, so no check dialog is
                    // attached to an invisible window.
                    if (!this.Visible)
                    {
                        Logger.Log("Form is hidden, exiting...", Logger.Verbosity.Verbose99);
                        return;
                    }

                    // Simple logins never trigger the check; for other login types a null proxy
                    // passes a null URL to CheckServer.
                    if (QuameLor.Core.Common.UserData.Type != QuameLor.Core.CurrentUserData.LoginType.Simple)
                    {
                        CheckServer(AppController.Proxy?.GetServerUrl());
                        this.closeRequested = true;
                    }
                }
            }
            else
            {
                Logger.Log("Compact mode is set to " + AppController.GetCompactMode().ToString(), Logger.Verbosity.Verbose99);
            }
        }

        /// <summary>
        /// Parses the process arguments and starts the matching workflow; for a null or empty array
        /// only the external-invocation flag is set.
        /// </summary>
        void ProcessCommandLine(String[] args)
        {
            Logger.Log("Called...", Logger.Verbosity.Verbose99);
            QuameLor.Core.Common.SetInvokedExternally();
            if (args == null || args.Length == 0)
            {
                Logger.Log("Command line parameters were not found...", Logger.Verbosity.Verbose99);
                return;
            }

            SplashManager.ShowStatus(UiStrings.Splash_Parameters);
            Logger.Log("Command line parameters: \"" + String.Join("\", \"", args) + "\"", Logger.Verbosity.Verbose99);

            // Dispatch order matters: an ltd: URL is recognised before any file test, and a switch
            // whose WebApiData is missing falls through to the file-exists test and is reported as
            // a missing file.
            if (args.Length == 1)
            {
                if (args[0].StartsWith("ltd:", StringComparison.OrdinalIgnoreCase))
                {
                    // Matched case-insensitively, so "LTD:" and "ltd:" both go to the URL handler.
                    HandleCustomUrl(args[0]);
                }
                else if (args[0].EqualsIgnoreCase("-APPCLOSED") && WebApiData != null)
                {
                    // The mode switch and close type are set before the sign data is opened; a
                    // WebApiData of another type reaches OpenWebApiSignData as null.
                    this.isClosing = WebApiData.NoGUICompliant;
                    SetVisualMode(false);
                    AppController.SetCompactMode(AppController.CompactMode.IO);
                    mCloseOptions = AppCloseType.WEBAPI;

                    OpenWebApiSignData(WebApiData as WebAPISignData);
                }
                else if (args[0].EqualsIgnoreCase("-BATCHCLOSED") && WebApiData != null)
                {
                    this.isClosing = WebApiData.NoGUICompliant;

                    SetVisualMode(false);
                    AppController.SetCompactMode(AppController.CompactMode.IO);
                    mCloseOptions = AppCloseType.WEBAPI;

                    // The downloading-message callback is attached only when the cast succeeds,
                    // and before OpenWebApiBatchData runs so that it is already in place.
                    WebAPIBatchData batchData = WebApiData as WebAPIBatchData;
                    if (batchData != null)
                    {
                        batchData.OnBatchInputXMLObtained = ShowDownloadingMessage;
                    }
                    OpenWebApiBatchData(batchData);
                }
                else if (args[0].EqualsIgnoreCase("-ANONYMIZE"))
                {
                    // Without anonymization data the form closes with DialogResult.Ignore after
                    // the error message.
                    if (AnonymizeData == null)
                    {
                        Logger.Log("CommandLine performed anonymization but anonymization data were not found.", Logger.Verbosity.Verbose99);
                        var result = QuameLor.Core.Util.ShowMessage(this, UiStrings.Error_PELDERIA_Anonymize_NoData, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.DialogResult = DialogResult.Ignore;
                        this.Close();
                        return;
                    }

                    // The compact mode is set before the document is built from the in-memory PDF
                    // bytes.
                    AppController.SetCompactMode(AppController.CompactMode.CHROME_NATIVE_MESSAGING);

                    QuameLor.Core.PDFDocEx anonymizeDocument = new QuameLor.Core.PDFDocEx(AnonymizeData.PDFData, AnonymizeData.PDFData.Length, null, true);

                    // XFA forms are not supported
                    if (anonymizeDocument.IsXFA())
                    {
                        // XFA documents also end with DialogResult.Ignore and a closed form.
                        var result = QuameLor.Core.Util.ShowMessage(this, UiStrings.Warning_XFA, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.DialogResult = DialogResult.Ignore;
                        this.Close();
                        return;
                    }

                    // The anonymize area mode is entered only when the import succeeds, with all
                    // ribbons hidden.
                    if (ImportDocument(anonymizeDocument, null, false, ActiveRibbon.RIBBON_HIDE_ALL, true))
                    {
                        SetAreaMode(AreaOptions.AreaMode.FormAnonymize);
                    }
                }
                else if (File.Exists(args[0]))
                {
                    // The context keeps the form and path so the background analysis can report
                    // back to this form.
                    LocalZfoContext captureContext = new LocalZfoContext();
                    captureContext.OwnerForm = this;
                    captureContext.FilePath = args[0];
                    // The extension check ignores case, so "MESSAGE.ZFO" also counts as a ZFO
                    // file.
                    if (captureContext.FilePath.EndsWith(".zfo", StringComparison.OrdinalIgnoreCase))
                    {
                        // A missing user record is treated the same as having no ISDS access:
                        // warn, then exit.
                        if (QuameLor.Core.Common.UserData == null || !QuameLor.Core.Common.UserData.CanAccessISDS())
                        {
                            QuameLor.Core.Util.ShowMessage(this, UiStrings.Warning_ISDS_AccessRestricted, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            ExitApplication();
                            return;
                        }
                        // Handlers are attached before RunWorkerAsync; the method then returns at
                        // once, and the analysis and its completion continue on the worker while
                        // the wait message stays up.
                        BackgroundWorker lbLocalZFO = new BackgroundWorker();
                        lbLocalZFO.DoWork += captureContext.AnalyzeZfo;
                        lbLocalZFO.RunWorkerCompleted += captureContext.AnalyzeZfoCompleted;
                        ShowWaitMessage(UiStrings.Message_Wait_LocalZFO_Analysing, false);
                        lbLocalZFO.RunWorkerAsync();
                        return;
                    }
                    else
                    {
                        // A file that is not a PDF only produces a warning here; the method
                        // returns without opening anything.
                        if (!QuameLor.Core.Signer.IsPDF(captureContext.FilePath, false, false))
                        {
							Logger.Log("File is not PDF, ending application...", Logger.Verbosity.Verbose99);
                            QuameLor.Core.Util.ShowMessage(this, String.Format(UiStrings.Warning_Document_NotPDF, QuameLor.Core.Util.ExtractFileName(captureContext.FilePath, true)), QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Warning), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }

                        bool hasEmbeddedOriginal;
                        // The preprocessed copy is what gets opened, while the original path is
                        // passed alongside it; hasEmbeddedOriginal is not read afterwards.
                        String preprocessedPath = QuameLor.Core.Signer.PreprocessPDF(captureContext.FilePath, out hasEmbeddedOriginal);

                        // FinishOpening runs only after a successful open.
                        if (OpenDocumentFile(preprocessedPath, captureContext.FilePath, false))
                        {
                            FinishOpening();
                            return;
                        }
                    }
                }
                else
                {
					Logger.Log("Specified file \"" + args[0] + "\" does not exist, ending application...", Logger.Verbosity.Verbose99);
                    QuameLor.Core.Util.ShowMessage(this, String.Format(QuameLor.Core.Properties.Resources.Error_OpenFile_NotFound, args[0]), QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
            else if (args.Length >= 2)
            {
                // The command is lowercased for logging; the comparisons below still ignore case.
                String command = args[0].ToLower();
                this.secondaryPath = args[1];

                // Stays -1 when the file cannot be read, for example a missing path, because
                // FileInfo.Length then throws; the value is used only in the log line.
                Int64 fileSize = -1;
                try
                {
                    fileSize = new FileInfo(this.secondaryPath).Length;
                }
                catch (Exception) { }

				Logger.Log("Specified command: '" + command + "'...", Logger.Verbosity.Verbose99);
                Logger.Log("Specified parameter: '" + this.secondaryPath + "' (file size: " + fileSize + ")", Logger.Verbosity.Verbose99);

                String filePathDecrypted = null;
                if (args[0].EqualsIgnoreCase("-OPENANDMARKVISUALIZATION"))
                {
                    // The captured-file constant chooses area-only marking; any other second
                    // argument is treated as the document path.
                    if (args[1].EqualsIgnoreCase(Constants.CAPTURED_FILE))
                    {
                        OpenForVisualSignature(ExternalVisualSignatureMode.AREA_ONLY);
                    }
                    else
                    {
                        OpenForVisualSignature(args[1]);
                    }
                }
                else if (command.EqualsIgnoreCase("-MARKVISUALIZATION"))
                {
                    // isClosing changes only when web API data exists, but the close type is set
                    // to WEBAPI either way.
                    if (WebApiData != null)
                    {
                        this.isClosing = WebApiData.NoGUICompliant;
                    }

                    mCloseOptions = AppCloseType.WEBAPI;
                    OpenWebApiVisualData(WebApiData as WebAPIVisualData, ExternalVisualSignatureMode.COMPLETE);
                }
                else if (command.EqualsIgnoreCase("-BATCH"))
                {
                    // A failed login exits the application, while a missing server setup or a
                    // failed connection check just returns and leaves the form open.
                    if (!AppController.EnsureLoggedIn(true, this))
                    {
                        ExitApplication();
                        return;
                    }
                    if (!AppController.IsServerConfigured())
                    {
                        Logger.Log("IsServerConfigured() is false, showing warning...", Logger.Verbosity.Verbose99);
                        AppController.ShowServerNotConfiguredWarning(this);
                        return;
                    }
                    if (!AppController.CheckConnection(true, this))
                    {
                        return;
                    }

                    // cb becomes the PreserveExistingSignatures option; it is true only when the
                    // user answers No in the signatures prompt.
                    var cb = false;
					string inputPath = null;
                    // Only files ending in .pdf go through the protected-document and signature
                    // checks; any other input is converted as it is.
                    if (this.secondaryPath.ToLower().EndsWith(".pdf"))
                    {
                        var fs = this.TryOpenProtectedDocument(this.secondaryPath, true, out filePathDecrypted);
                        if (fs != OpenProtectedDocumentResult.OK)
                        {
                            // Only an invalid password shows a message; any other non-OK result
                            // returns silently.
                            if (fs == OpenProtectedDocumentResult.InvalidPassword)
                            {
                                var result = QuameLor.Core.Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_Context_Convert_InvalidPassword, QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            return;
                        }

					    int signatureCount;
                        DialogResult signaturesAnswer = QuameLor.Core.Common.Signer.FindSignaturesAndAsk(args[1], filePathDecrypted, out signatureCount);
                        if (signatureCount == 0)
                        {
                            mVisSignAw = VisSignAwareness.MISSING;
                        }
                        // Cancel stops the batch, but a signature count of zero has already been
                        // recorded in mVisSignAw.
                        if (signaturesAnswer == DialogResult.Cancel)
                        {
                            return;
                        }
                        cb = signaturesAnswer == DialogResult.No;
                        inputPath = this.secondaryPath;
                    }
                    else
                    {
						inputPath = this.secondaryPath;
                    }

                    QuameLor.LTDService.ConvertOptions convertOptions = new QuameLor.LTDService.ConvertOptions
                    {
                        PreserveExistingSignatures = cb,
                        PdfFormat = AppController.DefaultPDFAVersion,
                        ReportLanguage = UiStrings.WS_Language,
                        EnableOCR = false
                    };
                    // The OutputPDF17 registry setting forces the output version to "PDF-1.7" on
                    // top of the default PDF/A version.
                    if (QuameLor.Core.Common.RegSettings != null && QuameLor.Core.Common.RegSettings.OutputPDF17)
                    {
                        convertOptions.ForcePDFVersion = "PDF-1.7";
                    }
                    // When TryOpenProtectedDocument produced a value through filePathDecrypted,
                    // that value is passed as the plaintext open password.
                    if (filePathDecrypted != null)
                    {
                        convertOptions.Security = new QuameLor.LTDService.PdfSecurity()
                        {
                            OpenPasswordPlaintext = filePathDecrypted
                        };
                    }

                    // Input and output paths both come from args[1], so the conversion targets the
                    // same path it reads.
                    ConversionJob job = new ConversionJob(inputPath, this.secondaryPath, null, convertOptions, null, true, false);
                    // Arguments from index 2 on are scanned for -OPENCONTEXT; the next argument
                    // becomes the context name unless it starts with "-". For example "-batch
                    // a.pdf -opencontext Archive" gives ContextName "Archive", while "-batch a.pdf
                    // -opencontext -x" leaves it unset.
                    for (int i = 2; i < args.Length; i++)
                    {
                        if (args[i].EqualsIgnoreCase("-OPENCONTEXT"))
                        {
                            // Opening a context hides the form and marks it as closing before the
                            // job starts.
                            this.Visible = false;
                            this.isClosing = true;

                            job.OpenContext = true;
                            if (args.Length > i + 1)
                            {
                                if (!args[i + 1].StartsWith("-"))
                                {
                                    job.ContextName = args[i + 1];
                                }
                            }
                        }
                    }

                    StartConversion(job);
                }
                else if (command.EqualsIgnoreCase("-COMPLETE"))
                {
                    this.RunCompleteMode(args);
                }
                else if (command.EqualsIgnoreCase("-SIGNER"))
                {
                    RunSignerMode(args);
                }
                else if (command.EqualsIgnoreCase("-XMLSIGN"))
                {
                    RunXmlSign(args);
                }
                else if (command.EqualsIgnoreCase("-URLAGENT"))
                {
                    RunUrlAgent(args);
                }
                else if (command.EqualsIgnoreCase("-NPAPI"))
                {
                    RunBrowserPlugin(args);
                }
                else if (command.EqualsIgnoreCase("-REGISTERCUSTOMURLPROTOCOL"))
                {
                    RegisterCustomUrlProtocol(args);
                }
                else if (command.EqualsIgnoreCase("-SPECIALMODE") && QuameLor.Core.Common.SpecMode == QuameLor.Core.SpecialMode.OutputOnly)
                {
                    RunSpecialMode(args);
                }
                else
                {
                    Logger.Log("Unknown command: " + command, Logger.Verbosity.Verbose99);
                    var result = QuameLor.Core.Util.ShowMessage(this, String.Format(QuameLor.Core.Properties.Resources.Error_UnknownCommand, command), QuameLor.Core.Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    
                    // After the error the application exits only in a compact mode; with no
                    // compact mode the form stays open.
                    if (AppController.GetCompactMode() != AppController.CompactMode.NONE)
                    {
                        ExitApplication();
                    }
                }
            }
        }
    }
}
