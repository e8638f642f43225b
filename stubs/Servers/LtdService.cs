// Stand-in for the LTD (long-term docs / PDF) web service, ltd.asmx, namespace
// http://dalvavia.com/longtermdocs/: the operations the login agent calls (GetVersionInfo) and the
// conversions the signing program calls (LtdConverter): ConvertFileEx (a PDF is rewritten, as
// PDF/A when asked; plain text, HTML and images become a PDF of that text or image),
// ConvertWebPage (the page at the URL is fetched and its text written into a PDF) and CompressPDF
// (the PDF written again with its content streams compressed). The PDFs are
// made with PDFsharp, the text in a font of the machine's font folders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace StubServers
{
    internal sealed class LtdService : SoapService
    {
        internal const string PathName = "ltd.asmx";

        protected override string ServiceNamespace => "http://dalvavia.com/longtermdocs/";

        protected override bool Answer(string operation, XmlElement request, HttpListenerRequest httpRequest, XmlWriter response)
        {
            switch (operation)
            {
                case "GetVersionInfo":
                    // The version of this stand-in and the user the request was sent for.
                    response.WriteElementString("GetVersionInfoResult", ServiceNamespace,
                        "LTD stand-in " + Assembly.GetExecutingAssembly().GetName().Version + "; user " + (GetBasicUser(httpRequest) ?? "anonymous"));
                    return true;
                case "ConvertFileEx":
                    ConvertFileEx(request, response);
                    return true;
                case "ConvertWebPage":
                    ConvertWebPage(request, response);
                    return true;
                case "CompressPDF":
                    CompressPdf(request, response);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the input file to PDF (PDF/A unless the options ask for plain PDF).
        /// </summary>
        private void ConvertFileEx(XmlElement request, XmlWriter response)
        {
            byte[] output = null;
            string error = null;
            string fileName = Child(request, "FileName") ?? string.Empty;
            XmlElement options = request["Options", ServiceNamespace];
            string format = Child(options, "PdfFormat") ?? "PDF";
            try
            {
                byte[] input = Convert.FromBase64String(Child(request, "Input") ?? string.Empty);
                bool pdfA = format != "PDF";
                if (input.Length == 0)
                {
                    error = "No input";
                }
                else if (StartsWith(input, "%PDF"))
                {
                    XmlElement security = options?["Security", ServiceNamespace];
                    XmlElement pdfOptions = options?["PDF", ServiceNamespace];
                    string handling = Child(pdfOptions?["AttSettings", ServiceNamespace], "ConversionHandling");
                    output = RewritePdf(input, Child(security, "OpenPasswordPlaintext"), pdfA, handling == "IGNORE_ATTACHMENTS");
                }
                else if (IsImage(input))
                {
                    output = ImagePdf(input, pdfA);
                }
                else if (TryText(input, out string text))
                {
                    bool html = Regex.IsMatch(fileName, @"\.html?$", RegexOptions.IgnoreCase) || Regex.IsMatch(text, @"^\s*<(!doctype\s+)?html", RegexOptions.IgnoreCase);
                    output = html ? TextPdf(HtmlTitle(text) ?? fileName, HtmlText(text), pdfA) : TextPdf(fileName, text, pdfA);
                }
                else
                {
                    error = "Unsupported input format: " + fileName;
                }
            }
            catch (Exception ex)
            {
                error = "Conversion failed: " + ex.Message;
            }
            response.WriteElementString("ConvertFileExResult", ServiceNamespace, (error == null ? 0 : 1).ToString(CultureInfo.InvariantCulture));
            if (output != null)
                response.WriteElementString("Output", ServiceNamespace, Convert.ToBase64String(output));
            response.WriteElementString("Report", ServiceNamespace, error == null ? fileName + " converted to " + format : string.Empty);
            if (error != null)
                response.WriteElementString("ErrorMessage", ServiceNamespace, error);
        }

        /// <summary>
        /// Fetches the web page and writes its title and text into a PDF.
        /// </summary>
        private void ConvertWebPage(XmlElement request, XmlWriter response)
        {
            byte[] output = null;
            string error = null;
            string url = Child(request, "URL");
            try
            {
                var page = (HttpWebRequest)WebRequest.Create(url);
                page.Timeout = 60000;
                using (var answer = (HttpWebResponse)page.GetResponse())
                using (var reader = new StreamReader(answer.GetResponseStream(), Encoding.UTF8))
                {
                    string html = reader.ReadToEnd();
                    output = TextPdf(HtmlTitle(html) ?? url, HtmlText(html), false);
                }
            }
            catch (Exception ex)
            {
                error = "The page cannot be read: " + ex.Message;
            }
            response.WriteElementString("ConvertWebPageResult", ServiceNamespace, (error == null ? 0 : 1).ToString(CultureInfo.InvariantCulture));
            if (output != null)
                response.WriteElementString("Output", ServiceNamespace, Convert.ToBase64String(output));
            if (error != null)
                response.WriteElementString("ErrorMessage", ServiceNamespace, error);
        }

        /// <summary>
        /// Compresses the PDF (opened with its open password, when given): its content streams
        /// flate-encoded at the level asked (1 fastest .. 3 best) and its unused objects dropped.
        /// </summary>
        private void CompressPdf(XmlElement request, XmlWriter response)
        {
            byte[] output = null;
            string error = null;
            try
            {
                byte[] input = Convert.FromBase64String(Child(request, "Input") ?? string.Empty);
                int level = int.Parse(Child(request, "Level") ?? "2", CultureInfo.InvariantCulture);
                string password = Child(request, "OpenPassword");
                if (!StartsWith(input, "%PDF"))
                    throw new InvalidDataException("The input is not a PDF");
                using (var source = new MemoryStream(input))
                using (PdfDocument document = string.IsNullOrEmpty(password) ? PdfReader.Open(source, PdfDocumentOpenMode.Modify) : PdfReader.Open(source, password, PdfDocumentOpenMode.Modify))
                using (var compressed = new MemoryStream())
                {
                    document.Options.NoCompression = false;
                    document.Options.CompressContentStreams = true;
                    document.Options.FlateEncodeMode = level <= 1 ? PdfFlateEncodeMode.BestSpeed : level >= 3 ? PdfFlateEncodeMode.BestCompression : PdfFlateEncodeMode.Default;
                    foreach (PdfPage page in document.Pages)
                        for (int i = 0; i < page.Contents.Elements.Count; i++)
                            page.Contents.Elements.GetDictionary(i)?.Stream?.Zip();
                    document.Save(compressed, false);
                    output = compressed.ToArray();
                }
            }
            catch (Exception ex)
            {
                error = "Compression failed: " + ex.Message;
            }
            response.WriteElementString("CompressPDFResult", ServiceNamespace, (error == null ? 0 : 1).ToString(CultureInfo.InvariantCulture));
            if (output != null)
                response.WriteElementString("Output", ServiceNamespace, Convert.ToBase64String(output));
            response.WriteElementString("Report", ServiceNamespace, output == null ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0} -> {1} bytes", Convert.FromBase64String(Child(request, "Input")).Length, output.Length));
            if (error != null)
                response.WriteElementString("ErrorMessage", ServiceNamespace, error);
        }

        /// <summary>
        /// The PDF written anew, as PDF/A when asked; its attachments dropped when asked.
        /// </summary>
        private static byte[] RewritePdf(byte[] input, string password, bool pdfA, bool dropAttachments)
        {
            using (var source = new MemoryStream(input))
            using (PdfDocument document = string.IsNullOrEmpty(password) ? PdfReader.Open(source, PdfDocumentOpenMode.Modify) : PdfReader.Open(source, password, PdfDocumentOpenMode.Modify))
            {
                if (dropAttachments)
                    document.Internals.Catalog.Names?.Elements.Remove("/EmbeddedFiles");
                // PDFsharp writes PDF/A metadata only for a document that has none yet.
                if (pdfA)
                    document.Internals.Catalog.Elements.Remove("/Metadata");
                return Save(document, pdfA);
            }
        }

        /// <summary>
        /// One page of the image's size (at its resolution) showing it.
        /// </summary>
        private static byte[] ImagePdf(byte[] image, bool pdfA)
        {
            using (var document = new PdfDocument())
            using (var stream = new MemoryStream(image))
            using (XImage picture = XImage.FromStream(stream))
            {
                PdfPage page = document.AddPage();
                page.Width = XUnit.FromPoint(picture.PointWidth);
                page.Height = XUnit.FromPoint(picture.PointHeight);
                using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    graphics.DrawImage(picture, 0, 0, picture.PointWidth, picture.PointHeight);
                return Save(document, pdfA);
            }
        }

        /// <summary>
        /// A4 pages with the title and the text, wrapped at the margins.
        /// </summary>
        private static byte[] TextPdf(string title, string text, bool pdfA)
        {
            UseMachineFonts();
            const double margin = 50, size = 11, lineHeight = 14;
            var font = new XFont(FontResolver.Family, size, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
            var titleFont = new XFont(FontResolver.Family, 14, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
            using (var document = new PdfDocument())
            {
                document.Info.Title = title;
                PdfPage page = null;
                XGraphics graphics = null;
                double y = 0;
                var lines = new List<KeyValuePair<string, XFont>> { new KeyValuePair<string, XFont>(title, titleFont), new KeyValuePair<string, XFont>(string.Empty, font) };
                foreach (string paragraph in text.Replace("\r\n", "\n").Split('\n'))
                    lines.AddRange(Wrap(paragraph, font).Select(line => new KeyValuePair<string, XFont>(line, font)));
                foreach (KeyValuePair<string, XFont> line in lines)
                {
                    if (page == null || y + lineHeight > page.Height.Point - margin)
                    {
                        graphics?.Dispose();
                        page = document.AddPage();
                        graphics = XGraphics.FromPdfPage(page);
                        y = margin;
                    }
                    graphics.DrawString(line.Key, line.Value, XBrushes.Black, margin, y + size);
                    y += line.Value == titleFont ? 2 * lineHeight : lineHeight;
                }
                graphics?.Dispose();
                return Save(document, pdfA);
            }
        }

        /// <summary>
        /// The paragraph split into lines that fit the A4 width between the margins.
        /// </summary>
        private static IEnumerable<string> Wrap(string paragraph, XFont font)
        {
            const double width = 595 - 2 * 50;
            var line = new StringBuilder();
            using (XGraphics measure = XGraphics.CreateMeasureContext(new XSize(595, 842), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                foreach (string word in paragraph.Split(' '))
                {
                    string longer = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && measure.MeasureString(longer, font).Width > width)
                    {
                        yield return line.ToString();
                        line.Clear().Append(word);
                    }
                    else
                    {
                        line.Clear().Append(longer);
                    }
                }
            }
            yield return line.ToString();
        }

        private static byte[] Save(PdfDocument document, bool pdfA)
        {
            if (pdfA)
                document.SetPdfA();
            using (var output = new MemoryStream())
            {
                document.Save(output, false);
                return output.ToArray();
            }
        }

        private static string HtmlTitle(string html)
        {
            Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : null;
        }

        /// <summary>
        /// The text of the page's body: scripts, styles and tags dropped, a block element ends a
        /// paragraph.
        /// </summary>
        private static string HtmlText(string html)
        {
            Match bodyMatch = Regex.Match(html, @"<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string body = bodyMatch.Success ? bodyMatch.Groups[1].Value : html;
            body = Regex.Replace(body, @"<(script|style)[^>]*>.*?</\1>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            body = Regex.Replace(body, @"<(br|/p|/div|/h[1-6]|/li|/tr)[^>]*>", "\n", RegexOptions.IgnoreCase);
            body = Regex.Replace(body, @"<[^>]+>", " ");
            IEnumerable<string> paragraphs = WebUtility.HtmlDecode(body).Split('\n').Select(p => Regex.Replace(p, @"\s+", " ").Trim()).Where(p => p.Length > 0);
            return string.Join("\n", paragraphs);
        }

        private static bool StartsWith(byte[] data, string magic) => data.Length >= magic.Length && Encoding.ASCII.GetString(data, 0, magic.Length) == magic;

        private static bool IsImage(byte[] data) =>
            (data.Length > 4 && data[0] == 0x89 && StartsWith(data.Skip(1).Take(3).ToArray(), "PNG")) || (data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8) || StartsWith(data, "GIF8") || StartsWith(data, "BM");

        /// <summary>
        /// The bytes as UTF-8 text, when they are text (no control characters but line ends and
        /// tabs).
        /// </summary>
        private static bool TryText(byte[] data, out string text)
        {
            try
            {
                text = new UTF8Encoding(false, true).GetString(data).TrimStart('\uFEFF');
            }
            catch (ArgumentException)
            {
                text = null;
                return false;
            }
            return !text.Any(c => char.IsControl(c) && c != '\r' && c != '\n' && c != '\t');
        }

        private string Child(XmlElement parent, string name) => parent?[name, ServiceNamespace]?.InnerText;

        private static void UseMachineFonts()
        {
            lock (typeof(FontResolver))
            {
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new FontResolver();
            }
        }

        /// <summary>
        /// Every family is the machine's DejaVu Sans (or the first TrueType font found).
        /// </summary>
        private sealed class FontResolver : IFontResolver
        {
            internal const string Family = "DejaVu Sans";

            private static readonly Lazy<byte[]> font = new Lazy<byte[]>(() =>
            {
                string[] files = new[] { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) }
                    .Where(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    .SelectMany(folder => Directory.GetFiles(folder, "*.ttf", SearchOption.AllDirectories))
                    .OrderBy(file => Path.GetFileName(file) == "DejaVuSans.ttf" ? 0 : 1).ThenBy(file => file, StringComparer.Ordinal)
                    .ToArray();
                if (files.Length == 0)
                    throw new InvalidOperationException("No TrueType font on this machine");
                return File.ReadAllBytes(files[0]);
            });

            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new FontResolverInfo(Family);

            public byte[] GetFont(string faceName) => font.Value;
        }
    }
}
