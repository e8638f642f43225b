/*
 * Runs three document jobs on background workers: compressing the current PDF, reading the
 * signatures of the browsed document, and converting a web page into a PDF. Each DoWork handler
 * runs off the UI thread, reports its own failures through message boxes opened on the form, and
 * leaves its outcome in e.Result. The matching completion handler first hides the wait dialog,
 * then acts on that result. Compression hands bytes to OnCompressCompleted, which loads them as a
 * new document carrying the source document's attributes. LoadSignatures returns either a
 * signature list or an exception, and FetchWebPage wraps its outcome in a WebPageResult whose code
 * and error text steer OnWebPageFetched.
 */
namespace DocumentSigning
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using pdftron.Common;
    using pdftron.Filters;
    using pdftron.PDF;
    using QuameLor.Core;

    /// <summary>
    /// Represent a LTD PDF editor form.
    /// </summary>
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Compress the document passed as argument and offer the compressed data.
        /// </summary>
        private void CompressDocument(object sender, DoWorkEventArgs e)
        {
            Logger.Log($"PDFManipulation.mBWValidate_DoWork() - Begin", Logger.Verbosity.Detailed);
            try
            {
                // A null argument shows the no-data error and returns without setting e.Result, so
                // OnCompressCompleted receives null and only logs.
                if (e.Argument == null)
                {
                    Logger.Log($"PDFManipulation.mBWValidate_DoWork - No argument received - End", Logger.Verbosity.Detailed);
                    DialogResult result = Util.InvokeMessageBox(this, UiMessages.Error_Document_NoData, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;

                }
                // PDFData stays null unless the argument is a PDFDocEx whose data is read
                // successfully; an argument of any other type falls through to the no-data error
                // below.
                byte[] PDFData = null;
                long PDFSize = 0;
                if (e.Argument is PDFDocEx)
                { // in-place PDF instance
                    try
                    {
                        PDFDocEx doc = e.Argument as PDFDocEx;
                        PDFData = GetDocumentData(doc, null);
                        PDFSize = PDFData.Length;
                        // A document other than CurrentDocument is closed and disposed once its
                        // bytes are copied, because it is not used again here; CurrentDocument
                        // stays open because OnCompressCompleted still reads it.
                        if (doc != CurrentDocument)
                        {
                            doc.Close();
                            doc.Dispose();
                        }
                    }
                    catch (PDFNetException pne)
                    {
                        // PDFNet failures are wrapped in PdfNetWrapperException so the outer catch
                        // shows Error_Document_GetData instead of the generic compression message.
                        Logger.Log($"PDFManipulation.mBWValidate_DoWork - PDFNetException: {pne.Message} - Stacktrace follows", Logger.Verbosity.Detailed);
                        throw new PdfNetWrapperException(pne);
                    }
                    catch (Exception ex)
                    {
                        // Other exceptions are only logged, which leaves PDFData null so the
                        // no-data check below reports them.
                        Logger.Log($"PDFManipulation.mBWValidate_DoWork - Failed to get PDFData from doc instance. Exception - Stacktrace follows:" + ex.ToString(), Logger.Verbosity.Detailed);
                    }
                }

                if (PDFData == null)
                {
                    Logger.Log($"PDFManipulation.mBWValidate_DoWork - Received PDF data empty, aborting", Logger.Verbosity.Detailed);
                    DialogResult result = Util.InvokeMessageBox(this, UiMessages.Error_Document_NoData, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Logger.Log($"Current document size {PDFSize}. Compression level: {(int)AppSettings.CompressionSettings.CompressLevel}. Treat Unsigned(Do Not Compress) = {false}", Logger.Verbosity.Detailed);
                // The level is passed as its int value, and the open password comes from
                // Common.DocSecurity, or null when that is unset. Success means a zero return code
                // together with an empty error text, with the compressed bytes in output.
                int ar = PathValidator.PdfA3Converter.CompressPDF(PDFData, (int)AppSettings.CompressionSettings.CompressLevel, Common.DocSecurity?.OpenPass, true, out byte[] output, out string sha, out string err);

                // Cancellation is checked only after CompressPDF returns, so cancelling does not
                // interrupt the compression. The output is discarded, and e.Cancel tells
                // OnCompressCompleted to skip all messages.
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log($"PDFManipulation.mBWValidate_DoWork - User canceled  - End", Logger.Verbosity.Detailed);
                    e.Cancel = true;
                    return;
                }
                Logger.Log($"PDFManipulation.mBWValidate_DoWork - Compression result {ar} - {err}", Logger.Verbosity.Detailed);
                if (ar == 0 && string.IsNullOrEmpty(err))
                {
                    long outputLength = output.Length;
                    // Example: 1,000,000 input bytes compressed to 400,000 give a ratio of 2.5 and
                    // a percent of 40.0. If the output is the same size as the input, percent is
                    // 100, so noIncrease is false and even an unchanged size leads to the warning
                    // branch.
                    double ratio = Math.Round(PDFSize / (double)outputLength, 2);
                    double percent = Math.Round(outputLength * 100.0 / PDFSize, 1);
                    bool noIncrease = (percent < 100);
                    Logger.Log($"PDFManipulation.mBWValidate_DoWork - Compression ratio {ratio}, percent {percent}, noIncrease {noIncrease}", Logger.Verbosity.Detailed);
                    // compressLevel stays null for any level other than LOW, MEDIUM or HIGH, and
                    // the message then leaves out the selected-level line.
                    string compressLevel = null;
                    switch (AppSettings.CompressionSettings.CompressLevel)
                    {
                        case PathValidator.PDFCompressLevel.LOW:
                            compressLevel = UiMessages.Compress_Level_Low;
                            break;
                        case PathValidator.PDFCompressLevel.MEDIUM:
                            compressLevel = UiMessages.Compress_Level_Medium;
                            break;
                        case PathValidator.PDFCompressLevel.HIGH:
                            compressLevel = UiMessages.Compress_Level_High;
                            break;
                    }
                    // A smaller output is kept after an information message. A larger or equal
                    // output is kept only if the user answers Yes to the warning. On No, e.Result
                    // is null, so OnCompressCompleted loads nothing.
                    if (noIncrease)
                    {
                        DialogResult result = Util.InvokeMessageBox(this,
                            string.Format(UiMessages.Message_Compressed, compressLevel == null ? "" : string.Format(UiMessages.Compress_Level_Selected, compressLevel) + "\n", PDFSize, outputLength, ratio, percent),
                            UiMessages.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Result = output;
                    }
                    else
                    {
                        DialogResult result = Util.InvokeMessageBox(this,
                            string.Format(UiMessages.Warning_Compress, compressLevel == null ? "" : string.Format(UiMessages.Compress_Level_Selected, compressLevel) + "\n", PDFSize, outputLength, ratio, percent),
                            QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (result == DialogResult.Yes)
                        {
                            e.Result = output;
                        }
                        else
                        {
                            e.Result = null;
                        }
                    }
                }
                else
                {
                    // On a compression failure e.Result is left unset, so the completion handler
                    // only logs that no output arrived.
                    DialogResult result = Util.InvokeMessageBox(this, string.Format(UiMessages.Error_Compress, err), UiMessages.Error_Title_Compress, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (OutOfMemoryException oomex)
            {
                // OutOfMemoryException is caught before the general handler so it gets its own
                // message.
                Logger.Log($"PDFManipulation.mBWValidate_DoWork - OutOfMemoryException occurred. Unable to verify the signature. Exception:" + oomex.ToString(), Logger.Verbosity.Detailed);
                e.Result = null;
                DialogResult result = Util.InvokeMessageBox(this, QuameLor.Core.Properties.Resources.Error_OutOfMemory, UiMessages.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                Logger.Log($"PDFManipulation.mBWValidate_DoWork - Exception: {ex.ToString()}", Logger.Verbosity.Detailed);
                e.Result = null;
                // For a WebException, the value HandleWebException returns becomes e.Result.
                // OnCompressCompleted acts on it only if it is a byte array or a string.
                if (ex is System.Net.WebException we)
                {
                    e.Result = HandleWebException(we, false, UiMessages.Error_Title_Compress, string.Format(UiMessages.Error_Compress_Exception, ex.Message), true);
                }
                else
                {
                    // A wrapped PDFNet failure means the document data could not be read, so it
                    // gets a different message than a compression failure.
                    string message = ex is PdfNetWrapperException ? UiMessages.Error_Document_GetData : UiMessages.Error_Compress_Exception;
                    DialogResult result = Util.InvokeMessageBox(this, message, UiMessages.Error_Title_Compress, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            Logger.Log($"PDFManipulation.mBWValidate_DoWork() - End", Logger.Verbosity.Detailed);
        }

        /// <summary>
        /// Show result of document compression.
        /// </summary>
        private void OnCompressCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The wait dialog is hidden before any check, so it closes on every path, cancellation
            // included.
            HideWaitDialog();
            if (e.Cancelled) // User pressed Cancel button, no repeated message is needed
            {
                return;
            }
            if (e.Result != null)
            {
                PDFDocEx doc = null;
                // The source is CurrentDocument or, failing that, the active document from
                // SharedAreaOptions; it is marked with a CompressionModification before the
                // compressed copy is created.
                PDFDocEx inDoc = CurrentDocument != null ? CurrentDocument : SharedAreaOptions.GetActiveDocument();
                inDoc?.AddModification(new QuameLor.Core.CompressionModification());
                // A byte array is loaded in memory, and a string is treated as a file path. A
                // result of any other type leaves doc null, so nothing is shown.
                if (e.Result is byte[] byteData)
                { // in-place PDF instance
                    Logger.Log("PDFManipulation.mBWCompress_RunWorkerCompleted - Attempt to create in-place PDFDoc instance.", Logger.Verbosity.Detailed);
                    this.Cursor = Cursors.WaitCursor;
                    doc = new PDFDocEx(byteData, byteData.Length, inDoc.Source, false);
                }
                else
                if (e.Result is string fileName)  // document from filePath
                {
                    Logger.Log("PDFManipulation.mBWCompress_RunWorkerCompleted - Attempt to create PDFDoc instance.", Logger.Verbosity.Detailed);
                    this.Cursor = Cursors.WaitCursor;
                    doc = new PDFDocEx(fileName, inDoc.Source, false);
                }
                if (doc != null)
                {
                    // The new instance takes the source's attributes and source name. ShowDocument
                    // keeps the current ribbon tab, and the wait cursor is restored only after it
                    // returns.
                    doc.CopyAttributes(inDoc);
                    isPrinting = true;
                    IsFresh = true;
                    bool r = ShowDocument(doc, inDoc?.Source, false, ActiveRibbon.RIBBON_TAB_NOCHANGE, false);
                    this.Cursor = Cursors.Default;
                }
            }
            else
                Logger.Log("PDFManipulation.mBWCompress_RunWorkerCompleted - No output received (maybe document not checked for signatures yet).", Logger.Verbosity.Detailed);
        }

        /// <summary>
        /// Read the signatures of the selected document.
        /// </summary>
        private void LoadSignatures(object sender, DoWorkEventArgs e)
        {
            try
            {
                // PDF input is read by one of two signer back ends, chosen by the ForceSignPDF
                // registry setting; every other input type goes to the Office signature reader.
                if (documentBrowser.Input_Type == QuameLor.LTDService.DocType.PDF)
                {
                    try
                    {
                        if (RegistrySettings.GetForceSignPDF())
                        {
                            e.Result = Common.Signer.GetPDFSignatures_SignPDF(documentBrowser.contentStream, false);
                        }
                        else
                        {
                            e.Result = Common.Signer.GetPDFSignatures_SBB(documentBrowser.contentStream);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Error reading signature information: " + ex.ToString(), Logger.Verbosity.Detailed);
                        // A failure while reading PDF signatures is returned as the result instead
                        // of thrown, so OnSignaturesLoaded can show the exception's details.
                        e.Result = ex;
                    }
                }
                else
                    e.Result = Common.Signer.GetOfficeSignatures(documentBrowser.contentStream);

                // The browser content is loaded after the signatures have been read from
                // contentStream. This step is skipped if the Office read throws.
                documentBrowser.LoadContent(true);
            }
            catch (Exception ex)
            {
                // This catch only logs, so e.Result may stay null; the completion handler then
                // works with a null list.
                Logger.Log("Error checking signatures: " + ex.ToString(), Logger.Verbosity.Detailed);
            }
        }

        /// <summary>
        /// Show the signatures read from the document.
        /// </summary>
        private void OnSignaturesLoaded(object sender, RunWorkerCompletedEventArgs e)
        {
            HideWaitDialog();
            // n records whether the browser holds a loaded document. It decides whether the view
            // is reset after an error and refreshed after the dialog.
            bool n = documentBrowser != null && documentBrowser.isLoaded;
            if (e.Result is Exception exc)
            {
                // Encrypted documents are recognised by the SBPDF security handler error type and
                // get a dedicated message.
                string message = exc is SBPDF.EElPDFSecurityHandlerError ? UiMessages.Signatures_Error_Encrypted : UiMessages.Signatures_Error;
                new QuameLor.Core.DetailedMessage(message, QuameLor.Core.Properties.Resources.Error, exc.Message, 0, MessageBoxIcon.Error).ShowDialog(this);
                if (n)
                    ResetDocumentView();
                return;
            }
            // A null result, for example after the outer catch in LoadSignatures, casts to a null
            // list.
            List<QuameLor.Core.DocumentSignature> lst = (List<DocumentSignature>)e.Result;
            if (lst == null || lst.Count == 0)
            {
                // An empty or null list is treated as an error only when the static Signer error
                // state is nonzero. Otherwise the dialog below still opens with that list.
                if (QuameLor.Core.Signer.GetError() != 0)
                {
                    string errTxt = QuameLor.Core.Signer.GetErrorText();
                    if (string.IsNullOrEmpty(errTxt))
                        Util.ShowMessage(this, UiMessages.Signatures_Error, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        new QuameLor.Core.DetailedMessage(UiMessages.Signatures_Error,
                            QuameLor.Core.Properties.Resources.Error, errTxt, 0, MessageBoxIcon.Error).ShowDialog(this);
                    if (n)
                        ResetDocumentView();
                    return;
                }
            }
            // The dialog receives the list, whether a document is loaded, and whether links are
            // allowed; its status-bar messages are routed to OnStatusBarMessage.
            SignatureListDialog sb = new SignatureListDialog(lst, n, 
                documentBrowser != null && documentBrowser.allowLinks);
            sb.AddStatusBarHandler(new SignatureListDialog.SignatureCallback(OnStatusBarMessage));
            Logger.Log("PDFManipulation.mBWGetSigners_RunWorkerCompleted - Display SignatureBrowser... ", Logger.Verbosity.Detailed);
            DialogResult r = sb.ShowDialog(this);
            if (n)
            {
                Logger.Log("PDFManipulation.mBWGetSigners_RunWorkerCompleted - Refresh PDF viewer...", Logger.Verbosity.Detailed);
                // The viewer is refreshed only after the modal dialog closes, and only when a
                // document was loaded.
                RefreshViewer(null, null);
            }
            return;

        }

        /// <summary>
        /// Generate document from given URL.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void FetchWebPage(object sender, DoWorkEventArgs e)
        {
            // Because of HandleProcessCorruptedStateExceptions, on .NET Framework the catch below
            // can also receive corrupted-state exceptions, such as access violations raised during
            // conversion.
            Logger.Log("PDFManipulation.mBWArchivePage_DoWork - Start", Logger.Verbosity.Detailed);
            if (e == null || e.Argument == null)
            {
                Logger.Log("PDFManipulation.mBWArchivePage_DoWork - null argument End", Logger.Verbosity.Detailed);
                DialogResult result = Util.InvokeMessageBox(this, QuameLor.Core.Properties.Resources.Error_InvalidParameter, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A non-string argument yields a null url, which is passed to ConvertWebPage as it is.
            string url = e.Argument as string;
            try
            {
                Logger.Log("PDFManipulation.mBWArchivePage_DoWork - Processing url argument: " + url, Logger.Verbosity.Detailed);
                int ar = PathValidator.PdfA3Converter.ConvertWebPage(url, out byte[] pdfData, out string err);
                // As with compression, cancellation is checked only after the conversion finishes,
                // and its output is dropped.
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log("PDFManipulation.mBWArchivePage_DoWork - User cancelled, End", Logger.Verbosity.Detailed);
                    e.Cancel = true;
                    return;
                }
                if (ar == 0 && string.IsNullOrEmpty(err))
                {
                    Logger.Log("PDFManipulation.mBWArchivePage_DoWork - Returning data pdfData.Length=" + pdfData.Length + "\n", Logger.Verbosity.Detailed);
                    // Both success and failure produce a WebPageResult, so OnWebPageFetched can
                    // tell them apart by ResultCode and ErrorText.
                    e.Result = new WebPageResult(url, pdfData);
                }
                else
                {
                    Logger.Log($"PDFManipulation.mBWArchivePage_DoWork - Error convertwebpage ar={ar}, err={err}\n", Logger.Verbosity.Detailed);
                    e.Result = new WebPageResult(url, ar, err);
                }

            }
            catch (Exception ex)
            {
                Logger.Log($"PDFManipulation.mBWArchivePage_DoWork - Generic error: {ex.ToString()}", Logger.Verbosity.Detailed);
                if (ex is System.Net.WebException we)
                {
                    // The value HandleWebException returns becomes the result; OnWebPageFetched
                    // acts only on WebPageResult values.
                    e.Result = HandleWebException(we, null, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error),
                        string.Format(QuameLor.Core.Properties.Resources.Error_WebArchive, ex.Message), true);
                }
                else
                {
                    // Out of memory gets its own message. Any other exception names the URL and
                    // shows the full exception text as details.
                    string message = ex is OutOfMemoryException ? UiMessages.Error_WebArchive_OutOfMemory : string.Format(QuameLor.Core.Properties.Resources.Error_WebArchive_GetDataFromURL, url);
                    DialogResult result = Util.InvokeDetailedMessage(this, message, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), ex.ToString(), 0, MessageBoxIcon.Error);
                }
            }
            finally
            {
                Logger.Log("PDFManipulation.mBWArchivePage_DoWork - End", Logger.Verbosity.Detailed);
            }
        }

        /// <summary>
        /// Generate document from given URL async finish.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void OnWebPageFetched(object sender, RunWorkerCompletedEventArgs e)
        {
            HideWaitDialog();
            // Null results occur after the argument error or after a non-web exception, both of
            // which have already shown their own message.
            if (e == null || e.Result == null || e.Cancelled)
            {
                return;
            }
            try
            {
                // A result of any type other than WebPageResult is ignored.
                if (e.Result is WebPageResult di)
                {
                    // Success requires code 0 and an empty error text. Code 0 with error text
                    // falls through to the detailed error message.
                    if (di.ResultCode == 0)
                    {
                        if (string.IsNullOrEmpty(di.ErrorText))
                        {
                            PDFDocEx d = new PDFDocEx(di.PdfData, di.PdfData.Length, null, true);
                            if (!string.IsNullOrEmpty(di.Url))
                                d.DisplayName = di.Url.Substring(0, Math.Min(di.Url.Length, 250)).Replace("://", "-").Replace(":", "-").Replace("/", "-") + ".pdf";
                            // The fetched page is opened as a fresh, non-printing document with
                            // visible-signature awareness MISSING, on the View ribbon tab.
                            IsFresh = true;
                            mVisSignAw = VisSignAwareness.MISSING;
                            isPrinting = false;
                            bool r = ShowDocument(d, di.GetDisplayName(), false, ActiveRibbon.RIBBON_TAB_VIEW, false);
                            return;
                        }
                    }
                    // Code 125 reports an unauthorized timestamp, and code 126 asks for proxy
                    // credentials. The fetch is not retried here.
                    if (di.ResultCode == 125)
                    {
                        DialogResult result = Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_TimeStamp_Unauthorized, QuameLor.Core.Properties.Resources.Error_Title_WebArchive, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    if (di.ResultCode == 126) // need to proxy credentials
                    {
                        PathValidator.RequestProxyCredentials(this, QuameLor.Core.Properties.Resources.Error_Title_WebArchive);
                    }
                    else
                        new QuameLor.Core.DetailedMessage(string.Format(QuameLor.Core.Properties.Resources.Error_WebArchive_GetDataFromURL, di.Url),
                        QuameLor.Core.Properties.Resources.Error, di.ErrorText, 0, MessageBoxIcon.Error).ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // Exceptions while loading or showing the fetched PDF are logged by message only;
                // out of memory gets its own text.
                Logger.Log("PDFManipulation.mBWArchivePage_DoWork - exception: " + ex.Message, Logger.Verbosity.Detailed);
                string message = ex is OutOfMemoryException ? UiMessages.Error_WebArchive_OutOfMemory : QuameLor.Core.Properties.Resources.Error_WebArchive_Failed;
                DialogResult result = Util.ShowMessage(this, message, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
