// Resource texts that the signing program (App.Signing: ImportCertificateForm,
// PendingRequestDetailsForm) reads and that no Resources piece declares. Each is looked up by its
// own name in the Resources.resx that the ResourceManager loads.
namespace QuameLor.Core.Properties {

    public partial class Resources {

        public static string CloseReason {
            get {
                return ResourceManager.GetString("CloseReason", resourceCulture);
            }
        }

        public static string Label_PSRequest_ID {
            get {
                return ResourceManager.GetString("Label_PSRequest_ID", resourceCulture);
            }
        }
    }
}
