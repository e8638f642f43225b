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
    public class CreateRenewRequestCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateRenewRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public string RequestText {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public byte[] PKCS10Request {
            get {
                base.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[2]));
            }
        }
        
        public string ModuleSerial {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        public string CardSerial {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }
        
        public string NewCertificateID {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
        
        public byte[] SubjectKeyID {
            get {
                base.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[6]));
            }
        }
        
        public byte[] SignedCSR {
            get {
                base.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[7]));
            }
        }
        
        public byte[] SignedRenewRequest {
            get {
                base.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[8]));
            }
        }
        
        public string StatusMessage {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[9]));
            }
        }
    }
}
