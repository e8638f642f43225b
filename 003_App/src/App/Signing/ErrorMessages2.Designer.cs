namespace App.Signing {
    internal partial class ErrorMessages2 {
        
        internal static string Error_Batch_Visualization_CannotConvertOfficeForPreview_ServiceNotAvailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(203913), resourceCulture);
            }
        }
        
        internal static string Error_Batch_Visualization_FailedToLoadDocumentForPreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204065), resourceCulture);
            }
        }
        
        internal static string Error_Batch_Visualization_FailedToPrepareDocumentForPreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204178), resourceCulture);
            }
        }
        
        internal static string Error_Batch_Visualization_NoPreviewPath {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204297), resourceCulture);
            }
        }
        
        internal static string Error_BatchConversionCmd_ListNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204376), resourceCulture);
            }
        }
        
        internal static string Error_BatchConversionCmd_ListProcessingFailure {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204451), resourceCulture);
            }
        }
        
        internal static string Error_BT_NullResponse {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204544), resourceCulture);
            }
        }
        
        internal static string Error_BTException_Signing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204587), resourceCulture);
            }
        }
        
        internal static string Error_CAdES_Detached_FailedToSaveInput {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204638), resourceCulture);
            }
        }
        
        internal static string Error_CAdES_Failed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204715), resourceCulture);
            }
        }
        
        internal static string Error_CAdES_Failed_TS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204752), resourceCulture);
            }
        }
        
        internal static string Error_CAdES_Failed_TS_Data {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204795), resourceCulture);
            }
        }
        
        internal static string Error_CallJP2Launcher {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204848), resourceCulture);
            }
        }
        
        internal static string Error_CannotSign_MissingPrivateKey {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204891), resourceCulture);
            }
        }
        
        internal static string Error_CannotWrite {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204960), resourceCulture);
            }
        }
        
        internal static string Error_CannotWriteToFolder_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(204995), resourceCulture);
            }
        }
        
        internal static string Error_CertDlg_Details {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205060), resourceCulture);
            }
        }
        
        internal static string Error_CertDlg_EmptyTag {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205103), resourceCulture);
            }
        }
        
        internal static string Error_CertificateProcessing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205148), resourceCulture);
            }
        }
        
        internal static string Error_CertificateProtocolOpening {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205203), resourceCulture);
            }
        }
        
        internal static string Error_CertManager {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205268), resourceCulture);
            }
        }
        
        internal static string Error_CertProxy_NotSet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205303), resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_CertificateProblem {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205348), resourceCulture);
            }
        }
        
        internal static string Error_Compress {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205421), resourceCulture);
            }
        }
        
        internal static string Error_Compress_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205450), resourceCulture);
            }
        }
        
        internal static string Error_Compress_NoInput {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205499), resourceCulture);
            }
        }
        
        internal static string Error_Compress_RemoveSignatures {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205544), resourceCulture);
            }
        }
        
        internal static string Error_Context_Convert_InvalidPassword {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205607), resourceCulture);
            }
        }
        
        internal static string Error_Context_Sign_InvalidPassword {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205682), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205751), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_EmptyResult {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205798), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_Format_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205855), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_Format_InvalidFile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205922), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_Input {
            get {
                return ResourceManager.GetString(StringTable.GetString2(205993), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_Input_NoExtension {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206038), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_InvalidParameter {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206107), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_OfferImage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206174), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_OpenConverted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206229), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_OpenConverted_Saved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206290), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_PDFA_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206363), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_PDFA_OfferImage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206420), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_PDFX_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206485), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_PrepareDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206542), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_Service_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206607), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_UnknownFileType {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206670), resourceCulture);
            }
        }
        
        internal static string Error_Conversion_UnsupportedFileType {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206735), resourceCulture);
            }
        }
        
        internal static string Error_CreatedArea {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206808), resourceCulture);
            }
        }
        
        internal static string Error_CurrentPage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206843), resourceCulture);
            }
        }
        
        internal static string Error_DateIntervalNotValid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206878), resourceCulture);
            }
        }
        
        internal static string Error_DeleteNewCertificateRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206931), resourceCulture);
            }
        }
        
        internal static string Error_DeleteNewCertificateRequest_Token {
            get {
                return ResourceManager.GetString(StringTable.GetString2(206998), resourceCulture);
            }
        }
        
        internal static string Error_DeleteRenewalCertificateRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207077), resourceCulture);
            }
        }
        
        internal static string Error_DeleteRenewalCertificateRequest_Token {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207152), resourceCulture);
            }
        }
        
        internal static string Error_Document_ComputeHash {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207239), resourceCulture);
            }
        }
        
        internal static string Error_Document_Download {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207292), resourceCulture);
            }
        }
        
        internal static string Error_Document_GetData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207339), resourceCulture);
            }
        }
        
        internal static string Error_Document_Load {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207384), resourceCulture);
            }
        }
        
        internal static string Error_Document_NoData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207423), resourceCulture);
            }
        }
        
        internal static string Error_Document_Null {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207466), resourceCulture);
            }
        }
        
        internal static string Error_Document_Upload {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207505), resourceCulture);
            }
        }
        
        internal static string Error_EmptyFieldCreation {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207548), resourceCulture);
            }
        }
        
        internal static string Error_EmptyFieldProcessing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207597), resourceCulture);
            }
        }
        
        internal static string Error_Encrypt_OwnerPassword_Empty {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207650), resourceCulture);
            }
        }
        
        internal static string Error_Encrypt_UserPassword_Empty {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207717), resourceCulture);
            }
        }
        
        internal static string Error_Export_Clipboard {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207782), resourceCulture);
            }
        }
        
        internal static string Error_Export_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207827), resourceCulture);
            }
        }
        
        internal static string Error_Export_General {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207872), resourceCulture);
            }
        }
        
        internal static string Error_ExtSignVis_Lock {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207913), resourceCulture);
            }
        }
        
        internal static string Error_FAC_DocumentUpdate_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(207956), resourceCulture);
            }
        }
        
        internal static string Error_FAC_DocumentUpload {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208019), resourceCulture);
            }
        }
        
        internal static string Error_FAC_DocumentUpload_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208068), resourceCulture);
            }
        }
        
        internal static string Error_FAC_DocumentUpload_Detail_SaveLocal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208131), resourceCulture);
            }
        }
        
        internal static string Error_FAC602Task_IncompleteData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208214), resourceCulture);
            }
        }
        
        internal static string Error_FAC602Task_UnsupportedCommand {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208277), resourceCulture);
            }
        }
        
        internal static string Error_FailedToGetRequestedDocPage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208348), resourceCulture);
            }
        }
        
        internal static string Error_FailedToGetSigningCertInfo {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208415), resourceCulture);
            }
        }
        
        internal static string Error_FailedToRemoveAttachment {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208480), resourceCulture);
            }
        }
        
        internal static string Error_FailedToRemoveRequestDataFromHWToken {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208541), resourceCulture);
            }
        }
        
        internal static string Error_PELDERIA_Anonymize_NoData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208626), resourceCulture);
            }
        }
        
        internal static string Error_File_Empty {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208679), resourceCulture);
            }
        }
        
        internal static string Error_File_NotPDF {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208712), resourceCulture);
            }
        }
        
        internal static string Error_GetArea_MissingData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208747), resourceCulture);
            }
        }
        
        internal static string Error_GetArea_OpenDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208798), resourceCulture);
            }
        }
        
        internal static string Error_GetFileForConversion_Preprocessing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208851), resourceCulture);
            }
        }
        
        internal static string Error_GetSignedVersion_InvalidIndex {
            get {
                return ResourceManager.GetString(StringTable.GetString2(208932), resourceCulture);
            }
        }
        
        internal static string Error_HSM_ChangeAuthMode_602KeyNotRegistered {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209003), resourceCulture);
            }
        }
        
        internal static string Error_HSM_ChangeAuthMode_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209092), resourceCulture);
            }
        }
        
        internal static string Error_HSM_ChangePin_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209155), resourceCulture);
            }
        }
        
        internal static string Error_HSM_FailedToBindSelectedCertificate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209208), resourceCulture);
            }
        }
        
        internal static string Error_HSM_FetchCerts_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209291), resourceCulture);
            }
        }
        
        internal static string Error_HSM_ImportGeneratedCertificate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209346), resourceCulture);
            }
        }
        
        internal static string Error_HSM_InvalidPIN {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209419), resourceCulture);
            }
        }
        
        internal static string Error_HSM_InvalidPUK {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209460), resourceCulture);
            }
        }
        
        internal static string Error_HSM_Renewal_PSRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209501), resourceCulture);
            }
        }
        
        internal static string Error_HSM_WebServiceNotInitialized {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209556), resourceCulture);
            }
        }
        
        internal static string Error_HWTokenNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209625), resourceCulture);
            }
        }
        
        internal static string Error_HWTokenNotFound_Name {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209668), resourceCulture);
            }
        }
        
        internal static string Error_ImageAnnot_DisplayImage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209721), resourceCulture);
            }
        }
        
        internal static string Error_Import {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209780), resourceCulture);
            }
        }
        
        internal static string Error_InvalidInputFile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209805), resourceCulture);
            }
        }
        
        internal static string Error_InvalidPage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209850), resourceCulture);
            }
        }
        
        internal static string Error_InvalidParameter {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209885), resourceCulture);
            }
        }
        
        internal static string Error_InvalidURL {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209930), resourceCulture);
            }
        }
        
        internal static string Error_IO_BatchVisual_FailedToLoad {
            get {
                return ResourceManager.GetString(StringTable.GetString2(209963), resourceCulture);
            }
        }
        
        internal static string Error_IO_BatchVisual_FileNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210030), resourceCulture);
            }
        }
        
        internal static string Error_IO_BatchVisual_IncompleteRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210097), resourceCulture);
            }
        }
        
        internal static string Error_IO_BatchVisual_MissingData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210174), resourceCulture);
            }
        }
        
        internal static string Error_IO_NoRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210239), resourceCulture);
            }
        }
        
        internal static string Error_ISDS_ModuleException {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210276), resourceCulture);
            }
        }
        
        internal static string Error_KB_StartAdobeReader {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210329), resourceCulture);
            }
        }
        
        internal static string Error_LicCert_Error {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210380), resourceCulture);
            }
        }
        
        internal static string Error_LicCert_InvalidResponse {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210419), resourceCulture);
            }
        }
        
        internal static string Error_LicCert_Unsuccessful {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210478), resourceCulture);
            }
        }
        
        internal static string Error_LocalZFO_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210531), resourceCulture);
            }
        }
        
        internal static string Error_LocalZFO_VerificationFailed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210580), resourceCulture);
            }
        }
        
        internal static string Error_LockDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210647), resourceCulture);
            }
        }
        
        internal static string Error_Login {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210684), resourceCulture);
            }
        }
        
        internal static string Error_Login_CannotConnect {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210707), resourceCulture);
            }
        }
        
        internal static string Error_Login_CheckProxy {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210758), resourceCulture);
            }
        }
    }
}
