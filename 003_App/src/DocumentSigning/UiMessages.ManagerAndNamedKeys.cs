// What the UiMessages pieces (UiMessages*.cs) read and none declares: the resource manager, which
// loads the placeholder UiMessages.resx beside it, and the texts that built DocumentSigning classes
// read, each looked up by its own name.
namespace DocumentSigning {
    internal partial class UiMessages {

        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Never assigned, so it stays null and lookups use the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Built on first read and then reused. Without a lock, two first reads can each build a
        /// manager, and the later one replaces the earlier.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The name must equal the embedded resource's root name (namespace plus file
                    // base name), or every lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("DocumentSigning.UiMessages", typeof(UiMessages).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Document_DefaultName {
            get {
                // GetString returns null for a key the resources lack, so a missing text shows up
                // as null rather than an exception.
                return ResourceManager.GetString("Document_DefaultName", resourceCulture);
            }
        }

        internal static string DocumentLinks_Allowed {
            get {
                return ResourceManager.GetString("DocumentLinks_Allowed", resourceCulture);
            }
        }

        internal static string DocumentLinks_Denied {
            get {
                return ResourceManager.GetString("DocumentLinks_Denied", resourceCulture);
            }
        }

        internal static string DocumentLinks_Menu_Allow {
            get {
                return ResourceManager.GetString("DocumentLinks_Menu_Allow", resourceCulture);
            }
        }

        internal static string DocumentLinks_Menu_Deny {
            get {
                return ResourceManager.GetString("DocumentLinks_Menu_Deny", resourceCulture);
            }
        }

        internal static string DocumentLinks_SaveChangesError {
            get {
                return ResourceManager.GetString("DocumentLinks_SaveChangesError", resourceCulture);
            }
        }

        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
    }
}
