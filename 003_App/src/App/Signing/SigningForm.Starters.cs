using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Signing
{
    public partial class SigningForm
    {
        // Ribbon commands that convert the open document to PDF/PDF-A and a web page to PDF,
        // and open the batch signing window.
        private System.Windows.Forms.RibbonButton convertButton;
        private System.Windows.Forms.RibbonButton webPageButton;
        private System.Windows.Forms.RibbonButton batchSignButton;

        private void OnConvertClick(object sender, EventArgs e) => StartConversion(sender);

        /// <summary>
        /// Asks for the page's address and converts the page on the LTD service; WebPageConverted
        /// opens it as a new document.
        /// </summary>
        private void OnConvertWebPageClick(object sender, EventArgs e)
        {
            using (var dialog = new UrlInputForm())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
                worker.DoWork += ConvertWebPageWork;
                worker.RunWorkerCompleted += WebPageConverted;
                ShowWait(null, true, () => { worker.CancelAsync(); AppSettings.WebPdfConverter.Abort(); return true; });
                worker.RunWorkerAsync(dialog.Url);
            }
        }

        /// <summary>
        /// The batch window of this program, the Long-Term Docs Signer: it signs long-term documents.
        /// </summary>
        private void OnBatchSignClick(object sender, EventArgs e)
        {
            using (var batch = new BatchSignForm(true))
                batch.ShowDialog(this);
        }
    }
}
