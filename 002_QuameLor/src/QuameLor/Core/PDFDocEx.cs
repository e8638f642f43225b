using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using pdftron.PDF;
using pdftron.SDF;
using QuameLor.Core.DocumentModifications;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;

namespace QuameLor.Core
{
    /// <summary>
    /// A PDF document as the program holds it: the PDFDoc with where it came from (the file it was
    /// read from and the user's source file), the name shown for it, the properties of the loaded
    /// data, the modifications made to it and its PDF/A conformance state.
    /// </summary>
    public class PDFDocEx : PDFDoc
    {
        private const double POINTS_PER_INCH = 72.0;
        private const double CENTIMETERS_PER_INCH = 2.54;
        private const string DEFAULT_FIELD_NAME_PREFIX = "Signature";

        private readonly DocumentModificationStack mModifications = new DocumentModificationStack();
        private bool? mHadMetadata;
        private bool mReadSettingsPending;
        private string mPDFAPart;
        private bool mPDFAConformancePossiblyBreached;

        /// <summary>
        /// Opens the file at filePath. sourceFileName is the user's file the document stands for
        /// (the file itself when none is given); includeReadSettings reads the settings the
        /// document declares (its PDF/A conformance) instead of taking them over by CopyAttributes.
        /// </summary>
        public PDFDocEx(string filePath, string sourceFileName = null, bool includeReadSettings = false)
            : base(filePath)
        {
            Path = filePath;
            Source = sourceFileName ?? filePath;
            FileProps = new FileProperties(filePath);
            ReadSettings(includeReadSettings);
        }

        /// <summary>Opens the first dataLen bytes of data; the other arguments as for a file.</summary>
        public PDFDocEx(byte[] data, int dataLen, string sourceFileName = null, bool includeReadSettings = false)
            : base(data, dataLen)
        {
            Source = sourceFileName;
            var loaded = new FileProperties(data, dataLen);
            FileProps = sourceFileName == null ? loaded : new FileProperties(sourceFileName, loaded.HashHex, HashAlg.SHA256, loaded.LoadLength);
            ReadSettings(includeReadSettings);
        }

        /// <summary>The file the document was read from; null when it was read from memory.</summary>
        public string Path { get; private set; }

        /// <summary>The user's file the document stands for (where it is saved back to).</summary>
        public string Source { get; private set; }

        /// <summary>The name shown for the document instead of its file name; null when none.</summary>
        public string DisplayName { get; set; }

        /// <summary>Path, length and hash of the loaded data.</summary>
        public FileProperties FileProps { get; private set; }

        /// <summary>The user password found by the last successful VerifyOwnerPassword or VerifyUserPassword.</summary>
        public string UserPass { get; private set; }

        /// <summary>
        /// True when the document's catalog had a metadata stream when it was opened and has none
        /// now.
        /// </summary>
        public bool MetadataRemoved
        {
            get
            {
                ReadSettings(false);
                return mHadMetadata == true && GetRoot().FindObj("Metadata") == null;
            }
        }

        public static double PagePointsToCentimeters(double points, int decimals)
        {
            return Math.Round(points / POINTS_PER_INCH * CENTIMETERS_PER_INCH, decimals);
        }

        public static double CentimetersToPagePoints(double centimeters)
        {
            return centimeters / CENTIMETERS_PER_INCH * POINTS_PER_INCH;
        }

        /// <summary>
        /// Notes what the document holds when it opens: whether it has a metadata stream, and, when
        /// asked for, the PDF/A part its XMP metadata declares. A document that still needs its
        /// password is read on the first use after it is opened.
        /// </summary>
        private void ReadSettings(bool includeReadSettings)
        {
            mReadSettingsPending |= includeReadSettings;
            if (mHadMetadata.HasValue && !mReadSettingsPending)
                return;
            Obj root;
            try
            {
                root = GetRoot();
            }
            catch (pdftron.Common.PDFNetException)
            {
                return;
            }
            if (!mHadMetadata.HasValue)
                mHadMetadata = root.FindObj("Metadata") != null;
            if (mReadSettingsPending)
            {
                mReadSettingsPending = false;
                using (XMPParser xmp = GetXMP())
                    mPDFAPart = xmp.GetPDFAPart();
            }
        }

        // ---- modifications ----

        public void AddModification(DocumentModification modification)
        {
            Logger.Log("Document modification: " + modification, Logger.Verbosity.DEFAULT);
            mModifications.AddModification(modification);
        }

        /// <summary>The modifications, the newest on top.</summary>
        public Stack<DocumentModification> GetModificationsStack()
        {
            return new Stack<DocumentModification>(GetModificationsOldestFirst());
        }

        private List<DocumentModification> GetModificationsOldestFirst()
        {
            var oldestFirst = new List<DocumentModification>();
            foreach (DocumentModification modification in mModifications)
                oldestFirst.Insert(0, modification);
            return oldestFirst;
        }

        /// <summary>
        /// True when a modification of this type was made after the last save; the base type
        /// DocumentModification asks for any modification.
        /// </summary>
        public bool ContainsUnsavedModification(Type modificationType)
        {
            if (modificationType == typeof(DocumentModification))
                return mModifications.HasUnsavedUserModifications(out _);
            return mModifications.Contains(modificationType, true);
        }

        /// <summary>
        /// Takes over what a document derived from another (compressed, converted, signed, ...)
        /// keeps of it: its modifications and its PDF/A conformance state.
        /// </summary>
        public void CopyAttributes(PDFDocEx other)
        {
            if (other == null)
                return;
            foreach (DocumentModification modification in other.GetModificationsOldestFirst())
                mModifications.AddModification(modification);
            other.ReadSettings(false);
            mPDFAPart = other.mPDFAPart;
            mReadSettingsPending = false;
            mPDFAConformancePossiblyBreached = other.mPDFAConformancePossiblyBreached;
        }

        // ---- where the document is ----

        /// <summary>
        /// True when the file the document was read from still exists and the document has not been
        /// changed in memory since, so the file can be used for it.
        /// </summary>
        public bool CanUsePathFile()
        {
            return !string.IsNullOrEmpty(Path) && File.Exists(Path) && !ChangedSinceOpen;
        }

        /// <summary>True when the document has no source file of the user's, or its source is a temporary file.</summary>
        public bool IsTemporary()
        {
            if (string.IsNullOrEmpty(Source))
                return true;
            string tempFolder = System.IO.Path.GetFullPath(Util.GetTempFolder(false));
            return System.IO.Path.GetFullPath(Source).StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The source file, or the file read from when there is no source.</summary>
        public string GetPathToDisplay()
        {
            return string.IsNullOrEmpty(Source) ? Path : Source;
        }

        // ---- content ----

        /// <summary>True when any signature field holds a signature.</summary>
        public bool HasSignatures()
        {
            for (DigitalSignatureFieldIterator it = GetDigitalSignatureFieldIterator(); it.HasNext(); it.Next())
            {
                if (it.Current().HasCryptographicSignature())
                    return true;
            }
            return false;
        }

        /// <summary>True when the document's form is an XFA form.</summary>
        public bool IsXFA()
        {
            Obj form = GetRoot().FindObj("AcroForm");
            return form != null && form.IsDict() && form.FindObj("XFA") != null;
        }

        /// <summary>The document's XMP metadata.</summary>
        public XMPParser GetXMP()
        {
            return new XMPParser(this);
        }

        /// <summary>The full names of the signature fields, signed and empty.</summary>
        public List<string> GetSignatureFieldsNames()
        {
            var names = new List<string>();
            for (DigitalSignatureFieldIterator it = GetDigitalSignatureFieldIterator(); it.HasNext(); it.Next())
            {
                var parts = new List<string>();
                for (Obj field = it.Current().GetSDFObj(); field != null && field.IsDict(); field = field.FindObj("Parent"))
                {
                    Obj partial = field.FindObj("T");
                    if (partial != null)
                        parts.Insert(0, partial.GetAsPDFText());
                    if (parts.Count > 64)
                        break;
                }
                names.Add(string.Join(".", parts));
            }
            return names;
        }

        /// <summary>The prefix (Signature when null) with the lowest number from 1 that no signature field has.</summary>
        public string GetNextEmptyFieldName(string prefix)
        {
            prefix = string.IsNullOrEmpty(prefix) ? DEFAULT_FIELD_NAME_PREFIX : prefix;
            List<string> names = GetSignatureFieldsNames();
            int number = 1;
            while (names.Contains(prefix + number))
                number++;
            return prefix + number;
        }

        /// <summary>The files embedded in the document (the EmbeddedFiles name tree), with their data.</summary>
        public List<PDFResolvedAttachment> GetAttachments()
        {
            var attachments = new List<PDFResolvedAttachment>();
            Obj tree = GetRoot().FindObj("Names")?.FindObj("EmbeddedFiles");
            if (tree != null && tree.IsDict())
                CollectAttachments(tree, attachments, 0);
            return attachments;
        }

        private static void CollectAttachments(Obj node, List<PDFResolvedAttachment> attachments, int depth)
        {
            Obj pairs = node.FindObj("Names");
            if (pairs != null && pairs.IsArray())
            {
                for (int i = 0; i + 1 < pairs.Size(); i += 2)
                {
                    string key = pairs.GetAt(i).GetAsPDFText();
                    Obj spec = pairs.GetAt(i + 1);
                    if (spec == null || !spec.IsDict())
                        continue;
                    Obj fileName = spec.FindObj("UF") ?? spec.FindObj("F");
                    string name = fileName != null && fileName.IsString() ? fileName.GetAsPDFText() : key;
                    Obj embedded = spec.FindObj("EF");
                    Obj stream = embedded == null ? null : (embedded.FindObj("UF") ?? embedded.FindObj("F"));
                    pdftron.Filters.Filter data = stream != null && stream.IsStream() ? stream.GetDecodedStream() : null;
                    attachments.Add(new PDFResolvedAttachment(name, data, spec.GetObjNum(), System.Text.Encoding.UTF8.GetBytes(key ?? string.Empty)));
                }
            }
            Obj kids = node.FindObj("Kids");
            if (kids != null && kids.IsArray() && depth < 32)
            {
                for (int i = 0; i < kids.Size(); i++)
                {
                    Obj kid = kids.GetAt(i);
                    if (kid != null && kid.IsDict())
                        CollectAttachments(kid, attachments, depth + 1);
                }
            }
        }

        /// <summary>
        /// Removes pages startPage..endPage (numbered from 1); false, removing nothing, when the
        /// range is not within the document or would leave it without pages.
        /// </summary>
        public bool RemovePages(int startPage, int endPage)
        {
            int pageCount = GetPageCount();
            if (startPage < 1 || endPage < startPage || endPage > pageCount || endPage - startPage + 1 >= pageCount)
                return false;
            for (int page = endPage; page >= startPage; page--)
                PageRemove(GetPageIterator(page));
            AddModification(new RemovePagesModification());
            return true;
        }

        // ---- passwords ----

        /// <summary>True when the password is the document's user password.</summary>
        public bool VerifyUserPassword(string password)
        {
            if (!IsUserPassword(password))
                return false;
            UserPass = password;
            return true;
        }

        /// <summary>True when the password is the document's owner password; UserPass then holds the user password it reveals.</summary>
        public bool VerifyOwnerPassword(string password)
        {
            if (!IsOwnerPassword(password))
                return false;
            UserPass = GetUserPasswordByOwner(password);
            return true;
        }

        // ---- PDF/A conformance ----

        /// <summary>
        /// Warns, when the document declares PDF/A conformance and the warning is on, that the
        /// action about to be done breaches it; true when the user goes on (or no warning was
        /// needed).
        /// </summary>
        public bool DisplayPDFAConformanceViolationWarningIfNecessary(Form owner)
        {
            ReadSettings(false);
            if (mPDFAConformancePossiblyBreached || string.IsNullOrEmpty(mPDFAPart) || !RegistrySettings.DocumentProcessing.PDFAViolatingActionWarning)
                return true;
            return Util.ShowMessage(owner, Resources.Warning_ActionWillBreachPDFA, Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        /// <summary>Notes that the document may no longer conform to the PDF/A part it declares; no more warnings are shown.</summary>
        public void ReportPDFAConformancePossiblyBreached()
        {
            if (!string.IsNullOrEmpty(mPDFAPart))
                Logger.Log("PDF/A-" + mPDFAPart + " conformance possibly breached", Logger.Verbosity.DEFAULT);
            mPDFAConformancePossiblyBreached = true;
        }

        // ---- URL actions ----

        /// <summary>The user's decisions on the document's URL actions: URL -> denied.</summary>
        private readonly Dictionary<string, bool> mUrlActionDecisions = new Dictionary<string, bool>();

        /// <summary>
        /// The URLs of the document's link actions (the URI actions of the links on its pages),
        /// each with whether opening it is denied (false until denied by SetUrlActionDecision);
        /// null when the document has none.
        /// </summary>
        public Dictionary<string, bool> GetUrlActionDecisions()
        {
            Dictionary<string, bool> decisions = null;
            for (int pageNum = 1; pageNum <= GetPageCount(); pageNum++)
            {
                Page page = GetPage(pageNum);
                for (int i = 0; i < page.GetNumAnnots(); i++)
                {
                    Obj annot = page.GetAnnot(i)?.GetSDFObj();
                    Obj subtype = annot?.FindObj("Subtype");
                    Obj action = annot?.FindObj("A");
                    if (subtype == null || !subtype.IsName() || subtype.GetName() != "Link" || action == null || !action.IsDict())
                        continue;
                    Obj kind = action.FindObj("S");
                    Obj uri = action.FindObj("URI");
                    if (kind == null || !kind.IsName() || kind.GetName() != "URI" || uri == null)
                        continue;
                    string url = uri.GetAsPDFText();
                    if (decisions == null)
                        decisions = new Dictionary<string, bool>();
                    decisions[url] = mUrlActionDecisions.TryGetValue(url, out bool denied) && denied;
                }
            }
            return decisions;
        }

        /// <summary>Records whether opening the URL of the document's link actions is denied.</summary>
        public void SetUrlActionDecision(string url, bool denied)
        {
            mUrlActionDecisions[url] = denied;
        }
    }
}
