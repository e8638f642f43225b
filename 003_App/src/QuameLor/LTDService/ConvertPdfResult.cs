namespace QuameLor.LTDService {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum ConvertPdfResult {
        
        /// <remarks/>
        PRN_CR_SUCCESS,
        
        /// <remarks/>
        PRN_CR_UNKNOWN,
        
        /// <remarks/>
        PRN_CR_UNKNOWN_PRINT,
        
        /// <remarks/>
        PRN_CR_CANCELED,
        
        /// <remarks/>
        PRN_CR_CANCELED_INIT,
        
        /// <remarks/>
        PRN_CR_CANCELED_PRINT,
        
        /// <remarks/>
        PRN_CR_CONVERSION,
        
        /// <remarks/>
        PRN_CR_CONVERSION_INIT,
        
        /// <remarks/>
        PRN_CR_CONVERSION_PRINT,
        
        /// <remarks/>
        PRN_CR_EXEC_MACRO,
        
        /// <remarks/>
        PRN_CR_FILE_CONVERSION_TIMEOUT,
        
        /// <remarks/>
        PRN_CR_INITIALIZATION_TIMEOUT,
        
        /// <remarks/>
        PRN_CR_NO_FILE_ASSOCIATION,
        
        /// <remarks/>
        PRN_CR_OPEN_APP,
        
        /// <remarks/>
        PRN_CR_OPEN_DOC,
        
        /// <remarks/>
        PRN_CR_OUT_OF_MEMORY,
        
        /// <remarks/>
        PRN_CR_PAGE_CONVERSION_TIMEOUT,
        
        /// <remarks/>
        PRN_CR_PASSWORD_PROTECTED,
        
        /// <remarks/>
        PRN_CR_PROCESS_GONE,
        
        /// <remarks/>
        PRN_CR_PROCESS_GONE_INIT,
        
        /// <remarks/>
        PRN_CR_PROCESS_GONE_PRINT,
        
        /// <remarks/>
        PRN_CR_QUQUE_WAIT_TIMEOUT,
        
        /// <remarks/>
        PRN_CR_SET_APP_SETTING,
        
        /// <remarks/>
        PRN_CR_SET_DOC_SETTING,
        
        /// <remarks/>
        PRN_CR_SET_PRINTER,
        
        /// <remarks/>
        PRN_CR_SET_TEMP_DATA,
        
        /// <remarks/>
        PRN_CR_ADDIN_CONNECT,
        
        /// <remarks/>
        PRN_CR_ADDIN_EXEC,
        
        /// <remarks/>
        PRN_CR_ADDIN_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_ADDIN_TIMEOUT,
        
        /// <remarks/>
        PRN_CR_ADDIN_UNKNOWN,
        
        /// <remarks/>
        PRN_CR_UNSUPPORTED_EXTENSION,
        
        /// <remarks/>
        PRN_CR_PRIVATE_KEY_INACESSIBLE,
        
        /// <remarks/>
        PRN_CR_DIGITAL_SIGNING_DISABLED,
        
        /// <remarks/>
        PRN_CR_UNABLE_TO_SIGN_ENCRYPTED,
        
        /// <remarks/>
        PRN_CR_NONSIGNING_CERTIFICATE,
        
        /// <remarks/>
        PRN_CR_DIGITAL_SIGNATURE_ERROR,
        
        /// <remarks/>
        PRN_CR_VBS_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_VBS_ERR_READ,
        
        /// <remarks/>
        PRN_CR_SHELL_PRINT_ERR,
        
        /// <remarks/>
        PRN_CR_ERROR_FILE_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_ERROR_PATH_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_SE_ERR_ACCESSDENIED,
        
        /// <remarks/>
        PRN_CR_SE_ERR_OOM,
        
        /// <remarks/>
        PRN_CR_ERROR_BAD_FORMAT,
        
        /// <remarks/>
        PRN_CR_SE_ERR_SHARE,
        
        /// <remarks/>
        PRN_CR_SE_ERR_ASSOCINCOMPLETE,
        
        /// <remarks/>
        PRN_CR_SE_ERR_DDETIMEOUT,
        
        /// <remarks/>
        PRN_CR_SE_ERR_DDEFAIL,
        
        /// <remarks/>
        PRN_CR_SE_ERR_DDEBUSY,
        
        /// <remarks/>
        PRN_CR_SE_ERR_NOASSOC,
        
        /// <remarks/>
        PRN_CR_SE_ERR_DLLNOTFOUND,
        
        /// <remarks/>
        PRN_CR_SHELL_PRINT_ERR_MAX,
        
        /// <remarks/>
        PRN_CR_VBS_TRY_NEXT,
        
        /// <remarks/>
        PRN_CR_EXTENSION_NOT_ALLOWED,
        
        /// <remarks/>
        PRN_CR_PROFILE_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_UNKNOWN_FILE_TYPE,
        
        /// <remarks/>
        PRN_CR_STAMP_FILE_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_OUTPUT_FAILED,
        
        /// <remarks/>
        PRN_CR_EML_HAS_NO_ATTACHMENTS,
        
        /// <remarks/>
        PRN_CR_EML_NO_BODY_FOR_ATT,
        
        /// <remarks/>
        PRN_CR_EML_PARSING,
        
        /// <remarks/>
        PRN_CR_INPUT_TOO_LARGE,
        
        /// <remarks/>
        PRN_CR_ERR_CREATING_REPORT,
        
        /// <remarks/>
        PRN_CR_VBS_HOST_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_TIMESTAMP_ERROR,
        
        /// <remarks/>
        PRN_CR_NOT_IMPLEMENTED,
        
        /// <remarks/>
        PRN_CR_TRIAL_EXPIRED,
        
        /// <remarks/>
        PRN_CR_LICENCE_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_POSTPROCESSING,
        
        /// <remarks/>
        PRN_CR_PDFA_CONVERSION,
        
        /// <remarks/>
        PRN_CR_PDFA_VERIFICATION,
        
        /// <remarks/>
        PRN_CR_EXCEPTION,
        
        /// <remarks/>
        PRN_CR_UNABLE_MODIFY_SIGNED,
        
        /// <remarks/>
        PRN_CR_APPLICATION_CLOSING,
        
        /// <remarks/>
        PRN_CR_CODE_RECOGNITION,
        
        /// <remarks/>
        PRN_CR_PAGE_NOT_EXIST,
        
        /// <remarks/>
        PRN_CR_BARCODE_GENERATING,
        
        /// <remarks/>
        PRN_CR_BARCODE_SIZE_TOO_SMALL,
        
        /// <remarks/>
        PRN_CR_WAITING_AUTHORIZATION,
        
        /// <remarks/>
        PRN_CR_WP_WRONG_INPUT,
        
        /// <remarks/>
        PRN_CR_WP_METHOD_FAILED,
        
        /// <remarks/>
        PRN_CR_WEBSITE_NOT_TRUSTWORTY,
        
        /// <remarks/>
        PRN_CR_CONVERSION_REJECTED,
        
        /// <remarks/>
        PRN_CR_FILE_ALLREADY_EXISTS,
        
        /// <remarks/>
        PRN_CR_UNABLE_CONVERT_WITH_INVALID_SIGS,
        
        /// <remarks/>
        PRN_CR_NOT_MODIFIED,
        
        /// <remarks/>
        PRN_CR_UPLOAD_ERROR,
        
        /// <remarks/>
        PRN_CR_WEBSITE_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_PDFA_UNABLE_TO_CONVERT,
        
        /// <remarks/>
        PRN_CR_LTV_ANALYZE_ERROR,
        
        /// <remarks/>
        PRN_CR_LTV_REGISTER_ERROR,
        
        /// <remarks/>
        PRN_CR_LTV_UPDATE_ERROR,
        
        /// <remarks/>
        PRN_CR_LTV_UNREGISTER_ERROR,
        
        /// <remarks/>
        PRN_CR_LTV_GETINFO_ERROR,
        
        /// <remarks/>
        PRN_CR_LTV_GETFORUPDATE_ERROR,
        
        /// <remarks/>
        PRN_CR_LTV_SIGN_ERROR,
        
        /// <remarks/>
        PRN_CR_LTV_TIMESTAMP_ERROR,
        
        /// <remarks/>
        PRN_CR_DOCUMENT_NOT_SIGNED,
        
        /// <remarks/>
        PRN_CR_LTV_UPDATE_ID_NOT_FOUND,
        
        /// <remarks/>
        PRN_CR_LTV_UPDATE_HASH_MISMATCH,
        
        /// <remarks/>
        PRN_CR_LTV_UPDATE_FAILED,
        
        /// <remarks/>
        PRN_CR_LTV_INCONVENIENT_CONDITIONS,
        
        /// <remarks/>
        PRN_CR_TIMESTAMP_ERROR_UNAUTHORIZED,
        
        /// <remarks/>
        PRN_CR_TIMESTAMP_ERROR_PAYMENT_REQUIRED,
        
        /// <remarks/>
        PRN_CR_LTV_BACKEND_CONNECTION_ERROR,
        
        /// <remarks/>
        PRN_CR_WP_TRY_AGAIN,
        
        /// <remarks/>
        PRN_CR_TIMEOUT,
        
        /// <remarks/>
        PRN_CR_INVALID_INPUT,
        
        /// <remarks/>
        PRN_CR_LTV_REGISTER_PENDING,
        
        /// <remarks/>
        PRN_CR_LTV_REGISTER_PREPARED,
    }
}
