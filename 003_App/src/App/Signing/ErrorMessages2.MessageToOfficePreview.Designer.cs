namespace App.Signing {
    internal partial class ErrorMessages2 {
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_KB_DocumentSavedAsToSafeLocation {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229835), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_KB_DocumentSavedToSafeLocation {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229916), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_KB_OnlineVerificationRequiredBeforeSigning {
            get {
                return ResourceManager.GetString(StringTable.GetString2(229993), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_KeychainIntro {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230094), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_LicCert_Success {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230137), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_LinkDenied {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230184), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_LoginRemovalTransferredToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230221), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_LoginTransferredToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230304), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_LoginUpdateTransferredToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230373), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_ManualRequestFinalizing_Success {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230454), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Merge_Done {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230533), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_NewVersion_Downloaded {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230570), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_NoSignatures {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230629), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_OCR_Complete {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230670), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Package_Created {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230711), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_PleaseWait {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230758), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SolraLix_PKCS11_NewCertDownloaded {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230795), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SolraLix_Renewal_RequestOK {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230882), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_PowerShellScriptSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(230955), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Proxy_Disabled {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231016), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Proxy_SetCustom {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231061), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Proxy_SetToIE {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231108), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_RedactMask_Saved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231151), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Remove_OK {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231200), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Seal_SignedDataSaved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231235), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Seal_SignedDocumentSaved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231292), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Settings_SigningProfiles_NotLoggedIn {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231357), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Settings_UpToDate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231446), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Settings_UpToDate2 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231497), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Settings_UpToDate3 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231550), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SharePoint_FileUploaded {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231603), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Sign_CreateArea {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231666), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Sign_UsingProfile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231713), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SignLog_ExportToCSV_Successful {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231764), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SignMaster_Request_Accepted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231841), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SignMaster_Request_Received {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231912), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SignMaster_Stored {
            get {
                return ResourceManager.GetString(StringTable.GetString2(231983), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_SPEnc_AlreadyEncrypted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232034), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Split_Success {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232095), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_TimeStamp_OK {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232138), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_TimeStamp_UsingProfile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232179), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Verify_DocumentNotSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232240), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Verify_NotSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232305), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_AddingAttachments {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232354), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Batch_LoadingDocumentForPreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232415), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Batch_PreparingDocumentForPreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232504), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Batch_ProcessingSelectedFiles {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232597), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Converting {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232682), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Converting_PDFA3 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232729), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_DataMessage_DownloadingAttachments {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232788), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_DataMessage_Verifiying {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232883), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_DeletingHSMCert {
            get {
                return ResourceManager.GetString(StringTable.GetString2(232954), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_DownloadingOutlookAttachment {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233011), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_FAC_SendingDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233094), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Filtering {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233159), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_FindingSigningProfilesWizardConfigFile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233204), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_HSM_Keychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233307), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_InsertingAttachments {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233358), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LoadingDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233425), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LoadingLocalCertificates {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233482), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LoadingPersonalHSMCertificates {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233557), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LoadingSignatureLog {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233644), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LoadingSignatureLog_Count {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233709), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LoadingSigningProfiles {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233786), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LocalZFO_Analysing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233857), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LocalZFO_Processing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233920), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_LocalZFO_Verifying {
            get {
                return ResourceManager.GetString(StringTable.GetString2(233985), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Login_Sofa {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234048), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Merging_Details {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234095), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_ProcessingCertificates {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234152), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_ProcessingHSMCertificates {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234223), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_ProcessingSignatures {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234300), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_ProcessingTokenCertificate_Name {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234367), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_ProcessingTokenCertificates {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234456), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_RemovingSignatures {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234537), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_SendingSMSRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234600), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_Sign_PayAttentionToDialogs {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234661), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_VerifyingLogin {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234740), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_VerifyingSignatures {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234795), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_Wait_WebArchive {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234860), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_WS_Available {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234907), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_XAdES_Detached_Saved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(234948), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_XAdES_Saved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235005), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_XAdES_Successfull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235044), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Message_XAdES_TS_Successfull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235095), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Minute {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235152), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Minutes_Few {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235165), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string Minutes_Many {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235188), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string MsgBoxTitle_Conversion {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235213), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string MsgBoxTitle_Seal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235258), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string MsgBoxTitle_VerifyDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235291), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NewSignatureFieldName_Label {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235344), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NewSignatureFieldName_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235399), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Continue_WithoutLicense {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235454), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Continue_WithoutSubscription {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235515), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Label_Expired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235586), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Label_ExpiredTrial {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235627), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Label_NotPaid_Free {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235678), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Label_NotPaid_Registered {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235729), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Login {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235792), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Login_OtherAccount {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235817), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Msg_Expired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235868), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Msg_ExpiredTrial {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235905), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Msg_NotPaid_Free {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235952), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Msg_NotPaid_Registered {
            get {
                return ResourceManager.GetString(StringTable.GetString2(235999), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Purchase_Expired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236058), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Purchase_NotPaid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236105), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Title_Expired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236152), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NoSubs_Title_NotPaid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236193), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NotAvailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236234), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NotRegistered_NoAccount {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236259), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NotRegistered_NonQS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236306), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NotSet_Femininum {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236345), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NotSet_Masculinum {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236378), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NotSet_Neutrum {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236413), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string NotSpecified {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236442), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string OCR_Language {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236467), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string OfficePreview_Title {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236492), resourceCulture);
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static string OfficePreview_Title_FileName {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236531), resourceCulture);
            }
        }
    }
}
