// The texts of the data box (ISDS) and certificate-request screens. Read from the resources
// embedded as App.Signing.ErrorMessages.resources; each entry is keyed by its property's name.
namespace App.Signing {
    
    /// <summary>
    /// Each property does a fresh lookup on every read. Only the manager is kept, so a change of
    /// Culture or of the thread's UI culture shows at the next read.
    /// </summary>
    internal static class ErrorMessages {
        
        /// <summary>
        /// Created on the first read of ResourceManager and kept for the rest of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null: lookups use the calling thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The base name must match the embedded resource's name, namespace included. If no
        /// resources are found under it, every lookup throws MissingManifestResourceException
        /// instead of returning text.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("App.Signing.ErrorMessages", typeof(ErrorMessages).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// A non-null value overrides the thread's UI culture for every property below. Set it back
        /// to null to follow the thread again.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        /// <summary>
        /// Each property passes its own name as the key. GetString returns null for a key missing
        /// from the chosen culture and all its fallbacks, so a property renamed without its
        /// resource entry yields null, not an error.
        /// </summary>
        internal static string Box_MessageDetail_Sender_Title {
            get {
                return ResourceManager.GetString("Box_MessageDetail_Sender_Title", resourceCulture);
            }
        }
        
        internal static string DataboxLogin_DefaultName {
            get {
                return ResourceManager.GetString("DataboxLogin_DefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        /// There is one entry per mailbox-type suffix and no shared fallback text among them. Each
        /// suffix needs its own entry in every translated resource file.
        /// </summary>
        internal static string Detail_MailboxType_FO {
            get {
                return ResourceManager.GetString("Detail_MailboxType_FO", resourceCulture);
            }
        }
        
        internal static string Detail_MailboxType_OVM {
            get {
                return ResourceManager.GetString("Detail_MailboxType_OVM", resourceCulture);
            }
        }
        
        internal static string Detail_MailboxType_PFO {
            get {
                return ResourceManager.GetString("Detail_MailboxType_PFO", resourceCulture);
            }
        }
        
        internal static string Detail_MailboxType_PO {
            get {
                return ResourceManager.GetString("Detail_MailboxType_PO", resourceCulture);
            }
        }
        
        internal static string Detail_MailboxType_SYS {
            get {
                return ResourceManager.GetString("Detail_MailboxType_SYS", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_Address {
            get {
                return ResourceManager.GetString("Detail_Sender_Address", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_AddressCode {
            get {
                return ResourceManager.GetString("Detail_Sender_AddressCode", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_BirthCity {
            get {
                return ResourceManager.GetString("Detail_Sender_BirthCity", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_BirthCounty {
            get {
                return ResourceManager.GetString("Detail_Sender_BirthCounty", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_BirthDate {
            get {
                return ResourceManager.GetString("Detail_Sender_BirthDate", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_NameAndRole {
            get {
                return ResourceManager.GetString("Detail_Sender_NameAndRole", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_ROBIdentity {
            get {
                return ResourceManager.GetString("Detail_Sender_ROBIdentity", resourceCulture);
            }
        }
        
        internal static string Detail_Sender_Role {
            get {
                return ResourceManager.GetString("Detail_Sender_Role", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Received and Sent prefixes are separate keys. Changing one leaves the other as it
        /// was.
        /// </summary>
        internal static string Downloaded_Message_Prefix_Received {
            get {
                return ResourceManager.GetString("Downloaded_Message_Prefix_Received", resourceCulture);
            }
        }
        
        internal static string Downloaded_Message_Prefix_Sent {
            get {
                return ResourceManager.GetString("Downloaded_Message_Prefix_Sent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Error and Prompt are bare keys. Renaming either property means renaming the resource
        /// entry with it.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string Error_Archive_DeleteFile {
            get {
                return ResourceManager.GetString("Error_Archive_DeleteFile", resourceCulture);
            }
        }
        
        internal static string Error_Archive_JobException_NoService {
            get {
                return ResourceManager.GetString("Error_Archive_JobException_NoService", resourceCulture);
            }
        }
        
        internal static string Error_ArchivedMessage_Display {
            get {
                return ResourceManager.GetString("Error_ArchivedMessage_Display", resourceCulture);
            }
        }
        
        internal static string Error_BTGenCert_Detail {
            get {
                return ResourceManager.GetString("Error_BTGenCert_Detail", resourceCulture);
            }
        }
        
        internal static string Error_BTGenCert_NullResponse {
            get {
                return ResourceManager.GetString("Error_BTGenCert_NullResponse", resourceCulture);
            }
        }
        
        internal static string Error_CertRequest_FailedToRemove {
            get {
                return ResourceManager.GetString("Error_CertRequest_FailedToRemove", resourceCulture);
            }
        }
        
        internal static string Error_CertRequest_NotFound {
            get {
                return ResourceManager.GetString("Error_CertRequest_NotFound", resourceCulture);
            }
        }
        
        internal static string Error_ConnectionError {
            get {
                return ResourceManager.GetString("Error_ConnectionError", resourceCulture);
            }
        }
        
        internal static string Error_FailedToGetResponse {
            get {
                return ResourceManager.GetString("Error_FailedToGetResponse", resourceCulture);
            }
        }
        
        internal static string Error_Forward_DownloadFailed {
            get {
                return ResourceManager.GetString("Error_Forward_DownloadFailed", resourceCulture);
            }
        }
        
        internal static string Error_InvalidFormat {
            get {
                return ResourceManager.GetString("Error_InvalidFormat", resourceCulture);
            }
        }
        
        internal static string Error_InvalidParameter {
            get {
                return ResourceManager.GetString("Error_InvalidParameter", resourceCulture);
            }
        }
        
        internal static string Error_Login {
            get {
                return ResourceManager.GetString("Error_Login", resourceCulture);
            }
        }
        
        internal static string Error_Login_Cert {
            get {
                return ResourceManager.GetString("Error_Login_Cert", resourceCulture);
            }
        }
        
        internal static string Error_Login_Cert_Proxy {
            get {
                return ResourceManager.GetString("Error_Login_Cert_Proxy", resourceCulture);
            }
        }
        
        internal static string Error_Login_Unauthorized_Advanced {
            get {
                return ResourceManager.GetString("Error_Login_Unauthorized_Advanced", resourceCulture);
            }
        }
        
        internal static string Error_Login_Unauthorized_Basic {
            get {
                return ResourceManager.GetString("Error_Login_Unauthorized_Basic", resourceCulture);
            }
        }
        
        internal static string Error_NoSuchAlias {
            get {
                return ResourceManager.GetString("Error_NoSuchAlias", resourceCulture);
            }
        }
        
        internal static string Error_OperationFailed {
            get {
                return ResourceManager.GetString("Error_OperationFailed", resourceCulture);
            }
        }
        
        internal static string Error_RequestSkipped_HSM_RoleNotSet {
            get {
                return ResourceManager.GetString("Error_RequestSkipped_HSM_RoleNotSet", resourceCulture);
            }
        }
        
        internal static string Error_SaveMessage {
            get {
                return ResourceManager.GetString("Error_SaveMessage", resourceCulture);
            }
        }
        
        internal static string Error_ServerCommunicationFailure {
            get {
                return ResourceManager.GetString("Error_ServerCommunicationFailure", resourceCulture);
            }
        }
        
        internal static string Error_ServerErrorMessage {
            get {
                return ResourceManager.GetString("Error_ServerErrorMessage", resourceCulture);
            }
        }
        
        internal static string Error_SessionExpired {
            get {
                return ResourceManager.GetString("Error_SessionExpired", resourceCulture);
            }
        }
        
        internal static string Error_StoreNotExists {
            get {
                return ResourceManager.GetString("Error_StoreNotExists", resourceCulture);
            }
        }
        
        internal static string Error_StoreOpenError {
            get {
                return ResourceManager.GetString("Error_StoreOpenError", resourceCulture);
            }
        }
        
        internal static string Error_SuspMessageReport_Error {
            get {
                return ResourceManager.GetString("Error_SuspMessageReport_Error", resourceCulture);
            }
        }
        
        internal static string Error_SuspMessageReport_NoResponse {
            get {
                return ResourceManager.GetString("Error_SuspMessageReport_NoResponse", resourceCulture);
            }
        }
        
        internal static string Error_Unknown {
            get {
                return ResourceManager.GetString("Error_Unknown", resourceCulture);
            }
        }
        
        internal static string Error_ZIP_Encrypted {
            get {
                return ResourceManager.GetString("Error_ZIP_Encrypted", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three ZIP limit texts are independent entries. Editing one limit message does not
        /// change the others.
        /// </summary>
        internal static string Error_ZIP_FileLimitExceeded {
            get {
                return ResourceManager.GetString("Error_ZIP_FileLimitExceeded", resourceCulture);
            }
        }
        
        internal static string Error_ZIP_ItemLimitExceeded {
            get {
                return ResourceManager.GetString("Error_ZIP_ItemLimitExceeded", resourceCulture);
            }
        }
        
        internal static string Error_ZIP_Nested {
            get {
                return ResourceManager.GetString("Error_ZIP_Nested", resourceCulture);
            }
        }
        
        internal static string Error_ZIP_Split {
            get {
                return ResourceManager.GetString("Error_ZIP_Split", resourceCulture);
            }
        }
        
        internal static string Error_ZIP_UncompressedLimitExceeded {
            get {
                return ResourceManager.GetString("Error_ZIP_UncompressedLimitExceeded", resourceCulture);
            }
        }
        
        internal static string Filter_CB_Person_Recipient {
            get {
                return ResourceManager.GetString("Filter_CB_Person_Recipient", resourceCulture);
            }
        }
        
        internal static string Filter_CB_Person_Sender {
            get {
                return ResourceManager.GetString("Filter_CB_Person_Sender", resourceCulture);
            }
        }
        
        internal static string Filter_CB_Time_Archiving {
            get {
                return ResourceManager.GetString("Filter_CB_Time_Archiving", resourceCulture);
            }
        }
        
        internal static string Filter_CB_Time_Delivery {
            get {
                return ResourceManager.GetString("Filter_CB_Time_Delivery", resourceCulture);
            }
        }
        
        internal static string MessageDetail_Label {
            get {
                return ResourceManager.GetString("MessageDetail_Label", resourceCulture);
            }
        }
        
        internal static string MessageList_NoSubject {
            get {
                return ResourceManager.GetString("MessageList_NoSubject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each message-type letter has its own key, plus Plain. A letter added elsewhere needs a
        /// matching entry and property here, or its text reads as null.
        /// </summary>
        internal static string MessageType_A {
            get {
                return ResourceManager.GetString("MessageType_A", resourceCulture);
            }
        }
        
        internal static string MessageType_B {
            get {
                return ResourceManager.GetString("MessageType_B", resourceCulture);
            }
        }
        
        internal static string MessageType_C {
            get {
                return ResourceManager.GetString("MessageType_C", resourceCulture);
            }
        }
        
        internal static string MessageType_D {
            get {
                return ResourceManager.GetString("MessageType_D", resourceCulture);
            }
        }
        
        internal static string MessageType_G {
            get {
                return ResourceManager.GetString("MessageType_G", resourceCulture);
            }
        }
        
        internal static string MessageType_I {
            get {
                return ResourceManager.GetString("MessageType_I", resourceCulture);
            }
        }
        
        internal static string MessageType_K {
            get {
                return ResourceManager.GetString("MessageType_K", resourceCulture);
            }
        }
        
        internal static string MessageType_O {
            get {
                return ResourceManager.GetString("MessageType_O", resourceCulture);
            }
        }
        
        internal static string MessageType_Plain {
            get {
                return ResourceManager.GetString("MessageType_Plain", resourceCulture);
            }
        }
        
        internal static string MessageType_X {
            get {
                return ResourceManager.GetString("MessageType_X", resourceCulture);
            }
        }
        
        internal static string MessageType_Y {
            get {
                return ResourceManager.GetString("MessageType_Y", resourceCulture);
            }
        }
        
        internal static string MessageType_Z {
            get {
                return ResourceManager.GetString("MessageType_Z", resourceCulture);
            }
        }
        
        internal static string Message_BTGenCert_Success_SignMaster {
            get {
                return ResourceManager.GetString("Message_BTGenCert_Success_SignMaster", resourceCulture);
            }
        }
        
        internal static string Message_Wait_UpdatingReceivedMessagesList {
            get {
                return ResourceManager.GetString("Message_Wait_UpdatingReceivedMessagesList", resourceCulture);
            }
        }
        
        internal static string Message_Wait_UpdatingSentMessagesList {
            get {
                return ResourceManager.GetString("Message_Wait_UpdatingSentMessagesList", resourceCulture);
            }
        }
        
        internal static string Msg_MessageSaved {
            get {
                return ResourceManager.GetString("Msg_MessageSaved", resourceCulture);
            }
        }
        
        internal static string Msg_SuspMessageReport_Success {
            get {
                return ResourceManager.GetString("Msg_SuspMessageReport_Success", resourceCulture);
            }
        }
        
        internal static string NoInformation {
            get {
                return ResourceManager.GetString("NoInformation", resourceCulture);
            }
        }
        
        internal static string Prompt {
            get {
                return ResourceManager.GetString("Prompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// Singular and plural prompts are distinct entries. The caller picks between them; nothing
        /// here counts items.
        /// </summary>
        internal static string Prompt_Archive_DeleteMessage {
            get {
                return ResourceManager.GetString("Prompt_Archive_DeleteMessage", resourceCulture);
            }
        }
        
        internal static string Prompt_Archive_DeleteMessages {
            get {
                return ResourceManager.GetString("Prompt_Archive_DeleteMessages", resourceCulture);
            }
        }
        
        /// <summary>
        /// The _Short variants are stored apart from their long forms. Changing a long text leaves
        /// its short form as it was.
        /// </summary>
        internal static string UserType_Administrator {
            get {
                return ResourceManager.GetString("UserType_Administrator", resourceCulture);
            }
        }
        
        internal static string UserType_Entrusted {
            get {
                return ResourceManager.GetString("UserType_Entrusted", resourceCulture);
            }
        }
        
        internal static string UserType_Guardian {
            get {
                return ResourceManager.GetString("UserType_Guardian", resourceCulture);
            }
        }
        
        internal static string UserType_Guardian_Short {
            get {
                return ResourceManager.GetString("UserType_Guardian_Short", resourceCulture);
            }
        }
        
        internal static string UserType_Liquidator {
            get {
                return ResourceManager.GetString("UserType_Liquidator", resourceCulture);
            }
        }
        
        internal static string UserType_Liquidator_Short {
            get {
                return ResourceManager.GetString("UserType_Liquidator_Short", resourceCulture);
            }
        }
        
        internal static string UserType_Official {
            get {
                return ResourceManager.GetString("UserType_Official", resourceCulture);
            }
        }
        
        internal static string UserType_Primary {
            get {
                return ResourceManager.GetString("UserType_Primary", resourceCulture);
            }
        }
        
        internal static string UserType_Receiver {
            get {
                return ResourceManager.GetString("UserType_Receiver", resourceCulture);
            }
        }
        
        internal static string UserType_Virtual {
            get {
                return ResourceManager.GetString("UserType_Virtual", resourceCulture);
            }
        }
        
        /// <summary>
        /// These texts are fetched again on every read. A wait dialog gets the culture in force at
        /// the moment it asks.
        /// </summary>
        internal static string WaitDlg_Message_ZFO_GettingAuthor {
            get {
                return ResourceManager.GetString("WaitDlg_Message_ZFO_GettingAuthor", resourceCulture);
            }
        }
        
        internal static string WaitDlg_Message_ZFO_Parsing {
            get {
                return ResourceManager.GetString("WaitDlg_Message_ZFO_Parsing", resourceCulture);
            }
        }
        
        internal static string WaitDlg_Message_ZFO_ReadingFile {
            get {
                return ResourceManager.GetString("WaitDlg_Message_ZFO_ReadingFile", resourceCulture);
            }
        }
        
        internal static string WaitDlg_Message_ZFO_VerifyingSignatures {
            get {
                return ResourceManager.GetString("WaitDlg_Message_ZFO_VerifyingSignatures", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry sits out of alphabetical order. Lookup is by key alone, so a property's
        /// position in the class has no effect.
        /// </summary>
        internal static string Error_BTGenCert_PendingRequest {
            get {
                return ResourceManager.GetString("Error_BTGenCert_PendingRequest", resourceCulture);
            }
        }
    }
}
