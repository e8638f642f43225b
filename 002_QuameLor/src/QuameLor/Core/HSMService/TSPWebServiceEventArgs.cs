namespace QuameLor.Core.HSMService {
    using System.ComponentModel;
    
    
    /// <summary>
    /// Completion arguments of the proxy's EncryptAsync. The results array holds the Encrypt
    /// outputs in call order: Result, EncryptedData, StatusMessage.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EncryptCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal EncryptCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
    
    /// <summary>
    /// Completion arguments of the proxy's CreateSigningTokenAsync. The results array holds the
    /// CreateSigningToken outputs in call order: Result, Token, StatusMessage.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateSigningTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal CreateSigningTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
    }
}
