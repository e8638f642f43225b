namespace App {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;



    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConvertFromDigitalCompletedEventHandler(object sender, KzmuConversionCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void TestOcrCompletedEventHandler(object sender, TextCompletedEventArgs3 e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PdfToTextCompletedEventHandler(object sender, LookupCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PreserveGetInfoCompletedEventHandler(object sender, EvidenceDocCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void CreateOrganizationCompletedEventHandler(object sender, StatusCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConvertToDigitalCompletedEventHandler(object sender, KzmuConversionDataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConcatCompletedEventHandler(object sender, FileMetadataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GetTimeStampCompletedEventHandler(object sender, PathPairCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GetCertificateCompletedEventHandler(object sender, FileDataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PdfaConvertExCompletedEventHandler(object sender, ConformanceDataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GenerateBarcodeToPdfCompletedEventHandler(object sender, FileDataCompletedEventArgs2 e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void RenewCertCompletedEventHandler(object sender, TimestampCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ReadBarcodeCompletedEventHandler(object sender, BarcodeCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GetVersionInfoCompletedEventHandler(object sender, TextCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConvertFileExCompletedEventHandler(object sender, ConversionResultCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConvertConfirmationClauseCompletedEventHandler(object sender, ConvertPdfCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void SealCompletedEventHandler(object sender, CountDataNameCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConvertWithClauseCompletedEventHandler(object sender, ImageDataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void AddAttachmentCompletedEventHandler(object sender, FlagDataCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PdfaConvertCompletedEventHandler(object sender, ConformanceFileCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void CompressPdfCompletedEventHandler(object sender, SignedFileCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void EncryptCompletedEventHandler(object sender, HashCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void TimestampCompletedEventHandler(object sender, IdBytesTextCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GenerateBarcodeToImageCompletedEventHandler(object sender, ContentCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConvertFileCompletedEventHandler(object sender, FileDataCompletedEventArgs3 e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void TestPdfaCompletedEventHandler(object sender, ReportTextCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GetPdfInfoCompletedEventHandler(object sender, GetPropertiesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GetVersionInfoCompletedEventHandler2(object sender, StringCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PreserveGetForUpdateCompletedEventHandler(object sender, StringListCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PdfToText2CompletedEventHandler(object sender, ReferenceCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void ConvertFileFromUrlCompletedEventHandler(object sender, DocumentInfoCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GenerateCbaQrToImageCompletedEventHandler(object sender, SignatureCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void TestTimeStampServiceCompletedEventHandler(object sender, ServerPathCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void CreateCertCompletedEventHandler(object sender, CertificateCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GetCertPropertyCompletedEventHandler(object sender, TextCompletedEventArgs2 e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PreserveRegisterCompletedEventHandler(object sender, DocEvidenceCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void GenerateCbaQrToPdfCompletedEventHandler(object sender, ArchiveCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    public delegate void PdfaVerifyCompletedEventHandler(object sender, ConformanceCompletedEventArgs e);
}
namespace LoginAgent.LTDWSReference {
    using System.Xml.Serialization;
    using System;
    using System.CodeDom.Compiler;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum PageSize {
        
        /// <remarks/>
        Custom,
        
        /// <remarks/>
        A0,
        
        /// <remarks/>
        A1,
        
        /// <remarks/>
        A10,
        
        /// <remarks/>
        A2,
        
        /// <remarks/>
        A3,
        
        /// <remarks/>
        A4,
        
        /// <remarks/>
        A5,
        
        /// <remarks/>
        A6,
        
        /// <remarks/>
        A7,
        
        /// <remarks/>
        A8,
        
        /// <remarks/>
        A9,
        
        /// <remarks/>
        ArchA,
        
        /// <remarks/>
        ArchB,
        
        /// <remarks/>
        ArchC,
        
        /// <remarks/>
        ArchD,
        
        /// <remarks/>
        ArchE,
        
        /// <remarks/>
        B0,
        
        /// <remarks/>
        B1,
        
        /// <remarks/>
        B2,
        
        /// <remarks/>
        B3,
        
        /// <remarks/>
        B4,
        
        /// <remarks/>
        B5,
        
        /// <remarks/>
        Flsa,
        
        /// <remarks/>
        HalfLetter,
        
        /// <remarks/>
        Ledger,
        
        /// <remarks/>
        Legal,
        
        /// <remarks/>
        Letter,
        
        /// <remarks/>
        Letter11x17,
        
        /// <remarks/>
        Note,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum PageOrientation {

        /// <remarks/>
        Portrait,

        /// <remarks/>
        Landscape,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum AttachmentConversionHandling {

        /// <remarks/>
        IGNORE_ATTACHMENTS,

        /// <remarks/>
        ATTACH_WITHOUT_CONVERSION,

        /// <remarks/>
        CONVERT_FAILURE_END,

        /// <remarks/>
        CONVERT_FAILURE_SKIP,

        /// <remarks/>
        CONVERT_FAILURE_ATTACH_ORIGINAL,

        /// <remarks/>
        CONVERT_ALWAYS_ATTACH_ORIGINAL,

        /// <remarks/>
        CONCAT_FAILURE_END,

        /// <remarks/>
        CONCAT_FAILURE_SKIP,

        /// <remarks/>
        CONCAT_FAILURE_ATTACH_ORIGINAL,

        /// <remarks/>
        CONCAT_FAILURE_ATTACH_ERR_PAGE_AND_ORIGINAL,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum PlacementMode {

        /// <remarks/>
        FirstPage,

        /// <remarks/>
        AllPages,

        /// <remarks/>
        LastPage,

        /// <remarks/>
        UserDefined,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum PlacementLayer {

        /// <remarks/>
        Top,

        /// <remarks/>
        Bottom,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum HorizontalPosition {

        /// <remarks/>
        Left,

        /// <remarks/>
        Center,

        /// <remarks/>
        Right,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum VerticalPosition {

        /// <remarks/>
        Top,

        /// <remarks/>
        Center,

        /// <remarks/>
        Bottom,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum MergeMode {

        /// <remarks/>
        Overwrite,

        /// <remarks/>
        Begin,

        /// <remarks/>
        End,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum EncryptionAlgorithm {

        /// <remarks/>
        PdfEncryptionNone,

        /// <remarks/>
        PdfEncryption40BitRC4,

        /// <remarks/>
        PdfEncryption128BitRC4,

        /// <remarks/>
        PdfEncryption128BitAES,

        /// <remarks/>
        PdfEncryption256BitAES,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum Coordinates_Format {

        /// <remarks/>
        Points,

        /// <remarks/>
        Relative,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum PdfFormat {

        /// <remarks/>
        PDF,

        /// <remarks/>
        PDF_A_1b,

        /// <remarks/>
        PDF_A_1a,

        /// <remarks/>
        PDF_A_2b,

        /// <remarks/>
        PDF_A_2a,

        /// <remarks/>
        PDF_A_2u,

        /// <remarks/>
        PDF_A_3b,

        /// <remarks/>
        PDF_A_3a,

        /// <remarks/>
        PDF_A_3u,

        /// <remarks/>
        PDF_A_4,

        /// <remarks/>
        PDF_A_4e,

        /// <remarks/>
        PDF_A_4f,

        /// <remarks/>
        PDF_X_1,

        /// <remarks/>
        PDF_X_3,

        /// <remarks/>
        PDF_X_4,

        /// <remarks/>
        PDF_X_5,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum AttachmentType {

        /// <remarks/>
        Attachment,

        /// <remarks/>
        Source,

        /// <remarks/>
        Data,

        /// <remarks/>
        Alternative,

        /// <remarks/>
        Supplement,

        /// <remarks/>
        Unspecified,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum Barcode_Subtype {

        /// <remarks/>
        Barcode_1D_UPCVersionA,

        /// <remarks/>
        Barcode_1D_UPCVersionE,

        /// <remarks/>
        Barcode_1D_UPCSupplemental2Digit,

        /// <remarks/>
        Barcode_1D_UPCSupplemental5Digit,

        /// <remarks/>
        Barcode_1D_EAN13,

        /// <remarks/>
        Barcode_1D_EAN8,

        /// <remarks/>
        Barcode_1D_Interleaved2of5,

        /// <remarks/>
        Barcode_1D_Standard2of5,

        /// <remarks/>
        Barcode_1D_Industrial2of5,

        /// <remarks/>
        Barcode_1D_Code39,

        /// <remarks/>
        Barcode_1D_Code39Extended,

        /// <remarks/>
        Barcode_1D_Codabar,

        /// <remarks/>
        Barcode_1D_PostNet,

        /// <remarks/>
        Barcode_1D_Bookland,

        /// <remarks/>
        Barcode_1D_ISBN,

        /// <remarks/>
        Barcode_1D_JAN13,

        /// <remarks/>
        Barcode_1D_MSIMod10,

        /// <remarks/>
        Barcode_1D_MSI2Mod10,

        /// <remarks/>
        Barcode_1D_MSIMod11,

        /// <remarks/>
        Barcode_1D_MSIMod11Mod10,

        /// <remarks/>
        Barcode_1D_ModifiedPlessey,

        /// <remarks/>
        Barcode_1D_Code11,

        /// <remarks/>
        Barcode_1D_USD8,

        /// <remarks/>
        Barcode_1D_UCC12,

        /// <remarks/>
        Barcode_1D_UCC13,

        /// <remarks/>
        Barcode_1D_LOGMARS,

        /// <remarks/>
        Barcode_1D_Code128,

        /// <remarks/>
        Barcode_1D_Code128A,

        /// <remarks/>
        Barcode_1D_Code128B,

        /// <remarks/>
        Barcode_1D_Code128C,

        /// <remarks/>
        Barcode_1D_ITF14,

        /// <remarks/>
        Barcode_1D_Code93,

        /// <remarks/>
        Barcode_1D_TelePen,

        /// <remarks/>
        Barcode_PDF417,

        /// <remarks/>
        Barcode_QR,

        /// <remarks/>
        Barcode_DataMatrix,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/longtermdocs/")]
    public enum ConvertPdfResult {

        /// <remarks/>
        PRN_CR_SUCCESS,

        /// <remarks/>
        PRN_CR_UNKNOWN,

        /// <remarks/>
        PRN_CR_UNKNOWN_PRINT,

        /// <remarks/>
        PRN_CR_CANCELED,

        /// <remarks/>
        PRN_CR_CANCELED_INIT,

        /// <remarks/>
        PRN_CR_CANCELED_PRINT,

        /// <remarks/>
        PRN_CR_CONVERSION,

        /// <remarks/>
        PRN_CR_CONVERSION_INIT,

        /// <remarks/>
        PRN_CR_CONVERSION_PRINT,

        /// <remarks/>
        PRN_CR_EXEC_MACRO,

        /// <remarks/>
        PRN_CR_FILE_CONVERSION_TIMEOUT,

        /// <remarks/>
        PRN_CR_INITIALIZATION_TIMEOUT,

        /// <remarks/>
        PRN_CR_NO_FILE_ASSOCIATION,

        /// <remarks/>
        PRN_CR_OPEN_APP,

        /// <remarks/>
        PRN_CR_OPEN_DOC,

        /// <remarks/>
        PRN_CR_OUT_OF_MEMORY,

        /// <remarks/>
        PRN_CR_PAGE_CONVERSION_TIMEOUT,

        /// <remarks/>
        PRN_CR_PASSWORD_PROTECTED,

        /// <remarks/>
        PRN_CR_PROCESS_GONE,

        /// <remarks/>
        PRN_CR_PROCESS_GONE_INIT,

        /// <remarks/>
        PRN_CR_PROCESS_GONE_PRINT,

        /// <remarks/>
        PRN_CR_QUQUE_WAIT_TIMEOUT,

        /// <remarks/>
        PRN_CR_SET_APP_SETTING,

        /// <remarks/>
        PRN_CR_SET_DOC_SETTING,

        /// <remarks/>
        PRN_CR_SET_PRINTER,

        /// <remarks/>
        PRN_CR_SET_TEMP_DATA,

        /// <remarks/>
        PRN_CR_ADDIN_CONNECT,

        /// <remarks/>
        PRN_CR_ADDIN_EXEC,

        /// <remarks/>
        PRN_CR_ADDIN_NOT_FOUND,

        /// <remarks/>
        PRN_CR_ADDIN_TIMEOUT,

        /// <remarks/>
        PRN_CR_ADDIN_UNKNOWN,

        /// <remarks/>
        PRN_CR_UNSUPPORTED_EXTENSION,

        /// <remarks/>
        PRN_CR_PRIVATE_KEY_INACESSIBLE,

        /// <remarks/>
        PRN_CR_DIGITAL_SIGNING_DISABLED,

        /// <remarks/>
        PRN_CR_UNABLE_TO_SIGN_ENCRYPTED,

        /// <remarks/>
        PRN_CR_NONSIGNING_CERTIFICATE,

        /// <remarks/>
        PRN_CR_DIGITAL_SIGNATURE_ERROR,

        /// <remarks/>
        PRN_CR_VBS_NOT_FOUND,

        /// <remarks/>
        PRN_CR_VBS_ERR_READ,

        /// <remarks/>
        PRN_CR_SHELL_PRINT_ERR,

        /// <remarks/>
        PRN_CR_ERROR_FILE_NOT_FOUND,

        /// <remarks/>
        PRN_CR_ERROR_PATH_NOT_FOUND,

        /// <remarks/>
        PRN_CR_SE_ERR_ACCESSDENIED,

        /// <remarks/>
        PRN_CR_SE_ERR_OOM,

        /// <remarks/>
        PRN_CR_ERROR_BAD_FORMAT,

        /// <remarks/>
        PRN_CR_SE_ERR_SHARE,

        /// <remarks/>
        PRN_CR_SE_ERR_ASSOCINCOMPLETE,

        /// <remarks/>
        PRN_CR_SE_ERR_DDETIMEOUT,

        /// <remarks/>
        PRN_CR_SE_ERR_DDEFAIL,

        /// <remarks/>
        PRN_CR_SE_ERR_DDEBUSY,

        /// <remarks/>
        PRN_CR_SE_ERR_NOASSOC,

        /// <remarks/>
        PRN_CR_SE_ERR_DLLNOTFOUND,

        /// <remarks/>
        PRN_CR_SHELL_PRINT_ERR_MAX,

        /// <remarks/>
        PRN_CR_VBS_TRY_NEXT,

        /// <remarks/>
        PRN_CR_EXTENSION_NOT_ALLOWED,

        /// <remarks/>
        PRN_CR_PROFILE_NOT_FOUND,

        /// <remarks/>
        PRN_CR_UNKNOWN_FILE_TYPE,

        /// <remarks/>
        PRN_CR_STAMP_FILE_NOT_FOUND,

        /// <remarks/>
        PRN_CR_OUTPUT_FAILED,

        /// <remarks/>
        PRN_CR_EML_HAS_NO_ATTACHMENTS,

        /// <remarks/>
        PRN_CR_EML_NO_BODY_FOR_ATT,

        /// <remarks/>
        PRN_CR_EML_PARSING,

        /// <remarks/>
        PRN_CR_INPUT_TOO_LARGE,

        /// <remarks/>
        PRN_CR_ERR_CREATING_REPORT,

        /// <remarks/>
        PRN_CR_VBS_HOST_NOT_FOUND,

        /// <remarks/>
        PRN_CR_TIMESTAMP_ERROR,

        /// <remarks/>
        PRN_CR_NOT_IMPLEMENTED,

        /// <remarks/>
        PRN_CR_TRIAL_EXPIRED,

        /// <remarks/>
        PRN_CR_LICENCE_NOT_FOUND,

        /// <remarks/>
        PRN_CR_POSTPROCESSING,

        /// <remarks/>
        PRN_CR_PDFA_CONVERSION,

        /// <remarks/>
        PRN_CR_PDFA_VERIFICATION,

        /// <remarks/>
        PRN_CR_EXCEPTION,

        /// <remarks/>
        PRN_CR_UNABLE_MODIFY_SIGNED,

        /// <remarks/>
        PRN_CR_APPLICATION_CLOSING,

        /// <remarks/>
        PRN_CR_CODE_RECOGNITION,

        /// <remarks/>
        PRN_CR_PAGE_NOT_EXIST,

        /// <remarks/>
        PRN_CR_BARCODE_GENERATING,

        /// <remarks/>
        PRN_CR_BARCODE_SIZE_TOO_SMALL,

        /// <remarks/>
        PRN_CR_WAITING_AUTHORIZATION,

        /// <remarks/>
        PRN_CR_WP_WRONG_INPUT,

        /// <remarks/>
        PRN_CR_WP_METHOD_FAILED,

        /// <remarks/>
        PRN_CR_WEBSITE_NOT_TRUSTWORTY,

        /// <remarks/>
        PRN_CR_CONVERSION_REJECTED,

        /// <remarks/>
        PRN_CR_FILE_ALLREADY_EXISTS,

        /// <remarks/>
        PRN_CR_UNABLE_CONVERT_WITH_INVALID_SIGS,

        /// <remarks/>
        PRN_CR_NOT_MODIFIED,

        /// <remarks/>
        PRN_CR_UPLOAD_ERROR,

        /// <remarks/>
        PRN_CR_WEBSITE_NOT_FOUND,

        /// <remarks/>
        PRN_CR_PDFA_UNABLE_TO_CONVERT,

        /// <remarks/>
        PRN_CR_LTV_ANALYZE_ERROR,

        /// <remarks/>
        PRN_CR_LTV_REGISTER_ERROR,

        /// <remarks/>
        PRN_CR_LTV_UPDATE_ERROR,

        /// <remarks/>
        PRN_CR_LTV_UNREGISTER_ERROR,

        /// <remarks/>
        PRN_CR_LTV_GETINFO_ERROR,

        /// <remarks/>
        PRN_CR_LTV_GETFORUPDATE_ERROR,

        /// <remarks/>
        PRN_CR_LTV_SIGN_ERROR,

        /// <remarks/>
        PRN_CR_LTV_TIMESTAMP_ERROR,

        /// <remarks/>
        PRN_CR_DOCUMENT_NOT_SIGNED,

        /// <remarks/>
        PRN_CR_LTV_UPDATE_ID_NOT_FOUND,

        /// <remarks/>
        PRN_CR_LTV_UPDATE_HASH_MISMATCH,

        /// <remarks/>
        PRN_CR_LTV_UPDATE_FAILED,

        /// <remarks/>
        PRN_CR_LTV_INCONVENIENT_CONDITIONS,

        /// <remarks/>
        PRN_CR_TIMESTAMP_ERROR_UNAUTHORIZED,

        /// <remarks/>
        PRN_CR_TIMESTAMP_ERROR_PAYMENT_REQUIRED,

        /// <remarks/>
        PRN_CR_LTV_BACKEND_CONNECTION_ERROR,

        /// <remarks/>
        PRN_CR_WP_TRY_AGAIN,

        /// <remarks/>
        PRN_CR_TIMEOUT,

        /// <remarks/>
        PRN_CR_INVALID_INPUT,

        /// <remarks/>
        PRN_CR_LTV_REGISTER_PENDING,

        /// <remarks/>
        PRN_CR_LTV_REGISTER_PREPARED,
    }
}
namespace LoginAgent.LansaTroWSReference {
    using System.Xml.Serialization;
    using System;
    using System.CodeDom.Compiler;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public enum DocType {
        
        /// <remarks/>
        UNKNOWN,
        
        /// <remarks/>
        CMSPKCS7,
        
        /// <remarks/>
        CMSPKCS7Ext,
        
        /// <remarks/>
        PDF,
        
        /// <remarks/>
        XML,
        
        /// <remarks/>
        XML602FORM,
        
        /// <remarks/>
        XMLISDOC,
        
        /// <remarks/>
        ASiC_S_CAdES,
        
        /// <remarks/>
        ASiC_S_XAdES,
        
        /// <remarks/>
        ASiC_S_Tst,
        
        /// <remarks/>
        ASiC_E_CAdES_Tst,
        
        /// <remarks/>
        ASiC_E_XAdES,
        
        /// <remarks/>
        MS_WORD,
        
        /// <remarks/>
        MS_EXCEL,
        
        /// <remarks/>
        MS_PWR_PNT,
        
        /// <remarks/>
        ODF,
        
        /// <remarks/>
        EML,
        
        /// <remarks/>
        MSG,
        
        /// <remarks/>
        CERTIFICATE,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public enum SignatureType {
        
        /// <remarks/>
        DEFAULT,
        
        /// <remarks/>
        ENVELOPED,
        
        /// <remarks/>
        DETACHED,
        
        /// <remarks/>
        ENCAPSULATE,
        
        /// <remarks/>
        DETACHED_FROM_HASH,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public enum SigValidityCondition {
        
        /// <remarks/>
        ALL,
        
        /// <remarks/>
        AT_LEAST_ONE,
        
        /// <remarks/>
        LAST,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9221.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dalvavia.com/lansatro/")]
    public enum PreserveOperation {
        
        /// <remarks/>
        REGISTER,
        
        /// <remarks/>
        UPDATE,
        
        /// <remarks/>
        UNREGISTER,
        
        /// <remarks/>
        UNKNOWN,
    }
}
