/*
 * Builds PDF documents from the window's current document on a background thread and hands each
 * result back to the form, in three flows: envelope signing with attachments, Web API signing
 * results, and splitting at the current page. The async method collects settings and dialog
 * answers into a PdfProcessingOptions object and runs a PdfLoadClosure on the thread pool. The
 * nested closure classes carry the form reference and per-operation state into callbacks.
 * WebApiSignClosure either closes the form or drives the next batch task. SplitWorkerClosure's two
 * handlers form a BackgroundWorker pair, communicating only through e.Result.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

using pdftron.PDF;
using pdftron.SDF;

using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.DocumentModifications;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Gathers options from checks and two dialogs, returning early at any refusal, then builds
        /// the result document off the UI thread and opens it in the form.
        /// </summary>
        private async Task SignSigningDocumentsAndEnvelopeAsync()
        {
            var options = new PdfProcessingOptions();
            options.Owner = this;

            Logger.Log("SigningDocs.SignSigningDocumentsAndEnvelopeAsync", Logger.Verbosity.Debug); Logger.Indent();
            // When no connection is required, the locally configured certificate must be fully
            // loaded, otherwise the method stops before touching the document.
            if (!ConnectionRequired && !AppSettings.CertIsFullyLoaded(true, this)) return;

            options.RemoveSignatures = false;
            // An already signed document gets attachments only after the user agrees, and that
            // answer makes the build remove the existing signatures.
            if (IsDocumentSigned())
            {
                Logger.Log("Document is already signed.", Logger.Verbosity.Debug);
                System.Windows.Forms.DialogResult dlgResult = Util.ShowMessage(this, ErrorMessages2.Warning_AddAttachments_Signed, QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, false);
                if (dlgResult != DialogResult.Yes)
                {
                    Logger.Log("Adding attachments has been canceled.", Logger.Verbosity.Debug);
                    return;
                }
                options.RemoveSignatures = true;
            }

            options.SourcePath = CurrentDocument.Source;
            // The display name wins; otherwise the name comes from the source path, with a default
            // name as the fallback passed to the extractor.
            options.SourceName = CurrentDocument.DisplayName ?? Util.ExtractFileName(options.SourcePath, true, ErrorMessages2.Document_DefaultName + StringTable.GetString2(10585));

            XMPPDFADescription pdfaDesc = CurrentDocument.GetXMP()?.PdfADesc;
            string strPart = pdfaDesc?.Part;
            // PDF/A parts 1 and 2 need conversion to PDF/A-3: Part "2" parses to 2 and gives true,
            // "3" gives false, and a missing or non-numeric part fails TryParse and leaves
            // pdfaPart at 0.
            options.ConvertToPdfA3 = (int.TryParse(strPart, out int pdfaPart) && pdfaPart > 0 && pdfaPart < 3); // check for profile PDF/A-1/2
            if (options.ConvertToPdfA3)
            {
                // With an invalid PdfectCSP configuration, the method calls the timestamp settings
                // routine and stops instead of signing.
                if (AppSettings.HasValidPdfectCSPConfiguration() == false)
                {
                    Logger.Log("Compatibility issue with PdfectCSP suspected! - change timestamp settings", Logger.Verbosity.Debug);
                    AppSettings.SignPdfAsTimestampToDocument(this);
                    return;
                }

                if (!AppSettings.AskToAddAndSignPdfAsTimestampToDocument(true, this))
                {
                    return;
                }
            }

            options.Attachments = new SplitPagesDialog();
            // Gets the parsed PDF/A part, which is 0 when the document declared none or TryParse
            // failed.
            options.Attachments.init(pdfaPart);
            DialogResult dialogResult = options.Attachments.ShowDialog(this);
            if (dialogResult != DialogResult.OK)
            {
                Logger.Log(string.Format("Ok button on SigningPropertyDlg dialog wasn't clicked: {0}", dialogResult), Logger.Verbosity.Debug);
                return; //do not sign
            }
            // The result goes to a fresh temporary file and the wait indicator is shown before the
            // long-running work starts.
            options.OutputPath = Util.GetTempFile_Save(true);
            ShowWait(null, true, null);

            try
            {
                // The closure receives the current thread's log indentation so log lines written
                // from the pool thread nest under this method's entry.
                var loader = new PdfLoadClosure { Parameters = options, Indentation = Logger.GetCurrentThreadIndentation() };
                // Task.Run keeps the UI responsive; the await resumes on the form's context, so
                // the following UI calls run on the UI thread.
                PDFDocEx resultDocument = await Task.Run<PDFDocEx>(loader.CreatePdfDocument);

                this.HideWait();

                // A null result means nothing was produced, and the form keeps its current
                // document.
                if (resultDocument != null)
                {
                    // open result
                    OpenSignedDocument(resultDocument, resultDocument.Source, true, ActiveRibbon.RIBBON_TAB_NOCHANGE, false);
                }
            }
            catch (QuameLor.Core.Error err)
            {
                // Each failure path hides the wait indicator before showing the modal error, so
                // the message is not blocked behind it.
                HideWait();
                DialogResult dlgResult = Util.ShowMessage(this, err.Message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, true);
            }
            catch (Exception err)
            {
                HideWait();
                DialogResult dlgResult = Util.ShowMessage(this, err.Message, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, true);
            }
            finally
            {
                // Balances the Indent made on entry for every path that reaches the try block.
                Logger.Unindent();
                Logger.Log("SigningDocs.SignSigningDocumentsAndEnvelopeAsync is done.", Logger.Verbosity.Debug);
            }
        }

        /// <summary>
        /// Holds the page range dialog and the owner form so a completion callback can report the
        /// outcome of a ZFO operation.
        /// </summary>
        private sealed class LocalZfoSealing
        {
            public PageRangeDialog Dialog;
            public SigningForm OwnerForm;

            /// <summary>
            /// A null exception means success, and the prepared dialog is shown modally; otherwise
            /// the parsing error is shown with the exception text as detail.
            /// </summary>
            internal void ShowResultDialog(Exception exception)
            {
                OwnerForm.HideWait();
                if (exception == null)
                {
                    Dialog.ShowDialog(OwnerForm);
                    return;
                }
                Util.InvokeDetailedMessage(OwnerForm, ErrorMessages2.Error_ZFOParsing_Exception, QuameLor.Core.Properties.Resources.Error, exception.Message, DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, false);
            }
        }

        /// <summary>
        /// Carries the Web API sign data and the form into the sign completion callback, and caches
        /// the callback that continues a batch.
        /// </summary>
        private sealed class WebApiSignClosure
        {
            public WebAPISignData SignData;
            public SigningForm OwnerForm;
            public Action CompletionCallback;

            internal void HandleSignResult(SignPDFAsyncResult result)
            {
                // A recoverable result re-enables the footer settings so the user can adjust and
                // retry; nothing is recorded and the form stays open.
                if (result.Recoverable)
                {
                    OwnerForm.footerSettings.Enabled = true;
                    return;
                }
                SignData.SigLogInfo.DetailedResult = result.Result;
                // The signed document is the one the window now shows; Finish uploads it.
                if (result.Result == WebAPIDetailedResult.OK && CurrentDocument != null)
                    SignData.SignedOutputFile = CurrentDocument.Path;
                // After the status bar is hidden, a batch item is finished with the batch
                // continuation, while a single request closes the form with DialogResult.Ignore.
                OwnerForm.showActionStatusBar(false);
                if (SignData.IsPartOfBatch)
                {
                    // A file name is passed only when DataLength is 0, taken from the input path.
                    // The ?? assignment creates the ContinueBatch delegate on first use and reuses
                    // it afterwards.
                    SignData.FinishAsync(OwnerForm, SignData.DataLength == 0 ? Util.ExtractFileName(SignData.Input, true, "") : null, CompletionCallback ?? (CompletionCallback = ContinueBatch));
                    return;
                }
                OwnerForm.DialogResult = DialogResult.Ignore;
                OwnerForm.Close();
            }

            /// <summary>
            /// Runs after an item is finished. A termination request from the sign data or from the
            /// batch closes the form with the matching result; otherwise the current task is
            /// released and the next one starts.
            /// </summary>
            internal void ContinueBatch()
            {
                if (SignData.ShouldTerminateBatch)
                {
                    OwnerForm.CloseWithResult(WebAPIDetailedResult.SigningCanceled);
                    return;
                }
                else
                {
                    WebAPIBatchData batchData = OwnerForm.WebApiData as WebAPIBatchData;
                    if (batchData != null && batchData.TerminationRequested)
                    {
                        OwnerForm.CloseWithResult(batchData.TerminationResult);
                        return;
                    }
                }
                (OwnerForm.WebApiData as WebAPIBatchData)?.ReleaseTask();
                OwnerForm.ProcessNextTask();
            }
        }

        /// <summary>
        /// Splits the current document at the current page on a BackgroundWorker.
        /// ShouldRemoveSignatures applies only to the second part.
        /// </summary>
        private sealed class SplitWorkerClosure
        {
            public SigningForm OwnerForm;
            public bool ShouldRemoveSignatures;

            /// <summary>
            /// Saves the form's document to one temporary file and reopens it twice, so the
            /// trimming of one part doesn't affect the other. Either the request or the caught
            /// exception is returned in e.Result.
            /// </summary>
            internal void SplitDocument(object sender, DoWorkEventArgs e)
            {
                try
                {
                    SplitOperations.SplitRequest request = e.Argument as SplitOperations.SplitRequest;
                    PageIterator iterator;
                    string tempFile = Util.GetTempFile_Save(true);
                    OwnerForm.SaveToFile(tempFile, true);

                    PDFDocEx firstPart = new PDFDocEx(tempFile, null, true);
                    // The first part's signatures are removed only when the request asks for it; a
                    // null return keeps the original document.
                    if (request.RemoveFirstPartSignatures)
                    {
                        Logger.Log(StringTable.GetString2(399923), Logger.Verbosity.Debug);
                        PDFDocEx unsignedDocument = QuameLor.Core.Common.Signer.RemoveSignatures(firstPart, Util.StringOrEmpty(QuameLor.Core.Common.DocSecurity?.OpenPass), false);
                        if (unsignedDocument != null)
                        {
                            Logger.Log(StringTable.GetString2(400002), Logger.Verbosity.Debug);
                            firstPart = unsignedDocument;
                        }
                    }
                    bool firstPartChanged = false;
                    // Keeps pages 1 to currentPageIndex by deleting from the last page down, so
                    // lower page numbers don't shift. Of 10 pages with index 4, pages 10 to 5 go,
                    // leaving 1 to 4.
                    for (int page = firstPart.GetPageCount(); page > OwnerForm.currentPageIndex; page--)
                    {
                        iterator = firstPart.GetPageIterator(page);
                        if (iterator != null)
                        {
                            firstPart.PageRemove(iterator);
                            firstPartChanged = true;
                        }
                    }
                    // Records a page removal only when at least one page was actually deleted.
                    if (firstPartChanged)
                    {
                        firstPart.AddModification(new RemovePagesModification());
                    }
                    firstPart.Save(request.FirstPartPath, SDFDoc.SaveOptions.e_remove_unused);
                    firstPart.Close();

                    PDFDocEx secondPart = new PDFDocEx(tempFile, null, true);
                    if (ShouldRemoveSignatures)
                    {
                        Logger.Log(StringTable.GetString2(400043), Logger.Verbosity.Debug);
                        PDFDocEx unsignedDocument = QuameLor.Core.Common.Signer.RemoveSignatures(secondPart, Util.StringOrEmpty(QuameLor.Core.Common.DocSecurity?.OpenPass), false);
                        if (unsignedDocument != null)
                        {
                            Logger.Log(StringTable.GetString2(400002), Logger.Verbosity.Debug);
                            secondPart = unsignedDocument;
                        }
                    }
                    bool secondPartChanged = false;
                    // Deletes pages currentPageIndex down to 1, leaving the rest. With 10 pages
                    // and index 4, pages 5 to 10 remain as the second part.
                    for (int page = OwnerForm.currentPageIndex; page > 0; page--)
                    {
                        iterator = secondPart.GetPageIterator(page);
                        if (iterator != null)
                        {
                            secondPart.PageRemove(iterator);
                            secondPartChanged = true;
                        }
                    }
                    if (secondPartChanged)
                    {
                        secondPart.AddModification(new RemovePagesModification());
                    }
                    secondPart.Save(request.SecondPartPath, SDFDoc.SaveOptions.e_remove_unused);
                    secondPart.Close();

                    e.Result = request;
                }
                catch (Exception ex)
                {
                    e.Result = ex;
                }
            }

            /// <summary>
            /// Runs after SplitDocument and decides by the type in e.Result: an exception produces
            /// a detailed error, and a request produces a success message and an optional open.
            /// </summary>
            internal void SplitCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                OwnerForm.HideSplitProgress();
                if (e.Result is Exception)
                {
                    Exception exception = e.Result as Exception;
                    Logger.Log(StringTable.GetString2(400122) + exception.ToString(), Logger.Verbosity.Debug);
                    new DetailedMessageDlg(string.Format(ErrorMessages2.Error_Split_Exception, exception.Message), QuameLor.Core.Properties.Resources.Error, exception.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(OwnerForm, false, null);
                    return;
                }
                if (e.Result is SplitOperations.SplitRequest)
                {
                    SplitOperations.SplitRequest request = e.Result as SplitOperations.SplitRequest;
                    Util.ShowMessage(OwnerForm, ErrorMessages2.Message_Split_Success, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Information, false);
                    if (request.Mode != SplitOperations.OpenMode.None)
                    {
                        // A fresh or modified document must be confirmed before it is replaced;
                        // declining keeps both split files but opens neither.
                        if (SigningForm.IsFresh || SigningForm.IsModified(null))
                        {
                            if (!OwnerForm.ConfirmWarning(SigningForm.WarningType.BEFORE_OPEN))
                            {
                                return;
                            }
                        }
                        // Opens the first or second part according to the request mode. Only a
                        // successful open resets the conformance, fresh and log flags and
                        // refreshes the title, ribbon and thumbnails.
                        if (OwnerForm.OpenDocument(request.Mode == SplitOperations.OpenMode.OpenFirst ? request.FirstPartPath : request.SecondPartPath, null, null, false))
                        {
                            SigningForm.ConformanceAccepted = false;
                            SigningForm.IsFresh = false;
                            SigningForm.isLogEnabled = false;
                            OwnerForm.UpdateTitle();
                            OwnerForm.UpdateRibbonState();
                            OwnerForm.RefreshThumbnails();
                        }
                    }
                }
            }
        }
    }
}
