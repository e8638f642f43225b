namespace App {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ImageDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ImageDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4648)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4652)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4656)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class KzmuConversionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal KzmuConversionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4660)]));
            }
        }
        
        /// <remarks/>
        public global::LoginAgent.LTDWSReference.KzmuConversionResult Conversion {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::LoginAgent.LTDWSReference.KzmuConversionResult)(this.results[DataReader.ReadInt32(4664)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class KzmuConversionDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal KzmuConversionDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4668)]));
            }
        }
        
        /// <remarks/>
        public global::LoginAgent.LTDWSReference.KzmuConversionResult Conversion {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::LoginAgent.LTDWSReference.KzmuConversionResult)(this.results[DataReader.ReadInt32(4672)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4676)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StringPairCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal StringPairCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4680)]));
            }
        }
        
        /// <remarks/>
        public string Title {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4684)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4688)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StringCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal StringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4692)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TextCompletedEventArgs3 : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal TextCompletedEventArgs3(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4696)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LookupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LookupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4700)]));
            }
        }
        
        /// <remarks/>
        public string Title {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4704)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4708)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReferenceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ReferenceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4712)]));
            }
        }
        
        /// <remarks/>
        public string Title {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4716)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4720)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BarcodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal BarcodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4724)]));
            }
        }
        
        /// <remarks/>
        public global::LoginAgent.LTDWSReference.BarcodeInfo Barcode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::LoginAgent.LTDWSReference.BarcodeInfo)(this.results[DataReader.ReadInt32(4728)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4732)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StringListCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal StringListCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4736)]));
            }
        }
        
        /// <remarks/>
        public string[] Items {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[DataReader.ReadInt32(4740)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4744)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FileDataCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal FileDataCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4748)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4752)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4756)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ContentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ContentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4760)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4764)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4768)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ArchiveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ArchiveCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4772)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4776)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4780)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SignatureCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SignatureCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4784)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4788)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4792)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FlagDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal FlagDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[DataReader.ReadInt32(4796)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4800)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4804)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ChecksumCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ChecksumCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(4808)]));
            }
        }
        
        /// <remarks/>
        public byte[] Data {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(4812)]));
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(4816)]));
            }
        }
    }
}
