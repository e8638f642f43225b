// Stand-in for pdftron PDFNet's PDFDoc (not served): a PDF document opened from a file, bytes or a
// stream, with its pages, security handlers, info and saving, handed on to PDFsharp 6.
// Limits of the hand-on: PDFsharp writes whole files, so an incremental save of a changed document
// is a full save (an unchanged document is written back byte for byte); a document opened with
// the user password only is rebuilt from its imported pages (PDFsharp modifies only documents
// opened with the owner password); a file opened encrypted is saved unencrypted unless a security
// handler is set on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using pdftron.Common;
using pdftron.SDF;

namespace pdftron.PDF
{
    public partial class PDFDoc : IDisposable
    {
        public enum InsertFlag
        {
            e_none = 0,
            e_insert_bookmark = 1
        }

        /// <summary>The open PDFsharp document; null while a password is still needed.</summary>
        internal PdfDocument Doc;

        private byte[] mSource;
        private bool mEncrypted;
        private bool mSecurityRemoved;
        private SecurityHandler mLoadedHandler;
        private StdSecurityHandler mNewHandler;
        private bool mModified;
        private string mPassword;
        private readonly SDFDoc mSdf;
        private readonly List<WeakReference<IRebindable>> mLive = new List<WeakReference<IRebindable>>();
        private readonly object mLock = new object();

        /// <summary>A new, empty document.</summary>
        public PDFDoc()
        {
            mSdf = new SDFDoc(this);
            Doc = new PdfDocument();
        }

        public PDFDoc(string filepath)
        {
            mSdf = new SDFDoc(this);
            byte[] data;
            try
            {
                data = File.ReadAllBytes(filepath);
            }
            catch (Exception ex)
            {
                throw new PDFNetException("Cannot open file: " + filepath, ex);
            }
            Open(data);
        }

        public PDFDoc(byte[] buf, int buf_size)
        {
            mSdf = new SDFDoc(this);
            if (buf == null || buf_size < 0 || buf_size > buf.Length)
                throw new PDFNetException("Invalid document buffer");
            byte[] data = new byte[buf_size];
            Buffer.BlockCopy(buf, 0, data, 0, buf_size);
            Open(data);
        }

        public PDFDoc(Stream stream)
        {
            mSdf = new SDFDoc(this);
            if (stream == null)
                throw new PDFNetException("Invalid document stream");
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                Open(ms.ToArray());
            }
        }

        private void Open(byte[] data)
        {
            if (PdfReader.TestPdfFile(data) == 0)
                throw new PDFNetException("The file is not a PDF document");
            mSource = data;
            TryUnlock(null);
        }

        /// <summary>
        /// Opens the source with a password: with the owner password (or none, if the file is not
        /// encrypted) for modifying; with the user password by importing its pages into a new
        /// document. False when the password opens neither way.
        /// </summary>
        private bool TryUnlock(string password)
        {
            bool asked = false;
            PdfDocument doc = null;
            try
            {
                doc = PdfReader.Open(new MemoryStream(mSource, false), password, PdfDocumentOpenMode.Modify,
                    args => { asked = true; args.Abort = true; });
            }
            catch (PdfReaderException)
            {
                doc = null;
            }
            catch (Exception ex)
            {
                throw new PDFNetException("Cannot read the PDF document: " + ex.Message, ex);
            }

            if (doc != null)
            {
                SecurityHandler loaded = ReadSecurity(doc, true);
                if (Doc == null || loaded != null || !mEncrypted)
                {
                    Doc = doc;
                    mEncrypted = loaded != null;
                    mLoadedHandler = loaded;
                    mPassword = password;
                }
                return true;
            }

            if (!asked)
                return false;

            PdfDocument imported = null;
            try
            {
                imported = PdfReader.Open(new MemoryStream(mSource, false), password, PdfDocumentOpenMode.Import,
                    args => { args.Abort = true; });
            }
            catch (PdfReaderException)
            {
                imported = null;
            }
            if (imported == null)
                return false;

            var rebuilt = new PdfDocument();
            foreach (PdfPage page in imported.Pages)
                rebuilt.AddPage(page);
            CopyInfo(imported, rebuilt);
            Doc = rebuilt;
            mPassword = password;
            mEncrypted = true;
            mLoadedHandler = ReadSecurity(imported, false) ?? new SecurityHandler { IsOwner = false };
            return true;
        }

        /// <summary>The permission bits of an opened, encrypted file; null when it is not encrypted.</summary>
        private static SecurityHandler ReadSecurity(PdfDocument doc, bool owner)
        {
            PdfDictionary encrypt = doc.SecurityHandler;
            if (encrypt == null || !encrypt.Elements.ContainsKey("/Filter"))
                return null;
            var handler = new SecurityHandler { IsOwner = owner };
            if (encrypt.Elements.ContainsKey("/P"))
                handler.PermissionBits = encrypt.Elements.GetInteger("/P");
            handler.Passwords = StdPasswordValues.Read(encrypt, doc.Internals.FirstDocumentID);
            return handler;
        }

        private static void CopyInfo(PdfDocument from, PdfDocument to)
        {
            to.Info.Title = from.Info.Title;
            to.Info.Author = from.Info.Author;
            to.Info.Subject = from.Info.Subject;
            to.Info.Keywords = from.Info.Keywords;
            to.Info.Creator = from.Info.Creator;
        }

        internal PdfDocument NeedDoc()
        {
            if (Doc == null)
                throw new PDFNetException("The document is password protected; initialize its security handler first");
            return Doc;
        }

        internal void MarkModified()
        {
            mModified = true;
            mChangedSinceOpen = true;
        }

        public static implicit operator SDFDoc(PDFDoc doc)
        {
            return doc?.mSdf;
        }

        public SDFDoc GetSDFDoc()
        {
            return mSdf;
        }

        // ---- security ----

        /// <summary>True when the document opens without a password.</summary>
        public bool InitSecurityHandler()
        {
            return Doc != null || TryUnlock(string.Empty);
        }

        /// <summary>True when the password (user or owner) opens the document, or none is needed.</summary>
        public bool InitStdSecurityHandler(string password)
        {
            if (Doc != null && !mEncrypted)
                return true;
            if (mSource == null)
                return Doc != null;
            return TryUnlock(password ?? string.Empty);
        }

        public bool IsEncrypted()
        {
            return (mEncrypted && !mSecurityRemoved) || mNewHandler != null;
        }

        /// <summary>The handler set for saving, else that of the opened file; null when unencrypted.</summary>
        public SecurityHandler GetSecurityHandler()
        {
            if (mNewHandler != null)
                return mNewHandler;
            return mEncrypted && !mSecurityRemoved ? mLoadedHandler : null;
        }

        public void SetSecurityHandler(SecurityHandler handler)
        {
            mNewHandler = handler as StdSecurityHandler;
            if (handler != null && mNewHandler == null)
                throw new PDFNetException("Only the standard security handler can be set");
            MarkModified();
        }

        public void RemoveSecurity()
        {
            mNewHandler = null;
            mSecurityRemoved = true;
            MarkModified();
        }

        // ---- locking ----

        public void Lock() { Monitor.Enter(mLock); }
        public void Unlock() { Monitor.Exit(mLock); }
        public void LockRead() { Monitor.Enter(mLock); }
        public void UnlockRead() { Monitor.Exit(mLock); }
        public bool TryLock(int milliseconds) { return Monitor.TryEnter(mLock, milliseconds); }

        // ---- pages ----

        public int GetPageCount()
        {
            return NeedDoc().PageCount;
        }

        /// <summary>Page by number (from 1); null when there is no such page.</summary>
        public Page GetPage(int page_number)
        {
            PdfDocument doc = NeedDoc();
            if (page_number < 1 || page_number > doc.PageCount)
                return null;
            return new Page(this, doc.Pages[page_number - 1]);
        }

        public PageIterator GetPageIterator()
        {
            return GetPageIterator(1);
        }

        public PageIterator GetPageIterator(int page_number)
        {
            NeedDoc();
            return new PageIterator(this, page_number);
        }

        public void PageRemove(PageIterator page_itr)
        {
            PdfDocument doc = NeedDoc();
            if (page_itr == null || !page_itr.HasNext())
                throw new PDFNetException("PageRemove: the iterator is not on a page");
            doc.Pages.RemoveAt(page_itr.Number - 1);
            MarkModified();
        }

        /// <summary>A new page with the given media box, not yet in the page sequence.</summary>
        public Page PageCreate()
        {
            return PageCreate(new Rect(0, 0, 612, 792));
        }

        public Page PageCreate(Rect media_box)
        {
            var page = new PdfPage(NeedDoc());
            page.MediaBox = media_box.ToPdfRectangle();
            return new Page(this, page);
        }

        public void PagePushBack(Page page)
        {
            PdfDocument doc = NeedDoc();
            doc.AddPage(Adopt(page));
            MarkModified();
        }

        public void PagePushFront(Page page)
        {
            PdfDocument doc = NeedDoc();
            doc.InsertPage(0, Adopt(page));
            MarkModified();
        }

        /// <summary>Inserts before the iterator's page (at the end when it is past the last page).</summary>
        public void PageInsert(PageIterator where, Page page)
        {
            PdfDocument doc = NeedDoc();
            int index = where == null ? doc.PageCount : Math.Min(Math.Max(where.Number - 1, 0), doc.PageCount);
            doc.InsertPage(index, Adopt(page));
            MarkModified();
        }

        /// <summary>Copies pages start..end of another document in before page insertBeforePage.</summary>
        public void InsertPages(int insertBeforePage, PDFDoc src_doc, int start_page, int end_page, InsertFlag flag)
        {
            PdfDocument doc = NeedDoc();
            if (src_doc == null)
                throw new PDFNetException("InsertPages: no source document");
            PdfDocument import = src_doc.OpenForImport();
            int first = Math.Max(start_page, 1);
            int last = Math.Min(end_page, import.PageCount);
            int index = Math.Min(Math.Max(insertBeforePage - 1, 0), doc.PageCount);
            for (int n = first; n <= last; n++)
                doc.InsertPage(index++, import.Pages[n - 1]);
            MarkModified();
        }

        /// <summary>
        /// A page of this document as it is, or a page of another document imported (PDFsharp
        /// imports only from documents opened for import, so the other one is read anew).
        /// </summary>
        private PdfPage Adopt(Page page)
        {
            if (page == null)
                throw new PDFNetException("The page is null");
            if (page.PdfPage.Owner == Doc)
                return page.PdfPage;
            PdfDocument import = page.Doc.OpenForImport();
            int index = page.GetIndex();
            if (index < 1)
                throw new PDFNetException("The page is not part of its document");
            return import.Pages[index - 1];
        }

        /// <summary>This document as it is now, read anew in PDFsharp's import mode.</summary>
        internal PdfDocument OpenForImport()
        {
            if (!mModified && mSource != null)
                return PdfReader.Open(new MemoryStream(mSource, false), mPassword, PdfDocumentOpenMode.Import);
            byte[] bytes = SaveBytes(false);
            return PdfReader.Open(new MemoryStream(bytes, false), PdfDocumentOpenMode.Import);
        }

        // ---- objects ----

        public Obj GetRoot()
        {
            // Before its security handler is initialized, an encrypted document's object structure
            // can still be read (its strings and streams stay encrypted).
            return new Obj((Doc ?? LockedView()).Internals.Catalog, this);
        }

        private PdfDocument mLockedView;

        /// <summary>
        /// The object structure of a document still waiting for its password: PDFsharp asks for the
        /// password of any file whose trailer names /Encrypt, so a copy with the key renamed is read.
        /// </summary>
        private PdfDocument LockedView()
        {
            if (mLockedView == null)
            {
                byte[] copy = (byte[])mSource.Clone();
                byte[] key = System.Text.Encoding.ASCII.GetBytes("/Encrypt");
                for (int i = 0; i + key.Length <= copy.Length; i++)
                {
                    int k = 0;
                    while (k < key.Length && copy[i + k] == key[k])
                        k++;
                    if (k == key.Length)
                        copy[i + k - 1] = (byte)'x';
                }
                try
                {
                    mLockedView = PdfReader.Open(new MemoryStream(copy, false), PdfDocumentOpenMode.InformationOnly);
                }
                catch (Exception ex)
                {
                    throw new PDFNetException("The document is password protected; initialize its security handler first", ex);
                }
            }
            return mLockedView;
        }

        /// <summary>A trailer dictionary holding the document's /Root and /Info.</summary>
        public Obj GetTrailer()
        {
            PdfDocument doc = NeedDoc();
            var trailer = new PdfDictionary();
            PdfDictionary catalog = doc.Internals.Catalog;
            trailer.Elements["/Root"] = (PdfItem)catalog.Reference ?? catalog;
            PdfDictionary info = doc.Info;
            trailer.Elements["/Info"] = (PdfItem)info.Reference ?? info;
            return new Obj(trailer, this);
        }

        public Obj CreateIndirectDict()
        {
            PdfDocument doc = NeedDoc();
            var dict = new PdfDictionary(doc);
            doc.Internals.AddObject(dict);
            MarkModified();
            return new Obj(dict, this);
        }

        public Obj CreateIndirectStream(byte[] data)
        {
            PdfDocument doc = NeedDoc();
            var dict = new PdfDictionary(doc);
            doc.Internals.AddObject(dict);
            dict.CreateStream(data ?? new byte[0]);
            MarkModified();
            return new Obj(dict, this);
        }

        public PDFDocInfo GetDocInfo()
        {
            return new PDFDocInfo(this, NeedDoc().Info);
        }

        /// <summary>Lets the viewer rebuild form field appearances (/NeedAppearances).</summary>
        public void RefreshFieldAppearances()
        {
            PdfDocument doc = NeedDoc();
            if (doc.Internals.Catalog.Elements.GetDictionary("/AcroForm") is PdfDictionary form)
            {
                form.Elements.SetBoolean("/NeedAppearances", true);
                MarkModified();
            }
        }

        public DigitalSignatureFieldIterator GetDigitalSignatureFieldIterator()
        {
            PdfDocument doc = NeedDoc();
            var fields = new List<PdfDictionary>();
            if (doc.Internals.Catalog.Elements.GetDictionary("/AcroForm") is PdfDictionary form &&
                form.Elements.GetArray("/Fields") is PdfArray array)
                CollectSignatureFields(array, null, fields);
            return new DigitalSignatureFieldIterator(this, fields, 0);
        }

        private static void CollectSignatureFields(PdfArray array, string inheritedType, List<PdfDictionary> fields)
        {
            for (int i = 0; i < array.Elements.Count; i++)
            {
                if (!(array.Elements.GetDictionary(i) is PdfDictionary field))
                    continue;
                string type = field.Elements.ContainsKey("/FT") ? field.Elements.GetName("/FT") : inheritedType;
                if (field.Elements.GetArray("/Kids") is PdfArray kids && kids.Elements.Count > 0 &&
                    kids.Elements.GetDictionary(0)?.Elements.ContainsKey("/T") == true)
                    CollectSignatureFields(kids, type, fields);
                else if (type == "/Sig")
                    fields.Add(field);
            }
        }

        // ---- state and saving ----

        public bool IsModified()
        {
            return mModified;
        }

        public bool HasChangedSinceSave()
        {
            return mModified;
        }

        /// <summary>Saves with no options: the whole file is written.</summary>
        public void Save(string path)
        {
            Save(path, default(SDFDoc.SaveOptions));
        }

        public void Save(string path, SDFDoc.SaveOptions flags)
        {
            File.WriteAllBytes(path, Save(flags));
        }

        public void Save(Stream stream, SDFDoc.SaveOptions flags)
        {
            byte[] bytes = Save(flags);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The document's bytes. An incremental save of an unchanged document gives back the file
        /// it was opened from; otherwise PDFsharp writes the whole file.
        /// </summary>
        public byte[] Save(SDFDoc.SaveOptions flags)
        {
            NeedDoc();
            if ((flags & SDFDoc.SaveOptions.e_incremental) != 0 && !mModified && mSource != null)
                return (byte[])mSource.Clone();
            byte[] bytes = SaveBytes(true);
            mSource = bytes;
            mModified = false;
            return bytes;
        }

        /// <summary>
        /// Writes the document. PDFsharp writes a document only once, so the document is read
        /// anew from what was written, and the pages and annotations handed out are bound to
        /// their places in it.
        /// </summary>
        private byte[] SaveBytes(bool applySecurity)
        {
            PdfDocument doc = NeedDoc();
            bool secured = applySecurity && mNewHandler != null;
            if (secured)
                mNewHandler.ApplyTo(doc);
            var live = new List<IRebindable>();
            foreach (WeakReference<IRebindable> weak in mLive)
            {
                if (weak.TryGetTarget(out IRebindable item))
                {
                    item.Capture();
                    live.Add(item);
                }
            }
            byte[] bytes;
            using (var ms = new MemoryStream())
            {
                try
                {
                    doc.Save(ms, false);
                }
                catch (Exception ex)
                {
                    throw new PDFNetException("Cannot save the PDF document: " + ex.Message, ex);
                }
                bytes = ms.ToArray();
            }

            string password = secured
                ? (string.IsNullOrEmpty(mNewHandler.OwnerPassword) ? mNewHandler.UserPassword : mNewHandler.OwnerPassword)
                : null;
            Doc = PdfReader.Open(new MemoryStream(bytes, false), password, PdfDocumentOpenMode.Modify);
            mLive.Clear();
            foreach (IRebindable item in live)
            {
                item.Rebind();
                mLive.Add(new WeakReference<IRebindable>(item));
            }
            return bytes;
        }

        /// <summary>Keeps a handed-out page or annotation bound to this document across saves.</summary>
        internal void Track(IRebindable item)
        {
            mLive.RemoveAll(w => !w.TryGetTarget(out _));
            mLive.Add(new WeakReference<IRebindable>(item));
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            Doc?.Dispose();
            Doc = null;
            mSource = null;
        }
    }

    /// <summary>A wrapper of a PDFsharp object that is found again after its document is read anew.</summary>
    internal interface IRebindable
    {
        /// <summary>Notes where the object stands, before the document is read anew.</summary>
        void Capture();

        /// <summary>Takes the object at the noted place in the document read anew.</summary>
        void Rebind();
    }

    /// <summary>Walks the pages of a document by number (from 1).</summary>
    public class PageIterator : IDisposable
    {
        private readonly PDFDoc mDoc;
        internal int Number;

        internal PageIterator(PDFDoc doc, int number)
        {
            mDoc = doc;
            Number = number;
        }

        public bool HasNext()
        {
            return mDoc.Doc != null && Number >= 1 && Number <= mDoc.Doc.PageCount;
        }

        public void Next()
        {
            Number++;
        }

        public Page Current()
        {
            if (!HasNext())
                throw new PDFNetException("The page iterator is past the last page");
            return mDoc.GetPage(Number);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The document information dictionary (/Info).</summary>
    public class PDFDocInfo
    {
        private readonly PDFDoc mDoc;
        private readonly PdfDocumentInformation mInfo;

        internal PDFDocInfo(PDFDoc doc, PdfDocumentInformation info)
        {
            mDoc = doc;
            mInfo = info;
        }

        public string GetTitle() { return mInfo.Title; }
        public string GetAuthor() { return mInfo.Author; }
        public string GetSubject() { return mInfo.Subject; }
        public string GetKeywords() { return mInfo.Keywords; }
        public string GetCreator() { return mInfo.Creator; }
        public string GetProducer() { return mInfo.Producer; }

        public void SetTitle(string value) { mInfo.Title = value ?? string.Empty; mDoc.MarkModified(); }
        public void SetAuthor(string value) { mInfo.Author = value ?? string.Empty; mDoc.MarkModified(); }
        public void SetSubject(string value) { mInfo.Subject = value ?? string.Empty; mDoc.MarkModified(); }
        public void SetKeywords(string value) { mInfo.Keywords = value ?? string.Empty; mDoc.MarkModified(); }
        public void SetCreator(string value) { mInfo.Creator = value ?? string.Empty; mDoc.MarkModified(); }

        public void SetCreationDate(Date date)
        {
            mInfo.CreationDate = date.ToDateTime();
            mDoc.MarkModified();
        }

        public void SetModDate(Date date)
        {
            mInfo.ModificationDate = date.ToDateTime();
            mDoc.MarkModified();
        }

        public Obj GetSDFObj()
        {
            return new Obj(mInfo, mDoc);
        }
    }

    /// <summary>Walks the signature fields (/FT /Sig) of the document's form.</summary>
    public class DigitalSignatureFieldIterator : IDisposable
    {
        private readonly PDFDoc mDoc;
        private readonly List<PdfDictionary> mFields;
        private int mIndex;

        internal DigitalSignatureFieldIterator(PDFDoc doc, List<PdfDictionary> fields, int index)
        {
            mDoc = doc;
            mFields = fields;
            mIndex = index;
        }

        public bool HasNext()
        {
            return mIndex < mFields.Count;
        }

        public void Next()
        {
            mIndex++;
        }

        public DigitalSignatureField Current()
        {
            if (!HasNext())
                throw new PDFNetException("The field iterator is past the last field");
            return new DigitalSignatureField(new Obj(mFields[mIndex], mDoc));
        }

        /// <summary>Two iterators are equal when they stand on the same field of the same document.</summary>
        public static bool operator ==(DigitalSignatureFieldIterator left, DigitalSignatureFieldIterator right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (left is null || right is null)
                return false;
            return left.mDoc == right.mDoc && left.Position == right.Position;
        }

        public static bool operator !=(DigitalSignatureFieldIterator left, DigitalSignatureFieldIterator right)
        {
            return !(left == right);
        }

        private PdfDictionary Position
        {
            get { return HasNext() ? mFields[mIndex] : null; }
        }

        public override bool Equals(object obj)
        {
            return obj is DigitalSignatureFieldIterator other && this == other;
        }

        public override int GetHashCode()
        {
            return Position?.GetHashCode() ?? 0;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A signature field of the form.</summary>
    public class DigitalSignatureField
    {
        private readonly Obj mField;

        internal DigitalSignatureField(Obj field)
        {
            mField = field;
        }

        /// <summary>True when the field holds a signature value (/V).</summary>
        public bool HasCryptographicSignature()
        {
            return mField.Dict.Elements.ContainsKey("/V");
        }

        public Obj GetSDFObj()
        {
            return mField;
        }
    }
}
