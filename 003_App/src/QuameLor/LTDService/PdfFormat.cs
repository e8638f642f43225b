namespace QuameLor.LTDService {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://dalvavia.com/longtermdocs/")]
    public enum PdfFormat {
        
        /// <remarks/>
        PDF,
        
        /// <remarks/>
        PDF_A_1b,
        
        /// <remarks/>
        PDF_A_1a,
        
        /// <remarks/>
        PDF_A_2b,
        
        /// <remarks/>
        PDF_A_2a,
        
        /// <remarks/>
        PDF_A_2u,
        
        /// <remarks/>
        PDF_A_3b,
        
        /// <remarks/>
        PDF_A_3a,
        
        /// <remarks/>
        PDF_A_3u,
        
        /// <remarks/>
        PDF_A_4,
        
        /// <remarks/>
        PDF_A_4e,
        
        /// <remarks/>
        PDF_A_4f,
        
        /// <remarks/>
        PDF_X_1,
        
        /// <remarks/>
        PDF_X_3,
        
        /// <remarks/>
        PDF_X_4,
        
        /// <remarks/>
        PDF_X_5,
    }
}
