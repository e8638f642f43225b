namespace DocumentSigning {
    internal partial class UiMessages {
        
        internal static string Message_KB_EncryptionSuccessful_Location {
            get {
                return ResourceManager.GetString("Message_KB_EncryptionSuccessful_Location", resourceCulture);
            }
        }
        
        internal static string Message_KB_SendToAnalysis {
            get {
                return ResourceManager.GetString("Message_KB_SendToAnalysis", resourceCulture);
            }
        }
        
        internal static string Message_KeychainIntro {
            get {
                return ResourceManager.GetString("Message_KeychainIntro", resourceCulture);
            }
        }
        
        internal static string Message_LicCert_Success {
            get {
                return ResourceManager.GetString("Message_LicCert_Success", resourceCulture);
            }
        }
        
        internal static string Message_LinkDenied {
            get {
                return ResourceManager.GetString("Message_LinkDenied", resourceCulture);
            }
        }
        
        internal static string Message_LoginRemovalTransferredToKeychain {
            get {
                return ResourceManager.GetString("Message_LoginRemovalTransferredToKeychain", resourceCulture);
            }
        }
        
        internal static string Message_LoginTransferredToKeychain {
            get {
                return ResourceManager.GetString("Message_LoginTransferredToKeychain", resourceCulture);
            }
        }
        
        internal static string Message_LoginUpdateTransferredToKeychain {
            get {
                return ResourceManager.GetString("Message_LoginUpdateTransferredToKeychain", resourceCulture);
            }
        }
        
        internal static string Message_Merge_Done {
            get {
                return ResourceManager.GetString("Message_Merge_Done", resourceCulture);
            }
        }
        
        internal static string Message_NewVersion_Downloaded {
            get {
                return ResourceManager.GetString("Message_NewVersion_Downloaded", resourceCulture);
            }
        }
        
        internal static string Message_NoSignatures {
            get {
                return ResourceManager.GetString("Message_NoSignatures", resourceCulture);
            }
        }
        
        internal static string Message_OCR_Complete {
            get {
                return ResourceManager.GetString("Message_OCR_Complete", resourceCulture);
            }
        }
        
        internal static string Message_Package_Created {
            get {
                return ResourceManager.GetString("Message_Package_Created", resourceCulture);
            }
        }
        
        internal static string Message_PleaseWait {
            get {
                return ResourceManager.GetString("Message_PleaseWait", resourceCulture);
            }
        }
        
        internal static string Message_SolraLix_PKCS11_NewCertDownloaded {
            get {
                return ResourceManager.GetString("Message_SolraLix_PKCS11_NewCertDownloaded", resourceCulture);
            }
        }
        
        internal static string Message_SolraLix_Renewal_RequestOK {
            get {
                return ResourceManager.GetString("Message_SolraLix_Renewal_RequestOK", resourceCulture);
            }
        }
        
        internal static string Message_PowerShellScriptSigned {
            get {
                return ResourceManager.GetString("Message_PowerShellScriptSigned", resourceCulture);
            }
        }
        
        internal static string Message_Proxy_Disabled {
            get {
                return ResourceManager.GetString("Message_Proxy_Disabled", resourceCulture);
            }
        }
        
        internal static string Message_Proxy_SetCustom {
            get {
                return ResourceManager.GetString("Message_Proxy_SetCustom", resourceCulture);
            }
        }
        
        internal static string Message_Proxy_SetToIE {
            get {
                return ResourceManager.GetString("Message_Proxy_SetToIE", resourceCulture);
            }
        }
        
        internal static string Message_RedactMask_Saved {
            get {
                return ResourceManager.GetString("Message_RedactMask_Saved", resourceCulture);
            }
        }
        
        internal static string Message_Remove_OK {
            get {
                return ResourceManager.GetString("Message_Remove_OK", resourceCulture);
            }
        }

        internal static string Message_Seal_SignedDataSaved
        {
            get
            {
                return ResourceManager.GetString("Message_Seal_SignedDataSaved", resourceCulture);
            }
        }


        internal static string Message_Seal_SignedDocumentSaved
        {
            get
            {
                return ResourceManager.GetString("Message_Seal_SignedDocumentSaved", resourceCulture);
            }
        }
        
        internal static string Message_Settings_SigningProfiles_NotLoggedIn {
            get {
                return ResourceManager.GetString("Message_Settings_SigningProfiles_NotLoggedIn", resourceCulture);
            }
        }
        
        internal static string Message_Settings_UpToDate {
            get {
                return ResourceManager.GetString("Message_Settings_UpToDate", resourceCulture);
            }
        }
        
        internal static string Message_Settings_UpToDate2 {
            get {
                return ResourceManager.GetString("Message_Settings_UpToDate2", resourceCulture);
            }
        }
        
        internal static string Message_Settings_UpToDate3 {
            get {
                return ResourceManager.GetString("Message_Settings_UpToDate3", resourceCulture);
            }
        }
        
        internal static string Message_SharePoint_FileUploaded {
            get {
                return ResourceManager.GetString("Message_SharePoint_FileUploaded", resourceCulture);
            }
        }
        
        internal static string Message_Sign_CreateArea {
            get {
                return ResourceManager.GetString("Message_Sign_CreateArea", resourceCulture);
            }
        }
        
        internal static string Message_Sign_UsingProfile {
            get {
                return ResourceManager.GetString("Message_Sign_UsingProfile", resourceCulture);
            }
        }
        
        internal static string Message_SignLog_ExportToCSV_Successful {
            get {
                return ResourceManager.GetString("Message_SignLog_ExportToCSV_Successful", resourceCulture);
            }
        }
        
        internal static string Message_SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString("Message_SignMaster_Request_Accepted", resourceCulture);
            }
        }
        
        internal static string Message_SignMaster_Request_Received {
            get {
                return ResourceManager.GetString("Message_SignMaster_Request_Received", resourceCulture);
            }
        }
        
        internal static string Message_SignMaster_Stored {
            get {
                return ResourceManager.GetString("Message_SignMaster_Stored", resourceCulture);
            }
        }
        
        internal static string Message_SPEnc_AlreadyEncrypted {
            get {
                return ResourceManager.GetString("Message_SPEnc_AlreadyEncrypted", resourceCulture);
            }
        }
        
        internal static string Message_Split_Success {
            get {
                return ResourceManager.GetString("Message_Split_Success", resourceCulture);
            }
        }
        
        internal static string Message_TimeStamp_OK {
            get {
                return ResourceManager.GetString("Message_TimeStamp_OK", resourceCulture);
            }
        }
        
        internal static string Message_TimeStamp_UsingProfile {
            get {
                return ResourceManager.GetString("Message_TimeStamp_UsingProfile", resourceCulture);
            }
        }
        
        internal static string Message_Verify_DocumentNotSigned {
            get {
                return ResourceManager.GetString("Message_Verify_DocumentNotSigned", resourceCulture);
            }
        }
        
        internal static string Message_Wait_Batch_ProcessingSelectedFiles {
            get {
                return ResourceManager.GetString("Message_Wait_Batch_ProcessingSelectedFiles", resourceCulture);
            }
        }
        
        internal static string Message_Wait_ConvertingToPDFA3 {
            get {
                return ResourceManager.GetString("Message_Wait_ConvertingToPDFA3", resourceCulture);
            }
        }
        
        internal static string Message_Wait_DataMessage_DownloadingAttachments {
            get {
                return ResourceManager.GetString("Message_Wait_DataMessage_DownloadingAttachments", resourceCulture);
            }
        }
        
        internal static string Message_Wait_DataMessage_Verifiying {
            get {
                return ResourceManager.GetString("Message_Wait_DataMessage_Verifiying", resourceCulture);
            }
        }
        
        internal static string Message_Wait_FAC_SendingDocument {
            get {
                return ResourceManager.GetString("Message_Wait_FAC_SendingDocument", resourceCulture);
            }
        }
        
        internal static string Message_Wait_Filtering {
            get {
                return ResourceManager.GetString("Message_Wait_Filtering", resourceCulture);
            }
        }
        
        internal static string Message_Wait_FindingSigningProfilesWizardConfigFile {
            get {
                return ResourceManager.GetString("Message_Wait_FindingSigningProfilesWizardConfigFile", resourceCulture);
            }
        }
        
        internal static string Message_Wait_HSM_Keychain {
            get {
                return ResourceManager.GetString("Message_Wait_HSM_Keychain", resourceCulture);
            }
        }
        
        internal static string Message_Wait_InsertingAttachments {
            get {
                return ResourceManager.GetString("Message_Wait_InsertingAttachments", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LoadingDocument {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingDocument", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LoadingLocalCertificates {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingLocalCertificates", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LoadingPersonalHSMCertificates {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingPersonalHSMCertificates", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LoadingSignatureLog {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingSignatureLog", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LoadingSignatureLog_Count {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingSignatureLog_Count", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LoadingSigningProfiles {
            get {
                return ResourceManager.GetString("Message_Wait_LoadingSigningProfiles", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LocalZFO_Analysing {
            get {
                return ResourceManager.GetString("Message_Wait_LocalZFO_Analysing", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LocalZFO_Processing {
            get {
                return ResourceManager.GetString("Message_Wait_LocalZFO_Processing", resourceCulture);
            }
        }
        
        internal static string Message_Wait_LocalZFO_Verifying {
            get {
                return ResourceManager.GetString("Message_Wait_LocalZFO_Verifying", resourceCulture);
            }
        }
        
        internal static string Message_Wait_Login_Sofa {
            get {
                return ResourceManager.GetString("Message_Wait_Login_Sofa", resourceCulture);
            }
        }
        
        internal static string Message_Wait_Merging_Details {
            get {
                return ResourceManager.GetString("Message_Wait_Merging_Details", resourceCulture);
            }
        }
        
        internal static string Message_Wait_ProcessingCertificates {
            get {
                return ResourceManager.GetString("Message_Wait_ProcessingCertificates", resourceCulture);
            }
        }
        
        internal static string Message_Wait_ProcessingSignatures {
            get {
                return ResourceManager.GetString("Message_Wait_ProcessingSignatures", resourceCulture);
            }
        }
        
        internal static string Message_Wait_ProcessingTokenCertificate_Name {
            get {
                return ResourceManager.GetString("Message_Wait_ProcessingTokenCertificate_Name", resourceCulture);
            }
        }
        
        internal static string Message_Wait_ProcessingTokenCertificates {
            get {
                return ResourceManager.GetString("Message_Wait_ProcessingTokenCertificates", resourceCulture);
            }
        }
        
        internal static string Message_Wait_SendingSMSRequest {
            get {
                return ResourceManager.GetString("Message_Wait_SendingSMSRequest", resourceCulture);
            }
        }
        
        internal static string Message_Wait_Sign_PayAttentionToDialogs {
            get {
                return ResourceManager.GetString("Message_Wait_Sign_PayAttentionToDialogs", resourceCulture);
            }
        }
        
        internal static string Message_Wait_VerifyingLogin {
            get {
                return ResourceManager.GetString("Message_Wait_VerifyingLogin", resourceCulture);
            }
        }
        
        internal static string Message_Wait_VerifyingSignatures {
            get {
                return ResourceManager.GetString("Message_Wait_VerifyingSignatures", resourceCulture);
            }
        }
        
        internal static string Message_Wait_WebArchive {
            get {
                return ResourceManager.GetString("Message_Wait_WebArchive", resourceCulture);
            }
        }
        
        internal static string Message_WS_Available {
            get {
                return ResourceManager.GetString("Message_WS_Available", resourceCulture);
            }
        }
        
        internal static string Message_XAdES_Detached_Saved {
            get {
                return ResourceManager.GetString("Message_XAdES_Detached_Saved", resourceCulture);
            }
        }
        
        internal static string Message_XAdES_Saved {
            get {
                return ResourceManager.GetString("Message_XAdES_Saved", resourceCulture);
            }
        }
        
        internal static string Message_XAdES_Successfull {
            get {
                return ResourceManager.GetString("Message_XAdES_Successfull", resourceCulture);
            }
        }
        
        internal static string Message_XAdES_TS_Successfull {
            get {
                return ResourceManager.GetString("Message_XAdES_TS_Successfull", resourceCulture);
            }
        }
        
        internal static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        internal static string Minutes_Few {
            get {
                return ResourceManager.GetString("Minutes_Few", resourceCulture);
            }
        }
        
        internal static string Minutes_Many {
            get {
                return ResourceManager.GetString("Minutes_Many", resourceCulture);
            }
        }
        
        internal static string NewSignatureFieldName_Label {
            get {
                return ResourceManager.GetString("NewSignatureFieldName_Label", resourceCulture);
            }
        }
        
        internal static string NewSignatureFieldName_Title {
            get {
                return ResourceManager.GetString("NewSignatureFieldName_Title", resourceCulture);
            }
        }
        
        internal static string NoSubs_Continue_WithoutLicense {
            get {
                return ResourceManager.GetString("NoSubs_Continue_WithoutLicense", resourceCulture);
            }
        }
        
        internal static string NoSubs_Continue_WithoutSubscription {
            get {
                return ResourceManager.GetString("NoSubs_Continue_WithoutSubscription", resourceCulture);
            }
        }
        
        internal static string NoSubs_Label_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Label_Expired", resourceCulture);
            }
        }
        
        internal static string NoSubs_Label_ExpiredTrial {
            get {
                return ResourceManager.GetString("NoSubs_Label_ExpiredTrial", resourceCulture);
            }
        }
        
        internal static string NoSubs_Label_NotPaid_Free {
            get {
                return ResourceManager.GetString("NoSubs_Label_NotPaid_Free", resourceCulture);
            }
        }
        
        internal static string NoSubs_Label_NotPaid_Registered {
            get {
                return ResourceManager.GetString("NoSubs_Label_NotPaid_Registered", resourceCulture);
            }
        }
        
        internal static string NoSubs_Login {
            get {
                return ResourceManager.GetString("NoSubs_Login", resourceCulture);
            }
        }
        
        internal static string NoSubs_Login_OtherAccount {
            get {
                return ResourceManager.GetString("NoSubs_Login_OtherAccount", resourceCulture);
            }
        }
        
        internal static string NoSubs_Msg_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Msg_Expired", resourceCulture);
            }
        }
        
        internal static string NoSubs_Msg_ExpiredTrial {
            get {
                return ResourceManager.GetString("NoSubs_Msg_ExpiredTrial", resourceCulture);
            }
        }
        
        internal static string NoSubs_Msg_NotPaid_Free {
            get {
                return ResourceManager.GetString("NoSubs_Msg_NotPaid_Free", resourceCulture);
            }
        }
        
        internal static string NoSubs_Msg_NotPaid_Registered {
            get {
                return ResourceManager.GetString("NoSubs_Msg_NotPaid_Registered", resourceCulture);
            }
        }
        
        internal static string NoSubs_Purchase_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Purchase_Expired", resourceCulture);
            }
        }
        
        internal static string NoSubs_Purchase_NotPaid {
            get {
                return ResourceManager.GetString("NoSubs_Purchase_NotPaid", resourceCulture);
            }
        }
        
        internal static string NoSubs_Title_Expired {
            get {
                return ResourceManager.GetString("NoSubs_Title_Expired", resourceCulture);
            }
        }
        
        internal static string NoSubs_Title_NotPaid {
            get {
                return ResourceManager.GetString("NoSubs_Title_NotPaid", resourceCulture);
            }
        }
        
        internal static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        internal static string NotRegistered_NoAccount {
            get {
                return ResourceManager.GetString("NotRegistered_NoAccount", resourceCulture);
            }
        }
        
        internal static string NotRegistered_NonQS {
            get {
                return ResourceManager.GetString("NotRegistered_NonQS", resourceCulture);
            }
        }
        
        internal static string NotSet_Femininum {
            get {
                return ResourceManager.GetString("NotSet_Femininum", resourceCulture);
            }
        }
        
        internal static string NotSet_Masculinum {
            get {
                return ResourceManager.GetString("NotSet_Masculinum", resourceCulture);
            }
        }
        
        internal static string NotSet_Neutrum {
            get {
                return ResourceManager.GetString("NotSet_Neutrum", resourceCulture);
            }
        }
        
        internal static string NotSpecified {
            get {
                return ResourceManager.GetString("NotSpecified", resourceCulture);
            }
        }
        
        internal static string OCR_Language {
            get {
                return ResourceManager.GetString("OCR_Language", resourceCulture);
            }
        }
        
        internal static string OfficePreview_Title {
            get {
                return ResourceManager.GetString("OfficePreview_Title", resourceCulture);
            }
        }
        
        internal static string OfficePreview_Title_FileName {
            get {
                return ResourceManager.GetString("OfficePreview_Title_FileName", resourceCulture);
            }
        }
        
        internal static string OpenFileDialog_Title_KB_DecryptingCertificate {
            get {
                return ResourceManager.GetString("OpenFileDialog_Title_KB_DecryptingCertificate", resourceCulture);
            }
        }
        
        internal static string OpenFileDialog_Title_KB_EncryptingCertificate {
            get {
                return ResourceManager.GetString("OpenFileDialog_Title_KB_EncryptingCertificate", resourceCulture);
            }
        }
        
        internal static string PanelAccept_Accept {
            get {
                return ResourceManager.GetString("PanelAccept_Accept", resourceCulture);
            }
        }
        
        internal static string PanelAccept_Label {
            get {
                return ResourceManager.GetString("PanelAccept_Label", resourceCulture);
            }
        }
        
        internal static string PanelAccept_StartOver {
            get {
                return ResourceManager.GetString("PanelAccept_StartOver", resourceCulture);
            }
        }
        
        internal static string PanelExternalSign_Label {
            get {
                return ResourceManager.GetString("PanelExternalSign_Label", resourceCulture);
            }
        }
        
        internal static string PanelExternalSign_Label_EmptyFields_PELDERIA {
            get {
                return ResourceManager.GetString("PanelExternalSign_Label_EmptyFields_PELDERIA", resourceCulture);
            }
        }
        
        internal static string PanelExternalSign_Label_Visual_PostArea {
            get {
                return ResourceManager.GetString("PanelExternalSign_Label_Visual_PostArea", resourceCulture);
            }
        }
        
        internal static string PanelExternalSign_Label_Visual_PostArea_StartOver {
            get {
                return ResourceManager.GetString("PanelExternalSign_Label_Visual_PostArea_StartOver", resourceCulture);
            }
        }
        
        internal static string PanelExternalSign_Label_Visual_PreArea {
            get {
                return ResourceManager.GetString("PanelExternalSign_Label_Visual_PreArea", resourceCulture);
            }
        }
        
        internal static string PanelExternalSign_Other {
            get {
                return ResourceManager.GetString("PanelExternalSign_Other", resourceCulture);
            }
        }
        
        internal static string PanelWait_Cancelling {
            get {
                return ResourceManager.GetString("PanelWait_Cancelling", resourceCulture);
            }
        }
        
        internal static string PanelWait_InProgress {
            get {
                return ResourceManager.GetString("PanelWait_InProgress", resourceCulture);
            }
        }
        
        internal static string PanelWait_OfficePreview {
            get {
                return ResourceManager.GetString("PanelWait_OfficePreview", resourceCulture);
            }
        }
    }
}
