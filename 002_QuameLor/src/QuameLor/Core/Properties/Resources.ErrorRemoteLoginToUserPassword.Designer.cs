namespace QuameLor.Core.Properties {
    public partial class Resources {
        
        public static string Error_RemoteLogin_Basic {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163621), resourceCulture);
            }
        }
        
        public static string Error_RemoteLogin_Basic_Prompt {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163668), resourceCulture);
            }
        }
        
        public static string Error_RemoteLogin_Cert {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163729), resourceCulture);
            }
        }
        
        public static string Error_RemoteLogin_ConnectionError {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163774), resourceCulture);
            }
        }
        
        public static string Error_RemoteLogin_Invalid {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163841), resourceCulture);
            }
        }
        
        public static string Error_RemoteResponseNull {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163892), resourceCulture);
            }
        }
        
        public static string Error_Remove {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163941), resourceCulture);
            }
        }
        
        public static string Error_Remove_BadInterval {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(163966), resourceCulture);
            }
        }
        
        public static string Error_Remove_NullDocument {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164015), resourceCulture);
            }
        }
        
        public static string Error_RemoveSignatures_InvalidParameter {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164066), resourceCulture);
            }
        }
        
        public static string Error_RemoveSignatures_Unsuccessful {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164145), resourceCulture);
            }
        }
        
        public static string Error_ResolveAttachments {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164216), resourceCulture);
            }
        }
        
        public static string Error_SaveCopyToBytes {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164265), resourceCulture);
            }
        }
        
        public static string Error_SaveToDestination {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164308), resourceCulture);
            }
        }
        
        public static string Error_SaveToDestination_Detail {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164355), resourceCulture);
            }
        }
        
        public static string Error_SaveToDestination_Extended {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164416), resourceCulture);
            }
        }
        
        public static string Error_SaveToDestination_Path {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164481), resourceCulture);
            }
        }
        
        public static string Error_SBB_8193 {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164538), resourceCulture);
            }
        }
        
        public static string Error_SBB_8194_Decryption {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164567), resourceCulture);
            }
        }
        
        public static string Error_SBB_8194_Verification {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164618), resourceCulture);
            }
        }
        
        public static string Error_SBB_8195 {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164673), resourceCulture);
            }
        }
        
        public static string Error_SBB_8198 {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164702), resourceCulture);
            }
        }
        
        public static string Error_SBB_8204 {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164731), resourceCulture);
            }
        }
        
        public static string Error_SBB_8205 {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164760), resourceCulture);
            }
        }
        
        public static string Error_SBT_GetCertData_DataLoading {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164789), resourceCulture);
            }
        }
        
        public static string Error_SBT_GetCertData_Detail {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164856), resourceCulture);
            }
        }
        
        public static string Error_SBT_GetCertData_InvalidResponse {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164913), resourceCulture);
            }
        }
        
        public static string Error_SBT_GetCertData_NoCertificates {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(164988), resourceCulture);
            }
        }
        
        public static string Error_SBT_GetCertData_NullResponse {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165061), resourceCulture);
            }
        }
        
        public static string Error_SBT_Listing_Detail {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165130), resourceCulture);
            }
        }
        
        public static string Error_SBT_Listing_NullResponse {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165179), resourceCulture);
            }
        }
        
        public static string Error_SBT_Listing_UnexpectedResponse_Detail {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165240), resourceCulture);
            }
        }
        
        public static string Error_SBT_NoCertificateChain {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165327), resourceCulture);
            }
        }
        
        public static string Error_SBT_UnsuccessfulResponse {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165384), resourceCulture);
            }
        }
        
        public static string Error_Scan {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165445), resourceCulture);
            }
        }
        
        public static string Error_Scan_COM {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165466), resourceCulture);
            }
        }
        
        public static string Error_Scan_Exception {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165495), resourceCulture);
            }
        }
        
        public static string Error_Seal_PINDialogCancelled {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165536), resourceCulture);
            }
        }
        
        public static string Error_Security_NoPasswordSet {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165595), resourceCulture);
            }
        }
        
        public static string Error_SelectedCertNull {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165652), resourceCulture);
            }
        }
        
        public static string Error_SendToISDS_TempCopySave {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165697), resourceCulture);
            }
        }
        
        public static string Error_Sign_602Key_Rejected {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165756), resourceCulture);
            }
        }
        
        public static string Error_Sign_602Key_TimeOut {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165809), resourceCulture);
            }
        }
        
        public static string Error_Sign_Cancelled {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165860), resourceCulture);
            }
        }
        
        public static string Error_Sign_CertificateMissingInProfile {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165901), resourceCulture);
            }
        }
        
        public static string Error_Sign_EmptyCartridge {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(165978), resourceCulture);
            }
        }
        
        public static string Error_Sign_EmptySignatureField_NotFound {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166029), resourceCulture);
            }
        }
        
        public static string Error_Sign_Failed {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166108), resourceCulture);
            }
        }
        
        public static string Error_Sign_General {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166143), resourceCulture);
            }
        }
        
        public static string Error_Sign_InvalidInput {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166180), resourceCulture);
            }
        }
        
        public static string Error_Sign_LoginError {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166227), resourceCulture);
            }
        }
        
        public static string Error_Sign_PDFParseError {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166270), resourceCulture);
            }
        }
        
        public static string Error_Sign_ProfileCertificateNotSet {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166319), resourceCulture);
            }
        }
        
        public static string Error_Sign_ProviderLibraryNotSet {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166390), resourceCulture);
            }
        }
        
        public static string Error_Sign_Secured {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166455), resourceCulture);
            }
        }
        
        public static string Error_Sign_TimeStamp {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166492), resourceCulture);
            }
        }
        
        public static string Error_Sign_TimeStamp_Company {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166533), resourceCulture);
            }
        }
        
        public static string Error_Sign_TSANotFound {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166590), resourceCulture);
            }
        }
        
        public static string Error_Sign_TSAUnauthorized {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166635), resourceCulture);
            }
        }
        
        public static string Error_Sign_Unauthorized {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166688), resourceCulture);
            }
        }
        
        public static string Error_Sign_Visualized {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166735), resourceCulture);
            }
        }
        
        public static string Error_Sign_Visualized_Exception {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166778), resourceCulture);
            }
        }
        
        public static string Error_Sign_WrongPIN {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166841), resourceCulture);
            }
        }
        
        public static string Error_SignatureConfigFile_Read {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166880), resourceCulture);
            }
        }
        
        public static string Error_SignatureConfigFile_Read_Custom {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(166941), resourceCulture);
            }
        }
        
        public static string Error_SignatureConfigFile_Write {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167016), resourceCulture);
            }
        }
        
        public static string Error_SignatureImage_DefaultStream {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167079), resourceCulture);
            }
        }
        
        public static string Error_SignatureImage_Load {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167148), resourceCulture);
            }
        }
        
        public static string Error_SignatureImage_NotFound {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167199), resourceCulture);
            }
        }
        
        public static string Error_Signatures_InvalidEditor {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167258), resourceCulture);
            }
        }
        
        public static string Error_SignDataPreview {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167319), resourceCulture);
            }
        }
        
        public static string Error_SignedVersion {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167362), resourceCulture);
            }
        }
        
        public static string Error_SignHash_Exception {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167401), resourceCulture);
            }
        }
        
        public static string Error_SignHash_SignatureVerification {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167450), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_AliasExists {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167523), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_DataDirectory_IdNotSet {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167588), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_DownloadedImage_StorageError {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167675), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_DownloadingImageFailure {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167774), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_ImageFileNotFound {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167863), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_ImageOpenError {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(167940), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_ResolveCert_HSM {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168011), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_ResolveCert_Keychain {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168084), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_ResolveCert_Keychain_Unathorized {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168167), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_ResolveCert_SBT {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168274), resourceCulture);
            }
        }
        
        public static string Error_SigningProfile_ResolveCert_SBT_NotConnected {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168347), resourceCulture);
            }
        }
        
        public static string Error_SignMaster_Request_NotFound {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168446), resourceCulture);
            }
        }
        
        public static string Error_SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168513), resourceCulture);
            }
        }
        
        public static string Error_StartEToken {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168580), resourceCulture);
            }
        }
        
        public static string Error_SystemCertInfo {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168615), resourceCulture);
            }
        }
        
        public static string Error_SystemCertInfo_CertNotSpecified {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168656), resourceCulture);
            }
        }
        
        public static string Error_SystemCertInfo_ErrorCode {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168731), resourceCulture);
            }
        }
        
        public static string Error_TargetDirectoryExists {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168792), resourceCulture);
            }
        }
        
        public static string Error_Timeout {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168847), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_EmptyCartridge {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168874), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_Forbidden {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168935), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_General {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(168986), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_General_Detail {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169033), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_InvalidContentType {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169094), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_InvalidContentType_Detail {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169163), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_NotFound {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169246), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_SignPDF {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169295), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_SignPDF_Detail {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169342), resourceCulture);
            }
        }
        
        public static string Error_TimeStamp_Unauthorized {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169403), resourceCulture);
            }
        }
        
        public static string Error_Title_DecryptionFailed {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169460), resourceCulture);
            }
        }
        
        public static string Error_Title_EmptyCartridge {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169517), resourceCulture);
            }
        }
        
        public static string Error_Title_Login {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169570), resourceCulture);
            }
        }
        
        public static string Error_Title_NotAvailable {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169605), resourceCulture);
            }
        }
        
        public static string Error_Title_Processing {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169654), resourceCulture);
            }
        }
        
        public static string Error_Title_Save {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169699), resourceCulture);
            }
        }
        
        public static string Error_Title_Sign {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169732), resourceCulture);
            }
        }
        
        public static string Error_Title_SignatureImage_Load {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169765), resourceCulture);
            }
        }
        
        public static string Error_Title_TimeStamp {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169828), resourceCulture);
            }
        }
        
        public static string Error_Title_Unauthorized {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169871), resourceCulture);
            }
        }
        
        public static string Error_Title_VerifyDetached {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169920), resourceCulture);
            }
        }
        
        public static string Error_Title_WebArchive {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(169973), resourceCulture);
            }
        }
        
        public static string Error_UnknownCommand {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(170018), resourceCulture);
            }
        }
        
        public static string Error_UpdateLinkNotSet {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(170059), resourceCulture);
            }
        }
        
        public static string Error_URL_Invalid {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(170104), resourceCulture);
            }
        }
        
        public static string Error_UserPassword_Mismatch {
            get {
                return ResourceManager.GetString(CertificateFilters.StringTable.Get(170139), resourceCulture);
            }
        }
    }
}
