// Completion arguments of the LansaTro (QWS/TSP) web service operations that the login agent's web
// reference lacks, joined from their copies in QuameLor.Core.HSMService (002_QuameLor,
// 005_QuameLorCore) under the names this reference's TSPWebService uses.
#pragma warning disable 1591

namespace App {
    using LoginAgent.LansaTroWSReference;

    // CreateCertRequest2CompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SignDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal SignDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public byte[] PKCS10Request {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[1]));
            }
        }

        /// <remarks/>
        public string ModuleSerial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }

        /// <remarks/>
        public string CardSerial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }

        /// <remarks/>
        public string CertificateID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }

        /// <remarks/>
        public byte[] SubjectKeyID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[5]));
            }
        }

        /// <remarks/>
        public byte[] SignedCSR {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[6]));
            }
        }

        /// <remarks/>
        public KeyParams KeyParams {
            get {
                this.RaiseExceptionIfNecessary();
                return ((KeyParams)(this.results[7]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[8]));
            }
        }
    }

    // CreateRenewRequestCompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SignFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal SignFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public string RequestText {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        /// <remarks/>
        public byte[] PKCS10Request {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[2]));
            }
        }

        /// <remarks/>
        public string ModuleSerial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }

        /// <remarks/>
        public string CardSerial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }

        /// <remarks/>
        public string NewCertificateID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }

        /// <remarks/>
        public byte[] SubjectKeyID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[6]));
            }
        }

        /// <remarks/>
        public byte[] SignedCSR {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[7]));
            }
        }

        /// <remarks/>
        public byte[] SignedRenewRequest {
            get {
                this.RaiseExceptionIfNecessary();
                return ((byte[])(this.results[8]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[9]));
            }
        }
    }

    // ImportCertCompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ValidateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal ValidateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public string CertificateID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }

    // CreateOrganizationCompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal StatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }

    // CreateCertCompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CertificateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal CertificateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public string CertificateID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }

    // RenewCertCompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TimestampCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal TimestampCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public string NewCertificateID {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }

    // SetCertPropertyCompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RevokeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal RevokeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }

    // DeleteCertCompletedEventArgs, from 002_QuameLor/src/QuameLor/Core/HSMService/Reference.cs
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LogoutCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal LogoutCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }

        /// <remarks/>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }

    // ListCertsCompletedEventArgs, from 005_QuameLorCore/src/HSMService/Reference.cs
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9032.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ListCertificatesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the response values in the order the service method returns them. Each property
        /// reads one fixed position, so slot 0 is always the integer result code and the last slot
        /// is the status text. Reordering the response parameters without changing these indexes
        /// would hand callers the wrong values or throw InvalidCastException.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Keeps the array as given and does not copy it, so a caller that still holds the array
        /// sees any later changes to it.
        /// </summary>
        internal ListCertificatesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// This is an integer result code from the service. A successful transport does not by
        /// itself mean the remote operation succeeded, so callers should look at this code and
        /// StatusMessage.
        /// </summary>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The call to RaiseExceptionIfNecessary must stay ahead of the array read. When
                // the call failed or was cancelled, the results array may not hold the response,
                // and reading it first would throw an indexing or cast error that hides the real
                // cause. With the check first, a failed call rethrows its error wrapped in a
                // TargetInvocationException, and a cancelled call throws
                // InvalidOperationException.
                return ((int)(this.results[0]));
            }
        }

        public PKCS11CertInfo[] CertList {
            get {
                this.RaiseExceptionIfNecessary();
                // The cast to PKCS11CertInfo[] matches the element type of slot 1. A null slot
                // passes the cast and comes back as null, not as an empty array.
                return ((PKCS11CertInfo[])(this.results[1]));
            }
        }

        /// <summary>
        /// This is the human-readable text that goes with Result, and it is read from the last
        /// slot, index 2.
        /// </summary>
        public string StatusMessage {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
    }

}
