namespace DocumentSigning {

    internal partial class UiMessages {

        internal static string Warning_SolraLix_Renewal_PrivateKeyMissing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293353), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_Renewal_UnsupportedHW {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293442), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_CertIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293523), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_General {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293614), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_New {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293699), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_New_Bluetooth {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293776), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_New_HSM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293873), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_New_Token {
            get {
                return ResourceManager.GetString(MessageStrings.Get(293958), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Pending {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294047), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294132), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal_Bluetooth {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294217), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal_HSM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294322), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal_Token {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294415), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_UnsupportedStorageVersion {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294512), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_VCAP_NotAllowedForHSM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294601), resourceCulture);
            }
        }
        
        internal static string Warning_Print_UnsupportedCopiesAmount {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294682), resourceCulture);
            }
        }
        
        internal static string Warning_Proxy_EmptyURL {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294757), resourceCulture);
            }
        }
        
        internal static string Warning_PS_HSMRequest_OtherLogin {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294802), resourceCulture);
            }
        }
        
        internal static string Warning_RedactMask_NoAreasInFile {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294867), resourceCulture);
            }
        }
        
        internal static string Warning_RedactMask_SomeAreasFailedToLoad {
            get {
                return ResourceManager.GetString(MessageStrings.Get(294932), resourceCulture);
            }
        }
        
        internal static string Warning_RemoveSignatures_Detail {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295013), resourceCulture);
            }
        }
        
        internal static string Warning_Scan_NoData {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295076), resourceCulture);
            }
        }
        
        internal static string Warning_SecuringSignedDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295115), resourceCulture);
            }
        }
        
        internal static string Warning_Sett_TSA_NotSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295176), resourceCulture);
            }
        }
        
        internal static string Warning_Sett_WS_NotSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295223), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_BoxNameExists {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295268), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_BoxNameMissing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295349), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_Editing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295432), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_PasswordLength {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295501), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_Test_NoCertificateSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295584), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_Test_NoMEPTokenSet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295681), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_UserNameLength {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295772), resourceCulture);
            }
        }
        
        internal static string Warning_SharePoint_MetadataException {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295855), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureBreach {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295928), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureConfigFile_InvalidArea {
            get {
                return ResourceManager.GetString(MessageStrings.Get(295975), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureLog_LoadingCancelled {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296054), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureRemove {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296129), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureReport_Encrypted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296176), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureVerification_EncryptedDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296243), resourceCulture);
            }
        }
        
        internal static string Warning_SignedDocumentRemove {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296338), resourceCulture);
            }
        }
        
        internal static string Warning_SigningProfile_CertificateExpired {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296395), resourceCulture);
            }
        }
        
        internal static string Warning_SigningProfile_CertificateNotYetValid {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296478), resourceCulture);
            }
        }
        
        internal static string Warning_SignLog_CertificateNotFoundInWindows {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296569), resourceCulture);
            }
        }
        
        internal static string Warning_SignMaster_Request_CertIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296658), resourceCulture);
            }
        }
        
        internal static string Warning_SPEnc_ClientIDWrongFormat {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296733), resourceCulture);
            }
        }
        
        internal static string Warning_SPEnc_InputFileNotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296800), resourceCulture);
            }
        }
        
        internal static string Warning_SPEnc_InputFileNotValid {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296863), resourceCulture);
            }
        }
        
        internal static string Warning_StoredLogin_AliasExists {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296926), resourceCulture);
            }
        }
        
        internal static string Warning_TextExtract_None {
            get {
                return ResourceManager.GetString(MessageStrings.Get(296989), resourceCulture);
            }
        }
        
        internal static string Warning_TinyViewer_DocumentModified_Close {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297038), resourceCulture);
            }
        }
        
        internal static string Warning_TotalInputTooLargeForWS_PDFA3Object {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297121), resourceCulture);
            }
        }
        
        internal static string Warning_Trial_Expired {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297208), resourceCulture);
            }
        }
        
        internal static string Warning_TryingToAccessInternet_Basic {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297251), resourceCulture);
            }
        }
        
        internal static string Warning_TryingToAccessInternet_Full_Details {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297324), resourceCulture);
            }
        }
        
        internal static string Warning_TryingToAccessInternet_Url {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297411), resourceCulture);
            }
        }
        
        internal static string Warning_UnsecuringSignedDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297480), resourceCulture);
            }
        }
        
        internal static string Warning_Verify_InvalidInputFormat {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297545), resourceCulture);
            }
        }
        
        internal static string Warning_Verify_NotSigned {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297612), resourceCulture);
            }
        }
        
        internal static string Warning_WSBusy {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297661), resourceCulture);
            }
        }
        
        internal static string Warning_WSNotAvailable {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297690), resourceCulture);
            }
        }
        
        internal static string Warning_WSNotAvailable_Action {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297735), resourceCulture);
            }
        }
        
        internal static string Warning_WSNotAvailable_Lansatro_Action {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297794), resourceCulture);
            }
        }
        
        internal static string Warning_WSNotAvailable_URL {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297871), resourceCulture);
            }
        }
        
        internal static string Warning_XFA {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297924), resourceCulture);
            }
        }
        
        internal static string Warning_XFA_Continue {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297947), resourceCulture);
            }
        }
        
        internal static string WebAPI_Cancelling_Task {
            get {
                return ResourceManager.GetString(MessageStrings.Get(297988), resourceCulture);
            }
        }
        
        internal static string WebAPI_Downloading_BatchList {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298033), resourceCulture);
            }
        }
        
        internal static string WebAPI_Downloading_Data {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298090), resourceCulture);
            }
        }
        
        internal static string WebAPI_Downloading_Document {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298137), resourceCulture);
            }
        }
        
        internal static string WebAPI_Loading_Data {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298192), resourceCulture);
            }
        }
        
        internal static string WebAPI_Opening_Document {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298231), resourceCulture);
            }
        }
        
        internal static string WebAPI_Uploading_Document {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298278), resourceCulture);
            }
        }
        
        internal static string WebArchive_Language {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298329), resourceCulture);
            }
        }
        
        internal static string WindowTitle_Document {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298368), resourceCulture);
            }
        }
        
        internal static string WindowTitle_Secured {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298409), resourceCulture);
            }
        }
        
        internal static string WS_Language {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298448), resourceCulture);
            }
        }
        
        internal static string WSInterval_Minutes {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298471), resourceCulture);
            }
        }
        
        internal static string WSInterval_Never {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298508), resourceCulture);
            }
        }
        
        internal static string XMP_NotAvailable_Signed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298541), resourceCulture);
            }
        }
        
        internal static string ZoomDlg_Label {
            get {
                return ResourceManager.GetString(MessageStrings.Get(298588), resourceCulture);
            }
        }
    }
}
