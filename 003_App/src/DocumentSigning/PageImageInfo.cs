/*
 * Pairs a page number and a pdftron Rect area with an image file path, all assigned only through
 * the constructor because each property setter is private.
 */
using pdftron.PDF;

namespace DocumentSigning
{
    public class PageImageInfo
    {
        private int page;
        private Rect area;
        private string imageFile;

        public PageImageInfo(int page, Rect area, string imageFile)
        {
            Page = page;
            Area = area;
            ImageFile = imageFile;
        }

        public int Page { get => page; private set => page = value; }
        public Rect Area { get => area; private set => area = value; }
        public string ImageFile { get => imageFile; private set => imageFile = value; }
    }
}
