/*
 * Holds the data passed through document conversion and signing: a conversion request that works
 * out a display file name, a per-signature context whose read-only properties read through to that
 * request, a signature placement, and ribbon request and context pairs. Document descriptions come
 * in two families, one for each service alias. The SignableDocument subclasses pick a document
 * type and signature type from the file extension, or switch to a detached signature. The
 * DocumentSource subclasses take a name and type, and answer IsPdf and IsDetached from that type.
 * The extension table appears twice, once for each alias's enums, so the two copies must be
 * changed together.
 */
using LTDCallWS602 = QuameLor.LTDService;
using LTDCallQWS602 = QuameLor.LTDQWS;
using QuameLor.Core;
using QuameLor.Core.Logging;
using System;
using System.IO;
using System.Windows.Forms;
using pdftron.PDF;

namespace App.Signing
{
    /// <summary>
    /// One conversion job. OutputFile and IsSigned are not set by the constructor, so they start as
    /// null and false until a caller assigns them.
    /// </summary>
    public class ConvertRequest
    {
        public string InputFile { get; private set; }
        public string SourceFile { get; private set; }
        public string FileName { get; private set; }
        public LTDCallWS602.ConvertOptions Options;
        public DocumentSigningParams SigningParams;
        public bool IsSigned;
        public string OutputFile;
        public bool CalledFromCommandLine { get; private set; }
        public bool UsingPDFFromViewer { get; private set; }
        public bool ShowProgress;
        public bool KeepTempFiles;

        public ConvertRequest(string InputFile, string SourceFile, string FileName, LTDCallWS602.ConvertOptions ConvertOptions, 
            DocumentSigningParams DeferredSigParams, bool CalledFromCommandLine, bool UsingPDFFromViewer)
        {
            this.InputFile = InputFile;
            this.SourceFile = SourceFile;
            // A FileName that is null, empty or whitespace is replaced by a name derived from the
            // source or input path.
            if ( !String.IsNullOrWhiteSpace(FileName) )
            {
                this.FileName = FileName;
            }
            else
            {
                // SourceFile wins when it is non-empty; otherwise the input path is used.
                string CheckS = (String.IsNullOrEmpty(SourceFile)) ? InputFile : SourceFile;
                // A path inside the temp folder gets the default name with only that path's
                // extension. For example, a temp path ending in ".docx" gives the default name
                // with ".docx".
                if (CheckS != null && CheckS.StartsWith(Util.GetTempFolder()))
                {
                    this.FileName = Util.ChangeExtension(ErrorMessages2.Default_FileName, Util.ExtractExtension(CheckS));
                }
                else
                {
                    this.FileName = Util.ExtractFileName(CheckS);
                }
            }
            this.Options = ConvertOptions;
            this.SigningParams = DeferredSigParams;
            this.CalledFromCommandLine = CalledFromCommandLine;
            this.UsingPDFFromViewer = UsingPDFFromViewer;
        }
    }

    /// <summary>
    /// Per-signature working state. PageNumber starts at -1 and IsValid starts true until a caller
    /// changes them.
    /// </summary>
    public class SignatureContext
    {
        public ConvertRequest Request;
        public int PageNumber = -1;
        public string TempFile = null;
        public string LogFile = null;
        public string Caption = null;
        public string ErrorMessage = null;
        public PDFDocEx Document = null;
        public string Label = null;
        public bool IsValid = true;
        /// <summary>
        /// These forwarding properties return null or false while Request is unset, so they can be
        /// read before a request is attached.
        /// </summary>
        public string InputFile { get {
                return (Request != null) ? Request.InputFile : null; } }
        public DocumentSigningParams SigningParams { get {
                return (Request != null) ? Request.SigningParams : null; } }
        public bool IsSigned { get {
                return Request != null && Request.IsSigned; } }
        public string OutputFile { get { return (Request != null) ? Request.OutputFile : null; } }
    }

    /// <summary>
    /// Position and image of a visible signature, fixed once constructed.
    /// </summary>
    public class SignatureAppearance
    {
        public int Page { get; private set; }
        public Rect Area { get; private set; }
        public string ImageFile { get; private set; }
        public SignatureAppearance(int page, Rect area, string imageFile)
        {
            this.Page = page;
            this.Area = area;
            this.ImageFile = imageFile;
        }
    }

    /// <summary>
    /// Pairs a file path with the ribbon to show for it. RibbonContext below adds the opened
    /// document.
    /// </summary>
    internal class RibbonRequest
    {
        internal String FilePath;
        internal SigningForm.ActiveRibbon RibbonToShow;
        internal RibbonRequest(string DropFile, SigningForm.ActiveRibbon RibbonToShow)
        {
            this.FilePath = DropFile;
            this.RibbonToShow = RibbonToShow;
        }
    }

    internal class RibbonContext
    {
        internal PDFDocEx Document;
        internal RibbonRequest Ribbon;
        internal RibbonContext(PDFDocEx PdfDoc, RibbonRequest ControlParams)
        {
            this.Document = PdfDoc;
            this.Ribbon = ControlParams;
        }
    }
    
    public class LocalDocument : SignableDocument
    {
        public LTDCallWS602.DocType FileType;
        public LTDCallWS602.SignatureType SigType;
       
        /// <summary>
        /// Sets only the type. FilePath and FileName stay null, and SigType keeps its enum default.
        /// </summary>
        public LocalDocument(LTDCallWS602.DocType FileType)
        {
            this.FileType = FileType;
        }

        /// <summary>
        /// AllowCmsFiles is passed straight through as the detached flag. FileName must be assigned
        /// first, because the non-detached branch derives the type from it.
        /// </summary>
        public LocalDocument(string SourceFile, bool AllowCmsFiles)
        {
            if ( String.IsNullOrEmpty(SourceFile) )
                throw new ArgumentNullException(ErrorMessages2.NoSourceFile);

            this.FilePath = SourceFile;
            this.FileName = Util.ExtractFileName(SourceFile);
            SetDetachedSignature(AllowCmsFiles);
        }

        /// <summary>
        /// Checks run in order, and the first match wins. For "invoice.isdoc.xml" the extension is
        /// ".xml", but the ".isdoc.xml" suffix test comes before the plain ".xml" test, so the
        /// result is XMLISDOC.
        /// </summary>
        private LTDCallWS602.DocType GetFileType(string FileName)
        {
            string ext = Path.GetExtension(FileName).ToLower();
            if (ext == ".pdf")
                return LTDCallWS602.DocType.PDF;
            if (ext == ".asice")
                return LTDCallWS602.DocType.ASiC_E_XAdES;
            // ".asice" is handled above, so this prefix only catches the other ".asi…" extensions.
            if (ext .StartsWith(".asi") || ext == ".sce" || ext == ".scs")
                return LTDCallWS602.DocType.ASiC_S_CAdES;
            if (ext == ".doc" || ext == ".docx")
                return LTDCallWS602.DocType.MS_WORD;
            if (ext == ".xls" || ext == ".xlsx")
                return LTDCallWS602.DocType.MS_EXCEL;
            if (ext == ".ppt" || ext == ".pptx")
                return LTDCallWS602.DocType.MS_PWR_PNT;
            if (FileName.ToLower().EndsWith(".isdoc.xml"))
                return LTDCallWS602.DocType.XMLISDOC;
            if (FileName.ToLower().EndsWith(".602form.xml"))
                return LTDCallWS602.DocType.XML602FORM;
            if (ext == ".602_xml")
                return LTDCallWS602.DocType.XML602FORM;
            if (ext == ".p7m" || ext == ".cms")
                return LTDCallWS602.DocType.CMSPKCS7;
            if (ext == ".xml")
                return LTDCallWS602.DocType.XML;

            // An unrecognised extension, including none at all, is logged and then raised as
            // InvalidDataException carrying the file name. This makes the constructor fail.
            Logger.Log("Not known doc type for file " +  FileName + ". Raise error.", Logger.Verbosity.LOG_CONTENT);
            throw new InvalidDataException(FileName);
        }

        /// <summary>
        /// Detached mode fixes the type and signs from a hash whatever the extension is. Otherwise
        /// the type is always recomputed from FileName, replacing any type given to the first
        /// constructor.
        /// </summary>
        public override void SetDetachedSignature(bool isDetached)
        {
            detached = isDetached;
            if (isDetached)
            {
                FileType = LTDCallWS602.DocType.CMSPKCS7Ext;
                SigType = LTDCallWS602.SignatureType.DETACHED_FROM_HASH;
            }
            else
            {
                FileType = GetFileType(FileName);
                SigType = LTDCallWS602.SignatureType.DEFAULT;
            }
        }
    }
    
    /// <summary>
    /// Describes a document for the service alias. The Detached field and FileType are set together
    /// here.
    /// </summary>
    public class ServiceDocument : DocumentSource
    { 
        public LTDCallWS602.DocType FileType;

        public ServiceDocument(string fileName, bool sigFile, bool addHash,
            LTDCallWS602.DocType fileType = LTDCallWS602.DocType.UNKNOWN)
        {
            this.Detached = sigFile;
            // A detached document is renamed to ".sig", so "contract.pdf" becomes "contract.sig",
            // and its type is forced to CMSPKCS7Ext whatever fileType was passed. addHash is
            // stored in IsPreview.
            this.FileName = Detached ? Path.ChangeExtension(fileName, ".sig") : fileName;
            FileType = Detached ? LTDCallWS602.DocType.CMSPKCS7Ext : fileType;
            this.IsPreview = addHash;
        }

        public override bool IsPdf()
        {
            return FileType == LTDCallWS602.DocType.PDF;
        }
        /// <summary>
        /// The answer comes from FileType, not from the Detached field. The two agree after
        /// construction but can differ if either public field is changed later.
        /// </summary>
        public override bool IsDetached()
        {
            return FileType == LTDCallWS602.DocType.CMSPKCS7Ext;
        }
    }
    /// <summary>
    /// Same construction and type rules as ServiceDocument, applied to the QWS alias's enums.
    /// </summary>
    public class QwsDocument : DocumentSource
    {
        public LTDCallQWS602.DocType FileType;

        public QwsDocument(string fileName, bool sigFile, bool addHash,
            LTDCallQWS602.DocType fileType = LTDCallQWS602.DocType.UNKNOWN)
        {
            this.Detached = sigFile;
            this.FileName = Detached ? Path.ChangeExtension(fileName, ".sig") : fileName;
            FileType = Detached ? LTDCallQWS602.DocType.CMSPKCS7Ext : fileType;
            this.IsPreview = addHash;
        }

        public override bool IsPdf()
        {
            return FileType == LTDCallQWS602.DocType.PDF;
        }
        public override bool IsDetached()
        {
            return FileType == LTDCallQWS602.DocType.CMSPKCS7Ext;
        }
    }

    /// <summary>
    /// QWS counterpart of LocalDocument. It also carries the signature profile in Label and a
    /// comment in Location.
    /// </summary>
    public class QwsSignDocument: SignableDocument
    {
        public string Label;

        public LTDCallQWS602.DocType FileType;
        public LTDCallQWS602.SignatureType SigType;
        public string Location;
        public QwsSignDocument(LTDCallQWS602.DocType FileType, string SigProfile)
        {
            this.FileType = FileType;
            this.Label = SigProfile;
        }

        public QwsSignDocument(string SourceFile, string SigProfile, bool AllowCmsFiles, string Comment = null)
        {
            if (string.IsNullOrEmpty(SourceFile))
                throw new ArgumentNullException(ErrorMessages2.NoSourceFile);

            this.FilePath = SourceFile;
            this.FileName = Util.ExtractFileName(SourceFile);
            // Runs before Label and Location are assigned; it only needs FileName.
            this.SetDetachedSignature(AllowCmsFiles);
            this.Label = SigProfile;
            this.Location = Comment;
        }

        private LTDCallQWS602.DocType GetFileType(string FileName)
        {
            string ext = Path.GetExtension(FileName).ToLower();
            if (ext == ".pdf")
                return LTDCallQWS602.DocType.PDF;
            if (ext == ".asice")
                return LTDCallQWS602.DocType.ASiC_E_XAdES;
            if (ext.StartsWith(".asi") || ext == ".sce" || ext == ".scs")
                return LTDCallQWS602.DocType.ASiC_S_CAdES;
            if (ext == ".doc" || ext == ".docx")
                return LTDCallQWS602.DocType.MS_WORD;
            if (ext == ".xls" || ext == ".xlsx")
                return LTDCallQWS602.DocType.MS_EXCEL;
            if (ext == ".ppt" || ext == ".pptx")
                return LTDCallQWS602.DocType.MS_PWR_PNT;
            if (FileName.ToLower().EndsWith(".isdoc.xml"))
                return LTDCallQWS602.DocType.XMLISDOC;
            if (FileName.ToLower().EndsWith(".602form.xml"))
                return LTDCallQWS602.DocType.XML602FORM;
            if (ext == ".602_xml")
                return LTDCallQWS602.DocType.XML602FORM;
            if (ext == ".p7m" || ext == ".cms")
                return LTDCallQWS602.DocType.CMSPKCS7;
            if (ext == ".xml")
                return LTDCallQWS602.DocType.XML;

            Logger.Log("Not known doc type for file " + FileName + ". Raise error.", Logger.Verbosity.LOG_CONTENT);
            throw new InvalidDataException(FileName);
        }

        public override void SetDetachedSignature(bool isDetached)
        {
            detached = isDetached;
            if (isDetached)
            {
                FileType = LTDCallQWS602.DocType.CMSPKCS7Ext;
                SigType = LTDCallQWS602.SignatureType.DETACHED_FROM_HASH;
            }
            else
            {
                // A type that is already known is kept. After a call with true, FileType is
                // CMSPKCS7Ext, so a later call with false keeps that type and only resets SigType.
                if (FileType == LTDCallQWS602.DocType.UNKNOWN)
                    FileType = GetFileType(FileName);
                SigType = LTDCallQWS602.SignatureType.DEFAULT;
            }
        }
    }
    /// <summary>
    /// State shared by the signable documents. The detached flag is written only through the
    /// subclasses' SetDetachedSignature.
    /// </summary>
    public abstract class SignableDocument
    {
        public string FilePath;
        public string FileName;
        public bool IsPreserved = false;
        public byte[] Data = null;
        protected bool detached = false;
        public bool IsDetached { get { return detached; } }
        public bool IsActive = true;

        public abstract void SetDetachedSignature(bool isDetached);
    }
    /// <summary>
    /// The base class reports neither PDF nor detached. The subclasses decide from their own
    /// FileType. PageNumber defaults to -1.
    /// </summary>
    public abstract class DocumentSource
    {
        public byte[] Data;
        public string SourceFile;
        public string FileName = null;
        public bool Detached = false;
        public bool IsPreview = false;
        public int PageNumber = -1;
        public virtual bool IsPdf()
        {
            return false;
        }
        public virtual bool IsDetached()
        {
            return false;
        }
    }
}
