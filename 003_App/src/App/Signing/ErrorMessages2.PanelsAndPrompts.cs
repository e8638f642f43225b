/*
 * Exposes localized texts and one image as static read-only properties of the partial class
 * ErrorMessages2, covering panels, password dialogs, PDF/A-3 objects, prompts, requests, margin
 * labels and settings. Every getter follows the same path: it passes a fixed integer to
 * StringTable.GetString2 to obtain a resource key, then hands that key and resourceCulture to
 * ResourceManager and returns the result directly. No property stores its value, so each read
 * repeats both calls and reflects whatever resourceCulture holds at that moment. ResourceManager,
 * resourceCulture and StringTable are members shared with the rest of the partial class.
 */
namespace App.Signing {
    
    
    internal partial class ErrorMessages2 {
        
        /// <summary>
        /// The integer passed to StringTable.GetString2 is the only input that differs between
        /// properties. The key it produces decides which resource comes back, not the property
        /// name, so renaming this property leaves the returned text unchanged.
        /// </summary>
        internal static string PanelAccept_Accept {
            get {
                // Each read makes two calls. For example, reading PanelAccept_Accept first calls
                // StringTable.GetString2(236588) to get the key, then looks that key up under
                // resourceCulture. The result is returned as is, with no trimming, defaulting or
                // null check.
                return ResourceManager.GetString(StringTable.GetString2(236588), resourceCulture);
            }
        }
        
        /// <summary>
        /// There is no setter, so the text can change only through the resources or
        /// resourceCulture, never by assignment.
        /// </summary>
        internal static string PanelAccept_Label {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236625), resourceCulture);
            }
        }
        
        /// <summary>
        /// The integers grow down the file in property order, for example 236588, 236625 and 236660
        /// for the three PanelAccept getters. If a getter is copied and its number kept, both
        /// properties pass identical arguments to both lookups.
        /// </summary>
        internal static string PanelAccept_StartOver {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236660), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each PanelExternalSign getter resolves on its own, so reading four of them in a row
        /// makes four GetString2 calls and four resource lookups.
        /// </summary>
        internal static string PanelExternalSign_Label {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236703), resourceCulture);
            }
        }
        
        /// <summary>
        /// The name is kept exactly as declared, uppercase segment included. C# member names are
        /// case-sensitive, so callers must use this spelling.
        /// </summary>
        internal static string PanelExternalSign_Label_EmptyFields_PELDERIA {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236750), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter and the next one differ only in their integer, 236829 versus 236908. The
        /// caller decides which of the two texts to show.
        /// </summary>
        internal static string PanelExternalSign_Label_Visual_PostArea {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236829), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the StartOver variant of the post-area label. It has no link to the plain
        /// variant above, and reading one never triggers the other.
        /// </summary>
        internal static string PanelExternalSign_Label_Visual_PostArea_StartOver {
            get {
                return ResourceManager.GetString(StringTable.GetString2(236908), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 237007 and is repeated on every read. A panel refreshed after
        /// resourceCulture changes therefore receives that culture's text.
        /// </summary>
        internal static string PanelExternalSign_Label_Visual_PreArea {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237007), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same two-step lookup as the other PanelExternalSign getters,
        /// with argument 237084.
        /// </summary>
        internal static string PanelExternalSign_Other {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237084), resourceCulture);
            }
        }
        
        /// <summary>
        /// The PanelWait texts are returned unformatted. Any placeholder substitution happens at
        /// the call site, because these getters apply none.
        /// </summary>
        internal static string PanelWait_Cancelling {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237131), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 237172. Like Cancelling above, it is read-only and recomputed
        /// on each access.
        /// </summary>
        internal static string PanelWait_InProgress {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237172), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same string lookup as its PanelWait neighbours, with argument
        /// 237213.
        /// </summary>
        internal static string PanelWait_OfficePreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237213), resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike the string properties, this one reads through ResourceManager.GetObject and
        /// returns a System.Drawing.Bitmap. The entry behind its key has to hold an image, not
        /// text.
        /// </summary>
        internal static System.Drawing.Bitmap pardubice_eu {
            get {
                // GetObject returns object, so the value is held untyped in obj until the cast on
                // the next line.
                object obj = ResourceManager.GetObject(StringTable.GetString2(237260), resourceCulture);
                // The explicit cast throws InvalidCastException if the stored object is not a
                // Bitmap. If obj is null the cast succeeds and returns null, because casting a
                // null reference to a class type is allowed.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// PasswordDlg offers General and RemoteCertificate variants for both the message and the
        /// title. A dialog should read a matching pair, for example the RemoteCertificate message
        /// with the RemoteCertificate title.
        /// </summary>
        internal static string PasswordDlg_Message_General {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237285), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 237340. The text is paired by name with
        /// PasswordDlg_Title_RemoteCertificate further down.
        /// </summary>
        internal static string PasswordDlg_Message_RemoteCertificate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237340), resourceCulture);
            }
        }
        
        /// <summary>
        /// Document has a title variant but no message variant among these getters.
        /// </summary>
        internal static string PasswordDlg_Title_Document {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237415), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the title paired with PasswordDlg_Message_General. It resolves through argument
        /// 237468.
        /// </summary>
        internal static string PasswordDlg_Title_General {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237468), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the title paired with the remote-certificate message. It resolves through
        /// argument 237519.
        /// </summary>
        internal static string PasswordDlg_Title_RemoteCertificate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237519), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three PDFA3Object getters use arguments 237590, 237635 and 237684, each read
        /// independently.
        /// </summary>
        internal static string PDFA3Object_Attachment {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237590), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 237635. The caller decides when this text is shown.
        /// </summary>
        internal static string PDFA3Object_CannotAccess {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237635), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same two-step lookup and returns whatever string the resource
        /// holds for argument 237684.
        /// </summary>
        internal static string PDFA3Object_Error_Adding {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237684), resourceCulture);
            }
        }
        
        /// <summary>
        /// The SolraLix getters form the largest group in this file. Their integers run from 237733
        /// to 240140, and all of them use the same key-then-lookup path.
        /// </summary>
        internal static string SolraLix_CertNotPublic_RequestID {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237733), resourceCulture);
            }
        }
        
        /// <summary>
        /// Get and GetRenewal each have a NoIssued and a NoOtherIssued variant, making four
        /// separate getters with distinct integers.
        /// </summary>
        internal static string SolraLix_Get_NoIssued {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237802), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 237849. This text is the companion of SolraLix_Get_NoIssued
        /// above.
        /// </summary>
        internal static string SolraLix_Get_NoOtherIssued {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237849), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the renewal counterpart of SolraLix_Get_NoIssued. It resolves through argument
        /// 237906.
        /// </summary>
        internal static string SolraLix_GetRenewal_NoIssued {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237906), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the renewal counterpart of SolraLix_Get_NoOtherIssued. It resolves through
        /// argument 237967.
        /// </summary>
        internal static string SolraLix_GetRenewal_NoOtherIssued {
            get {
                return ResourceManager.GetString(StringTable.GetString2(237967), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 238038. The getter returns only a label string and holds no
        /// key-length value itself.
        /// </summary>
        internal static string SolraLix_Label_KeyLength {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238038), resourceCulture);
            }
        }
        
        /// <summary>
        /// The SolraLix_New getters (Confirm, Error, Exception, Generated, RequestAccepted,
        /// SaveError) are independent strings. The order in which callers show them is decided
        /// outside these getters.
        /// </summary>
        internal static string SolraLix_New_Confirm {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238091), resourceCulture);
            }
        }
        
        internal static string SolraLix_New_Error {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238136), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 238177. Any exception details a caller wants to add must be
        /// combined with this text at the call site.
        /// </summary>
        internal static string SolraLix_New_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238177), resourceCulture);
            }
        }
        
        /// <summary>
        /// New has Generated texts for Bluetooth and HSM, while Renewal further down has them for
        /// HSM and HWToken.
        /// </summary>
        internal static string SolraLix_New_Generated_Bluetooth {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238226), resourceCulture);
            }
        }
        
        internal static string SolraLix_New_Generated_HSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238295), resourceCulture);
            }
        }
        
        /// <summary>
        /// New and Renewal each have an HSMRequestError getter, with arguments 238352 and 238779.
        /// </summary>
        internal static string SolraLix_New_HSMRequestError {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238352), resourceCulture);
            }
        }
        
        internal static string SolraLix_New_RequestAccepted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238413), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 238474. Like the others, it is recomputed on every read.
        /// </summary>
        internal static string SolraLix_New_SaveError {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238474), resourceCulture);
            }
        }
        
        /// <summary>
        /// The two ProtocolName getters, New and Renewal, resolve through arguments 238523 and
        /// 238578.
        /// </summary>
        internal static string SolraLix_ProtocolName_New {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238523), resourceCulture);
            }
        }
        
        internal static string SolraLix_ProtocolName_Renewal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238578), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same two-step lookup and returns the text for argument 238641.
        /// </summary>
        internal static string SolraLix_Renewal_Generated_HSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238641), resourceCulture);
            }
        }
        
        internal static string SolraLix_Renewal_Generated_HWToken {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238706), resourceCulture);
            }
        }
        
        internal static string SolraLix_Renewal_HSMRequestError {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238779), resourceCulture);
            }
        }
        
        /// <summary>
        /// Message1 and Message2 are separate entries, 238848 and 238903. A caller showing both
        /// reads each one separately.
        /// </summary>
        internal static string SolraLix_Renewal_Message1 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238848), resourceCulture);
            }
        }
        
        internal static string SolraLix_Renewal_Message2 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238903), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 238958.
        /// </summary>
        internal static string SolraLix_Renewal_Repeat {
            get {
                return ResourceManager.GetString(StringTable.GetString2(238958), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three Type getters, QCAP, QCAS and VCAP, differ only by their integers: 239009,
        /// 239050 and 239091.
        /// </summary>
        internal static string SolraLix_Type_QCAP {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239009), resourceCulture);
            }
        }
        
        internal static string SolraLix_Type_QCAS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239050), resourceCulture);
            }
        }
        
        internal static string SolraLix_Type_VCAP {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239091), resourceCulture);
            }
        }
        
        /// <summary>
        /// The WaitMessage getters include Device and Update variants. Each variant is its own
        /// property with its own integer, not a parameter of one lookup.
        /// </summary>
        internal static string SolraLix_WaitMessage_CheckingRequests {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239132), resourceCulture);
            }
        }
        
        internal static string SolraLix_WaitMessage_FindingExpiring {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239211), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 239288. This is the Device variant of
        /// SolraLix_WaitMessage_FindingExpiring.
        /// </summary>
        internal static string SolraLix_WaitMessage_FindingExpiring_Device {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239288), resourceCulture);
            }
        }
        
        internal static string SolraLix_WaitMessage_LoadingRequests {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239379), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 239456. This is the Device variant of LoadingRequests.
        /// </summary>
        internal static string SolraLix_WaitMessage_LoadingRequests_Device {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239456), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 239547. This is the Update variant of LoadingRequests.
        /// </summary>
        internal static string SolraLix_WaitMessage_LoadingRequests_Update {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239547), resourceCulture);
            }
        }
        
        internal static string SolraLix_WaitMessage_NewGet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239638), resourceCulture);
            }
        }
        
        /// <summary>
        /// NewRequest and RenewalRequest each expose Generating, Sending and Signing texts. Nothing
        /// in these getters ties those texts to a sequence.
        /// </summary>
        internal static string SolraLix_WaitMessage_NewRequest_Generating {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239697), resourceCulture);
            }
        }
        
        internal static string SolraLix_WaitMessage_NewRequest_Sending {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239786), resourceCulture);
            }
        }
        
        internal static string SolraLix_WaitMessage_NewRequest_Signing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239869), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same lookup as its NewRequest counterpart and returns the text
        /// for argument 239952.
        /// </summary>
        internal static string SolraLix_WaitMessage_RenewalRequest_Generating {
            get {
                return ResourceManager.GetString(StringTable.GetString2(239952), resourceCulture);
            }
        }
        
        internal static string SolraLix_WaitMessage_RenewalRequest_Sending {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240049), resourceCulture);
            }
        }
        
        internal static string SolraLix_WaitMessage_RenewalRequest_Signing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240140), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Prompt getters return prompt texts only. They take no part in showing a prompt or
        /// handling its answer.
        /// </summary>
        internal static string Prompt_AreaDesigner_AreaAlreadyExists {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240231), resourceCulture);
            }
        }
        
        internal static string Prompt_CertManagement_DeleteHSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240306), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 240369. It is a separate entry from
        /// Prompt_CertManagement_DeleteHSM.
        /// </summary>
        internal static string Prompt_CertManagement_DeleteRevokedHSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240369), resourceCulture);
            }
        }
        
        internal static string Prompt_Document_Saved_ContinueInSigner {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240446), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 240523. This text is the sibling of
        /// Prompt_Document_Saved_ContinueInSigner above.
        /// </summary>
        internal static string Prompt_Document_Saved_OpenInSigner {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240523), resourceCulture);
            }
        }
        
        internal static string Prompt_eTokenNotInstalled_OpenBrowser {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240592), resourceCulture);
            }
        }
        
        internal static string Prompt_HSM_RevokeCertificate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240667), resourceCulture);
            }
        }
        
        /// <summary>
        /// This prompt sits among the Prompt getters, not the SolraLix ones, so its integer,
        /// 240724, follows the Prompt sequence.
        /// </summary>
        internal static string Prompt_SolraLix_RequestRemoving_Completed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240724), resourceCulture);
            }
        }
        
        internal static string Prompt_RemoveAttachmentFromPDF_Name {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240811), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same two-step lookup and returns the text for argument 240882.
        /// </summary>
        internal static string Prompt_ReviseMetadataAfterRedaction {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240882), resourceCulture);
            }
        }
        
        internal static string Prompt_Settings_Login_Remove {
            get {
                return ResourceManager.GetString(StringTable.GetString2(240953), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter is the AllData variant of Prompt_Settings_Login_Remove. The two are resolved
        /// separately through 240953 and 241010.
        /// </summary>
        internal static string Prompt_Settings_Login_Remove_AllData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241010), resourceCulture);
            }
        }
        
        internal static string Prompt_Signing_LegacyOffice {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241083), resourceCulture);
            }
        }
        
        internal static string Prompt_SigningProfile_Remove {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241138), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the FromWeb variant of the ConfigurationUpdate prompt. The two texts use
        /// different integers and are not linked to each other.
        /// </summary>
        internal static string Prompt_SigningProfiles_ConfigurationUpdate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241195), resourceCulture);
            }
        }
        
        internal static string Prompt_SigningProfiles_ConfigurationUpdate_FromWeb {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241280), resourceCulture);
            }
        }
        
        internal static string Prompt_Title_HSM_RevokeCertificate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241381), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three keychain transfer prompts, for changes, removal and a new login, use arguments
        /// 241450, 241525 and 241600.
        /// </summary>
        internal static string Prompt_TransferLoginChangesToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241450), resourceCulture);
            }
        }
        
        internal static string Prompt_TransferLoginRemovalToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241525), resourceCulture);
            }
        }
        
        internal static string Prompt_TransferNewLoginToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241600), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 241667.
        /// </summary>
        internal static string Remember {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241667), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each format has its own DiscardSigned getter: ASiC, CAdES, Office and XAdES. A caller
        /// must pick the one matching the document type.
        /// </summary>
        internal static string Request_ASiC_DiscardSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241684), resourceCulture);
            }
        }
        
        internal static string Request_CAdES_DiscardSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241737), resourceCulture);
            }
        }
        
        internal static string Request_DisconnectFromBluetoothDevice {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241792), resourceCulture);
            }
        }
        
        /// <summary>
        /// Two UpdateDocument getters exist, FAC and Save, with arguments 241867 and 242026.
        /// </summary>
        internal static string Request_FAC_UpdateDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241867), resourceCulture);
            }
        }
        
        internal static string Request_Office_DiscardSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241920), resourceCulture);
            }
        }
        
        internal static string Request_OpenDownloadPage {
            get {
                return ResourceManager.GetString(StringTable.GetString2(241977), resourceCulture);
            }
        }
        
        internal static string Request_Save_UpdateDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242026), resourceCulture);
            }
        }
        
        internal static string Request_Seal_DisplayPDF {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242081), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same two-step lookup and returns the text for argument 242128.
        /// </summary>
        internal static string Request_Settings_DataBoxes_RemoveLogin {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242128), resourceCulture);
            }
        }
        
        internal static string Request_XAdES_DiscardSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242205), resourceCulture);
            }
        }
        
        /// <summary>
        /// The value comes from the same string lookup as the UI texts, so it depends on
        /// resourceCulture like every other property here. It is not computed from the culture
        /// object itself.
        /// </summary>
        internal static string ResourcesLanguageCode {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242260), resourceCulture);
            }
        }
        
        internal static string Ribbon_Document {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242303), resourceCulture);
            }
        }
        
        /// <summary>
        /// The two Rotate getters are looked up separately, through arguments 242334 and 242369.
        /// </summary>
        internal static string Rotate_Title_Left {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242334), resourceCulture);
            }
        }
        
        internal static string Rotate_Title_Right {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242369), resourceCulture);
            }
        }
        
        /// <summary>
        /// SecurityAction_Allowed and SecurityAction_Forbidden only return display strings. They
        /// make no decision about what is allowed.
        /// </summary>
        internal static string SecurityAction_Allowed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242406), resourceCulture);
            }
        }
        
        internal static string SecurityAction_Forbidden {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242451), resourceCulture);
            }
        }
        
        /// <summary>
        /// The two Secustamp_Login getters use arguments 242500 and 242557.
        /// </summary>
        internal static string Secustamp_Login_GenerateCert {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242500), resourceCulture);
            }
        }
        
        internal static string Secustamp_Login_Timestamp {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242557), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each side has both a Label and a MainLabel getter: Bottom, Left, Right and Top, eight
        /// properties in all. Label uses 242608 to 242761, and MainLabel uses 242808 to 242985.
        /// </summary>
        internal static string SetAreaMargin_Label_Bottom {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242608), resourceCulture);
            }
        }
        
        internal static string SetAreaMargin_Label_Left {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242661), resourceCulture);
            }
        }
        
        internal static string SetAreaMargin_Label_Right {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242710), resourceCulture);
            }
        }
        
        internal static string SetAreaMargin_Label_Top {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242761), resourceCulture);
            }
        }
        
        /// <summary>
        /// The MainLabel getters are distinct entries from the Label getters above. Reading one
        /// side's Label does not resolve that side's MainLabel.
        /// </summary>
        internal static string SetAreaMargin_MainLabel_Bottom {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242808), resourceCulture);
            }
        }
        
        internal static string SetAreaMargin_MainLabel_Left {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242869), resourceCulture);
            }
        }
        
        internal static string SetAreaMargin_MainLabel_Right {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242926), resourceCulture);
            }
        }
        
        internal static string SetAreaMargin_MainLabel_Top {
            get {
                return ResourceManager.GetString(StringTable.GetString2(242985), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 243040.
        /// </summary>
        internal static string SetLoginAlias_Title_Edit {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243040), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Account getters return validity texts only. The None variant is a separate entry, so
        /// a caller that shows it must select it explicitly.
        /// </summary>
        internal static string Settings_Account_AccountValidity {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243089), resourceCulture);
            }
        }
        
        internal static string Settings_Account_SubscriptionValidity {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243154), resourceCulture);
            }
        }
        
        internal static string Settings_Account_SubscriptionValidity_None {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243229), resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses argument 243314.
        /// </summary>
        internal static string Settings_DataBoxes_SetCertificate {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243314), resourceCulture);
            }
        }
        
        internal static string Settings_DataBoxes_Test_Success {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243381), resourceCulture);
            }
        }
        
        /// <summary>
        /// The DataBoxes test texts come in Text and Title pairs for SMS and Token. A caller should
        /// read a matching pair, for example Text_SMS with Title_SMS.
        /// </summary>
        internal static string Settings_DataBoxes_Test_Text_SMS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243444), resourceCulture);
            }
        }
        
        internal static string Settings_DataBoxes_Test_Text_Token {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243509), resourceCulture);
            }
        }
        
        internal static string Settings_DataBoxes_Test_Title_SMS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243578), resourceCulture);
            }
        }
        
        internal static string Settings_DataBoxes_Test_Title_Token {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243645), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter follows the same two-step lookup and returns the text for argument 243716.
        /// </summary>
        internal static string Settings_Keychain_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(243716), resourceCulture);
            }
        }
    }
}
