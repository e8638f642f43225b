/*
 * Describes a visualization area placed at fixed page coordinates. It converts the area to a PDF
 * Rect, rotates it for the page, and turns it into a drawing rectangle through the Util helpers.
 */
using QuameLor.Core;
using pdftron.PDF;
using System.Drawing;

namespace QuameLor.Visualization
{
    public class AbsoluteVisualizationArea : VisualizationArea
    {
        public AbsoluteVisualizationArea(double left, double top, double width, double height)
        {
            X = left;
            Y = top;
            Width = width;
            Height = height;
        }

        public double X
        {
            get;
            private set;
        }

        public double Y
        {
            get;
            private set;
        }

        public Rect ToPdfRect()
        {
            // Rect takes two corners, so the far corner is the origin plus the size. For example,
            // X=10, Y=20, Width=100 and Height=50 give (10,20)-(110,70).
            return new Rect(X, Y, X + Width, Y + Height);
        }

        public System.Drawing.Rectangle GetDrawingRectangle(Page page, Page.Rotate pageRotation = Page.Rotate.e_0)
        {
            Rect pdfRect = ToPdfRect();
            // pdfRect is passed by ref, so the rotated coordinates replace it before the final
            // conversion.
            QuameLor.Core.Util.GetRotatedRectangle(pageRotation, page, ref pdfRect, true, true);
            return Core.Util.PDFNetRectToSignPDFRect(pdfRect, page);
        }

        public override string ToString()
        {
            return string.Format("Absolute(X={0}, Y={1}, Width={2}, Height={3})", X, Y, Width, Height);
        }
    }
}
