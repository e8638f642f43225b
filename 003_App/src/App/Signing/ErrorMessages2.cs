/*
 * Exposes a set of localized error texts as internal static read-only properties, each one a
 * single resource lookup. Every getter turns a fixed integer into a resource key with
 * StringTable.GetString2, asks the class's ResourceManager for that key in resourceCulture, and
 * returns the result unchanged. No property depends on another, and no call order is needed. The
 * only state they share is those two members, and each read does a fresh lookup, so the culture in
 * effect at read time decides the text.
 */
namespace App.Signing {
    
    
    internal partial class ErrorMessages2 {
        
        /// <summary>
        /// Property names never reach the lookup. The key comes only from the integer passed to
        /// StringTable.GetString2, so renaming this property leaves its resource entry untouched.
        /// Editing the integer silently moves the property to another entry, with no compile-time
        /// error.
        /// </summary>
        internal static string Error_Login_Denied {
            get {
                // Two steps, inner first: StringTable.GetString2(210803) yields the key string,
                // then ResourceManager.GetString resolves it for resourceCulture. Nothing here
                // checks or catches either result, so whatever either call returns or throws for a
                // key reaches the caller as is.
                return ResourceManager.GetString(StringTable.GetString2(210803), resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate entry from Error_Login_NullResponse (210840 versus 210934). Nothing in this
        /// class decides which one fits a situation; the caller picks the property.
        /// </summary>
        internal static string Error_Login_EmptyResponse {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210840), resourceCulture);
            }
        }
        
        internal static string Error_Login_Forbidden {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210891), resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing is cached. Reading this twice performs two lookups, and if resourceCulture
        /// changes between the reads, the two results may come from different cultures.
        /// </summary>
        internal static string Error_Login_NullResponse {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210934), resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter here, this takes no arguments and touches no instance state, so it can
        /// be read from anywhere in the assembly without creating an ErrorMessages2 object.
        /// </summary>
        internal static string Error_Login_ProcessResponse {
            get {
                return ResourceManager.GetString(StringTable.GetString2(210983), resourceCulture);
            }
        }
        
        internal static string Error_Login_Required {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211038), resourceCulture);
            }
        }
        
        internal static string Error_Login_Unauthorized {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211079), resourceCulture);
            }
        }
        
        /// <summary>
        /// When adding a property by copying one such as this, change the integer too. Reusing
        /// 211128 would make two differently named properties return the same text, and nothing
        /// here would flag it.
        /// </summary>
        internal static string Error_Login_UnsupportedWSUrl {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211128), resourceCulture);
            }
        }
        
        internal static string Error_Login_Verify {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211185), resourceCulture);
            }
        }
        
        /// <summary>
        /// Base entry for the LTV group. The three Error_LTV_ properties below are separate
        /// lookups, and this getter neither combines them with its own text nor falls back to them.
        /// </summary>
        internal static string Error_LTV {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211222), resourceCulture);
            }
        }
        
        internal static string Error_LTV_EmptyResult {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211241), resourceCulture);
            }
        }
        
        internal static string Error_LTV_Failed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211284), resourceCulture);
            }
        }
        
        internal static string Error_LTV_Unavailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211317), resourceCulture);
            }
        }
        
        /// <summary>
        /// A long property name implies nothing about the entry. The key is whatever
        /// StringTable.GetString2 returns for 211360, and the text is whatever ResourceManager
        /// holds under that key.
        /// </summary>
        internal static string Error_ManualRequestFinalizing_CertLoading {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211360), resourceCulture);
            }
        }
        
        /// <summary>
        /// The _Detail suffix marks a separate entry only by name. This getter returns that entry
        /// alone and does not append it to, or read, any other property's text.
        /// </summary>
        internal static string Error_ManualRequestFinalizing_General_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211443), resourceCulture);
            }
        }
        
        internal static string Error_ManualRequestFinalizing_Import {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211532), resourceCulture);
            }
        }
        
        /// <summary>
        /// Across the class the integers rise strictly in declaration order, from 210803 for
        /// Error_Login_Denied to 217376 for Error_SaveToDestination_Detail. No two properties here
        /// pass the same integer.
        /// </summary>
        internal static string Error_Merge {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211605), resourceCulture);
            }
        }
        
        internal static string Error_Merge_BadInterval {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211628), resourceCulture);
            }
        }
        
        /// <summary>
        /// Merge_PasswordRequired and Merge_UnauthorizedAccess share a prefix with Error_Merge but
        /// are unrelated lookups. The prefix groups names for readers and plays no part in
        /// resolving the text.
        /// </summary>
        internal static string Error_Merge_PasswordRequired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211675), resourceCulture);
            }
        }
        
        internal static string Error_Merge_Processing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211732), resourceCulture);
            }
        }
        
        internal static string Error_Merge_UnauthorizedAccess {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211777), resourceCulture);
            }
        }
        
        /// <summary>
        /// Only returns text. The getter itself makes no check for any runtime library; any such
        /// check happens in the code that reads this property.
        /// </summary>
        internal static string Error_MSVCRuntime_Missing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211838), resourceCulture);
            }
        }
        
        internal static string Error_NoCodeSigningCertFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211889), resourceCulture);
            }
        }
        
        internal static string Error_NoDefaultApplication {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211946), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_OCR and Error_OCR_Detail read different entries (211999 and 212018). Choosing
        /// between them, or showing both, happens outside this class.
        /// </summary>
        internal static string Error_OCR {
            get {
                return ResourceManager.GetString(StringTable.GetString2(211999), resourceCulture);
            }
        }
        
        internal static string Error_OCR_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212018), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_OCR_DisplayResult and its _Detail variant are a second pair in the same shape,
        /// each with its own integer, 212051 and 212098.
        /// </summary>
        internal static string Error_OCR_DisplayResult {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212051), resourceCulture);
            }
        }
        
        internal static string Error_OCR_DisplayResult_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212098), resourceCulture);
            }
        }
        
        internal static string Error_OCR_FetchResult {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212159), resourceCulture);
            }
        }
        
        /// <summary>
        /// A text lookup and nothing more. The getter measures no time and holds no timeout value;
        /// the name describes where the text is used, not anything this code does.
        /// </summary>
        internal static string Error_OCR_Timeout {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212202), resourceCulture);
            }
        }
        
        internal static string Error_Office {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212237), resourceCulture);
            }
        }
        
        /// <summary>
        /// The name refers to an algorithm, but the getter does no cryptography. It resolves 212262
        /// to a key and returns the stored text.
        /// </summary>
        internal static string Error_Office_ECDSA_NotSupported {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212262), resourceCulture);
            }
        }
        
        internal static string Error_Office_SignCorrupted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212325), resourceCulture);
            }
        }
        
        internal static string Error_Office_Timestamp {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212378), resourceCulture);
            }
        }
        
        /// <summary>
        /// Shares its leading name text with Error_Office but is an independent property with its
        /// own integer, 212423 against 212237. The two do not share or fall back on each other's
        /// entries.
        /// </summary>
        internal static string Error_OfficePreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212423), resourceCulture);
            }
        }
        
        internal static string Error_OfficePreview_Sign {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212462), resourceCulture);
            }
        }
        
        /// <summary>
        /// The OpenFile entries differ only by suffix. Each getter returns one entry, so any
        /// joining of a name message with an exception message happens in the caller.
        /// </summary>
        internal static string Error_OpenFile_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212511), resourceCulture);
            }
        }
        
        internal static string Error_OpenFile_Name {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212560), resourceCulture);
            }
        }
        
        internal static string Error_OpenFile_Name_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212599), resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the stored text even when the caller's situation differs from what the name
        /// suggests. The getter has no input of its own to test.
        /// </summary>
        internal static string Error_OpenFile_NoInputData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212658), resourceCulture);
            }
        }
        
        internal static string Error_OpenFile_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212711), resourceCulture);
            }
        }
        
        internal static string Error_OpenFolder {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212758), resourceCulture);
            }
        }
        
        /// <summary>
        /// First of four OpenPSProtocol properties (212791 through 212968). Each resolves
        /// independently, and the order of declaration carries no meaning for the lookups.
        /// </summary>
        internal static string Error_OpenPSProtocol_ExpectedPath {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212791), resourceCulture);
            }
        }
        
        internal static string Error_OpenPSProtocol_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212858), resourceCulture);
            }
        }
        
        internal static string Error_OpenPSProtocol_Null {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212917), resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from Error_OpenPSProtocol_Null just above. Although the names differ only by
        /// the word Request, they use separate integers and so separate keys.
        /// </summary>
        internal static string Error_OpenPSProtocol_NullRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(212968), resourceCulture);
            }
        }
        
        internal static string Error_OpenRedacted {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213033), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Outlook attachment pair works like the other base/_Detail pairs. 213070 and 213151
        /// are looked up separately, and neither getter knows of the other.
        /// </summary>
        internal static string Error_OutlookAttachment_FailedToDownload {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213070), resourceCulture);
            }
        }
        
        internal static string Error_OutlookAttachment_FailedToDownload_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213151), resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading this still performs a full resource lookup through ResourceManager, the same as
        /// every other property here.
        /// </summary>
        internal static string Error_OutOfMemory {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213246), resourceCulture);
            }
        }
        
        internal static string Error_OwnerPassword_Mismatch {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213281), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_Package_FileFailed and Error_Package_FileFailed_Ask are two entries. The getter
        /// for either only returns text; it does not prompt or read an answer.
        /// </summary>
        internal static string Error_Package_FileFailed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213338), resourceCulture);
            }
        }
        
        internal static string Error_Package_FileFailed_Ask {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213387), resourceCulture);
            }
        }
        
        internal static string Error_Package_Unavailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213444), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three PDFA3Object properties differ in suffix and integer (213495, 213542, 213597),
        /// and each returns only its own entry.
        /// </summary>
        internal static string Error_PDFA3Object_Error {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213495), resourceCulture);
            }
        }
        
        internal static string Error_PDFA3Object_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213542), resourceCulture);
            }
        }
        
        internal static string Error_PDFA3Object_InputProcessing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213597), resourceCulture);
            }
        }
        
        internal static string Error_PDFViewer_Init {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213664), resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the SolraLix properties, the largest group in the class. Like the others, each
        /// member is one lookup with its own integer and no shared logic beyond the two calls.
        /// </summary>
        internal static string Error_SolraLix_BTDownload {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213705), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_CertNotPublic {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213760), resourceCulture);
            }
        }
        
        /// <summary>
        /// A longer name extending Error_SolraLix_CertNotPublic. It is still a separate key (213821
        /// versus 213760), and the shorter entry's text is not included automatically.
        /// </summary>
        internal static string Error_SolraLix_CertNotPublic_ExternalCert_Load {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213821), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_DeleteRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213918), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_Folder {
            get {
                return ResourceManager.GetString(StringTable.GetString2(213979), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_Invalid_Email {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214026), resourceCulture);
            }
        }
        
        /// <summary>
        /// A text lookup only. Neither this getter nor its _WS and Sideloading_ counterparts
        /// inspects or compares any keys.
        /// </summary>
        internal static string Error_SolraLix_KeysDoNotMatch {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214087), resourceCulture);
            }
        }
        
        /// <summary>
        /// The _WS suffix separates this from Error_SolraLix_KeysDoNotMatch at the key level,
        /// 214150 against 214087. Callers choose which one applies.
        /// </summary>
        internal static string Error_SolraLix_KeysDoNotMatch_WS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214150), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_New_StoreToToken {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214219), resourceCulture);
            }
        }
        
        /// <summary>
        /// The New_ and Renewal_ StoreToToken entries and their NotEnoughMemory variants are four
        /// separate lookups: 214219, 214286, 214476 and 214551.
        /// </summary>
        internal static string Error_SolraLix_New_StoreToToken_NotEnoughMemory {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214286), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_Renewal_Perennial_NotAllowed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214385), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_Renewal_StoreToToken {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214476), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_Renewal_StoreToToken_NotEnoughMemory {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214551), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_SolraLix_RenewalExpired through Error_SolraLix_RenewalSaveData run as consecutive
        /// properties with rising integers, from 214658 to 215040. Each stands alone.
        /// </summary>
        internal static string Error_SolraLix_RenewalExpired {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214658), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_RenewalInternal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214721), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_RenewalNotIssued {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214786), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_RenewalOther {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214853), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_RenewalRequest {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214912), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_RenewalResponse {
            get {
                return ResourceManager.GetString(StringTable.GetString2(214975), resourceCulture);
            }
        }
        
        internal static string Error_SolraLix_RenewalSaveData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215040), resourceCulture);
            }
        }
        
        /// <summary>
        /// The plain request entry. Error_SolraLix_Request_WithID below resolves a different
        /// integer, 215154, so changing one leaves the other untouched.
        /// </summary>
        internal static string Error_SolraLix_Request {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215105), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_SolraLix_Request_WithID and Error_SolraLix_Request are distinct keys with
        /// separate lookups. Whatever text comes back is returned as is. If a caller passes it to
        /// string.Format, the placeholders must agree across every culture's entry, since nothing
        /// here checks them.
        /// </summary>
        internal static string Error_SolraLix_Request_WithID {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215154), resourceCulture);
            }
        }
        
        /// <summary>
        /// Last of the SolraLix properties. The PowerShell group that follows is not in
        /// alphabetical order relative to it, yet the integers keep rising with declaration order.
        /// </summary>
        internal static string Error_SolraLix_Sideloading_KeysDoNotMatch {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215217), resourceCulture);
            }
        }
        
        /// <summary>
        /// PowerShell-named entries hold only message text. No script is run or located here; each
        /// getter resolves its integer and returns the entry.
        /// </summary>
        internal static string Error_PowerShell_NoResults {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215304), resourceCulture);
            }
        }
        
        internal static string Error_PowerShell_OutputFileNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215357), resourceCulture);
            }
        }
        
        internal static string Error_PowerShell_SignatureProblem {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215428), resourceCulture);
            }
        }
        
        internal static string Error_PowerShell_SigningScriptNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215495), resourceCulture);
            }
        }
        
        internal static string Error_PowerShell_UnexpectedResultFormat {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215572), resourceCulture);
            }
        }
        
        /// <summary>
        /// Even the catch-all UnknownError text is a fixed lookup (215651). It carries no exception
        /// details, since the getter receives none.
        /// </summary>
        internal static string Error_PowerShell_UnknownError {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215651), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_PreInit is read like any other property, so it depends on ResourceManager and
        /// resourceCulture being usable at the time of the read.
        /// </summary>
        internal static string Error_PreInit {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215710), resourceCulture);
            }
        }
        
        internal static string Error_PrepareCMS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215737), resourceCulture);
            }
        }
        
        internal static string Error_Print {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215770), resourceCulture);
            }
        }
        
        /// <summary>
        /// The start and end interval errors are two entries, 215848 and 215793, declared end
        /// first. The getters know nothing of the interval; callers decide which bound failed.
        /// </summary>
        internal static string Error_Print_BadInterval_End {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215793), resourceCulture);
            }
        }
        
        internal static string Error_Print_BadInterval_Start {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215848), resourceCulture);
            }
        }
        
        /// <summary>
        /// The three Error_Protected_ properties (Extract, Modify, Print) are independent lookups.
        /// None of them checks any document permission.
        /// </summary>
        internal static string Error_Protected_Extract {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215907), resourceCulture);
            }
        }
        
        internal static string Error_Protected_Modify {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215954), resourceCulture);
            }
        }
        
        internal static string Error_Protected_Print {
            get {
                return ResourceManager.GetString(StringTable.GetString2(215999), resourceCulture);
            }
        }
        
        /// <summary>
        /// Proxy texts are returned as stored. The getter does not parse or test any URL.
        /// </summary>
        internal static string Error_Proxy_InvalidURL {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216042), resourceCulture);
            }
        }
        
        internal static string Error_Proxy_SettingError {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216087), resourceCulture);
            }
        }
        
        /// <summary>
        /// ProxyTest_NoResponse is a separate key from the two Proxy_ entries above. Its integer,
        /// 216136, follows theirs in the rising sequence.
        /// </summary>
        internal static string Error_ProxyTest_NoResponse {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216136), resourceCulture);
            }
        }
        
        internal static string Error_PS_HSMRequest_LoginNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216189), resourceCulture);
            }
        }
        
        internal static string Error_Recent_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216256), resourceCulture);
            }
        }
        
        /// <summary>
        /// Base redaction error. The RedactMask properties below use their own integers and are not
        /// derived from this one.
        /// </summary>
        internal static string Error_Redact {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216299), resourceCulture);
            }
        }
        
        internal static string Error_RedactMask_InvalidFile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216324), resourceCulture);
            }
        }
        
        internal static string Error_RedactMask_Save_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216381), resourceCulture);
            }
        }
        
        /// <summary>
        /// Save_NoArea and Save_Exception are sibling entries, 216444 and 216381. Whichever one a
        /// caller reads is resolved on its own.
        /// </summary>
        internal static string Error_RedactMask_Save_NoArea {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216444), resourceCulture);
            }
        }
        
        internal static string Error_RemoteResponseNull {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216501), resourceCulture);
            }
        }
        
        internal static string Error_Remove {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216550), resourceCulture);
            }
        }
        
        /// <summary>
        /// The Remove group follows the same pattern as Merge and Print: a base entry plus suffixed
        /// variants, each a lookup of its own.
        /// </summary>
        internal static string Error_Remove_BadInterval {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216575), resourceCulture);
            }
        }
        
        internal static string Error_Remove_NullDocument {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216624), resourceCulture);
            }
        }
        
        internal static string Error_RemoveAttachment {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216675), resourceCulture);
            }
        }
        
        /// <summary>
        /// An _Ask-style entry in wording only. The getter returns text and does nothing to pause
        /// or continue any operation.
        /// </summary>
        internal static string Error_RemoveSignatures_AskToContinue {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216720), resourceCulture);
            }
        }
        
        internal static string Error_RemoveSignatures_InvalidParameter {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216793), resourceCulture);
            }
        }
        
        internal static string Error_RemoveSignatures_Unsuccessful {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216872), resourceCulture);
            }
        }
        
        /// <summary>
        /// The longest RemoveSignatures name maps to 216943. Its text is not built from
        /// Error_RemoveSignatures_Unsuccessful; the two are stored and read separately.
        /// </summary>
        internal static string Error_RemoveSignatures_Unsuccessful_ContinueWithWS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(216943), resourceCulture);
            }
        }
        
        internal static string Error_RequestedSigningProfileNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217044), resourceCulture);
            }
        }
        
        internal static string Error_ResolveAttachments {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217119), resourceCulture);
            }
        }
        
        internal static string Error_RestoreBackedDocument_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217168), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_Save_Temporary and its _Detail variant, 217237 and 217278, follow the same
        /// independent base/detail pattern used throughout the class.
        /// </summary>
        internal static string Error_Save_Temporary {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217237), resourceCulture);
            }
        }
        
        internal static string Error_Save_Temporary_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217278), resourceCulture);
            }
        }
        
        internal static string Error_SaveCopyToBytes {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217333), resourceCulture);
            }
        }
        
        /// <summary>
        /// Last property in the class and the highest integer, 217376. When appending a property
        /// after it, give it an integer not used by any getter here.
        /// </summary>
        internal static string Error_SaveToDestination_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217376), resourceCulture);
            }
        }
    }
}
