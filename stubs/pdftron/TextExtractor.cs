// Stand-in for pdftron PDFNet's TextExtractor (not served): the text of a page, or of an area of
// it, read the way TextSearch reads it (PDFsharp's ContentReader; positions estimated, single-byte
// codes), line by line from the top of the page.
using System;
using System.Collections.Generic;
using System.Text;

namespace pdftron.PDF
{
    public class TextExtractor : IDisposable
    {
        private readonly List<string> mLines = new List<string>();

        /// <summary>Reads the text of <paramref name="page"/> inside <paramref name="clip_ptr"/> (all of it when null).</summary>
        public void Begin(Page page, Rect clip_ptr)
        {
            mLines.Clear();
            foreach (TextSearch.TextLine line in TextSearch.TextLine.Read(page))
            {
                var text = new StringBuilder();
                string chars = line.Text;
                for (int i = 0; i < chars.Length && i < line.Boxes.Count; i++)
                {
                    double[] box = line.Boxes[i];
                    if (clip_ptr == null || clip_ptr.Contains((box[0] + box[2]) / 2, (box[1] + box[3]) / 2))
                        text.Append(chars[i]);
                }
                string kept = text.ToString().Trim();
                if (kept.Length > 0)
                    mLines.Add(kept);
            }
        }

        /// <summary>The text read by Begin, a line of the page a line.</summary>
        public string GetAsText()
        {
            return string.Join(Environment.NewLine, mLines);
        }

        public void Dispose()
        {
        }
    }
}
