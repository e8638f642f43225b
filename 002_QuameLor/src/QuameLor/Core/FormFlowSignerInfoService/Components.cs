namespace QuameLor.Core.FormFlowSignerInfoService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Xml", "4.8.9032.0"), Serializable, DebuggerStepThrough, DesignerCategory("code"), XmlType(Namespace="http://info.signer.xg.dalvavia.cz/")]
    public class Components
    {
        private string ltdSdkUrlField;
        private string lansaTroSdkUrlField;

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LtdSdkUrl
        {
            get
            {
                return this.ltdSdkUrlField;
            }
            set
            {
                this.ltdSdkUrlField = value;
            }
        }

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LansaTroSdkUrl
        {
            get
            {
                return this.lansaTroSdkUrlField;
            }
            set
            {
                this.lansaTroSdkUrlField = value;
            }
        }
    }
}
