/*
 * Background-worker handlers for the signing form, in pairs: a DoWork method runs off the UI
 * thread and puts its outcome in e.Result, and a completion method reads that result after
 * HideWait. Compression turns the argument document into bytes, sends them to the web PDF
 * converter, and passes the smaller bytes on; the completion step records a compression
 * modification on the old document and opens a new one from the result. Signature reading picks a
 * reader by document type and registry setting, and the dialog step shows either the list or the
 * caught exception. Web page conversion fetches a URL into a WebArchiveEntry, which the completion
 * step opens or reports.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameLor.Core;
using System.IO;
using QuameLor.Core.Logging;
using QuameLor.Core.Localization;
using QuameLor.LTDService;
using pdftron.PDF;
using pdftron.Common;
using pdftron.FDF;
using pdftron.SDF;
using SBVerificationDotNet;
using System.Linq;
using System.ComponentModel;
using System.Net;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;
using SBPDF;
using QuameLor.Core.DocumentModifications;

namespace App.Signing
{
  public partial class SigningForm : FormWithWait
  {
    private void CompressDocumentWork(object sender, DoWorkEventArgs e)
    {
      Logger.Log("SigningForm.CompressDocumentWork()", Logger.Verbosity.DEBUG);
      try
      {
        // With no argument the method returns before setting e.Result, so CompressionCompleted
        // sees a null result and only logs.
        if (e.Argument == null)
        {
          Logger.Log("SigningForm.CompressDocumentWork(), returning msgbox error", Logger.Verbosity.DEBUG);
          Util.InvokeMessageBox(this, ErrorMessages2.Error_Document_NoData, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          return;
        }

        byte[] pdf_data = null;
        long original_size = 0;

        // Only a PDFDocEx argument yields data. Any other argument type leaves pdf_data null and
        // ends in the no-data message below.
        if (e.Argument is PDFDocEx pdfArgument)
        {
          try
          {
            // The byte length read here is the baseline for the reduction ratio and percentage
            // computed after compression.
            pdf_data = GetDocumentData(pdfArgument, null);
            original_size = pdf_data.Length;

            // A temporary copy passed as the argument is closed and disposed once its bytes are
            // read. The current document stays open because the viewer still shows it.
            if (pdfArgument != CurrentDocument)
            {
              pdfArgument.Close();
              pdfArgument.Dispose();
            }
          }
          catch (PDFNetException exp)
          {
            Logger.Log("SigningForm.CompressDocumentWork(), PDFNetException: " + exp.Message + ", throwing new", Logger.Verbosity.DEBUG);
            // Wrapping the PDFNet error lets the outer catch pick the Error_Document_GetData text
            // for it instead of the generic compression error.
            throw new DocumentDataException(exp);
          }
          catch (Exception exp)
          {
            // Other failures are only logged, so pdf_data stays null and the no-data message
            // follows.
            Logger.Log("SigningForm.CompressDocumentWork(), exception: " + exp.ToString(), Logger.Verbosity.DEBUG);
          }
        }

        if (pdf_data == null)
        {
          Logger.Log("SigningForm.CompressDocumentWork(), no data", Logger.Verbosity.DEBUG);
          DialogResult result = Util.InvokeMessageBox(this, ErrorMessages2.Error_Document_NoData, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          return;
        }

        Logger.Log(string.Format("SigningForm.CompressDocumentWork(), PDF compression of data with size {0} and compress level {1}, linearize: {2}", original_size, (int)Program.Defaults.CompressLevel, false), Logger.Verbosity.DEBUG);
        // The open password is passed only when DocSecurity is set; otherwise the null-conditional
        // gives null.
        int ret = AppSettings.WebPdfConverter.CompressPDF(pdf_data, (int)Program.Defaults.CompressLevel, Common.DocSecurity?.OpenPass, true, out byte[] modifiedPdf, out string errorString, out string processorOutput);

        // Cancellation is checked only after CompressPDF returns, so a cancel request does not
        // stop the conversion itself; it only throws away the output.
        if ((sender as BackgroundWorker).CancellationPending)
        {
          Logger.Log("SigningForm.CompressDocumentWork(), user canceled operation", Logger.Verbosity.DEBUG);
          e.Cancel = true;
          return;
        }
        else
        {
          Logger.Log(string.Format("SigningForm.CompressDocumentWork(), api.CompressPDF returned: {0}, error message:\n{1}", ret, processorOutput), Logger.Verbosity.DEBUG);

          // Success needs both a zero return code and empty processor output. Any text in the
          // output counts as failure and is shown in the error box.
          if (ret == 0 && string.IsNullOrEmpty(processorOutput))
          {
            long newSize = modifiedPdf.Length;
            // Example: 1,000,000 bytes compressed to 400,000 gives reduction 2.5 and percent 40.0.
            // At 1,050,000 the percent is 105.0, so the warning branch asks whether to keep the
            // larger file.
            double reduction = Math.Round(original_size / (double)newSize, 2);
            double percent = Math.Round((((double)newSize * 100) / original_size), 1);
            bool is_percentage_less_than_100 = percent < 100d;
            Logger.Log(string.Format("SigningForm.CompressDocumentWork(), done: Reduction: {0}, Percent: {1}%, Document best used: {2}", reduction, percent, is_percentage_less_than_100), Logger.Verbosity.DEBUG);

            string level = null;
            // Any other compress level leaves level null, and the "selected level" line is then
            // left out of the message.
            switch (Program.Defaults.CompressLevel)
            {
              case AppSettings.PDFCompressLevel.LOW: level = ErrorMessages2.Compress_Level_Low; break;
              case AppSettings.PDFCompressLevel.MEDIUM: level = ErrorMessages2.Compress_Level_Medium; break;
              case AppSettings.PDFCompressLevel.HIGH: level = ErrorMessages2.Compress_Level_High; break;
            }
            if (is_percentage_less_than_100)
            {
              DialogResult result = Util.InvokeMessageBox(this, string.Format(ErrorMessages2.Message_Compressed, level == null ? "" : string.Format(ErrorMessages2.Compress_Level_Selected, level) + "\n", original_size, newSize, reduction, percent), ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
              // Smaller output is accepted without asking. Output that is not smaller is kept only
              // when the user answers Yes; No leaves the result null.
              e.Result = modifiedPdf;
            }
            else if (Util.InvokeMessageBox(this, string.Format(ErrorMessages2.Warning_Compress, level == null ? "" : string.Format(ErrorMessages2.Compress_Level_Selected, level) + "\n", original_size, newSize, reduction, percent), QuameLor.Core.Properties.Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
              e.Result = modifiedPdf;
            else e.Result = null;
          }
          else
          {
            // A failed compression sets no result, so the completion handler opens nothing.
            Util.InvokeMessageBox(this, string.Format(ErrorMessages2.Error_Compress, processorOutput), ErrorMessages2.Error_Title_Compress, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
      catch (OutOfMemoryException exp)
      {
        Logger.Log("SigningForm.CompressDocumentWork(), return msgbox out of memory exception:\n" + exp.ToString(), Logger.Verbosity.DEBUG);
        e.Result = null;
        Util.InvokeMessageBox(this, QuameLor.Core.Properties.Resources.Error_OutOfMemory, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }
      catch (Exception exp)
      {
        Logger.Log("SigningForm.CompressDocumentWork(), exception:\n" + exp.ToString(), Logger.Verbosity.DEBUG);
        e.Result = null;

        // For a WebException, whatever HandleWebException returns becomes the result, and
        // CompressionCompleted acts on it only if it is a byte array or a string.
        if (exp is WebException webErr)
          e.Result = HandleWebException(webErr, false, ErrorMessages2.Error_Title_Compress, string.Format(ErrorMessages2.Error_Compress_Exception, exp.Message), true);
        else
        {
          string error_msg = (exp is DocumentDataException ? ErrorMessages2.Error_Document_GetData : ErrorMessages2.Error_Compress_Exception);
          Util.InvokeMessageBox(this, error_msg, ErrorMessages2.Error_Title_Compress, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      Logger.Log("SigningForm.CompressDocumentWork() completed", Logger.Verbosity.DEBUG);
    }

    private void CompressionCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // The wait display is hidden before any branch, including cancellation, so it never stays
      // up.
      HideWait();

      if (e.Cancelled)
        return;

      if (e.Result != null)
      {
        PDFDocEx newDoc = null;
        // If no document is current, the active area tool's document is used as the one being
        // replaced.
        PDFDocEx oldDoc = CurrentDocument ?? ActiveAreaTool.GetDocument();
        // The compression modification is recorded on the old document before the new one is
        // built, so that CopyAttributes can carry it over.
        oldDoc?.AddModification(new CompressionModification());
        if (e.Result is byte[] barr)
        {
          Logger.Log("SigningForm.CompressionCompleted() Opening new PDF", Logger.Verbosity.DEBUG);
          Cursor = Cursors.WaitCursor;
          // The new document keeps the old document's Source, so it keeps the same origin once
          // opened.
          newDoc = new PDFDocEx(barr, barr.Length, oldDoc.Source, false);
        }
        else if (e.Result is string docFile)
        {
          Logger.Log("SigningForm.CompressionCompleted() Opening new PDF", Logger.Verbosity.DEBUG);
          Cursor = Cursors.WaitCursor;
          newDoc = new PDFDocEx(docFile, oldDoc.Source, false);
        }
        if (newDoc != null)
        {
          newDoc.CopyAttributes(oldDoc);

          // The compressed flag and IsFresh are set before OpenDocument, so the open sees the new
          // state.
          isCompressed = true;
          IsFresh = true;

          // RIBBON_TAB_NOCHANGE keeps the user on their current ribbon tab after the swap.
          OpenDocument(newDoc, oldDoc?.Source, false, SigningForm.ActiveRibbon.RIBBON_TAB_NOCHANGE, false);
          Cursor = Cursors.Default;
          HandleSelectedItem();
        }
      }
      else
        Logger.Log("SigningForm.CompressionCompleted(), user canceled", Logger.Verbosity.DEBUG);
    }

    private void ReadSignaturesWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        // PDFs go through either the SignPDF reader or the SBB reader, chosen by the registry
        // force setting. Other input types use the Office reader.
        if (inputDocument.Input_Type == DocType.PDF)
        {
          try
          {
            if (RegistrySettings.GetForceSignPDF())
              e.Result = Common.Signer.GetPDFSignatures_SignPDF(inputDocument.Input_DocumentStream, false);
            else
              e.Result = Common.Signer.GetPDFSignatures_SBB(inputDocument.Input_DocumentStream);
          }
          catch (Exception ex)
          {
            Logger.Log("SigningForm.ReadSignaturesWork, exception: " + ex.ToString(), Logger.Verbosity.DEBUG);
            // The exception itself becomes the result, so ShowSignaturesCompleted can report it in
            // detail instead of showing an empty list.
            e.Result = ex;
          }
        }
        else
          e.Result = Common.Signer.GetOfficeSignatures(inputDocument.Input_DocumentStream);
        // Stream bytes are loaded after reading, and also when the PDF read failed and was caught
        // above. An exception from the Office reader skips this step.
        inputDocument.LoadStreamBytes(true);
      }
      catch (Exception ex)
      {
        // Errors reaching this catch are only logged, and the result stays null.
        Logger.Log("SigningForm.ReadSignaturesWork, exception: " + ex.ToString(), Logger.Verbosity.DEBUG);
      }
    }

    private void ShowSignaturesCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      HideWait();

      // A validated input document puts the form in a mode where the signature view or document is
      // closed after the dialog or an error.
      bool expandLastSignature = inputDocument != null && inputDocument.IsValidated;
      if (e.Result is Exception ex)
      {
        string sMsg;
        // An encryption handler error gets its own message. Every other exception gets the generic
        // signatures error, with the exception text as details.
        if (ex is EElPDFSecurityHandlerError)
          sMsg = ErrorMessages2.Signatures_Error_Encrypted;
        else
          sMsg = ErrorMessages2.Signatures_Error;

        var result = new DetailedMessageDlg(sMsg, QuameLor.Core.Properties.Resources.Error, ex.Message, DetailedMessageDlg.DMButtons.OKCancel, MessageBoxIcon.Error).ShowDialog(this);
        if (expandLastSignature)
        {
          CloseSignatureView();
        }
        return;
      }

      // Any result other than an exception is expected to be a signature list or null.
      List<DocumentSignature> docSig = (List<DocumentSignature>)e.Result;

      if (docSig == null || docSig.Count == 0)
      {
        // An empty or null list is treated as an error only when the signer reports a nonzero
        // error code. Otherwise it goes on to the dialog.
        if (Signer.GetError() != 0)
        {
          string errorText = Signer.GetErrorText();
          DialogResult result;
          // Without error text a plain message box is enough. With text, the detailed dialog shows
          // it.
          if (string.IsNullOrEmpty(errorText))
            result = Util.ShowMessage(this, ErrorMessages2.Signatures_Error, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
          else
            result = new DetailedMessageDlg(ErrorMessages2.Signatures_Error, QuameLor.Core.Properties.Resources.Error, errorText, DetailedMessageDlg.DMButtons.OKCancel, MessageBoxIcon.Error).ShowDialog(this);

          if (expandLastSignature)
          {
            CloseSignatureView();
          }
          return;
        }
      }

      SignatureDialog signDlg = SignatureDialog.Create(docSig, expandLastSignature, inputDocument != null && inputDocument.ValidateSignatures);
      signDlg.SetSignatureSelectedHandler(new SignatureDialog.SignatureSelectedHandler(OnSignatureSelected));
      // The disclaimer handler is attached only when a connection is required, and the offline
      // text is added only while offline.
      if (ConnectionRequired)
      {
        signDlg.SetSignatureDisclaimerHandler(new SignatureDialog.SignatureDisclaimerHandler(OnSignatureDisclaimer));
        if (Common.Connection.IsOffline)
          signDlg.SetDisclaimer(ErrorMessages2.SignaturesDlg_Disclaimer_Offline);
      }
      Logger.Log("SigningForm.ShowSignaturesCompleted(), displaying signatures", Logger.Verbosity.DEBUG);
      DialogResult res = signDlg.ShowDialog(this);
      if (expandLastSignature)
      {
        Logger.Log("SigningForm.ShowSignaturesCompleted(), expandLastSignature, closing the signature dialog", Logger.Verbosity.DEBUG);
        // In validation mode the whole document is closed after the dialog, whatever the user
        // chose.
        CloseDocument_Click(null, null);
      }
    }

    /// <summary>
    /// This attribute lets the catch block receive corrupted-state exceptions that would otherwise
    /// bypass it on the .NET Framework.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    private void ConvertWebPageWork(object sender, DoWorkEventArgs e)
    {
      Logger.Log("SigningForm.ConvertWebPageWork start", Logger.Verbosity.DEBUG);

      if (e == null || e.Argument == null)
      {
        Logger.Log("SigningForm.ConvertWebPageWork, error no parameters", Logger.Verbosity.DEBUG);
        Util.InvokeMessageBox(this, QuameLor.Core.Properties.Resources.Error_InvalidParameter, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return;
      }
      // A non-string argument gives a null URL, which is passed to the converter as it is.
      string sURL = e.Argument as string;

      try
      {
        Logger.Log("SigningForm.ConvertWebPageWork, converting " + sURL + " to mht archive", Logger.Verbosity.DEBUG);
        byte[] mhtData;
        int error;
        string errorMessage;

        error = AppSettings.WebPdfConverter.ConvertWebPage(sURL, out mhtData, out errorMessage);

        // As with compression, cancellation is checked only after the converter call returns.
        if ((sender as BackgroundWorker).CancellationPending)
        {
          Logger.Log("SigningForm.ConvertWebPageWork, process canceled", Logger.Verbosity.DEBUG);
          e.Cancel = true;
          return;
        }

        // The success entry carries the data. The failure entry carries the converter's code and
        // message for WebPageConverted to report.
        if (error == 0 && string.IsNullOrEmpty(errorMessage))
        {
          Logger.Log("SigningForm.ConvertWebPageWork, mht data length: " + mhtData.Length + ", returning new word pdf archive", Logger.Verbosity.DEBUG);
          e.Result = new WebArchiveEntry(sURL, mhtData);
        }
        else
        {
          Logger.Log("SigningForm.ConvertWebPageWork, exit code: " + error + ", creation failed, message:\n" + errorMessage, Logger.Verbosity.DEBUG);
          e.Result = new WebArchiveEntry(sURL, error, errorMessage);
        }

        return;
      }
      catch (Exception exp)
      {
        Logger.Log("SigningForm.ConvertWebPageWork, exception:\n " + exp.ToString(), Logger.Verbosity.DEBUG);

        // A WebException result comes from HandleWebException. If it is not a WebArchiveEntry,
        // WebPageConverted ignores it.
        if (exp is WebException wexp)
          e.Result = HandleWebException(wexp, null, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), string.Format(QuameLor.Core.Properties.Resources.Error_WebArchive, exp.Message), true);
        else
        {
          string sErrorMessage;
          if ((exp is OutOfMemoryException))
            sErrorMessage = ErrorMessages2.Error_WebArchive_OutOfMemory;
          else
            sErrorMessage = string.Format(QuameLor.Core.Properties.Resources.Error_WebArchive_GetDataFromURL, sURL);
          Util.InvokeDetailedMessage(this, sErrorMessage, Util.CreateMsgBoxTitle(QuameLor.Core.Properties.Resources.Error), exp.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
        }
      }
      finally
      {
        Logger.Log("SigningForm.ConvertWebPageWork end", Logger.Verbosity.DEBUG);
      }
    }

    [HandleProcessCorruptedStateExceptions]
    private void WebPageConverted(object sender, RunWorkerCompletedEventArgs e)
    {
      HideWait();
      // Cancellation and a null result, left by the exception paths in the worker, end the handler
      // here without a message.
      if (e == null || e.Cancelled || e.Result == null)
        return;
      try
      {
        WebArchiveEntry info;
        if ((info = e.Result as WebArchiveEntry) != null)
        {
          // Success is recognized by a zero Number and an empty Title. Anything else goes to the
          // error branches below.
          if (info.Number == 0 && string.IsNullOrEmpty(info.Title))
          {
            // The content bytes are opened as a new document with no source.
            PDFDocEx newDoc = new PDFDocEx(info.Content, info.Content.Length, null, true);
            if (!string.IsNullOrEmpty(info.Url))
              newDoc.DisplayName = info.Url.Substring(0, Math.Min(info.Url.Length, 250)).Replace('/', '_').Replace('\\', '_').Replace(':', '_') + ".pdf";
            IsFresh = true;
            // A new web document starts with no visual signature and not compressed, so flags left
            // over from the previous document are reset.
            SetVisualSignatureAwareness(SigningForm.VisualSignatureAwareness.MISSING);
            isCompressed = false;
            OpenDocument(newDoc, info.GetCacheFileName(), false, SigningForm.ActiveRibbon.RIBBON_TAB_VIEW, false);
          }
          else
          {
            // Codes 125 and 126 each get a dedicated message or network report. Any other code
            // shows the URL together with the converter's message as details.
            if (info.Number == 125)
              Util.ShowMessage(this, QuameLor.Core.Properties.Resources.Error_TimeStamp_Unauthorized, QuameLor.Core.Properties.Resources.Error_Title_WebArchive, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (info.Number == 126)
              AppSettings.ReportNetworkError(this, QuameLor.Core.Properties.Resources.Error_Title_WebArchive);
            else
              new DetailedMessageDlg(string.Format(QuameLor.Core.Properties.Resources.Error_WebArchive_GetDataFromURL, info.Url), QuameLor.Core.Properties.Resources.Error, info.Title, DetailedMessageDlg.DMButtons.OKCancel, MessageBoxIcon.Error).ShowDialog(this);
          }
        }
      }
      catch (Exception exp)
      {
        Logger.Log("SigningForm.WebPageConverted() exception: " + exp.Message, Logger.Verbosity.DEBUG);
        string sErrorMessage;
        // Out-of-memory failures get their own text. Every other exception gets the generic web
        // archive failure message.
        if ((exp is OutOfMemoryException))
          sErrorMessage = ErrorMessages2.Error_WebArchive_OutOfMemory;
        else
          sErrorMessage = QuameLor.Core.Properties.Resources.Error_WebArchive_Failed;

        Util.ShowMessage(this, sErrorMessage, QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
  }
}
