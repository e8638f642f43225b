// Stand-in for pdftron PDFNet's annotations (not served): Annot, its border style and colour, the
// Link annotation and the URI action, kept as PDF annotation dictionaries in the PDFsharp document;
// RefreshAppearance writes a plain appearance stream (the annotation's border in its colour).
using System;
using System.Globalization;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using pdftron.Common;
using pdftron.SDF;

namespace pdftron.PDF
{
    /// <summary>A colour of up to four components (gray, RGB or CMYK).</summary>
    public class ColorPt
    {
        private readonly double[] mC = new double[4];

        public ColorPt() { }

        public ColorPt(double x, double y, double z, double w = 0)
        {
            Set(x, y, z, w);
        }

        public void Set(double x, double y, double z, double w)
        {
            mC[0] = x; mC[1] = y; mC[2] = z; mC[3] = w;
        }

        public double Get(int colorant_index)
        {
            if (colorant_index < 0 || colorant_index > 3)
                throw new PDFNetException("Colorant index out of range");
            return mC[colorant_index];
        }
    }

    public class Annot : IDisposable, IRebindable
    {
        public enum Type
        {
            e_Text, e_Link, e_FreeText, e_Line, e_Square, e_Circle, e_Polygon, e_Polyline,
            e_Highlight, e_Underline, e_Squiggly, e_StrikeOut, e_Stamp, e_Caret, e_Ink, e_Popup,
            e_FileAttachment, e_Sound, e_Movie, e_Widget, e_Screen, e_PrinterMark, e_TrapNet,
            e_Watermark, e_3D, e_Redact, e_Projection, e_RichMedia, e_Unknown
        }

        /// <summary>The annotation's border (/BS): style and width; the corner radii go in /Border.</summary>
        public class BorderStyle
        {
            public enum Style
            {
                e_solid, e_dashed, e_beveled, e_inset, e_underline
            }

            internal readonly Style BorderKind;
            internal readonly double Width;
            internal readonly double HorizontalRadius;
            internal readonly double VerticalRadius;

            public BorderStyle(Style s, double b_width, double b_hr, double b_vr)
            {
                BorderKind = s;
                Width = b_width;
                HorizontalRadius = b_hr;
                VerticalRadius = b_vr;
            }

            public double GetWidth()
            {
                return Width;
            }

            public Style GetStyle()
            {
                return BorderKind;
            }

            internal string StyleName
            {
                get
                {
                    switch (BorderKind)
                    {
                        case Style.e_dashed: return "/D";
                        case Style.e_beveled: return "/B";
                        case Style.e_inset: return "/I";
                        case Style.e_underline: return "/U";
                        default: return "/S";
                    }
                }
            }
        }

        internal readonly PDFDoc Doc;
        internal PdfDictionary Dict;
        private int mCapturedPage;
        private int mCapturedSlot;

        internal Annot(PDFDoc doc, PdfDictionary dict)
        {
            Doc = doc;
            Dict = dict;
            doc.Track(this);
        }

        void IRebindable.Capture()
        {
            mCapturedPage = 0;
            PdfDocument pdf = Doc.Doc;
            for (int i = 0; pdf != null && i < pdf.PageCount; i++)
            {
                PdfArray annots = pdf.Pages[i].Elements.GetArray("/Annots");
                for (int j = 0; annots != null && j < annots.Elements.Count; j++)
                {
                    if (ReferenceEquals(annots.Elements.GetDictionary(j), Dict))
                    {
                        mCapturedPage = i + 1;
                        mCapturedSlot = j;
                        return;
                    }
                }
            }
        }

        void IRebindable.Rebind()
        {
            PdfDocument pdf = Doc.Doc;
            if (mCapturedPage < 1 || pdf == null || mCapturedPage > pdf.PageCount)
                return;
            PdfArray annots = pdf.Pages[mCapturedPage - 1].Elements.GetArray("/Annots");
            if (annots != null && mCapturedSlot < annots.Elements.Count && annots.Elements.GetDictionary(mCapturedSlot) is PdfDictionary dict)
                Dict = dict;
        }

        protected Annot(Annot other) : this(other.Doc, other.Dict)
        {
        }

        /// <summary>A new annotation dictionary (/Type /Annot) in the document, not yet on a page.</summary>
        public static Annot Create(SDFDoc doc, Type type, Rect pos)
        {
            if (doc == null)
                throw new PDFNetException("Annot.Create: no document");
            PdfDocument pdf = doc.Owner.NeedDoc();
            var dict = new PdfDictionary(pdf);
            pdf.Internals.AddObject(dict);
            dict.Elements.SetName("/Type", "/Annot");
            dict.Elements.SetName("/Subtype", "/" + SubtypeName(type));
            dict.Elements.SetRectangle("/Rect", pos.ToPdfRectangle());
            dict.Elements.SetString("/M", PdfDateString(DateTime.Now));
            doc.Owner.MarkModified();
            return new Annot(doc.Owner, dict);
        }

        internal static string SubtypeName(Type type)
        {
            string name = type.ToString().Substring(2);
            return name == "3D" ? "3D" : name;
        }

        private static string PdfDateString(DateTime t)
        {
            return "D:" + t.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        public bool IsValid()
        {
            return Dict != null;
        }

        public Rect GetRect()
        {
            PdfRectangle r = Dict.Elements.GetRectangle("/Rect");
            return new Rect(r.X1, r.Y1, r.X2, r.Y2);
        }

        public void SetRect(Rect pos)
        {
            Dict.Elements.SetRectangle("/Rect", pos.ToPdfRectangle());
            Doc.MarkModified();
        }

        public string GetContents()
        {
            return Dict.Elements.GetString("/Contents");
        }

        public void SetContents(string contents)
        {
            Dict.Elements["/Contents"] = new PdfString(contents ?? string.Empty, PdfStringEncoding.Unicode);
            Doc.MarkModified();
        }

        /// <summary>Sets /C with the first <paramref name="numcomp"/> components (0 clears it).</summary>
        public void SetColor(ColorPt col, int numcomp = 3)
        {
            if (numcomp == 0 || col == null)
            {
                Dict.Elements.Remove("/C");
            }
            else
            {
                var array = new PdfArray(Doc.Doc);
                for (int i = 0; i < numcomp && i < 4; i++)
                    array.Elements.Add(new PdfReal(col.Get(i)));
                Dict.Elements["/C"] = array;
            }
            Doc.MarkModified();
        }

        public void SetBorderStyle(BorderStyle bs)
        {
            var style = new PdfDictionary(Doc.Doc);
            style.Elements.SetName("/Type", "/Border");
            style.Elements.SetReal("/W", bs.Width);
            style.Elements.SetName("/S", bs.StyleName);
            Dict.Elements["/BS"] = style;
            var border = new PdfArray(Doc.Doc);
            border.Elements.Add(new PdfReal(bs.HorizontalRadius));
            border.Elements.Add(new PdfReal(bs.VerticalRadius));
            border.Elements.Add(new PdfReal(bs.Width));
            Dict.Elements["/Border"] = border;
            Doc.MarkModified();
        }

        /// <summary>The page the annotation is on (its /P, else the page whose /Annots lists it).</summary>
        public Page GetPage()
        {
            PdfDocument pdf = Doc.NeedDoc();
            PdfDictionary owner = Dict.Elements.GetDictionary("/P");
            for (int i = 0; i < pdf.PageCount; i++)
            {
                PdfPage page = pdf.Pages[i];
                if (owner != null ? ReferenceEquals(page, owner) : ListsThis(page))
                    return new Page(Doc, page);
            }
            return null;
        }

        private bool ListsThis(PdfPage page)
        {
            PdfArray annots = page.Elements.GetArray("/Annots");
            if (annots == null)
                return false;
            for (int i = 0; i < annots.Elements.Count; i++)
            {
                if (ReferenceEquals(annots.Elements.GetDictionary(i), Dict))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the normal appearance (/AP /N): the border of /Rect in /C at the /BS width; a
        /// link (which has no appearance of its own) gets an empty one.
        /// </summary>
        public void RefreshAppearance()
        {
            Rect r = GetRect();
            r.Normalize();
            double w = r.Width(), h = r.Height();
            var content = new StringBuilder();
            PdfArray color = Dict.Elements.GetArray("/C");
            double width = 1;
            if (Dict.Elements.GetDictionary("/BS") is PdfDictionary bs && bs.Elements.ContainsKey("/W"))
                width = bs.Elements.GetReal("/W");
            bool isLink = Dict.Elements.GetName("/Subtype") == "/Link";
            if (!isLink && color != null && color.Elements.Count > 0 && width > 0)
            {
                string op = color.Elements.Count == 1 ? "G" : color.Elements.Count == 4 ? "K" : "RG";
                var inv = CultureInfo.InvariantCulture;
                content.Append("q ");
                for (int i = 0; i < color.Elements.Count; i++)
                    content.Append(color.Elements.GetReal(i).ToString("0.###", inv)).Append(' ');
                content.Append(op).Append(' ');
                content.Append(width.ToString("0.###", inv)).Append(" w ");
                content.AppendFormat(inv, "{0:0.###} {0:0.###} {1:0.###} {2:0.###} re S Q",
                    width / 2, Math.Max(w - width, 0), Math.Max(h - width, 0));
            }

            PdfDocument pdf = Doc.NeedDoc();
            var form = new PdfDictionary(pdf);
            pdf.Internals.AddObject(form);
            form.Elements.SetName("/Type", "/XObject");
            form.Elements.SetName("/Subtype", "/Form");
            form.Elements.SetRectangle("/BBox", new PdfRectangle(new XPoint(0, 0), new XPoint(w, h)));
            form.CreateStream(Encoding.ASCII.GetBytes(content.ToString()));
            var ap = new PdfDictionary(pdf);
            ap.Elements.SetReference("/N", form);
            Dict.Elements["/AP"] = ap;
            Doc.MarkModified();
        }

        public Obj GetSDFObj()
        {
            return new Obj(Dict, Doc);
        }

        public void Dispose()
        {
        }
    }
}

namespace pdftron.PDF.Annots
{
    /// <summary>
    /// A PDF action; the URI action is the one made here. It stands in this namespace, beside the
    /// link that takes it, so that it does not clash with System.Action where pdftron.PDF is imported.
    /// </summary>
    public class Action : IDisposable
    {
        internal readonly PdfDictionary Dict;

        private Action(PdfDictionary dict)
        {
            Dict = dict;
        }

        public static Action CreateURI(SDFDoc doc, string uri)
        {
            var dict = new PdfDictionary(doc.Owner.NeedDoc());
            dict.Elements.SetName("/S", "/URI");
            dict.Elements.SetString("/URI", uri ?? string.Empty);
            return new Action(dict);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A link annotation (/Subtype /Link) with its action (/A).</summary>
    public class Link : Annot
    {
        private Link(Annot annot) : base(annot)
        {
        }

        public static Link Create(SDFDoc doc, Rect pos)
        {
            return new Link(Annot.Create(doc, Type.e_Link, pos));
        }

        public static Link Create(SDFDoc doc, Rect pos, Action action)
        {
            Link link = Create(doc, pos);
            if (action != null)
                link.Dict.Elements["/A"] = action.Dict;
            return link;
        }
    }
}
