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
    public class User
    {
        private int id_userField;
        private string login_userField;
        private string full_name_userField;
        private string email_userField;
        private string personal_number_userField;

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int id_user
        {
            get
            {
                return this.id_userField;
            }
            set
            {
                this.id_userField = value;
            }
        }

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string login_user
        {
            get
            {
                return this.login_userField;
            }
            set
            {
                this.login_userField = value;
            }
        }

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string full_name_user
        {
            get
            {
                return this.full_name_userField;
            }
            set
            {
                this.full_name_userField = value;
            }
        }

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string email_user
        {
            get
            {
                return this.email_userField;
            }
            set
            {
                this.email_userField = value;
            }
        }

        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string personal_number_user
        {
            get
            {
                return this.personal_number_userField;
            }
            set
            {
                this.personal_number_userField = value;
            }
        }
    }
}
