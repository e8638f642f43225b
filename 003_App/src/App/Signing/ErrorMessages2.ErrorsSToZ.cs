/*
 * Exposes read-only static string properties, each of which fetches one message from
 * ResourceManager for resourceCulture. Every getter follows the same two steps: it turns a fixed
 * integer into a lookup key through StringTable.GetString2, then passes that key and
 * resourceCulture to ResourceManager.GetString. The only state the getters read is ResourceManager
 * and resourceCulture, which all of them share, so a change to resourceCulture affects every later
 * read. No getter stores its result, no call order is needed, and each access repeats the whole
 * lookup.
 */
namespace App.Signing {
    
    
    internal partial class ErrorMessages2 {
        
        /// <summary>
        /// Each property in this class has this shape: a static getter with no setter and no
        /// backing field, so callers can only read it, and every read runs a new lookup instead of
        /// returning a saved string.
        /// </summary>
        internal static string Error_SaveToDestination_Extended {
            get {
                // The key is not written as a literal; it comes from
                // StringTable.GetString2(217437) on every access, and ResourceManager.GetString
                // then resolves that key for resourceCulture.
                return ResourceManager.GetString(StringTable.GetString2(217437), resourceCulture);
            }
        }
        
        /// <summary>
        /// The integer used here differs from the neighbouring ones, so this property looks up a
        /// different key from Error_SaveToDestination_Extended.
        /// </summary>
        internal static string Error_SaveToDestination_Path {
            get {
                // Because resourceCulture is read when the getter runs, the text reflects the
                // culture at that moment; a copy the caller kept from an earlier read does not
                // change when the culture does.
                return ResourceManager.GetString(StringTable.GetString2(217502), resourceCulture);
            }
        }
        
        /// <summary>
        /// For example, reading Error_Scan calls StringTable.GetString2(217559), passes the
        /// resulting key and resourceCulture to ResourceManager.GetString, and returns that result
        /// unchanged.
        /// </summary>
        internal static string Error_Scan {
            get {
                // The result of GetString is returned as is, with no fallback text and no null
                // check, so whatever the lookup produces for this key reaches the caller directly.
                return ResourceManager.GetString(StringTable.GetString2(217559), resourceCulture);
            }
        }
        
        internal static string Error_Scan_COM {
            get {
                // The integer is the only thing that separates this getter from Error_Scan;
                // changing it makes the property return a different entry with no error at compile
                // time.
                return ResourceManager.GetString(StringTable.GetString2(217580), resourceCulture);
            }
        }
        
        internal static string Error_Scan_Exception {
            get {
                // The lookup runs each time this property is read, so reading it inside a loop
                // repeats both the StringTable.GetString2 call and the ResourceManager.GetString
                // call on every pass.
                return ResourceManager.GetString(StringTable.GetString2(217609), resourceCulture);
            }
        }
        
        internal static string Error_Seal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217650), resourceCulture);
            }
        }
        
        /// <summary>
        /// Every integer passed to StringTable.GetString2 in this class is distinct; reusing one
        /// for a new property would give two properties the same key and therefore the same text.
        /// </summary>
        internal static string Error_Seal_NotAvailableForThisPlan {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217671), resourceCulture);
            }
        }
        
        internal static string Error_Seal_UnsupportedFileType {
            get {
                // The getter has no parameters, so any values the returned text might need must be
                // filled in by the caller after reading it.
                return ResourceManager.GetString(StringTable.GetString2(217740), resourceCulture);
            }
        }
        
        internal static string Error_Security_NoPasswordSet {
            get {
                // A read of this property does not write to ResourceManager or to resourceCulture,
                // so it has no effect on what any other getter returns.
                return ResourceManager.GetString(StringTable.GetString2(217801), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter reads the same shared ResourceManager as the others, so it returns text from
        /// the same resource source, in the same culture, as every other property here.
        /// </summary>
        internal static string Error_SelectedSigningProfileNotFound_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(217858), resourceCulture);
            }
        }
        
        internal static string Error_SendToISDS_TempCopySave {
            get {
                // The key for this entry comes from StringTable.GetString2(217945); if the
                // resource entry is renamed, this integer must still yield the new name, or the
                // lookup no longer finds it.
                return ResourceManager.GetString(StringTable.GetString2(217945), resourceCulture);
            }
        }
        
        /// <summary>
        /// The getters from here to Error_Sett_WS_Failed have the same lookup shape as all the
        /// others; each is a separate key with nothing shared between them except the
        /// ResourceManager and resourceCulture members.
        /// </summary>
        internal static string Error_Sett_Login_Add {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218004), resourceCulture);
            }
        }
        
        internal static string Error_Sett_Login_ChangeAlias {
            // Nothing here guards against a StringTable.GetString2 failure; any exception from
            // that call or from GetString passes straight to the code that read the property.
            get {
                return ResourceManager.GetString(StringTable.GetString2(218045), resourceCulture);
            }
        }
        
        internal static string Error_Sett_Login_ChangeDefault {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218102), resourceCulture);
            }
        }
        
        /// <summary>
        /// Removing a property from this class does not affect the other getters, because no getter
        /// calls another or depends on its result.
        /// </summary>
        internal static string Error_Sett_Login_Delete {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218163), resourceCulture);
            }
        }
        
        internal static string Error_Sett_TSA_Invalid {
            // The order in which properties are declared plays no part in the lookup; only the
            // integer argument decides which key is requested.
            get {
                return ResourceManager.GetString(StringTable.GetString2(218210), resourceCulture);
            }
        }
        
        internal static string Error_Sett_TSA_Login_Save {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218255), resourceCulture);
            }
        }
        
        /// <summary>
        /// Both this property and Error_Sett_UpdateCheck_Detail are plain lookups with different
        /// integers; there is no link between them in code, and a caller has to read each one
        /// separately.
        /// </summary>
        internal static string Error_Sett_UpdateCheck {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218306), resourceCulture);
            }
        }
        
        internal static string Error_Sett_UpdateCheck_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218351), resourceCulture);
            }
        }
        
        internal static string Error_Sett_WS_Failed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218410), resourceCulture);
            }
        }
        
        /// <summary>
        /// As with every getter here, the key is worked out again on each access rather than held
        /// in a static field, so the cost of StringTable.GetString2 is paid on every read.
        /// </summary>
        internal static string Error_SharePoint_LoadAuth {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218451), resourceCulture);
            }
        }
        
        internal static string Error_SharePoint_NoParentFolder {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218502), resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter is static and touches only static members, so it can be read without creating
        /// an ErrorMessages2 instance.
        /// </summary>
        internal static string Error_SharePoint_NoTargetFolderSpecified {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218565), resourceCulture);
            }
        }
        
        internal static string Error_SharePoint_Upload {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218646), resourceCulture);
            }
        }
        
        /// <summary>
        /// The resource key comes from StringTable.GetString2(218693), and the result of GetString
        /// goes back to the caller unchanged.
        /// </summary>
        internal static string Error_Sign_CertificateNotFoundForProfile {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218693), resourceCulture);
            }
        }
        
        internal static string Error_Sign_EmptyCartridge {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218774), resourceCulture);
            }
        }
        
        /// <summary>
        /// If resourceCulture changes between two reads of this property, the two reads pass
        /// different cultures to GetString and can return different text.
        /// </summary>
        internal static string Error_Sign_EmptySignatureField_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218825), resourceCulture);
            }
        }
        
        internal static string Error_Sign_Failed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218904), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter and Error_Sign_Failed use separate integers, so they request separate keys,
        /// even though both are read the same way.
        /// </summary>
        internal static string Error_Sign_General {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218939), resourceCulture);
            }
        }
        
        internal static string Error_Sign_InvalidInput {
            get {
                return ResourceManager.GetString(StringTable.GetString2(218976), resourceCulture);
            }
        }
        
        /// <summary>
        /// No caching sits between the caller and ResourceManager here; whatever caching takes
        /// place is up to ResourceManager itself.
        /// </summary>
        internal static string Error_Sign_Secured {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219023), resourceCulture);
            }
        }
        
        internal static string Error_Sign_TimeStamp {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219060), resourceCulture);
            }
        }
        
        /// <summary>
        /// For example, reading Error_Sign_TimeStamp_Company asks StringTable.GetString2 for the
        /// key of 219101 and returns GetString's result for that key in resourceCulture.
        /// </summary>
        internal static string Error_Sign_TimeStamp_Company {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219101), resourceCulture);
            }
        }
        
        internal static string Error_Sign_Visualized {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219158), resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding a new message means adding a getter of this shape, with an integer for which
        /// StringTable.GetString2 returns the wanted resource key.
        /// </summary>
        internal static string Error_Sign_Visualized_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219201), resourceCulture);
            }
        }
        
        internal static string Error_SignatureConfigFile_Read {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219264), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter shares nothing with Error_SignatureConfigFile_Read apart from the shared
        /// lookup members; each requests its own key.
        /// </summary>
        internal static string Error_SignatureConfigFile_Read_Custom {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219325), resourceCulture);
            }
        }
        
        internal static string Error_SignatureConfigFile_Write {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219400), resourceCulture);
            }
        }
        
        internal static string Error_SignatureHistory_Load_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219463), resourceCulture);
            }
        }
        
        /// <summary>
        /// The access is internal, so only code in the same assembly can read this property.
        /// </summary>
        internal static string Error_SignatureImage_DefaultStream {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219532), resourceCulture);
            }
        }
        
        internal static string Error_SignatureImage_Load {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219601), resourceCulture);
            }
        }
        
        internal static string Error_SignatureImage_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219652), resourceCulture);
            }
        }
        
        /// <summary>
        /// The integer here is passed unchanged on every call; nothing in the getter computes or
        /// adjusts it.
        /// </summary>
        internal static string Error_Signatures_InvalidEditor {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219711), resourceCulture);
            }
        }
        
        internal static string Error_SignDataPreview {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219772), resourceCulture);
            }
        }
        
        internal static string Error_SignedVersion {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219815), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter and Error_SigningProfile_CertificateError_Single are separate lookups with
        /// different integers; nothing in this class chooses between them, so the choice rests with
        /// the caller.
        /// </summary>
        internal static string Error_SigningProfile_CertificateError_Multiple {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219854), resourceCulture);
            }
        }
        
        internal static string Error_SigningProfile_CertificateError_Single {
            get {
                return ResourceManager.GetString(StringTable.GetString2(219947), resourceCulture);
            }
        }
        
        internal static string Error_SigningProfiles {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220036), resourceCulture);
            }
        }
        
        internal static string Error_SigningProfiles_Loading {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220079), resourceCulture);
            }
        }
        
        internal static string Error_SignLog_ExportToCSV {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220138), resourceCulture);
            }
        }
        
        /// <summary>
        /// Error_SignLog_LoadFailures_Few, _Many and _One are three separate lookups with no shared
        /// logic; any choice among them is made by the code that reads them.
        /// </summary>
        internal static string Error_SignLog_LoadFailures_Few {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220189), resourceCulture);
            }
        }
        
        internal static string Error_SignLog_LoadFailures_Many {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220250), resourceCulture);
            }
        }
        
        internal static string Error_SignLog_LoadFailures_One {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220313), resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns a single string and does not tell the caller whether the key was
        /// found, so a caller that needs to check this must test the returned value itself.
        /// </summary>
        internal static string Error_SignMaster_Request_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220374), resourceCulture);
            }
        }
        
        internal static string Error_SignMaster_Request_Rejected {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220441), resourceCulture);
            }
        }
        
        internal static string Error_SPDec_CertificateNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220508), resourceCulture);
            }
        }
        
        /// <summary>
        /// StringTable.GetString2(220571) is evaluated first, and its result is the first argument
        /// to GetString; resourceCulture is the second.
        /// </summary>
        internal static string Error_SpecifiedTokenNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220571), resourceCulture);
            }
        }
        
        internal static string Error_SPEnc_Encrypt {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220628), resourceCulture);
            }
        }
        
        internal static string Error_SPEnc_LoadException {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220667), resourceCulture);
            }
        }
        
        /// <summary>
        /// This property and Error_Split_ConflictingOutput_One differ only in their integer
        /// arguments, 220718 and 220787, so they look up two different keys.
        /// </summary>
        internal static string Error_Split_ConflictingOutput_Both {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220718), resourceCulture);
            }
        }
        
        internal static string Error_Split_ConflictingOutput_One {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220787), resourceCulture);
            }
        }
        
        internal static string Error_Split_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220854), resourceCulture);
            }
        }
        
        internal static string Error_TextExtract {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220897), resourceCulture);
            }
        }
        
        /// <summary>
        /// Each read is independent of the others, so reading these properties from several places
        /// does not change the results, as long as resourceCulture and ResourceManager stay the
        /// same.
        /// </summary>
        internal static string Error_TimeStamp_EmptyCartridge {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220932), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_Forbidden {
            get {
                return ResourceManager.GetString(StringTable.GetString2(220993), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_General {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221044), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221091), resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing in this class checks that the text this getter returns matches the text of any
        /// other getter.
        /// </summary>
        internal static string Error_TimeStamp_SignPDF {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221140), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_Unauthorized {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221187), resourceCulture);
            }
        }
        
        internal static string Error_TimeStamp_UsingProfile_URLNotSet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221244), resourceCulture);
            }
        }
        
        /// <summary>
        /// The getters named Error_Title_ through Error_Title_WebArchive are built exactly like the
        /// others; a caller that pairs one of them with another message has to read both properties
        /// itself.
        /// </summary>
        internal static string Error_Title_Compress {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221321), resourceCulture);
            }
        }
        
        internal static string Error_Title_Connection {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221362), resourceCulture);
            }
        }
        
        internal static string Error_Title_Conversion {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221407), resourceCulture);
            }
        }
        
        internal static string Error_Title_EmptyCartridge {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221452), resourceCulture);
            }
        }
        
        internal static string Error_Title_NotAvailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221505), resourceCulture);
            }
        }
        
        internal static string Error_Title_Processing {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221554), resourceCulture);
            }
        }
        
        internal static string Error_Title_Save {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221599), resourceCulture);
            }
        }
        
        /// <summary>
        /// Changing the integer 221632 changes which key is requested; the compiler cannot detect a
        /// wrong value, so any mismatch shows up only at run time in the text returned.
        /// </summary>
        internal static string Error_Title_Seal {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221632), resourceCulture);
            }
        }
        
        internal static string Error_Title_Sign {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221665), resourceCulture);
            }
        }
        
        internal static string Error_Title_SignatureImage_Load {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221698), resourceCulture);
            }
        }
        
        internal static string Error_Title_TimeStamp {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221761), resourceCulture);
            }
        }
        
        internal static string Error_Title_Unauthorized {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221804), resourceCulture);
            }
        }
        
        internal static string Error_Title_Verify {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221853), resourceCulture);
            }
        }
        
        internal static string Error_Title_WebArchive {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221890), resourceCulture);
            }
        }
        
        /// <summary>
        /// The key comes from StringTable.GetString2(221935) and is resolved for resourceCulture on
        /// every read.
        /// </summary>
        internal static string Error_TransferLoginRemovalToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(221935), resourceCulture);
            }
        }
        
        internal static string Error_TransferLoginToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222008), resourceCulture);
            }
        }
        
        internal static string Error_TransferLoginUpdateToKeychain {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222067), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter takes no input, so the text it returns for a given resourceCulture does not
        /// depend on what the caller is handling.
        /// </summary>
        internal static string Error_UnknownCommand {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222138), resourceCulture);
            }
        }
        
        internal static string Error_UpdateLinkNotSet {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222179), resourceCulture);
            }
        }
        
        internal static string Error_URL_Invalid {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222224), resourceCulture);
            }
        }
        
        internal static string Error_UserPassword_Mismatch {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222259), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter and Error_Verify_Detail use separate integers and share nothing beyond the
        /// lookup members, so each must be read on its own.
        /// </summary>
        internal static string Error_Verify {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222314), resourceCulture);
            }
        }
        
        internal static string Error_Verify_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222339), resourceCulture);
            }
        }
        
        internal static string Error_Verify_EmptyResult {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222378), resourceCulture);
            }
        }
        
        internal static string Error_Verify_NoData {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222427), resourceCulture);
            }
        }
        
        internal static string Error_Verify_Unavailable {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222466), resourceCulture);
            }
        }
        
        internal static string Error_Verify_Unknown {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222515), resourceCulture);
            }
        }
        
        /// <summary>
        /// The resource lookup is done inside the property getter, so any cost or exception from it
        /// occurs at the point where the property is read.
        /// </summary>
        internal static string Error_WebAPI_Batch_FailedToGetNextTask {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222556), resourceCulture);
            }
        }
        
        internal static string Error_WebAPI_CertificateNotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222633), resourceCulture);
            }
        }
        
        internal static string Error_WebAPI_NoGUI_NotPossible {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222698), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222759), resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter in this class, this one keeps no state between calls; two reads that
        /// follow each other perform two full lookups.
        /// </summary>
        internal static string Error_WebArchive_Failed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222792), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive_GetDataFromURL {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222839), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive_InvalidURL {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222902), resourceCulture);
            }
        }
        
        internal static string Error_WebArchive_OutOfMemory {
            get {
                return ResourceManager.GetString(StringTable.GetString2(222957), resourceCulture);
            }
        }
        
        /// <summary>
        /// The integer argument is the only thing that sets this getter apart; copying the getter
        /// and forgetting to change the integer would make the two properties return the same text.
        /// </summary>
        internal static string Error_WrongPassword {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223014), resourceCulture);
            }
        }
        
        internal static string Error_WS_Connect {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223053), resourceCulture);
            }
        }
        
        internal static string Error_WS_Connect_Detail {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223086), resourceCulture);
            }
        }
        
        internal static string Error_WS_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223133), resourceCulture);
            }
        }
        
        internal static string Error_WS_NotFound {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223170), resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading this property uses the shared ResourceManager and resourceCulture at the moment
        /// of the call and returns GetString's result unchanged.
        /// </summary>
        internal static string Error_WS_NotInitialized {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223205), resourceCulture);
            }
        }
        
        internal static string Error_WS_SettingUrl {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223252), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_Failed {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223291), resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter and Error_XAdES_Failed use separate integers, so they request different
        /// keys, even though both are read the same way.
        /// </summary>
        internal static string Error_XAdES_Failed_Syntax {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223328), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_Failed_TS {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223379), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_Failed_TS_Data {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223422), resourceCulture);
            }
        }
        
        internal static string Error_XAdES_WebAPI_InputNotXML {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223475), resourceCulture);
            }
        }
        
        /// <summary>
        /// A long property name makes no difference to the lookup; only the integer 223536 decides
        /// which key is requested.
        /// </summary>
        internal static string Error_XML_MultipleEnvelopedSignaturesNotSupported {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223536), resourceCulture);
            }
        }
        
        internal static string Error_ZFOParsing_Exception {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223635), resourceCulture);
            }
        }
        
        /// <summary>
        /// The last getter here follows the same pattern, with the key taken from
        /// StringTable.GetString2(223688) and resolved in resourceCulture on each read.
        /// </summary>
        internal static string ErrorDescription {
            get {
                return ResourceManager.GetString(StringTable.GetString2(223688), resourceCulture);
            }
        }
    }
}
