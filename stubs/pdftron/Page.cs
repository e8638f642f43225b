// Stand-in for pdftron PDFNet's Page, Rect and Date (not served): a page of a document, its boxes
// and rotation, handed on to PDFsharp's PdfPage; a rectangle in PDF user space; a PDF date.
using System;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using pdftron.Common;
using pdftron.SDF;

namespace pdftron.PDF
{
    public class Page : IDisposable, IRebindable
    {
        public enum Rotate
        {
            e_0 = 0,
            e_90 = 1,
            e_180 = 2,
            e_270 = 3
        }

        public enum Box
        {
            e_media = 0,
            e_crop = 1,
            e_bleed = 2,
            e_trim = 3,
            e_art = 4
        }

        internal readonly PDFDoc Doc;
        internal PdfPage PdfPage;
        private int mCapturedIndex;

        internal Page(PDFDoc doc, PdfPage page)
        {
            Doc = doc;
            PdfPage = page;
            doc.Track(this);
        }

        void IRebindable.Capture()
        {
            mCapturedIndex = GetIndex();
        }

        void IRebindable.Rebind()
        {
            PdfDocument doc = Doc.Doc;
            if (mCapturedIndex >= 1 && doc != null && mCapturedIndex <= doc.PageCount)
                PdfPage = doc.Pages[mCapturedIndex - 1];
        }

        public bool IsValid()
        {
            return PdfPage != null;
        }

        /// <summary>The page number (from 1); 0 while the page is not in its document's page sequence.</summary>
        public int GetIndex()
        {
            PdfDocument doc = Doc.Doc;
            if (doc == null)
                return 0;
            for (int i = 0; i < doc.PageCount; i++)
            {
                if (ReferenceEquals(doc.Pages[i], PdfPage))
                    return i + 1;
            }
            return 0;
        }

        public Rotate GetRotation()
        {
            int degrees = PdfPage.Elements.GetInteger("/Rotate");
            return DegreesToRotate(degrees);
        }

        public void SetRotation(Rotate angle)
        {
            PdfPage.Elements.SetInteger("/Rotate", RotateToDegrees(angle));
            Doc.MarkModified();
        }

        internal static Rotate DegreesToRotate(int degrees)
        {
            degrees = ((degrees % 360) + 360) % 360;
            return (Rotate)(degrees / 90);
        }

        internal static int RotateToDegrees(Rotate angle)
        {
            return ((int)angle & 3) * 90;
        }

        public Rect GetMediaBox()
        {
            return GetBox(Box.e_media);
        }

        public Rect GetCropBox()
        {
            return GetBox(Box.e_crop);
        }

        /// <summary>A box as the page defines it; crop falls back to media, the others to crop.</summary>
        public Rect GetBox(Box type)
        {
            switch (type)
            {
                case Box.e_media: return ReadBox("/MediaBox") ?? new Rect(0, 0, 612, 792);
                case Box.e_crop: return ReadBox("/CropBox") ?? GetBox(Box.e_media);
                case Box.e_bleed: return ReadBox("/BleedBox") ?? GetBox(Box.e_crop);
                case Box.e_trim: return ReadBox("/TrimBox") ?? GetBox(Box.e_crop);
                default: return ReadBox("/ArtBox") ?? GetBox(Box.e_crop);
            }
        }

        private Rect ReadBox(string key)
        {
            if (!PdfPage.Elements.ContainsKey(key))
                return null;
            PdfRectangle r = PdfPage.Elements.GetRectangle(key);
            return new Rect(r.X1, r.Y1, r.X2, r.Y2);
        }

        public void SetMediaBox(Rect box)
        {
            PdfPage.Elements.SetRectangle("/MediaBox", box.ToPdfRectangle());
            Doc.MarkModified();
        }

        public void SetCropBox(Rect box)
        {
            PdfPage.Elements.SetRectangle("/CropBox", box.ToPdfRectangle());
            Doc.MarkModified();
        }

        /// <summary>The width of the box as the page is shown, its /Rotate applied.</summary>
        public double GetPageWidth(Box box_type = Box.e_crop)
        {
            Rect box = GetBox(box_type);
            return IsQuarterTurn(GetRotation()) ? box.Height() : box.Width();
        }

        public double GetPageHeight(Box box_type = Box.e_crop)
        {
            Rect box = GetBox(box_type);
            return IsQuarterTurn(GetRotation()) ? box.Width() : box.Height();
        }

        internal static bool IsQuarterTurn(Rotate r)
        {
            return r == Rotate.e_90 || r == Rotate.e_270;
        }

        /// <summary>
        /// Maps user space to the shown page: the box's lower-left corner becomes the origin and
        /// the page's /Rotate plus <paramref name="angle"/> turns it clockwise; with
        /// <paramref name="flip_y"/> y runs downwards from the top.
        /// </summary>
        public Matrix2D GetDefaultMatrix(bool flip_y = false, Box box_type = Box.e_crop, Rotate angle = Rotate.e_0)
        {
            Rect box = GetBox(box_type);
            double x0 = Math.Min(box.x1, box.x2), y0 = Math.Min(box.y1, box.y2);
            double w = box.Width(), h = box.Height();
            var total = (Rotate)(((int)GetRotation() + (int)angle) & 3);
            Matrix2D m = new Matrix2D(1, 0, 0, 1, -x0, -y0);
            double shownHeight;
            switch (total)
            {
                case Rotate.e_90:
                    m = m.Multiply(new Matrix2D(0, -1, 1, 0, 0, w));
                    shownHeight = w;
                    break;
                case Rotate.e_180:
                    m = m.Multiply(new Matrix2D(-1, 0, 0, -1, w, h));
                    shownHeight = h;
                    break;
                case Rotate.e_270:
                    m = m.Multiply(new Matrix2D(0, 1, -1, 0, h, 0));
                    shownHeight = w;
                    break;
                default:
                    shownHeight = h;
                    break;
            }
            if (flip_y)
                m = m.Multiply(new Matrix2D(1, 0, 0, -1, 0, shownHeight));
            return m;
        }

        // ---- annotations ----

        private PdfArray Annots(bool create)
        {
            PdfArray annots = PdfPage.Elements.GetArray("/Annots");
            if (annots == null && create)
            {
                annots = new PdfArray(PdfPage.Owner);
                PdfPage.Elements["/Annots"] = annots;
            }
            return annots;
        }

        public int GetNumAnnots()
        {
            return Annots(false)?.Elements.Count ?? 0;
        }

        public Annot GetAnnot(int index)
        {
            PdfArray annots = Annots(false);
            if (annots == null || index < 0 || index >= annots.Elements.Count)
                return null;
            PdfDictionary dict = annots.Elements.GetDictionary(index);
            return dict == null ? null : new Annot(Doc, dict);
        }

        /// <summary>Adds the annotation to the page's /Annots and points its /P at the page.</summary>
        public void AnnotPushBack(Annot annot)
        {
            if (annot == null)
                throw new PDFNetException("AnnotPushBack: the annotation is null");
            PdfDictionary dict = annot.Dict;
            if (dict.Reference == null)
                PdfPage.Owner.Internals.AddObject(dict);
            Annots(true).Elements.Add(dict.Reference);
            if (PdfPage.Reference != null)
                dict.Elements["/P"] = PdfPage.Reference;
            Doc.MarkModified();
        }

        public void AnnotRemove(Annot annot)
        {
            PdfArray annots = Annots(false);
            if (annots == null || annot == null)
                return;
            for (int i = annots.Elements.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(annots.Elements.GetDictionary(i), annot.Dict))
                {
                    annots.Elements.RemoveAt(i);
                    Doc.MarkModified();
                }
            }
        }

        public void AnnotRemove(int index)
        {
            PdfArray annots = Annots(false);
            if (annots != null && index >= 0 && index < annots.Elements.Count)
            {
                annots.Elements.RemoveAt(index);
                Doc.MarkModified();
            }
        }

        public Obj GetSDFObj()
        {
            return new Obj(PdfPage, Doc);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A rectangle in PDF user space, corners (x1, y1) and (x2, y2) in any order.</summary>
    public class Rect : IDisposable
    {
        public double x1;
        public double y1;
        public double x2;
        public double y2;

        public Rect()
        {
        }

        public Rect(double x1, double y1, double x2, double y2)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
        }

        public void Set(double x1, double y1, double x2, double y2)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
        }

        public double Width()
        {
            return Math.Abs(x2 - x1);
        }

        public double Height()
        {
            return Math.Abs(y2 - y1);
        }

        /// <summary>Orders the corners so that x1 &lt;= x2 and y1 &lt;= y2.</summary>
        public void Normalize()
        {
            if (x1 > x2) { double t = x1; x1 = x2; x2 = t; }
            if (y1 > y2) { double t = y1; y1 = y2; y2 = t; }
        }

        public bool Contains(double x, double y)
        {
            return x >= Math.Min(x1, x2) && x <= Math.Max(x1, x2) && y >= Math.Min(y1, y2) && y <= Math.Max(y1, y2);
        }

        /// <summary>Sets this to the overlap of the two; false (this unchanged) when they do not overlap.</summary>
        public bool IntersectRect(Rect rect1, Rect rect2)
        {
            double ax1 = Math.Max(Math.Min(rect1.x1, rect1.x2), Math.Min(rect2.x1, rect2.x2));
            double ay1 = Math.Max(Math.Min(rect1.y1, rect1.y2), Math.Min(rect2.y1, rect2.y2));
            double ax2 = Math.Min(Math.Max(rect1.x1, rect1.x2), Math.Max(rect2.x1, rect2.x2));
            double ay2 = Math.Min(Math.Max(rect1.y1, rect1.y2), Math.Max(rect2.y1, rect2.y2));
            if (ax1 > ax2 || ay1 > ay2)
                return false;
            Set(ax1, ay1, ax2, ay2);
            return true;
        }

        internal PdfRectangle ToPdfRectangle()
        {
            return new PdfRectangle(new XPoint(Math.Min(x1, x2), Math.Min(y1, y2)), new XPoint(Math.Max(x1, x2), Math.Max(y1, y2)));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A PDF date (local time).</summary>
    public class Date
    {
        public short year;
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;

        public Date()
        {
        }

        public Date(short year, byte month, byte day, byte hour, byte minute, byte second)
        {
            this.year = year;
            this.month = month;
            this.day = day;
            this.hour = hour;
            this.minute = minute;
            this.second = second;
        }

        public void SetCurrentTime()
        {
            DateTime now = DateTime.Now;
            year = (short)now.Year;
            month = (byte)now.Month;
            day = (byte)now.Day;
            hour = (byte)now.Hour;
            minute = (byte)now.Minute;
            second = (byte)now.Second;
        }

        public bool IsValid()
        {
            return year > 0 && month >= 1 && month <= 12 && day >= 1 && day <= 31;
        }

        internal DateTime ToDateTime()
        {
            if (!IsValid())
                throw new PDFNetException("The date is not set");
            return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local);
        }
    }
}
