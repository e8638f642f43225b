// Stand-in for the native SignPDF.dll (see Exports.cs): the appearance of a visible signature. The
// background logo, the signature image and the text lines (header in bold, line attributes) are drawn
// with System.Drawing into one picture of the widget's size, upright on the page as the caller shows
// it, which the widget's appearance stream paints as an image with its alpha channel as soft mask.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SignPDFStandIn
{
    internal static class Appearance
    {
        /// <summary>Picture pixels per PDF point.</summary>
        private const double PixelsPerPoint = 4;

        /// <summary>The appearance dictionary (/N form) of a widget of width by height points.</summary>
        public static PdfDict Create(PdfUpdate update, double width, double height, SignatureInfo info, string signer, DateTime time, int rotation)
        {
            bool quarter = rotation == 90 || rotation == 270;
            double shownWidth = quarter ? height : width, shownHeight = quarter ? width : height;
            double scale = Math.Min(PixelsPerPoint, 2000 / Math.Max(1, Math.Max(shownWidth, shownHeight)));
            int pixelWidth = Math.Max(1, (int)Math.Round(shownWidth * scale)), pixelHeight = Math.Max(1, (int)Math.Round(shownHeight * scale));

            byte[] rgb, alpha;
            int w, h;
            using (var picture = new Bitmap(pixelWidth, pixelHeight, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(picture))
                {
                    g.Clear(Color.Transparent);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.TextRenderingHint = TextRenderingHint.AntiAlias;
                    var area = new RectangleF(0, 0, pixelWidth, pixelHeight);
                    using (Image logo = LoadImage(info.LogoFile))
                        if (logo != null) DrawFitted(g, logo, area);

                    bool showText = info.Has(PdfSession.PDF_SIGN_SHOW_TEXT);
                    RectangleF textArea = area;
                    using (Image signatureImage = info.Has(PdfSession.PDF_SIGN_SHOW_IMAGE) ? LoadImage(info.ImagePath) : null)
                    {
                        if (signatureImage != null)
                        {
                            float imageWidth = showText ? pixelWidth * 0.4f : pixelWidth;
                            DrawFitted(g, signatureImage, new RectangleF(0, 0, imageWidth, pixelHeight));
                            textArea = new RectangleF(imageWidth + pixelHeight * 0.05f, 0, pixelWidth - imageWidth - pixelHeight * 0.05f, pixelHeight);
                        }
                    }
                    if (showText) DrawLines(g, Lines(info, signer, time), textArea);
                }
                if (rotation == 90) picture.RotateFlip(RotateFlipType.Rotate270FlipNone);
                else if (rotation == 180) picture.RotateFlip(RotateFlipType.Rotate180FlipNone);
                else if (rotation == 270) picture.RotateFlip(RotateFlipType.Rotate90FlipNone);

                w = picture.Width;
                h = picture.Height;
                BitmapData bits = picture.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var bgra = new byte[w * 4];
                rgb = new byte[w * h * 3];
                alpha = new byte[w * h];
                for (int y = 0; y < h; y++)
                {
                    Marshal.Copy(bits.Scan0 + y * bits.Stride, bgra, 0, bgra.Length);
                    for (int x = 0; x < w; x++)
                    {
                        int i = y * w + x;
                        rgb[i * 3] = bgra[x * 4 + 2];
                        rgb[i * 3 + 1] = bgra[x * 4 + 1];
                        rgb[i * 3 + 2] = bgra[x * 4];
                        alpha[i] = bgra[x * 4 + 3];
                    }
                }
                picture.UnlockBits(bits);
            }

            PdfDict mask = ImageDict(w, h, "DeviceGray");
            PdfDict image = ImageDict(w, h, "DeviceRGB");
            image["SMask"] = update.Add(PdfStream.Deflated(mask, alpha));
            PdfRef imageRef = update.Add(PdfStream.Deflated(image, rgb));

            var xobjects = new PdfDict();
            xobjects["Im1"] = imageRef;
            var resources = new PdfDict();
            resources["XObject"] = xobjects;
            var form = new PdfDict();
            form["Type"] = new PdfName("XObject");
            form["Subtype"] = new PdfName("Form");
            form["BBox"] = new List<object> { new PdfNumber(0), new PdfNumber(0), new PdfNumber(width), new PdfNumber(height) };
            form["Resources"] = resources;
            string content = string.Format(CultureInfo.InvariantCulture, "q {0} 0 0 {1} 0 0 cm /Im1 Do Q", new PdfNumber(width).Text, new PdfNumber(height).Text);
            var ap = new PdfDict();
            ap["N"] = update.Add(new PdfStream(form, Encoding.ASCII.GetBytes(content)));
            return ap;
        }

        private static PdfDict ImageDict(int width, int height, string colorSpace)
        {
            var d = new PdfDict();
            d["Type"] = new PdfName("XObject");
            d["Subtype"] = new PdfName("Image");
            d["Width"] = new PdfNumber(width);
            d["Height"] = new PdfNumber(height);
            d["ColorSpace"] = new PdfName(colorSpace);
            d["BitsPerComponent"] = new PdfNumber(8);
            return d;
        }

        /// <summary>An image file (relative paths from the ImageDir setting); null when there is none to read.</summary>
        private static Image LoadImage(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string dir = Exports.Setting("ImageDir");
            try
            {
                if (!Path.IsPathRooted(path) && !string.IsNullOrEmpty(dir)) path = Path.Combine(dir, path);
                if (!File.Exists(path)) return null;
                return new Bitmap(new MemoryStream(File.ReadAllBytes(path)));
            }
            catch (Exception e) when (e is ArgumentException || e is IOException || e is NotSupportedException || e is ExternalException)
            {
                Exports.Log("Signature image " + path + " cannot be read: " + e.Message);
                return null;
            }
        }

        /// <summary>Draws the image as large as it fits into the area, keeping its proportions, centred.</summary>
        private static void DrawFitted(Graphics g, Image image, RectangleF area)
        {
            float scale = Math.Min(area.Width / image.Width, area.Height / image.Height);
            float w = image.Width * scale, h = image.Height * scale;
            g.DrawImage(image, area.X + (area.Width - w) / 2, area.Y + (area.Height - h) / 2, w, h);
        }

        /// <summary>
        /// The text lines: the header (bold) when asked for, then the caller's text (signer and time when
        /// it gives none), split at line and paragraph breaks; with line attributes, leading '*' makes a
        /// line bold, '_' italic ('!' keeps it unbroken, as every line is here).
        /// </summary>
        private static List<KeyValuePair<string, FontStyle>> Lines(SignatureInfo info, string signer, DateTime time)
        {
            var lines = new List<KeyValuePair<string, FontStyle>>();
            if (info.Has(PdfSession.PDF_SIGN_HEADER_WITH_TEXT) && !string.IsNullOrEmpty(info.TextHeader))
                lines.Add(new KeyValuePair<string, FontStyle>(info.TextHeader, FontStyle.Bold));
            string text = !string.IsNullOrEmpty(info.Text) ? info.Text
                : (signer ?? "") + "\n" + time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            foreach (string raw in text.Replace("\r\n", "\n").Split('\n', '\u2029'))
            {
                string line = raw;
                FontStyle style = FontStyle.Regular;
                while (info.Has(PdfSession.PDF_SIGN_LINE_ATTRIBUTES) && line.Length > 0 && "*_!".IndexOf(line[0]) >= 0)
                {
                    if (line[0] == '*') style |= FontStyle.Bold;
                    else if (line[0] == '_') style |= FontStyle.Italic;
                    line = line.Substring(1);
                }
                lines.Add(new KeyValuePair<string, FontStyle>(line, style));
            }
            return lines;
        }

        /// <summary>Draws the lines top down in one font size that lets all of them fit the area.</summary>
        private static void DrawLines(Graphics g, List<KeyValuePair<string, FontStyle>> lines, RectangleF area)
        {
            if (lines.Count == 0 || area.Width <= 1 || area.Height <= 1) return;
            float size = area.Height / (lines.Count * 1.2f);
            float widest = 0;
            foreach (var line in lines)
                using (var font = new Font(FontFamily.GenericSansSerif, size, line.Value, GraphicsUnit.Pixel))
                    widest = Math.Max(widest, g.MeasureString(line.Key, font).Width);
            if (widest > area.Width * 0.97f) size = Math.Max(1, size * area.Width * 0.97f / widest);
            float y = area.Y + (area.Height - lines.Count * size * 1.2f) / 2;
            foreach (var line in lines)
            {
                using (var font = new Font(FontFamily.GenericSansSerif, size, line.Value, GraphicsUnit.Pixel))
                    g.DrawString(line.Key, font, Brushes.Black, area.X, y);
                y += size * 1.2f;
            }
        }
    }
}
