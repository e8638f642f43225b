// Resource texts that the signing program (App.Signing: SigningForm) reads and that no Resources
// piece declares. Each is looked up by its own name in the Resources.resx that the
// ResourceManager loads.
namespace QuameLor.Core.Properties {

    public partial class Resources {

        public static string _is_invalid_ {
            get {
                return ResourceManager.GetString("_is_invalid_", resourceCulture);
            }
        }

        public static string Log_VisualizeNotAllowedWithoutLicence {
            get {
                return ResourceManager.GetString("Log_VisualizeNotAllowedWithoutLicence", resourceCulture);
            }
        }

        public static string Log_OptionPreviewSigningResultNotAvailableInDemoMode {
            get {
                return ResourceManager.GetString("Log_OptionPreviewSigningResultNotAvailableInDemoMode", resourceCulture);
            }
        }

        public static string Error_SharePoint_NoTargetFolderSpecified {
            get {
                return ResourceManager.GetString("Error_SharePoint_NoTargetFolderSpecified", resourceCulture);
            }
        }

        public static string Error_SignatureConfigFile_ValueErrors {
            get {
                return ResourceManager.GetString("Error_SignatureConfigFile_ValueErrors", resourceCulture);
            }
        }
    }
}
