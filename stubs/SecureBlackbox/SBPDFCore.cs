// Stand-in for SecureBlackbox unit SBPDFCore (not served): the low-level PDF file - its objects,
// cross-reference sections and incremental updates. Reading and writing of the raw object syntax is
// done here so that a signature can be appended to the original bytes; document-level work (passwords,
// decryption, pages, fields) is handed on to PDFsharp in SBPDF.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SBPDFCore
{
    public enum TPDFStringEncoding { seLiteral, seHex }

    /// <summary>Base of the PDF objects a caller can put into a dictionary.</summary>
    public abstract class TElPDFObject
    {
        internal abstract void WriteTo(PdfRawWriter writer);
    }

    /// <summary>
    /// The PDF file under a document. PromptReassemble allows the file to be rewritten as a whole
    /// (by PDFsharp) when its own structure cannot take an incremental update.
    /// </summary>
    public class TElPDFFile
    {
        public bool PromptReassemble { get; set; }

        internal PdfRawFile Raw { get; set; }
    }

    /// <summary>A PDF dictionary; keys are names without the leading slash.</summary>
    public class TElPDFDictionary : TElPDFObject
    {
        internal readonly List<KeyValuePair<string, TElPDFObject>> Entries = new List<KeyValuePair<string, TElPDFObject>>();

        public TElPDFDictionary(TElPDFFile file)
        {
            File = file;
        }

        internal TElPDFDictionary() { }

        internal TElPDFFile File { get; }

        /// <summary>Whether the dictionary is written out; one that is not rendered is dropped from its parent.</summary>
        public bool Render { get; set; } = true;

        public void Add(string name, TElPDFObject value)
        {
            this[name] = value;
        }

        internal TElPDFObject this[string key]
        {
            get
            {
                foreach (var e in Entries)
                    if (e.Key == key) return e.Value;
                return null;
            }
            set
            {
                for (int i = 0; i < Entries.Count; i++)
                {
                    if (Entries[i].Key == key)
                    {
                        if (value == null) Entries.RemoveAt(i);
                        else Entries[i] = new KeyValuePair<string, TElPDFObject>(key, value);
                        return;
                    }
                }
                if (value != null) Entries.Add(new KeyValuePair<string, TElPDFObject>(key, value));
            }
        }

        internal bool ContainsKey(string key) => this[key] != null;

        internal TElPDFDictionary Clone()
        {
            var copy = new TElPDFDictionary(File) { Render = Render };
            copy.Entries.AddRange(Entries);
            return copy;
        }

        internal override void WriteTo(PdfRawWriter writer)
        {
            writer.Write("<<");
            foreach (var e in Entries)
            {
                if (e.Value is TElPDFDictionary d && !d.Render) continue;
                writer.Write("/" + PdfRawName.Escape(e.Key) + " ");
                e.Value.WriteTo(writer);
                writer.Write(" ");
            }
            writer.Write(">>");
        }
    }

    internal sealed class PdfRawName : TElPDFObject
    {
        public PdfRawName(string value) { Value = value; }
        public string Value { get; }

        internal static string Escape(string name)
        {
            var sb = new StringBuilder();
            foreach (char c in name)
            {
                if (c < 0x21 || c > 0x7e || "#()<>[]{}/%".IndexOf(c) >= 0)
                    sb.Append('#').Append((c & 0xff).ToString("X2"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        internal override void WriteTo(PdfRawWriter writer) => writer.Write("/" + Escape(Value));
    }

    internal sealed class PdfRawString : TElPDFObject
    {
        public PdfRawString(byte[] value, bool hex = false) { Value = value; Hex = hex; }
        public byte[] Value { get; }
        public bool Hex { get; }

        /// <summary>A text string: PDFDocEncoding when it fits Latin-1, otherwise UTF-16BE with a byte order mark.</summary>
        internal static PdfRawString FromText(string text)
        {
            text = text ?? "";
            bool latin = true;
            foreach (char c in text) if (c > 0xff) { latin = false; break; }
            if (latin)
                return new PdfRawString(Encoding.GetEncoding(28591).GetBytes(text));
            var bytes = new List<byte> { 0xfe, 0xff };
            bytes.AddRange(Encoding.BigEndianUnicode.GetBytes(text));
            return new PdfRawString(bytes.ToArray(), true);
        }

        internal string ToText()
        {
            if (Value.Length >= 2 && Value[0] == 0xfe && Value[1] == 0xff)
                return Encoding.BigEndianUnicode.GetString(Value, 2, Value.Length - 2);
            return Encoding.GetEncoding(28591).GetString(Value);
        }

        internal override void WriteTo(PdfRawWriter writer)
        {
            if (Hex)
            {
                var sb = new StringBuilder("<");
                foreach (byte b in Value) sb.Append(b.ToString("X2"));
                writer.Write(sb.Append('>').ToString());
                return;
            }
            writer.WriteByte((byte)'(');
            foreach (byte b in Value)
            {
                if (b == '(' || b == ')' || b == '\\') { writer.WriteByte((byte)'\\'); writer.WriteByte(b); }
                else if (b == '\r') writer.Write("\\r");
                else if (b == '\n') writer.Write("\\n");
                else writer.WriteByte(b);
            }
            writer.WriteByte((byte)')');
        }
    }

    internal sealed class PdfRawNumber : TElPDFObject
    {
        public PdfRawNumber(string text) { Text = text; }
        public PdfRawNumber(long value) { Text = value.ToString(CultureInfo.InvariantCulture); }
        public PdfRawNumber(double value) { Text = Format(value); }
        public string Text { get; }

        public double Value => double.Parse(Text.StartsWith(".") || Text.StartsWith("-.") ? Text.Replace(".", "0.") : Text, NumberStyles.Float, CultureInfo.InvariantCulture);
        public long IntValue => (long)Math.Round(Value);

        internal static string Format(double value)
        {
            string s = Math.Round(value, 4).ToString("0.####", CultureInfo.InvariantCulture);
            return s == "-0" ? "0" : s;
        }

        internal override void WriteTo(PdfRawWriter writer) => writer.Write(Text);
    }

    internal sealed class PdfRawBool : TElPDFObject
    {
        public PdfRawBool(bool value) { Value = value; }
        public bool Value { get; }
        internal override void WriteTo(PdfRawWriter writer) => writer.Write(Value ? "true" : "false");
    }

    internal sealed class PdfRawNull : TElPDFObject
    {
        public static readonly PdfRawNull Instance = new PdfRawNull();
        internal override void WriteTo(PdfRawWriter writer) => writer.Write("null");
    }

    internal sealed class PdfRawArray : TElPDFObject
    {
        public readonly List<TElPDFObject> Items = new List<TElPDFObject>();

        public PdfRawArray() { }
        public PdfRawArray(IEnumerable<TElPDFObject> items) { Items.AddRange(items); }

        internal static PdfRawArray OfNumbers(params double[] values)
        {
            var a = new PdfRawArray();
            foreach (double v in values) a.Items.Add(new PdfRawNumber(v));
            return a;
        }

        internal override void WriteTo(PdfRawWriter writer)
        {
            writer.Write("[");
            for (int i = 0; i < Items.Count; i++)
            {
                if (i > 0) writer.Write(" ");
                Items[i].WriteTo(writer);
            }
            writer.Write("]");
        }
    }

    internal sealed class PdfRawRef : TElPDFObject
    {
        public PdfRawRef(int number, int generation) { Number = number; Generation = generation; }
        public int Number { get; }
        public int Generation { get; }
        internal override void WriteTo(PdfRawWriter writer) => writer.Write(Number + " " + Generation + " R");
    }

    /// <summary>A stream object: its dictionary and its (still encoded) data.</summary>
    internal sealed class PdfRawStream : TElPDFObject
    {
        public PdfRawStream(TElPDFDictionary dict, byte[] data) { Dict = dict; Data = data; }
        public TElPDFDictionary Dict { get; }
        public byte[] Data { get; set; }

        internal override void WriteTo(PdfRawWriter writer)
        {
            Dict["Length"] = new PdfRawNumber(Data.Length);
            Dict.WriteTo(writer);
            writer.Write("\nstream\n");
            writer.WriteBytes(Data);
            writer.Write("\nendstream");
        }
    }

    /// <summary>Text written as is (placeholders of a signature dictionary).</summary>
    internal sealed class PdfRawLiteral : TElPDFObject
    {
        public PdfRawLiteral(string text) { Text = text; }
        public string Text { get; }
        internal override void WriteTo(PdfRawWriter writer) => writer.Write(Text);
    }

    /// <summary>A keyword met while parsing (obj, endobj, R, stream ...); never written.</summary>
    internal sealed class PdfRawKeyword : TElPDFObject
    {
        public PdfRawKeyword(string value) { Value = value; }
        public string Value { get; }
        internal override void WriteTo(PdfRawWriter writer) => writer.Write(Value);
    }

    /// <summary>Serialises objects as PDF syntax into a byte buffer.</summary>
    internal sealed class PdfRawWriter
    {
        private readonly MemoryStream _buffer = new MemoryStream();

        public long Position => _buffer.Length;

        public void Write(string text)
        {
            foreach (char c in text) _buffer.WriteByte((byte)c);
        }

        public void WriteByte(byte b) => _buffer.WriteByte(b);
        public void WriteBytes(byte[] data) => _buffer.Write(data, 0, data.Length);
        public byte[] ToArray() => _buffer.ToArray();

        internal static byte[] Serialize(TElPDFObject obj)
        {
            var w = new PdfRawWriter();
            obj.WriteTo(w);
            return w.ToArray();
        }
    }

    /// <summary>Reads PDF objects from bytes.</summary>
    internal sealed class PdfRawParser
    {
        private readonly byte[] _data;
        private readonly PdfRawFile _file;

        public PdfRawParser(byte[] data, int position, PdfRawFile file)
        {
            _data = data;
            Position = position;
            _file = file;
        }

        public int Position { get; set; }

        internal static bool IsWhite(byte b) => b == 0 || b == 9 || b == 10 || b == 12 || b == 13 || b == 32;
        internal static bool IsDelimiter(byte b) => b == '(' || b == ')' || b == '<' || b == '>' || b == '[' || b == ']' || b == '{' || b == '}' || b == '/' || b == '%';

        public void SkipWhite()
        {
            while (Position < _data.Length)
            {
                byte b = _data[Position];
                if (IsWhite(b)) Position++;
                else if (b == '%')
                {
                    while (Position < _data.Length && _data[Position] != '\r' && _data[Position] != '\n') Position++;
                }
                else break;
            }
        }

        /// <summary>Reads one object; "n g R" becomes a reference.</summary>
        public TElPDFObject ReadObject()
        {
            TElPDFObject obj = ReadToken();
            if (obj is PdfRawNumber n1 && n1.Text.IndexOf('.') < 0 && !n1.Text.StartsWith("-"))
            {
                int save = Position;
                TElPDFObject second = TryReadToken();
                if (second is PdfRawNumber n2 && n2.Text.IndexOf('.') < 0)
                {
                    TElPDFObject third = TryReadToken();
                    if (third is PdfRawKeyword k && k.Value == "R")
                        return new PdfRawRef((int)n1.IntValue, (int)n2.IntValue);
                }
                Position = save;
            }
            return obj;
        }

        private TElPDFObject TryReadToken()
        {
            try { return ReadToken(); }
            catch (SBPDF.EElPDFError) { return null; }
        }

        private TElPDFObject ReadToken()
        {
            SkipWhite();
            if (Position >= _data.Length) throw new SBPDF.EElPDFDocumentError("Unexpected end of PDF data");
            byte b = _data[Position];
            switch (b)
            {
                case (byte)'/': return ReadName();
                case (byte)'(': return ReadLiteralString();
                case (byte)'[':
                    {
                        Position++;
                        var array = new PdfRawArray();
                        while (true)
                        {
                            SkipWhite();
                            if (Position >= _data.Length) throw new SBPDF.EElPDFDocumentError("Unterminated array");
                            if (_data[Position] == ']') { Position++; break; }
                            array.Items.Add(ReadObject());
                        }
                        return array;
                    }
                case (byte)'<':
                    if (Position + 1 < _data.Length && _data[Position + 1] == '<') return ReadDictionaryOrStream();
                    return ReadHexString();
                default:
                    if (b == '+' || b == '-' || b == '.' || (b >= '0' && b <= '9'))
                    {
                        int start = Position++;
                        while (Position < _data.Length && (_data[Position] == '.' || (_data[Position] >= '0' && _data[Position] <= '9'))) Position++;
                        string text = Encoding.ASCII.GetString(_data, start, Position - start);
                        if (text.StartsWith("+")) text = text.Substring(1);
                        return new PdfRawNumber(text);
                    }
                    {
                        int start = Position;
                        while (Position < _data.Length && !IsWhite(_data[Position]) && !IsDelimiter(_data[Position])) Position++;
                        if (Position == start) throw new SBPDF.EElPDFDocumentError("Unexpected character in PDF data at " + start);
                        string word = Encoding.ASCII.GetString(_data, start, Position - start);
                        switch (word)
                        {
                            case "true": return new PdfRawBool(true);
                            case "false": return new PdfRawBool(false);
                            case "null": return PdfRawNull.Instance;
                            default: return new PdfRawKeyword(word);
                        }
                    }
            }
        }

        private PdfRawName ReadName()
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
            return new PdfRawName(sb.ToString());
        }

        private PdfRawString ReadLiteralString()
        {
            Position++;
            var bytes = new List<byte>();
            int depth = 1;
            while (Position < _data.Length)
            {
                byte c = _data[Position++];
                if (c == '\\')
                {
                    byte e = _data[Position++];
                    switch (e)
                    {
                        case (byte)'n': bytes.Add(10); break;
                        case (byte)'r': bytes.Add(13); break;
                        case (byte)'t': bytes.Add(9); break;
                        case (byte)'b': bytes.Add(8); break;
                        case (byte)'f': bytes.Add(12); break;
                        case (byte)'\r':
                            if (Position < _data.Length && _data[Position] == '\n') Position++;
                            break;
                        case (byte)'\n': break;
                        default:
                            if (e >= '0' && e <= '7')
                            {
                                int v = e - '0';
                                for (int i = 0; i < 2 && Position < _data.Length && _data[Position] >= '0' && _data[Position] <= '7'; i++)
                                    v = v * 8 + (_data[Position++] - '0');
                                bytes.Add((byte)v);
                            }
                            else bytes.Add(e);
                            break;
                    }
                }
                else if (c == '(') { depth++; bytes.Add(c); }
                else if (c == ')')
                {
                    if (--depth == 0) break;
                    bytes.Add(c);
                }
                else bytes.Add(c);
            }
            return new PdfRawString(bytes.ToArray());
        }

        private PdfRawString ReadHexString()
        {
            Position++;
            var sb = new StringBuilder();
            while (Position < _data.Length && _data[Position] != '>')
            {
                byte c = _data[Position++];
                if (!IsWhite(c)) sb.Append((char)c);
            }
            Position++;
            if (sb.Length % 2 == 1) sb.Append('0');
            var bytes = new byte[sb.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = Convert.ToByte(sb.ToString(i * 2, 2), 16);
            return new PdfRawString(bytes, true);
        }

        private TElPDFObject ReadDictionaryOrStream()
        {
            Position += 2;
            var dict = new TElPDFDictionary(_file?.Owner);
            while (true)
            {
                SkipWhite();
                if (Position >= _data.Length) throw new SBPDF.EElPDFDocumentError("Unterminated dictionary");
                if (_data[Position] == '>' && Position + 1 < _data.Length && _data[Position + 1] == '>') { Position += 2; break; }
                var key = ReadToken() as PdfRawName;
                if (key == null) throw new SBPDF.EElPDFDocumentError("Dictionary key expected at " + Position);
                dict[key.Value] = ReadObject();
            }
            // A stream follows its dictionary.
            int save = Position;
            SkipWhite();
            if (Position + 6 <= _data.Length && Encoding.ASCII.GetString(_data, Position, 6) == "stream")
            {
                Position += 6;
                if (Position < _data.Length && _data[Position] == '\r') Position++;
                if (Position < _data.Length && _data[Position] == '\n') Position++;
                int length = -1;
                TElPDFObject lenObj = dict["Length"];
                if (lenObj is PdfRawRef && _file != null) lenObj = _file.Resolve(lenObj);
                if (lenObj is PdfRawNumber ln) length = (int)ln.IntValue;
                int start = Position;
                if (length < 0 || start + length > _data.Length || !FollowedByEndStream(start + length))
                {
                    length = IndexOf(_data, "endstream", start) - start;
                    if (length < 0) throw new SBPDF.EElPDFDocumentError("Unterminated stream");
                    while (length > 0 && (_data[start + length - 1] == '\n' || _data[start + length - 1] == '\r')) length--;
                }
                var data = new byte[length];
                Buffer.BlockCopy(_data, start, data, 0, length);
                Position = start + length;
                SkipWhite();
                if (Position + 9 <= _data.Length && Encoding.ASCII.GetString(_data, Position, 9) == "endstream") Position += 9;
                return new PdfRawStream(dict, data);
            }
            Position = save;
            return dict;
        }

        private bool FollowedByEndStream(int pos)
        {
            while (pos < _data.Length && IsWhite(_data[pos])) pos++;
            return pos + 9 <= _data.Length && Encoding.ASCII.GetString(_data, pos, 9) == "endstream";
        }

        internal static int IndexOf(byte[] data, string text, int start)
        {
            byte[] pattern = Encoding.ASCII.GetBytes(text);
            for (int i = Math.Max(0, start); i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        internal static int LastIndexOf(byte[] data, string text)
        {
            byte[] pattern = Encoding.ASCII.GetBytes(text);
            for (int i = data.Length - pattern.Length; i >= 0; i--)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }

    /// <summary>
    /// The objects of an (unencrypted) PDF file, reached through its cross-reference sections (tables
    /// or streams, following /Prev), including objects stored in object streams.
    /// </summary>
    internal sealed class PdfRawFile
    {
        private struct XrefEntry
        {
            public int Type;        // 1 = at offset, 2 = in object stream
            public long Offset;     // offset, or object stream number
            public int Generation;  // generation, or index in the object stream
        }

        private readonly Dictionary<int, XrefEntry> _xref = new Dictionary<int, XrefEntry>();
        private readonly Dictionary<int, TElPDFObject> _cache = new Dictionary<int, TElPDFObject>();
        private readonly Dictionary<int, Dictionary<int, int>> _objStmOffsets = new Dictionary<int, Dictionary<int, int>>();
        private readonly Dictionary<int, byte[]> _objStmData = new Dictionary<int, byte[]>();

        public PdfRawFile(byte[] data, TElPDFFile owner)
        {
            Data = data;
            Owner = owner;
            Load();
        }

        public byte[] Data { get; }
        public TElPDFFile Owner { get; }
        public TElPDFDictionary Trailer { get; private set; }
        public long StartXref { get; private set; }
        public bool UsesXrefStream { get; private set; }
        public int Size { get; private set; }

        private void Load()
        {
            int sx = PdfRawParser.LastIndexOf(Data, "startxref");
            if (sx < 0) throw new SBPDF.EElPDFDocumentError("startxref not found");
            var p = new PdfRawParser(Data, sx + 9, this);
            var off = p.ReadObject() as PdfRawNumber;
            if (off == null) throw new SBPDF.EElPDFDocumentError("Invalid startxref");
            StartXref = off.IntValue;

            var visited = new HashSet<long>();
            long next = StartXref;
            bool first = true;
            while (next >= 0 && next < Data.Length && visited.Add(next))
            {
                TElPDFDictionary trailer = ReadXrefSection(next, out bool isStream);
                if (first)
                {
                    Trailer = trailer;
                    UsesXrefStream = isStream;
                    first = false;
                }
                if (!isStream && trailer["XRefStm"] is PdfRawNumber hybrid && visited.Add(hybrid.IntValue))
                    ReadXrefSection(hybrid.IntValue, out _);
                next = trailer["Prev"] is PdfRawNumber prev ? prev.IntValue : -1;
            }
            if (Trailer == null || !(Trailer["Root"] is PdfRawRef))
                throw new SBPDF.EElPDFDocumentError("PDF trailer has no document catalog");
            int maxNum = 0;
            foreach (int n in _xref.Keys) maxNum = Math.Max(maxNum, n);
            Size = Math.Max(maxNum + 1, Trailer["Size"] is PdfRawNumber s ? (int)s.IntValue : 0);
        }

        private TElPDFDictionary ReadXrefSection(long offset, out bool isStream)
        {
            var p = new PdfRawParser(Data, (int)offset, this);
            p.SkipWhite();
            if (p.Position + 4 <= Data.Length && Encoding.ASCII.GetString(Data, p.Position, 4) == "xref")
            {
                isStream = false;
                p.Position += 4;
                while (true)
                {
                    TElPDFObject t = p.ReadObject();
                    if (t is PdfRawKeyword kw && kw.Value == "trailer")
                        return (TElPDFDictionary)p.ReadObject();
                    int startNum = (int)((PdfRawNumber)t).IntValue;
                    int count = (int)((PdfRawNumber)p.ReadObject()).IntValue;
                    for (int i = 0; i < count; i++)
                    {
                        long entryOffset = ((PdfRawNumber)p.ReadObject()).IntValue;
                        int gen = (int)((PdfRawNumber)p.ReadObject()).IntValue;
                        string kind = ((PdfRawKeyword)p.ReadObject()).Value;
                        int num = startNum + i;
                        if (!_xref.ContainsKey(num))
                            _xref[num] = new XrefEntry { Type = kind == "n" ? 1 : 0, Offset = entryOffset, Generation = gen };
                    }
                }
            }
            isStream = true;
            p.ReadObject(); p.ReadObject();
            var kwObj = p.ReadObject() as PdfRawKeyword;
            if (kwObj == null || kwObj.Value != "obj") throw new SBPDF.EElPDFDocumentError("Cross-reference section not found at " + offset);
            var stream = p.ReadObject() as PdfRawStream;
            if (stream == null) throw new SBPDF.EElPDFDocumentError("Cross-reference stream expected at " + offset);
            byte[] data = Decode(stream);
            var w = (PdfRawArray)stream.Dict["W"];
            int w0 = (int)((PdfRawNumber)w.Items[0]).IntValue, w1 = (int)((PdfRawNumber)w.Items[1]).IntValue, w2 = (int)((PdfRawNumber)w.Items[2]).IntValue;
            var index = stream.Dict["Index"] as PdfRawArray;
            var ranges = new List<int>();
            if (index != null) foreach (var item in index.Items) ranges.Add((int)((PdfRawNumber)item).IntValue);
            else { ranges.Add(0); ranges.Add((int)((PdfRawNumber)stream.Dict["Size"]).IntValue); }
            int pos = 0;
            for (int r = 0; r + 1 < ranges.Count; r += 2)
            {
                for (int i = 0; i < ranges[r + 1] && pos + w0 + w1 + w2 <= data.Length; i++)
                {
                    long type = w0 == 0 ? 1 : ReadBE(data, pos, w0);
                    long f1 = ReadBE(data, pos + w0, w1);
                    long f2 = ReadBE(data, pos + w0 + w1, w2);
                    pos += w0 + w1 + w2;
                    int num = ranges[r] + i;
                    if (!_xref.ContainsKey(num))
                        _xref[num] = new XrefEntry { Type = (int)type, Offset = f1, Generation = (int)f2 };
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

        public int GenerationOf(int number) => _xref.TryGetValue(number, out var e) && e.Type == 1 ? e.Generation : 0;

        public TElPDFObject Resolve(TElPDFObject obj)
        {
            int guard = 0;
            while (obj is PdfRawRef r && guard++ < 32) obj = GetObject(r.Number);
            return obj;
        }

        public TElPDFObject GetObject(int number)
        {
            if (_cache.TryGetValue(number, out var cached)) return cached;
            if (!_xref.TryGetValue(number, out var entry) || entry.Type == 0) return PdfRawNull.Instance;
            TElPDFObject result;
            if (entry.Type == 1)
            {
                var p = new PdfRawParser(Data, (int)entry.Offset, this);
                p.ReadObject(); p.ReadObject();
                var kw = p.ReadObject() as PdfRawKeyword;
                if (kw == null || kw.Value != "obj") throw new SBPDF.EElPDFDocumentError("Object " + number + " not found at its offset");
                result = p.ReadObject();
            }
            else
            {
                int stmNum = (int)entry.Offset;
                if (!_objStmData.TryGetValue(stmNum, out byte[] stmData))
                {
                    var stm = GetObject(stmNum) as PdfRawStream;
                    if (stm == null) throw new SBPDF.EElPDFDocumentError("Object stream " + stmNum + " not found");
                    stmData = Decode(stm);
                    int n = (int)((PdfRawNumber)stm.Dict["N"]).IntValue;
                    int first = (int)((PdfRawNumber)stm.Dict["First"]).IntValue;
                    var hp = new PdfRawParser(stmData, 0, this);
                    var offsets = new Dictionary<int, int>();
                    for (int i = 0; i < n; i++)
                    {
                        int objNum = (int)((PdfRawNumber)hp.ReadObject()).IntValue;
                        int objOff = (int)((PdfRawNumber)hp.ReadObject()).IntValue;
                        offsets[objNum] = first + objOff;
                    }
                    _objStmData[stmNum] = stmData;
                    _objStmOffsets[stmNum] = offsets;
                }
                if (!_objStmOffsets[stmNum].TryGetValue(number, out int at)) return PdfRawNull.Instance;
                result = new PdfRawParser(stmData, at, this).ReadObject();
            }
            _cache[number] = result;
            return result;
        }

        /// <summary>Decodes a stream's data (FlateDecode with PNG/TIFF predictors; unfiltered data as is).</summary>
        internal byte[] Decode(PdfRawStream stream)
        {
            TElPDFObject filter = Resolve(stream.Dict["Filter"]);
            var filters = new List<string>();
            if (filter is PdfRawName fn) filters.Add(fn.Value);
            else if (filter is PdfRawArray fa) foreach (var f in fa.Items) filters.Add(((PdfRawName)Resolve(f)).Value);
            TElPDFObject parms = Resolve(stream.Dict["DecodeParms"]);
            byte[] data = stream.Data;
            for (int i = 0; i < filters.Count; i++)
            {
                if (filters[i] != "FlateDecode" && filters[i] != "Fl")
                    throw new SBPDF.EElPDFDocumentError("Unsupported stream filter " + filters[i]);
                data = Inflate(data);
                TElPDFDictionary p = parms as TElPDFDictionary ?? ((parms as PdfRawArray)?.Items.Count > i ? Resolve(((PdfRawArray)parms).Items[i]) as TElPDFDictionary : null);
                if (p != null && p["Predictor"] is PdfRawNumber pred && pred.IntValue >= 10)
                {
                    int columns = p["Columns"] is PdfRawNumber c ? (int)c.IntValue : 1;
                    int colors = p["Colors"] is PdfRawNumber cl ? (int)cl.IntValue : 1;
                    int bpc = p["BitsPerComponent"] is PdfRawNumber b ? (int)b.IntValue : 8;
                    data = UndoPngPredictor(data, (columns * colors * bpc + 7) / 8, Math.Max(1, colors * bpc / 8));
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
                int n;
                try
                {
                    while ((n = z.Read(buffer, 0, buffer.Length)) > 0) output.Write(buffer, 0, n);
                }
                catch (InvalidDataException)
                {
                    // A damaged tail (e.g. a missing checksum) still leaves the data read so far usable.
                    if (output.Length == 0) throw;
                }
                return output.ToArray();
            }
        }

        internal static byte[] Deflate(byte[] data)
        {
            using (var output = new MemoryStream())
            {
                output.WriteByte(0x78); output.WriteByte(0x9c);
                using (var z = new DeflateStream(output, CompressionMode.Compress, true))
                    z.Write(data, 0, data.Length);
                uint a = 1, b = 0;
                foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
                uint adler = (b << 16) | a;
                output.WriteByte((byte)(adler >> 24)); output.WriteByte((byte)(adler >> 16));
                output.WriteByte((byte)(adler >> 8)); output.WriteByte((byte)adler);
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
                    int left = i >= bpp ? row[i - bpp] : 0;
                    int up = prev[i];
                    int upLeft = i >= bpp ? prev[i - bpp] : 0;
                    switch (type)
                    {
                        case 1: row[i] = (byte)(row[i] + left); break;
                        case 2: row[i] = (byte)(row[i] + up); break;
                        case 3: row[i] = (byte)(row[i] + (left + up) / 2); break;
                        case 4:
                            {
                                int pa = Math.Abs(up - upLeft), pb = Math.Abs(left - upLeft), pc = Math.Abs(left + up - 2 * upLeft);
                                int pr = pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft;
                                row[i] = (byte)(row[i] + pr);
                                break;
                            }
                    }
                }
                output.Write(row, 0, rowLength);
                prev = row;
            }
            return output.ToArray();
        }

        /// <summary>The page objects in document order, each with its inherited rotation and media box.</summary>
        public List<PdfRawPage> GetPages()
        {
            var pages = new List<PdfRawPage>();
            var catalog = Resolve(Trailer["Root"]) as TElPDFDictionary;
            if (catalog == null) throw new SBPDF.EElPDFDocumentError("Document catalog not found");
            CollectPages(catalog["Pages"] as PdfRawRef, 0, null, pages, new HashSet<int>());
            return pages;
        }

        private void CollectPages(PdfRawRef nodeRef, int rotate, PdfRawArray mediaBox, List<PdfRawPage> pages, HashSet<int> visited)
        {
            if (nodeRef == null || !visited.Add(nodeRef.Number)) return;
            var node = Resolve(nodeRef) as TElPDFDictionary;
            if (node == null) return;
            if (Resolve(node["Rotate"]) is PdfRawNumber r) rotate = (int)r.IntValue;
            if (Resolve(node["MediaBox"]) is PdfRawArray mb) mediaBox = mb;
            if (Resolve(node["Kids"]) is PdfRawArray kids)
            {
                foreach (var kid in kids.Items) CollectPages(kid as PdfRawRef, rotate, mediaBox, pages, visited);
                return;
            }
            pages.Add(new PdfRawPage { Ref = nodeRef, Dict = node, Rotate = ((rotate % 360) + 360) % 360, MediaBox = mediaBox });
        }
    }

    internal sealed class PdfRawPage
    {
        public PdfRawRef Ref;
        public TElPDFDictionary Dict;
        public int Rotate;
        public PdfRawArray MediaBox;

        public double[] Box
        {
            get
            {
                var box = new double[] { 0, 0, 612, 792 };
                if (MediaBox != null && MediaBox.Items.Count == 4)
                    for (int i = 0; i < 4; i++) if (MediaBox.Items[i] is PdfRawNumber n) box[i] = n.Value;
                return box;
            }
        }
    }

    /// <summary>
    /// An incremental update: new and changed objects appended after the original bytes, with their
    /// own cross-reference section pointing back (/Prev) at the previous one.
    /// </summary>
    internal sealed class PdfRawUpdate
    {
        private readonly PdfRawFile _file;
        private readonly SortedDictionary<int, TElPDFObject> _objects = new SortedDictionary<int, TElPDFObject>();
        private int _nextNumber;

        public PdfRawUpdate(PdfRawFile file)
        {
            _file = file;
            _nextNumber = file.Size;
        }

        public PdfRawRef Add(TElPDFObject obj)
        {
            int n = _nextNumber++;
            _objects[n] = obj;
            return new PdfRawRef(n, 0);
        }

        /// <summary>Replaces an existing object in the update.</summary>
        public void Set(PdfRawRef reference, TElPDFObject obj) => _objects[reference.Number] = obj;

        /// <summary>Writes the update; offsets count from the start of the original file.</summary>
        public byte[] Build()
        {
            var w = new PdfRawWriter();
            long baseOffset = _file.Data.Length;
            byte last = _file.Data.Length > 0 ? _file.Data[_file.Data.Length - 1] : (byte)'\n';
            if (last != '\n' && last != '\r') w.Write("\n");
            var offsets = new SortedDictionary<int, long>();
            foreach (var kv in _objects)
            {
                int gen = _file.GenerationOf(kv.Key);
                offsets[kv.Key] = baseOffset + w.Position;
                w.Write(kv.Key + " " + gen + " obj\n");
                kv.Value.WriteTo(w);
                w.Write("\nendobj\n");
            }

            var trailer = new TElPDFDictionary();
            trailer["Root"] = _file.Trailer["Root"];
            if (_file.Trailer["Info"] != null) trailer["Info"] = _file.Trailer["Info"];
            if (_file.Trailer["ID"] != null) trailer["ID"] = _file.Trailer["ID"];
            trailer["Prev"] = new PdfRawNumber(_file.StartXref);

            long xrefOffset = baseOffset + w.Position;
            if (_file.UsesXrefStream)
            {
                int xrefNum = _nextNumber++;
                offsets[xrefNum] = xrefOffset;
                var index = new PdfRawArray();
                var rows = new MemoryStream();
                foreach (var run in Runs(offsets))
                {
                    index.Items.Add(new PdfRawNumber(run.Key));
                    index.Items.Add(new PdfRawNumber(run.Value.Count));
                    for (int i = 0; i < run.Value.Count; i++)
                    {
                        long off = run.Value[i];
                        int gen = _file.GenerationOf(run.Key + i);
                        rows.WriteByte(1);
                        for (int s = 24; s >= 0; s -= 8) rows.WriteByte((byte)(off >> s));
                        rows.WriteByte((byte)(gen >> 8)); rows.WriteByte((byte)gen);
                    }
                }
                trailer["Type"] = new PdfRawName("XRef");
                trailer["Size"] = new PdfRawNumber(_nextNumber);
                trailer["Index"] = index;
                trailer["W"] = PdfRawArray.OfNumbers(1, 4, 2);
                w.Write(xrefNum + " 0 obj\n");
                new PdfRawStream(trailer, rows.ToArray()).WriteTo(w);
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
                trailer["Size"] = new PdfRawNumber(_nextNumber);
                w.Write("trailer\n");
                trailer.WriteTo(w);
                w.Write("\n");
            }
            w.Write("startxref\n" + xrefOffset + "\n%%EOF\n");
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

    public static class __Global
    {
        /// <summary>The dictionary stored under Name in Dict; with Create, an empty one is added when missing.</summary>
        public static TElPDFDictionary GetDictionaryObjectFromDictionary(TElPDFDictionary Dict, string Name, bool Create)
        {
            if (Dict == null) return null;
            TElPDFObject value = Dict[Name];
            if (value is PdfRawRef && Dict.File?.Raw != null) value = Dict.File.Raw.Resolve(value);
            if (value is TElPDFDictionary d) return d;
            if (!Create) return null;
            var created = new TElPDFDictionary(Dict.File);
            Dict[Name] = created;
            return created;
        }

        public static void AddNameObjectToDictionary(TElPDFDictionary Dict, string Name, string Value, bool Overwrite)
        {
            if (Dict == null) throw new ArgumentNullException(nameof(Dict));
            if (!Overwrite && Dict.ContainsKey(Name)) return;
            Dict[Name] = new PdfRawName(Value ?? "");
        }

        public static void AddStringObjectToDictionary(TElPDFDictionary Dict, string Name, byte[] Value, TPDFStringEncoding Encoding, bool Overwrite)
        {
            if (Dict == null) throw new ArgumentNullException(nameof(Dict));
            if (!Overwrite && Dict.ContainsKey(Name)) return;
            Dict[Name] = new PdfRawString(Value ?? new byte[0], Encoding == TPDFStringEncoding.seHex);
        }
    }
}
