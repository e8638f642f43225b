namespace DocumentSigning {
    internal partial class UiMessages {
        
        internal static string Error_SelectedSigningProfileNotFound_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253217), resourceCulture);
            }
        }
        
        internal static string Error_SendToISDS_TempCopySave {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253304), resourceCulture);
            }
        }
        
        internal static string Error_SetError_ConnectionError {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253363), resourceCulture);
            }
        }
        
        internal static string Error_SetError_InvalidFormat {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253424), resourceCulture);
            }
        }
        
        internal static string Error_SetError_InvalidParameter {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253481), resourceCulture);
            }
        }
        
        internal static string Error_SetError_MissingParameter {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253544), resourceCulture);
            }
        }
        
        internal static string Error_SetError_NoSuchAlias {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253607), resourceCulture);
            }
        }
        
        internal static string Error_SetError_StoreNotExists {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253660), resourceCulture);
            }
        }
        
        internal static string Error_SetError_StoreOpenError {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253719), resourceCulture);
            }
        }
        
        internal static string Error_Sett_Login_Add {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253778), resourceCulture);
            }
        }
        
        internal static string Error_Sett_Login_ChangeAlias {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253819), resourceCulture);
            }
        }
        
        internal static string Error_Sett_Login_ChangeDefault {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253876), resourceCulture);
            }
        }
        
        internal static string Error_Sett_Login_Delete {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253937), resourceCulture);
            }
        }
        
        internal static string Error_Sett_TSA_Invalid {
            get {
                return ResourceManager.GetString(MessageStrings.Get(253984), resourceCulture);
            }
        }
        
        internal static string Error_Sett_TSA_Login_Save {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254029), resourceCulture);
            }
        }
        
        internal static string Error_Sett_UpdateCheck {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254080), resourceCulture);
            }
        }
        
        internal static string Error_Sett_UpdateCheck_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254125), resourceCulture);
            }
        }
        
        internal static string Error_Sett_WS_Failed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254184), resourceCulture);
            }
        }
        
        internal static string Error_SharePoint_LoadAuth {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254225), resourceCulture);
            }
        }
        
        internal static string Error_SharePoint_NoParentFolder {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254276), resourceCulture);
            }
        }
        
        internal static string Error_SharePoint_NoTargetFolderSpecified {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254339), resourceCulture);
            }
        }
        
        internal static string Error_SharePoint_Upload {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254420), resourceCulture);
            }
        }
        
        internal static string Error_Sign_CertificateMissingInProfile {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254467), resourceCulture);
            }
        }
        
        internal static string Error_Sign_EmptyCartridge {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254544), resourceCulture);
            }
        }
        
        internal static string Error_Sign_EmptySignatureField_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254595), resourceCulture);
            }
        }
        
        internal static string Error_Sign_Failed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254674), resourceCulture);
            }
        }
        
        internal static string Error_Sign_General {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254709), resourceCulture);
            }
        }
        
        internal static string Error_Sign_InvalidInput {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254746), resourceCulture);
            }
        }
        
        internal static string Error_Sign_Secured {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254793), resourceCulture);
            }
        }
        
        internal static string Error_Sign_TimeStamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254830), resourceCulture);
            }
        }
        
        internal static string Error_Sign_TimeStamp_Company {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254871), resourceCulture);
            }
        }
        
        internal static string Error_Sign_Visualized {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254928), resourceCulture);
            }
        }
        
        internal static string Error_Sign_Visualized_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Get(254971), resourceCulture);
            }
        }
        
        internal static string Error_SignatureConfigFile_Read {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255034), resourceCulture);
            }
        }
        
        internal static string Error_SignatureConfigFile_Read_Custom {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255095), resourceCulture);
            }
        }
        
        internal static string Error_SignatureConfigFile_Write {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255170), resourceCulture);
            }
        }
        
        internal static string Error_SignatureHistory_Load_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255233), resourceCulture);
            }
        }
        
        internal static string Error_SignatureImage_DefaultStream {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255302), resourceCulture);
            }
        }
        
        internal static string Error_SignatureImage_Load {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255371), resourceCulture);
            }
        }
        
        internal static string Error_SignatureImage_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255422), resourceCulture);
            }
        }
        
        internal static string Error_Signatures_InvalidEditor {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255481), resourceCulture);
            }
        }
        
        internal static string Error_SignDataPreview {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255542), resourceCulture);
            }
        }
        
        internal static string Error_SignedVersion {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255585), resourceCulture);
            }
        }
        
        internal static string Error_SigningProfiles {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255624), resourceCulture);
            }
        }
        
        internal static string Error_SigningProfiles_Loading {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255667), resourceCulture);
            }
        }
        
        internal static string Error_SignLog_ExportToCSV {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255726), resourceCulture);
            }
        }
        
        internal static string Error_SignLog_LoadFailures_Few {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255777), resourceCulture);
            }
        }
        
        internal static string Error_SignLog_LoadFailures_Many {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255838), resourceCulture);
            }
        }
        
        internal static string Error_SignLog_LoadFailures_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255901), resourceCulture);
            }
        }
        
        internal static string Error_SignMaster_Request_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(255962), resourceCulture);
            }
        }
        
        internal static string Error_SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256029), resourceCulture);
            }
        }
        
        internal static string Error_SPDec_CertificateNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256096), resourceCulture);
            }
        }
        
        internal static string Error_SpecifiedTokenNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256159), resourceCulture);
            }
        }
        
        internal static string Error_SPEnc_Encrypt {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256216), resourceCulture);
            }
        }
        
        internal static string Error_SPEnc_LoadException {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256255), resourceCulture);
            }
        }
        
        internal static string Error_Split_ConflictingOutput_Both {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256306), resourceCulture);
            }
        }
        
        internal static string Error_Split_ConflictingOutput_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256375), resourceCulture);
            }
        }
        
        internal static string Error_Split_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256442), resourceCulture);
            }
        }
        
        internal static string Error_TextExtract {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256485), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_EmptyCartridge {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256520), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_Forbidden {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256581), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_General {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256632), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256679), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_SignPDF {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256728), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_Unauthorized {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256775), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_UsingProfile_URLNotSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256832), resourceCulture);
            }
        }
        
        internal static string Error_Title_Compress {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256909), resourceCulture);
            }
        }
        
        internal static string Error_Title_Connection {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256950), resourceCulture);
            }
        }
        
        internal static string Error_Title_Conversion {
            get {
                return ResourceManager.GetString(MessageStrings.Get(256995), resourceCulture);
            }
        }
        
        internal static string Error_Title_EmptyCartridge {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257040), resourceCulture);
            }
        }
        
        internal static string Error_Title_NotAvailable {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257093), resourceCulture);
            }
        }
        
        internal static string Error_Title_Processing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257142), resourceCulture);
            }
        }
        
        internal static string Error_Title_Save {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257187), resourceCulture);
            }
        }
        
        internal static string Error_Title_Seal {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257220), resourceCulture);
            }
        }
        
        internal static string Error_Title_Sign {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257253), resourceCulture);
            }
        }
        
        internal static string Error_Title_SignatureImage_Load {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257286), resourceCulture);
            }
        }
        
        internal static string Error_Title_TimeStamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257349), resourceCulture);
            }
        }
        
        internal static string Error_Title_Unauthorized {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257392), resourceCulture);
            }
        }
        
        internal static string Error_Title_Verify {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257441), resourceCulture);
            }
        }
        
        internal static string Error_Title_WebArchive {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257478), resourceCulture);
            }
        }
        
        internal static string Error_TransferLoginRemovalToKeychain {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257523), resourceCulture);
            }
        }
        
        internal static string Error_TransferLoginToKeychain {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257596), resourceCulture);
            }
        }
        
        internal static string Error_TransferLoginUpdateToKeychain {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257655), resourceCulture);
            }
        }
        
        internal static string Error_UnknownCommand {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257726), resourceCulture);
            }
        }
        
        internal static string Error_UpdateLinkNotSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257767), resourceCulture);
            }
        }
        
        internal static string Error_URL_Invalid {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257812), resourceCulture);
            }
        }
        
        internal static string Error_UserPassword_Mismatch {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257847), resourceCulture);
            }
        }
        
        internal static string Error_Verify {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257902), resourceCulture);
            }
        }
        
        internal static string Error_Verify_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257927), resourceCulture);
            }
        }
        
        internal static string Error_Verify_EmptyResult {
            get {
                return ResourceManager.GetString(MessageStrings.Get(257966), resourceCulture);
            }
        }
        
        internal static string Error_Verify_NoData {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258015), resourceCulture);
            }
        }
        
        internal static string Error_Verify_Unavailable {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258054), resourceCulture);
            }
        }
        
        internal static string Error_Verify_Unknown {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258103), resourceCulture);
            }
        }
        
        internal static string Error_WebAPI_Batch_FailedToGetNextTask {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258144), resourceCulture);
            }
        }
        
        internal static string Error_WebAPI_CertificateNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258221), resourceCulture);
            }
        }
        
        internal static string Error_WebAPI_CertificateNotFound_SelectDifferent {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258286), resourceCulture);
            }
        }
        
        internal static string Error_WebAPI_NoGUI_NotPossible {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258383), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258444), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive_Failed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258477), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive_GetDataFromURL {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258524), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive_InvalidURL {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258587), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive_OutOfMemory {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258642), resourceCulture);
            }
        }
        
        internal static string Error_WrongPassword {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258699), resourceCulture);
            }
        }
        
        internal static string Error_WS_Connect {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258738), resourceCulture);
            }
        }
        
        internal static string Error_WS_Connect_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258771), resourceCulture);
            }
        }
        
        internal static string Error_WS_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258818), resourceCulture);
            }
        }
        
        internal static string Error_WS_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258855), resourceCulture);
            }
        }
        
        internal static string Error_WS_NotInitialized {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258890), resourceCulture);
            }
        }
        
        internal static string Error_WS_SettingUrl {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258937), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_Failed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(258976), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_Failed_Syntax {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259013), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_Failed_TS {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259064), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_Failed_TS_Data {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259107), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_WebAPI_InputNotXML {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259160), resourceCulture);
            }
        }
        
        internal static string Error_XML_MultipleEnvelopedSignaturesNotSupported {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259221), resourceCulture);
            }
        }
        
        internal static string ErrorDescription {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259320), resourceCulture);
            }
        }
        
        internal static string eTokenStatus_Connected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259353), resourceCulture);
            }
        }
        
        internal static string eTokenStatus_Disconnected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259398), resourceCulture);
            }
        }
        
        internal static string eTokenStatus_Inactive {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259449), resourceCulture);
            }
        }
        
        internal static string eTokenStatus_NotInstalled {
            get {
                return ResourceManager.GetString(MessageStrings.Get(259492), resourceCulture);
            }
        }
    }
}
