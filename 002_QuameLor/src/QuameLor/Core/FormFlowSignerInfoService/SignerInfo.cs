namespace QuameLor.Core.FormFlowSignerInfoService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [GeneratedCode("System.Web.Services", "4.8.9032.0"), DesignerCategory("code"), WebServiceBinding(Name="SignerInfoPortBinding", Namespace="http://info.signer.xg.dalvavia.cz/"), DebuggerStepThrough]
    public class SignerInfo : SoapHttpClientProtocol
    {
        private SendOrPostCallback getInfoOperationCompleted;
        private SendOrPostCallback getTokenOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;
        private GetInfoCompletedEventHandler getInfoCompleted;
        private GetTokenCompletedEventHandler getTokenCompleted;

        public SignerInfo()
        {
            this.Url = QuameLor.Core.Properties.Settings.Default.Signer_Core_FormFlowSignerInfoService_SignerInfo;
            if (this.IsLocalFileSystemWebService(this.Url))
            {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        [SoapDocumentMethod("", RequestNamespace="http://info.signer.xg.dalvavia.cz/", ResponseNamespace="http://info.signer.xg.dalvavia.cz/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("components", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Components GetInfo([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out User user, [XmlArray(Form=System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem("organization", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out Organization[] organizations, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out int status, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string statusMessage, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out bool useMultiCompanySoftCardId, [XmlIgnore, XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out bool useMultiCompanySoftCardIdSpecified)
        {
            object[] results = Invoke("getInfo", new object[0]);
            user = (User)results[1];
            organizations = (Organization[])results[2];
            status = (int)results[3];
            statusMessage = (string)results[4];
            useMultiCompanySoftCardId = (bool)results[5];
            useMultiCompanySoftCardIdSpecified = (bool)results[6];
            return (Components)results[0];
        }

        public void GetInfoAsync()
        {
            this.GetInfoAsync(null);
        }

        public void GetInfoAsync(object userState)
        {
            if (this.getInfoOperationCompleted == null)
            {
                this.getInfoOperationCompleted = new SendOrPostCallback(this.OnGetInfoOperationCompleted);
            }
            base.InvokeAsync("getInfo", new object[0], this.getInfoOperationCompleted, userState);
        }

        private void OnGetInfoOperationCompleted(object arg)
        {
            if (this.getInfoCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.getInfoCompleted(this, new GetInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("", RequestNamespace="http://info.signer.xg.dalvavia.cz/", ResponseNamespace="http://info.signer.xg.dalvavia.cz/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("token", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string GetToken([XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out int status, [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] out string statusMessage)
        {
            object[] results = Invoke("getToken", new object[0]);
            status = (int)results[1];
            statusMessage = (string)results[2];
            return (string)results[0];
        }

        public void GetTokenAsync()
        {
            this.GetTokenAsync(null);
        }

        public void GetTokenAsync(object userState)
        {
            if (this.getTokenOperationCompleted == null)
            {
                this.getTokenOperationCompleted = new SendOrPostCallback(this.OnGetTokenOperationCompleted);
            }
            base.InvokeAsync("getToken", new object[0], this.getTokenOperationCompleted, userState);
        }

        private void OnGetTokenOperationCompleted(object arg)
        {
            if (this.getTokenCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                this.getTokenCompleted(this, new GetTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public event GetInfoCompletedEventHandler GetInfoCompleted
        {
            add
            {
                GetInfoCompletedEventHandler original;
                GetInfoCompletedEventHandler handler = this.getInfoCompleted;
                do
                {
                    original = handler;
                    GetInfoCompletedEventHandler updated = (GetInfoCompletedEventHandler) Delegate.Combine(original, value);
                    handler = Interlocked.CompareExchange<GetInfoCompletedEventHandler>(ref this.getInfoCompleted, updated, original);
                }
                while (!ReferenceEquals((object) handler, (object) original));
            }
            remove
            {
                GetInfoCompletedEventHandler original;
                GetInfoCompletedEventHandler handler = this.getInfoCompleted;
                do
                {
                    original = handler;
                    GetInfoCompletedEventHandler updated = (GetInfoCompletedEventHandler) Delegate.Remove(original, value);
                    handler = Interlocked.CompareExchange<GetInfoCompletedEventHandler>(ref this.getInfoCompleted, updated, original);
                }
                while (!ReferenceEquals((object) handler, (object) original));
            }
        }

        public event GetTokenCompletedEventHandler GetTokenCompleted
        {
            add
            {
                GetTokenCompletedEventHandler original;
                GetTokenCompletedEventHandler handler = this.getTokenCompleted;
                do
                {
                    original = handler;
                    GetTokenCompletedEventHandler updated = (GetTokenCompletedEventHandler) Delegate.Combine(original, value);
                    handler = Interlocked.CompareExchange<GetTokenCompletedEventHandler>(ref this.getTokenCompleted, updated, original);
                }
                while (!ReferenceEquals((object) handler, (object) original));
            }
            remove
            {
                GetTokenCompletedEventHandler original;
                GetTokenCompletedEventHandler handler = this.getTokenCompleted;
                do
                {
                    original = handler;
                    GetTokenCompletedEventHandler updated = (GetTokenCompletedEventHandler) Delegate.Remove(original, value);
                    handler = Interlocked.CompareExchange<GetTokenCompletedEventHandler>(ref this.getTokenCompleted, updated, original);
                }
                while (!ReferenceEquals((object) handler, (object) original));
            }
        }

        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if (this.IsLocalFileSystemWebService(base.Url) && (!this.useDefaultCredentialsSetExplicitly && !this.IsLocalFileSystemWebService(value)))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if ((url != null) && !url.Equals(string.Empty))
            {
                Uri wsUri = new Uri(url);
                if ((wsUri.Port >= 0x400) && (string.Compare(wsUri.Host, CertificateFilters.StringTable.Get(138056), StringComparison.OrdinalIgnoreCase) == 0))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
