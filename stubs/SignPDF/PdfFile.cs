// Stand-in for the native SignPDF.dll (see Exports.cs): the low-level PDF file. Objects are read from
// the original bytes through the cross-reference sections (tables or streams, object streams too) and
// changes are appended as an incremental update, so that earlier signatures stay valid and a new
// signature's ByteRange can be placed exactly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SignPDFStandIn
{
    internal sealed class PdfName
    {
        public PdfName(string value) { Value = value; }
        public string Value { get; }
    }

    internal sealed class PdfString
    {
        public PdfString(byte[] bytes, bool hex = false) { Bytes = bytes; Hex = hex; }
        public byte[] Bytes { get; }
        public bool Hex { get; }

        /// <summary>A text string: PDFDocEncoding when it fits Latin-1, otherwise UTF-16BE with a byte order mark.</summary>
        public static PdfString Text(string text)
        {
            text = text ?? "";
            foreach (char c in text)
            {
                if (c > 0xff)
                {
                    var bytes = new List<byte> { 0xfe, 0xff };
                    bytes.AddRange(Encoding.BigEndianUnicode.GetBytes(text));
                    return new PdfString(bytes.ToArray(), true);
                }
            }
            return new PdfString(Encoding.GetEncoding(28591).GetBytes(text));
        }

        public override string ToString()
        {
            if (Bytes.Length >= 2 && Bytes[0] == 0xfe && Bytes[1] == 0xff)
                return Encoding.BigEndianUnicode.GetString(Bytes, 2, Bytes.Length - 2);
            return Encoding.GetEncoding(28591).GetString(Bytes);
        }
    }

    internal sealed class PdfNumber
    {
        public PdfNumber(string text) { Text = text; }
        public PdfNumber(double value) { Text = Math.Round(value, 4).ToString("0.####", CultureInfo.InvariantCulture); }
        public string Text { get; }
        public double Value => double.Parse(Text, NumberStyles.Float, CultureInfo.InvariantCulture);
        public long Long => (long)Math.Round(Value);
    }

    internal sealed class PdfRef
    {
        public PdfRef(int number, int generation) { Number = number; Generation = generation; }
        public int Number { get; }
        public int Generation { get; }
    }

    internal sealed class PdfNull
    {
        public static readonly PdfNull Value = new PdfNull();
    }

    /// <summary>A keyword met while parsing (obj, R, xref, trailer ...).</summary>
    internal sealed class PdfKeyword
    {
        public PdfKeyword(string value) { Value = value; }
        public string Value { get; }
    }

    /// <summary>Text written as it is (the placeholders of a signature dictionary).</summary>
    internal sealed class PdfLiteral
    {
        public PdfLiteral(string text) { Text = text; }
        public string Text { get; }
    }

    /// <summary>A dictionary; keys are names without the slash, in the order they were added.</summary>
    internal sealed class PdfDict
    {
        public readonly List<KeyValuePair<string, object>> Entries = new List<KeyValuePair<string, object>>();

        public object this[string key]
        {
            get
            {
                foreach (var e in Entries)
                    if (e.Key == key) return e.Value;
                return null;
            }
            set
            {
                int i = Entries.FindIndex(e => e.Key == key);
                if (i >= 0 && value == null) Entries.RemoveAt(i);
                else if (i >= 0) Entries[i] = new KeyValuePair<string, object>(key, value);
                else if (value != null) Entries.Add(new KeyValuePair<string, object>(key, value));
            }
        }

        public PdfDict Clone()
        {
            var copy = new PdfDict();
            copy.Entries.AddRange(Entries);
            return copy;
        }
    }

    internal sealed class PdfStream
    {
        public PdfStream(PdfDict dict, byte[] data) { Dict = dict; Data = data; }
        public PdfDict Dict { get; }
        public byte[] Data { get; }

        /// <summary>A new stream whose data is compressed with FlateDecode.</summary>
        public static PdfStream Deflated(PdfDict dict, byte[] data)
        {
            dict["Filter"] = new PdfName("FlateDecode");
            return new PdfStream(dict, PdfFile.Deflate(data));
        }
    }

    /// <summary>Reads PDF objects from bytes.</summary>
    internal sealed class PdfParser
    {
        private readonly byte[] _data;
        private readonly PdfFile _file;

        public PdfParser(byte[] data, int position, PdfFile file)
        {
            _data = data;
            Position = position;
            _file = file;
        }

        public int Position { get; set; }

        private static bool IsWhite(byte b) => b == 0 || b == 9 || b == 10 || b == 12 || b == 13 || b == 32;
        private static bool IsDelimiter(byte b) => "()<>[]{}/%".IndexOf((char)b) >= 0;

        public void SkipWhite()
        {
            while (Position < _data.Length)
            {
                if (IsWhite(_data[Position])) Position++;
                else if (_data[Position] == '%')
                    while (Position < _data.Length && _data[Position] != '\r' && _data[Position] != '\n') Position++;
                else break;
            }
        }

        /// <summary>Reads one object; "n g R" becomes a reference.</summary>
        public object ReadObject()
        {
            object obj = ReadToken();
            if (obj is PdfNumber n1 && IsUnsigned(n1))
            {
                int save = Position;
                if (TryReadToken() is PdfNumber n2 && IsUnsigned(n2) && TryReadToken() is PdfKeyword k && k.Value == "R")
                    return new PdfRef((int)n1.Long, (int)n2.Long);
                Position = save;
            }
            return obj;
        }

        private static bool IsUnsigned(PdfNumber n) => n.Text.IndexOf('.') < 0 && !n.Text.StartsWith("-");

        private object TryReadToken()
        {
            try { return ReadToken(); }
            catch (InvalidDataException) { return null; }
        }

        private object ReadToken()
        {
            SkipWhite();
            if (Position >= _data.Length) throw new InvalidDataException("Unexpected end of PDF data");
            byte b = _data[Position];
            if (b == '/') return new PdfName(ReadName());
            if (b == '(') return ReadLiteralString();
            if (b == '<') return Position + 1 < _data.Length && _data[Position + 1] == '<' ? ReadDictionaryOrStream() : ReadHexString();
            if (b == '[')
            {
                Position++;
                var array = new List<object>();
                while (true)
                {
                    SkipWhite();
                    if (Position >= _data.Length) throw new InvalidDataException("Unterminated array");
                    if (_data[Position] == ']') { Position++; return array; }
                    array.Add(ReadObject());
                }
            }
            int start = Position;
            if (b == '+' || b == '-' || b == '.' || (b >= '0' && b <= '9'))
            {
                Position++;
                while (Position < _data.Length && (_data[Position] == '.' || (_data[Position] >= '0' && _data[Position] <= '9'))) Position++;
                string text = Encoding.ASCII.GetString(_data, start, Position - start).TrimStart('+');
                if (text.StartsWith(".") || text.StartsWith("-.")) text = text.Replace(".", "0.");
                return new PdfNumber(text == "-" || text == "" ? "0" : text);
            }
            while (Position < _data.Length && !IsWhite(_data[Position]) && !IsDelimiter(_data[Position])) Position++;
            if (Position == start) throw new InvalidDataException("Unexpected character in PDF data at " + start);
            string word = Encoding.ASCII.GetString(_data, start, Position - start);
            if (word == "true" || word == "false") return word == "true";
            if (word == "null") return PdfNull.Value;
            return new PdfKeyword(word);
        }

        private string ReadName()
        {
            Position++;
            var sb = new StringBuilder();
            while (Position < _data.Length && !IsWhite(_data[Position]) && !IsDelimiter(_data[Position]))
            {
                byte c = _data[Position++];
                if (c == '#' && Position + 1 < _data.Length)
                {
                    sb.Append((char)Convert.ToByte(Encoding.ASCII.GetString(_data, Position, 2), 16));
                    Position += 2;
                }
                else sb.Append((char)c);
            }
            return sb.ToString();
        }

        private PdfString ReadLiteralString()
        {
            Position++;
            var bytes = new List<byte>();
            int depth = 1;
            while (Position < _data.Length)
            {
                byte c = _data[Position++];
                if (c == '\\' && Position < _data.Length)
                {
                    byte e = _data[Position++];
                    int i = "nrtbf".IndexOf((char)e);
                    if (i >= 0) bytes.Add((byte)"\n\r\t\b\f"[i]);
                    else if (e == '\r') { if (Position < _data.Length && _data[Position] == '\n') Position++; }
                    else if (e == '\n') { }
                    else if (e >= '0' && e <= '7')
                    {
                        int v = e - '0';
                        for (int k = 0; k < 2 && Position < _data.Length && _data[Position] >= '0' && _data[Position] <= '7'; k++)
                            v = v * 8 + (_data[Position++] - '0');
                        bytes.Add((byte)v);
                    }
                    else bytes.Add(e);
                }
                else if (c == '(') { depth++; bytes.Add(c); }
                else if (c == ')') { if (--depth == 0) break; bytes.Add(c); }
                else bytes.Add(c);
            }
            return new PdfString(bytes.ToArray());
        }

        private PdfString ReadHexString()
        {
            Position++;
            var hex = new StringBuilder();
            while (Position < _data.Length && _data[Position] != '>')
            {
                byte c = _data[Position++];
                if (!IsWhite(c)) hex.Append((char)c);
            }
            Position++;
            if (hex.Length % 2 == 1) hex.Append('0');
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(hex.ToString(i * 2, 2), 16);
            return new PdfString(bytes, true);
        }

        private object ReadDictionaryOrStream()
        {
            Position += 2;
            var dict = new PdfDict();
            while (true)
            {
                SkipWhite();
                if (Position + 1 >= _data.Length) throw new InvalidDataException("Unterminated dictionary");
                if (_data[Position] == '>' && _data[Position + 1] == '>') { Position += 2; break; }
                if (!(ReadToken() is PdfName key)) throw new InvalidDataException("Dictionary key expected at " + Position);
                dict[key.Value] = ReadObject();
            }
            int save = Position;
            SkipWhite();
            if (!StartsWith(Position, "stream"))
            {
                Position = save;
                return dict;
            }
            Position += 6;
            if (Position < _data.Length && _data[Position] == '\r') Position++;
            if (Position < _data.Length && _data[Position] == '\n') Position++;
            int start = Position;
            object lengthObj = _file != null ? _file.Resolve(dict["Length"]) : dict["Length"];
            int length = lengthObj is PdfNumber n ? (int)n.Long : -1;
            if (length < 0 || start + length > _data.Length || !EndStreamAt(start + length))
            {
                length = IndexOf(_data, "endstream", start) - start;
                if (length < 0) throw new InvalidDataException("Unterminated stream");
                while (length > 0 && (_data[start + length - 1] == '\n' || _data[start + length - 1] == '\r')) length--;
            }
            var data = new byte[length];
            Buffer.BlockCopy(_data, start, data, 0, length);
            Position = start + length;
            SkipWhite();
            if (StartsWith(Position, "endstream")) Position += 9;
            return new PdfStream(dict, data);
        }

        private bool EndStreamAt(int pos)
        {
            while (pos < _data.Length && IsWhite(_data[pos])) pos++;
            return StartsWith(pos, "endstream");
        }

        private bool StartsWith(int pos, string text)
        {
            if (pos + text.Length > _data.Length) return false;
            for (int i = 0; i < text.Length; i++) if (_data[pos + i] != text[i]) return false;
            return true;
        }

        internal static int IndexOf(byte[] data, string text, int start)
        {
            for (int i = Math.Max(0, start); i <= data.Length - text.Length; i++)
            {
                int j = 0;
                while (j < text.Length && data[i + j] == text[j]) j++;
                if (j == text.Length) return i;
            }
            return -1;
        }

        internal static int LastIndexOf(byte[] data, string text)
        {
            for (int i = data.Length - text.Length; i >= 0; i--)
            {
                int j = 0;
                while (j < text.Length && data[i + j] == text[j]) j++;
                if (j == text.Length) return i;
            }
            return -1;
        }
    }

    /// <summary>
    /// The objects of a PDF file, reached through its cross-reference sections (following /Prev and
    /// /XRefStm), including objects stored in object streams.
    /// </summary>
    internal sealed class PdfFile
    {
        private struct XrefEntry
        {
            public int Type;        // 1 = at offset, 2 = in object stream
            public long Offset;     // offset, or the object stream's number
            public int Generation;
        }

        private readonly Dictionary<int, XrefEntry> _xref = new Dictionary<int, XrefEntry>();
        private readonly Dictionary<int, object> _cache = new Dictionary<int, object>();
        private readonly Dictionary<int, KeyValuePair<byte[], Dictionary<int, int>>> _objectStreams = new Dictionary<int, KeyValuePair<byte[], Dictionary<int, int>>>();

        public PdfFile(byte[] data, PdfCrypt crypt = null)
        {
            Data = data;
            Crypt = crypt;
            int at = PdfParser.LastIndexOf(data, "startxref");
            if (at < 0) throw new InvalidDataException("startxref not found");
            if (!(new PdfParser(data, at + 9, this).ReadObject() is PdfNumber start)) throw new InvalidDataException("Invalid startxref");
            StartXref = start.Long;
            var visited = new HashSet<long>();
            for (long next = StartXref; next >= 0 && next < data.Length && visited.Add(next);)
            {
                PdfDict trailer = ReadXrefSection(next, out bool isStream);
                if (Trailer == null)
                {
                    Trailer = trailer;
                    UsesXrefStream = isStream;
                }
                if (!isStream && trailer["XRefStm"] is PdfNumber hybrid && visited.Add(hybrid.Long))
                    ReadXrefSection(hybrid.Long, out _);
                next = trailer["Prev"] is PdfNumber prev ? prev.Long : -1;
            }
            if (Trailer == null || !(Trailer["Root"] is PdfRef)) throw new InvalidDataException("The PDF trailer has no document catalog");
            int max = 0;
            foreach (int n in _xref.Keys) max = Math.Max(max, n);
            Size = Math.Max(max + 1, Trailer["Size"] is PdfNumber s ? (int)s.Long : 0);
        }

        public byte[] Data { get; }

        /// <summary>The encryption of an encrypted document; its objects are held decrypted.</summary>
        public PdfCrypt Crypt { get; }
        public PdfDict Trailer { get; }
        public long StartXref { get; }
        public bool UsesXrefStream { get; }
        public int Size { get; }
        public bool Encrypted => Trailer["Encrypt"] != null;
        public PdfDict Catalog => Resolve(Trailer["Root"]) as PdfDict;

        private PdfDict ReadXrefSection(long offset, out bool isStream)
        {
            var p = new PdfParser(Data, (int)offset, this);
            p.SkipWhite();
            if (PdfParser.IndexOf(Data, "xref", p.Position) == p.Position)
            {
                isStream = false;
                p.Position += 4;
                while (true)
                {
                    object t = p.ReadObject();
                    if (t is PdfKeyword kw && kw.Value == "trailer") return (PdfDict)p.ReadObject();
                    int first = (int)((PdfNumber)t).Long;
                    int count = (int)((PdfNumber)p.ReadObject()).Long;
                    for (int i = 0; i < count; i++)
                    {
                        long entryOffset = ((PdfNumber)p.ReadObject()).Long;
                        int gen = (int)((PdfNumber)p.ReadObject()).Long;
                        bool used = ((PdfKeyword)p.ReadObject()).Value == "n";
                        if (!_xref.ContainsKey(first + i))
                            _xref[first + i] = new XrefEntry { Type = used ? 1 : 0, Offset = entryOffset, Generation = gen };
                    }
                }
            }
            isStream = true;
            p.ReadObject(); p.ReadObject();
            if (!(p.ReadObject() is PdfKeyword objKw) || objKw.Value != "obj" || !(p.ReadObject() is PdfStream stream))
                throw new InvalidDataException("No cross-reference section at " + offset);
            byte[] rows = Decode(stream);
            var w = (List<object>)stream.Dict["W"];
            int w0 = (int)((PdfNumber)w[0]).Long, w1 = (int)((PdfNumber)w[1]).Long, w2 = (int)((PdfNumber)w[2]).Long;
            var ranges = new List<int>();
            if (stream.Dict["Index"] is List<object> index) foreach (object item in index) ranges.Add((int)((PdfNumber)item).Long);
            else { ranges.Add(0); ranges.Add((int)((PdfNumber)stream.Dict["Size"]).Long); }
            int pos = 0;
            for (int r = 0; r + 1 < ranges.Count; r += 2)
            {
                for (int i = 0; i < ranges[r + 1] && pos + w0 + w1 + w2 <= rows.Length; i++, pos += w0 + w1 + w2)
                {
                    int num = ranges[r] + i;
                    if (!_xref.ContainsKey(num))
                        _xref[num] = new XrefEntry { Type = w0 == 0 ? 1 : (int)ReadBE(rows, pos, w0), Offset = ReadBE(rows, pos + w0, w1), Generation = (int)ReadBE(rows, pos + w0 + w1, w2) };
                }
            }
            return stream.Dict;
        }

        private static long ReadBE(byte[] data, int pos, int width)
        {
            long v = 0;
            for (int i = 0; i < width; i++) v = (v << 8) | data[pos + i];
            return v;
        }

        public int GenerationOf(int number) => _xref.TryGetValue(number, out XrefEntry e) && e.Type == 1 ? e.Generation : 0;

        public object Resolve(object obj)
        {
            for (int guard = 0; obj is PdfRef r && guard < 32; guard++) obj = GetObject(r.Number);
            return obj;
        }

        public object GetObject(int number)
        {
            if (_cache.TryGetValue(number, out object cached)) return cached;
            if (!_xref.TryGetValue(number, out XrefEntry entry) || entry.Type == 0) return PdfNull.Value;
            object result;
            if (entry.Type == 1)
            {
                var p = new PdfParser(Data, (int)entry.Offset, this);
                p.ReadObject(); p.ReadObject();
                if (!(p.ReadObject() is PdfKeyword kw) || kw.Value != "obj") throw new InvalidDataException("Object " + number + " is not at its offset");
                result = p.ReadObject();
                // Strings of an encrypted document are decrypted, except in the encryption dictionary.
                if (Crypt != null && !(Trailer?["Encrypt"] is PdfRef e && e.Number == number))
                    result = Crypt.Apply(result, new PdfRef(number, entry.Generation), false, false);
            }
            else
            {
                int streamNumber = (int)entry.Offset;
                if (!_objectStreams.TryGetValue(streamNumber, out var objectStream))
                {
                    if (!(GetObject(streamNumber) is PdfStream stm)) throw new InvalidDataException("Object stream " + streamNumber + " not found");
                    if (Crypt != null)
                        stm = new PdfStream(stm.Dict, Crypt.Stream(new PdfRef(streamNumber, GenerationOf(streamNumber)), stm.Data, false));
                    byte[] data = Decode(stm);
                    int first = (int)((PdfNumber)stm.Dict["First"]).Long;
                    var header = new PdfParser(data, 0, this);
                    var offsets = new Dictionary<int, int>();
                    for (int i = 0; i < (int)((PdfNumber)stm.Dict["N"]).Long; i++)
                    {
                        int objectNumber = (int)((PdfNumber)header.ReadObject()).Long;
                        offsets[objectNumber] = first + (int)((PdfNumber)header.ReadObject()).Long;
                    }
                    _objectStreams[streamNumber] = objectStream = new KeyValuePair<byte[], Dictionary<int, int>>(data, offsets);
                }
                result = objectStream.Value.TryGetValue(number, out int at) ? new PdfParser(objectStream.Key, at, this).ReadObject() : PdfNull.Value;
            }
            _cache[number] = result;
            return result;
        }

        /// <summary>A stream's decoded data (FlateDecode with PNG predictors; unfiltered data as it is).</summary>
        public byte[] Decode(PdfStream stream)
        {
            object filter = Resolve(stream.Dict["Filter"]);
            var filters = new List<object>();
            if (filter is PdfName) filters.Add(filter);
            else if (filter is List<object> list) filters.AddRange(list);
            object parms = Resolve(stream.Dict["DecodeParms"]);
            byte[] data = stream.Data;
            for (int i = 0; i < filters.Count; i++)
            {
                string name = (Resolve(filters[i]) as PdfName)?.Value;
                if (name != "FlateDecode" && name != "Fl") throw new InvalidDataException("Unsupported stream filter " + name);
                data = Inflate(data);
                PdfDict p = parms as PdfDict ?? (parms is List<object> pl && pl.Count > i ? Resolve(pl[i]) as PdfDict : null);
                if (p != null && p["Predictor"] is PdfNumber predictor && predictor.Long >= 10)
                {
                    int columns = p["Columns"] is PdfNumber c ? (int)c.Long : 1;
                    int colors = p["Colors"] is PdfNumber cl ? (int)cl.Long : 1;
                    int bits = p["BitsPerComponent"] is PdfNumber b ? (int)b.Long : 8;
                    data = UndoPngPredictor(data, (columns * colors * bits + 7) / 8, Math.Max(1, colors * bits / 8));
                }
            }
            return data;
        }

        internal static byte[] Inflate(byte[] data)
        {
            using (var input = new MemoryStream(data, 2, data.Length - 2))
            using (var z = new DeflateStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                var buffer = new byte[8192];
                try
                {
                    for (int n; (n = z.Read(buffer, 0, buffer.Length)) > 0;) output.Write(buffer, 0, n);
                }
                catch (InvalidDataException)
                {
                    // A damaged tail (e.g. a missing checksum) leaves what was read so far usable.
                    if (output.Length == 0) throw;
                }
                return output.ToArray();
            }
        }

        /// <summary>Data compressed in the zlib format FlateDecode expects.</summary>
        internal static byte[] Deflate(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                output.WriteByte(0x78); output.WriteByte(0x9c);
                using (var z = new DeflateStream(output, CompressionMode.Compress, true))
                    z.Write(data, 0, data.Length);
                uint a = 1, b = 0;
                foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
                for (int s = 24; s >= 0; s -= 8) output.WriteByte((byte)(((b << 16) | a) >> s));
                return output.ToArray();
            }
        }

        private static byte[] UndoPngPredictor(byte[] data, int rowLength, int bpp)
        {
            var output = new MemoryStream();
            var prev = new byte[rowLength];
            for (int pos = 0; pos + 1 + rowLength <= data.Length; pos += rowLength + 1)
            {
                int type = data[pos];
                var row = new byte[rowLength];
                Buffer.BlockCopy(data, pos + 1, row, 0, rowLength);
                for (int i = 0; i < rowLength; i++)
                {
                    int left = i >= bpp ? row[i - bpp] : 0, up = prev[i], upLeft = i >= bpp ? prev[i - bpp] : 0;
                    if (type == 1) row[i] += (byte)left;
                    else if (type == 2) row[i] += (byte)up;
                    else if (type == 3) row[i] += (byte)((left + up) / 2);
                    else if (type == 4)
                    {
                        int pa = Math.Abs(up - upLeft), pb = Math.Abs(left - upLeft), pc = Math.Abs(left + up - 2 * upLeft);
                        row[i] += (byte)(pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft);
                    }
                }
                output.Write(row, 0, rowLength);
                prev = row;
            }
            return output.ToArray();
        }

        /// <summary>The references of the page objects in document order.</summary>
        public List<PdfRef> GetPages()
        {
            var pages = new List<PdfRef>();
            CollectPages(Catalog?["Pages"] as PdfRef, pages, new HashSet<int>());
            return pages;
        }

        private void CollectPages(PdfRef node, List<PdfRef> pages, HashSet<int> visited)
        {
            if (node == null || !visited.Add(node.Number) || !(Resolve(node) is PdfDict dict)) return;
            if (Resolve(dict["Kids"]) is List<object> kids)
                foreach (object kid in kids) CollectPages(kid as PdfRef, pages, visited);
            else
                pages.Add(node);
        }

        /// <summary>A page attribute, inherited from the page tree when the page has none.</summary>
        public object PageAttribute(PdfDict page, string key)
        {
            for (int guard = 0; page != null && guard < 64; guard++, page = Resolve(page["Parent"]) as PdfDict)
                if (page[key] != null) return Resolve(page[key]);
            return null;
        }
    }

    /// <summary>Serialises objects as PDF syntax.</summary>
    internal sealed class PdfWriter
    {
        private readonly MemoryStream _buffer = new MemoryStream();

        public long Position => _buffer.Length;
        public byte[] ToArray() => _buffer.ToArray();
        public void Write(string text) { foreach (char c in text) _buffer.WriteByte((byte)c); }
        public void WriteBytes(byte[] data) => _buffer.Write(data, 0, data.Length);

        public void WriteObject(object obj)
        {
            switch (obj)
            {
                case PdfName n: Write("/" + EscapeName(n.Value)); break;
                case PdfNumber n: Write(n.Text); break;
                case PdfRef r: Write(r.Number + " " + r.Generation + " R"); break;
                case PdfLiteral l: Write(l.Text); break;
                case bool b: Write(b ? "true" : "false"); break;
                case PdfString s: WriteString(s); break;
                case List<object> a:
                    Write("[");
                    for (int i = 0; i < a.Count; i++) { if (i > 0) Write(" "); WriteObject(a[i]); }
                    Write("]");
                    break;
                case PdfDict d:
                    Write("<<");
                    foreach (var e in d.Entries) { Write("/" + EscapeName(e.Key) + " "); WriteObject(e.Value); Write(" "); }
                    Write(">>");
                    break;
                case PdfStream s:
                    s.Dict["Length"] = new PdfNumber(s.Data.Length);
                    WriteObject(s.Dict);
                    Write("\nstream\n");
                    WriteBytes(s.Data);
                    Write("\nendstream");
                    break;
                default: Write("null"); break;
            }
        }

        private void WriteString(PdfString s)
        {
            if (s.Hex)
            {
                var sb = new StringBuilder("<");
                foreach (byte b in s.Bytes) sb.Append(b.ToString("X2"));
                Write(sb.Append('>').ToString());
                return;
            }
            _buffer.WriteByte((byte)'(');
            foreach (byte b in s.Bytes)
            {
                if (b == '(' || b == ')' || b == '\\') { _buffer.WriteByte((byte)'\\'); _buffer.WriteByte(b); }
                else if (b == '\r') Write("\\r");
                else if (b == '\n') Write("\\n");
                else _buffer.WriteByte(b);
            }
            _buffer.WriteByte((byte)')');
        }

        private static string EscapeName(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name)
            {
                if (c < 0x21 || c > 0x7e || "#()<>[]{}/%".IndexOf(c) >= 0) sb.Append('#').Append((c & 0xff).ToString("X2"));
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// An incremental update: new and changed objects appended after the original bytes, with a
    /// cross-reference section of the same kind as the file's last one, pointing back with /Prev.
    /// </summary>
    internal sealed class PdfUpdate
    {
        private readonly PdfFile _file;
        private readonly SortedDictionary<int, object> _objects = new SortedDictionary<int, object>();
        private int _next;

        public PdfUpdate(PdfFile file)
        {
            _file = file;
            _next = file.Size;
        }

        public PdfRef Add(object obj)
        {
            int n = _next++;
            _objects[n] = obj;
            return new PdfRef(n, 0);
        }

        public void Set(PdfRef reference, object obj) => _objects[reference.Number] = obj;

        /// <summary>The original bytes followed by the update.</summary>
        public byte[] Build()
        {
            var w = new PdfWriter();
            byte[] data = _file.Data;
            w.WriteBytes(data);
            if (data.Length > 0 && data[data.Length - 1] != '\n' && data[data.Length - 1] != '\r') w.Write("\n");
            var offsets = new SortedDictionary<int, long>();
            foreach (var kv in _objects)
            {
                offsets[kv.Key] = w.Position;
                int generation = _file.GenerationOf(kv.Key);
                w.Write(kv.Key + " " + generation + " obj\n");
                w.WriteObject(_file.Crypt == null ? kv.Value : _file.Crypt.Apply(kv.Value, new PdfRef(kv.Key, generation), true, true));
                w.Write("\nendobj\n");
            }

            var trailer = new PdfDict();
            foreach (string key in new[] { "Root", "Info", "ID", "Encrypt" })
                trailer[key] = _file.Trailer[key];
            trailer["Prev"] = new PdfNumber(_file.StartXref);
            long xrefAt = w.Position;
            if (_file.UsesXrefStream)
            {
                int xrefNumber = _next++;
                offsets[xrefNumber] = xrefAt;
                var index = new List<object>();
                var rows = new MemoryStream();
                foreach (var run in Runs(offsets))
                {
                    index.Add(new PdfNumber(run.Key));
                    index.Add(new PdfNumber(run.Value.Count));
                    for (int i = 0; i < run.Value.Count; i++)
                    {
                        int gen = _file.GenerationOf(run.Key + i);
                        rows.WriteByte(1);
                        for (int s = 24; s >= 0; s -= 8) rows.WriteByte((byte)(run.Value[i] >> s));
                        rows.WriteByte((byte)(gen >> 8)); rows.WriteByte((byte)gen);
                    }
                }
                trailer["Type"] = new PdfName("XRef");
                trailer["Size"] = new PdfNumber(_next);
                trailer["Index"] = index;
                trailer["W"] = new List<object> { new PdfNumber(1), new PdfNumber(4), new PdfNumber(2) };
                w.Write(xrefNumber + " 0 obj\n");
                w.WriteObject(new PdfStream(trailer, rows.ToArray()));
                w.Write("\nendobj\n");
            }
            else
            {
                w.Write("xref\n");
                foreach (var run in Runs(offsets))
                {
                    w.Write(run.Key + " " + run.Value.Count + "\n");
                    for (int i = 0; i < run.Value.Count; i++)
                        w.Write(run.Value[i].ToString("D10") + " " + _file.GenerationOf(run.Key + i).ToString("D5") + " n\r\n");
                }
                trailer["Size"] = new PdfNumber(_next);
                w.Write("trailer\n");
                w.WriteObject(trailer);
                w.Write("\n");
            }
            w.Write("startxref\n" + xrefAt + "\n%%EOF\n");
            return w.ToArray();
        }

        private static IEnumerable<KeyValuePair<int, List<long>>> Runs(SortedDictionary<int, long> offsets)
        {
            int start = -1, prev = -2;
            var list = new List<long>();
            foreach (var kv in offsets)
            {
                if (kv.Key != prev + 1 && list.Count > 0)
                {
                    yield return new KeyValuePair<int, List<long>>(start, list);
                    list = new List<long>();
                }
                if (list.Count == 0) start = kv.Key;
                list.Add(kv.Value);
                prev = kv.Key;
            }
            if (list.Count > 0) yield return new KeyValuePair<int, List<long>>(start, list);
        }
    }
}
