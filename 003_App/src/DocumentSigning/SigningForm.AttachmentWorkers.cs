/*
 * Runs PDF attachment jobs for the signing form on a BackgroundWorker and then loads the result
 * into the form. Each worker takes a ConversionRequest and reads the input PDF's XMP metadata to
 * decide whether the file can be used as it is or must first go through the PdfA3Converter. It
 * then embeds the request's attachment list with a SignPDF instance and returns a new PDFDocEx as
 * the worker result. ConvertFromBytes does this on an in-memory copy of the file, while
 * ConvertFromPath works on file paths and saves in place. Cancellation is checked before and after
 * the detect-or-convert step, and failures are shown in dialogs and leave the result unset.
 * OnConversionCompleted then hides the wait UI and hooks up whatever document came back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.Properties;
using Dalvavia;

namespace DocumentSigning
{
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Marked Obsolete. It follows the same steps as ConvertFromPath, but on byte arrays read
        /// from e.InputFile rather than on file paths.
        /// </summary>
        [Obsolete]
        private void ConvertFromBytes(object sender, DoWorkEventArgs eventArgs)
        {
            // The Indent here is paired with the Unindent in finally, so log nesting is restored
            // on every exit, including early returns and caught exceptions.
            Logger.Log(MessageStrings.Get(86804), Logger.Verbosity.Normal);
            Logger.Indent(1);
            try
            {
                ConversionRequest e = (ConversionRequest)eventArgs.Argument;
                // A null argument passes the cast, shows an input error and returns with no
                // Result, so OnConversionCompleted does nothing. An argument of another type
                // throws on the cast and lands in the catch block.
                if (e == null)
                {
                    Logger.Log(MessageStrings.Get(86847), Logger.Verbosity.Normal);
                    DialogResult inputResult = Util.InvokeMessageBox(this, UiMessages.Error_PDFA3Object_InputProcessing, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                byte[] data;
                string sDocFormat, xspace;
                byte[] array;
                // The buffer is sized to the stream length, and the int casts limit the read to
                // files whose length fits in an int.
                using (FileStream fileStream = File.Open(e.InputFile, FileMode.Open, FileAccess.Read))
                {
                    array = new byte[fileStream.Length];
                    int num = fileStream.Read(array, 0, (int)fileStream.Length);
                    fileStream.Close();
                }
                // This uses AttachementList.Length before the list is cleared, so a null list
                // throws here and is handled by the catch block.
                Logger.Log(string.Format(MessageStrings.Get(86884), e.FileName, e.Options.AttachementList.Length, array.Length), Logger.Verbosity.Normal);
                // The attachment paths are kept locally and removed from Options before Options
                // reaches the converter, so conversion runs without them. They are added later
                // through SignPDF.Process.
                string[] attachementList = e.Options.AttachementList;
                e.Options.AttachementList = null;
                int num2 = 0;
                bool fromConversion = false;
                PDFDocEx pDFDocEx = new PDFDocEx(array, array.Length, null, true);
                XMPParser xMP = pDFDocEx.GetXMP();
                // Conversion is skipped only when XMP exists, its PdfADesc has full data, and its
                // Part equals a fixed MessageStrings value. Any other case, including missing XMP,
                // goes through the converter.
                bool flag = xMP != null && xMP.PdfADesc.HasFullData() && xMP.PdfADesc.Part.Equals(MessageStrings.Get(44552));
                xMP?.Dispose();
                // When cancellation was requested, setting Cancel makes the completed event report
                // Cancelled, so OnConversionCompleted returns without loading anything.
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log(MessageStrings.Get(86993), Logger.Verbosity.Normal);
                    eventArgs.Cancel = true;
                    return;
                }
                // For an already-compliant file, the original bytes are used unchanged with status
                // 0, and the chained assignment gives sDocFormat and xspace the same
                // MessageStrings value.
                if (flag)
                {
                    num2 = 0;
                    data = array;
                    string text = xspace = MessageStrings.Get(86841);
                    sDocFormat = text;
                    Logger.Log(MessageStrings.Get(87074), Logger.Verbosity.Normal);
                }
                else
                {
                    Logger.Log(MessageStrings.Get(87175), Logger.Verbosity.Normal);
                    // The converter returns a status code, and only 0 counts as success below. It
                    // also outputs the converted bytes, a format string, and xspace, which is
                    // shown as detail text on failure.
                    num2 = PathValidator.PdfA3Converter.ConvertFileEx(array, e.FileName, e.Options, null, out data, out sDocFormat, out xspace);
                    fromConversion = true;
                }
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log(MessageStrings.Get(86993), Logger.Verbosity.Normal);
                    eventArgs.Cancel = true;
                    return;
                }
                // Success needs both status 0 and non-null data. Otherwise the status, xspace and
                // format are logged and an error dialog is shown, and no Result is set.
                if (num2 == 0 && data != null)
                {
                    if (fromConversion) Logger.Log(string.Format(MessageStrings.Get(87202), data.Length), Logger.Verbosity.Normal);
                    isPrinting = true;
                    Logger.Log(MessageStrings.Get(87249), Logger.Verbosity.Normal);
                    // The using block disposes the SignPDF instance on every exit, including the
                    // two early returns on processing or save failure.
                    using (SignPDF signPdfInstance = Signer.CreateSignPDFInstance())
                    {
                        Logger.Log(MessageStrings.Get(87312) + (fromConversion ? MessageStrings.Get(87340) : MessageStrings.Get(87331)) + MessageStrings.Get(87359), Logger.Verbosity.Normal);
                        // The extra log line is written only when registry settings are missing or
                        // their SignPDFLogEnabled flag is off.
                        if (Common.RegSettings == null || !Common.RegSettings.SignPDFLogEnabled)
                            Logger.Log(MessageStrings.Get(87384), Logger.Verbosity.Normal);
                        // The open password comes from Common.DocSecurity when one is set, and
                        // otherwise from a fixed MessageStrings value.
                        signPdfInstance.OpenMem(data, data.Length, (Common.DocSecurity != null) ? Common.DocSecurity.OpenPass : MessageStrings.Get(86841));
                        Logger.Log(MessageStrings.Get(87439), Logger.Verbosity.Normal);
                        string errorDescription;
                        // All attachment paths are passed as one string, joined with a separator
                        // from MessageStrings. A false return shows errorDescription in a detailed
                        // dialog and exits with no Result.
                        if (!signPdfInstance.Process(MessageStrings.Get(87492), string.Join(MessageStrings.Get(12591), attachementList), MessageStrings.Get(86841), out errorDescription))
                        {
                            Logger.Log(MessageStrings.Get(87521) + errorDescription + MessageStrings.Get(1726), Logger.Verbosity.Normal);
                            DialogResult processResult = Util.InvokeDetailedMessage(this, UiMessages.Error_Attachments_Local, UiMessages.Error_Title_Processing, errorDescription, DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand, false);
                            return;
                        }
                        Logger.Log(MessageStrings.Get(87572), Logger.Verbosity.Normal);
                        // SaveMem's output replaces data, and a null return is treated as a save
                        // failure.
                        if ((data = signPdfInstance.SaveMem()) == null)
                        {
                            Logger.Log(MessageStrings.Get(87601), Logger.Verbosity.Normal);
                            DialogResult dialogResult = Util.InvokeMessageBox(this, UiMessages.Error_Attachments_Local, Resources.Error_Title_Processing, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    Logger.Log(MessageStrings.Get(87696), Logger.Verbosity.Normal);
                    // The result wraps the saved bytes. Unlike ConvertFromPath, it sets no
                    // DisplayName and records no modifications.
                    eventArgs.Result = new PDFDocEx(data, data.Length, null, true);
                }
                else
                {
                    Logger.Log(string.Format(MessageStrings.Get(87755), num2, Util.StringValueOrNullStr(xspace), sDocFormat), Logger.Verbosity.Normal);
                    DialogResult errorResult = Util.InvokeDetailedMessage(this, UiMessages.Error_PDFA3Object_Error, Resources.Error, xspace, DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(MessageStrings.Get(9786) + ex.ToString(), Logger.Verbosity.Normal);
                // For a WebException, whatever HandleWebException returns becomes the Result, and
                // OnConversionCompleted treats any non-null value as the document to hook up.
                // Other exceptions show the full exception text and leave Result unset.
                if (ex is WebException)
                {
                    eventArgs.Result = HandleWebException((WebException)ex, null, Resources.Error_Title_Processing, string.Format(UiMessages.Error_PDFA3Object_Exception, ex.Message), true);
                    return;
                }
                DialogResult dialogResult2 = Util.InvokeDetailedMessage(this, string.Format(UiMessages.Error_PDFA3Object_Exception, ex.Message), Resources.Error_Title_Processing, ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand, false);
                return;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(MessageStrings.Get(87834), Logger.Verbosity.Normal);
            }
        }


        /// <summary>
        /// Path-based worker. The converter writes its output to a file whose path comes back in
        /// data, and attachments are then saved into that same file.
        /// </summary>
        private void ConvertFromPath(object sender, DoWorkEventArgs eventArgs)
        {
            Logger.Log(MessageStrings.Get(87873), Logger.Verbosity.Normal);
            Logger.Indent(1);
            try
            {
                ConversionRequest e = (ConversionRequest)eventArgs.Argument;

                if (e == null)
                {
                    Logger.Log(MessageStrings.Get(86847), Logger.Verbosity.Normal);
                    DialogResult inputResult = Util.InvokeMessageBox(this, UiMessages.Error_PDFA3Object_InputProcessing, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                string data, sDocFormat, xspace;
                // The file length is read only for the log message; the file is not loaded into
                // memory here.
                long i = new FileInfo(e.InputFile).Length;
                Logger.Log(string.Format(MessageStrings.Get(87930), e.InputFile, e.Options.AttachementList.Length, i), Logger.Verbosity.Normal);
                string[] attachementList = e.Options.AttachementList;
                e.Options.AttachementList = null;
                int num = 0;
                bool convert = false;
                bool flag = false;
                // A temporary PDFDocEx is opened just to read the XMP metadata, and it is disposed
                // before any conversion or signing starts.
                using (PDFDocEx pDFDocEx = new PDFDocEx(e.InputFile, null, true))
                {
                    XMPParser xMP = pDFDocEx.GetXMP();
                    flag = xMP != null && xMP.PdfADesc.HasFullData() && xMP.PdfADesc.Part.Equals(MessageStrings.Get(44552));
                    xMP?.Dispose();
                }
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log(MessageStrings.Get(86993), Logger.Verbosity.Normal);
                    eventArgs.Cancel = true;
                    return;
                }
                if (flag)
                {
                    num = 0;
                    // When no conversion is needed, data is the input path itself, so the Save
                    // call below writes the attachments into the input file.
                    data = e.InputFile;
                    string text = xspace = MessageStrings.Get(86841);
                    sDocFormat = text;
                    Logger.Log(MessageStrings.Get(87074), Logger.Verbosity.Normal);
                }
                else
                {
                    Logger.Log(MessageStrings.Get(88033), Logger.Verbosity.Normal);
                    // The wait text changes to the conversion message only on this branch; the
                    // attachment message is set once processing succeeds.
                    base.UpdateWaitMessage(UiMessages.Message_Wait_ConvertingToPDFA3);
                    num = PathValidator.PdfA3Converter.ConvertFile(e.InputFile, e.FileName, e.Options, out data, out sDocFormat, out xspace);
                    convert = true;
                }
                if ((sender as BackgroundWorker).CancellationPending)
                {
                    Logger.Log(MessageStrings.Get(86993), Logger.Verbosity.Normal);
                    eventArgs.Cancel = true;
                    return;
                }
                if (num == 0 && data != null)
                {
                    base.UpdateWaitMessage(UiMessages.Message_Wait_InsertingAttachments);
                    // The output file's length is logged only when a conversion actually took
                    // place.
                    long longFileLen = new FileInfo(data).Length;
                    if (convert) Logger.Log(string.Format(MessageStrings.Get(87202), longFileLen), Logger.Verbosity.Normal);
                    isPrinting = true;
                    Logger.Log(MessageStrings.Get(87249), Logger.Verbosity.Normal);
                    PDFDocEx pDFDocEx2;
                    using (SignPDF signPdfInstance = Signer.CreateSignPDFInstance())
                    {
                        Logger.Log(MessageStrings.Get(88062) + (convert ? MessageStrings.Get(87340) : MessageStrings.Get(87331)) + MessageStrings.Get(87359), Logger.Verbosity.Normal);

                        if (Common.RegSettings == null || !Common.RegSettings.SignPDFLogEnabled)
                            Logger.Log(MessageStrings.Get(88079), Logger.Verbosity.Normal);
                        signPdfInstance.Open(data, (Common.DocSecurity != null) ? Common.DocSecurity.OpenPass : MessageStrings.Get(86841));
                        Logger.Log(MessageStrings.Get(88132), Logger.Verbosity.Normal);
                        string errorDescription;
                        if (!signPdfInstance.Process(MessageStrings.Get(87492), string.Join(MessageStrings.Get(12591), attachementList), MessageStrings.Get(86841), out errorDescription))
                        {
                            Logger.Log(MessageStrings.Get(88183) + errorDescription + MessageStrings.Get(1726), Logger.Verbosity.Normal);
                            DialogResult processResult = Util.InvokeDetailedMessage(this, UiMessages.Error_Attachments_Local, UiMessages.Error_Title_Processing, errorDescription, DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand, false);
                            return;
                        }
                        Logger.Log(MessageStrings.Get(88232), Logger.Verbosity.Normal);
                        // Save writes back to the same path that was opened. A false return shows
                        // an error and exits with no Result.
                        if (!signPdfInstance.Save(data))
                        {
                            Logger.Log(MessageStrings.Get(88259), Logger.Verbosity.Normal);
                            DialogResult dialogResult = Util.InvokeMessageBox(this, UiMessages.Error_Attachments_Local, Resources.Error_Title_Processing, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    Logger.Log(MessageStrings.Get(88348), Logger.Verbosity.Normal);
                    // The new document reads the saved file, keeps the request's SourceFile, and
                    // shows e.FileName as its display name.
                    pDFDocEx2 = new PDFDocEx(data, e.SourceFile, true) { DisplayName = e.FileName };
                    // When the PDF came from the viewer, CurrentDocument's attributes are copied
                    // over. A ConversionModification naming the target format is added only if a
                    // conversion ran.
                    if (e.UsingPDFFromViewer)
                    {
                        pDFDocEx2.CopyAttributes(CurrentDocument);
                        if (convert) pDFDocEx2.AddModification(new ConversionModification(e.Options.PdfFormat.ToString()));
                    }
                    // Every successful run records an AddAttachmentModification carrying the
                    // number of attachments inserted.
                    pDFDocEx2.AddModification(new AddAttachmentModification(attachementList.Length));
                    eventArgs.Result = pDFDocEx2;
                }
                else
                {
                    // This is the same failure log as the byte-array version, except that
                    // sDocFormat also goes through StringValueOrNullStr.
                    Logger.Log(string.Format(MessageStrings.Get(87755), num, Util.StringValueOrNullStr(xspace), Util.StringValueOrNullStr(sDocFormat)), Logger.Verbosity.Normal);
                    DialogResult errorResult = Util.InvokeDetailedMessage(this, UiMessages.Error_PDFA3Object_Error, Resources.Error, xspace, DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand, false);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(MessageStrings.Get(9786) + ex.ToString(), Logger.Verbosity.Normal);
                if (ex is WebException)
                {
                    eventArgs.Result = HandleWebException((WebException)ex, null, Resources.Error_Title_Processing, string.Format(UiMessages.Error_PDFA3Object_Exception, ex.Message), true);
                    return;
                }
                Util.InvokeDetailedMessage(this, string.Format(UiMessages.Error_PDFA3Object_Exception, ex.Message), Resources.Error_Title_Processing, ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand, false);
                return;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(MessageStrings.Get(88405), Logger.Verbosity.Normal);
            }
        }


        /// <summary>
        /// Completion handler shared by both workers; it must hide the wait UI before anything else
        /// so that cancelled and failed runs also close it.
        /// </summary>
        private void OnConversionCompleted(object sender, RunWorkerCompletedEventArgs eventArgs)
        {
            HideWait();
            // Cancelled is tested before Result because reading Result on a cancelled
            // RunWorkerCompletedEventArgs throws InvalidOperationException. Failed runs have
            // already shown their own dialogs.
            if (eventArgs == null || eventArgs.Cancelled || eventArgs.Result == null)
                return;
            try
            {
                PDFDocEx documentToHookup = (PDFDocEx)eventArgs.Result;
                // The form is marked fresh, and mVisSignAw is reset to UNKNOWN unless it is
                // MISSING, which is kept as it is.
                IsFresh = true;
                if (mVisSignAw != VisSignAwareness.MISSING)
                    mVisSignAw = VisSignAwareness.UNKNOWN;
                // The source passed to HookupDocument comes from the current document, or from
                // SharedAreaOptions when there is none. If both are null, the source is null.
                PDFDocEx pDFDocEx = CurrentDocument ?? SharedAreaOptions.GetDocument();
                // RIBBON_TAB_NOCHANGE leaves the active ribbon tab as it is while the new document
                // is hooked up.
                bool flag = HookupDocument(documentToHookup, pDFDocEx?.Source, false, ActiveRibbon.RIBBON_TAB_NOCHANGE, false);
            }
            catch (Exception ex)
            {
                // A failed cast or hookup is logged and shown as a detailed dialog owned by this
                // form, and the form keeps its previous document.
                Logger.Log(MessageStrings.Get(88458) + ex.ToString(), Logger.Verbosity.Normal);
                DialogResult errorResult = new DetailedMessage(string.Format(UiMessages.Error_PDFA3Object_Exception, ex.Message), Resources.Error_Title_Processing, ex.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Hand).ShowDialog(this, false, null);
            }
        }
    }
}
