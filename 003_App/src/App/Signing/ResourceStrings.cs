using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace App.Signing {
    /// <summary>
    ///   Klasa zasobu silnie typizowanego dla przeszukiwania ciągów znaków itp.
    /// </summary>
    // Ta klasa została wygenerowana automatycznie przez klasę StronglyTypedResourceBuilder
    // za pomocą narzędzia takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć członka, edytuj plik ResX, a następnie ponownie uruchom narzędzie ResGen
    // z opcją /str lub ponownie utwórz projekt VS.
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode()]
    internal class ResourceStrings {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        // Ta klasa została wygenerowana automatycznie za pomocą klasy StronglyTypedResourceBuilder
        // przez program taki jak narzędzie ResGen lub Visual Studio.
        // Aby dodać lub usunąć składową, edytuj plik ResX, a następnie ponownie uruchom element ResGen
        // z opcją /str lub ponownie skompiluj projekt programu VS.
        internal ResourceStrings() {
        }

        /// <summary>
        ///   Zwraca buforowane wystąpienie klasy ResourceManager używane przez tę klasę.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new ResourceManager("A.WindowsFormsApp2.PKCS11.Resources.Aketi", typeof(ResourceStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania właściwość CurrentUICulture bieżącego wątku w celu wykonania
        ///   przeszukiwania zasobów przy użyciu tej klasy zasobów silnie typizowanych.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Error_CertRenewal_Detail_ConvertSerialNumberToHex {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_ConvertSerialNumberToHex", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_Email_NotFound {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_Email_NotFound", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_NotIssuedBySolraLix {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_NotIssuedBySolraLix", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_NotPersonal {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_NotPersonal", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_SubjectCN_NotSet {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_SubjectCN_NotSet", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_SubjectDN_Empty {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_SubjectDN_Empty", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_SubjectDN_NotFound {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_SubjectDN_NotFound", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_SubjectSerialNumber_NotFound {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_SubjectSerialNumber_NotFound", resourceCulture);
            }
        }
        
        internal static string Error_CertRenewal_Detail_UnsupportedSolraLixTypeAuthority {
            get {
                return ResourceManager.GetString("Error_CertRenewal_Detail_UnsupportedSolraLixTypeAuthority", resourceCulture);
            }
        }
        
        internal static string Error_CertRequest_FailedToRemove {
            get {
                return ResourceManager.GetString("Error_CertRequest_FailedToRemove", resourceCulture);
            }
        }
        
        internal static string Error_CertRequest_NotFound {
            get {
                return ResourceManager.GetString("Error_CertRequest_NotFound", resourceCulture);
            }
        }
        
        internal static string Error_ConnectionError {
            get {
                return ResourceManager.GetString("Error_ConnectionError", resourceCulture);
            }
        }
        
        internal static string Error_InvalidFormat {
            get {
                return ResourceManager.GetString("Error_InvalidFormat", resourceCulture);
            }
        }
        
        internal static string Error_InvalidParameter {
            get {
                return ResourceManager.GetString("Error_InvalidParameter", resourceCulture);
            }
        }
        
        internal static string Error_MissingParameter {
            get {
                return ResourceManager.GetString("Error_MissingParameter", resourceCulture);
            }
        }
        
        internal static string Error_NoSuchAlias {
            get {
                return ResourceManager.GetString("Error_NoSuchAlias", resourceCulture);
            }
        }
        
        internal static string Error_RequestSkipped_HSM_RoleNotSet {
            get {
                return ResourceManager.GetString("Error_RequestSkipped_HSM_RoleNotSet", resourceCulture);
            }
        }
        
        internal static string Error_SigningFailed {
            get {
                return ResourceManager.GetString("Error_SigningFailed", resourceCulture);
            }
        }
        
        internal static string Error_StoreNotExists {
            get {
                return ResourceManager.GetString("Error_StoreNotExists", resourceCulture);
            }
        }
        
        internal static string Error_StoreOpenError {
            get {
                return ResourceManager.GetString("Error_StoreOpenError", resourceCulture);
            }
        }
        
        internal static string Message_New_Generated {
            get {
                return ResourceManager.GetString("Message_New_Generated", resourceCulture);
            }
        }
        
        internal static string Message_Renewal_Generated {
            get {
                return ResourceManager.GetString("Message_Renewal_Generated", resourceCulture);
            }
        }
        
        internal static string Renewal_Suffix {
            get {
                return ResourceManager.GetString("Renewal_Suffix", resourceCulture);
            }
        }
    }
}
