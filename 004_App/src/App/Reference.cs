using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace App {
    
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CertInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CertInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2460)]));
            }
        }
        
        /// <remarks/>
        public LoginAgent.LansaTroWSReference.PKCS11CertInfo2[] CertInfos {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LansaTroWSReference.PKCS11CertInfo2[])(this.results[DataReader.ReadInt32(2464)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2468)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class FileDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal FileDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2472)]));
            }
        }
        
        /// <remarks/>
        public byte[] FileContent {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2476)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2480)]));
            }
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SignedDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SignedDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2484)]));
            }
        }
        
        /// <remarks/>
        public byte[] SignedContent {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2488)]));
            }
        }
        
        /// <remarks/>
        public byte[] SignatureValue {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2492)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2496)]));
            }
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class HashCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal HashCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2500)]));
            }
        }
        
        /// <remarks/>
        public byte[] HashValue {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2504)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2508)]));
            }
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SignatureCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SignatureCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2512)]));
            }
        }
        
        /// <remarks/>
        public byte[] Signature {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2516)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2520)]));
            }
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class TextCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal TextCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2524)]));
            }
        }
        
        /// <remarks/>
        public string Identifier {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2528)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2532)]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReferenceCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ReferenceCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2536)]));
            }
        }
        
        /// <remarks/>
        public string Reference {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2540)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2544)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DocumentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DocumentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2548)]));
            }
        }
        
        /// <remarks/>
        public LoginAgent.LansaTroWSReference.DocInfo DocumentInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LansaTroWSReference.DocInfo)(this.results[DataReader.ReadInt32(2552)]));
            }
        }
        
        /// <remarks/>
        public byte[] DocumentContent {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2556)]));
            }
        }
        
        /// <remarks/>
        public byte[] DocumentDigest {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2560)]));
            }
        }
        
        /// <remarks/>
        public byte[] DocumentHash {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2564)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2568)]));
            }
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ValidationCompletedEventArgs2 : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ValidationCompletedEventArgs2(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2572)]));
            }
        }
        
        /// <remarks/>
        public LoginAgent.LansaTroWSReference.CertificateValidationReport ValidationReport {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LansaTroWSReference.CertificateValidationReport)(this.results[DataReader.ReadInt32(2576)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2580)]));
            }
        }
    }
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DocEvidenceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DocEvidenceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2584)]));
            }
        }
        
        /// <remarks/>
        public byte[] EvidenceContent {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2588)]));
            }
        }
        
        /// <remarks/>
        public LoginAgent.LansaTroWSReference.DocEvidence DocumentEvidence {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LansaTroWSReference.DocEvidence)(this.results[DataReader.ReadInt32(2592)]));
            }
        }
        
        /// <remarks/>
        public LoginAgent.LansaTroWSReference.DocInfo DocumentInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LansaTroWSReference.DocInfo)(this.results[DataReader.ReadInt32(2596)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2600)]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EvidenceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal EvidenceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2604)]));
            }
        }
        
        /// <remarks/>
        public byte[] EvidenceContent {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2608)]));
            }
        }
        
        /// <remarks/>
        public LoginAgent.LansaTroWSReference.DocEvidence DocumentEvidence {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LansaTroWSReference.DocEvidence)(this.results[DataReader.ReadInt32(2612)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2616)]));
            }
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EvidenceDocCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal EvidenceDocCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2620)]));
            }
        }
        
        /// <remarks/>
        public LoginAgent.LansaTroWSReference.DocEvidence DocumentEvidence {
            get {
                this.RaiseExceptionIfNecessary();
                return ((LoginAgent.LansaTroWSReference.DocEvidence)(this.results[DataReader.ReadInt32(2624)]));
            }
        }
        
        /// <remarks/>
        public byte[] DocumentContent {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2628)]));
            }
        }
        
        /// <remarks/>
        public byte[] DocumentDigest {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2632)]));
            }
        }
        
        /// <remarks/>
        public byte[] DocumentHash {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[DataReader.ReadInt32(2636)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2640)]));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9221.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class StringListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal StringListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int ResultCode {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[DataReader.ReadInt32(2644)]));
            }
        }
        
        /// <remarks/>
        public string[] Values {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[DataReader.ReadInt32(2648)]));
            }
        }
        
        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[DataReader.ReadInt32(2652)]));
            }
        }
    }
}
