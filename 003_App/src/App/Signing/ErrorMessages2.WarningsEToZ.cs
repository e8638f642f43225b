/*
 * Exposes read-only static string properties on ErrorMessages2, each returning a localized warning
 * or message text when it is read. Every getter takes the same two-step path. It passes its own
 * integer literal to StringTable.GetString2, then hands that result as the resource name, with the
 * class's resourceCulture, to ResourceManager.GetString, and returns the answer unchanged. No
 * getter stores or caches anything, so each read repeats both lookups and uses whatever
 * resourceCulture holds at that moment. The properties share ResourceManager and resourceCulture,
 * differ only in the integer they pass, and no two pass the same integer.
 */
namespace App.Signing {
    internal partial class ErrorMessages2 {
        
        /// <summary>
        /// Worked trace: reading this property calls StringTable.GetString2(257193), uses the
        /// returned string as the resource name, and returns ResourceManager.GetString's answer for
        /// that name in resourceCulture. The property's own name never enters the lookup, so
        /// renaming it changes which callers compile, not which text comes back.
        /// </summary>
        internal static string Warning_ExpiringPS_Multiple_CertManagement {
            get {
                // The inner call has to finish first because its result is the key argument. The
                // culture is read on every call, so two reads of this getter with resourceCulture
                // changed in between can return two different texts.
                return ResourceManager.GetString(StringTable.GetString2(257193), resourceCulture);
            }
        }
        
        /// <summary>
        /// MoreDays1 and MoreDays2 pass different integers (257278 and 257353), so they resolve to
        /// separate resources even though their names differ only in the last digit. Swapping the
        /// two literals would swap the texts their callers show.
        /// </summary>
        internal static string Warning_ExpiringPS_Multiple_MoreDays1 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257278), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_Multiple_MoreDays2 {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257353), resourceCulture);
            }
        }
        
        /// <summary>
        /// The One, One_Public and One_Qualified variants each own a distinct integer (257428,
        /// 257503 and 257592). Nothing here inspects any certificate, so choosing which of these
        /// texts to show is left entirely to the caller.
        /// </summary>
        internal static string Warning_ExpiringPS_One_CertManagement {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257428), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_One_Public_CertManagement {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257503), resourceCulture);
            }
        }
        
        internal static string Warning_ExpiringPS_One_Qualified_CertManagement {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257592), resourceCulture);
            }
        }
        
        /// <summary>
        /// The looked-up text is returned as is, with no formatting arguments applied here. If the
        /// resource holds placeholders, the caller must fill them.
        /// </summary>
        internal static string Warning_Export_DisplayOutput_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257687), resourceCulture);
            }
        }
        
        internal static string Warning_FAC_DocumentUpload_Threshold {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257758), resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every property in this class's listing here, it has only a getter. Callers cannot
        /// replace the text at run time; the wording can change only through the resource that the
        /// key resolves to.
        /// </summary>
        internal static string Warning_FileTooLargeForWS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257831), resourceCulture);
            }
        }
        
        internal static string Warning_Forbidden_Modify {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257882), resourceCulture);
            }
        }
        
        internal static string Warning_FormDataModifiedInSignedDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(257931), resourceCulture);
            }
        }
        
        /// <summary>
        /// Because this getter is static and reads resourceCulture without an instance,
        /// resourceCulture must itself be a static member. One culture setting therefore governs
        /// the text every caller gets from this and every other property here.
        /// </summary>
        internal static string Warning_HSM_NewPINMismatch {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258012), resourceCulture);
            }
        }
        
        internal static string Warning_ISDS_AccessRestricted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258065), resourceCulture);
            }
        }
        
        /// <summary>
        /// The ISDS group (258065 through 258264) follows the same pattern. The integer literal is
        /// the only thing tying each property to its text, so moving a literal to another getter
        /// moves the text with it.
        /// </summary>
        internal static string Warning_ISDS_AttachmentLimitExceeded {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258124), resourceCulture);
            }
        }
        
        internal static string Warning_ISDS_ClientCertExpiration {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258197), resourceCulture);
            }
        }
        
        internal static string Warning_ISDS_PasswordExpiration {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258264), resourceCulture);
            }
        }
        
        /// <summary>
        /// There is no try or catch around either call. Any exception thrown by
        /// StringTable.GetString2(258327) or by ResourceManager.GetString propagates straight to
        /// whoever read the property.
        /// </summary>
        internal static string Warning_KB_AdobePathDoesNotExist {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258327), resourceCulture);
            }
        }
        
        internal static string Warning_KB_AdobePathNotKnown {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258392), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each read repeats both lookups. A caller that shows this text many times, for example
        /// inside a loop, pays the full lookup cost on every access unless it keeps the returned
        /// string itself.
        /// </summary>
        internal static string Warning_KB_VerifyBeforeSigning {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258449), resourceCulture);
            }
        }
        
        internal static string Warning_LocalZFO_ZippedForm {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258510), resourceCulture);
            }
        }
        
        internal static string Warning_LogFile_NotResolved {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258565), resourceCulture);
            }
        }
        
        /// <summary>
        /// Worked trace: Warning_Login_Busy passes 258620 and the next property passes 258657.
        /// These distinct literals are what keep the two texts apart, even though both concern
        /// login state.
        /// </summary>
        internal static string Warning_Login_Busy {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258620), resourceCulture);
            }
        }
        
        internal static string Warning_LoginRequired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258657), resourceCulture);
            }
        }
        
        internal static string Warning_LTDNotAvailable_Action {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258700), resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter applies no null check to GetString's result. Whatever
        /// ResourceManager.GetString yields for a key it cannot resolve reaches the caller
        /// unchanged, so display code should not assume a non-empty string.
        /// </summary>
        internal static string Warning_ManualRequestFinalizing_FileExtensionMismatch {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258761), resourceCulture);
            }
        }
        
        internal static string Warning_Merge_MergedDocumentsMayBeSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258868), resourceCulture);
            }
        }
        
        /// <summary>
        /// This is a plain read. Nothing here removes signatures or inspects a merge; the property
        /// only supplies the text that a merge-handling caller may display.
        /// </summary>
        internal static string Warning_Merge_RemoveSignaturesFailed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(258949), resourceCulture);
            }
        }
        
        internal static string Warning_Merge_SignaturesFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259022), resourceCulture);
            }
        }
        
        internal static string Warning_OCR_Lengthy {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259081), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three OCR properties (259081, 259120 and 259169) are independent lookups. Reading
        /// one never triggers or depends on reading another, so callers may access them in any
        /// order.
        /// </summary>
        internal static string Warning_OCR_NotPerformed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259120), resourceCulture);
            }
        }
        
        internal static string Warning_OCR_XMPRemoving {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259169), resourceCulture);
            }
        }
        
        internal static string Warning_OperationInProgress {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259216), resourceCulture);
            }
        }
        
        /// <summary>
        /// Warning_OperationInProgress and this NoDocument variant use separate keys (259216 and
        /// 259271). Picking the variant, for instance depending on whether a document is open, is
        /// the caller's decision, not something computed here.
        /// </summary>
        internal static string Warning_OperationInProgress_NoDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259271), resourceCulture);
            }
        }
        
        internal static string Warning_Package_SomeFailed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259348), resourceCulture);
            }
        }
        
        internal static string Warning_Parameters_OnlyOneDocumentCanBeOpened {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259401), resourceCulture);
            }
        }
        
        internal static string Warning_PDFA_AddText {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259492), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three PDFA visualization texts (259533, 259596 and 259693 for the verify-encrypted
        /// one) are fetched individually. A caller that needs two of them in one message must read
        /// both and join them itself.
        /// </summary>
        internal static string Warning_PDFA_PlainVisualization {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259533), resourceCulture);
            }
        }
        
        internal static string Warning_PDFA_TransparentImage_PlainVisualization {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259596), resourceCulture);
            }
        }
        
        internal static string Warning_PDFAVerify_Encrypted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259693), resourceCulture);
            }
        }
        
        internal static string Warning_PlainVisualization_Signed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259750), resourceCulture);
            }
        }
        
        /// <summary>
        /// This property and the other SolraLix entries below all use the same lookup as the rest of
        /// the class. The shared prefix has no effect on which key is built or how the text is
        /// fetched.
        /// </summary>
        internal static string Warning_SolraLix_CertificateNotImported {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259817), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_HSMDisclaimer_NotChecked {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259900), resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other SolraLix entries, this property takes no arguments. Any device or
        /// certificate detail that belongs in the message has to be supplied by the caller after
        /// the text is returned.
        /// </summary>
        internal static string Warning_SolraLix_New_NonQSCD {
            get {
                return ResourceManager.GetString(StringTable.GetString2(259987), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_NoDeviceSelected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260048), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_QCAS_NotAllowedForHSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260119), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_Renewal_CertMissing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260200), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_Renewal_DigitalSignatureUsageMissing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260277), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_Renewal_PrivateKeyMissing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260388), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_Renewal_UnsupportedHW {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260477), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_CertIssued {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260558), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_General {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260649), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_New {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260734), resourceCulture);
            }
        }
        
        /// <summary>
        /// The RequestRemoving family splits into New and Renewal, each with Bluetooth, HSM and
        /// Token variants, and every variant has its own integer. For example, New_Bluetooth uses
        /// 260811 while Renewal_Bluetooth uses 261252, so the two never share a text by accident.
        /// </summary>
        internal static string Warning_SolraLix_RequestRemoving_New_Bluetooth {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260811), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_New_HSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260908), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_New_Token {
            get {
                return ResourceManager.GetString(StringTable.GetString2(260993), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Pending {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261082), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261167), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal_Bluetooth {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261252), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal_HSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261357), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_RequestRemoving_Renewal_Token {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261450), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_UnsupportedStorageVersion {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261547), resourceCulture);
            }
        }
        
        internal static string Warning_SolraLix_VCAP_NotAllowedForHSM {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261636), resourceCulture);
            }
        }
        
        /// <summary>
        /// The order of properties in the class has no effect on lookup. This entry follows the
        /// SolraLix group but resolves only through its own literal, 261717.
        /// </summary>
        internal static string Warning_Print_UnsupportedCopiesAmount {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261717), resourceCulture);
            }
        }
        
        internal static string Warning_Proxy_EmptyURL {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261792), resourceCulture);
            }
        }
        
        /// <summary>
        /// Worked trace: reading this property calls GetString2(261837), passes the result with
        /// resourceCulture to GetString, and returns that string. No login or session state is read
        /// here.
        /// </summary>
        internal static string Warning_PS_HSMRequest_OtherLogin {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261837), resourceCulture);
            }
        }
        
        internal static string Warning_RedactMask_NoAreasInFile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261902), resourceCulture);
            }
        }
        
        internal static string Warning_RedactMask_SomeAreasFailedToLoad {
            get {
                return ResourceManager.GetString(StringTable.GetString2(261967), resourceCulture);
            }
        }
        
        internal static string Warning_RemoveSignatures_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262048), resourceCulture);
            }
        }
        
        internal static string Warning_Scan_NoData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262111), resourceCulture);
            }
        }
        
        internal static string Warning_SecuringSignedDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262150), resourceCulture);
            }
        }
        
        internal static string Warning_Sett_TSA_NotSet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262211), resourceCulture);
            }
        }
        
        internal static string Warning_Sett_WS_NotSet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262258), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Settings_DataBoxes properties (262303 through 262807) only supply messages. Checks
        /// such as name uniqueness or length limits are not performed in this code, so those rules
        /// live with whichever caller decides to show the text.
        /// </summary>
        internal static string Warning_Settings_DataBoxes_BoxNameExists {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262303), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_BoxNameMissing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262384), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_Editing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262467), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_PasswordLength {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262536), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_Test_NoCertificateSet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262619), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_Test_NoMEPTokenSet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262716), resourceCulture);
            }
        }
        
        internal static string Warning_Settings_DataBoxes_UserNameLength {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262807), resourceCulture);
            }
        }
        
        internal static string Warning_SharePoint_MetadataException {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262890), resourceCulture);
            }
        }
        
        /// <summary>
        /// No caching means a change to resourceCulture takes effect on the very next read. This
        /// matters for texts that may be shown right after the user switches language.
        /// </summary>
        internal static string Warning_SignatureBreach {
            get {
                return ResourceManager.GetString(StringTable.GetString2(262963), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureConfigFile_InvalidArea {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263010), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureLog_LoadingCancelled {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263089), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureRemove {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263164), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureReport_Encrypted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263211), resourceCulture);
            }
        }
        
        internal static string Warning_SignatureVerification_EncryptedDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263278), resourceCulture);
            }
        }
        
        internal static string Warning_SignedDocumentRemove {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263373), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Expired and NotYetValid texts (263430 and 263513) are separate lookups. No dates are
        /// compared here, so deciding which one applies to a given certificate is entirely up to
        /// the caller.
        /// </summary>
        internal static string Warning_SigningProfile_CertificateExpired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263430), resourceCulture);
            }
        }
        
        internal static string Warning_SigningProfile_CertificateNotYetValid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263513), resourceCulture);
            }
        }
        
        internal static string Warning_SigningProfile_ChangesNotSavedYet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263604), resourceCulture);
            }
        }
        
        internal static string Warning_SignLog_CertificateNotFoundInWindows {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263687), resourceCulture);
            }
        }
        
        internal static string Warning_SignMaster_Request_CertIssued {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263776), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three SPEnc properties resolve in isolation. Reading InputFileNotFound (263918)
        /// touches no file system and does not validate any input file.
        /// </summary>
        internal static string Warning_SPEnc_ClientIDWrongFormat {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263851), resourceCulture);
            }
        }
        
        internal static string Warning_SPEnc_InputFileNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263918), resourceCulture);
            }
        }
        
        internal static string Warning_SPEnc_InputFileNotValid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(263981), resourceCulture);
            }
        }
        
        internal static string Warning_StoredLogin_AliasExists {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264044), resourceCulture);
            }
        }
        
        internal static string Warning_TextExtract_None {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264107), resourceCulture);
            }
        }
        
        internal static string Warning_TinyViewer_DocumentModified_Close {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264156), resourceCulture);
            }
        }
        
        internal static string Warning_TotalInputTooLargeForWS_PDFA3Object {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264239), resourceCulture);
            }
        }
        
        internal static string Warning_Trial_Expired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264326), resourceCulture);
            }
        }
        
        /// <summary>
        /// Basic, Full_Details and Url (264369, 264442 and 264529) form a set that callers may
        /// combine. Each read returns just its own fragment, and no joining or ordering happens
        /// here.
        /// </summary>
        internal static string Warning_TryingToAccessInternet_Basic {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264369), resourceCulture);
            }
        }
        
        internal static string Warning_TryingToAccessInternet_Full_Details {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264442), resourceCulture);
            }
        }
        
        internal static string Warning_TryingToAccessInternet_Url {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264529), resourceCulture);
            }
        }
        
        internal static string Warning_UnsecuringSignedDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264598), resourceCulture);
            }
        }
        
        internal static string Warning_UnsupportedFileType {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264663), resourceCulture);
            }
        }
        
        internal static string Warning_Verify_InvalidInputFormat {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264718), resourceCulture);
            }
        }
        
        internal static string Warning_Verify_NotSigned {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264785), resourceCulture);
            }
        }
        
        internal static string Warning_WSBusy {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264834), resourceCulture);
            }
        }
        
        internal static string Warning_WSNotAvailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264863), resourceCulture);
            }
        }
        
        /// <summary>
        /// Warning_WSNotAvailable, its Action and Lansatro_Action variants, and the URL variant
        /// each use a distinct integer, from 264863 up to 265044. Showing the base text does not
        /// pull in any of the others.
        /// </summary>
        internal static string Warning_WSNotAvailable_Action {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264908), resourceCulture);
            }
        }
        
        internal static string Warning_WSNotAvailable_Lansatro_Action {
            get {
                return ResourceManager.GetString(StringTable.GetString2(264967), resourceCulture);
            }
        }
        
        internal static string Warning_WSNotAvailable_URL {
            get {
                return ResourceManager.GetString(StringTable.GetString2(265044), resourceCulture);
            }
        }
        
        /// <summary>
        /// The XFA and XFA_Continue properties (265097 and 265120) are independent. A caller that
        /// wants both texts together must read each one.
        /// </summary>
        internal static string Warning_XFA {
            get {
                return ResourceManager.GetString(StringTable.GetString2(265097), resourceCulture);
            }
        }
        
        internal static string Warning_XFA_Continue {
            get {
                return ResourceManager.GetString(StringTable.GetString2(265120), resourceCulture);
            }
        }
        
        /// <summary>
        /// Although this name lacks the Warning prefix, the getter uses the same two-step lookup
        /// with 265161. Nothing here cancels a task; it only returns the text.
        /// </summary>
        internal static string WebAPI_Cancelling_Task {
            get {
                return ResourceManager.GetString(StringTable.GetString2(265161), resourceCulture);
            }
        }
    }
}
