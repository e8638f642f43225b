/*
 * Lays out plain text on fixed-size pages of a new PDF and saves the result. AddPagesWithText
 * splits the text into paragraphs at line breaks and fills each row word by word. It measures
 * widths with a System.Drawing font and calls AddNewPage when the next row would pass the usable
 * height. The page, text block and row count are shared fields, so pages are built strictly in
 * sequence. CreateFromText shows the required order: construct, AddPagesWithText, Save, then
 * Dispose, which releases the document, builder and writer.
 */
using pdftron;
using pdftron.Common;
using pdftron.PDF;
using pdftron.SDF;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public class TextPDFCreator : IDisposable
    {
        /// <summary>
        /// Page size and margins are in PDF units, and the text area is the page minus the margins.
        /// For example, the width is 612 - 20 - 20 = 572 and the height is 794 - 40 - 40 = 714.
        /// </summary>
        private const int A4_WIDTH = 612;
        private const int A4_HEIGHT = 794;
        private const double PAGE_MARGIN_LEFT = 20;
        private const double PAGE_MARGIN_RIGHT = 20;
        private const double PAGE_MARGIN_TOP = 40;
        private const double PAGE_MARGIN_BOTTOM = 40;


        private PDFDoc mPdfDoc = null;
        private ElementBuilder mEb = null;
        private ElementWriter mWriter = null;
        /// <summary>
        /// mPage is the page currently being written. It is null before the first page and after
        /// AddPagesWithText has appended the last one.
        /// </summary>
        private Page mPage = null;

        public TextPDFCreator()
        {
            Util.CheckInitialized();
            this.mPdfDoc = new PDFDoc();
            this.mEb = new ElementBuilder();
            this.mWriter = new ElementWriter();
        }
        public void Dispose()
        {
            this.mPdfDoc?.Dispose();
            this.mEb?.Dispose();
            this.mWriter?.Dispose();
        }
        /// <summary>
        /// mTextBlock is the text-begin element of the current page. Its leading is read for every
        /// page-break check, so AddNewPage must have run before any row is measured.
        /// </summary>
        private Element mTextBlock = null;
        public static void CreateFromText(string text, int textSize, string outputFile)
        {
            using TextPDFCreator creator = new TextPDFCreator();
            creator.AddPagesWithText(text, textSize);
            creator.Save(outputFile);
        }


        /// <summary>
        /// mRowsInPage counts the rows written on the current page, and AddNewPage resets it to
        /// zero.
        /// </summary>
        private int mRowsInPage = 0;
        /// <summary>
        /// Returns a PDF font built from a System.Drawing font. The same System.Drawing font is
        /// handed back for measuring text widths, and a second family is tried if the first one
        /// throws.
        /// </summary>
        private pdftron.PDF.Font GetFont(int size, out System.Drawing.Font systemFont)
        {
            systemFont = null;
            bool embed = true;
            try
            {
                systemFont = new System.Drawing.Font("Times New Roman", size);
            }
            catch (Exception)
            {
                try
                {
                    systemFont = new System.Drawing.Font("Barlow-Regular", size);
                }
                catch (PDFNetException)
                {
                    embed = false;
                }
            }
            return pdftron.PDF.Font.CreateCIDTrueTypeFont(this.mPdfDoc, systemFont, embed, true);
        }
        public void AddPagesWithText(string text, int textSize)
        {
            pdftron.PDF.Font font = this.GetFont(textSize, out System.Drawing.Font systemFont);
            Rect mediabox = new Rect(0, 0, A4_WIDTH, A4_HEIGHT);
            this.AddNewPage(mediabox, font, textSize);

            // StringSplitOptions.None keeps empty entries, which become blank rows. For example,
            // "a\r\n\r\n\r\nb" splits into "a", "" and "b". A lone "\n" does not split.
            string[] words = text.Split(new string[] { "\r\n\r\n", "\r\n" }, StringSplitOptions.None);

            double DOC_WIDTH = mediabox.Width() - PAGE_MARGIN_LEFT - PAGE_MARGIN_RIGHT;
            double DOC_HEIGHT = mediabox.Height() - PAGE_MARGIN_TOP - PAGE_MARGIN_BOTTOM;
            // The factor 1.333 is about 96/72 and scales point sizes to the pixel widths returned
            // by TextRenderer.MeasureText. For example, 572 wide becomes about 762 px.
            double fonCoef = 1.333f;
            double DOC_PIXELS_WIDTH = DOC_WIDTH * fonCoef;
            double DOC_PIXELS_HEIGHT = DOC_HEIGHT * fonCoef;

            int startIndex;
            int nextSerachIndex;
            string line;
            string word;

            foreach (string paragraph in words)
            {
                startIndex = nextSerachIndex = 0;
                line = string.Empty;

                if(paragraph.Length > 0 )
                {
                    // IndexOf returns -1 or more, so this condition is always true. The loop ends
                    // at the break below, after the last word (the one with no following space)
                    // has been handled.
                    while ((nextSerachIndex = paragraph.IndexOf(' ', startIndex)) >= -1)
                    {
                        if (nextSerachIndex == -1)
                            word = paragraph.Substring(startIndex);
                        else
                            word = paragraph.Substring(startIndex, nextSerachIndex - startIndex);
                        // The test includes the trailing space. A word wider than the whole area
                        // is never split; it flushes the current row and then starts the next one.
                        if (TextRenderer.MeasureText(line + word + " ", systemFont).Width <= DOC_PIXELS_WIDTH)
                        {
                            line += word + " ";
                        }
                        else
                        {

                            // This starts a new page before a row that would pass the usable
                            // height. For example, at size 12 the leading is 16.8, about 22.4 px
                            // per row. That fits 42 rows in about 952 px, so the 43rd row goes to
                            // a new page.
                            if ((mRowsInPage + 1) * mTextBlock.GetGState().GetLeading() * fonCoef > DOC_PIXELS_HEIGHT)
                            {
                                AddNewPage(mediabox, font, textSize);
                            }
                            // Each row is a text run followed by a newline, which moves down by
                            // the leading set in AddNewPage.
                            this.mWriter.WriteElement(this.mEb.CreateUnicodeTextRun(line));
                            this.mWriter.WriteElement(this.mEb.CreateTextNewLine());
                            this.mRowsInPage++;
                            line = word + " ";
                        }

                        if (nextSerachIndex == -1)
                            break;

                        startIndex = nextSerachIndex + 1;
                    }
                    // This writes the words left over once the paragraph runs out, using the same
                    // page-break check.
                    if (line.Length > 0)
                    {
                        if ((mRowsInPage + 1) * mTextBlock.GetGState().GetLeading() * 1.333 > DOC_PIXELS_HEIGHT)
                        {
                            AddNewPage(mediabox, font, textSize);
                        }
                        this.mWriter.WriteElement(this.mEb.CreateUnicodeTextRun(line));
                        this.mWriter.WriteElement(this.mEb.CreateTextNewLine());

                        this.mRowsInPage++;
                    }
                }
                else if(this.mRowsInPage > 0)
                {
                    this.mWriter.WriteElement(this.mEb.CreateTextNewLine());

                    this.mRowsInPage++;
                }
            }
            // This closes the text object and the last page and appends it. Clearing mPage stops a
            // later AddNewPage from appending the page a second time.
            this.mWriter.WriteElement(this.mEb.CreateTextEnd());
            this.mWriter.End();
            this.mPdfDoc.PagePushBack(this.mPage);
            this.mPage = null;
        }

        public void Save(string outputFile)
        {
            // The author is set only when Common.UserData is non-null. Creation and modification
            // dates use the same moment.
            PDFDocInfo mpdfDocInfo = this.mPdfDoc.GetDocInfo();
            if (Common.UserData != null)
                mpdfDocInfo.SetAuthor(Common.UserData.GetFullName(false));

            pdftron.PDF.Date currentTime = new pdftron.PDF.Date();
            currentTime.SetCurrentTime();
            mpdfDocInfo.SetCreationDate(currentTime);
            mpdfDocInfo.SetModDate(currentTime);
            mpdfDocInfo.SetCreator(Common.APP_NAME_SHORT + " " + Common.AppVersion);

            this.mPdfDoc.Save(outputFile, SDFDoc.SaveOptions.e_remove_unused | SDFDoc.SaveOptions.e_hex_strings);
        }
        

        /// <summary>
        /// Any open page is finished and appended before the next one is created. The new text
        /// block uses the given font and size, with leading of 1.4 times the size.
        /// </summary>
        private void AddNewPage(Rect mediabox, pdftron.PDF.Font font, int textSize)
        {
            if (this.mPage != null)
            {
                this.mWriter.WriteElement(this.mEb.CreateTextEnd());
                this.mWriter.End();
                mPdfDoc.PagePushBack(this.mPage);
            }
            mPage = mPdfDoc.PageCreate(mediabox);
            this.mWriter.Begin(mPage);
            this.mTextBlock = this.mEb.CreateTextBegin(font, textSize);
            this.mTextBlock.GetGState().SetLeading((textSize * 1.4));
            // The first baseline sits one leading below y = 754, which is 40 pt under the 794 page
            // top. x is the left margin.
            this.mTextBlock.SetTextMatrix(1, 0, 0, 1, PAGE_MARGIN_LEFT, 754 - textSize * 1.4);
            this.mWriter.WriteElement(this.mTextBlock);
            // The row count is reset here, so page-break checks start over on every page.
            this.mRowsInPage = 0;
        }

        
    }
}
