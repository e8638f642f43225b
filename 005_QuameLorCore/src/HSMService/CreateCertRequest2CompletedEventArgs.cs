namespace QuameLor.Core.HSMService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class CreateCertRequest2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateCertRequest2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] PKCS10Request {
            get {
                base.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
        
        public string ModuleSerial {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        public string CardSerial {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        public string CertificateID {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }
        
        public byte[] SubjectKeyID {
            get {
                base.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[5]));
            }
        }
        
        public byte[] SignedCSR {
            get {
                base.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[6]));
            }
        }
        
        public KeyParams KeyParams {
            get {
                base.RaiseExceptionIfNecessary();
                return ((KeyParams)(this.results[7]));
            }
        }
        
        public string StatusMessage {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[8]));
            }
        }
    }
}
