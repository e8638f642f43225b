/*
 * Exposes the operations of a remote SOAP service as typed client methods, each sending a
 * UserToken first and getting an int return code plus out values back. Each operation has a
 * blocking method and a pair of Async overloads. The blocking method calls Invoke and unpacks the
 * returned object array by position into the return code and out parameters. The Async overloads
 * call InvokeAsync with a SendOrPostCallback created on first use and kept in a numbered
 * operationCallback field. The completion methods wrap the InvokeCompletedEventArgs in a
 * DocumentSigning event-args type and raise the matching numbered operationHandler field. The sync
 * and async paths of one operation pass the same numeric key to MessageStrings for the operation
 * name, so changing one key without the other splits them.
 */
namespace QuameLor.FACWebServiceReference {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class FACServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The document/literal wrapped binding puts one element named after the operation into the
        /// request namespace, with UserToken and DocumentIdent as its children. The response is
        /// unwrapped the same way before Invoke returns.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/GetDocumentInfo", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetDocumentInfo(string UserToken, string DocumentIdent, out System.Xml.XmlNode Data, out string ErrorMessage) {
            // Invoke sends the request and blocks until the response is read. Its result array
            // holds the return value at index 0, then the out parameters in declaration order. The
            // operation name comes from the MessageStrings lookup, and GetDocumentInfoAsync uses
            // the same key.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174304), new object[] {
                        UserToken,
                        DocumentIdent});
            // Index 1 is Data and index 2 is ErrorMessage, matching the order of the out
            // parameters in the signature. The casts are direct, so a response value of another
            // type throws InvalidCastException.
            Data = ((System.Xml.XmlNode)(results[1]));
            ErrorMessage = ((string)(results[2]));
            // The int code is handed back unchanged; nothing here checks it, so callers read it
            // together with ErrorMessage.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Passes null as userState, so completions of calls started through this overload carry no
        /// state to tell them apart.
        /// </summary>
        public void GetDocumentInfoAsync(string UserToken, string DocumentIdent) {
            this.GetDocumentInfoAsync(UserToken, DocumentIdent, null);
        }
        
        /// <summary>
        /// Returns once the request is queued; the results arrive later through operationHandler42,
        /// not through out parameters.
        /// </summary>
        public void GetDocumentInfoAsync(string UserToken, string DocumentIdent, object userState) {
            // The callback is created only on the first async call and is then reused for every
            // later GetDocumentInfo call on this proxy instance.
            if ((this.operationCallback42 == null)) {
                this.operationCallback42 = new System.Threading.SendOrPostCallback(this.OnGetDocumentInfoCompleted);
            }
            // InvokeAsync captures the caller's synchronization context, so the callback runs on
            // it when one exists, such as a UI thread. userState comes back in the completion args
            // and can be given to CancelAsync to cancel this call.
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174304), new object[] {
                        UserToken,
                        DocumentIdent}, this.operationCallback42, userState);
        }
        
        /// <summary>
        /// Runs when the asynchronous call ends, whether it succeeded, failed or was cancelled.
        /// </summary>
        private void OnGetDocumentInfoCompleted(object arg) {
            // With no handler attached, the outcome, including any error, goes nowhere.
            if ((this.operationHandler42 != null)) {
                // The SendOrPostCallback signature takes object, so the cast recovers the args
                // that InvokeAsync produced.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw Results array is passed along with Error, Cancelled and UserState, so
                // the typed args class decides how its indexes map to properties. The sender is
                // this proxy.
                this.operationHandler42(this, new DocumentSigning.GetDocumentInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The two bool flags Data and Info are sent next to the identifiers. FileData is declared
        /// base64Binary, so its bytes travel as base64 text inside the XML response and are decoded
        /// into the array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/ReadDocumentWithInfo", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ReadDocumentWithInfo(string UserToken, string DocumentIdent, bool Data, bool Info, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] FileData, out System.Xml.XmlNode DocumentInfo, out string ErrorMessage) {
            // The array order must match the method's parameter order for the wrapped request:
            // token, identifier, then the two flags.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174335), new object[] {
                        UserToken,
                        DocumentIdent,
                        Data,
                        Info});
            // Worked mapping: results is [code, FileData, DocumentInfo, ErrorMessage], so FileData
            // takes index 1, DocumentInfo index 2 and ErrorMessage the last slot, index 3.
            FileData = ((byte[])(results[1]));
            DocumentInfo = ((System.Xml.XmlNode)(results[2]));
            ErrorMessage = ((string)(results[3]));
            // The int return code always sits at index 0, however many out values follow.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void ReadDocumentWithInfoAsync(string UserToken, string DocumentIdent, bool Data, bool Info) {
            this.ReadDocumentWithInfoAsync(UserToken, DocumentIdent, Data, Info, null);
        }
        
        /// <summary>
        /// Same pattern as GetDocumentInfoAsync, but it uses operationCallback43 and
        /// operationHandler43. The flags are sent exactly as given.
        /// </summary>
        public void ReadDocumentWithInfoAsync(string UserToken, string DocumentIdent, bool Data, bool Info, object userState) {
            if ((this.operationCallback43 == null)) {
                this.operationCallback43 = new System.Threading.SendOrPostCallback(this.OnReadDocumentWithInfoCompleted);
            }
            // Uses the same lookup key as ReadDocumentWithInfo, so both paths call the same remote
            // operation with the same four-value request.
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174335), new object[] {
                        UserToken,
                        DocumentIdent,
                        Data,
                        Info}, this.operationCallback43, userState);
        }
        
        /// <summary>
        /// Hands the four-slot Results array to ReadDocumentWithInfoCompletedEventArgs, but only
        /// when operationHandler43 is set.
        /// </summary>
        private void OnReadDocumentWithInfoCompleted(object arg) {
            if ((this.operationHandler43 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler43(this, new DocumentSigning.ReadDocumentWithInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends one document identifier with the token. Only an error text comes back beside the
        /// return code.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/DeleteDocument", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int DeleteDocument(string UserToken, string DocumentIdent, out string ErrorMessage) {
            // The request has two values, and the response array has two slots: index 0 holds the
            // code and index 1 holds ErrorMessage.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174376), new object[] {
                        UserToken,
                        DocumentIdent});
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Null userState overload of DeleteDocumentAsync.
        /// </summary>
        public void DeleteDocumentAsync(string UserToken, string DocumentIdent) {
            this.DeleteDocumentAsync(UserToken, DocumentIdent, null);
        }
        
        /// <summary>
        /// operationCallback44 and operationHandler44 serve this operation alone. Pointing it at
        /// another number's field would route completions to the wrong handler and args type.
        /// </summary>
        public void DeleteDocumentAsync(string UserToken, string DocumentIdent, object userState) {
            if ((this.operationCallback44 == null)) {
                this.operationCallback44 = new System.Threading.SendOrPostCallback(this.OnDeleteDocumentCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174376), new object[] {
                        UserToken,
                        DocumentIdent}, this.operationCallback44, userState);
        }
        
        /// <summary>
        /// Wraps the two-slot results in DeleteDocumentCompletedEventArgs for operationHandler44
        /// subscribers.
        /// </summary>
        private void OnDeleteDocumentCompleted(object arg) {
            if ((this.operationHandler44 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler44(this, new DocumentSigning.DeleteDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The form goes out as base64 bytes, and Params as an XML node placed inside the request
        /// element. The reply carries two strings, FormIdent and FormUrl, besides the error text.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/SubmitForm2", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SubmitForm2(string UserToken, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Form, System.Xml.XmlNode Params, out string ErrorMessage, out string FormIdent, out string FormUrl) {
            // Three request values are sent, and three out values come back after the return code.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174405), new object[] {
                        UserToken,
                        Form,
                        Params});
            // ErrorMessage sits at index 1 here, before FormIdent at index 2 and FormUrl at index
            // 3. Reordering the out parameters would mean changing these indexes too.
            ErrorMessage = ((string)(results[1]));
            FormIdent = ((string)(results[2]));
            FormUrl = ((string)(results[3]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void SubmitForm2Async(string UserToken, byte[] Form, System.Xml.XmlNode Params) {
            this.SubmitForm2Async(UserToken, Form, Params, null);
        }
        
        /// <summary>
        /// Form and Params are held in the request array until the call is serialized, so changing
        /// them before completion is not isolated from the call.
        /// </summary>
        public void SubmitForm2Async(string UserToken, byte[] Form, System.Xml.XmlNode Params, object userState) {
            if ((this.operationCallback45 == null)) {
                this.operationCallback45 = new System.Threading.SendOrPostCallback(this.OnSubmitForm2Completed);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174405), new object[] {
                        UserToken,
                        Form,
                        Params}, this.operationCallback45, userState);
        }
        
        /// <summary>
        /// Raises operationHandler45 with SubmitForm2CompletedEventArgs, which sees the four-slot
        /// results array.
        /// </summary>
        private void OnSubmitForm2Completed(object arg) {
            if ((this.operationHandler45 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler45(this, new DocumentSigning.SubmitForm2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes FormIdent as an input instead of returning it, so only ErrorMessage and FormUrl
        /// come back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/SubmitForm2ForFormIdent", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SubmitForm2ForFormIdent(string UserToken, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Form, System.Xml.XmlNode Params, string FormIdent, out string ErrorMessage, out string FormUrl) {
            // FormIdent is the fourth request value, after the form bytes and the XML parameters.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174428), new object[] {
                        UserToken,
                        Form,
                        Params,
                        FormIdent});
            // ErrorMessage is at index 1 and FormUrl at index 2. The results array is one slot
            // shorter than in SubmitForm2 because FormIdent is not returned.
            ErrorMessage = ((string)(results[1]));
            FormUrl = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void SubmitForm2ForFormIdentAsync(string UserToken, byte[] Form, System.Xml.XmlNode Params, string FormIdent) {
            this.SubmitForm2ForFormIdentAsync(UserToken, Form, Params, FormIdent, null);
        }
        
        /// <summary>
        /// Uses the pair numbered 46, and the same lookup key as the blocking
        /// SubmitForm2ForFormIdent.
        /// </summary>
        public void SubmitForm2ForFormIdentAsync(string UserToken, byte[] Form, System.Xml.XmlNode Params, string FormIdent, object userState) {
            if ((this.operationCallback46 == null)) {
                this.operationCallback46 = new System.Threading.SendOrPostCallback(this.OnSubmitForm2ForFormIdentCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174428), new object[] {
                        UserToken,
                        Form,
                        Params,
                        FormIdent}, this.operationCallback46, userState);
        }
        
        /// <summary>
        /// Completion for number 46, wrapping the three-slot results.
        /// </summary>
        private void OnSubmitForm2ForFormIdentCompleted(object arg) {
            if ((this.operationHandler46 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler46(this, new DocumentSigning.SubmitForm2ForFormIdentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes a FormIdent and returns an XML node in WorkflowProcessInfo.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/GetWorkflowProcessInfo", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetWorkflowProcessInfo(string UserToken, string FormIdent, out string ErrorMessage, out System.Xml.XmlNode WorkflowProcessInfo) {
            // Two request values: the token, then FormIdent.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174475), new object[] {
                        UserToken,
                        FormIdent});
            // Here ErrorMessage comes before the XML result in both the signature and the results
            // array, at index 1, with the node at index 2.
            ErrorMessage = ((string)(results[1]));
            WorkflowProcessInfo = ((System.Xml.XmlNode)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetWorkflowProcessInfoAsync(string UserToken, string FormIdent) {
            this.GetWorkflowProcessInfoAsync(UserToken, FormIdent, null);
        }
        
        /// <summary>
        /// Shares the numbered-field pattern, with operationCallback47 and operationHandler47.
        /// </summary>
        public void GetWorkflowProcessInfoAsync(string UserToken, string FormIdent, object userState) {
            if ((this.operationCallback47 == null)) {
                this.operationCallback47 = new System.Threading.SendOrPostCallback(this.OnGetWorkflowProcessInfoCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174475), new object[] {
                        UserToken,
                        FormIdent}, this.operationCallback47, userState);
        }
        
        /// <summary>
        /// Raises operationHandler47 with GetWorkflowProcessInfoCompletedEventArgs when a handler
        /// is attached.
        /// </summary>
        private void OnGetWorkflowProcessInfoCompleted(object arg) {
            if ((this.operationHandler47 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler47(this, new DocumentSigning.GetWorkflowProcessInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends only the user token; the answer is one XML node in WorkflowPatternInfo.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/GetWorkflowPatternInfo", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetWorkflowPatternInfo(string UserToken, out string ErrorMessage, out System.Xml.XmlNode WorkflowPatternInfo) {
            // The request array has a single element, so the wrapped request holds only UserToken.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174520), new object[] {
                        UserToken});
            // As in GetWorkflowProcessInfo, the error text is at index 1 and the XML node at index
            // 2.
            ErrorMessage = ((string)(results[1]));
            WorkflowPatternInfo = ((System.Xml.XmlNode)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetWorkflowPatternInfoAsync(string UserToken) {
            this.GetWorkflowPatternInfoAsync(UserToken, null);
        }
        
        /// <summary>
        /// Uses operationCallback48, created on the first call only.
        /// </summary>
        public void GetWorkflowPatternInfoAsync(string UserToken, object userState) {
            if ((this.operationCallback48 == null)) {
                this.operationCallback48 = new System.Threading.SendOrPostCallback(this.OnGetWorkflowPatternInfoCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174520), new object[] {
                        UserToken}, this.operationCallback48, userState);
        }
        
        /// <summary>
        /// Wraps the results in GetWorkflowPatternInfoCompletedEventArgs for operationHandler48.
        /// </summary>
        private void OnGetWorkflowPatternInfoCompleted(object arg) {
            if ((this.operationHandler48 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler48(this, new DocumentSigning.GetWorkflowPatternInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The caller builds the XML in FormData, and the node is written into the request as it
        /// is. Only the return code and an error text come back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/SubmitCollAgendData", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SubmitCollAgendData(string UserToken, System.Xml.XmlNode FormData, out string ErrorMessage) {
            // Two request values: the token and the FormData node.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174565), new object[] {
                        UserToken,
                        FormData});
            // The response has just two slots, the code at index 0 and ErrorMessage at index 1.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void SubmitCollAgendDataAsync(string UserToken, System.Xml.XmlNode FormData) {
            this.SubmitCollAgendDataAsync(UserToken, FormData, null);
        }
        
        /// <summary>
        /// Uses the callback and handler fields numbered 49.
        /// </summary>
        public void SubmitCollAgendDataAsync(string UserToken, System.Xml.XmlNode FormData, object userState) {
            if ((this.operationCallback49 == null)) {
                this.operationCallback49 = new System.Threading.SendOrPostCallback(this.OnSubmitCollAgendDataCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174565), new object[] {
                        UserToken,
                        FormData}, this.operationCallback49, userState);
        }
        
        private void OnSubmitCollAgendDataCompleted(object arg) {
            if ((this.operationHandler49 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // This completion uses the shared ValueTextCompletedEventArgs type, not one named
                // after the operation, so handlers on operationHandler49 receive that type.
                this.operationHandler49(this, new DocumentSigning.ValueTextCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Sends only the token. The flag in IsDZReader comes before ErrorMessage in the results.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/UserIsDZReader", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UserIsDZReader(string UserToken, out bool IsDZReader, out string ErrorMessage) {
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174604), new object[] {
                        UserToken});
            // The (bool) unboxing needs a boolean at index 1. A null there would throw
            // NullReferenceException, and another type would throw InvalidCastException.
            IsDZReader = ((bool)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void UserIsDZReaderAsync(string UserToken) {
            this.UserIsDZReaderAsync(UserToken, null);
        }
        
        /// <summary>
        /// Uses operationCallback50, created on the first call and reused afterwards.
        /// </summary>
        public void UserIsDZReaderAsync(string UserToken, object userState) {
            if ((this.operationCallback50 == null)) {
                this.operationCallback50 = new System.Threading.SendOrPostCallback(this.OnUserIsDZReaderCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174604), new object[] {
                        UserToken}, this.operationCallback50, userState);
        }
        
        private void OnUserIsDZReaderCompleted(object arg) {
            if ((this.operationHandler50 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The results here are a code, a flag and a text, and they are wrapped in
                // ValueFlagTextCompletedEventArgs.
                this.operationHandler50(this, new DocumentSigning.ValueFlagTextCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// DZData is uploaded as base64 text in the request, and the service answers with a DZIdent
        /// string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/WriteDZ", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int WriteDZ(string UserToken, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] DZData, out string DZIdent, out string ErrorMessage) {
            // The byte array is placed in the request array as it is; encoding happens during
            // serialization.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174633), new object[] {
                        UserToken,
                        DZData});
            // DZIdent is at index 1 and ErrorMessage at index 2, the same order as the out
            // parameters.
            DZIdent = ((string)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void WriteDZAsync(string UserToken, byte[] DZData) {
            this.WriteDZAsync(UserToken, DZData, null);
        }
        
        /// <summary>
        /// Uses the pair numbered 51.
        /// </summary>
        public void WriteDZAsync(string UserToken, byte[] DZData, object userState) {
            if ((this.operationCallback51 == null)) {
                this.operationCallback51 = new System.Threading.SendOrPostCallback(this.OnWriteDZCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174633), new object[] {
                        UserToken,
                        DZData}, this.operationCallback51, userState);
        }
        
        /// <summary>
        /// Wraps the three-slot results in WriteDZCompletedEventArgs.
        /// </summary>
        private void OnWriteDZCompleted(object arg) {
            if ((this.operationHandler51 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler51(this, new DocumentSigning.WriteDZCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// A DZIdent is sent, and the bytes come back base64-decoded into DZData.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/ReadDZ", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ReadDZ(string UserToken, string DZIdent, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] DZData, out string ErrorMessage) {
            // Two request values: the token and the DZIdent.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174648), new object[] {
                        UserToken,
                        DZIdent});
            // The cast takes the decoded byte array at index 1, and ErrorMessage follows at index
            // 2.
            DZData = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void ReadDZAsync(string UserToken, string DZIdent) {
            this.ReadDZAsync(UserToken, DZIdent, null);
        }
        
        /// <summary>
        /// Uses the pair numbered 52.
        /// </summary>
        public void ReadDZAsync(string UserToken, string DZIdent, object userState) {
            if ((this.operationCallback52 == null)) {
                this.operationCallback52 = new System.Threading.SendOrPostCallback(this.OnReadDZCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174648), new object[] {
                        UserToken,
                        DZIdent}, this.operationCallback52, userState);
        }
        
        /// <summary>
        /// Raises operationHandler52 with ReadDZCompletedEventArgs.
        /// </summary>
        private void OnReadDZCompleted(object arg) {
            if ((this.operationHandler52 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler52(this, new DocumentSigning.ReadDZCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Metadata is XML from the caller sent with the request, and the answer comes back as an
        /// XML node in Data.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/GetListOfDZs", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetListOfDZs(string UserToken, System.Xml.XmlNode Metadata, out System.Xml.XmlNode Data, out string ErrorMessage) {
            // The Metadata node is written into the wrapped request after the token.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174661), new object[] {
                        UserToken,
                        Metadata});
            // Data is at index 1 and ErrorMessage at index 2.
            Data = ((System.Xml.XmlNode)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetListOfDZsAsync(string UserToken, System.Xml.XmlNode Metadata) {
            this.GetListOfDZsAsync(UserToken, Metadata, null);
        }
        
        /// <summary>
        /// Uses operationCallback53 and the same lookup key as GetListOfDZs.
        /// </summary>
        public void GetListOfDZsAsync(string UserToken, System.Xml.XmlNode Metadata, object userState) {
            if ((this.operationCallback53 == null)) {
                this.operationCallback53 = new System.Threading.SendOrPostCallback(this.OnGetListOfDZsCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174661), new object[] {
                        UserToken,
                        Metadata}, this.operationCallback53, userState);
        }
        
        private void OnGetListOfDZsCompleted(object arg) {
            if ((this.operationHandler53 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // ValueXmlCompletedEventArgs is the args type that operationHandler53 subscribers
                // receive.
                this.operationHandler53(this, new DocumentSigning.ValueXmlCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// WithAttachments is sent as a plain boolean element; the proxy does nothing else with it.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/DeleteDZ", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int DeleteDZ(string UserToken, string DZIdent, bool WithAttachments, out string ErrorMessage) {
            // Three request values are sent in this order: token, identifier, flag.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174686), new object[] {
                        UserToken,
                        DZIdent,
                        WithAttachments});
            // Only the error text follows the code, at index 1.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void DeleteDZAsync(string UserToken, string DZIdent, bool WithAttachments) {
            this.DeleteDZAsync(UserToken, DZIdent, WithAttachments, null);
        }
        
        /// <summary>
        /// Uses the pair numbered 54.
        /// </summary>
        public void DeleteDZAsync(string UserToken, string DZIdent, bool WithAttachments, object userState) {
            if ((this.operationCallback54 == null)) {
                this.operationCallback54 = new System.Threading.SendOrPostCallback(this.OnDeleteDZCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174686), new object[] {
                        UserToken,
                        DZIdent,
                        WithAttachments}, this.operationCallback54, userState);
        }
        
        /// <summary>
        /// Wraps the two-slot results in DeleteDZCompletedEventArgs.
        /// </summary>
        private void OnDeleteDZCompleted(object arg) {
            if ((this.operationHandler54 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler54(this, new DocumentSigning.DeleteDZCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends only the token. ErrorMessage comes before FormTemplates in the out list.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/GetListOfFormTemplates", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetListOfFormTemplates(string UserToken, out string ErrorMessage, out System.Xml.XmlNode FormTemplates) {
            // The request array has one element, and the results array has three slots.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174703), new object[] {
                        UserToken});
            // ErrorMessage is read from index 1 and FormTemplates from index 2.
            ErrorMessage = ((string)(results[1]));
            FormTemplates = ((System.Xml.XmlNode)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void GetListOfFormTemplatesAsync(string UserToken) {
            this.GetListOfFormTemplatesAsync(UserToken, null);
        }
        
        /// <summary>
        /// Uses the pair numbered 55.
        /// </summary>
        public void GetListOfFormTemplatesAsync(string UserToken, object userState) {
            if ((this.operationCallback55 == null)) {
                this.operationCallback55 = new System.Threading.SendOrPostCallback(this.OnGetListOfFormTemplatesCompleted);
            }
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174703), new object[] {
                        UserToken}, this.operationCallback55, userState);
        }
        
        /// <summary>
        /// Raises operationHandler55 with GetListOfFormTemplatesCompletedEventArgs.
        /// </summary>
        private void OnGetListOfFormTemplatesCompleted(object arg) {
            if ((this.operationHandler55 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler55(this, new DocumentSigning.GetListOfFormTemplatesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// FormTemplateId is optional. IsNullable=true makes the serializer send a null value as an
        /// element marked xsi:nil instead of leaving the element out.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/fasservices/GetListOfResponsibilityCategories", RequestNamespace="http://www.vendor.example/fasservices", ResponseNamespace="http://www.vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetListOfResponsibilityCategories(string UserToken, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> FormTemplateId, out string ErrorMessage, out System.Xml.XmlNode ResponsibilityCategories) {
            // A null FormTemplateId stays in the array as null, so the request still has two
            // positions.
            object[] results = this.Invoke(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174748), new object[] {
                        UserToken,
                        FormTemplateId});
            // ErrorMessage is at index 1 and the ResponsibilityCategories node at index 2.
            ErrorMessage = ((string)(results[1]));
            ResponsibilityCategories = ((System.Xml.XmlNode)(results[2]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Forwards with a null userState and passes a null FormTemplateId through as it is.
        /// </summary>
        public void GetListOfResponsibilityCategoriesAsync(string UserToken, System.Nullable<int> FormTemplateId) {
            this.GetListOfResponsibilityCategoriesAsync(UserToken, FormTemplateId, null);
        }
        
        /// <summary>
        /// Completion is reported through the method that operationCallback56 targets, and
        /// userState is handed back unchanged.
        /// </summary>
        public void GetListOfResponsibilityCategoriesAsync(string UserToken, System.Nullable<int> FormTemplateId, object userState) {
            // The delegate is built once and targets OnGetListOfResponsibilityCategoriesCompleted. Renaming
            // that method requires changing this line too.
            if ((this.operationCallback56 == null)) {
                this.operationCallback56 = new System.Threading.SendOrPostCallback(this.OnGetListOfResponsibilityCategoriesCompleted);
            }
            // A null FormTemplateId is passed on and serialized as nil, as in the blocking call.
            this.InvokeAsync(DocumentSigning.MessageStrings.c08f9929d101551add6612a6850e54c32(174748), new object[] {
                        UserToken,
                        FormTemplateId}, this.operationCallback56, userState);
        }
    }
}
