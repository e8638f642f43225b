// Stand-in for pdftron PDFNet's Redactor (not served): each area is covered with a black
// rectangle (PDFsharp's XGraphics), and the text under it is taken out of the page's content: the
// characters of the shown strings whose (estimated, as TextSearch reads them) boxes stand in the
// area are replaced by spaces and the content is written back. Text inside form XObjects and
// pictures under the area are only covered.
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf.Content.Objects;
using pdftron.Common;

namespace pdftron.PDF
{
    public class Redactor
    {
        /// <summary>An area of a page to redact.</summary>
        public class Redaction
        {
            internal readonly int Page;
            internal readonly Rect Area;
            internal readonly bool Negative;

            public Redaction(int page_num, Rect bbox, bool negative, string text)
            {
                Page = page_num;
                Area = bbox;
                Negative = negative;
            }
        }

        /// <summary>How a redacted area looks: a black rectangle.</summary>
        public class Appearance
        {
        }

        /// <summary>
        /// Redacts each area of <paramref name="red_arr"/>; the areas are in page space, or measured
        /// from the page's lower left corner when <paramref name="page_coord_sys"/> is set.
        /// </summary>
        public static void Redact(PDFDoc doc, IList<Redaction> red_arr, Appearance app, bool ext_neg_mode, bool page_coord_sys)
        {
            if (doc == null || red_arr == null)
                throw new PDFNetException("Redact: no document or areas");
            if (ext_neg_mode || red_arr.Any(r => r.Negative))
                throw new PDFNetException("Redact: negative redaction is not supported");
            foreach (IGrouping<int, Redaction> pageAreas in red_arr.GroupBy(r => r.Page))
            {
                Page page = doc.GetPage(pageAreas.Key);
                if (page == null)
                    throw new PDFNetException("Redact: no page " + pageAreas.Key);
                Rect media = page.GetMediaBox();
                double x0 = Math.Min(media.x1, media.x2), y0 = Math.Min(media.y1, media.y2), yTop = Math.Max(media.y1, media.y2);
                List<Rect> areas = pageAreas.Select(r =>
                {
                    var a = new Rect(r.Area.x1, r.Area.y1, r.Area.x2, r.Area.y2);
                    a.Normalize();
                    if (page_coord_sys)
                        a.Set(a.x1 + x0, a.y1 + y0, a.x2 + x0, a.y2 + y0);
                    return a;
                }).ToList();

                bool changed = false;
                TextSearch.TextLine.Read(page, (str, boxes) =>
                {
                    char[] chars = str.Value.ToCharArray();
                    bool hit = false;
                    for (int i = 0; i < chars.Length && i < boxes.Count; i++)
                    {
                        double[] b = boxes[i];
                        if (chars[i] != ' ' && areas.Any(a => a.Contains((b[0] + b[2]) / 2, (b[1] + b[3]) / 2)))
                        {
                            chars[i] = ' ';
                            hit = true;
                        }
                    }
                    if (hit)
                    {
                        str.Value = new string(chars);
                        changed = true;
                    }
                }, out CSequence content);
                if (changed)
                    page.PdfPage.Contents.ReplaceContent(content);

                using (XGraphics gfx = XGraphics.FromPdfPage(page.PdfPage, XGraphicsPdfPageOptions.Append))
                {
                    foreach (Rect a in areas)
                        gfx.DrawRectangle(XBrushes.Black, a.x1 - x0, yTop - a.y2, a.Width(), a.Height());
                }
                doc.MarkModified();
            }
        }
    }
}
