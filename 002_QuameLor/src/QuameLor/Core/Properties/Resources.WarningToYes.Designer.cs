namespace QuameLor.Core.Properties {
    using CertificateFilters;
    
    
    public partial class Resources {

        public static string Warning_VisualizationNotAvailableForSelectedCertificate {
            get {
                return ResourceManager.GetString(StringTable.Get(196663), resourceCulture);
            }
        }
        
        public static string Warning_WSBusy {
            get {
                return ResourceManager.GetString(StringTable.Get(196774), resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable {
            get {
                return ResourceManager.GetString(StringTable.Get(196803), resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable_Action {
            get {
                return ResourceManager.GetString(StringTable.Get(196848), resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable_Lansatro_Action {
            get {
                return ResourceManager.GetString(StringTable.Get(196907), resourceCulture);
            }
        }
        
        public static string Warning_WSNotAvailable_URL {
            get {
                return ResourceManager.GetString(StringTable.Get(196984), resourceCulture);
            }
        }

        public static string WebAPI_Downloading_BatchList {
            get {
                return ResourceManager.GetString(StringTable.Get(197037), resourceCulture);
            }
        }

        public static string WebAPI_Downloading_Document {
            get {
                return ResourceManager.GetString(StringTable.Get(197094), resourceCulture);
            }
        }

        public static string WebAPI_Opening_Document {
            get {
                return ResourceManager.GetString(StringTable.Get(197149), resourceCulture);
            }
        }

        public static string WebAPI_Uploading_Document {
            get {
                return ResourceManager.GetString(StringTable.Get(197196), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_CertificatesNotInHSM {
            get {
                return ResourceManager.GetString(StringTable.Get(197247), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_C {
            get {
                return ResourceManager.GetString(StringTable.Get(197322), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_CN {
            get {
                return ResourceManager.GetString(StringTable.Get(197373), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_GN {
            get {
                return ResourceManager.GetString(StringTable.Get(197426), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_Issuer {
            get {
                return ResourceManager.GetString(StringTable.Get(197479), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_L {
            get {
                return ResourceManager.GetString(StringTable.Get(197540), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_O {
            get {
                return ResourceManager.GetString(StringTable.Get(197591), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_OU {
            get {
                return ResourceManager.GetString(StringTable.Get(197642), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_SerialNumber {
            get {
                return ResourceManager.GetString(StringTable.Get(197695), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_SN {
            get {
                return ResourceManager.GetString(StringTable.Get(197768), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_Detail_Subject {
            get {
                return ResourceManager.GetString(StringTable.Get(197821), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_NotInHSM {
            get {
                return ResourceManager.GetString(StringTable.Get(197884), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_OfferOnly {
            get {
                return ResourceManager.GetString(StringTable.Get(197935), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_PublicCertificates {
            get {
                return ResourceManager.GetString(StringTable.Get(197988), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_QualifiedSealingCertificates {
            get {
                return ResourceManager.GetString(StringTable.Get(198059), resourceCulture);
            }
        }
        
        public static string WebAPICertFilter_QualifiedSigningCertificates {
            get {
                return ResourceManager.GetString(StringTable.Get(198150), resourceCulture);
            }
        }

        public static string WebArchive_Language {
            get {
                return ResourceManager.GetString(StringTable.Get(198241), resourceCulture);
            }
        }
        
        public static string WS_Language {
            get {
                return ResourceManager.GetString(StringTable.Get(198280), resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString(StringTable.Get(198303), resourceCulture);
            }
        }
    }
}
