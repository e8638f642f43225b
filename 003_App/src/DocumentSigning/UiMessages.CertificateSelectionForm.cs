// A text that CertificateSelectionForm and CertificateSelectionForm2 read and that no UiMessages
// piece declares. It is looked up by its own name in the resources that the ResourceManager loads.
namespace DocumentSigning {
    internal partial class UiMessages {

        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
    }
}
