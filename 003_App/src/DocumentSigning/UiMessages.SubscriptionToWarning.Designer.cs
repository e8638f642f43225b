namespace DocumentSigning {
    using System;
    
    
    internal partial class UiMessages {
        
        internal static string Subscription_Expiring_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286257), resourceCulture);
            }
        }
        
        internal static string Subscription_Expiring_Part2 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286308), resourceCulture);
            }
        }
        
        internal static string Subscription_Expiring_Today {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286363), resourceCulture);
            }
        }
        
        internal static string Subscription_Trial_Expiring_Few {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286418), resourceCulture);
            }
        }
        
        internal static string Subscription_Trial_Expiring_Many {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286481), resourceCulture);
            }
        }
        
        internal static string Subscription_Trial_Expiring_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286546), resourceCulture);
            }
        }
        
        internal static string Subscription_Trial_Expiring_Today {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286609), resourceCulture);
            }
        }
        
        internal static string TextRemainder {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286676), resourceCulture);
            }
        }
        
        internal static string TimestampingProfileNotAllowedReason_Batch_RawOffice {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286703), resourceCulture);
            }
        }
        
        internal static string TimestampingProfileNotAllowedReason_Office {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286806), resourceCulture);
            }
        }
        
        internal static string TimestampingProfileNotAllowedReason_XML {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286891), resourceCulture);
            }
        }
        
        internal static string TinyViewer_Suffix_Protocol {
            get {
                return ResourceManager.GetString(MessageStrings.Get(286970), resourceCulture);
            }
        }
        
        internal static string TinyViewer_Suffix_SignedVersion {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287023), resourceCulture);
            }
        }
        
        internal static string Title_LogFile_Path {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287086), resourceCulture);
            }
        }
        
        internal static string TokenPINDialog_Label {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287123), resourceCulture);
            }
        }
        
        internal static string Tooltip_Sign_ASiC {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287164), resourceCulture);
            }
        }
        
        internal static string Tooltip_Sign_CAdES {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287199), resourceCulture);
            }
        }
        
        internal static string Tooltip_Sign_XAdES {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287236), resourceCulture);
            }
        }
        
        internal static string Unknown_Femininum {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287273), resourceCulture);
            }
        }
        
        internal static string Unknown_Masculinum {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287308), resourceCulture);
            }
        }
        
        internal static string Unknown_Neutrum {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287345), resourceCulture);
            }
        }
        
        internal static string Url_SolraLix_CertificateRevocation {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287376), resourceCulture);
            }
        }
        
        internal static string Url_Lansatro_Tariffs {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287449), resourceCulture);
            }
        }
        
        internal static string Verify_Conformance_Error {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287490), resourceCulture);
            }
        }
        
        internal static string Verify_Conformance_OK {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287539), resourceCulture);
            }
        }
        
        internal static string Verify_ErrorDescription {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287582), resourceCulture);
            }
        }
        
        internal static string Verify_FoundIssues {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287629), resourceCulture);
            }
        }
        
        internal static string Verify_Title_Conformance {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287666), resourceCulture);
            }
        }
        
        internal static string Verify_Title_LTV {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287715), resourceCulture);
            }
        }
        
        internal static string Version {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287748), resourceCulture);
            }
        }
        
        internal static string Viewer_Title_Default {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287763), resourceCulture);
            }
        }
        
        internal static string Viewer_Title_SignedVersion {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287804), resourceCulture);
            }
        }
        
        internal static string Viewer_Title_VerificationClause {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287857), resourceCulture);
            }
        }
        
        internal static string ViewMode_Continuous {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287920), resourceCulture);
            }
        }
        
        internal static string ViewMode_SinglePage {
            get {
                return ResourceManager.GetString(MessageStrings.Get(287959), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap wait {
            get {
                object obj = ResourceManager.GetObject(MessageStrings.Get(287998), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Warning {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288007), resourceCulture);
            }
        }
        
        internal static string Warning_AddText_SizeTooBig {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288022), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_Cancelled {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288075), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_Conversion_LTDUnavailable {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288122), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_Conversion_NotRegistered {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288201), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_Conversion_SubscriptionNotValid {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288278), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_LocalCertsOnly {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288369), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_OnlyPDFAllowed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288426), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_OutputFolderNotEmpty {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288483), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_Present {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288552), resourceCulture);
            }
        }
        
        internal static string Warning_Batch_Visualization_RawOfficeInList {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288595), resourceCulture);
            }
        }
        
        internal static string Warning_Bluetooth_NotConnected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288682), resourceCulture);
            }
        }
        
        internal static string Warning_BluetoothSigningNotAvailable {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288743), resourceCulture);
            }
        }
        
        internal static string Warning_CannotRemoveAttachment_Signed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288816), resourceCulture);
            }
        }
        
        internal static string Warning_CertificateRevocationCheckFailure_Renewal {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288891), resourceCulture);
            }
        }
        
        internal static string Warning_CertificateRevoked_Renewal {
            get {
                return ResourceManager.GetString(MessageStrings.Get(288990), resourceCulture);
            }
        }
        
        internal static string Warning_Compress {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289059), resourceCulture);
            }
        }
        
        internal static string Warning_Compress_Signed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289092), resourceCulture);
            }
        }
        
        internal static string Warning_Conversion_Encrypted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289139), resourceCulture);
            }
        }
        
        internal static string Warning_Conversion_NotPossible {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289196), resourceCulture);
            }
        }
        
        internal static string Warning_Conversion_RemoveSignaturesDuringConversion {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289257), resourceCulture);
            }
        }
        
        internal static string Warning_Convert_Replace {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289360), resourceCulture);
            }
        }
        
        internal static string Warning_Convert_Replace_PDF {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289407), resourceCulture);
            }
        }
        
        internal static string Warning_Convert_Signed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289462), resourceCulture);
            }
        }
        
        internal static string Warning_Document_NoPages {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289507), resourceCulture);
            }
        }
        
        internal static string Warning_Document_NotPDF {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289556), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentAlreadyContainsSignatureFieldWithName {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289603), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentFresh_Close {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289710), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentFresh_Exit {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289765), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentFresh_Logout {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289818), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentFresh_Open {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289875), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentModified_Close {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289928), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentModified_Exit {
            get {
                return ResourceManager.GetString(MessageStrings.Get(289989), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentModified_Logout {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290048), resourceCulture);
            }
        }
        
        internal static string Warning_DocumentModified_Open {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290111), resourceCulture);
            }
        }
        
        internal static string Warning_DragDrop_NoSupportedFile {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290170), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_Multiple {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290235), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_Multiple_0Days {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290290), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_Multiple_1Day {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290357), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_Multiple_CertManagement {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290422), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_Multiple_MoreDays1 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290507), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_Multiple_MoreDays2 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290582), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_One_CertManagement {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290657), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_One_Public_CertManagement {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290732), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_One_Qualified_CertManagement {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290821), resourceCulture);
            }
        }
        
        internal static string Warning_Export_DisplayOutput_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290916), resourceCulture);
            }
        }
        
        internal static string Warning_FAC_DocumentUpload_Threshold {
            get {
                return ResourceManager.GetString(MessageStrings.Get(290987), resourceCulture);
            }
        }
        
        internal static string Warning_FileTooLargeForWS {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291060), resourceCulture);
            }
        }
        
        internal static string Warning_Forbidden_Modify {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291111), resourceCulture);
            }
        }
        
        internal static string Warning_FormDataModifiedInSignedDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291160), resourceCulture);
            }
        }
        
        internal static string Warning_HSM_NewPINMismatch {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291241), resourceCulture);
            }
        }
        
        internal static string Warning_ISDS_AccessRestricted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291294), resourceCulture);
            }
        }
        
        internal static string Warning_ISDS_AttachmentLimitExceeded {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291353), resourceCulture);
            }
        }
        
        internal static string Warning_ISDS_ClientCertExpiration {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291426), resourceCulture);
            }
        }
        
        internal static string Warning_ISDS_PasswordExpiration {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291493), resourceCulture);
            }
        }
        
        internal static string Warning_KB_DecryptFileFromCNB_NoDecryptedFileSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291556), resourceCulture);
            }
        }
        
        internal static string Warning_KB_DecryptFileFromCNB_NoSignatureFileSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291653), resourceCulture);
            }
        }
        
        internal static string Warning_LocalZFO_ZippedForm {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291750), resourceCulture);
            }
        }
        
        internal static string Warning_LogFile_NotResolved {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291805), resourceCulture);
            }
        }
        
        internal static string Warning_Login_Busy {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291860), resourceCulture);
            }
        }
        
        internal static string Warning_LoginRequired {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291897), resourceCulture);
            }
        }
        
        internal static string Warning_LTDNotAvailable_Action {
            get {
                return ResourceManager.GetString(MessageStrings.Get(291940), resourceCulture);
            }
        }
        
        internal static string Warning_Merge_MergedDocumentsMayBeSigned {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292001), resourceCulture);
            }
        }
        
        internal static string Warning_Merge_RemoveSignaturesFailed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292082), resourceCulture);
            }
        }
        
        internal static string Warning_Merge_SignaturesFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292155), resourceCulture);
            }
        }
        
        internal static string Warning_OCR_Lengthy {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292214), resourceCulture);
            }
        }
        
        internal static string Warning_OCR_NotPerformed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292253), resourceCulture);
            }
        }
        
        internal static string Warning_OCR_XMPRemoving {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292302), resourceCulture);
            }
        }
        
        internal static string Warning_OperationInProgress {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292349), resourceCulture);
            }
        }
        
        internal static string Warning_Package_SomeFailed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292404), resourceCulture);
            }
        }
        
        internal static string Warning_PDFA_AddText {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292457), resourceCulture);
            }
        }
        
        internal static string Warning_PDFA_PlainVisualization {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292498), resourceCulture);
            }
        }
        
        internal static string Warning_PDFA_TransparentImage_PlainVisualization {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292561), resourceCulture);
            }
        }
        
        internal static string Warning_PDFAVerify_Encrypted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292658), resourceCulture);
            }
        }
        
        internal static string Warning_PlainVisualization_Signed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292715), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_CertificateNotImported {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292782), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_HSMDisclaimer_NotChecked {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292865), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_New_NonQSCD {
            get {
                return ResourceManager.GetString(MessageStrings.Get(292952), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_NoDeviceSelected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293013), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_QCAS_NotAllowedForHSM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293084), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_Renewal_CertMissing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293165), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_Renewal_DigitalSignatureUsageMissing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293242), resourceCulture);
            }
        }
    }
}
