// Stand-in for pdftron PDFNet's TextSearch and Highlights (not served): finds a pattern in the text
// of the pages' content streams (read with PDFsharp's ContentReader) and reports where each match
// stands as quads. Text is read from the string operands as single-byte codes and glyph widths are
// estimated (half the font size a character), so positions are approximate and fonts whose codes
// need a ToUnicode map are not read. The same reading serves TextExtractor and Redactor.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using pdftron.Common;

namespace pdftron.PDF
{
    public class TextSearch : IDisposable
    {
        [Flags]
        public enum SearchMode
        {
            e_reg_expression = 0x0001,
            e_case_sensitive = 0x0002,
            e_whole_word = 0x0004,
            e_search_up = 0x0008,
            e_page_stop = 0x0010,
            e_highlight = 0x0020,
            e_ambient_string = 0x0040
        }

        public enum ResultCode
        {
            e_done = 0,
            e_page = 1,
            e_found = 2
        }

        private PDFDoc mDoc;
        private string mPattern = string.Empty;
        private int mMode;
        private int mStartPage, mEndPage;
        private int mPage;
        private int mLine;
        private int mOffset;
        private List<TextLine> mLines;

        /// <summary>Sets up a search of pages start..end (-1, -1: the whole document).</summary>
        public bool Begin(PDFDoc doc, string pattern, int mode, int start_page = -1, int end_page = -1)
        {
            if (doc == null)
                return false;
            mDoc = doc;
            mPattern = pattern ?? string.Empty;
            mMode = mode;
            int count = doc.GetPageCount();
            mStartPage = start_page < 1 ? 1 : Math.Min(start_page, count);
            mEndPage = end_page < 1 ? count : Math.Min(end_page, count);
            Rewind();
            return count > 0;
        }

        public void SetMode(int mode)
        {
            bool upChanged = ((mode ^ mMode) & (int)SearchMode.e_search_up) != 0;
            mMode = mode;
            if (upChanged)
                Rewind();
        }

        public void SetPattern(string pattern)
        {
            mPattern = pattern ?? string.Empty;
            Rewind();
        }

        private bool Up
        {
            get { return (mMode & (int)SearchMode.e_search_up) != 0; }
        }

        private void Rewind()
        {
            mPage = Up ? mEndPage : mStartPage;
            mLines = null;
            mLine = 0;
            mOffset = 0;
        }

        /// <summary>
        /// Runs to the next match: e_found with its page, text and line (and its quads added to
        /// <paramref name="hlts"/> in highlight mode); e_page at a page end in page-stop mode;
        /// e_done when the pages are searched through.
        /// </summary>
        public ResultCode Run(ref int page_num, ref string result_str, ref string ambient_str, Highlights hlts)
        {
            if (mDoc == null || mPattern.Length == 0)
                return ResultCode.e_done;
            Regex regex = BuildRegex();
            while (mPage >= mStartPage && mPage <= mEndPage)
            {
                if (mLines == null)
                {
                    mLines = TextLine.Read(mDoc.GetPage(mPage));
                    mLine = Up ? mLines.Count - 1 : 0;
                    mOffset = Up ? int.MaxValue : 0;
                }
                while (mLine >= 0 && mLine < mLines.Count)
                {
                    TextLine line = mLines[mLine];
                    Match match = FindIn(regex, line.Text);
                    if (match != null)
                    {
                        page_num = mPage;
                        result_str = match.Value;
                        // The ambient string is filled on every match in this stub whether or not
                        // e_ambient_string is set, unlike PDFNet, which computes it only in that
                        // mode.
                        ambient_str = line.Text;
                        if ((mMode & (int)SearchMode.e_highlight) != 0 && hlts != null)
                            hlts.Add(mPage, line.Quads(match.Index, match.Length));
                        mOffset = Up ? match.Index - 1 : match.Index + Math.Max(match.Length, 1);
                        return ResultCode.e_found;
                    }
                    mLine += Up ? -1 : 1;
                    mOffset = Up ? int.MaxValue : 0;
                }
                mPage += Up ? -1 : 1;
                mLines = null;
                if ((mMode & (int)SearchMode.e_page_stop) != 0)
                {
                    page_num = mPage - (Up ? -1 : 1);
                    return ResultCode.e_page;
                }
            }
            return ResultCode.e_done;
        }

        private Regex BuildRegex()
        {
            string pattern = (mMode & (int)SearchMode.e_reg_expression) != 0 ? mPattern : Regex.Escape(mPattern);
            if ((mMode & (int)SearchMode.e_whole_word) != 0)
                pattern = @"\b" + pattern + @"\b";
            RegexOptions options = RegexOptions.CultureInvariant;
            if ((mMode & (int)SearchMode.e_case_sensitive) == 0)
                options |= RegexOptions.IgnoreCase;
            try
            {
                return new Regex(pattern, options);
            }
            catch (ArgumentException ex)
            {
                throw new PDFNetException("Invalid search pattern: " + ex.Message, ex);
            }
        }

        private Match FindIn(Regex regex, string text)
        {
            if (!Up)
            {
                if (mOffset > text.Length)
                    return null;
                Match m = regex.Match(text, mOffset);
                return m.Success ? m : null;
            }
            Match last = null;
            for (Match m = regex.Match(text); m.Success; m = m.NextMatch())
            {
                if (m.Index > mOffset)
                    break;
                last = m;
            }
            return last;
        }

        public void Dispose()
        {
        }

        /// <summary>A line of text on a page: its characters and where each one stands.</summary>
        internal sealed class TextLine
        {
            public readonly StringBuilder Chars = new StringBuilder();
            public readonly List<double[]> Boxes = new List<double[]>();
            public double Baseline;

            public string Text
            {
                get { return Chars.ToString(); }
            }

            /// <summary>One quad (8 numbers, corners counter-clockwise from lower left) for a span.</summary>
            public double[] Quads(int start, int length)
            {
                double x1 = double.MaxValue, y1 = double.MaxValue, x2 = double.MinValue, y2 = double.MinValue;
                for (int i = start; i < start + length && i < Boxes.Count; i++)
                {
                    double[] b = Boxes[i];
                    x1 = Math.Min(x1, b[0]); y1 = Math.Min(y1, b[1]);
                    x2 = Math.Max(x2, b[2]); y2 = Math.Max(y2, b[3]);
                }
                if (x1 > x2)
                    return new double[0];
                return new[] { x1, y1, x2, y1, x2, y2, x1, y2 };
            }

            public static List<TextLine> Read(Page page)
            {
                return Read(page, null, out CSequence content);
            }

            /// <summary>
            /// Reads the lines of a page; <paramref name="onString"/>, when given, gets each shown
            /// string with the box of each of its characters, and <paramref name="content"/> is the
            /// page's content as read (null when it cannot be read).
            /// </summary>
            public static List<TextLine> Read(Page page, Action<CString, List<double[]>> onString, out CSequence content)
            {
                var lines = new List<TextLine>();
                content = null;
                if (page == null)
                    return lines;
                try
                {
                    content = ContentReader.ReadContent(page.PdfPage);
                }
                catch (Exception)
                {
                    return lines;
                }
                var state = new State();
                var stack = new Stack<Matrix2D>();
                Walk(content, state, stack, lines, onString);
                lines.Sort((a, b) => b.Baseline.CompareTo(a.Baseline));
                return lines;
            }

            private sealed class State
            {
                public Matrix2D Ctm = new Matrix2D();
                public Matrix2D Tm = new Matrix2D();
                public Matrix2D Tlm = new Matrix2D();
                public double FontSize = 12;
                public double Leading;
            }

            private static double Num(CSequence ops, int i)
            {
                if (i < 0 || i >= ops.Count)
                    return 0;
                switch (ops[i])
                {
                    case CInteger n: return n.Value;
                    case CReal r: return r.Value;
                    default: return 0;
                }
            }

            private static void Walk(CSequence seq, State s, Stack<Matrix2D> stack, List<TextLine> lines, Action<CString, List<double[]>> onString)
            {
                foreach (CObject obj in seq)
                {
                    if (obj is CSequence inner && !(obj is CArray))
                    {
                        Walk(inner, s, stack, lines, onString);
                        continue;
                    }
                    if (!(obj is COperator op))
                        continue;
                    CSequence a = op.Operands;
                    switch (op.OpCode.Name)
                    {
                        case "q": stack.Push(s.Ctm); break;
                        case "Q": if (stack.Count > 0) s.Ctm = stack.Pop(); break;
                        case "cm": s.Ctm = new Matrix2D(Num(a, 0), Num(a, 1), Num(a, 2), Num(a, 3), Num(a, 4), Num(a, 5)).Multiply(s.Ctm); break;
                        case "BT": s.Tm = new Matrix2D(); s.Tlm = new Matrix2D(); break;
                        case "Tf": s.FontSize = Num(a, 1); break;
                        case "TL": s.Leading = Num(a, 0); break;
                        case "Tm":
                            s.Tlm = new Matrix2D(Num(a, 0), Num(a, 1), Num(a, 2), Num(a, 3), Num(a, 4), Num(a, 5));
                            s.Tm = s.Tlm;
                            break;
                        case "Td": NewLine(s, Num(a, 0), Num(a, 1)); break;
                        case "TD": s.Leading = -Num(a, 1); NewLine(s, Num(a, 0), Num(a, 1)); break;
                        case "T*": NewLine(s, 0, -s.Leading); break;
                        case "Tj": Show(s, a.Count > 0 ? a[0] as CString : null, lines, onString); break;
                        case "'": NewLine(s, 0, -s.Leading); Show(s, a.Count > 0 ? a[0] as CString : null, lines, onString); break;
                        case "\"": NewLine(s, 0, -s.Leading); Show(s, a.Count > 2 ? a[2] as CString : null, lines, onString); break;
                        case "TJ":
                            if (a.Count > 0 && a[0] is CArray parts)
                            {
                                foreach (CObject part in parts)
                                {
                                    if (part is CString str)
                                        Show(s, str, lines, onString);
                                    else if (part is CInteger || part is CReal)
                                    {
                                        double adjust = part is CInteger i ? i.Value : ((CReal)part).Value;
                                        s.Tm = new Matrix2D(1, 0, 0, 1, -adjust / 1000.0 * s.FontSize, 0).Multiply(s.Tm);
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            private static void NewLine(State s, double tx, double ty)
            {
                s.Tlm = new Matrix2D(1, 0, 0, 1, tx, ty).Multiply(s.Tlm);
                s.Tm = s.Tlm;
            }

            private static void Show(State s, CString str, List<TextLine> lines, Action<CString, List<double[]>> onString)
            {
                if (str == null || string.IsNullOrEmpty(str.Value))
                    return;
                Matrix2D trm = s.Tm.Multiply(s.Ctm);
                double ox = 0, oy = 0;
                trm.Mult(ref ox, ref oy);
                double scale = Math.Sqrt(trm.m_c * trm.m_c + trm.m_d * trm.m_d);
                double height = Math.Abs(s.FontSize * scale);
                TextLine line = LineAt(lines, oy, height);
                double advance = s.FontSize * 0.5;
                var charBoxes = new List<double[]>();
                foreach (char ch in str.Value)
                {
                    double x1 = 0, y1 = 0, x2 = advance, y2 = 0;
                    trm.Mult(ref x1, ref y1);
                    if (ch == '\0')
                    {
                        // The high byte of a two-byte code (such as Identity-H) is no glyph of its
                        // own: it takes no room and is not part of the line's text.
                        charBoxes.Add(new[] { x1, oy - height * 0.2, x1, oy + height * 0.8 });
                        continue;
                    }
                    trm.Mult(ref x2, ref y2);
                    if (line.Boxes.Count > 0 && x1 - line.Boxes[line.Boxes.Count - 1][2] > advance * scale * 0.8)
                    {
                        line.Chars.Append(' ');
                        double[] prev = line.Boxes[line.Boxes.Count - 1];
                        line.Boxes.Add(new[] { prev[2], prev[1], x1, prev[3] });
                    }
                    line.Chars.Append(ch);
                    line.Boxes.Add(new[] { Math.Min(x1, x2), oy - height * 0.2, Math.Max(x1, x2), oy + height * 0.8 });
                    charBoxes.Add(line.Boxes[line.Boxes.Count - 1]);
                    s.Tm = new Matrix2D(1, 0, 0, 1, advance, 0).Multiply(s.Tm);
                    trm = s.Tm.Multiply(s.Ctm);
                }
                onString?.Invoke(str, charBoxes);
            }

            private static TextLine LineAt(List<TextLine> lines, double baseline, double height)
            {
                double tolerance = Math.Max(height * 0.3, 1);
                foreach (TextLine l in lines)
                {
                    if (Math.Abs(l.Baseline - baseline) <= tolerance)
                        return l;
                }
                var line = new TextLine { Baseline = baseline };
                lines.Add(line);
                return line;
            }
        }
    }

    /// <summary>The places of search matches: for each, its page and its quads.</summary>
    public class Highlights : IDisposable
    {
        private readonly List<KeyValuePair<int, double[]>> mItems = new List<KeyValuePair<int, double[]>>();
        private int mIndex;

        internal void Add(int page, double[] quads)
        {
            mItems.Add(new KeyValuePair<int, double[]>(page, quads));
        }

        /// <summary>Rewinds to the first highlight.</summary>
        public void Begin(PDFDoc doc)
        {
            mIndex = 0;
        }

        public bool HasNext()
        {
            return mIndex < mItems.Count;
        }

        public void Next()
        {
            mIndex++;
        }

        public int GetCurrentPageNumber()
        {
            return HasNext() ? mItems[mIndex].Key : 0;
        }

        /// <summary>The current highlight's quads, 8 numbers each.</summary>
        public double[] GetCurrentQuads()
        {
            return HasNext() ? mItems[mIndex].Value : new double[0];
        }

        public void Clear()
        {
            mItems.Clear();
            mIndex = 0;
        }

        public void Dispose()
        {
        }
    }
}
