namespace DocumentSigning {
    internal partial class UiMessages {
        internal static string Error_LockDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(246964), resourceCulture);
            }
        }
        internal static string Error_Login {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247001), resourceCulture);
            }
        }
        internal static string Error_Login_CannotConnect {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247024), resourceCulture);
            }
        }
        internal static string Error_Login_CheckProxy {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247075), resourceCulture);
            }
        }
        internal static string Error_Login_Denied {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247120), resourceCulture);
            }
        }
        internal static string Error_Login_EmptyResponse {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247157), resourceCulture);
            }
        }
        internal static string Error_Login_Forbidden {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247208), resourceCulture);
            }
        }
        internal static string Error_Login_NullResponse {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247251), resourceCulture);
            }
        }
        internal static string Error_Login_ProcessResponse {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247300), resourceCulture);
            }
        }
        internal static string Error_Login_Required {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247355), resourceCulture);
            }
        }
        internal static string Error_Login_Unauthorized {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247396), resourceCulture);
            }
        }
        internal static string Error_Login_UnsupportedWSUrl {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247445), resourceCulture);
            }
        }
        internal static string Error_Login_Verify {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247502), resourceCulture);
            }
        }
        internal static string Error_LTV {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247539), resourceCulture);
            }
        }
        internal static string Error_LTV_EmptyResult {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247558), resourceCulture);
            }
        }
        internal static string Error_LTV_Failed {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247601), resourceCulture);
            }
        }
        internal static string Error_LTV_Unavailable {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247634), resourceCulture);
            }
        }
        internal static string Error_Merge {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247677), resourceCulture);
            }
        }
        internal static string Error_Merge_BadInterval {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247700), resourceCulture);
            }
        }
        internal static string Error_Merge_PasswordRequired {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247747), resourceCulture);
            }
        }
        internal static string Error_Merge_Processing {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247804), resourceCulture);
            }
        }
        internal static string Error_Merge_UnauthorizedAccess {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247849), resourceCulture);
            }
        }
        internal static string Error_NoCodeSigningCertFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247910), resourceCulture);
            }
        }
        internal static string Error_NoDefaultApplication {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(247967), resourceCulture);
            }
        }
        internal static string Error_OCR {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248020), resourceCulture);
            }
        }
        internal static string Error_OCR_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248039), resourceCulture);
            }
        }
        internal static string Error_OCR_DisplayResult {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248072), resourceCulture);
            }
        }
        internal static string Error_OCR_DisplayResult_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248119), resourceCulture);
            }
        }
        internal static string Error_OCR_FetchResult {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248180), resourceCulture);
            }
        }
        internal static string Error_OCR_Timeout {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248223), resourceCulture);
            }
        }
        internal static string Error_Office {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248258), resourceCulture);
            }
        }
        internal static string Error_Office_ECDSA_NotSupported {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248283), resourceCulture);
            }
        }
        internal static string Error_Office_SignCorrupted {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248346), resourceCulture);
            }
        }
        internal static string Error_Office_Timestamp {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248399), resourceCulture);
            }
        }
        internal static string Error_OfficePreview {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248444), resourceCulture);
            }
        }
        internal static string Error_OfficePreview_Sign {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248483), resourceCulture);
            }
        }
        internal static string Error_OpenFile_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248532), resourceCulture);
            }
        }
        internal static string Error_OpenFile_Name {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248581), resourceCulture);
            }
        }
        internal static string Error_OpenFile_Name_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248620), resourceCulture);
            }
        }
        internal static string Error_OpenFile_NoInputData {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248679), resourceCulture);
            }
        }
        internal static string Error_OpenFile_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248732), resourceCulture);
            }
        }
        internal static string Error_OpenFolder {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248779), resourceCulture);
            }
        }
        internal static string Error_OpenPSProtocol_ExpectedPath {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248812), resourceCulture);
            }
        }
        internal static string Error_OpenPSProtocol_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248879), resourceCulture);
            }
        }
        internal static string Error_OpenPSProtocol_Null {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248938), resourceCulture);
            }
        }
        internal static string Error_OpenPSProtocol_NullRequest {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(248989), resourceCulture);
            }
        }
        internal static string Error_OpenRedacted {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249054), resourceCulture);
            }
        }
        internal static string Error_OutOfMemory {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249091), resourceCulture);
            }
        }
        internal static string Error_OwnerPassword_Mismatch {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249126), resourceCulture);
            }
        }
        internal static string Error_Package_FileFailed {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249183), resourceCulture);
            }
        }
        internal static string Error_Package_FileFailed_Ask {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249232), resourceCulture);
            }
        }
        internal static string Error_Package_Unavailable {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249289), resourceCulture);
            }
        }
        internal static string Error_PDFA3Object_Error {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249340), resourceCulture);
            }
        }
        internal static string Error_PDFA3Object_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249387), resourceCulture);
            }
        }
        internal static string Error_PDFA3Object_InputProcessing {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249442), resourceCulture);
            }
        }
        internal static string Error_PDFViewer_Init {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249509), resourceCulture);
            }
        }
        internal static string Error_SolraLix_BTDownload {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249550), resourceCulture);
            }
        }
        internal static string Error_SolraLix_CertNotPublic {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249605), resourceCulture);
            }
        }
        internal static string Error_SolraLix_CertNotPublic_ExternalCert_Load {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249666), resourceCulture);
            }
        }
        internal static string Error_SolraLix_DeleteRequest {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249763), resourceCulture);
            }
        }
        internal static string Error_SolraLix_Folder {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249824), resourceCulture);
            }
        }
        internal static string Error_SolraLix_Invalid_Email {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249871), resourceCulture);
            }
        }
        internal static string Error_SolraLix_KeysDoNotMatch {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249932), resourceCulture);
            }
        }
        internal static string Error_SolraLix_KeysDoNotMatch_WS {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(249995), resourceCulture);
            }
        }
        internal static string Error_SolraLix_Renewal_Perennial_NotAllowed {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250064), resourceCulture);
            }
        }
        internal static string Error_SolraLix_Renewal_StoreToToken {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250155), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RenewalExpired {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250230), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RenewalInternal {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250293), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RenewalNotIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250358), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RenewalOther {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250425), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RenewalRequest {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250484), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RenewalResponse {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250547), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RenewalSaveData {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250612), resourceCulture);
            }
        }
        internal static string Error_SolraLix_Request {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250677), resourceCulture);
            }
        }
        internal static string Error_SolraLix_Request_WithID {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250726), resourceCulture);
            }
        }
        internal static string Error_SolraLix_RequestSkipped_HSM_RoleNotSet {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250789), resourceCulture);
            }
        }
        internal static string Error_PowerShell_NoResults {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250882), resourceCulture);
            }
        }
        internal static string Error_PowerShell_OutputFileNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(250935), resourceCulture);
            }
        }
        internal static string Error_PowerShell_SignatureProblem {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251006), resourceCulture);
            }
        }
        internal static string Error_PowerShell_SigningScriptNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251073), resourceCulture);
            }
        }
        internal static string Error_PowerShell_UnexpectedResultFormat {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251150), resourceCulture);
            }
        }
        internal static string Error_PowerShell_UnknownError {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251229), resourceCulture);
            }
        }
        internal static string Error_PreInit {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251288), resourceCulture);
            }
        }
        internal static string Error_PrepareCMS {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251315), resourceCulture);
            }
        }
        internal static string Error_Print {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251348), resourceCulture);
            }
        }
        internal static string Error_Print_BadInterval_End {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251371), resourceCulture);
            }
        }
        internal static string Error_Print_BadInterval_Start {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251426), resourceCulture);
            }
        }
        internal static string Error_Protected_Extract {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251485), resourceCulture);
            }
        }
        internal static string Error_Protected_Modify {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251532), resourceCulture);
            }
        }
        internal static string Error_Protected_Print {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251577), resourceCulture);
            }
        }
        internal static string Error_Proxy_InvalidURL {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251620), resourceCulture);
            }
        }
        internal static string Error_Proxy_SettingError {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251665), resourceCulture);
            }
        }
        internal static string Error_ProxyTest_NoResponse {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251714), resourceCulture);
            }
        }
        internal static string Error_PS_HSMRequest_LoginNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251767), resourceCulture);
            }
        }
        internal static string Error_Recent_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251834), resourceCulture);
            }
        }
        internal static string Error_Redact {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251877), resourceCulture);
            }
        }
        internal static string Error_RedactMask_InvalidFile {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251902), resourceCulture);
            }
        }
        internal static string Error_RedactMask_Save_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(251959), resourceCulture);
            }
        }
        internal static string Error_RedactMask_Save_NoArea {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252022), resourceCulture);
            }
        }
        internal static string Error_RemoteResponseNull {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252079), resourceCulture);
            }
        }
        internal static string Error_Remove {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252128), resourceCulture);
            }
        }
        internal static string Error_Remove_BadInterval {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252153), resourceCulture);
            }
        }
        internal static string Error_Remove_NullDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252202), resourceCulture);
            }
        }
        internal static string Error_RemoveSignatures_InvalidParameter {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252253), resourceCulture);
            }
        }
        internal static string Error_RemoveSignatures_Unsuccessful {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252332), resourceCulture);
            }
        }
        internal static string Error_RequestedSigningProfileNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252403), resourceCulture);
            }
        }
        internal static string Error_ResolveAttachments {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252478), resourceCulture);
            }
        }
        internal static string Error_RestoreBackedDocument_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252527), resourceCulture);
            }
        }
        internal static string Error_Save_Temporary {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252596), resourceCulture);
            }
        }
        internal static string Error_Save_Temporary_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252637), resourceCulture);
            }
        }
        internal static string Error_SaveCopyToBytes {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252692), resourceCulture);
            }
        }
        internal static string Error_SaveToDestination_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252735), resourceCulture);
            }
        }
        internal static string Error_SaveToDestination_Extended {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252796), resourceCulture);
            }
        }
        internal static string Error_SaveToDestination_Path {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252861), resourceCulture);
            }
        }
        internal static string Error_Scan {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252918), resourceCulture);
            }
        }
        internal static string Error_Scan_COM {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252939), resourceCulture);
            }
        }
        internal static string Error_Scan_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(252968), resourceCulture);
            }
        }
        internal static string Error_Seal {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(253009), resourceCulture);
            }
        }
        internal static string Error_Seal_NotAvailableForThisPlan {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(253030), resourceCulture);
            }
        }
        internal static string Error_Seal_UnsupportedFileType {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(253099), resourceCulture);
            }
        }
        internal static string Error_Security_NoPasswordSet {
            get {
                return ResourceManager.GetString(MessageStrings.Decode(253160), resourceCulture);
            }
        }
    }
}
