// Stand-in for pdftron PDFNet's SDF layer (not served): the low-level object model (SDFDoc, Obj,
// DictIterator) and the password security handlers, handed on to PDFsharp's PdfItem/PdfDictionary
// objects and its standard security handler.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using pdftron.Common;
using pdftron.Filters;
using pdftron.PDF;

namespace pdftron.SDF
{
    /// <summary>The object-level view of a <see cref="PDFDoc"/>; both share one PDFsharp document.</summary>
    public class SDFDoc : IDisposable
    {
        [Flags]
        public enum SaveOptions
        {
            e_incremental = 0x01,
            e_remove_unused = 0x02,
            e_hex_strings = 0x04,
            e_omit_xref = 0x08,
            e_linearized = 0x10,
            e_compatibility = 0x20
        }

        internal readonly PDFDoc Owner;

        internal SDFDoc(PDFDoc owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The trailer as a dictionary holding /Root and /Info (PDFsharp rebuilds the real trailer
        /// when it saves).
        /// </summary>
        public Obj GetTrailer()
        {
            return Owner.GetTrailer();
        }

        public Obj CreateIndirectStream(byte[] data)
        {
            return Owner.CreateIndirectStream(data);
        }

        public Obj CreateIndirectDict()
        {
            return Owner.CreateIndirectDict();
        }

        public bool IsEncrypted()
        {
            return Owner.IsEncrypted();
        }

        /// <summary>The file header of the document's PDF version, e.g. "%PDF-1.7".</summary>
        public string GetHeader()
        {
            int version = Owner.NeedDoc().Version;
            return "%PDF-" + (version / 10) + "." + (version % 10);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One PDF object (dictionary, stream, array, name, string, number, ...). Keys are given
    /// without the leading slash, as in the PDF file's names.
    /// </summary>
    public class Obj : IDisposable
    {
        internal readonly PdfItem Item;
        internal readonly PDFDoc Doc;

        internal Obj(PdfItem item, PDFDoc doc)
        {
            Item = item;
            Doc = doc;
        }

        internal static Obj Wrap(PdfItem item, PDFDoc doc)
        {
            return item == null ? null : new Obj(item, doc);
        }

        internal static string Key(string key)
        {
            if (key == null)
                throw new PDFNetException("A dictionary key is null");
            return key.StartsWith("/", StringComparison.Ordinal) ? key : "/" + key;
        }

        /// <summary>The object itself, an indirect reference followed.</summary>
        internal PdfItem Resolved
        {
            get { return Item is PdfReference r ? r.Value : Item; }
        }

        internal PdfDictionary Dict
        {
            get { return Resolved as PdfDictionary; }
        }

        private PdfDictionary NeedDict()
        {
            PdfDictionary dict = Dict;
            if (dict == null)
                throw new PDFNetException("The object is not a dictionary");
            return dict;
        }

        public bool IsDict() { return Resolved is PdfDictionary; }
        public bool IsStream() { return Dict?.Stream != null; }
        public bool IsArray() { return Resolved is PdfArray; }
        public bool IsName() { return Resolved is PdfName; }
        public bool IsString() { return Resolved is PdfString; }
        public bool IsBool() { return Resolved is PdfBoolean; }
        public bool IsNumber() { return Resolved is PdfInteger || Resolved is PdfReal || Resolved is PdfLongInteger; }
        public bool IsNull() { return Resolved == null || Resolved is PdfNull; }
        public bool IsIndirect() { return Item is PdfReference || (Item is PdfObject o && o.Reference != null); }

        public int GetObjNum()
        {
            if (Item is PdfReference r)
                return r.ObjectNumber;
            if (Item is PdfObject o && o.Reference != null)
                return o.Reference.ObjectNumber;
            return 0;
        }

        public string GetName()
        {
            if (Resolved is PdfName n)
                return n.Value.TrimStart('/');
            throw new PDFNetException("The object is not a name");
        }

        /// <summary>A string or name as text (PDFDocEncoding or UTF-16 decoded by PDFsharp).</summary>
        public string GetAsPDFText()
        {
            switch (Resolved)
            {
                case PdfString s: return s.Value;
                case PdfName n: return n.Value.TrimStart('/');
                case null: return string.Empty;
                default: return Resolved.ToString();
            }
        }

        public double GetNumber()
        {
            switch (Resolved)
            {
                case PdfInteger i: return i.Value;
                case PdfLongInteger l: return l.Value;
                case PdfReal r: return r.Value;
                default: throw new PDFNetException("The object is not a number");
            }
        }

        public bool GetBool()
        {
            if (Resolved is PdfBoolean b)
                return b.Value;
            throw new PDFNetException("The object is not a boolean");
        }

        /// <summary>Entries of a dictionary or elements of an array.</summary>
        public int Size()
        {
            if (Resolved is PdfArray a)
                return a.Elements.Count;
            if (Resolved is PdfDictionary d)
                return d.Elements.Count;
            return 0;
        }

        public Obj GetAt(int index)
        {
            if (Resolved is PdfArray a && index >= 0 && index < a.Elements.Count)
                return Wrap(a.Elements[index], Doc);
            throw new PDFNetException("Array index out of range");
        }

        public DictIterator GetDictIterator()
        {
            return new DictIterator(NeedDict(), Doc, null);
        }

        /// <summary>An iterator on the entry with this key; HasNext() is false when there is none.</summary>
        public DictIterator Find(string key)
        {
            return new DictIterator(NeedDict(), Doc, Key(key));
        }

        public DictIterator Get(string key)
        {
            return Find(key);
        }

        public Obj FindObj(string key)
        {
            PdfDictionary dict = Dict;
            if (dict == null)
                return null;
            return dict.Elements.TryGetValue(Key(key), out PdfItem value) ? Wrap(value, Doc) : null;
        }

        private Obj PutItem(string key, PdfItem value)
        {
            NeedDict().Elements[Key(key)] = value;
            Doc?.MarkModified();
            return Wrap(value, Doc);
        }

        public Obj PutName(string key, string name)
        {
            return PutItem(key, new PdfName(Key(name)));
        }

        public Obj PutString(string key, string value)
        {
            return PutItem(key, new PdfString(value ?? string.Empty));
        }

        public Obj PutText(string key, string value)
        {
            return PutItem(key, new PdfString(value ?? string.Empty, PdfStringEncoding.Unicode));
        }

        public Obj PutNumber(string key, double value)
        {
            return PutItem(key, Math.Abs(value - Math.Round(value)) < 1e-9 && Math.Abs(value) < int.MaxValue
                ? new PdfInteger((int)Math.Round(value))
                : new PdfReal(value));
        }

        public Obj PutBool(string key, bool value)
        {
            return PutItem(key, new PdfBoolean(value));
        }

        public Obj PutDict(string key)
        {
            return PutItem(key, new PdfDictionary(Doc?.Doc));
        }

        public Obj PutArray(string key)
        {
            return PutItem(key, new PdfArray(Doc?.Doc));
        }

        /// <summary>An indirect object goes in as a reference to it.</summary>
        public Obj Put(string key, Obj value)
        {
            if (value == null)
                throw new PDFNetException("Put: the value is null");
            PdfItem item = value.Item;
            if (item is PdfObject o && o.Reference != null)
                item = o.Reference;
            PutItem(key, item);
            return value;
        }

        public void Erase(string key)
        {
            if (NeedDict().Elements.Remove(Key(key)))
                Doc?.MarkModified();
        }

        public void Erase(DictIterator pos)
        {
            if (pos != null && pos.HasNext())
                Erase(pos.CurrentKey);
        }

        /// <summary>The stream's data with its filters undone.</summary>
        public Filter GetDecodedStream()
        {
            PdfDictionary dict = NeedDict();
            if (dict.Stream == null)
                throw new PDFNetException("The object is not a stream");
            byte[] data = dict.Stream.UnfilteredValue ?? new byte[0];
            return new Filter(new MemoryStream(data, false));
        }

        public void SetStreamData(byte[] data)
        {
            PdfDictionary dict = NeedDict();
            if (dict.Stream == null)
                dict.CreateStream(data ?? new byte[0]);
            else
            {
                dict.Elements.Remove(PdfDictionary.PdfStream.Keys.Filter);
                dict.Elements.Remove(PdfDictionary.PdfStream.Keys.DecodeParms);
                dict.Stream.Value = data ?? new byte[0];
            }
            Doc?.MarkModified();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Walks a dictionary's entries in the order they stand.</summary>
    public class DictIterator : IDisposable
    {
        private readonly PdfDictionary mDict;
        private readonly PDFDoc mDoc;
        private readonly List<string> mKeys;
        private int mIndex;

        internal DictIterator(PdfDictionary dict, PDFDoc doc, string onlyKey)
        {
            mDict = dict;
            mDoc = doc;
            if (onlyKey == null)
                mKeys = new List<string>(dict.Elements.Keys);
            else
                mKeys = dict.Elements.ContainsKey(onlyKey) ? new List<string> { onlyKey } : new List<string>();
        }

        internal string CurrentKey
        {
            get { return mKeys[mIndex]; }
        }

        public bool HasNext()
        {
            return mIndex < mKeys.Count;
        }

        public void Next()
        {
            if (mIndex < mKeys.Count)
                mIndex++;
        }

        public Obj Key()
        {
            return HasNext() ? new Obj(new PdfName(CurrentKey), mDoc) : null;
        }

        public Obj Value()
        {
            if (!HasNext())
                return null;
            return mDict.Elements.TryGetValue(CurrentKey, out PdfItem value) ? Obj.Wrap(value, mDoc) : null;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The security of a document: its permission bits (/P) and whether the owner password
    /// opened it.
    /// </summary>
    public class SecurityHandler : IDisposable
    {
        public enum Permission
        {
            e_owner = 1,
            e_doc_open = 2,
            e_doc_modify = 3,
            e_print = 4,
            e_print_high = 5,
            e_extract_content = 6,
            e_mod_annot = 7,
            e_fill_forms = 8,
            e_access_support = 9,
            e_assemble_doc = 10
        }

        /// <summary>The /P bits (PDF 32000-1, table 22): all granted when nothing is set.</summary>
        internal int PermissionBits = -4;
        internal bool IsOwner = true;
        /// <summary>The standard handler's values of the opened file (null for other handlers).</summary>
        internal StdPasswordValues Passwords;

        internal static int Bit(Permission p)
        {
            switch (p)
            {
                case Permission.e_print: return 1 << 2;
                case Permission.e_doc_modify: return 1 << 3;
                case Permission.e_extract_content: return 1 << 4;
                case Permission.e_mod_annot: return 1 << 5;
                case Permission.e_fill_forms: return 1 << 8;
                case Permission.e_access_support: return 1 << 9;
                case Permission.e_assemble_doc: return 1 << 10;
                case Permission.e_print_high: return 1 << 11;
                default: return 0;
            }
        }

        /// <summary>
        /// The encryption algorithm of the opened file: 1 RC4 40-bit, 2 RC4 128-bit, 3 RC4 in crypt
        /// filters, 4 AES-128, 5 AES-256; 0 when not known.
        /// </summary>
        public virtual int GetEncryptionAlgorithmID()
        {
            return Passwords?.AlgorithmID ?? 0;
        }

        /// <summary>The owner has every permission; a user has those the /P bits grant.</summary>
        public bool GetPermission(Permission p)
        {
            if (p == Permission.e_owner)
                return IsOwner;
            if (IsOwner || p == Permission.e_doc_open)
                return true;
            return (PermissionBits & Bit(p)) != 0;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The standard password handler set on a document before saving it: passwords, permissions
    /// and algorithm are applied to PDFsharp's security settings when the document is saved.
    /// </summary>
    public class StdSecurityHandler : SecurityHandler
    {
        public enum AlgorithmType
        {
            e_RC4_40 = 1,
            e_RC4_128 = 2,
            e_AES = 3,
            e_AES_256 = 4
        }

        internal readonly AlgorithmType Algorithm;
        internal string UserPassword = string.Empty;
        internal string OwnerPassword = string.Empty;

        public StdSecurityHandler(AlgorithmType algorithm)
        {
            Algorithm = algorithm;
        }

        /// <summary>The algorithm this handler encrypts with, numbered as for an opened file.</summary>
        public override int GetEncryptionAlgorithmID()
        {
            switch (Algorithm)
            {
                case AlgorithmType.e_RC4_40: return 1;
                case AlgorithmType.e_RC4_128: return 2;
                case AlgorithmType.e_AES: return 4;
                default: return 5;
            }
        }

        public void ChangeUserPassword(string password)
        {
            UserPassword = password ?? string.Empty;
        }

        public void ChangeMasterPassword(string password)
        {
            OwnerPassword = password ?? string.Empty;
        }

        public void SetPermission(Permission p, bool value)
        {
            int bit = Bit(p);
            if (value)
                PermissionBits |= bit;
            else
                PermissionBits &= ~bit;
        }

        /// <summary>Writes this handler's settings into the document that is about to be saved.</summary>
        internal void ApplyTo(PdfDocument doc)
        {
            var settings = doc.SecuritySettings;
            settings.UserPassword = UserPassword;
            // PDFsharp needs an owner password to encrypt; without one the user password serves.
            settings.OwnerPassword = string.IsNullOrEmpty(OwnerPassword) ? UserPassword : OwnerPassword;
            settings.PermitPrint = GetBit(Permission.e_print);
            settings.PermitFullQualityPrint = GetBit(Permission.e_print_high) || GetBit(Permission.e_print);
            settings.PermitModifyDocument = GetBit(Permission.e_doc_modify);
            settings.PermitExtractContent = GetBit(Permission.e_extract_content);
            settings.PermitAnnotations = GetBit(Permission.e_mod_annot);
            settings.PermitFormsFill = GetBit(Permission.e_fill_forms);
            settings.PermitAssembleDocument = GetBit(Permission.e_assemble_doc);
            switch (Algorithm)
            {
                case AlgorithmType.e_RC4_40: doc.SecurityHandler.SetEncryptionToV1(); break;
                case AlgorithmType.e_RC4_128: doc.SecurityHandler.SetEncryptionToV2With128Bits(); break;
                case AlgorithmType.e_AES: doc.SecurityHandler.SetEncryptionToV4UsingAES(true); break;
                default: doc.SecurityHandler.SetEncryptionToV5(true); break;
            }
        }

        private bool GetBit(Permission p)
        {
            return (PermissionBits & Bit(p)) != 0;
        }
    }
}
