// Resource texts that DocumentSigning.CertificateSelectionForm reads and that no Resources piece
// declares. Each is looked up by its own name in the Resources.resx that the ResourceManager loads.
namespace QuameLor.Core.Properties {

    public partial class Resources {

        public static string Reason_Certificate_Lacks_KeyUsage {
            get {
                return ResourceManager.GetString("Reason_Certificate_Lacks_KeyUsage", resourceCulture);
            }
        }

        public static string Reason_Certificate_Lacks_DataEncipherment_And_KeyEncipherment {
            get {
                return ResourceManager.GetString("Reason_Certificate_Lacks_DataEncipherment_And_KeyEncipherment", resourceCulture);
            }
        }
    }
}
