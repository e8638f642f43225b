namespace DocumentSigning
{
    internal partial class UiMessages {
        
        internal static global::System.Drawing.Bitmap quamelix_eu {
            get {
                object obj = ResourceManager.GetObject(MessageStrings.Get(272549), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static string PasswordDlg_Message_General {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272574), resourceCulture);
            }
        }

        internal static string PasswordDlg_Message_RemoteCertificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272629), resourceCulture);
            }
        }

        internal static string PasswordDlg_Title_Document {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272704), resourceCulture);
            }
        }

        internal static string PasswordDlg_Title_General {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272757), resourceCulture);
            }
        }

        internal static string PasswordDlg_Title_RemoteCertificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272808), resourceCulture);
            }
        }

        internal static string PDFA3Object_Attachment {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272879), resourceCulture);
            }
        }

        internal static string PDFA3Object_CannotAccess {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272924), resourceCulture);
            }
        }

        internal static string PDFA3Object_Error_Adding {
            get {
                return ResourceManager.GetString(MessageStrings.Get(272973), resourceCulture);
            }
        }

        internal static string SolraLix_CertNotPublic_RequestID {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273022), resourceCulture);
            }
        }

        internal static string SolraLix_Get_NoIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273091), resourceCulture);
            }
        }

        internal static string SolraLix_Get_NoOtherIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273138), resourceCulture);
            }
        }

        internal static string SolraLix_GetRenewal_NoIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273195), resourceCulture);
            }
        }

        internal static string SolraLix_GetRenewal_NoOtherIssued {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273256), resourceCulture);
            }
        }

        internal static string SolraLix_New_Confirm {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273327), resourceCulture);
            }
        }

        internal static string SolraLix_New_Error {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273372), resourceCulture);
            }
        }

        internal static string SolraLix_New_Exception {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273413), resourceCulture);
            }
        }

        internal static string SolraLix_New_Generated {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273462), resourceCulture);
            }
        }

        internal static string SolraLix_New_Generated_Bluetooth {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273511), resourceCulture);
            }
        }

        internal static string SolraLix_New_Generated_HSM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273580), resourceCulture);
            }
        }

        internal static string SolraLix_New_HSMRequestError {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273637), resourceCulture);
            }
        }

        internal static string SolraLix_New_RequestAccepted {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273698), resourceCulture);
            }
        }

        internal static string SolraLix_New_SaveError {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273759), resourceCulture);
            }
        }

        internal static string SolraLix_ProtocolName_New {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273808), resourceCulture);
            }
        }

        internal static string SolraLix_ProtocolName_Renewal {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273863), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_Generated {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273926), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_Generated_HSM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(273983), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_Generated_HWToken {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274048), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_HSMRequestError {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274121), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_Message1 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274190), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_Message2 {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274245), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_Repeat {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274300), resourceCulture);
            }
        }

        internal static string SolraLix_Renewal_Suffix {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274351), resourceCulture);
            }
        }

        internal static string SolraLix_Type_QCAP {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274402), resourceCulture);
            }
        }

        internal static string SolraLix_Type_QCAS {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274443), resourceCulture);
            }
        }

        internal static string SolraLix_Type_VCAP {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274484), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_CheckingRequests {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274525), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_FindingExpiring {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274604), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_FindingExpiring_Device {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274681), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_LoadingRequests {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274772), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_LoadingRequests_Device {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274849), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_LoadingRequests_Update {
            get {
                return ResourceManager.GetString(MessageStrings.Get(274940), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_NewGet {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275031), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_NewRequest_Generating {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275090), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_NewRequest_Sending {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275179), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_NewRequest_Signing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275262), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_RenewalRequest_Generating {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275345), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_RenewalRequest_Sending {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275442), resourceCulture);
            }
        }

        internal static string SolraLix_WaitMessage_RenewalRequest_Signing {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275533), resourceCulture);
            }
        }

        internal static string Prompt_CertManagement_DeleteRevokedHSM {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275624), resourceCulture);
            }
        }

        internal static string Prompt_Document_Saved_ContinueInSigner {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275701), resourceCulture);
            }
        }

        internal static string Prompt_Document_Saved_OpenInSigner {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275778), resourceCulture);
            }
        }

        internal static string Prompt_eTokenNotInstalled_OpenBrowser {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275847), resourceCulture);
            }
        }

        internal static string Prompt_HSM_RevokeCertificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275922), resourceCulture);
            }
        }

        internal static string Prompt_SolraLix_RequestRemoving_Completed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(275979), resourceCulture);
            }
        }

        internal static string Prompt_RemoveAttachmentFromPDF_Name {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276066), resourceCulture);
            }
        }

        internal static string Prompt_ReviseMetadataAfterRedaction {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276137), resourceCulture);
            }
        }

        internal static string Prompt_Settings_Login_Remove {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276208), resourceCulture);
            }
        }

        internal static string Prompt_Settings_Login_Remove_AllData {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276265), resourceCulture);
            }
        }

        internal static string Prompt_Signing_LegacyOffice {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276338), resourceCulture);
            }
        }

        internal static string Prompt_SigningProfile_Remove {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276393), resourceCulture);
            }
        }

        internal static string Prompt_SigningProfiles_ConfigurationUpdate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276450), resourceCulture);
            }
        }

        internal static string Prompt_SigningProfiles_ConfigurationUpdate_FromWeb {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276535), resourceCulture);
            }
        }

        internal static string Prompt_Title_HSM_RevokeCertificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276636), resourceCulture);
            }
        }

        internal static string Prompt_TransferLoginChangesToKeychain {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276705), resourceCulture);
            }
        }

        internal static string Prompt_TransferLoginRemovalToKeychain {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276780), resourceCulture);
            }
        }

        internal static string Prompt_TransferNewLoginToKeychain {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276855), resourceCulture);
            }
        }

        internal static string Remember {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276922), resourceCulture);
            }
        }

        internal static string Request_ASiC_DiscardSigned {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276939), resourceCulture);
            }
        }

        internal static string Request_CAdES_DiscardSigned {
            get {
                return ResourceManager.GetString(MessageStrings.Get(276992), resourceCulture);
            }
        }

        internal static string Request_DisconnectFromBluetoothDevice {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277047), resourceCulture);
            }
        }

        internal static string Request_FAC_UpdateDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277122), resourceCulture);
            }
        }

        internal static string Request_Office_DiscardSigned {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277175), resourceCulture);
            }
        }

        internal static string Request_OpenDownloadPage {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277232), resourceCulture);
            }
        }

        internal static string Request_Save_UpdateDocument {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277281), resourceCulture);
            }
        }

        internal static string Request_Seal_DisplayPDF {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277336), resourceCulture);
            }
        }

        internal static string Request_Settings_DataBoxes_RemoveLogin {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277383), resourceCulture);
            }
        }

        internal static string Request_XAdES_DiscardSigned {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277460), resourceCulture);
            }
        }

        internal static string ResourcesLanguageCode {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277515), resourceCulture);
            }
        }

        internal static string Rotate_Title_Left {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277558), resourceCulture);
            }
        }

        internal static string Rotate_Title_Right {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277593), resourceCulture);
            }
        }

        internal static string SecurityAction_Allowed {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277630), resourceCulture);
            }
        }

        internal static string SecurityAction_Forbidden {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277675), resourceCulture);
            }
        }

        internal static string Secustamp_Login_GenerateCert {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277724), resourceCulture);
            }
        }

        internal static string Secustamp_Login_Timestamp {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277781), resourceCulture);
            }
        }

        internal static string SetAreaMargin_Label_Bottom {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277832), resourceCulture);
            }
        }

        internal static string SetAreaMargin_Label_Left {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277885), resourceCulture);
            }
        }

        internal static string SetAreaMargin_Label_Right {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277934), resourceCulture);
            }
        }

        internal static string SetAreaMargin_Label_Top {
            get {
                return ResourceManager.GetString(MessageStrings.Get(277985), resourceCulture);
            }
        }

        internal static string SetAreaMargin_MainLabel_Bottom {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278032), resourceCulture);
            }
        }

        internal static string SetAreaMargin_MainLabel_Left {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278093), resourceCulture);
            }
        }

        internal static string SetAreaMargin_MainLabel_Right {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278150), resourceCulture);
            }
        }

        internal static string SetAreaMargin_MainLabel_Top {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278209), resourceCulture);
            }
        }

        internal static string SetLoginAlias_Title_Edit {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278264), resourceCulture);
            }
        }

        internal static string Settings_Account_AccountValidity {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278313), resourceCulture);
            }
        }

        internal static string Settings_Account_SubscriptionValidity {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278378), resourceCulture);
            }
        }

        internal static string Settings_Account_SubscriptionValidity_None {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278453), resourceCulture);
            }
        }

        internal static string Settings_DataBoxes_SetCertificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278538), resourceCulture);
            }
        }

        internal static string Settings_DataBoxes_Test_Success {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278605), resourceCulture);
            }
        }

        internal static string Settings_DataBoxes_Test_Text_SMS {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278668), resourceCulture);
            }
        }

        internal static string Settings_DataBoxes_Test_Text_Token {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278733), resourceCulture);
            }
        }

        internal static string Settings_DataBoxes_Test_Title_SMS {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278802), resourceCulture);
            }
        }

        internal static string Settings_DataBoxes_Test_Title_Token {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278869), resourceCulture);
            }
        }

        internal static string Settings_Keychain_NotFound {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278940), resourceCulture);
            }
        }

        internal static string Settings_Login_SetDefault {
            get {
                return ResourceManager.GetString(MessageStrings.Get(278993), resourceCulture);
            }
        }

        internal static string Settings_Login_UnsetDefault {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279044), resourceCulture);
            }
        }

        internal static string Settings_SolraLix_Finalize_More {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279099), resourceCulture);
            }
        }

        internal static string Settings_SolraLix_Finalize_One {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279166), resourceCulture);
            }
        }

        internal static string Settings_RemoveBluetoothPendingRequest_PasswordDialogLabel {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279231), resourceCulture);
            }
        }

        internal static string Settings_RemoveBluetoothPendingRequest_PasswordDialogMessage {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279348), resourceCulture);
            }
        }

        internal static string Settings_RemoveBluetoothPendingRequest_PasswordDialogTitle {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279469), resourceCulture);
            }
        }

        internal static string Settings_SigningProfiles_CertificateExpiring {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279586), resourceCulture);
            }
        }

        internal static string Settings_SigningProfiles_Edit {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279675), resourceCulture);
            }
        }

        internal static string Settings_SigningProfiles_Edit_Readonly {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279734), resourceCulture);
            }
        }

        internal static string Settings_SigningProfiles_NoCertificate {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279811), resourceCulture);
            }
        }

        internal static string Settings_SignMaster_Check_Disabled_NotConnected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279888), resourceCulture);
            }
        }

        internal static string Settings_SignMaster_New_Disabled_NotConnected {
            get {
                return ResourceManager.GetString(MessageStrings.Get(279983), resourceCulture);
            }
        }
    }
}
