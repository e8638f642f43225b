namespace QuameLor.LTDService {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum EncryptionAlgorithm {
        
        /// <remarks/>
        PdfEncryptionNone,
        
        /// <remarks/>
        PdfEncryption40BitRC4,
        
        /// <remarks/>
        PdfEncryption128BitRC4,
        
        /// <remarks/>
        PdfEncryption128BitAES,
        
        /// <remarks/>
        PdfEncryption256BitAES,
    }
}
