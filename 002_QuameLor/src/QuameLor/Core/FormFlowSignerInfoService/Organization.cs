namespace QuameLor.Core.FormFlowSignerInfoService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Xml", "4.8.9032.0"), Serializable, DesignerCategory("code"), XmlType(Namespace="http://info.signer.xg.dalvavia.cz/"), DebuggerStepThrough]
    public class Organization
    {
        private string organizationRsmIdField;
        private string nameField;

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string organizationRsmId
        {
            get
            {
                return this.organizationRsmIdField;
            }
            set
            {
                this.organizationRsmIdField = value;
            }
        }

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }
}
