#pragma warning disable 1591

namespace App
{
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CountNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CountNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Id {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2656)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2660)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CountDataNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CountDataNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Id {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2664)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2668)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2672)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CountBytesTextCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CountBytesTextCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Id {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2676)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2680)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2684)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IdBytesTextCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal IdBytesTextCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Id {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2688)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2692)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2696)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TextCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal TextCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Text {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2700)]));
            }
        }
    }
}

#pragma warning restore 1591
