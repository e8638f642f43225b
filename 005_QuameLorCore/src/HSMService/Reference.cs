/*
 * Holds the outcomes of asynchronous web service calls, with one result class per operation, each
 * deriving from AsyncCompletedEventArgs. Each class keeps the object array handed to its internal
 * constructor and exposes every slot through a typed, read-only property that casts a fixed index.
 * Each getter first calls RaiseExceptionIfNecessary, so reading any value after a failed or
 * cancelled call throws instead of returning data. Slot 0 holds Result, an int everywhere except
 * the version-info class, where it is a string. Where a status message exists it sits in the last
 * slot. Whoever fills the array must use exactly the order these indices expect.
 */
namespace QuameLor.Core.HSMService {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ListCertsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Positional payload. Index 0 is the return code, 1 the certificate list and 2 the status
        /// text, and every getter below depends on this layout.
        /// </summary>
        private object[] results;
        
        /// <summary>
        /// The constructor is internal, so only code in this assembly can build one. Exception,
        /// cancelled and userState go to the base class, which exposes them as Error, Cancelled and
        /// UserState and uses them in RaiseExceptionIfNecessary.
        /// </summary>
        internal ListCertsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// This is the raw return code from slot 0. Nothing in this class interprets or checks its
        /// value.
        /// </summary>
        public int Result {
            get {
                // RaiseExceptionIfNecessary throws a TargetInvocationException wrapping Error when
                // the call failed, and an InvalidOperationException when it was cancelled. Because
                // the check comes first, neither case reaches the array read below.
                this.RaiseExceptionIfNecessary();
                // This is an unboxing cast, so slot 0 must hold a boxed int. A null slot throws
                // NullReferenceException and a boxed value of another type throws
                // InvalidCastException.
                return ((int)(this.results[0]));
            }
        }
        
        public PKCS11CertInfo[] CertList {
            get {
                this.RaiseExceptionIfNecessary();
                // A reference cast lets null through, so callers may get a null array as well as
                // an empty one. The array is returned by reference, not copied.
                return ((PKCS11CertInfo[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                // The status text in the last slot is returned unchanged, and it is null if the
                // array holds null there.
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ListCerts2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Same three-slot layout as ListCertsCompletedEventArgs: return code, list, status. Only
        /// the element type of slot 1 differs.
        /// </summary>
        private object[] results;
        
        internal ListCerts2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public PKCS11CertInfo2[] CertList {
            get {
                this.RaiseExceptionIfNecessary();
                // The cast names PKCS11CertInfo2[], so slot 1 must hold an array assignable to
                // that type, or InvalidCastException is thrown.
                return ((PKCS11CertInfo2[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetCertificateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots: return code, certificate bytes, status text.
        /// </summary>
        private object[] results;
        
        internal GetCertificateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] X509Certificate {
            get {
                this.RaiseExceptionIfNecessary();
                // The bytes come back exactly as stored, with no parsing or copy. A caller that
                // modifies the array changes what later reads of this property return.
                return ((byte[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SignHashCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Four slots: return code, output bytes, signing certificate bytes, then status text at
        /// index 3. That is one position further along than in the three-slot classes.
        /// </summary>
        private object[] results;
        
        internal SignHashCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] Output {
            get {
                this.RaiseExceptionIfNecessary();
                // Output and SigningCert are both byte arrays in neighbouring slots. Swapping
                // their order in the array would go unnoticed by the casts and hand each getter
                // the other's data.
                return ((byte[])(this.results[1]));
            }
        }
        
        public byte[] SigningCert {
            get {
                this.RaiseExceptionIfNecessary();
                // The certificate bytes come from slot 2, separate from Output in slot 1.
                return ((byte[])(this.results[2]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                // Index 3, not 2, because the signing certificate occupies slot 2. Reading slot 2
                // here would fail the string cast, since that slot holds a byte array.
                return ((string)(this.results[3]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DecryptCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots: return code, decrypted bytes, status text.
        /// </summary>
        private object[] results;
        
        internal DecryptCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        /// <summary>
        /// The cancel and error check runs first, so a call that ended with an error or
        /// cancellation exposes nothing from slot 1 through this property.
        /// </summary>
        public byte[] DecryptedData {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetCertPropertyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots: return code, a string value in slot 1, status text in slot 2.
        /// </summary>
        private object[] results;
        
        internal GetCertPropertyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        /// <summary>
        /// Slot 1 is a string here rather than a byte array. Null or empty strings pass through
        /// unchanged.
        /// </summary>
        public string PropertyValue {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ValidateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Six slots: return code, the DocInfo report object, XML, HTML and PDF report bytes, then
        /// status text at index 5.
        /// </summary>
        private object[] results;
        
        internal ValidateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        /// <summary>
        /// This getter reads the structured report object from slot 1. The three formatted reports
        /// that follow are separate slots, not derived from it.
        /// </summary>
        public DocInfo Report {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DocInfo)(this.results[1]));
            }
        }
        
        /// <summary>
        /// The three report formats occupy slots 2, 3 and 4 in that order. Each getter reads only
        /// its own slot, so one format being null does not affect the others.
        /// </summary>
        public byte[] XMLReport {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[2]));
            }
        }
        
        public byte[] HTMLReport {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[3]));
            }
        }
        
        /// <summary>
        /// The PDF bytes come from slot 4, the last data slot before the status text.
        /// </summary>
        public byte[] PDFReport {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[4]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                // The status text is at index 5 because five value slots precede it.
                return ((string)(this.results[5]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ValidateCertificateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots: return code, the certificate validation report, status text.
        /// </summary>
        private object[] results;
        
        internal ValidateCertificateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        /// <summary>
        /// This reads slot 1 and casts it to CertificateValidationReport. A null slot yields null
        /// rather than throwing.
        /// </summary>
        public CertificateValidationReport certificateValidationInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CertificateValidationReport)(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Preserve_registerCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Five slots: return code, output bytes, preservation evidence, document info, then status
        /// text at index 4.
        /// </summary>
        private object[] results;
        
        internal Preserve_registerCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] OutputData {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
        
        /// <summary>
        /// The evidence object comes from slot 2, after the output bytes.
        /// </summary>
        public DocEvidence PreservationInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DocEvidence)(this.results[2]));
            }
        }
        
        /// <summary>
        /// The document info object comes from slot 3. It is the only slot this class has beyond
        /// what Preserve_updateCompletedEventArgs carries.
        /// </summary>
        public DocInfo DocInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DocInfo)(this.results[3]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                // The status text is at index 4 because four value slots precede it.
                return ((string)(this.results[4]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Preserve_updateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Four slots: return code, output bytes, evidence, then status text at index 3. This is
        /// the register layout without the document info slot.
        /// </summary>
        private object[] results;
        
        internal Preserve_updateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] OutputData {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
        
        public DocEvidence PreservationInfo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((DocEvidence)(this.results[2]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                // Index 3 here, not 4 as in Preserve_registerCompletedEventArgs, because this
                // class has no document info slot.
                return ((string)(this.results[3]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Preserve_getInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Same six-slot shape as ValidateCompletedEventArgs, but slot 1 holds a DocEvidence rather
        /// than a DocInfo.
        /// </summary>
        private object[] results;
        
        internal Preserve_getInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public DocEvidence Report {
            get {
                this.RaiseExceptionIfNecessary();
                // The cast expects DocEvidence in slot 1. A DocInfo placed there by analogy with
                // the validation result would fail the cast unless assignable.
                return ((DocEvidence)(this.results[1]));
            }
        }
        
        public byte[] XMLReport {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[2]));
            }
        }
        
        public byte[] HTMLReport {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[3]));
            }
        }
        
        public byte[] PDFReport {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[4]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Preserve_getForUpdateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots: return code, an array of identifier strings, status text.
        /// </summary>
        private object[] results;
        
        internal Preserve_getForUpdateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public string[] DocIDs {
            get {
                this.RaiseExceptionIfNecessary();
                // The identifier array comes back as stored. Its length is whatever the service
                // returned, including zero, and it may also be null.
                return ((string[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Preserve_unregisterCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only two slots: the return code and the status text. This operation carries no other
        /// payload.
        /// </summary>
        private object[] results;
        
        internal Preserve_unregisterCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                // The status text is at index 1 here because no value slot sits between it and the
                // return code.
                return ((string)(this.results[1]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SealCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Three slots: return code, output bytes, status text. SealExCompletedEventArgs and
        /// TimestampCompletedEventArgs use this same layout.
        /// </summary>
        private object[] results;
        
        internal SealCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] Output {
            get {
                this.RaiseExceptionIfNecessary();
                // The output bytes are returned by reference from slot 1, and they are null if the
                // array held null there.
                return ((byte[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class SealExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Same three-slot layout as SealCompletedEventArgs: return code, output bytes, status
        /// text.
        /// </summary>
        private object[] results;
        
        internal SealExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] Output {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class TimestampCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Same three-slot layout as SealCompletedEventArgs: return code, output bytes, status
        /// text.
        /// </summary>
        private object[] results;
        
        internal TimestampCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public byte[] Output {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }
        
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetVersionInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// A single slot holds the whole result, and there is no separate status message.
        /// </summary>
        private object[] results;
        
        internal GetVersionInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Unlike every other class here, Result is a string. The cast is therefore a reference
        /// conversion, and a null slot yields null instead of throwing.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
