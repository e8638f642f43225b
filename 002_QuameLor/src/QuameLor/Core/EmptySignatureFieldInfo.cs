using System;
using pdftron.PDF;

namespace QuameLor.Core
{
    /// <summary>
    /// Empty signature field info.
    /// </summary>
    public class EmptySignatureFieldInfo
    {
        /// <summary>
        /// The page.
        /// </summary>
        public int Page;

        /// <summary>
        /// The x.
        /// </summary>
        public double X;

        /// <summary>
        /// The y.
        /// </summary>
        public double Y;

        /// <summary>
        /// The width.
        /// </summary>
        public double Width;

        /// <summary>
        /// The height.
        /// </summary>
        public double Height;

        /// <summary>
        /// The name.
        /// </summary>
        public String Name;

        public EmptySignatureFieldInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:QuameLor.Core.EmptySignatureFieldInfo"/> class.
        /// </summary>
        /// <param name="pdfRect">PDF rect.</param>
        public EmptySignatureFieldInfo(Rect pdfRect)
        {
            SetRect(pdfRect);
        }

        /// <summary>
        /// Sets the rect.
        /// </summary>
        /// <param name="pdfRect">PDF rect.</param>
        public void SetRect(Rect pdfRect)
        {
            X = Math.Min(pdfRect.x1, pdfRect.x2);
            Y = Math.Min(pdfRect.y1, pdfRect.y2);
            Width = pdfRect.Width();
            Height = pdfRect.Height();
        }

        public override string ToString()
        {
            // Formats as "Name, Page".
            return String.Format("{0}, {1}",Util.StringValueOrNullStr(Name), Page);
        }
    }
}
