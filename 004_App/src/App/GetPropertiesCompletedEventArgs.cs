namespace App {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetPropertiesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetPropertiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int TotalCount {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4820)]));
            }
        }
        
        public LoginAgent.LTDWSReference.Property[] Properties {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LTDWSReference.Property[])(this.results[DataReader.ReadInt32(4824)]));
            }
        }
        
        public string Status {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4828)]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConvertPdfCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ConvertPdfCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public LoginAgent.LTDWSReference.ConvertPdfResult Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LTDWSReference.ConvertPdfResult)(this.results[DataReader.ReadInt32(4832)]));
            }
        }

        public string StatusText {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4836)]));
            }
        }

        public byte[] PdfData {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4840)]));
            }
        }
    }
}
