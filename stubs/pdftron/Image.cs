// Stand-in for pdftron PDFNet's Image (not served): a picture file to be drawn on a page by
// ElementBuilder.CreateImage and ElementWriter. The file is read by PDFsharp's XImage (JPEG, PNG,
// BMP, GIF, TIFF), which embeds it as an image XObject when it is drawn.
using System;
using PdfSharp.Drawing;
using pdftron.Common;
using pdftron.SDF;

namespace pdftron.PDF
{
    public class Image : IDisposable
    {
        internal readonly XImage XImage;

        private Image(XImage image)
        {
            XImage = image;
        }

        /// <summary>Reads the picture file <paramref name="filename"/> for the document <paramref name="doc"/>.</summary>
        public static Image Create(SDFDoc doc, string filename)
        {
            if (doc == null)
                throw new PDFNetException("Image.Create: no document");
            try
            {
                return new Image(XImage.FromFile(filename));
            }
            catch (Exception ex)
            {
                throw new PDFNetException("Image.Create: cannot read " + filename, ex);
            }
        }

        public void Dispose()
        {
            XImage.Dispose();
        }
    }
}
