#pragma warning disable 1591

namespace QuameLor.FACWebServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="FACServicesSoap", Namespace="http://www.602.com/fasservices")]
    public partial class FACServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback operationCallback01;
        private System.Threading.SendOrPostCallback operationCallback02;
        private System.Threading.SendOrPostCallback operationCallback03;
        private System.Threading.SendOrPostCallback operationCallback04;
        private System.Threading.SendOrPostCallback operationCallback05;
        private System.Threading.SendOrPostCallback operationCallback06;
        private System.Threading.SendOrPostCallback operationCallback07;
        private System.Threading.SendOrPostCallback operationCallback08;
        private System.Threading.SendOrPostCallback operationCallback09;
        private System.Threading.SendOrPostCallback operationCallback10;
        private System.Threading.SendOrPostCallback operationCallback11;
        private System.Threading.SendOrPostCallback operationCallback12;
        private System.Threading.SendOrPostCallback operationCallback13;
        private System.Threading.SendOrPostCallback operationCallback14;
        private System.Threading.SendOrPostCallback operationCallback15;
        private System.Threading.SendOrPostCallback operationCallback16;
        private System.Threading.SendOrPostCallback operationCallback17;
        private System.Threading.SendOrPostCallback operationCallback18;
        private System.Threading.SendOrPostCallback operationCallback19;
        private System.Threading.SendOrPostCallback operationCallback20;
        private System.Threading.SendOrPostCallback operationCallback21;
        private System.Threading.SendOrPostCallback operationCallback22;
        private System.Threading.SendOrPostCallback operationCallback23;
        private System.Threading.SendOrPostCallback operationCallback24;
        private System.Threading.SendOrPostCallback operationCallback25;
        private System.Threading.SendOrPostCallback operationCallback26;
        private System.Threading.SendOrPostCallback operationCallback27;
        private System.Threading.SendOrPostCallback operationCallback28;
        private System.Threading.SendOrPostCallback operationCallback29;
        private System.Threading.SendOrPostCallback operationCallback30;
        private System.Threading.SendOrPostCallback operationCallback31;
        private System.Threading.SendOrPostCallback operationCallback32;
        private System.Threading.SendOrPostCallback operationCallback33;
        private System.Threading.SendOrPostCallback operationCallback34;
        private System.Threading.SendOrPostCallback operationCallback35;
        private System.Threading.SendOrPostCallback operationCallback36;
        private System.Threading.SendOrPostCallback operationCallback37;
        private System.Threading.SendOrPostCallback operationCallback38;
        private System.Threading.SendOrPostCallback operationCallback39;
        private System.Threading.SendOrPostCallback operationCallback40;
        private System.Threading.SendOrPostCallback operationCallback41;
        private System.Threading.SendOrPostCallback operationCallback42;
        private System.Threading.SendOrPostCallback operationCallback43;
        private System.Threading.SendOrPostCallback operationCallback44;
        private System.Threading.SendOrPostCallback operationCallback45;
        private System.Threading.SendOrPostCallback operationCallback46;
        private System.Threading.SendOrPostCallback operationCallback47;
        private System.Threading.SendOrPostCallback operationCallback48;
        private System.Threading.SendOrPostCallback operationCallback49;
        private System.Threading.SendOrPostCallback operationCallback50;
        private System.Threading.SendOrPostCallback operationCallback51;
        private System.Threading.SendOrPostCallback operationCallback52;
        private System.Threading.SendOrPostCallback operationCallback53;
        private System.Threading.SendOrPostCallback operationCallback54;
        private System.Threading.SendOrPostCallback operationCallback55;
        private System.Threading.SendOrPostCallback operationCallback56;
        private System.Threading.SendOrPostCallback operationCallback57;
        private System.Threading.SendOrPostCallback operationCallback58;
        private System.Threading.SendOrPostCallback operationCallback59;
        private bool useDefaultCredentialsSetByUser;
        private global::DocumentSigning.ServiceOperationHandler01 operationHandler01;
        private global::DocumentSigning.ServiceOperationHandler02 operationHandler02;
        private global::DocumentSigning.ValidationPassedHandler operationHandler03;
        private global::DocumentSigning.ServiceOperationHandler04 operationHandler04;
        private global::DocumentSigning.ServiceOperationHandler05 operationHandler05;
        private global::DocumentSigning.SessionEndedHandler operationHandler06;
        private global::DocumentSigning.SessionStartedHandler operationHandler07;
        private global::DocumentSigning.CacheHitHandler operationHandler08;
        private global::DocumentSigning.ServiceOperationHandler09 operationHandler09;
        private global::DocumentSigning.ServiceOperationHandler10 operationHandler10;
        private global::DocumentSigning.SaveCompletedHandler operationHandler11;
        private global::DocumentSigning.ValidationFailedHandler operationHandler12;
        private global::DocumentSigning.ServiceOperationHandler13 operationHandler13;
        private global::DocumentSigning.ServiceOperationHandler14 operationHandler14;
        private global::DocumentSigning.DownloadCompletedHandler operationHandler15;
        private global::DocumentSigning.ServiceOperationHandler16 operationHandler16;
        private global::DocumentSigning.ItemRemovedHandler operationHandler17;
        private global::DocumentSigning.ServiceOperationHandler18 operationHandler18;
        private global::DocumentSigning.ServiceOperationHandler19 operationHandler19;
        private global::DocumentSigning.ServiceOperationHandler20 operationHandler20;
        private global::DocumentSigning.ServiceOperationHandler21 operationHandler21;
        private global::DocumentSigning.ServiceOperationHandler22 operationHandler22;
        private global::DocumentSigning.ServiceOperationHandler23 operationHandler23;
        private global::DocumentSigning.ServiceOperationHandler24 operationHandler24;
        private global::DocumentSigning.ServiceOperationHandler25 operationHandler25;
        private global::DocumentSigning.ServiceOperationHandler26 operationHandler26;
        private global::DocumentSigning.ConnectionClosedHandler operationHandler27;
        private global::DocumentSigning.ServiceOperationHandler28 operationHandler28;
        private global::DocumentSigning.ServiceOperationHandler29 operationHandler29;
        private global::DocumentSigning.ServiceOperationHandler30 operationHandler30;
        private global::DocumentSigning.ServiceOperationHandler31 operationHandler31;
        private global::DocumentSigning.UploadCompletedHandler operationHandler32;
        private global::DocumentSigning.ServiceOperationHandler33 operationHandler33;
        private global::DocumentSigning.ServiceOperationHandler34 operationHandler34;
        private global::DocumentSigning.ServiceOperationHandler35 operationHandler35;
        private global::DocumentSigning.ServiceOperationHandler36 operationHandler36;
        private global::DocumentSigning.ServiceOperationHandler37 operationHandler37;
        private global::DocumentSigning.ServiceOperationHandler38 operationHandler38;
        private global::DocumentSigning.ServiceOperationHandler39 operationHandler39;
        private global::DocumentSigning.ServiceOperationHandler40 operationHandler40;
        private global::DocumentSigning.DownloadStartedHandler operationHandler41;
        private global::DocumentSigning.UploadStartedHandler operationHandler42;
        private global::DocumentSigning.ServiceOperationHandler43 operationHandler43;
        private global::DocumentSigning.PageRenderedHandler operationHandler44;
        private global::DocumentSigning.ResetHandler operationHandler45;
        private global::DocumentSigning.ConnectionOpenedHandler operationHandler46;
        private global::DocumentSigning.ServiceOperationHandler47 operationHandler47;
        private global::DocumentSigning.ServiceOperationHandler48 operationHandler48;
        private global::DocumentSigning.ServiceOperationHandler49 operationHandler49;
        private global::DocumentSigning.ServiceOperationHandler50 operationHandler50;
        private global::DocumentSigning.ServiceOperationHandler51 operationHandler51;
        private global::DocumentSigning.ServiceOperationHandler52 operationHandler52;
        private global::DocumentSigning.ServiceOperationHandler53 operationHandler53;
        private global::DocumentSigning.ServiceOperationHandler54 operationHandler54;
        private global::DocumentSigning.PageRequestedHandler operationHandler55;
        private global::DocumentSigning.ServiceOperationHandler56 operationHandler56;
        private global::DocumentSigning.ItemAddedHandler operationHandler57;
        private global::DocumentSigning.CancelRequestedHandler operationHandler58;
        private global::DocumentSigning.ItemUpdatedHandler operationHandler59;

        public FACServices() {
            this.ServiceUrl = global::QuameLor.Properties.Settings.Default.Long_Term_Docs_Signer_FACWebServiceNew_FACServices;
            if ((this.IsLocalFileSystemWebService(this.ServiceUrl) == true)) {
                this.DefaultCredentialsEnabled = true;
                this.useDefaultCredentialsSetByUser = false;
            }
            else {
                this.useDefaultCredentialsSetByUser = true;
            }
        }

        public string ServiceUrl {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetByUser == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public bool DefaultCredentialsEnabled {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetByUser = true;
            }
        }

        public event global::DocumentSigning.ServiceOperationHandler01 OperationCompleted01 {
            add {
                this.operationHandler01 += value;
            }
            remove {
                this.operationHandler01 -= value;
            }
        }

        public event global::DocumentSigning.ServiceOperationHandler02 OperationCompleted02 {
            add {
                this.operationHandler02 += value;
            }
            remove {
                this.operationHandler02 -= value;
            }
        }

        public event global::DocumentSigning.ValidationPassedHandler OperationCompleted03 {
            add {
                this.operationHandler03 += value;
            }
            remove {
                this.operationHandler03 -= value;
            }
        }

        public event global::DocumentSigning.ServiceOperationHandler04 OperationCompleted04 {
            add {
                this.operationHandler04 += value;
            }
            remove {
                this.operationHandler04 -= value;
            }
        }

        public event global::DocumentSigning.ServiceOperationHandler05 OperationCompleted05 {
            add {
                this.operationHandler05 += value;
            }
            remove {
                this.operationHandler05 -= value;
            }
        }

        public event global::DocumentSigning.SessionEndedHandler OperationCompleted06 {
            add {
                this.operationHandler06 += value;
            }
            remove {
                this.operationHandler06 -= value;
            }
        }

        public event global::DocumentSigning.SessionStartedHandler OperationCompleted07 {
            add {
                this.operationHandler07 += value;
            }
            remove {
                this.operationHandler07 -= value;
            }
        }

        public event global::DocumentSigning.CacheHitHandler OperationCompleted08 {
            add {
                this.operationHandler08 += value;
            }
            remove {
                this.operationHandler08 -= value;
            }
        }

        public event global::DocumentSigning.ServiceOperationHandler09 OperationCompleted09 {
            add {
                this.operationHandler09 += value;
            }
            remove {
                this.operationHandler09 -= value;
            }
        }

        public event global::DocumentSigning.ServiceOperationHandler10 OperationCompleted10 {
            add {
                this.operationHandler10 += value;
            }
            remove {
                this.operationHandler10 -= value;
            }
        }

        public event global::DocumentSigning.SaveCompletedHandler OperationCompleted11 {
            add {
                this.operationHandler11 += value;
            }
            remove {
                this.operationHandler11 -= value;
            }
        }
    }
}

#pragma warning restore 1591
