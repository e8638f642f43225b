// The part of ErrorMessages2 that no piece holds: the resource manager the other pieces read, and the
// texts the program reads that no piece declares. Those are keyed by their own names, as the pieces
// keyed by name are (ErrorMessages2.SettingsToSplash.Designer.cs).
namespace App.Signing {
    
    
    internal partial class ErrorMessages2 {
        
        /// <summary>
        /// Cached after the first read of ResourceManager; every property of every piece of
        /// ErrorMessages2 goes through this one instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null: lookups use the calling thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Created on first use from the resources embedded as App.Signing.ErrorMessages2.resources.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Two threads reading this for the first time can each build a manager; the later
                // write wins, and both read the same embedded resources, so the cost is one extra
                // instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is the full type name, App.Signing.ErrorMessages2, so renaming
                    // the class or moving it to another namespace changes the resource looked for;
                    // with no such resource in the assembly, GetString throws
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(typeof(ErrorMessages2).FullName, typeof(ErrorMessages2).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Each property looks up its key on every read, so a change of CurrentUICulture shows at
        /// the next read. A key missing from the resources yields null rather than an exception,
        /// and the lookup matches the key literal, not the property name.
        /// </summary>
        internal static string AcceptPanel_BatchVisualSign {
            get {
                return ResourceManager.GetString("AcceptPanel_BatchVisualSign", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Button_Confirm {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_Confirm", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Button_Edit {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_Edit", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Button_ExtractToClipboard {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_ExtractToClipboard", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Button_GoToEmptyField {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_GoToEmptyField", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Button_Sign {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_Sign", resourceCulture);
            }
        }
        
        /// <summary>
        /// Three separate keys for one button label; nothing here picks among them by count, so
        /// that choice belongs to the caller.
        /// </summary>
        internal static string AcceptPanel_Button_Sign_Batch_FewMore {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_Sign_Batch_FewMore", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Button_Sign_Batch_ManyMore {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_Sign_Batch_ManyMore", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Button_Sign_Batch_OneMore {
            get {
                return ResourceManager.GetString("AcceptPanel_Button_Sign_Batch_OneMore", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Export {
            get {
                return ResourceManager.GetString("AcceptPanel_Export", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Extract {
            get {
                return ResourceManager.GetString("AcceptPanel_Extract", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_Redact {
            get {
                return ResourceManager.GetString("AcceptPanel_Redact", resourceCulture);
            }
        }
        
        internal static string AcceptPanel_SignatureField {
            get {
                return ResourceManager.GetString("AcceptPanel_SignatureField", resourceCulture);
            }
        }
        
        internal static string AreaDesigner_AreaDimensions {
            get {
                return ResourceManager.GetString("AreaDesigner_AreaDimensions", resourceCulture);
            }
        }
        
        internal static string AreaDesigner_PageInfo {
            get {
                return ResourceManager.GetString("AreaDesigner_PageInfo", resourceCulture);
            }
        }
        
        internal static string AttachmentConversionDialog_GroupBox_PDF {
            get {
                return ResourceManager.GetString("AttachmentConversionDialog_GroupBox_PDF", resourceCulture);
            }
        }
        
        internal static string AttachmentConversionDialog_GroupBox_ZFO {
            get {
                return ResourceManager.GetString("AttachmentConversionDialog_GroupBox_ZFO", resourceCulture);
            }
        }
        
        internal static string AttachmentConversionDialog_Label_PDF {
            get {
                return ResourceManager.GetString("AttachmentConversionDialog_Label_PDF", resourceCulture);
            }
        }
        
        internal static string AttachmentConversionDialog_Label_ZFO {
            get {
                return ResourceManager.GetString("AttachmentConversionDialog_Label_ZFO", resourceCulture);
            }
        }
        
        internal static string AttachmentConversionDialog_Title_PDF {
            get {
                return ResourceManager.GetString("AttachmentConversionDialog_Title_PDF", resourceCulture);
            }
        }
        
        internal static string AttachmentConversionDialog_Title_ZFO {
            get {
                return ResourceManager.GetString("AttachmentConversionDialog_Title_ZFO", resourceCulture);
            }
        }
        
        internal static string Bluetooth_Ribbon_BtnConnect {
            get {
                return ResourceManager.GetString("Bluetooth_Ribbon_BtnConnect", resourceCulture);
            }
        }
        
        internal static string Compress_Level_High {
            get {
                return ResourceManager.GetString("Compress_Level_High", resourceCulture);
            }
        }
        
        internal static string Compress_Level_Low {
            get {
                return ResourceManager.GetString("Compress_Level_Low", resourceCulture);
            }
        }
        
        internal static string Compress_Level_Medium {
            get {
                return ResourceManager.GetString("Compress_Level_Medium", resourceCulture);
            }
        }
        
        internal static string Compress_Level_Selected {
            get {
                return ResourceManager.GetString("Compress_Level_Selected", resourceCulture);
            }
        }
        
        internal static string CurrentZoom_Tab {
            get {
                return ResourceManager.GetString("CurrentZoom_Tab", resourceCulture);
            }
        }
        
        internal static string Default_FileName {
            get {
                return ResourceManager.GetString("Default_FileName", resourceCulture);
            }
        }
        
        internal static string Document_DefaultName {
            get {
                return ResourceManager.GetString("Document_DefaultName", resourceCulture);
            }
        }
        
        internal static string Document_Suffix_Signed {
            get {
                return ResourceManager.GetString("Document_Suffix_Signed", resourceCulture);
            }
        }
        
        internal static string DocumentName_WebArchive {
            get {
                return ResourceManager.GetString("DocumentName_WebArchive", resourceCulture);
            }
        }
        
        /// <summary>
        /// ForwardDialog uses this as the caption of all its error message boxes, so changing the
        /// text changes every one of them.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string Error_AddAttachment_SignPDF_Attachment_Detail {
            get {
                return ResourceManager.GetString("Error_AddAttachment_SignPDF_Attachment_Detail", resourceCulture);
            }
        }
        
        internal static string Error_AddAttachment_SignPDF_Source_Detail {
            get {
                return ResourceManager.GetString("Error_AddAttachment_SignPDF_Source_Detail", resourceCulture);
            }
        }
        
        internal static string Error_AddText {
            get {
                return ResourceManager.GetString("Error_AddText", resourceCulture);
            }
        }
        
        internal static string Error_Application_Exception {
            get {
                return ResourceManager.GetString("Error_Application_Exception", resourceCulture);
            }
        }
        
        internal static string Error_AreaDesigner_CreateAreaInCorner {
            get {
                return ResourceManager.GetString("Error_AreaDesigner_CreateAreaInCorner", resourceCulture);
            }
        }
        
        internal static string Error_AreaDesigner_LoadDocument_Detail {
            get {
                return ResourceManager.GetString("Error_AreaDesigner_LoadDocument_Detail", resourceCulture);
            }
        }
        
        internal static string Error_AreaDesigner_MoveAreaToCorner {
            get {
                return ResourceManager.GetString("Error_AreaDesigner_MoveAreaToCorner", resourceCulture);
            }
        }
        
        internal static string Error_ASiC_Failed {
            get {
                return ResourceManager.GetString("Error_ASiC_Failed", resourceCulture);
            }
        }
        
        internal static string Error_ASiC_Failed_TS {
            get {
                return ResourceManager.GetString("Error_ASiC_Failed_TS", resourceCulture);
            }
        }
        
        internal static string Error_Attachments_Local {
            get {
                return ResourceManager.GetString("Error_Attachments_Local", resourceCulture);
            }
        }
        
        internal static string Error_AuthorizationRequired {
            get {
                return ResourceManager.GetString("Error_AuthorizationRequired", resourceCulture);
            }
        }
        
        /// <summary>
        /// NoSourceFile and RemovePagesDlg_Label_4 sit outside the alphabetical run above; lookup
        /// is by key alone, so their position here has no effect.
        /// </summary>
        internal static string NoSourceFile {
            get {
                return ResourceManager.GetString("NoSourceFile", resourceCulture);
            }
        }
        
        internal static string RemovePagesDlg_Label_4 {
            get {
                return ResourceManager.GetString("RemovePagesDlg_Label_4", resourceCulture);
            }
        }
    }
}
