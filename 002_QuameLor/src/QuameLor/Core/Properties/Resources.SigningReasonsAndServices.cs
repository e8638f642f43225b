// Resource texts that CertificateFilters.SigningReasonLoader, Login, MSGraph and
// SignatureValidityResolvers use and that no Resources piece declares. Each is looked
// up by its own name in the Resources.resx that the ResourceManager loads.
namespace QuameLor.Core.Properties {

    public partial class Resources {

        /// <summary>
        /// Each property does a fresh ResourceManager lookup on every read and caches nothing, so
        /// the text follows whatever resourceCulture holds at the time of the read.
        /// </summary>
        public static string AppAPIServer {
            get {
                // The literal must match the key in Resources.resx exactly. Renaming the property
                // does not rename the key. GetString returns null for a missing key rather than
                // throwing, so callers then get null text.
                return ResourceManager.GetString("AppAPIServer", resourceCulture);
            }
        }

        public static string ConnectingToService {
            get {
                return ResourceManager.GetString("ConnectingToService", resourceCulture);
            }
        }

        public static string Signatures_GlobalStatusButton_Allow {
            get {
                return ResourceManager.GetString("Signatures_GlobalStatusButton_Allow", resourceCulture);
            }
        }

        /// <summary>
        /// This key and T_signing_reasons_setting are separate resx entries. Changing one text
        /// leaves the other unchanged.
        /// </summary>
        public static string T_3_1_signing_reasons_setting {
            get {
                return ResourceManager.GetString("T_3_1_signing_reasons_setting", resourceCulture);
            }
        }

        public static string T_File_download_failed {
            get {
                return ResourceManager.GetString("T_File_download_failed", resourceCulture);
            }
        }

        public static string T_Successfully_parsed__1_signing_reasons {
            get {
                return ResourceManager.GetString("T_Successfully_parsed__1_signing_reasons", resourceCulture);
            }
        }

        /// <summary>
        /// In these long names, the property name and the key literal are the same string. Keep
        /// them identical when editing, because callers refer to the property and the
        /// ResourceManager looks up the literal.
        /// </summary>
        public static string T_X3_1_3_10_Reasons_max_items_to_parse_has_been_reached_3_1 {
            get {
                return ResourceManager.GetString("T_X3_1_3_10_Reasons_max_items_to_parse_has_been_reached_3_1", resourceCulture);
            }
        }

        public static string T_X3_3_1_X_3_2_3_2_3_1_X2_3_1_3__3_1 {
            get {
                return ResourceManager.GetString("T_X3_3_1_X_3_2_3_2_3_1_X2_3_1_3__3_1", resourceCulture);
            }
        }

        public static string T_X3_3__3_1_op_Addition_3_1_op_Addition_X1_3__3_1_op_Addition_X2_3_op_Addition_X3_1_op_Addition_3_1_X4_3__3_1_X5_3_1_op_Addition_3_1X6_3__Reasons_max_items_parsing_invalid_value_3__3_1_X7_3_Reasons_max_items_parsing_has_been_reached_3__3_1 {
            get {
                return ResourceManager.GetString("T_X3_3__3_1_op_Addition_3_1_op_Addition_X1_3__3_1_op_Addition_X2_3_op_Addition_X3_1_op_Addition_3_1_X4_3__3_1_X5_3_1_op_Addition_3_1X6_3__Reasons_max_items_parsing_invalid_value_3__3_1_X7_3_Reasons_max_items_parsing_has_been_reached_3__3_1", resourceCulture);
            }
        }

        public static string T_X_3_A_An_exception_occurred__3_A__3__3_1 {
            get {
                return ResourceManager.GetString("T_X_3_A_An_exception_occurred__3_A__3__3_1", resourceCulture);
            }
        }

        public static string T_file {
            get {
                return ResourceManager.GetString("T_file", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_common_settings_local_file {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_common_settings_local_file", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_file {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_file", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_local_settings_found {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_local_settings_found", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_local_settings_not_found_at {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_local_settings_not_found_at", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_location_available {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_location_available", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_location_path_detected_suffix {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_location_path_detected_suffix", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_location_resolving {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_location_resolving", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_location_type_machine {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_location_type_machine", resourceCulture);
            }
        }

        public static string T_signing_reasons_config_search_location_type_user {
            get {
                return ResourceManager.GetString("T_signing_reasons_config_search_location_type_user", resourceCulture);
            }
        }

        public static string T_signing_reasons_setting {
            get {
                return ResourceManager.GetString("T_signing_reasons_setting", resourceCulture);
            }
        }
    }
}
