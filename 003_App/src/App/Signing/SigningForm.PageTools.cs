using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using pdftron.PDF;
using QuameLor.Core;
using QuameLor.Core.Logging;
using RotationMode = QuameLor.RotationMode;

namespace App.Signing
{
    /// <summary>
    /// The ribbon commands of the page tools, the zoom and printing: each starts the piece of the
    /// window that does the work (RotateVisiblePages, RemovePagesDialog, the text area of
    /// InsertText, ZoomDialog, the print page counter ResetPrintedPages).
    /// </summary>
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Turns every page of the document a quarter turn clockwise.
        /// </summary>
        private void OnRotatePagesClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            RotateVisiblePages(RotationMode.RotationClockwise, 1, pageCountCache);
        }

        /// <summary>
        /// Removes the signatures and the pages the user picks (RemovePagesDialog).
        /// </summary>
        private void OnRemovePagesClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            using (var dialog = new RemovePagesDialog(0))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // The dialog may have replaced the document by its unsigned copy.
            ActiveAreaTool.Config_Cache(CurrentDocument, false);
            RefreshDocument(true, true, null);
            UpdateRibbonState();
        }

        /// <summary>
        /// Starts drawing the area a text is written into: the viewer hands the drawn area to
        /// OnAreaSelected, which asks for the text (InsertText).
        /// </summary>
        private void OnInsertTextClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            CurrentAreaMode = DocumentCreator.AreaMode.TextInsertion;
            ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.TextInsertion);
        }

        /// <summary>
        /// Starts drawing the area an image is placed into: the viewer hands the drawn area to
        /// OnAreaSelected, which asks for the image file (InsertImage).
        /// </summary>
        private void OnInsertImageClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            CurrentAreaMode = DocumentCreator.AreaMode.ImageAnnotation;
            ActiveAreaTool.SetAreaMode(DocumentCreator.AreaMode.ImageAnnotation);
        }

        /// <summary>
        /// Sets the zoom the user types (ZoomDialog, in percent).
        /// </summary>
        private void OnZoomClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
                return;
            using (var dialog = new ZoomDialog(ActiveAreaTool.GetZoom()))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                ActiveAreaTool.SetZoom(dialog.ZoomFactor);
            }
            ShowZoom();
        }

        /// <summary>
        /// Prints the document, or the page range chosen in the print dialog, when its security
        /// allows printing.
        /// </summary>
        private void OnPrintClick(object sender, EventArgs e)
        {
            if (CurrentDocument == null)
            {
                AppSettings.ShowNoDocumentWarning(this);
                return;
            }
            if (Common.DocSecurity != null && Common.DocSecurity.IsSecured && !Common.DocSecurity.bAllowPrint)
            {
                Util.ShowMessage(this, ErrorMessages2.Error_Protected_Print, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            int pageCount = CurrentDocument.GetPageCount();
            printDialog.AllowSomePages = true;
            printDialog.PrinterSettings.MinimumPage = 1;
            printDialog.PrinterSettings.MaximumPage = pageCount;
            printDialog.PrinterSettings.FromPage = 1;
            printDialog.PrinterSettings.ToPage = pageCount;
            if (printDialog.ShowDialog(this) != DialogResult.OK)
                return;
            PrinterSettings settings = printDialog.PrinterSettings;
            if (settings.PrintRange == PrintRange.SomePages)
            {
                if (settings.FromPage < 1 || settings.FromPage > pageCount)
                {
                    Util.ShowMessage(this, ErrorMessages2.Error_Print_BadInterval_Start, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (settings.ToPage < settings.FromPage || settings.ToPage > pageCount)
                {
                    Util.ShowMessage(this, ErrorMessages2.Error_Print_BadInterval_End, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            try
            {
                using (var document = new PrintDocument { PrinterSettings = settings, DocumentName = CurrentDocument.DisplayName ?? Util.ExtractFileName(CurrentDocument.Source) })
                {
                    document.BeginPrint += ResetPrintedPages;
                    document.PrintPage += PrintNextPage;
                    document.Print();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Printing failed: " + ex, Logger.Verbosity.INFO);
                Util.ShowMessage(this, ErrorMessages2.Error_Print, ErrorMessages2.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Draws the next page of the print range (pageTotal pages are printed so far) into the
        /// printable area.
        /// </summary>
        private void PrintNextPage(object sender, PrintPageEventArgs e)
        {
            PrinterSettings settings = ((PrintDocument)sender).PrinterSettings;
            bool range = settings.PrintRange == PrintRange.SomePages;
            int first = range ? settings.FromPage : 1;
            int last = range ? settings.ToPage : CurrentDocument.GetPageCount();
            Page page = CurrentDocument.GetPage(first + pageTotal);
            using (var draw = new PDFDraw(e.PageSettings.PrinterResolution.X > 0 ? e.PageSettings.PrinterResolution.X : 150))
            using (Bitmap image = draw.GetBitmap(page))
            {
                e.Graphics.DrawImage(image, e.MarginBounds);
            }
            pageTotal++;
            e.HasMorePages = first + pageTotal <= last;
        }
    }
}
