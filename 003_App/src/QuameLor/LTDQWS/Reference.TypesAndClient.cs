// Types of the QWS (lansatro) web reference that the program and DocumentOperationCompletedEventArgs
// name but that no file of this reference holds. DocType and SignatureType are joined from the login
// agent's copy of the same web reference (004_App/src/App/App.cs). The TSPWebService client is the
// one QuameLor.Core already holds for this service; DocInfo only as the type the completion
// arguments name (the program reads none of its fields).
#pragma warning disable 1591

namespace QuameLor.LTDQWS {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public enum DocType {
        UNKNOWN,
        CMSPKCS7,
        CMSPKCS7Ext,
        PDF,
        XML,
        XML602FORM,
        XMLISDOC,
        ASiC_S_CAdES,
        ASiC_S_XAdES,
        ASiC_S_Tst,
        ASiC_E_CAdES_Tst,
        ASiC_E_XAdES,
        MS_WORD,
        MS_EXCEL,
        MS_PWR_PNT,
        ODF,
        EML,
        MSG,
        CERTIFICATE,
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public enum SignatureType {
        DEFAULT,
        ENVELOPED,
        DETACHED,
        ENCAPSULATE,
        DETACHED_FROM_HASH,
    }

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/lansatro/")]
    public partial class DocInfo {
    }

    /// <summary>
    /// The timestamp (TSP) client of the QWS service: its operations and binding are those of the
    /// core client.
    /// </summary>
    public class TSPWebService : global::QuameLor.Core.HSMService.TSPWebService {
    }
}
