// The resource manager of UiMessages, which its pieces (UiMessages*.cs) read and none holds; it loads
// the placeholder UiMessages.resx beside it.
namespace DocumentSigning {
    internal partial class UiMessages {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DocumentSigning.UiMessages", typeof(UiMessages).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
