// Types of the LTD (long-term docs) web reference that LTDWebService and its data classes name but
// that no file of this reference holds. The enums are joined from the login agent's copies of the
// LTD and QWS web references (004_App/src/App/App.cs); the completion arguments and handlers are written from the
// proxy's own On...Completed methods; DocInfo, DocEvidence and SdarAnalyzeProperties only as the
// types the ltv* operations name (the program reads none of their fields).
#pragma warning disable 1591

namespace QuameLor.LTDService {

    /// <summary>
    /// XmlSerializer writes and reads enum members by name. Renaming a member changes the XML sent
    /// to the service, and a name the service returns that this enum lacks makes deserialization
    /// throw. Member order only sets the numeric values, which never go over the wire.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum PageSize {
        /// <summary>
        /// Custom comes first and so is value 0: a PageSize field never set in code is sent as
        /// Custom.
        /// </summary>
        Custom,
        A0,
        A1,
        A10,
        A2,
        A3,
        A4,
        A5,
        A6,
        A7,
        A8,
        A9,
        ArchA,
        ArchB,
        ArchC,
        ArchD,
        ArchE,
        B0,
        B1,
        B2,
        B3,
        B4,
        B5,
        Flsa,
        HalfLetter,
        Ledger,
        Legal,
        Letter,
        Letter11x17,
        Note,
    }

    /// <summary>
    /// Same name-based mapping as PageSize; these uppercase, underscored names are the serialized
    /// text and must stay exactly as they are.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum AttachmentConversionHandling {
        /// <summary>
        /// Value 0, so an AttachmentConversionHandling field left unset sends IGNORE_ATTACHMENTS.
        /// </summary>
        IGNORE_ATTACHMENTS,
        ATTACH_WITHOUT_CONVERSION,
        CONVERT_FAILURE_END,
        CONVERT_FAILURE_SKIP,
        CONVERT_FAILURE_ATTACH_ORIGINAL,
        CONVERT_ALWAYS_ATTACH_ORIGINAL,
        CONCAT_FAILURE_END,
        CONCAT_FAILURE_SKIP,
        CONCAT_FAILURE_ATTACH_ORIGINAL,
        CONCAT_FAILURE_ATTACH_ERR_PAGE_AND_ORIGINAL,
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum AttachmentType {
        /// <summary>
        /// Attachment comes first, so an unset AttachmentType field sends Attachment, not
        /// Unspecified.
        /// </summary>
        Attachment,
        Source,
        Data,
        Alternative,
        Supplement,
        Unspecified,
    }

    /// <summary>
    /// Each full name, Barcode_1D_ prefix included, is the text exchanged with the service;
    /// shortening a name breaks the mapping for that code type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum Barcode_Subtype {
        /// <summary>
        /// First member, so an unset Barcode_Subtype field sends Barcode_1D_UPCVersionA.
        /// </summary>
        Barcode_1D_UPCVersionA,
        Barcode_1D_UPCVersionE,
        Barcode_1D_UPCSupplemental2Digit,
        Barcode_1D_UPCSupplemental5Digit,
        Barcode_1D_EAN13,
        Barcode_1D_EAN8,
        Barcode_1D_Interleaved2of5,
        Barcode_1D_Standard2of5,
        Barcode_1D_Industrial2of5,
        Barcode_1D_Code39,
        Barcode_1D_Code39Extended,
        Barcode_1D_Codabar,
        Barcode_1D_PostNet,
        Barcode_1D_Bookland,
        Barcode_1D_ISBN,
        Barcode_1D_JAN13,
        Barcode_1D_MSIMod10,
        Barcode_1D_MSI2Mod10,
        Barcode_1D_MSIMod11,
        Barcode_1D_MSIMod11Mod10,
        Barcode_1D_ModifiedPlessey,
        Barcode_1D_Code11,
        Barcode_1D_USD8,
        Barcode_1D_UCC12,
        Barcode_1D_UCC13,
        Barcode_1D_LOGMARS,
        Barcode_1D_Code128,
        Barcode_1D_Code128A,
        Barcode_1D_Code128B,
        Barcode_1D_Code128C,
        Barcode_1D_ITF14,
        Barcode_1D_Code93,
        Barcode_1D_TelePen,
        Barcode_PDF417,
        Barcode_QR,
        Barcode_DataMatrix,
    }

    /// <summary>
    /// A document type the service returns that this list lacks makes the whole response fail to
    /// deserialize. A new service type needs a member here with the identical name.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum DocType {
        /// <summary>
        /// UNKNOWN is value 0, the value of any DocType field not set in code.
        /// </summary>
        UNKNOWN,
        CMSPKCS7,
        CMSPKCS7Ext,
        PDF,
        XML,
        XML602FORM,
        XMLISDOC,
        ASiC_S_CAdES,
        ASiC_S_XAdES,
        ASiC_S_Tst,
        ASiC_E_CAdES_Tst,
        ASiC_E_XAdES,
        MS_WORD,
        MS_EXCEL,
        MS_PWR_PNT,
        ODF,
        EML,
        MSG,
        CERTIFICATE,
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum SignatureType {
        /// <summary>
        /// DEFAULT is value 0, so a SignatureType field left unset asks for DEFAULT.
        /// </summary>
        DEFAULT,
        ENVELOPED,
        DETACHED,
        ENCAPSULATE,
        DETACHED_FROM_HASH,
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public partial class DocInfo {
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public partial class DocEvidence {
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public partial class SdarAnalyzeProperties {
    }

    /// <summary>
    /// Completion arguments of an asynchronous LTDWebService call. Results holds what the
    /// synchronous method unpacks: the return value at index 0, then the out values in the order
    /// the operation declares them. Reading it rethrows the call's error, if any.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LTDWebServiceCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {

        /// <summary>
        /// Kept as given, not copied. Results hands out this same array, so every handler of one
        /// completion sees changes another handler makes to it.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Internal, so handlers receive these objects but only this assembly creates them. The
        /// exception and cancelled flag become Error and Cancelled of the base class; userState is
        /// the object passed with the call and is the only way to tell two concurrent completions
        /// of one operation apart.
        /// </summary>
        internal LTDWebServiceCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// There is no setter. Every read goes through the error check again, and every read
        /// returns the same array.
        /// </summary>
        public object[] Results {
            get {
                // Throws a TargetInvocationException wrapping Error when the call failed, or an
                // InvalidOperationException when it was cancelled. Check Error and Cancelled first
                // to handle those cases without a catch.
                this.RaiseExceptionIfNecessary();
                return this.results;
            }
        }
    }

    /// <summary>
    /// Each operation gets its own handler and argument type so that the proxy's events stay
    /// distinct; a handler for one operation cannot be attached to another's event.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void facRegisterFileCompletedEventHandler(object sender, facRegisterFileCompletedEventArgs e);

    /// <summary>
    /// Adds nothing to the base class. Results elements are typed object and need casting to the
    /// operation's return and out types by index.
    /// </summary>
    public class facRegisterFileCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal facRegisterFileCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetFileInfoCompletedEventHandler(object sender, GetFileInfoCompletedEventArgs e);

    public class GetFileInfoCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GetFileInfoCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void SearchTextCompletedEventHandler(object sender, SearchTextCompletedEventArgs e);

    public class SearchTextCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal SearchTextCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    /// <summary>
    /// ConvertWebPage2, ConvertWebPageAsync and ConvertWebPage are three separate operations; their
    /// handler types are not interchangeable even though the arguments carry the same members.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertWebPage2CompletedEventHandler(object sender, ConvertWebPage2CompletedEventArgs e);

    public class ConvertWebPage2CompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertWebPage2CompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    /// <summary>
    /// Here Async is part of the operation name, as the separate ConvertWebPage handler shows; it
    /// is not the event-based pattern's suffix.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertWebPageAsyncCompletedEventHandler(object sender, ConvertWebPageAsyncCompletedEventArgs e);

    public class ConvertWebPageAsyncCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertWebPageAsyncCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    /// <summary>
    /// For the ltv* operations, a DocInfo, DocEvidence or SdarAnalyzeProperties in Results carries
    /// no data: those classes declare no members, so the serializer skips every element the service
    /// sends inside them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvAnalyzeCompletedEventHandler(object sender, ltvAnalyzeCompletedEventArgs e);

    /// <summary>
    /// Index 0 is the return value even when the operation also has out values, which follow in
    /// declared order.
    /// </summary>
    public class ltvAnalyzeCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvAnalyzeCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvRegisterCompletedEventHandler(object sender, ltvRegisterCompletedEventArgs e);

    public class ltvRegisterCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvRegisterCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvUpdateCompletedEventHandler(object sender, ltvUpdateCompletedEventArgs e);

    public class ltvUpdateCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvUpdateCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvUnregisterCompletedEventHandler(object sender, ltvUnregisterCompletedEventArgs e);

    public class ltvUnregisterCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvUnregisterCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvGetInfoCompletedEventHandler(object sender, ltvGetInfoCompletedEventArgs e);

    public class ltvGetInfoCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvGetInfoCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvGetForUpdateCompletedEventHandler(object sender, ltvGetForUpdateCompletedEventArgs e);

    public class ltvGetForUpdateCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvGetForUpdateCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    /// <summary>
    /// ltvSign and ltvSign2 are distinct operations with distinct argument types; a completion of
    /// one never arrives through the other's event.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvSignCompletedEventHandler(object sender, ltvSignCompletedEventArgs e);

    public class ltvSignCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvSignCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvSign2CompletedEventHandler(object sender, ltvSign2CompletedEventArgs e);

    public class ltvSign2CompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvSign2CompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ltvTimestampCompletedEventHandler(object sender, ltvTimestampCompletedEventArgs e);

    public class ltvTimestampCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ltvTimestampCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void TestLTVCompletedEventHandler(object sender, TestLTVCompletedEventArgs e);

    public class TestLTVCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal TestLTVCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    /// <summary>
    /// GetSignatureReport2 and GetSignatureReport likewise complete through separate events and
    /// argument types.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetSignatureReport2CompletedEventHandler(object sender, GetSignatureReport2CompletedEventArgs e);

    public class GetSignatureReport2CompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GetSignatureReport2CompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetSignatureReportCompletedEventHandler(object sender, GetSignatureReportCompletedEventArgs e);

    public class GetSignatureReportCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GetSignatureReportCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void TestWebServiceCompletedEventHandler(object sender, TestWebServiceCompletedEventArgs e);

    public class TestWebServiceCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal TestWebServiceCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void TestLicenceCompletedEventHandler(object sender, TestLicenceCompletedEventArgs e);

    public class TestLicenceCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal TestLicenceCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertFileCompletedEventHandler(object sender, ConvertFileCompletedEventArgs e);

    public class ConvertFileCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertFileCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertFileExCompletedEventHandler(object sender, ConvertFileExCompletedEventArgs e);

    public class ConvertFileExCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertFileExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertFileFromURLCompletedEventHandler(object sender, ConvertFileFromURLCompletedEventArgs e);

    public class ConvertFileFromURLCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertFileFromURLCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void CompressPDFCompletedEventHandler(object sender, CompressPDFCompletedEventArgs e);

    public class CompressPDFCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal CompressPDFCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConcatCompletedEventHandler(object sender, ConcatCompletedEventArgs e);

    public class ConcatCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConcatCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void TestConvertFileCompletedEventHandler(object sender, TestConvertFileCompletedEventArgs e);

    public class TestConvertFileCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal TestConvertFileCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetProfileListCompletedEventHandler(object sender, GetProfileListCompletedEventArgs e);

    public class GetProfileListCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GetProfileListCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetTimeStampCompletedEventHandler(object sender, GetTimeStampCompletedEventArgs e);

    public class GetTimeStampCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GetTimeStampCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void TestTimeStampServiceCompletedEventHandler(object sender, TestTimeStampServiceCompletedEventArgs e);

    public class TestTimeStampServiceCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal TestTimeStampServiceCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void pdfaVerifyCompletedEventHandler(object sender, pdfaVerifyCompletedEventArgs e);

    public class pdfaVerifyCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal pdfaVerifyCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void pdfaConvertCompletedEventHandler(object sender, pdfaConvertCompletedEventArgs e);

    public class pdfaConvertCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal pdfaConvertCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void pdfaConvertExCompletedEventHandler(object sender, pdfaConvertExCompletedEventArgs e);

    public class pdfaConvertExCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal pdfaConvertExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void TestPDFACompletedEventHandler(object sender, TestPDFACompletedEventArgs e);

    public class TestPDFACompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal TestPDFACompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertWithClauseCompletedEventHandler(object sender, ConvertWithClauseCompletedEventArgs e);

    public class ConvertWithClauseCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertWithClauseCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertFromDigitalCompletedEventHandler(object sender, ConvertFromDigitalCompletedEventArgs e);

    public class ConvertFromDigitalCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertFromDigitalCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertToDigitalCompletedEventHandler(object sender, ConvertToDigitalCompletedEventArgs e);

    public class ConvertToDigitalCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertToDigitalCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void FinalizeConvertToDigitalCompletedEventHandler(object sender, FinalizeConvertToDigitalCompletedEventArgs e);

    public class FinalizeConvertToDigitalCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal FinalizeConvertToDigitalCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetVersionInfoCompletedEventHandler(object sender, GetVersionInfoCompletedEventArgs e);

    public class GetVersionInfoCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GetVersionInfoCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void TestOCRCompletedEventHandler(object sender, TestOCRCompletedEventArgs e);

    public class TestOCRCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal TestOCRCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    /// <summary>
    /// PdfToText and PdfToText2 are separate operations, each with its own completion type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void PdfToTextCompletedEventHandler(object sender, PdfToTextCompletedEventArgs e);

    public class PdfToTextCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal PdfToTextCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void PdfToText2CompletedEventHandler(object sender, PdfToText2CompletedEventArgs e);

    public class PdfToText2CompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal PdfToText2CompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ReadBarcodeCompletedEventHandler(object sender, ReadBarcodeCompletedEventArgs e);

    public class ReadBarcodeCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ReadBarcodeCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ReadBarcodeToStringCompletedEventHandler(object sender, ReadBarcodeToStringCompletedEventArgs e);

    public class ReadBarcodeToStringCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ReadBarcodeToStringCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GenerateBarcodeToPDFCompletedEventHandler(object sender, GenerateBarcodeToPDFCompletedEventArgs e);

    public class GenerateBarcodeToPDFCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GenerateBarcodeToPDFCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GenerateBarcodeToImageCompletedEventHandler(object sender, GenerateBarcodeToImageCompletedEventArgs e);

    public class GenerateBarcodeToImageCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GenerateBarcodeToImageCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GenerateCBA_QR_ToPDFCompletedEventHandler(object sender, GenerateCBA_QR_ToPDFCompletedEventArgs e);

    public class GenerateCBA_QR_ToPDFCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GenerateCBA_QR_ToPDFCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GenerateCBA_QR_ToImageCompletedEventHandler(object sender, GenerateCBA_QR_ToImageCompletedEventArgs e);

    public class GenerateCBA_QR_ToImageCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GenerateCBA_QR_ToImageCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void AddAttachmentCompletedEventHandler(object sender, AddAttachmentCompletedEventArgs e);

    public class AddAttachmentCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal AddAttachmentCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    /// <summary>
    /// Declared apart from ConvertWebPage2 and ConvertWebPageAsync above; each of the three events
    /// takes only its own handler type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void ConvertWebPageCompletedEventHandler(object sender, ConvertWebPageCompletedEventArgs e);

    public class ConvertWebPageCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal ConvertWebPageCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    public delegate void GetPDFInfoCompletedEventHandler(object sender, GetPDFInfoCompletedEventArgs e);

    public class GetPDFInfoCompletedEventArgs : LTDWebServiceCompletedEventArgs {
        internal GetPDFInfoCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) :
                base(results, exception, cancelled, userState) {
        }
    }
}
