/*
 * Places a visualization area at an offset from one of four page corners, measured against the
 * page media box. The offsets are given in centimeters and converted to page points. Width and
 * Height are added without conversion. GetPageDrawingRectangle then rotates the Rect and converts
 * it to a drawing rectangle.
 */
using QuameLor.Core;
using pdftron.PDF;
using System.Drawing;

namespace QuameLor.Visualization
{
    public class RelativeVisualizationArea : VisualizationArea
    {
        public enum eCorner 
        {
            TopLeft = 1,
            TopRight = 2, 
            BottomLeft = 3,
            BottomRight = 4
        }

        public RelativeVisualizationArea(eCorner cornerType, double horizontalOffset, double verticalOffset, double width, double height)
        {
            Corner = cornerType;
            HorizontalOffsetCM = horizontalOffset;
            VerticalOffsetCM = verticalOffset;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The constructor always assigns Corner, so this BottomRight initializer is replaced on
        /// every construction.
        /// </summary>
        public eCorner Corner { get; private set; } = eCorner.BottomRight;

        public double HorizontalOffsetCM { get; private set; }
        public double VerticalOffsetCM { get; private set; }

        public Rect GetPageRect(Page page)
        {
            // A null page yields a null Rect instead of an exception.
            if (page == null)
                return null;

            double pageWidth = page.GetMediaBox().Width();
            double pageHeight = page.GetMediaBox().Height();
            double paddingHorizontal = PDFDocEx.CentimetersToPagePoints(HorizontalOffsetCM);
            double paddingVertical = PDFDocEx.CentimetersToPagePoints(VerticalOffsetCM);

            // Top corners are measured down from the page height, so y grows upward here. For
            // example, a height of 842, vertical padding of 28 and Height of 50 give y from 764 to
            // 814.
            if (Corner == eCorner.TopLeft)
                return new Rect(paddingHorizontal, pageHeight-paddingVertical - Height , paddingHorizontal + Width, pageHeight-paddingVertical);
            else if (Corner == eCorner.TopRight)
                return new Rect(pageWidth - paddingHorizontal - Width, pageHeight- paddingVertical - Height, pageWidth - paddingHorizontal, pageHeight-paddingVertical);
            else if (Corner == eCorner.BottomLeft)
                return new Rect(paddingHorizontal, paddingVertical, paddingHorizontal + Width, paddingVertical + Height);
            else if (Corner == eCorner.BottomRight)
                return new Rect(pageWidth - paddingHorizontal - Width, paddingVertical, pageWidth - paddingHorizontal, paddingVertical + Height);

            // This line is reached only for a Corner value outside the four named members, such as
            // one cast from an integer.
            return null;
        }

        public System.Drawing.Rectangle GetPageDrawingRectangle(Page page, Page.Rotate pageRotation = Page.Rotate.e_0)
        {
            // GetPageRect returns null for a null page or an unknown corner, and that null is
            // handed on to the rotation helper.
            Rect pdfRect = GetPageRect(page);
            QuameLor.Core.Util.GetRotatedRectangle(pageRotation, page, ref pdfRect, true, true);
            return Core.Util.PDFNetRectToSignPDFRect(pdfRect, page);
        }

        public override string ToString()
        {
            return string.Format("Relative(W={0}, H={1}, Corner={2}, HorizOffset={3}, VerOffset={4}", Width, Height, Corner, HorizontalOffsetCM, VerticalOffsetCM);
        }
    }
}
