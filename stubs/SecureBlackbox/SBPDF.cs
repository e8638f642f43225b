// Stand-in for SecureBlackbox unit SBPDF (not served): the PDF document with its signatures. Opening,
// passwords, decryption, pages, signature fields and signature removal are handed on to PDFsharp; a new
// signature is appended as an incremental update (SBPDFCore) with its widget appearance (text in the
// caller's simple font and encoding, JPEG background with an alpha mask) and its CMS made by the
// public-key security handler over the ByteRange.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using SBPDFCore;
using SBPDFSecurity;

namespace SBPDF
{
    public class EElPDFError : SBUtils.ESecureBlackboxError
    {
        public EElPDFError(string message) : base(message) { }
        public EElPDFError(string message, int errorCode) : base(message, errorCode) { }
    }

    public class EElPDFDocumentError : EElPDFError
    {
        public EElPDFDocumentError(string message) : base(message) { }
    }

    public class EElPDFSecurityHandlerError : EElPDFError
    {
        public EElPDFSecurityHandlerError(string message) : base(message) { }
    }

    public enum TSBPDFImageType { pitJPEG, pitJPEG2000, pitCustom }

    public enum TSBPDFWidgetBackgroundStyle { pbsDefault, pbsNoBackground, pbsCustom }

    public delegate void TSBPDFBeforeSignEvent(object Sender, TElPDFSignature Signature);

    public delegate void TSBPDFDecryptionInfoNeededEvent(object Sender);

    /// <summary>Converts widget text to the single-byte codes of the widget font's encoding.</summary>
    public delegate byte[] TSBPDFConvertStringToAnsiEvent(object Sender, string Value);

    public class TElPDFPageInfo
    {
        internal TElPDFPageInfo(int rotate) { Rotate = rotate; }

        /// <summary>The page rotation in degrees (0, 90, 180, 270).</summary>
        public int Rotate { get; }
    }

    /// <summary>A signature field of the document (used for empty fields).</summary>
    public class TElPDFSignatureInfo
    {
        public string FieldName { get; internal set; }

        /// <summary>Zero-based page index.</summary>
        public int Page { get; internal set; }

        public double OffsetX { get; internal set; }
        public double OffsetY { get; internal set; }
        public double Width { get; internal set; }
        public double Height { get; internal set; }
    }

    public abstract class TElPDFCustomFontObject { }

    /// <summary>A font encoding: a base encoding plus glyph name differences.</summary>
    public class TElPDFEncoding : TElPDFCustomFontObject
    {
        internal readonly SortedDictionary<int, string> Differences = new SortedDictionary<int, string>();

        /// <summary>The base encoding: "Cp1252" (WinAnsiEncoding), "MacRoman" or a PDF encoding name.</summary>
        public string BaseEncoding { get; set; } = "Cp1252";

        public void set_Differences(int Index, string Value)
        {
            if (Index < 0 || Index > 255) throw new ArgumentOutOfRangeException(nameof(Index));
            if (string.IsNullOrEmpty(Value)) Differences.Remove(Index);
            else Differences[Index] = Value;
        }

        internal TElPDFDictionary ToDictionary()
        {
            var d = new TElPDFDictionary();
            d["Type"] = new PdfRawName("Encoding");
            string baseName = BaseEncoding == "Cp1252" ? "WinAnsiEncoding" : BaseEncoding == "MacRoman" ? "MacRomanEncoding" : BaseEncoding;
            if (!string.IsNullOrEmpty(baseName)) d["BaseEncoding"] = new PdfRawName(baseName);
            if (Differences.Count > 0)
            {
                var arr = new PdfRawArray();
                int prev = -2;
                foreach (var kv in Differences)
                {
                    if (kv.Key != prev + 1) arr.Items.Add(new PdfRawNumber(kv.Key));
                    arr.Items.Add(new PdfRawName(kv.Value));
                    prev = kv.Key;
                }
                d["Differences"] = arr;
            }
            return d;
        }
    }

    /// <summary>A simple (single-byte) font referenced by name; not embedded.</summary>
    public class TElPDFSimpleFont : TElPDFCustomFontObject
    {
        public string BaseFont { get; set; } = "Helvetica";

        public TElPDFEncoding EncodingObject { get; set; }
    }

    public class TElPDFImage
    {
        private TElPDFImage _mask;

        public TSBPDFImageType ImageType { get; set; } = TSBPDFImageType.pitJPEG;

        public byte[] Data { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>The alpha mask of the image (8-bit gray samples or an image).</summary>
        public TElPDFImage MaskImage => _mask ?? (_mask = new TElPDFImage { ImageType = TSBPDFImageType.pitCustom });

        internal bool HasMask => _mask != null && _mask.Data != null && _mask.Data.Length > 0;

        /// <summary>The image as an image XObject (the mask, when given, as its soft mask).</summary>
        internal PdfRawStream ToXObject(PdfRawUpdate update)
        {
            var d = new TElPDFDictionary();
            d["Type"] = new PdfRawName("XObject");
            d["Subtype"] = new PdfRawName("Image");
            int width = Width, height = Height, components = 1;
            byte[] data = Data;
            switch (ImageType)
            {
                case TSBPDFImageType.pitJPEG:
                    if (ReadJpegHeader(Data, out int jw, out int jh, out int jc)) { width = jw; height = jh; components = jc; }
                    d["Filter"] = new PdfRawName("DCTDecode");
                    break;
                case TSBPDFImageType.pitJPEG2000:
                    d["Filter"] = new PdfRawName("JPXDecode");
                    break;
                default:
                    if (width <= 0 || height <= 0) throw new EElPDFError("Raw image data needs its width and height");
                    components = Data.Length >= width * height * 4 ? 4 : Data.Length >= width * height * 3 ? 3 : 1;
                    data = PdfRawFile.Deflate(Data);
                    d["Filter"] = new PdfRawName("FlateDecode");
                    break;
            }
            if (width <= 0 || height <= 0) throw new EElPDFError("The image size is unknown");
            d["Width"] = new PdfRawNumber(width);
            d["Height"] = new PdfRawNumber(height);
            if (ImageType != TSBPDFImageType.pitJPEG2000)
            {
                d["ColorSpace"] = new PdfRawName(components == 4 ? "DeviceCMYK" : components == 3 ? "DeviceRGB" : "DeviceGray");
                d["BitsPerComponent"] = new PdfRawNumber(8);
            }
            if (HasMask)
            {
                TElPDFImage mask = _mask;
                if (mask.ImageType == TSBPDFImageType.pitCustom)
                {
                    if (mask.Width <= 0) mask.Width = width;
                    if (mask.Height <= 0) mask.Height = height;
                }
                PdfRawStream maskObj = mask.ToXObject(update);
                maskObj.Dict["ColorSpace"] = new PdfRawName("DeviceGray");
                d["SMask"] = update.Add(maskObj);
            }
            return new PdfRawStream(d, data);
        }

        internal static bool ReadJpegHeader(byte[] data, out int width, out int height, out int components)
        {
            width = height = 0; components = 3;
            if (data == null || data.Length < 4 || data[0] != 0xff || data[1] != 0xd8) return false;
            int pos = 2;
            while (pos + 4 <= data.Length)
            {
                if (data[pos] != 0xff) { pos++; continue; }
                byte marker = data[pos + 1];
                if (marker == 0xff) { pos++; continue; }
                int len = (data[pos + 2] << 8) | data[pos + 3];
                bool sof = marker >= 0xc0 && marker <= 0xcf && marker != 0xc4 && marker != 0xc8 && marker != 0xcc;
                if (sof && pos + 9 < data.Length)
                {
                    height = (data[pos + 5] << 8) | data[pos + 6];
                    width = (data[pos + 7] << 8) | data[pos + 8];
                    components = data[pos + 9];
                    return true;
                }
                pos += 2 + len;
            }
            return false;
        }
    }

    internal sealed class TElPDFCustomText
    {
        internal TElPDFCustomText(string text, double x, double y, double fontSize)
        {
            Text = text; X = x; Y = y; FontSize = fontSize;
        }

        public string Text { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double FontSize { get; set; }
    }

    public class TElPDFCustomTextList
    {
        internal readonly List<TElPDFCustomText> Items = new List<TElPDFCustomText>();

        /// <summary>Adds a text line at (X, Y) in widget space (points from the lower left corner).</summary>
        public int Add(string Text, double X, double Y, double FontSize)
        {
            Items.Add(new TElPDFCustomText(Text ?? "", X, Y, FontSize));
            return Items.Count - 1;
        }
    }

    /// <summary>The look and place of a visible signature's widget.</summary>
    public class TElPDFSignatureWidgetProps
    {
        internal readonly List<TElPDFSimpleFont> Fonts = new List<TElPDFSimpleFont>();
        internal readonly List<TElPDFCustomFontObject> FontObjects = new List<TElPDFCustomFontObject>();

        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>Rotation of the widget content in degrees (counter to the page's rotation).</summary>
        public int Rotate { get; set; }

        /// <summary>Place the widget at a default position (top left of the page) instead of OffsetX/OffsetY.</summary>
        public bool AutoPos { get; set; } = true;

        /// <summary>Give the widget a default size instead of Width/Height.</summary>
        public bool AutoSize { get; set; } = true;

        /// <summary>Fit the default text to the widget instead of the fixed 8 pt size.</summary>
        public bool AutoFontSize { get; set; } = true;

        /// <summary>Leave out the default text (signer, time, reason); only CustomText is drawn.</summary>
        public bool HideDefaultText { get; set; }

        public TElPDFCustomTextList CustomText { get; } = new TElPDFCustomTextList();

        public TSBPDFWidgetBackgroundStyle BackgroundStyle { get; set; } = TSBPDFWidgetBackgroundStyle.pbsDefault;

        public TElPDFImage Background { get; } = new TElPDFImage();

        /// <summary>Stretch the background over the whole widget; otherwise it is drawn StretchX by StretchY at the lower left.</summary>
        public bool AutoStretchBackground { get; set; } = true;

        public double StretchX { get; set; }
        public double StretchY { get; set; }

        public event TSBPDFConvertStringToAnsiEvent OnConvertStringToAnsi;

        /// <summary>Adds a font for the widget text; the first one added is used.</summary>
        public int AddFont(TElPDFSimpleFont Font)
        {
            Fonts.Add(Font ?? throw new ArgumentNullException(nameof(Font)));
            return Fonts.Count - 1;
        }

        /// <summary>Registers an object of a font (e.g. its encoding) to be written as an object of its own.</summary>
        public int AddFontObject(TElPDFCustomFontObject Obj)
        {
            FontObjects.Add(Obj ?? throw new ArgumentNullException(nameof(Obj)));
            return FontObjects.Count - 1;
        }

        internal byte[] ToAnsi(string text)
        {
            var handler = OnConvertStringToAnsi;
            if (handler != null) return handler(this, text) ?? new byte[0];
            return Encoding.GetEncoding(1252).GetBytes(text);
        }
    }

    /// <summary>A signature of the document: an existing one (read from its field) or a new one to be made on Close(true).</summary>
    public class TElPDFSignature
    {
        internal TElPDFSignature(TElPDFDocument document, bool isNew)
        {
            Document = document;
            IsNew = isNew;
        }

        internal TElPDFDocument Document { get; }
        internal bool IsNew { get; }
        internal PdfDictionary Field { get; set; }

        public TElPDFSecurityHandler Handler { get; set; }

        public string AuthorName { get; set; } = "";
        public DateTime SigningTime { get; set; }
        public string Reason { get; set; } = "";
        public string Location { get; set; } = "";
        public string ContactInfo { get; set; } = "";

        /// <summary>The name of the signature field.</summary>
        public string SignatureName { get; set; } = "";

        public bool Invisible { get; set; } = true;

        /// <summary>Zero-based index of the page the widget is on.</summary>
        public int Page { get; set; }

        public TElPDFSignatureWidgetProps WidgetProps { get; } = new TElPDFSignatureWidgetProps();

        /// <summary>The signature dictionary; for a new signature it is available in OnBeforeSign.</summary>
        public TElPDFObject PDFObject { get; internal set; }
    }

    public class TElPDFDocument : IDisposable
    {
        private readonly List<TElPDFSignature> _signatures = new List<TElPDFSignature>();
        private readonly List<TElPDFSignatureInfo> _emptyFields = new List<TElPDFSignatureInfo>();
        private readonly List<PdfDictionary> _removedFields = new List<PdfDictionary>();
        private TElPDFSecurityHandler _encryptionHandler;
        private Stream _stream;
        private long _originalLength;
        private byte[] _bytes;
        private PdfDocument _pdf;
        private bool _pdfModifiable;
        private bool _rewritten;
        private string _encryptFilter;

        public TElPDFDocument() { }

        public event TSBPDFBeforeSignEvent OnBeforeSign;

        public event TSBPDFDecryptionInfoNeededEvent OnDecryptionInfoNeeded;

        public TElPDFSecurityHandler EncryptionHandler
        {
            get => _encryptionHandler;
            set
            {
                _encryptionHandler = value;
                if (value != null) value.Document = this;
            }
        }

        /// <summary>How an encrypted document is decrypted; kept for the caller, decryption happens in Decrypt.</summary>
        public short DecryptionMode { get; set; }

        public TElPDFFile PDFFile { get; private set; } = new TElPDFFile();

        public bool Encrypted { get; private set; }

        public int SignatureCount => _signatures.Count;

        public TElPDFSignature get_Signatures(int Index) => _signatures[Index];

        public int EmptySignatureFieldCount => _emptyFields.Count;

        public TElPDFSignatureInfo get_EmptySignatureFields(int Index) => _emptyFields[Index];

        public TElPDFPageInfo get_PageInfos(int Index)
        {
            CheckOpened();
            if (_pdf != null)
            {
                if (Index < 0 || Index >= _pdf.PageCount) throw new EElPDFDocumentError("Page index out of range: " + Index);
                return new TElPDFPageInfo(((_pdf.Pages[Index].Rotate % 360) + 360) % 360);
            }
            List<PdfRawPage> pages = RawPages();
            if (Index < 0 || Index >= pages.Count) throw new EElPDFDocumentError("Page index out of range: " + Index);
            return new TElPDFPageInfo(pages[Index].Rotate);
        }

        public int PageInfoCount
        {
            get
            {
                CheckOpened();
                return _pdf != null ? _pdf.PageCount : RawPages().Count;
            }
        }

        /// <summary>The document's XMP metadata stream (decoded), or null when it has none.</summary>
        public byte[] XMPMetadataContent
        {
            get
            {
                CheckOpened();
                if (_pdf == null) return null;
                PdfDictionary metadata = _pdf.Internals.Catalog.Elements.GetDictionary("/Metadata");
                return metadata?.Stream?.UnfilteredValue;
            }
        }

        public void Open(Stream Stream)
        {
            if (Stream == null) throw new ArgumentNullException(nameof(Stream));
            if (_bytes != null) throw new EElPDFDocumentError("The document is already open");
            if (Stream.CanSeek) Stream.Position = 0;
            using (var ms = new MemoryStream())
            {
                Stream.CopyTo(ms);
                _bytes = ms.ToArray();
            }
            _stream = Stream;
            _originalLength = _bytes.Length;
            PDFFile = new TElPDFFile();
            try
            {
                // TestPdfFile gives the version (e.g. 14) of a PDF file and 0 otherwise.
                if (PdfReader.TestPdfFile(_bytes) == 0) throw new EElPDFDocumentError("The data is not a PDF document");
                try
                {
                    PDFFile.Raw = new PdfRawFile(_bytes, PDFFile);
                    Encrypted = PDFFile.Raw.Trailer["Encrypt"] != null;
                    if (Encrypted)
                        _encryptFilter = (PDFFile.Raw.Resolve(PDFFile.Raw.Trailer["Encrypt"]) as TElPDFDictionary)?["Filter"] is PdfRawName f ? f.Value : null;
                }
                catch (EElPDFError)
                {
                    // A damaged cross-reference structure: PDFsharp may still read the document; the file is
                    // then reassembled before a signature is added (PromptReassemble).
                    PDFFile.Raw = null;
                }

                if (!Encrypted)
                {
                    OpenUnencrypted();
                    if (PDFFile.Raw == null && _pdf != null && _pdf.SecuritySettings.IsEncrypted)
                        throw new EElPDFSecurityHandlerError("Unsupported encryption handler");
                    if (_pdf != null) LoadFields();
                }
                else
                {
                    // Only a document encrypted with the Standard (password) filter can be opened
                    // in this stub; one under any other filter, such as a certificate-based
                    // public-key handler, is rejected here, unlike SecureBlackbox, which also
                    // decrypts with a public-key security handler.
                    if (_encryptFilter != "Standard" || !(EncryptionHandler is TElPDFPasswordSecurityHandler))
                        throw new EElPDFSecurityHandlerError("Unsupported encryption handler" + (_encryptFilter != null ? " " + _encryptFilter : ""));
                    OnDecryptionInfoNeeded?.Invoke(this);
                    var h = (TElPDFPasswordSecurityHandler)EncryptionHandler;
                    if (!TryOpenPdf(h.OwnerPassword, true) && !TryOpenPdf(h.UserPassword, false))
                        _pdf = null;
                    if (_pdf != null) LoadFields();
                }
            }
            catch (EElPDFError)
            {
                Reset();
                throw;
            }
            catch (Exception e)
            {
                Reset();
                throw new EElPDFDocumentError("Cannot read the PDF document: " + e.Message);
            }
        }

        /// <summary>
        /// Opens the document with PDFsharp for changes, or for reading only when PDFsharp cannot
        /// take it for changes; when PDFsharp cannot read it at all, the raw file alone serves (pages,
        /// new signatures).
        /// </summary>
        private void OpenUnencrypted()
        {
            try
            {
                _pdf = PdfReader.Open(new MemoryStream(_bytes), PdfDocumentOpenMode.Modify);
                _pdfModifiable = true;
                return;
            }
            catch (Exception) { }
            try
            {
                _pdf = PdfReader.Open(new MemoryStream(_bytes), PdfDocumentOpenMode.Import);
            }
            catch (Exception)
            {
                if (PDFFile.Raw == null) throw;
                _pdf = null;
            }
            _pdfModifiable = false;
        }

        private void Reset()
        {
            _pdf?.Dispose();
            _pdf = null;
            _bytes = null;
            _stream = null;
            _signatures.Clear();
            _emptyFields.Clear();
        }

        private void CheckOpened()
        {
            if (_bytes == null) throw new EElPDFDocumentError("The document is not open");
        }

        private List<PdfRawPage> RawPages()
        {
            if (PDFFile.Raw == null || Encrypted) throw new EElPDFDocumentError("The document is encrypted");
            return PDFFile.Raw.GetPages();
        }

        /// <summary>Whether Password opens the encrypted document (as its owner password when Owner).</summary>
        internal bool CheckPassword(string password, bool owner)
        {
            CheckOpened();
            if (!Encrypted) return true;
            try
            {
                using (PdfReader.Open(new MemoryStream(_bytes), password ?? "", owner ? PdfDocumentOpenMode.Modify : PdfDocumentOpenMode.Import)) { }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool TryOpenPdf(string password, bool owner)
        {
            if (password == null || !CheckPassword(password, owner)) return false;
            _pdf?.Dispose();
            _pdf = PdfReader.Open(new MemoryStream(_bytes), password, owner ? PdfDocumentOpenMode.Modify : PdfDocumentOpenMode.Import);
            _pdfModifiable = owner;
            return true;
        }

        /// <summary>
        /// Removes the encryption: the objects as PDFsharp decrypts them (with the owner or the user
        /// password) are written into a new file without the security handler.
        /// </summary>
        public void Decrypt()
        {
            CheckOpened();
            if (!Encrypted) return;
            var h = EncryptionHandler as TElPDFPasswordSecurityHandler;
            if (h == null) throw new EElPDFSecurityHandlerError("Unsupported encryption handler");
            string password = CheckPassword(h.OwnerPassword, true) ? h.OwnerPassword
                : CheckPassword(h.UserPassword, false) ? h.UserPassword
                : throw new EElPDFSecurityHandlerError("Invalid password");
            using (PdfDocument encrypted = PdfReader.Open(new MemoryStream(_bytes), password, PdfDocumentOpenMode.Import))
                _bytes = WriteDecrypted(encrypted);
            _pdf?.Dispose();
            _pdf = PdfReader.Open(new MemoryStream(_bytes), PdfDocumentOpenMode.Modify);
            _pdfModifiable = true;
            PDFFile.Raw = new PdfRawFile(_bytes, PDFFile);
            Encrypted = false;
            _rewritten = true;
            LoadFields();
        }

        private byte[] WriteDecrypted(PdfDocument pdf)
        {
            var w = new MemoryStream();
            string header = Encoding.ASCII.GetString(_bytes, 0, Math.Min(8, _bytes.Length));
            byte[] head = Encoding.GetEncoding(28591).GetBytes((header.StartsWith("%PDF-") ? header : "%PDF-1.7") + "\n%\u00e2\u00e3\u00cf\u00d3\n");
            w.Write(head, 0, head.Length);
            var offsets = new SortedDictionary<int, KeyValuePair<long, int>>();
            foreach (PdfObject o in pdf.Internals.GetAllObjects())
            {
                if (o is PdfSharp.Pdf.Security.PdfSecurityHandler) continue;
                string type = (o as PdfDictionary)?.Elements.GetName("/Type");
                if (type == "/XRef" || type == "/ObjStm") continue;
                int number = PdfInternals.GetObjectNumber(o);
                if (number <= 0) continue;
                offsets[number] = new KeyValuePair<long, int>(w.Position, PdfInternals.GenerationNumber(o));
                pdf.Internals.WriteObject(w, o);
                w.WriteByte((byte)'\n');
            }
            int size = 1;
            foreach (int n in offsets.Keys) size = Math.Max(size, n + 1);
            var xref = new StringBuilder();
            long xrefOffset = w.Position;
            xref.Append("xref\n0 ").Append(size).Append('\n');
            for (int n = 0; n < size; n++)
            {
                if (offsets.TryGetValue(n, out var entry))
                    xref.Append(entry.Key.ToString("D10")).Append(' ').Append(entry.Value.ToString("D5")).Append(" n\r\n");
                else
                    xref.Append("0000000000 ").Append(n == 0 ? "65535" : "00000").Append(" f\r\n");
            }
            var trailer = new TElPDFDictionary();
            trailer["Size"] = new PdfRawNumber(size);
            trailer["Root"] = new PdfRawRef(PdfInternals.GetObjectNumber(pdf.Internals.Catalog), 0);
            TElPDFDictionary original = PDFFile.Raw?.Trailer;
            if (original?["Info"] != null) trailer["Info"] = original["Info"];
            if (original?["ID"] != null) trailer["ID"] = original["ID"];
            xref.Append("trailer\n").Append(Encoding.GetEncoding(28591).GetString(PdfRawWriter.Serialize(trailer)));
            xref.Append("\nstartxref\n").Append(xrefOffset).Append("\n%%EOF\n");
            byte[] tail = Encoding.GetEncoding(28591).GetBytes(xref.ToString());
            w.Write(tail, 0, tail.Length);
            return w.ToArray();
        }

        /// <summary>Adds a new signature, made when the document is closed with saving; returns its index.</summary>
        public int AddSignature()
        {
            CheckOpened();
            var sig = new TElPDFSignature(this, true);
            _signatures.Add(sig);
            sig.SignatureName = UniqueFieldName();
            return _signatures.Count - 1;
        }

        /// <summary>Removes a signature (and its field) from the document; Mode is kept for the caller.</summary>
        public void RemoveSignature(int Index, int Mode)
        {
            CheckOpened();
            TElPDFSignature sig = _signatures[Index];
            if (!sig.IsNew)
            {
                if (!_pdfModifiable) throw new EElPDFSecurityHandlerError("The document cannot be modified without its owner password");
                _removedFields.Add(sig.Field);
            }
            _signatures.RemoveAt(Index);
        }

        /// <summary>Closes the document; with Save, removals and new signatures are written back to the stream.</summary>
        public void Close(bool Save)
        {
            if (_bytes == null) return;
            try
            {
                if (!Save) return;
                byte[] current = _bytes;
                bool full = _rewritten;
                if (_removedFields.Count > 0)
                {
                    current = RewriteWithoutRemovedFields();
                    full = true;
                }
                foreach (TElPDFSignature sig in _signatures)
                {
                    if (!sig.IsNew) continue;
                    if (Encrypted) throw new EElPDFSecurityHandlerError("The document is encrypted; it must be decrypted before it is signed");
                    if (PDFFile.Raw == null || !ReferenceEquals(PDFFile.Raw.Data, current))
                    {
                        try { PDFFile.Raw = new PdfRawFile(current, PDFFile); }
                        catch (EElPDFError)
                        {
                            if (!PDFFile.PromptReassemble || _pdf == null || !_pdfModifiable) throw;
                            current = SavePdf();
                            full = true;
                            PDFFile.Raw = new PdfRawFile(current, PDFFile);
                        }
                    }
                    current = new PdfSignatureWriter(this, sig).Append(current);
                    PDFFile.Raw = null;
                }
                if (!full && current.Length == _originalLength) return;
                if (full)
                {
                    _stream.Position = 0;
                    _stream.SetLength(0);
                    _stream.Write(current, 0, current.Length);
                }
                else
                {
                    _stream.Position = _originalLength;
                    _stream.Write(current, (int)_originalLength, current.Length - (int)_originalLength);
                }
                _stream.Flush();
            }
            finally
            {
                _pdf?.Dispose();
                _pdf = null;
                _bytes = null;
                _stream = null;
                _signatures.Clear();
                _emptyFields.Clear();
                _removedFields.Clear();
            }
        }

        public void Dispose()
        {
            if (_bytes != null) Close(false);
        }

        internal void RaiseBeforeSign(TElPDFSignature sig) => OnBeforeSign?.Invoke(this, sig);

        /// <summary>The file as it was opened (the bytes an existing signature's ByteRange covers).</summary>
        internal byte[] OpenedBytes => _bytes;

        private byte[] SavePdf()
        {
            using (var ms = new MemoryStream())
            {
                _pdf.Save(ms, false);
                return ms.ToArray();
            }
        }

        private string UniqueFieldName()
        {
            var names = new HashSet<string>();
            foreach (var s in _signatures) names.Add(s.SignatureName);
            foreach (var e in _emptyFields) names.Add(e.FieldName);
            int n = 1;
            while (names.Contains("Signature" + n)) n++;
            return "Signature" + n;
        }

        // --- signature fields, read through PDFsharp ---

        private void LoadFields()
        {
            _signatures.RemoveAll(s => !s.IsNew);
            _emptyFields.Clear();
            PdfDictionary acroForm = _pdf.Internals.Catalog.Elements.GetDictionary("/AcroForm");
            PdfArray fields = acroForm?.Elements.GetArray("/Fields");
            if (fields == null) return;
            var pageIndex = new Dictionary<PdfDictionary, int>();
            for (int i = 0; i < _pdf.PageCount; i++) pageIndex[_pdf.Pages[i]] = i;
            var found = new List<TElPDFSignature>();
            foreach (PdfDictionary field in Terminals(fields, new HashSet<PdfDictionary>()))
            {
                if (InheritedName(field, "/FT") != "/Sig") continue;
                PdfDictionary widget = WidgetOf(field);
                int page = PageOf(widget, pageIndex);
                PdfRectangle rect = widget?.Elements.GetRectangle("/Rect") ?? new PdfRectangle();
                PdfDictionary value = field.Elements.GetDictionary("/V");
                if (value == null)
                {
                    _emptyFields.Add(new TElPDFSignatureInfo
                    {
                        FieldName = FullName(field),
                        Page = page,
                        OffsetX = Math.Min(rect.X1, rect.X2),
                        OffsetY = Math.Min(rect.Y1, rect.Y2),
                        Width = Math.Abs(rect.X2 - rect.X1),
                        Height = Math.Abs(rect.Y2 - rect.Y1),
                    });
                    continue;
                }
                var sig = new TElPDFSignature(this, false)
                {
                    Field = field,
                    SignatureName = FullName(field),
                    AuthorName = value.Elements.GetString("/Name"),
                    Reason = value.Elements.GetString("/Reason"),
                    Location = value.Elements.GetString("/Location"),
                    ContactInfo = value.Elements.GetString("/ContactInfo"),
                    SigningTime = ParseDate(value.Elements.GetString("/M")),
                    Page = page < 0 ? 0 : page,
                    Invisible = rect.Width == 0 || rect.Height == 0,
                };
                // Public-key signatures get their handler, which checks the signature (Validate).
                string filter = value.Elements.GetName("/Filter");
                if (!string.IsNullOrEmpty(filter) && value.Elements.ContainsKey("/ByteRange"))
                    sig.Handler = new TElPDFPublicKeySecurityHandler { Document = this, SignatureValue = value };
                sig.WidgetProps.OffsetX = Math.Min(rect.X1, rect.X2);
                sig.WidgetProps.OffsetY = Math.Min(rect.Y1, rect.Y2);
                sig.WidgetProps.Width = rect.Width;
                sig.WidgetProps.Height = rect.Height;
                found.Add(sig);
            }
            _signatures.InsertRange(0, found);
        }

        private static PdfItem Resolve(PdfItem item) => item is PdfReference r ? r.Value : item;

        private static IEnumerable<PdfDictionary> Terminals(PdfArray fields, HashSet<PdfDictionary> seen)
        {
            foreach (PdfItem item in fields.Elements)
            {
                var field = Resolve(item) as PdfDictionary;
                if (field == null || !seen.Add(field)) continue;
                PdfArray kids = field.Elements.GetArray("/Kids");
                bool hasFieldKids = false;
                if (kids != null)
                    foreach (PdfItem k in kids.Elements)
                        if ((Resolve(k) as PdfDictionary)?.Elements.ContainsKey("/T") == true) hasFieldKids = true;
                if (hasFieldKids)
                {
                    foreach (var t in Terminals(kids, seen)) yield return t;
                }
                else yield return field;
            }
        }

        private static string InheritedName(PdfDictionary field, string key)
        {
            for (PdfDictionary d = field; d != null; d = d.Elements.GetDictionary("/Parent"))
                if (d.Elements.ContainsKey(key)) return d.Elements.GetName(key);
            return null;
        }

        private static string FullName(PdfDictionary field)
        {
            var parts = new List<string>();
            for (PdfDictionary d = field; d != null; d = d.Elements.GetDictionary("/Parent"))
                if (d.Elements.ContainsKey("/T")) parts.Insert(0, d.Elements.GetString("/T"));
            return string.Join(".", parts);
        }

        private static PdfDictionary WidgetOf(PdfDictionary field)
        {
            if (field.Elements.ContainsKey("/Rect")) return field;
            PdfArray kids = field.Elements.GetArray("/Kids");
            return kids != null && kids.Elements.Count > 0 ? Resolve(kids.Elements[0]) as PdfDictionary : null;
        }

        private int PageOf(PdfDictionary widget, Dictionary<PdfDictionary, int> pageIndex)
        {
            if (widget == null) return -1;
            if (widget.Elements.GetDictionary("/P") is PdfDictionary p && pageIndex.TryGetValue(p, out int idx)) return idx;
            for (int i = 0; i < _pdf.PageCount; i++)
            {
                PdfArray annots = _pdf.Pages[i].Elements.GetArray("/Annots");
                if (annots == null) continue;
                foreach (PdfItem a in annots.Elements)
                    if (ReferenceEquals(Resolve(a), widget)) return i;
            }
            return -1;
        }

        private static DateTime ParseDate(string pdfDate)
        {
            if (string.IsNullOrEmpty(pdfDate)) return DateTime.MinValue;
            string s = pdfDate.StartsWith("D:") ? pdfDate.Substring(2) : pdfDate;
            string digits = s.Length >= 14 ? s.Substring(0, 14) : s.PadRight(14, '0');
            if (!DateTime.TryParseExact(digits, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime local))
                return DateTime.MinValue;
            var offset = TimeSpan.Zero;
            if (s.Length > 14 && (s[14] == '+' || s[14] == '-'))
            {
                string tz = s.Substring(15).Replace("'", "");
                int hh = tz.Length >= 2 ? int.Parse(tz.Substring(0, 2), CultureInfo.InvariantCulture) : 0;
                int mm = tz.Length >= 4 ? int.Parse(tz.Substring(2, 2), CultureInfo.InvariantCulture) : 0;
                offset = new TimeSpan(hh, mm, 0);
                if (s[14] == '-') offset = -offset;
            }
            return DateTime.SpecifyKind(local - offset, DateTimeKind.Utc);
        }

        /// <summary>Drops the removed signature fields (and their widgets) and rewrites the document with PDFsharp.</summary>
        private byte[] RewriteWithoutRemovedFields()
        {
            var removed = new HashSet<PdfDictionary>(_removedFields);
            var widgets = new HashSet<PdfDictionary>(removed);
            foreach (PdfDictionary f in removed)
            {
                PdfArray kids = f.Elements.GetArray("/Kids");
                if (kids != null) foreach (PdfItem k in kids.Elements) if (Resolve(k) is PdfDictionary kd) widgets.Add(kd);
            }
            for (int i = 0; i < _pdf.PageCount; i++)
            {
                PdfArray annots = _pdf.Pages[i].Elements.GetArray("/Annots");
                if (annots == null) continue;
                for (int j = annots.Elements.Count - 1; j >= 0; j--)
                    if (Resolve(annots.Elements[j]) is PdfDictionary a && widgets.Contains(a)) annots.Elements.RemoveAt(j);
            }
            PdfDictionary acroForm = _pdf.Internals.Catalog.Elements.GetDictionary("/AcroForm");
            PdfArray fields = acroForm?.Elements.GetArray("/Fields");
            if (fields != null) RemoveFrom(fields, removed);
            foreach (PdfDictionary f in removed)
            {
                PdfArray siblings = f.Elements.GetDictionary("/Parent")?.Elements.GetArray("/Kids");
                if (siblings != null) RemoveFrom(siblings, removed);
            }
            byte[] result = SavePdf();
            PDFFile.Raw = null;
            return result;
        }

        private static void RemoveFrom(PdfArray array, HashSet<PdfDictionary> removed)
        {
            for (int j = array.Elements.Count - 1; j >= 0; j--)
                if (Resolve(array.Elements[j]) is PdfDictionary d && removed.Contains(d)) array.Elements.RemoveAt(j);
        }
    }

    /// <summary>Appends one new signature to the document bytes as an incremental update.</summary>
    internal sealed class PdfSignatureWriter
    {
        private const string ByteRangePlaceholder = "[0 0000000000 0000000000 0000000000]";
        private readonly TElPDFDocument _doc;
        private readonly TElPDFSignature _sig;

        public PdfSignatureWriter(TElPDFDocument doc, TElPDFSignature sig)
        {
            _doc = doc;
            _sig = sig;
        }

        public byte[] Append(byte[] current)
        {
            var handler = _sig.Handler as TElPDFPublicKeySecurityHandler;
            if (handler == null) throw new EElPDFSecurityHandlerError("The signature has no public key security handler");
            PdfRawFile raw = _doc.PDFFile.Raw;
            var update = new PdfRawUpdate(raw);
            List<PdfRawPage> pages = raw.GetPages();
            if (pages.Count == 0) throw new EElPDFDocumentError("The document has no pages");
            PdfRawPage page = pages[Math.Max(0, Math.Min(_sig.Page, pages.Count - 1))];
            if (_sig.SigningTime == DateTime.MinValue) _sig.SigningTime = DateTime.UtcNow;

            int reserve = handler.EstimateSignatureSize();
            var sigDict = new TElPDFDictionary(_doc.PDFFile);
            sigDict["Type"] = new PdfRawName("Sig");
            sigDict["Filter"] = new PdfRawName(string.IsNullOrEmpty(handler.CustomName) ? "Adobe.PPKLite" : handler.CustomName);
            sigDict["SubFilter"] = new PdfRawName(handler.SubFilter);
            sigDict["ByteRange"] = new PdfRawLiteral(ByteRangePlaceholder);
            sigDict["Contents"] = new PdfRawLiteral("<" + new string('0', reserve * 2) + ">");
            sigDict["M"] = PdfRawString.FromText(FormatDate(_sig.SigningTime));
            if (!string.IsNullOrEmpty(_sig.AuthorName)) sigDict["Name"] = PdfRawString.FromText(_sig.AuthorName);
            if (!string.IsNullOrEmpty(_sig.Reason)) sigDict["Reason"] = PdfRawString.FromText(_sig.Reason);
            if (!string.IsNullOrEmpty(_sig.Location)) sigDict["Location"] = PdfRawString.FromText(_sig.Location);
            if (!string.IsNullOrEmpty(_sig.ContactInfo)) sigDict["ContactInfo"] = PdfRawString.FromText(_sig.ContactInfo);
            _sig.PDFObject = sigDict;
            _doc.RaiseBeforeSign(_sig);
            PdfRawRef sigRef = update.Add(sigDict);

            var widget = new TElPDFDictionary();
            widget["Type"] = new PdfRawName("Annot");
            widget["Subtype"] = new PdfRawName("Widget");
            widget["FT"] = new PdfRawName("Sig");
            widget["T"] = PdfRawString.FromText(UniqueName(raw, string.IsNullOrEmpty(_sig.SignatureName) ? "Signature1" : _sig.SignatureName));
            widget["V"] = sigRef;
            widget["F"] = new PdfRawNumber(132);
            widget["P"] = page.Ref;
            if (_sig.Invisible)
                widget["Rect"] = PdfRawArray.OfNumbers(0, 0, 0, 0);
            else
                AddAppearance(widget, page, update);
            PdfRawRef widgetRef = update.Add(widget);

            AddToPage(page, widgetRef, raw, update);
            AddToAcroForm(widgetRef, raw, update);

            byte[] tail = update.Build();
            var full = new byte[current.Length + tail.Length];
            Buffer.BlockCopy(current, 0, full, 0, current.Length);
            Buffer.BlockCopy(tail, 0, full, current.Length, tail.Length);

            int contentsAt = IndexAfter(full, "/Contents <", current.Length) - 1;
            int contentsEnd = contentsAt + reserve * 2 + 2;
            int rangeAt = IndexAfter(full, "/ByteRange ", current.Length);
            if (contentsAt < 0 || rangeAt < 0) throw new EElPDFError("Signature placeholders not found");
            string ranges = string.Format(CultureInfo.InvariantCulture, "[0 {0} {1} {2}]", contentsAt, contentsEnd, full.Length - contentsEnd);
            if (ranges.Length > ByteRangePlaceholder.Length) throw new EElPDFError("The document is too large for the signature range");
            ranges = ranges.PadRight(ByteRangePlaceholder.Length);
            for (int i = 0; i < ranges.Length; i++) full[rangeAt + i] = (byte)ranges[i];

            var signed = new byte[contentsAt + full.Length - contentsEnd];
            Buffer.BlockCopy(full, 0, signed, 0, contentsAt);
            Buffer.BlockCopy(full, contentsEnd, signed, contentsAt, full.Length - contentsEnd);
            byte[] cms = handler.Sign(signed, _sig.SigningTime);
            if (cms.Length > reserve) throw new EElPDFError("The signature does not fit the space reserved for it");
            string hex = BitConverter.ToString(cms).Replace("-", "");
            for (int i = 0; i < hex.Length; i++) full[contentsAt + 1 + i] = (byte)hex[i];
            return full;
        }

        /// <summary>The field name, with a numeric suffix when the form already has a top-level field of that name.</summary>
        private static string UniqueName(PdfRawFile raw, string name)
        {
            var names = new HashSet<string>();
            var catalog = raw.Resolve(raw.Trailer["Root"]) as TElPDFDictionary;
            var acro = raw.Resolve(catalog?["AcroForm"]) as TElPDFDictionary;
            if (raw.Resolve(acro?["Fields"]) is PdfRawArray fields)
                foreach (TElPDFObject f in fields.Items)
                    if ((raw.Resolve(f) as TElPDFDictionary)?["T"] is PdfRawString t) names.Add(t.ToText());
            string unique = name;
            for (int n = 2; names.Contains(unique); n++) unique = name + "_" + n;
            return unique;
        }

        private static int IndexAfter(byte[] data, string text, int start)
        {
            int at = PdfRawParser.IndexOf(data, text, start);
            return at < 0 ? -1 : at + text.Length;
        }

        internal static string FormatDate(DateTime time)
        {
            DateTime utc = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time;
            return "D:" + utc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "+00'00'";
        }

        private static void AddToPage(PdfRawPage page, PdfRawRef widgetRef, PdfRawFile raw, PdfRawUpdate update)
        {
            TElPDFObject annots = page.Dict["Annots"];
            if (annots is PdfRawRef annotsRef && raw.Resolve(annotsRef) is PdfRawArray shared)
            {
                var copy = new PdfRawArray(shared.Items);
                copy.Items.Add(widgetRef);
                update.Set(annotsRef, copy);
                return;
            }
            var list = new PdfRawArray((annots as PdfRawArray)?.Items ?? new List<TElPDFObject>());
            list.Items.Add(widgetRef);
            TElPDFDictionary newPage = page.Dict.Clone();
            newPage["Annots"] = list;
            update.Set(page.Ref, newPage);
        }

        private static void AddToAcroForm(PdfRawRef widgetRef, PdfRawFile raw, PdfRawUpdate update)
        {
            var rootRef = (PdfRawRef)raw.Trailer["Root"];
            var catalog = (TElPDFDictionary)raw.Resolve(rootRef);
            TElPDFObject acroObj = catalog["AcroForm"];
            TElPDFDictionary acro = (raw.Resolve(acroObj) as TElPDFDictionary)?.Clone() ?? new TElPDFDictionary();
            TElPDFObject fieldsObj = acro["Fields"];
            if (fieldsObj is PdfRawRef fieldsRef && raw.Resolve(fieldsRef) is PdfRawArray sharedFields)
            {
                var copy = new PdfRawArray(sharedFields.Items);
                copy.Items.Add(widgetRef);
                update.Set(fieldsRef, copy);
            }
            else
            {
                var fields = new PdfRawArray((raw.Resolve(fieldsObj) as PdfRawArray)?.Items ?? new List<TElPDFObject>());
                fields.Items.Add(widgetRef);
                acro["Fields"] = fields;
            }
            acro["SigFlags"] = new PdfRawNumber(3);
            if (acroObj is PdfRawRef acroRef)
                update.Set(acroRef, acro);
            else
            {
                TElPDFDictionary newCatalog = catalog.Clone();
                newCatalog["AcroForm"] = update.Add(acro);
                update.Set(rootRef, newCatalog);
            }
        }

        // --- widget appearance ---

        private void AddAppearance(TElPDFDictionary widget, PdfRawPage page, PdfRawUpdate update)
        {
            TElPDFSignatureWidgetProps props = _sig.WidgetProps;
            double[] box = page.Box;
            double width = props.AutoSize || props.Width <= 0 ? 200 : props.Width;
            double height = props.AutoSize || props.Height <= 0 ? 70 : props.Height;
            double x = props.AutoPos ? 20 : props.OffsetX;
            double y = props.AutoPos ? (box[3] - box[1]) - height - 20 : props.OffsetY;
            widget["Rect"] = PdfRawArray.OfNumbers(box[0] + x, box[1] + y, box[0] + x + width, box[1] + y + height);

            int angle = (((-props.Rotate) % 360) + 360) % 360;
            bool quarter = angle == 90 || angle == 270;
            double w = quarter ? height : width, h = quarter ? width : height;

            var resources = new TElPDFDictionary();
            var content = new StringBuilder();
            var xobjects = new TElPDFDictionary();
            TElPDFImage bg = props.Background;
            if (props.BackgroundStyle == TSBPDFWidgetBackgroundStyle.pbsCustom && bg.Data != null && bg.Data.Length > 0)
            {
                xobjects["Im1"] = update.Add(bg.ToXObject(update));
                double sx = props.AutoStretchBackground || props.StretchX <= 0 ? w : props.StretchX;
                double sy = props.AutoStretchBackground || props.StretchY <= 0 ? h : props.StretchY;
                content.Append("q ").Append(N(sx)).Append(" 0 0 ").Append(N(sy)).Append(" 0 0 cm /Im1 Do Q\n");
            }
            else if (props.BackgroundStyle == TSBPDFWidgetBackgroundStyle.pbsDefault)
            {
                content.Append("q 0.93 g 0 0 ").Append(N(w)).Append(' ').Append(N(h)).Append(" re f Q\n");
                content.Append("q 0.5 G 1 w 0.5 0.5 ").Append(N(w - 1)).Append(' ').Append(N(h - 1)).Append(" re S Q\n");
            }
            if (xobjects.Entries.Count > 0) resources["XObject"] = xobjects;

            var texts = new List<TElPDFCustomText>(props.CustomText.Items);
            if (!props.HideDefaultText) texts.AddRange(DefaultTexts(w, h, props.AutoFontSize));
            if (texts.Count > 0)
            {
                var fonts = new TElPDFDictionary();
                fonts["F1"] = update.Add(FontDictionary(props, update));
                resources["Font"] = fonts;
                content.Append("0 g\n");
                foreach (TElPDFCustomText t in texts)
                {
                    byte[] bytes = props.ToAnsi(t.Text);
                    content.Append("BT /F1 ").Append(N(t.FontSize)).Append(" Tf ").Append(N(t.X)).Append(' ').Append(N(t.Y)).Append(" Td <");
                    foreach (byte b in bytes) content.Append(b.ToString("X2"));
                    content.Append("> Tj ET\n");
                }
            }

            var form = new TElPDFDictionary();
            form["Type"] = new PdfRawName("XObject");
            form["Subtype"] = new PdfRawName("Form");
            form["BBox"] = PdfRawArray.OfNumbers(0, 0, w, h);
            if (angle != 0)
            {
                double rad = angle * Math.PI / 180;
                double c = Math.Round(Math.Cos(rad)), s = Math.Round(Math.Sin(rad));
                form["Matrix"] = PdfRawArray.OfNumbers(c, s, -s, c, 0, 0);
                var mk = new TElPDFDictionary();
                mk["R"] = new PdfRawNumber(angle);
                widget["MK"] = mk;
            }
            form["Resources"] = resources;
            var ap = new TElPDFDictionary();
            ap["N"] = update.Add(new PdfRawStream(form, Encoding.ASCII.GetBytes(content.ToString())));
            widget["AP"] = ap;
        }

        private TElPDFDictionary FontDictionary(TElPDFSignatureWidgetProps props, PdfRawUpdate update)
        {
            TElPDFSimpleFont font = props.Fonts.Count > 0 ? props.Fonts[0] : new TElPDFSimpleFont();
            var d = new TElPDFDictionary();
            d["Type"] = new PdfRawName("Font");
            d["Subtype"] = new PdfRawName("Type1");
            d["BaseFont"] = new PdfRawName(string.IsNullOrEmpty(font.BaseFont) ? "Helvetica" : font.BaseFont);
            if (font.EncodingObject == null)
                d["Encoding"] = new PdfRawName("WinAnsiEncoding");
            else if (props.FontObjects.Contains(font.EncodingObject))
                d["Encoding"] = update.Add(font.EncodingObject.ToDictionary());
            else
                d["Encoding"] = font.EncodingObject.ToDictionary();
            return d;
        }

        /// <summary>The default widget text: signer, time, reason and location, one line each.</summary>
        private IEnumerable<TElPDFCustomText> DefaultTexts(double w, double h, bool autoSize)
        {
            var lines = new List<string> { "Digitally signed by " + _sig.AuthorName, "Date: " + _sig.SigningTime.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) };
            if (!string.IsNullOrEmpty(_sig.Reason)) lines.Add("Reason: " + _sig.Reason);
            if (!string.IsNullOrEmpty(_sig.Location)) lines.Add("Location: " + _sig.Location);
            double size = 8;
            if (autoSize)
            {
                int longest = 1;
                foreach (string l in lines) longest = Math.Max(longest, l.Length);
                size = Math.Max(4, Math.Min((h - 4) / (lines.Count * 1.2), (w - 4) / (longest * 0.5)));
            }
            double y = h - 2 - size;
            foreach (string line in lines)
            {
                yield return new TElPDFCustomText(line, 2, y, size);
                y -= size * 1.2;
            }
        }

        private static string N(double v) => PdfRawNumber.Format(v);
    }
}
