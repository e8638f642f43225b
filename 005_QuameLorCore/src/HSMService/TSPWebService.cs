namespace QuameLor.Core.HSMService {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Diagnostics;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TSPWebServiceSoap", Namespace="http://vendor.example/lansatro/")]
    public class TSPWebService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback CreateCertRequest2OperationCompleted;
        private System.Threading.SendOrPostCallback CreateRenewRequestOperationCompleted;
        private System.Threading.SendOrPostCallback ImportCertOperationCompleted;
        private System.Threading.SendOrPostCallback CreateOrganizationOperationCompleted;
        private System.Threading.SendOrPostCallback CreateCertOperationCompleted;
        private System.Threading.SendOrPostCallback RenewCertOperationCompleted;
        private System.Threading.SendOrPostCallback SetCertPropertyOperationCompleted;
        private System.Threading.SendOrPostCallback DeleteCertOperationCompleted;
        private System.Threading.SendOrPostCallback ListCertsOperationCompleted;
        private System.Threading.SendOrPostCallback ListCerts2OperationCompleted;
        private System.Threading.SendOrPostCallback GetCertificateOperationCompleted;
        private System.Threading.SendOrPostCallback SignHashOperationCompleted;
        private System.Threading.SendOrPostCallback DecryptOperationCompleted;
        private System.Threading.SendOrPostCallback GetCertPropertyOperationCompleted;
        private System.Threading.SendOrPostCallback ValidateOperationCompleted;
        private System.Threading.SendOrPostCallback ValidateCertificateOperationCompleted;
        private System.Threading.SendOrPostCallback Preserve_registerOperationCompleted;
        private System.Threading.SendOrPostCallback Preserve_updateOperationCompleted;
        private System.Threading.SendOrPostCallback Preserve_getInfoOperationCompleted;
        private System.Threading.SendOrPostCallback Preserve_getForUpdateOperationCompleted;
        private System.Threading.SendOrPostCallback Preserve_unregisterOperationCompleted;
        private System.Threading.SendOrPostCallback SealOperationCompleted;
        private System.Threading.SendOrPostCallback SealExOperationCompleted;
        private System.Threading.SendOrPostCallback TimestampOperationCompleted;
        private System.Threading.SendOrPostCallback GetVersionInfoOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;
        
        public TSPWebService() {
            this.Url = global::QuameLor.Core.Properties.Settings.Default.Signer_Core_HSMService_HSMWebService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event CreateCertRequest2CompletedEventHandler CreateCertRequest2Completed;
        
        public event CreateRenewRequestCompletedEventHandler CreateRenewRequestCompleted;
        
        public event ImportCertCompletedEventHandler ImportCertCompleted;
        
        public event CreateOrganizationCompletedEventHandler CreateOrganizationCompleted;
        
        public event CreateCertCompletedEventHandler CreateCertCompleted;
        
        public event RenewCertCompletedEventHandler RenewCertCompleted;
        
        public event SetCertPropertyCompletedEventHandler SetCertPropertyCompleted;
        
        public event DeleteCertCompletedEventHandler DeleteCertCompleted;
        
        public event ListCertsCompletedEventHandler ListCertsCompleted;
        
        public event ListCerts2CompletedEventHandler ListCerts2Completed;
        
        public event GetCertificateCompletedEventHandler GetCertificateCompleted;
        
        public event SignHashCompletedEventHandler SignHashCompleted;
        
        public event DecryptCompletedEventHandler DecryptCompleted;
        
        public event GetCertPropertyCompletedEventHandler GetCertPropertyCompleted;
        
        public event ValidateCompletedEventHandler ValidateCompleted;
        
        public event ValidateCertificateCompletedEventHandler ValidateCertificateCompleted;
        
        public event Preserve_registerCompletedEventHandler Preserve_registerCompleted;
        
        public event Preserve_updateCompletedEventHandler Preserve_updateCompleted;
        
        public event Preserve_getInfoCompletedEventHandler Preserve_getInfoCompleted;
        
        public event Preserve_getForUpdateCompletedEventHandler Preserve_getForUpdateCompleted;
        
        public event Preserve_unregisterCompletedEventHandler Preserve_unregisterCompleted;
        
        public event SealCompletedEventHandler SealCompleted;
        
        public event SealExCompletedEventHandler SealExCompleted;
        
        public event TimestampCompletedEventHandler TimestampCompleted;
        
        public event GetVersionInfoCompletedEventHandler GetVersionInfoCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/CreateCertRequest2", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CreateCertRequest2(
                    string OrganizationID, 
                    string UserID, 
                    string CertSubject, 
                    string CertPIN, 
                    string CertPUK, 
                    int CertificateType, 
                    string Params, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] PKCS10Request, 
                    out string ModuleSerial, 
                    out string CardSerial, 
                    out string CertificateID, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] SubjectKeyID, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] SignedCSR, 
                    out KeyParams KeyParams, 
                    out string StatusMessage) {
            object[] results = this.Invoke("CreateCertRequest2", new object[] {
                        OrganizationID,
                        UserID,
                        CertSubject,
                        CertPIN,
                        CertPUK,
                        CertificateType,
                        Params});
            PKCS10Request = ((byte[])(results[1]));
            ModuleSerial = ((string)(results[2]));
            CardSerial = ((string)(results[3]));
            CertificateID = ((string)(results[4]));
            SubjectKeyID = ((byte[])(results[5]));
            SignedCSR = ((byte[])(results[6]));
            KeyParams = ((KeyParams)(results[7]));
            StatusMessage = ((string)(results[8]));
            return ((int)(results[0]));
        }
        
        public void CreateCertRequest2Async(string OrganizationID, string UserID, string CertSubject, string CertPIN, string CertPUK, int CertificateType, string Params) {
            this.CreateCertRequest2Async(OrganizationID, UserID, CertSubject, CertPIN, CertPUK, CertificateType, Params, null);
        }
        
        public void CreateCertRequest2Async(string OrganizationID, string UserID, string CertSubject, string CertPIN, string CertPUK, int CertificateType, string Params, object userState) {
            if ((this.CreateCertRequest2OperationCompleted == null)) {
                this.CreateCertRequest2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCertRequest2OperationCompleted);
            }
            this.InvokeAsync("CreateCertRequest2", new object[] {
                        OrganizationID,
                        UserID,
                        CertSubject,
                        CertPIN,
                        CertPUK,
                        CertificateType,
                        Params}, this.CreateCertRequest2OperationCompleted, userState);
        }
        
        private void OnCreateCertRequest2OperationCompleted(object arg) {
            if ((this.CreateCertRequest2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateCertRequest2Completed(this, new CreateCertRequest2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/CreateRenewRequest", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CreateRenewRequest(
                    string OrganizationID, 
                    string UserID, 
                    string CertificateID, 
                    string CertPIN, 
                    string NewCertPIN, 
                    string NewCertPUK, 
                    string RequestTextTemplate, 
                    string Params, 
                    out string RequestText, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] PKCS10Request, 
                    out string ModuleSerial, 
                    out string CardSerial, 
                    out string NewCertificateID, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] SubjectKeyID, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] SignedCSR, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] SignedRenewRequest, 
                    out string StatusMessage) {
            object[] results = this.Invoke("CreateRenewRequest", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID,
                        CertPIN,
                        NewCertPIN,
                        NewCertPUK,
                        RequestTextTemplate,
                        Params});
            RequestText = ((string)(results[1]));
            PKCS10Request = ((byte[])(results[2]));
            ModuleSerial = ((string)(results[3]));
            CardSerial = ((string)(results[4]));
            NewCertificateID = ((string)(results[5]));
            SubjectKeyID = ((byte[])(results[6]));
            SignedCSR = ((byte[])(results[7]));
            SignedRenewRequest = ((byte[])(results[8]));
            StatusMessage = ((string)(results[9]));
            return ((int)(results[0]));
        }
        
        public void CreateRenewRequestAsync(string OrganizationID, string UserID, string CertificateID, string CertPIN, string NewCertPIN, string NewCertPUK, string RequestTextTemplate, string Params) {
            this.CreateRenewRequestAsync(OrganizationID, UserID, CertificateID, CertPIN, NewCertPIN, NewCertPUK, RequestTextTemplate, Params, null);
        }
        
        public void CreateRenewRequestAsync(string OrganizationID, string UserID, string CertificateID, string CertPIN, string NewCertPIN, string NewCertPUK, string RequestTextTemplate, string Params, object userState) {
            if ((this.CreateRenewRequestOperationCompleted == null)) {
                this.CreateRenewRequestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateRenewRequestOperationCompleted);
            }
            this.InvokeAsync("CreateRenewRequest", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID,
                        CertPIN,
                        NewCertPIN,
                        NewCertPUK,
                        RequestTextTemplate,
                        Params}, this.CreateRenewRequestOperationCompleted, userState);
        }
        
        private void OnCreateRenewRequestOperationCompleted(object arg) {
            if ((this.CreateRenewRequestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateRenewRequestCompleted(this, new CreateRenewRequestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/ImportCert", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ImportCert(
                    string OrganizationID, 
                    string UserID, 
                    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] X509Certificate, 
                    out string CertificateID, 
                    out string StatusMessage) {
            object[] results = this.Invoke("ImportCert", new object[] {
                        OrganizationID,
                        UserID,
                        X509Certificate});
            CertificateID = ((string)(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ImportCertAsync(string OrganizationID, string UserID, byte[] X509Certificate) {
            this.ImportCertAsync(OrganizationID, UserID, X509Certificate, null);
        }
        
        public void ImportCertAsync(string OrganizationID, string UserID, byte[] X509Certificate, object userState) {
            if ((this.ImportCertOperationCompleted == null)) {
                this.ImportCertOperationCompleted = new System.Threading.SendOrPostCallback(this.OnImportCertOperationCompleted);
            }
            this.InvokeAsync("ImportCert", new object[] {
                        OrganizationID,
                        UserID,
                        X509Certificate}, this.ImportCertOperationCompleted, userState);
        }
        
        private void OnImportCertOperationCompleted(object arg) {
            if ((this.ImportCertCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ImportCertCompleted(this, new ImportCertCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/CreateOrganization", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CreateOrganization(string Name, string Description, string OrganizationID, string SecustampOrgID, string CertHash, out string StatusMessage) {
            object[] results = this.Invoke("CreateOrganization", new object[] {
                        Name,
                        Description,
                        OrganizationID,
                        SecustampOrgID,
                        CertHash});
            StatusMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void CreateOrganizationAsync(string Name, string Description, string OrganizationID, string SecustampOrgID, string CertHash) {
            this.CreateOrganizationAsync(Name, Description, OrganizationID, SecustampOrgID, CertHash, null);
        }
        
        public void CreateOrganizationAsync(string Name, string Description, string OrganizationID, string SecustampOrgID, string CertHash, object userState) {
            if ((this.CreateOrganizationOperationCompleted == null)) {
                this.CreateOrganizationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateOrganizationOperationCompleted);
            }
            this.InvokeAsync("CreateOrganization", new object[] {
                        Name,
                        Description,
                        OrganizationID,
                        SecustampOrgID,
                        CertHash}, this.CreateOrganizationOperationCompleted, userState);
        }
        
        private void OnCreateOrganizationOperationCompleted(object arg) {
            if ((this.CreateOrganizationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateOrganizationCompleted(this, new CreateOrganizationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/CreateCert", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CreateCert(string OrganizationID, string UserID, string CertSubject, string CertPIN, string CertPUK, out string CertificateID, out string StatusMessage) {
            object[] results = this.Invoke("CreateCert", new object[] {
                        OrganizationID,
                        UserID,
                        CertSubject,
                        CertPIN,
                        CertPUK});
            CertificateID = ((string)(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void CreateCertAsync(string OrganizationID, string UserID, string CertSubject, string CertPIN, string CertPUK) {
            this.CreateCertAsync(OrganizationID, UserID, CertSubject, CertPIN, CertPUK, null);
        }
        
        public void CreateCertAsync(string OrganizationID, string UserID, string CertSubject, string CertPIN, string CertPUK, object userState) {
            if ((this.CreateCertOperationCompleted == null)) {
                this.CreateCertOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateCertOperationCompleted);
            }
            this.InvokeAsync("CreateCert", new object[] {
                        OrganizationID,
                        UserID,
                        CertSubject,
                        CertPIN,
                        CertPUK}, this.CreateCertOperationCompleted, userState);
        }
        
        private void OnCreateCertOperationCompleted(object arg) {
            if ((this.CreateCertCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateCertCompleted(this, new CreateCertCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/RenewCert", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int RenewCert(string OrganizationID, string UserID, string CertificateID, out string NewCertificateID, out string StatusMessage) {
            object[] results = this.Invoke("RenewCert", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID});
            NewCertificateID = ((string)(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void RenewCertAsync(string OrganizationID, string UserID, string CertificateID) {
            this.RenewCertAsync(OrganizationID, UserID, CertificateID, null);
        }
        
        public void RenewCertAsync(string OrganizationID, string UserID, string CertificateID, object userState) {
            if ((this.RenewCertOperationCompleted == null)) {
                this.RenewCertOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRenewCertOperationCompleted);
            }
            this.InvokeAsync("RenewCert", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID}, this.RenewCertOperationCompleted, userState);
        }
        
        private void OnRenewCertOperationCompleted(object arg) {
            if ((this.RenewCertCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RenewCertCompleted(this, new RenewCertCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/SetCertProperty", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SetCertProperty(string OrganizationID, string UserID, string CertificateID, string CertificatePIN, string PropertyName, string PropertyValue, out string StatusMessage) {
            object[] results = this.Invoke("SetCertProperty", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID,
                        CertificatePIN,
                        PropertyName,
                        PropertyValue});
            StatusMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void SetCertPropertyAsync(string OrganizationID, string UserID, string CertificateID, string CertificatePIN, string PropertyName, string PropertyValue) {
            this.SetCertPropertyAsync(OrganizationID, UserID, CertificateID, CertificatePIN, PropertyName, PropertyValue, null);
        }
        
        public void SetCertPropertyAsync(string OrganizationID, string UserID, string CertificateID, string CertificatePIN, string PropertyName, string PropertyValue, object userState) {
            if ((this.SetCertPropertyOperationCompleted == null)) {
                this.SetCertPropertyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetCertPropertyOperationCompleted);
            }
            this.InvokeAsync("SetCertProperty", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID,
                        CertificatePIN,
                        PropertyName,
                        PropertyValue}, this.SetCertPropertyOperationCompleted, userState);
        }
        
        private void OnSetCertPropertyOperationCompleted(object arg) {
            if ((this.SetCertPropertyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetCertPropertyCompleted(this, new SetCertPropertyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/DeleteCert", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int DeleteCert(string OrganizationID, string UserID, string CertificateID, out string StatusMessage) {
            object[] results = this.Invoke("DeleteCert", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID});
            StatusMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void DeleteCertAsync(string OrganizationID, string UserID, string CertificateID) {
            this.DeleteCertAsync(OrganizationID, UserID, CertificateID, null);
        }
        
        public void DeleteCertAsync(string OrganizationID, string UserID, string CertificateID, object userState) {
            if ((this.DeleteCertOperationCompleted == null)) {
                this.DeleteCertOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteCertOperationCompleted);
            }
            this.InvokeAsync("DeleteCert", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID}, this.DeleteCertOperationCompleted, userState);
        }
        
        private void OnDeleteCertOperationCompleted(object arg) {
            if ((this.DeleteCertCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteCertCompleted(this, new DeleteCertCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/ListCerts", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ListCerts(string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string IncludeNotEnabled, out PKCS11CertInfo[] CertList, out string StatusMessage) {
            object[] results = this.Invoke("ListCerts", new object[] {
                        Params,
                        IncludeNotEnabled});
            CertList = ((PKCS11CertInfo[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ListCertsAsync(string Params, string IncludeNotEnabled) {
            this.ListCertsAsync(Params, IncludeNotEnabled, null);
        }
        
        public void ListCertsAsync(string Params, string IncludeNotEnabled, object userState) {
            if ((this.ListCertsOperationCompleted == null)) {
                this.ListCertsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListCertsOperationCompleted);
            }
            this.InvokeAsync("ListCerts", new object[] {
                        Params,
                        IncludeNotEnabled}, this.ListCertsOperationCompleted, userState);
        }
        
        private void OnListCertsOperationCompleted(object arg) {
            if ((this.ListCertsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListCertsCompleted(this, new ListCertsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/ListCerts2", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ListCerts2(string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string IncludeNotEnabled, out PKCS11CertInfo2[] CertList, out string StatusMessage) {
            object[] results = this.Invoke("ListCerts2", new object[] {
                        Params,
                        IncludeNotEnabled});
            CertList = ((PKCS11CertInfo2[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ListCerts2Async(string Params, string IncludeNotEnabled) {
            this.ListCerts2Async(Params, IncludeNotEnabled, null);
        }
        
        public void ListCerts2Async(string Params, string IncludeNotEnabled, object userState) {
            if ((this.ListCerts2OperationCompleted == null)) {
                this.ListCerts2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnListCerts2OperationCompleted);
            }
            this.InvokeAsync("ListCerts2", new object[] {
                        Params,
                        IncludeNotEnabled}, this.ListCerts2OperationCompleted, userState);
        }
        
        private void OnListCerts2OperationCompleted(object arg) {
            if ((this.ListCerts2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListCerts2Completed(this, new ListCerts2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/GetCertificate", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetCertificate(string CertificateID, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] X509Certificate, out string StatusMessage) {
            object[] results = this.Invoke("GetCertificate", new object[] {
                        CertificateID,
                        Params});
            X509Certificate = ((byte[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GetCertificateAsync(string CertificateID, string Params) {
            this.GetCertificateAsync(CertificateID, Params, null);
        }
        
        public void GetCertificateAsync(string CertificateID, string Params, object userState) {
            if ((this.GetCertificateOperationCompleted == null)) {
                this.GetCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCertificateOperationCompleted);
            }
            this.InvokeAsync("GetCertificate", new object[] {
                        CertificateID,
                        Params}, this.GetCertificateOperationCompleted, userState);
        }
        
        private void OnGetCertificateOperationCompleted(object arg) {
            if ((this.GetCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCertificateCompleted(this, new GetCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/SignHash", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SignHash([System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Hash, string HashAlgOID, string CertificateID, string PrivateKeyPIN, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string SignatureFormat, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] SigningCert, out string StatusMessage) {
            object[] results = this.Invoke("SignHash", new object[] {
                        Hash,
                        HashAlgOID,
                        CertificateID,
                        PrivateKeyPIN,
                        SignatureFormat,
                        Params});
            Output = ((byte[])(results[1]));
            SigningCert = ((byte[])(results[2]));
            StatusMessage = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        public void SignHashAsync(byte[] Hash, string HashAlgOID, string CertificateID, string PrivateKeyPIN, string SignatureFormat, string Params) {
            this.SignHashAsync(Hash, HashAlgOID, CertificateID, PrivateKeyPIN, SignatureFormat, Params, null);
        }
        
        public void SignHashAsync(byte[] Hash, string HashAlgOID, string CertificateID, string PrivateKeyPIN, string SignatureFormat, string Params, object userState) {
            if ((this.SignHashOperationCompleted == null)) {
                this.SignHashOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSignHashOperationCompleted);
            }
            this.InvokeAsync("SignHash", new object[] {
                        Hash,
                        HashAlgOID,
                        CertificateID,
                        PrivateKeyPIN,
                        SignatureFormat,
                        Params}, this.SignHashOperationCompleted, userState);
        }
        
        private void OnSignHashOperationCompleted(object arg) {
            if ((this.SignHashCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SignHashCompleted(this, new SignHashCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Decrypt", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Decrypt(string CertificateID, string CertificatePIN, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] EncryptedData, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] DecryptedData, out string StatusMessage) {
            object[] results = this.Invoke("Decrypt", new object[] {
                        CertificateID,
                        CertificatePIN,
                        EncryptedData,
                        Params});
            DecryptedData = ((byte[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void DecryptAsync(string CertificateID, string CertificatePIN, byte[] EncryptedData, string Params) {
            this.DecryptAsync(CertificateID, CertificatePIN, EncryptedData, Params, null);
        }
        
        public void DecryptAsync(string CertificateID, string CertificatePIN, byte[] EncryptedData, string Params, object userState) {
            if ((this.DecryptOperationCompleted == null)) {
                this.DecryptOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDecryptOperationCompleted);
            }
            this.InvokeAsync("Decrypt", new object[] {
                        CertificateID,
                        CertificatePIN,
                        EncryptedData,
                        Params}, this.DecryptOperationCompleted, userState);
        }
        
        private void OnDecryptOperationCompleted(object arg) {
            if ((this.DecryptCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DecryptCompleted(this, new DecryptCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/GetCertProperty", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetCertProperty(string OrganizationID, string UserID, string CertificateID, string PropertyName, out string PropertyValue, out string StatusMessage) {
            object[] results = this.Invoke("GetCertProperty", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID,
                        PropertyName});
            PropertyValue = ((string)(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GetCertPropertyAsync(string OrganizationID, string UserID, string CertificateID, string PropertyName) {
            this.GetCertPropertyAsync(OrganizationID, UserID, CertificateID, PropertyName, null);
        }
        
        public void GetCertPropertyAsync(string OrganizationID, string UserID, string CertificateID, string PropertyName, object userState) {
            if ((this.GetCertPropertyOperationCompleted == null)) {
                this.GetCertPropertyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCertPropertyOperationCompleted);
            }
            this.InvokeAsync("GetCertProperty", new object[] {
                        OrganizationID,
                        UserID,
                        CertificateID,
                        PropertyName}, this.GetCertPropertyOperationCompleted, userState);
        }
        
        private void OnGetCertPropertyOperationCompleted(object arg) {
            if ((this.GetCertPropertyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCertPropertyCompleted(this, new GetCertPropertyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Validate", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Validate(string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] ExternalSignature, ValidationProperties Properties, string Params, out DocInfo Report, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] XMLReport, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] HTMLReport, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] PDFReport, out string StatusMessage) {
            object[] results = this.Invoke("Validate", new object[] {
                        FileName,
                        FileData,
                        FileType,
                        ExternalSignatureFileName,
                        ExternalSignature,
                        Properties,
                        Params});
            Report = ((DocInfo)(results[1]));
            XMLReport = ((byte[])(results[2]));
            HTMLReport = ((byte[])(results[3]));
            PDFReport = ((byte[])(results[4]));
            StatusMessage = ((string)(results[5]));
            return ((int)(results[0]));
        }
        
        public void ValidateAsync(string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, byte[] ExternalSignature, ValidationProperties Properties, string Params) {
            this.ValidateAsync(FileName, FileData, FileType, ExternalSignatureFileName, ExternalSignature, Properties, Params, null);
        }
        
        public void ValidateAsync(string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, byte[] ExternalSignature, ValidationProperties Properties, string Params, object userState) {
            if ((this.ValidateOperationCompleted == null)) {
                this.ValidateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateOperationCompleted);
            }
            this.InvokeAsync("Validate", new object[] {
                        FileName,
                        FileData,
                        FileType,
                        ExternalSignatureFileName,
                        ExternalSignature,
                        Properties,
                        Params}, this.ValidateOperationCompleted, userState);
        }
        
        private void OnValidateOperationCompleted(object arg) {
            if ((this.ValidateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ValidateCompleted(this, new ValidateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/ValidateCertificate", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ValidateCertificate(string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, QuameLor.Core.HSMService.DocType FileType, ValidationProperties Properties, string Params, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out CertificateValidationReport certificateValidationInfo, out string StatusMessage) {
            object[] results = this.Invoke("ValidateCertificate", new object[] {
                        FileName,
                        FileData,
                        FileType,
                        Properties,
                        Params});
            certificateValidationInfo = ((CertificateValidationReport)(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void ValidateCertificateAsync(string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, ValidationProperties Properties, string Params) {
            this.ValidateCertificateAsync(FileName, FileData, FileType, Properties, Params, null);
        }
        
        public void ValidateCertificateAsync(string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, ValidationProperties Properties, string Params, object userState) {
            if ((this.ValidateCertificateOperationCompleted == null)) {
                this.ValidateCertificateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateCertificateOperationCompleted);
            }
            this.InvokeAsync("ValidateCertificate", new object[] {
                        FileName,
                        FileData,
                        FileType,
                        Properties,
                        Params}, this.ValidateCertificateOperationCompleted, userState);
        }
        
        private void OnValidateCertificateOperationCompleted(object arg) {
            if ((this.ValidateCertificateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ValidateCertificateCompleted(this, new ValidateCertificateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Preserve_register", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Preserve_register(string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] ExternalSignature, SigValidityCondition SigValidityCondition, PreservationProperties Properties, string SortInfo, string UserComment, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OutputData, out DocEvidence PreservationInfo, out DocInfo DocInfo, out string StatusMessage) {
            object[] results = this.Invoke("Preserve_register", new object[] {
                        FileName,
                        FileData,
                        FileType,
                        ExternalSignatureFileName,
                        ExternalSignature,
                        SigValidityCondition,
                        Properties,
                        SortInfo,
                        UserComment,
                        Params});
            OutputData = ((byte[])(results[1]));
            PreservationInfo = ((DocEvidence)(results[2]));
            DocInfo = ((DocInfo)(results[3]));
            StatusMessage = ((string)(results[4]));
            return ((int)(results[0]));
        }
        
        public void Preserve_registerAsync(string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, byte[] ExternalSignature, SigValidityCondition SigValidityCondition, PreservationProperties Properties, string SortInfo, string UserComment, string Params) {
            this.Preserve_registerAsync(FileName, FileData, FileType, ExternalSignatureFileName, ExternalSignature, SigValidityCondition, Properties, SortInfo, UserComment, Params, null);
        }
        
        public void Preserve_registerAsync(string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, byte[] ExternalSignature, SigValidityCondition SigValidityCondition, PreservationProperties Properties, string SortInfo, string UserComment, string Params, object userState) {
            if ((this.Preserve_registerOperationCompleted == null)) {
                this.Preserve_registerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPreserve_registerOperationCompleted);
            }
            this.InvokeAsync("Preserve_register", new object[] {
                        FileName,
                        FileData,
                        FileType,
                        ExternalSignatureFileName,
                        ExternalSignature,
                        SigValidityCondition,
                        Properties,
                        SortInfo,
                        UserComment,
                        Params}, this.Preserve_registerOperationCompleted, userState);
        }
        
        private void OnPreserve_registerOperationCompleted(object arg) {
            if ((this.Preserve_registerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Preserve_registerCompleted(this, new Preserve_registerCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Preserve_update", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Preserve_update(string DocID, string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] ExternalSignature, PreservationProperties Properties, string SortInfo, string UserComment, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] OutputData, out DocEvidence PreservationInfo, out string StatusMessage) {
            object[] results = this.Invoke("Preserve_update", new object[] {
                        DocID,
                        FileName,
                        FileData,
                        FileType,
                        ExternalSignatureFileName,
                        ExternalSignature,
                        Properties,
                        SortInfo,
                        UserComment,
                        Params});
            OutputData = ((byte[])(results[1]));
            PreservationInfo = ((DocEvidence)(results[2]));
            StatusMessage = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        public void Preserve_updateAsync(string DocID, string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, byte[] ExternalSignature, PreservationProperties Properties, string SortInfo, string UserComment, string Params) {
            this.Preserve_updateAsync(DocID, FileName, FileData, FileType, ExternalSignatureFileName, ExternalSignature, Properties, SortInfo, UserComment, Params, null);
        }
        
        public void Preserve_updateAsync(string DocID, string FileName, byte[] FileData, QuameLor.Core.HSMService.DocType FileType, string ExternalSignatureFileName, byte[] ExternalSignature, PreservationProperties Properties, string SortInfo, string UserComment, string Params, object userState) {
            if ((this.Preserve_updateOperationCompleted == null)) {
                this.Preserve_updateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPreserve_updateOperationCompleted);
            }
            this.InvokeAsync("Preserve_update", new object[] {
                        DocID,
                        FileName,
                        FileData,
                        FileType,
                        ExternalSignatureFileName,
                        ExternalSignature,
                        Properties,
                        SortInfo,
                        UserComment,
                        Params}, this.Preserve_updateOperationCompleted, userState);
        }
        
        private void OnPreserve_updateOperationCompleted(object arg) {
            if ((this.Preserve_updateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Preserve_updateCompleted(this, new Preserve_updateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Preserve_getInfo", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Preserve_getInfo(string DocID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] ExternalSignature, string Params, GetInfoProperties Properties, out DocEvidence Report, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] XMLReport, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] HTMLReport, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] PDFReport, out string StatusMessage) {
            object[] results = this.Invoke("Preserve_getInfo", new object[] {
                        DocID,
                        FileData,
                        ExternalSignature,
                        Params,
                        Properties});
            Report = ((DocEvidence)(results[1]));
            XMLReport = ((byte[])(results[2]));
            HTMLReport = ((byte[])(results[3]));
            PDFReport = ((byte[])(results[4]));
            StatusMessage = ((string)(results[5]));
            return ((int)(results[0]));
        }
        
        public void Preserve_getInfoAsync(string DocID, byte[] FileData, byte[] ExternalSignature, string Params, GetInfoProperties Properties) {
            this.Preserve_getInfoAsync(DocID, FileData, ExternalSignature, Params, Properties, null);
        }
        
        public void Preserve_getInfoAsync(string DocID, byte[] FileData, byte[] ExternalSignature, string Params, GetInfoProperties Properties, object userState) {
            if ((this.Preserve_getInfoOperationCompleted == null)) {
                this.Preserve_getInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPreserve_getInfoOperationCompleted);
            }
            this.InvokeAsync("Preserve_getInfo", new object[] {
                        DocID,
                        FileData,
                        ExternalSignature,
                        Params,
                        Properties}, this.Preserve_getInfoOperationCompleted, userState);
        }
        
        private void OnPreserve_getInfoOperationCompleted(object arg) {
            if ((this.Preserve_getInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Preserve_getInfoCompleted(this, new Preserve_getInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Preserve_getForUpdate", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Preserve_getForUpdate(System.DateTime ExpirationLimit, string SortInfoMask, QuameLor.Core.HSMService.DocType FileType, int MaxResCount, [System.Xml.Serialization.XmlElementAttribute(DataType="integer")] string Offset, string Params, out string[] DocIDs, out string StatusMessage) {
            object[] results = this.Invoke("Preserve_getForUpdate", new object[] {
                        ExpirationLimit,
                        SortInfoMask,
                        FileType,
                        MaxResCount,
                        Offset,
                        Params});
            DocIDs = ((string[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void Preserve_getForUpdateAsync(System.DateTime ExpirationLimit, string SortInfoMask, QuameLor.Core.HSMService.DocType FileType, int MaxResCount, string Offset, string Params) {
            this.Preserve_getForUpdateAsync(ExpirationLimit, SortInfoMask, FileType, MaxResCount, Offset, Params, null);
        }
        
        public void Preserve_getForUpdateAsync(System.DateTime ExpirationLimit, string SortInfoMask, QuameLor.Core.HSMService.DocType FileType, int MaxResCount, string Offset, string Params, object userState) {
            if ((this.Preserve_getForUpdateOperationCompleted == null)) {
                this.Preserve_getForUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPreserve_getForUpdateOperationCompleted);
            }
            this.InvokeAsync("Preserve_getForUpdate", new object[] {
                        ExpirationLimit,
                        SortInfoMask,
                        FileType,
                        MaxResCount,
                        Offset,
                        Params}, this.Preserve_getForUpdateOperationCompleted, userState);
        }
        
        private void OnPreserve_getForUpdateOperationCompleted(object arg) {
            if ((this.Preserve_getForUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Preserve_getForUpdateCompleted(this, new Preserve_getForUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Preserve_unregister", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Preserve_unregister(string DocID, string Params, out string StatusMessage) {
            object[] results = this.Invoke("Preserve_unregister", new object[] {
                        DocID,
                        Params});
            StatusMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void Preserve_unregisterAsync(string DocID, string Params) {
            this.Preserve_unregisterAsync(DocID, Params, null);
        }
        
        public void Preserve_unregisterAsync(string DocID, string Params, object userState) {
            if ((this.Preserve_unregisterOperationCompleted == null)) {
                this.Preserve_unregisterOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPreserve_unregisterOperationCompleted);
            }
            this.InvokeAsync("Preserve_unregister", new object[] {
                        DocID,
                        Params}, this.Preserve_unregisterOperationCompleted, userState);
        }
        
        private void OnPreserve_unregisterOperationCompleted(object arg) {
            if ((this.Preserve_unregisterCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Preserve_unregisterCompleted(this, new Preserve_unregisterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Seal", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Seal(string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, QuameLor.Core.HSMService.DocType FileType, string CertificateID, string PrivateKeyPIN, SignatureType SignatureType, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string StatusMessage) {
            object[] results = this.Invoke("Seal", new object[] {
                        FileName,
                        Input,
                        FileType,
                        CertificateID,
                        PrivateKeyPIN,
                        SignatureType,
                        Params});
            Output = ((byte[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void SealAsync(string FileName, byte[] Input, QuameLor.Core.HSMService.DocType FileType, string CertificateID, string PrivateKeyPIN, SignatureType SignatureType, string Params) {
            this.SealAsync(FileName, Input, FileType, CertificateID, PrivateKeyPIN, SignatureType, Params, null);
        }
        
        public void SealAsync(string FileName, byte[] Input, QuameLor.Core.HSMService.DocType FileType, string CertificateID, string PrivateKeyPIN, SignatureType SignatureType, string Params, object userState) {
            if ((this.SealOperationCompleted == null)) {
                this.SealOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSealOperationCompleted);
            }
            this.InvokeAsync("Seal", new object[] {
                        FileName,
                        Input,
                        FileType,
                        CertificateID,
                        PrivateKeyPIN,
                        SignatureType,
                        Params}, this.SealOperationCompleted, userState);
        }
        
        private void OnSealOperationCompleted(object arg) {
            if ((this.SealCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SealCompleted(this, new SealCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/SealEx", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SealEx(string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, QuameLor.Core.HSMService.DocType FileType, string CertificateID, string PrivateKeyPIN, SignatureType SignatureType, string Params, Param[] ParamsEx, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string StatusMessage) {
            object[] results = this.Invoke("SealEx", new object[] {
                        FileName,
                        Input,
                        FileType,
                        CertificateID,
                        PrivateKeyPIN,
                        SignatureType,
                        Params,
                        ParamsEx});
            Output = ((byte[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void SealExAsync(string FileName, byte[] Input, QuameLor.Core.HSMService.DocType FileType, string CertificateID, string PrivateKeyPIN, SignatureType SignatureType, string Params, Param[] ParamsEx) {
            this.SealExAsync(FileName, Input, FileType, CertificateID, PrivateKeyPIN, SignatureType, Params, ParamsEx, null);
        }
        
        public void SealExAsync(string FileName, byte[] Input, QuameLor.Core.HSMService.DocType FileType, string CertificateID, string PrivateKeyPIN, SignatureType SignatureType, string Params, Param[] ParamsEx, object userState) {
            if ((this.SealExOperationCompleted == null)) {
                this.SealExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSealExOperationCompleted);
            }
            this.InvokeAsync("SealEx", new object[] {
                        FileName,
                        Input,
                        FileType,
                        CertificateID,
                        PrivateKeyPIN,
                        SignatureType,
                        Params,
                        ParamsEx}, this.SealExOperationCompleted, userState);
        }
        
        private void OnSealExOperationCompleted(object arg) {
            if ((this.SealExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SealExCompleted(this, new SealExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/Timestamp", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int Timestamp(string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Input, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] ExternalSignature, QuameLor.Core.HSMService.DocType FileType, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<bool> ForRegistration, string Params, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] Output, out string StatusMessage) {
            object[] results = this.Invoke("Timestamp", new object[] {
                        FileName,
                        Input,
                        ExternalSignature,
                        FileType,
                        ForRegistration,
                        Params});
            Output = ((byte[])(results[1]));
            StatusMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void TimestampAsync(string FileName, byte[] Input, byte[] ExternalSignature, QuameLor.Core.HSMService.DocType FileType, System.Nullable<bool> ForRegistration, string Params) {
            this.TimestampAsync(FileName, Input, ExternalSignature, FileType, ForRegistration, Params, null);
        }
        
        public void TimestampAsync(string FileName, byte[] Input, byte[] ExternalSignature, QuameLor.Core.HSMService.DocType FileType, System.Nullable<bool> ForRegistration, string Params, object userState) {
            if ((this.TimestampOperationCompleted == null)) {
                this.TimestampOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTimestampOperationCompleted);
            }
            this.InvokeAsync("Timestamp", new object[] {
                        FileName,
                        Input,
                        ExternalSignature,
                        FileType,
                        ForRegistration,
                        Params}, this.TimestampOperationCompleted, userState);
        }
        
        private void OnTimestampOperationCompleted(object arg) {
            if ((this.TimestampCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TimestampCompleted(this, new TimestampCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/lansatro/GetVersionInfo", RequestNamespace="http://vendor.example/lansatro/", ResponseNamespace="http://vendor.example/lansatro/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetVersionInfo() {
            object[] results = this.Invoke("GetVersionInfo", new object[0]);
            return ((string)(results[0]));
        }
        
        public void GetVersionInfoAsync() {
            this.GetVersionInfoAsync(null);
        }
        
        public void GetVersionInfoAsync(object userState) {
            if ((this.GetVersionInfoOperationCompleted == null)) {
                this.GetVersionInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionInfoOperationCompleted);
            }
            this.InvokeAsync("GetVersionInfo", new object[0], this.GetVersionInfoOperationCompleted, userState);
        }
        
        private void OnGetVersionInfoOperationCompleted(object arg) {
            if ((this.GetVersionInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVersionInfoCompleted(this, new GetVersionInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
