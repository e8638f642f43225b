/*
 * Serves localized strings and an icon from an embedded resource set through static properties,
 * all read through one lazily created ResourceManager bound to this assembly. Each lookup passes
 * the shared Culture value, and a null culture makes the manager use the current UI culture.
 */
namespace App {
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Reflection;


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources2 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources2() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The first read builds the manager and later reads reuse the cached instance, so
                // the resource set is located only once per process in the normal case.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuameLor.Core.Languages.language", typeof(Resources2).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            // Every property below reads this shared field, so changing it affects all later
            // lookups.
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ctxMenu_About {
            get {
                return ResourceManager.GetString("ctxMenu_About", resourceCulture);
            }
        }
        
        internal static string ctxMenu_Quit {
            get {
                return ResourceManager.GetString("ctxMenu_Quit", resourceCulture);
            }
        }

        internal static global::System.Drawing.Icon favicon {
            get {
                // GetObject returns null for a missing entry, and casting null gives a null Icon.
                // A stored object of another type would throw InvalidCastException here.
                object obj = ResourceManager.GetObject("favicon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
    }
}
