// Stand-in for pdftron PDFNet's page-content writing (not served): Font, ElementBuilder,
// ElementWriter, Element and GState as the code uses them to write lines of text onto new pages
// and to draw a picture (Image) into an area of a page.
// The drawing is handed on to PDFsharp's XGraphics and XFont (Unicode text, the TrueType font
// embedded); fonts are found among the machine's TrueType files when PDFsharp has no resolver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using pdftron.Common;
using pdftron.SDF;

namespace pdftron.PDF
{
    /// <summary>A TrueType font for text written by <see cref="ElementWriter"/>.</summary>
    public class Font : IDisposable
    {
        internal readonly string Family;
        internal readonly XFontStyleEx Style;
        internal readonly bool Embed;

        static Font()
        {
            if (GlobalFontSettings.FallbackFontResolver == null)
                GlobalFontSettings.FallbackFontResolver = new SystemFontResolver();
        }

        private Font(string family, XFontStyleEx style, bool embed)
        {
            Family = family;
            Style = style;
            Embed = embed;
        }

        /// <summary>A Unicode (CID) font made from a system font's family and style.</summary>
        public static Font CreateCIDTrueTypeFont(PDFDoc doc, System.Drawing.Font font, bool embed = true, bool subset = true)
        {
            if (font == null)
                throw new PDFNetException("CreateCIDTrueTypeFont: no font given");
            XFontStyleEx style = XFontStyleEx.Regular;
            if (font.Bold && font.Italic) style = XFontStyleEx.BoldItalic;
            else if (font.Bold) style = XFontStyleEx.Bold;
            else if (font.Italic) style = XFontStyleEx.Italic;
            return new Font(font.FontFamily.Name, style, embed);
        }

        internal XFont ToXFont(double size)
        {
            // PDFsharp embeds TrueType fonts it writes as Unicode; a subset is what it writes.
            var options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.TryComputeSubset);
            try
            {
                return new XFont(Family, size, Style, options);
            }
            catch (Exception ex)
            {
                throw new PDFNetException("No font found for " + Family, ex);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The graphics state of an element: the text leading is what is kept.</summary>
    public class GState
    {
        private double mLeading;

        public double GetLeading()
        {
            return mLeading;
        }

        public void SetLeading(double leading)
        {
            mLeading = leading;
        }
    }

    /// <summary>One content element: begin/end of a text block, a run of text, or a new line.</summary>
    public class Element : IDisposable
    {
        internal enum Kind
        {
            TextBegin,
            TextRun,
            TextNewLine,
            TextEnd,
            Image
        }

        internal readonly Kind ElementKind;
        internal readonly GState State;
        internal readonly Font Font;
        internal readonly double FontSize;
        internal readonly string Text;
        internal Matrix2D TextMatrix = new Matrix2D();
        internal bool HasTextMatrix;
        internal readonly Image Picture;
        internal readonly Rect PictureArea;

        internal Element(Kind kind, GState state, Font font, double fontSize, string text)
        {
            ElementKind = kind;
            State = state;
            Font = font;
            FontSize = fontSize;
            Text = text;
        }

        internal Element(Image picture, Rect area)
        {
            ElementKind = Kind.Image;
            State = new GState();
            Picture = picture;
            PictureArea = area;
        }

        public GState GetGState()
        {
            return State;
        }

        /// <summary>
        /// The text matrix; its translation (h, v) is where the first line starts (of the block,
        /// or, set on a run, where that run and the lines after it start).
        /// </summary>
        public void SetTextMatrix(double a, double b, double c, double d, double h, double v)
        {
            TextMatrix = new Matrix2D(a, b, c, d, h, v);
            HasTextMatrix = true;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Makes the elements; a text block's state is shared by the runs that follow it.</summary>
    public class ElementBuilder : IDisposable
    {
        private GState mState = new GState();
        private Font mFont;
        private double mFontSize;

        public Element CreateTextBegin(Font font, double font_size)
        {
            mState = new GState();
            mFont = font;
            mFontSize = font_size;
            return new Element(Element.Kind.TextBegin, mState, font, font_size, null);
        }

        public Element CreateTextBegin()
        {
            mState = new GState();
            return new Element(Element.Kind.TextBegin, mState, mFont, mFontSize, null);
        }

        public Element CreateUnicodeTextRun(string text)
        {
            return new Element(Element.Kind.TextRun, mState, mFont, mFontSize, text ?? string.Empty);
        }

        public Element CreateTextNewLine()
        {
            return new Element(Element.Kind.TextNewLine, mState, mFont, mFontSize, null);
        }

        public Element CreateTextEnd()
        {
            return new Element(Element.Kind.TextEnd, mState, mFont, mFontSize, null);
        }

        /// <summary>The picture drawn into the area whose lower left corner is (x, y), in page space.</summary>
        public Element CreateImage(Image img, double x, double y, double width, double height)
        {
            if (img == null)
                throw new PDFNetException("CreateImage: no image");
            return new Element(img, new Rect(x, y, x + width, y + height));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Writes elements onto a page through PDFsharp's XGraphics.</summary>
    public class ElementWriter : IDisposable
    {
        private Page mPage;
        private XGraphics mGfx;
        private Element mBlock;
        private XFont mXFont;
        private double mX, mY, mLineX;

        public void Begin(Page page)
        {
            End();
            mPage = page ?? throw new PDFNetException("ElementWriter.Begin: no page");
            mGfx = XGraphics.FromPdfPage(page.PdfPage, XGraphicsPdfPageOptions.Append);
        }

        public void WriteElement(Element element)
        {
            if (mGfx == null)
                throw new PDFNetException("ElementWriter: Begin was not called");
            switch (element.ElementKind)
            {
                case Element.Kind.TextBegin:
                    mBlock = element;
                    mXFont = element.Font?.ToXFont(element.FontSize);
                    mX = mLineX = element.TextMatrix.m_h;
                    mY = element.TextMatrix.m_v;
                    break;
                case Element.Kind.TextRun:
                    if (mBlock == null || mXFont == null)
                        throw new PDFNetException("ElementWriter: a text run outside a text block");
                    if (element.HasTextMatrix)
                    {
                        mX = mLineX = element.TextMatrix.m_h;
                        mY = element.TextMatrix.m_v;
                    }
                    Rect box = mPage.GetMediaBox();
                    double x0 = Math.Min(box.x1, box.x2), yTop = Math.Max(box.y1, box.y2);
                    mGfx.DrawString(element.Text, mXFont, XBrushes.Black, mX - x0, yTop - mY, XStringFormats.BaseLineLeft);
                    break;
                case Element.Kind.TextNewLine:
                    if (mBlock != null)
                    {
                        mX = mLineX;
                        mY -= mBlock.GetGState().GetLeading();
                    }
                    break;
                case Element.Kind.TextEnd:
                    mBlock = null;
                    mXFont = null;
                    break;
                case Element.Kind.Image:
                    Rect media = mPage.GetMediaBox();
                    Rect area = element.PictureArea;
                    mGfx.DrawImage(element.Picture.XImage, area.x1 - Math.Min(media.x1, media.x2), Math.Max(media.y1, media.y2) - area.y2, area.Width(), area.Height());
                    break;
            }
            mPage.Doc.MarkModified();
        }

        /// <summary>Finishes the page's content; returns the page's /Contents.</summary>
        public Obj End()
        {
            if (mGfx == null)
                return null;
            mGfx.Dispose();
            mGfx = null;
            mBlock = null;
            Page page = mPage;
            mPage = null;
            return page.PdfPage.Elements.TryGetValue("/Contents", out PdfItem contents) ? Obj.Wrap(contents, page.Doc) : null;
        }

        public void Dispose()
        {
            End();
        }
    }

    /// <summary>
    /// Finds a font's TrueType file among the machine's font folders, by family name and style;
    /// an unknown family gets a serif or sans face of a family that is there.
    /// </summary>
    internal sealed class SystemFontResolver : IFontResolver
    {
        private static List<string> sFiles;
        private static readonly object sLock = new object();

        private static List<string> Files()
        {
            lock (sLock)
            {
                if (sFiles != null)
                    return sFiles;
                var folders = new List<string>
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                    "/usr/share/fonts",
                    "/usr/local/share/fonts",
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts"),
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share/fonts")
                };
                var files = new List<string>();
                foreach (string folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
                {
                    try
                    {
                        files.AddRange(Directory.GetFiles(folder, "*.ttf", SearchOption.AllDirectories));
                        files.AddRange(Directory.GetFiles(folder, "*.TTF", SearchOption.AllDirectories));
                    }
                    catch (Exception)
                    {
                        // An unreadable folder adds no fonts.
                    }
                }
                sFiles = files.Distinct().OrderBy(f => f, StringComparer.Ordinal).ToList();
                return sFiles;
            }
        }

        private static string Normalize(string name)
        {
            return new string(name.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            List<string> files = Files();
            string key = Normalize(familyName ?? string.Empty);
            List<string> family = files.Where(f => Normalize(Path.GetFileNameWithoutExtension(f)).StartsWith(key, StringComparison.Ordinal)).ToList();
            if (key.Length == 0 || family.Count == 0)
            {
                bool serif = key.Contains("times") || key.Contains("serif") || key.Contains("georgia") || key.Contains("roman");
                string[] fallbacks = serif
                    ? new[] { "dejavuserif", "liberationserif", "freeserif", "dejavusans", "liberationsans" }
                    : new[] { "dejavusans", "liberationsans", "freesans", "arial", "dejavuserif" };
                foreach (string fb in fallbacks)
                {
                    family = files.Where(f => Normalize(Path.GetFileNameWithoutExtension(f)).StartsWith(fb, StringComparison.Ordinal)).ToList();
                    if (family.Count > 0)
                        break;
                }
                if (family.Count == 0)
                    family = files;
            }
            if (family.Count == 0)
                return null;
            string best = family.OrderBy(f => Score(f, key, bold, italic)).ThenBy(f => f.Length).First();
            return new FontResolverInfo(best);
        }

        private static int Score(string file, string key, bool bold, bool italic)
        {
            string stem = Normalize(Path.GetFileNameWithoutExtension(file));
            bool isBold = stem.Contains("bold") || stem.EndsWith("bd", StringComparison.Ordinal);
            bool isItalic = stem.Contains("italic") || stem.Contains("oblique") || stem.EndsWith("i", StringComparison.Ordinal) && stem.Length == key.Length + 1;
            int score = 0;
            if (isBold != bold) score += 2;
            if (isItalic != italic) score += 2;
            foreach (string extra in new[] { "condensed", "mono", "light", "extralight", "black" })
            {
                if (stem.Contains(extra) && !key.Contains(extra))
                    score += 3;
            }
            return score;
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }
    }
}
