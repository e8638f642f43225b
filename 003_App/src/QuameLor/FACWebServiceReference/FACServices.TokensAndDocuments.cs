#pragma warning disable 1591

namespace QuameLor.FACWebServiceReference
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    public partial class FACServices : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/CheckInForm", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int CheckInForm(string UserToken, string FormIdent, int Mins, string Comment, out string ErrorMessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<System.DateTime> CheckedTo, out string CheckedUserName, out string CheckedComment) {
            // Invoke sends the request and blocks until the response arrives. Each argument
            // becomes a wrapped element under the operation, in the order of this array. A SOAP
            // fault from the service surfaces as an exception thrown here, so the out parameters
            // are never assigned in that case.
            object[] results = this.Invoke("CheckInForm", new object[] {
                        UserToken,
                        FormIdent,
                        Mins,
                        Comment});
            // The returned array puts the method's return value at index 0, followed by the out
            // parameters in signature order. Here that gives ErrorMessage at 1, CheckedTo at 2,
            // CheckedUserName at 3 and CheckedComment at 4. Reordering the out parameters without
            // moving these indexes would silently swap values.
            ErrorMessage = ((string)(results[1]));
            // CheckedTo is marked IsNullable, so a nil element in the response arrives as null
            // rather than a default DateTime. The cast to Nullable<DateTime> keeps that null.
            CheckedTo = ((System.Nullable<System.DateTime>)(results[2]));
            CheckedUserName = ((string)(results[3]));
            CheckedComment = ((string)(results[4]));
            // The operation's status travels as the int at index 0. The textual detail for it
            // comes back separately through ErrorMessage.
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void CheckInFormAsync(string UserToken, string FormIdent, int Mins, string Comment) {
            // Passing null as userState means the completion event cannot tell this call apart
            // from other concurrent CheckInForm calls started the same way.
            this.CheckInFormAsync(UserToken, FormIdent, Mins, Comment, null);
        }

        /// <remarks/>
        public void CheckInFormAsync(string UserToken, string FormIdent, int Mins, string Comment, object userState) {
            // The delegate is built once and reused for every later CheckInForm async call on this
            // instance. Leaving this check out would allocate a new delegate on each call without
            // changing behaviour.
            if ((this.operationCallback28 == null)) {
                this.operationCallback28 = new System.Threading.SendOrPostCallback(this.OnCheckInFormCompleted);
            }
            // InvokeAsync returns immediately. The callback receives an InvokeCompletedEventArgs
            // carrying the results array, any exception, the cancelled flag and the userState
            // given here, which OnCheckInFormCompleted then unpacks.
            this.InvokeAsync("CheckInForm", new object[] {
                        UserToken,
                        FormIdent,
                        Mins,
                        Comment}, this.operationCallback28, userState);
        }

        /// <summary>
        /// Runs when an async CheckInForm call ends, whether it succeeded, failed or was cancelled.
        /// A failure is reported through Error on the event args rather than being thrown.
        /// </summary>
        private void OnCheckInFormCompleted(object arg) {
            // With no handler attached, the completion is dropped, including any error it carries.
            // Subscribers must therefore be in place before the async call finishes.
            if ((this.operationHandler28 != null)) {
                // The cast relies on InvokeAsync always passing an InvokeCompletedEventArgs to the
                // callback registered in CheckInFormAsync.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The raw results array is handed over unchanged. The
                // CheckInFormCompletedEventArgs type is what reads the individual values out of it
                // by index.
                this.operationHandler28(this, new global::DocumentSigning.CheckInFormCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/CheckOutForm", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int CheckOutForm(string UserToken, string FormIdent, out string ErrorMessage) {
            // Sends UserToken and FormIdent as the two request elements, in this order. The
            // response array holds only the status and ErrorMessage.
            object[] results = this.Invoke("CheckOutForm", new object[] {
                        UserToken,
                        FormIdent});
            // Index 1 is ErrorMessage, the sole out parameter. Index 0 is reserved for the
            // returned int.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void CheckOutFormAsync(string UserToken, string FormIdent) {
            // Forwards to the userState overload with null, so completions started from here carry
            // no caller state.
            this.CheckOutFormAsync(UserToken, FormIdent, null);
        }

        /// <remarks/>
        public void CheckOutFormAsync(string UserToken, string FormIdent, object userState) {
            // Lazily creates the CheckOutForm completion delegate once per proxy instance.
            if ((this.operationCallback29 == null)) {
                this.operationCallback29 = new System.Threading.SendOrPostCallback(this.OnCheckOutFormCompleted);
            }
            // Starts the non-blocking CheckOutForm request. Its outcome is routed through
            // operationCallback29 to OnCheckOutFormCompleted.
            this.InvokeAsync("CheckOutForm", new object[] {
                        UserToken,
                        FormIdent}, this.operationCallback29, userState);
        }

        /// <summary>
        /// Bridges the InvokeAsync completion to the CheckOutForm handler. Nothing is raised when
        /// operationHandler29 is null.
        /// </summary>
        private void OnCheckOutFormCompleted(object arg) {
            if ((this.operationHandler29 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Packs results, error, cancel flag and userState into
                // CheckOutFormCompletedEventArgs for the subscriber.
                this.operationHandler29(this, new global::DocumentSigning.CheckOutFormCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/GetUserToken", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetUserToken(string LoginName, string Password, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> ValidTimeInMins, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> ValidForNumberOfUses, out string ErrorMessage, out string UserToken) {
            // ValidTimeInMins and ValidForNumberOfUses are nullable and marked IsNullable, so a
            // null is sent as an explicit nil element rather than omitted. For example, passing
            // null and 5 sends the array {LoginName, Password, null, 5}, giving a nil first limit
            // and a second limit of 5.
            object[] results = this.Invoke("GetUserToken", new object[] {
                        LoginName,
                        Password,
                        ValidTimeInMins,
                        ValidForNumberOfUses});
            // The response order is status at 0, ErrorMessage at 1 and UserToken at 2, matching
            // the out parameter order in the signature.
            ErrorMessage = ((string)(results[1]));
            // The token obtained here is the UserToken string that the form, timestamp, GUID and
            // document operations in this class take as their first argument.
            UserToken = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetUserTokenAsync(string LoginName, string Password, System.Nullable<int> ValidTimeInMins, System.Nullable<int> ValidForNumberOfUses) {
            // Forwards with a null userState, keeping both nullable limits exactly as given.
            this.GetUserTokenAsync(LoginName, Password, ValidTimeInMins, ValidForNumberOfUses, null);
        }

        /// <remarks/>
        public void GetUserTokenAsync(string LoginName, string Password, System.Nullable<int> ValidTimeInMins, System.Nullable<int> ValidForNumberOfUses, object userState) {
            // Builds the GetUserToken completion delegate on first use and keeps it for later
            // calls.
            if ((this.operationCallback30 == null)) {
                this.operationCallback30 = new System.Threading.SendOrPostCallback(this.OnGetUserTokenCompleted);
            }
            // The argument order must match the synchronous GetUserToken, since both send the same
            // request shape.
            this.InvokeAsync("GetUserToken", new object[] {
                        LoginName,
                        Password,
                        ValidTimeInMins,
                        ValidForNumberOfUses}, this.operationCallback30, userState);
        }

        /// <summary>
        /// Handles the end of an async GetUserToken call. Without a subscriber on
        /// operationHandler30, the result, including the token, is discarded.
        /// </summary>
        private void OnGetUserTokenCompleted(object arg) {
            if ((this.operationHandler30 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The outcome is wrapped in SearchCompletedEventArgs2, and the handler's
                // subscribers receive that type.
                this.operationHandler30(this, new global::DocumentSigning.SearchCompletedEventArgs2(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/GetUserTokenWithSecustampUserInfo", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetUserTokenWithSecustampUserInfo(string LoginName, string Password, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> ValidTimeInMins, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> ValidForNumberOfUses, out string ErrorMessage, out string UserToken, out System.Xml.XmlNode SecustampUserInfo) {
            // Sends the same four arguments as GetUserToken. The response carries one extra value,
            // an XML fragment.
            object[] results = this.Invoke("GetUserTokenWithSecustampUserInfo", new object[] {
                        LoginName,
                        Password,
                        ValidTimeInMins,
                        ValidForNumberOfUses});
            ErrorMessage = ((string)(results[1]));
            UserToken = ((string)(results[2]));
            // Index 3 holds the SecustampUserInfo XML node, after status, ErrorMessage and
            // UserToken. The node is passed back as received, with no parsing here.
            SecustampUserInfo = ((System.Xml.XmlNode)(results[3]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetUserTokenWithSecustampUserInfoAsync(string LoginName, string Password, System.Nullable<int> ValidTimeInMins, System.Nullable<int> ValidForNumberOfUses) {
            // Forwards with a null userState to the overload that does the work.
            this.GetUserTokenWithSecustampUserInfoAsync(LoginName, Password, ValidTimeInMins, ValidForNumberOfUses, null);
        }

        /// <remarks/>
        public void GetUserTokenWithSecustampUserInfoAsync(string LoginName, string Password, System.Nullable<int> ValidTimeInMins, System.Nullable<int> ValidForNumberOfUses, object userState) {
            // Creates the completion delegate for this operation once per instance.
            if ((this.operationCallback31 == null)) {
                this.operationCallback31 = new System.Threading.SendOrPostCallback(this.OnGetUserTokenWithSecustampUserInfoCompleted);
            }
            // Starts the request without blocking. The completion is delivered through
            // operationCallback31.
            this.InvokeAsync("GetUserTokenWithSecustampUserInfo", new object[] {
                        LoginName,
                        Password,
                        ValidTimeInMins,
                        ValidForNumberOfUses}, this.operationCallback31, userState);
        }

        /// <summary>
        /// Raises operationHandler31 when the async call ends, but only if a handler is attached.
        /// </summary>
        private void OnGetUserTokenWithSecustampUserInfoCompleted(object arg) {
            if ((this.operationHandler31 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The results are wrapped in ExportCompletedEventArgs, and subscribers to this
                // operation's handler receive that type.
                this.operationHandler31(this, new global::DocumentSigning.ExportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/GetUserInfoFromExternalAuthToken", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetUserInfoFromExternalAuthToken(string Token, out string ErrorMessage, out System.Xml.XmlNode UserInfo) {
            // Sends only the external Token, with no UserToken, so this operation does not need a
            // token from GetUserToken first.
            object[] results = this.Invoke("GetUserInfoFromExternalAuthToken", new object[] {
                        Token});
            ErrorMessage = ((string)(results[1]));
            // Index 2 is the UserInfo XML node, after the status at 0 and ErrorMessage at 1.
            UserInfo = ((System.Xml.XmlNode)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetUserInfoFromExternalAuthTokenAsync(string Token) {
            // Forwards with a null userState.
            this.GetUserInfoFromExternalAuthTokenAsync(Token, null);
        }

        /// <remarks/>
        public void GetUserInfoFromExternalAuthTokenAsync(string Token, object userState) {
            // Lazily creates the completion delegate for GetUserInfoFromExternalAuthToken.
            if ((this.operationCallback32 == null)) {
                this.operationCallback32 = new System.Threading.SendOrPostCallback(this.OnGetUserInfoFromExternalAuthTokenCompleted);
            }
            this.InvokeAsync("GetUserInfoFromExternalAuthToken", new object[] {
                        Token}, this.operationCallback32, userState);
        }

        /// <summary>
        /// Surfaces the async outcome to operationHandler32. With no subscriber, the completion is
        /// ignored.
        /// </summary>
        private void OnGetUserInfoFromExternalAuthTokenCompleted(object arg) {
            if ((this.operationHandler32 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the results for subscribers, who read the status, message and UserInfo
                // from the event args.
                this.operationHandler32(this, new global::DocumentSigning.GetUserInfoFromExternalAuthTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/GetTS", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetTS(string UserToken, string TSRequest, out string ErrorMessage, out string TSRespone) {
            // Sends UserToken and the TSRequest string as the two request elements. The request
            // content is passed through as a string and not built or checked here.
            object[] results = this.Invoke("GetTS", new object[] {
                        UserToken,
                        TSRequest});
            ErrorMessage = ((string)(results[1]));
            // Index 2 is returned through the out parameter TSRespone, spelled as the signature
            // has it. That name is also the one the response element binds to.
            TSRespone = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetTSAsync(string UserToken, string TSRequest) {
            // Forwards with a null userState.
            this.GetTSAsync(UserToken, TSRequest, null);
        }

        /// <remarks/>
        public void GetTSAsync(string UserToken, string TSRequest, object userState) {
            // Creates the GetTS completion delegate on first use.
            if ((this.operationCallback33 == null)) {
                this.operationCallback33 = new System.Threading.SendOrPostCallback(this.OnGetTSCompleted);
            }
            this.InvokeAsync("GetTS", new object[] {
                        UserToken,
                        TSRequest}, this.operationCallback33, userState);
        }

        /// <summary>
        /// Routes the finished GetTS call to operationHandler33 when one is set, and otherwise
        /// drops it.
        /// </summary>
        private void OnGetTSCompleted(object arg) {
            if ((this.operationHandler33 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler33(this, new global::DocumentSigning.GetTSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/GetGuid", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetGuid(string UserToken, out string ErrorMessage, out string Guid) {
            // Sends the UserToken as the only argument.
            object[] results = this.Invoke("GetGuid", new object[] {
                        UserToken});
            ErrorMessage = ((string)(results[1]));
            // The value arrives as a string and is not parsed into System.Guid. The out parameter
            // named Guid hides the type name within this method.
            Guid = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetGuidAsync(string UserToken) {
            // Forwards with a null userState.
            this.GetGuidAsync(UserToken, null);
        }

        /// <remarks/>
        public void GetGuidAsync(string UserToken, object userState) {
            // Builds the GetGuid completion delegate once per proxy.
            if ((this.operationCallback34 == null)) {
                this.operationCallback34 = new System.Threading.SendOrPostCallback(this.OnGetGuidCompleted);
            }
            this.InvokeAsync("GetGuid", new object[] {
                        UserToken}, this.operationCallback34, userState);
        }

        /// <summary>
        /// Delivers the async GetGuid result to operationHandler34, skipping delivery when it is
        /// null.
        /// </summary>
        private void OnGetGuidCompleted(object arg) {
            if ((this.operationHandler34 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler34(this, new global::DocumentSigning.GetGuidCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/WriteDocument", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int WriteDocument(string UserToken, System.Xml.XmlNode Metadata, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, out string DocumentIdent, out string ErrorMessage) {
            // FileData is marked base64Binary, so the byte array travels base64-encoded inside the
            // XML body. Its size grows by about a third on the wire. Metadata is sent as the XML
            // node given.
            object[] results = this.Invoke("WriteDocument", new object[] {
                        UserToken,
                        Metadata,
                        FileData});
            // Here index 1 is DocumentIdent and index 2 is ErrorMessage, because DocumentIdent
            // comes first among the out parameters. Other operations in this class put
            // ErrorMessage at 1, so the indexes cannot be copied between methods.
            DocumentIdent = ((string)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void WriteDocumentAsync(string UserToken, System.Xml.XmlNode Metadata, byte[] FileData) {
            // Forwards with a null userState.
            this.WriteDocumentAsync(UserToken, Metadata, FileData, null);
        }

        /// <remarks/>
        public void WriteDocumentAsync(string UserToken, System.Xml.XmlNode Metadata, byte[] FileData, object userState) {
            // Lazily creates the WriteDocument completion delegate.
            if ((this.operationCallback35 == null)) {
                this.operationCallback35 = new System.Threading.SendOrPostCallback(this.OnWriteDocumentCompleted);
            }
            this.InvokeAsync("WriteDocument", new object[] {
                        UserToken,
                        Metadata,
                        FileData}, this.operationCallback35, userState);
        }

        /// <summary>
        /// Raises operationHandler35 with WriteDocumentCompletedEventArgs when an async write ends.
        /// The new DocumentIdent is reachable only through those args.
        /// </summary>
        private void OnWriteDocumentCompleted(object arg) {
            if ((this.operationHandler35 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler35(this, new global::DocumentSigning.WriteDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/WriteDocumentFromForm", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int WriteDocumentFromForm(string UserToken, System.Xml.XmlNode Metadata, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, out string DocumentIdent, out string ErrorMessage) {
            // Same request shape as WriteDocument (token, metadata node and base64 file bytes),
            // but sent under the WriteDocumentFromForm operation name.
            object[] results = this.Invoke("WriteDocumentFromForm", new object[] {
                        UserToken,
                        Metadata,
                        FileData});
            // As in WriteDocument, DocumentIdent is at index 1 and ErrorMessage is at index 2.
            DocumentIdent = ((string)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void WriteDocumentFromFormAsync(string UserToken, System.Xml.XmlNode Metadata, byte[] FileData) {
            this.WriteDocumentFromFormAsync(UserToken, Metadata, FileData, null);
        }

        /// <remarks/>
        public void WriteDocumentFromFormAsync(string UserToken, System.Xml.XmlNode Metadata, byte[] FileData, object userState) {
            // Creates the completion delegate for WriteDocumentFromForm once.
            if ((this.operationCallback36 == null)) {
                this.operationCallback36 = new System.Threading.SendOrPostCallback(this.OnWriteDocumentFromFormCompleted);
            }
            this.InvokeAsync("WriteDocumentFromForm", new object[] {
                        UserToken,
                        Metadata,
                        FileData}, this.operationCallback36, userState);
        }

        /// <summary>
        /// Hands the async outcome to operationHandler36 if a subscriber exists.
        /// </summary>
        private void OnWriteDocumentFromFormCompleted(object arg) {
            if ((this.operationHandler36 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler36(this, new global::DocumentSigning.WriteDocumentFromFormCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/RewriteDocument", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int RewriteDocument(string UserToken, string DocumentIdent, System.Xml.XmlNode Metadata, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, out string ErrorMessage) {
            // Sends the existing DocumentIdent together with the new metadata and base64 file
            // bytes. The response carries only the status and ErrorMessage.
            object[] results = this.Invoke("RewriteDocument", new object[] {
                        UserToken,
                        DocumentIdent,
                        Metadata,
                        FileData});
            // ErrorMessage sits at index 1 because it is the only out parameter.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void RewriteDocumentAsync(string UserToken, string DocumentIdent, System.Xml.XmlNode Metadata, byte[] FileData) {
            this.RewriteDocumentAsync(UserToken, DocumentIdent, Metadata, FileData, null);
        }

        /// <remarks/>
        public void RewriteDocumentAsync(string UserToken, string DocumentIdent, System.Xml.XmlNode Metadata, byte[] FileData, object userState) {
            // Lazily creates the RewriteDocument completion delegate.
            if ((this.operationCallback37 == null)) {
                this.operationCallback37 = new System.Threading.SendOrPostCallback(this.OnRewriteDocumentCompleted);
            }
            this.InvokeAsync("RewriteDocument", new object[] {
                        UserToken,
                        DocumentIdent,
                        Metadata,
                        FileData}, this.operationCallback37, userState);
        }

        /// <summary>
        /// Routes the finished RewriteDocument call to operationHandler37, dropping it when no
        /// handler is set.
        /// </summary>
        private void OnRewriteDocumentCompleted(object arg) {
            if ((this.operationHandler37 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler37(this, new global::DocumentSigning.RewriteDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/RewriteDocumentWithoutRegisterLtd", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int RewriteDocumentWithoutRegisterLtd(string UserToken, string DocumentIdent, System.Xml.XmlNode Metadata, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, out string ErrorMessage) {
            // Same four arguments as RewriteDocument, sent under the operation name
            // RewriteDocumentWithoutRegisterLtd.
            object[] results = this.Invoke("RewriteDocumentWithoutRegisterLtd", new object[] {
                        UserToken,
                        DocumentIdent,
                        Metadata,
                        FileData});
            // Results mirror RewriteDocument, with status at 0 and ErrorMessage at 1.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void RewriteDocumentWithoutRegisterLtdAsync(string UserToken, string DocumentIdent, System.Xml.XmlNode Metadata, byte[] FileData) {
            this.RewriteDocumentWithoutRegisterLtdAsync(UserToken, DocumentIdent, Metadata, FileData, null);
        }

        /// <remarks/>
        public void RewriteDocumentWithoutRegisterLtdAsync(string UserToken, string DocumentIdent, System.Xml.XmlNode Metadata, byte[] FileData, object userState) {
            // Creates the completion delegate for RewriteDocumentWithoutRegisterLtd on first use.
            if ((this.operationCallback38 == null)) {
                this.operationCallback38 = new System.Threading.SendOrPostCallback(this.OnRewriteDocumentWithoutRegisterLtdCompleted);
            }
            this.InvokeAsync("RewriteDocumentWithoutRegisterLtd", new object[] {
                        UserToken,
                        DocumentIdent,
                        Metadata,
                        FileData}, this.operationCallback38, userState);
        }

        /// <summary>
        /// Raises operationHandler38 for the finished call, but only if a handler is attached.
        /// </summary>
        private void OnRewriteDocumentWithoutRegisterLtdCompleted(object arg) {
            if ((this.operationHandler38 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler38(this, new global::DocumentSigning.RewriteDocumentWithoutRegisterLtdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/ReadDocument", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int ReadDocument(string UserToken, string DocumentIdent, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] out byte[] FileData, out string ErrorMessage) {
            // Requests a document by UserToken and DocumentIdent. The file content comes back in
            // the response rather than being sent.
            object[] results = this.Invoke("ReadDocument", new object[] {
                        UserToken,
                        DocumentIdent});
            // Index 1 is the file content, decoded from base64 into a byte array by the
            // serializer. ErrorMessage follows at index 2.
            FileData = ((byte[])(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void ReadDocumentAsync(string UserToken, string DocumentIdent) {
            this.ReadDocumentAsync(UserToken, DocumentIdent, null);
        }

        /// <remarks/>
        public void ReadDocumentAsync(string UserToken, string DocumentIdent, object userState) {
            // Builds the ReadDocument completion delegate once per proxy.
            if ((this.operationCallback39 == null)) {
                this.operationCallback39 = new System.Threading.SendOrPostCallback(this.OnReadDocumentCompleted);
            }
            this.InvokeAsync("ReadDocument", new object[] {
                        UserToken,
                        DocumentIdent}, this.operationCallback39, userState);
        }

        /// <summary>
        /// Delivers the async read result, including the file bytes, to operationHandler39 when one
        /// is set.
        /// </summary>
        private void OnReadDocumentCompleted(object arg) {
            if ((this.operationHandler39 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler39(this, new global::DocumentSigning.ReadDocumentCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/GetListOfDocuments", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetListOfDocuments(string UserToken, System.Xml.XmlNode Metadata, out System.Xml.XmlNode Data, out string ErrorMessage) {
            // Metadata is sent as an XML node that the service uses for the listing request. The
            // matching documents come back as another XML node.
            object[] results = this.Invoke("GetListOfDocuments", new object[] {
                        UserToken,
                        Metadata});
            // Index 1 is the Data node and index 2 is ErrorMessage, following the out parameter
            // order.
            Data = ((System.Xml.XmlNode)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetListOfDocumentsAsync(string UserToken, System.Xml.XmlNode Metadata) {
            this.GetListOfDocumentsAsync(UserToken, Metadata, null);
        }

        /// <remarks/>
        public void GetListOfDocumentsAsync(string UserToken, System.Xml.XmlNode Metadata, object userState) {
            // Lazily creates the GetListOfDocuments completion delegate.
            if ((this.operationCallback40 == null)) {
                this.operationCallback40 = new System.Threading.SendOrPostCallback(this.OnGetListOfDocumentsCompleted);
            }
            this.InvokeAsync("GetListOfDocuments", new object[] {
                        UserToken,
                        Metadata}, this.operationCallback40, userState);
        }

        /// <summary>
        /// Passes the async listing outcome to operationHandler40. Nothing is raised without a
        /// subscriber.
        /// </summary>
        private void OnGetListOfDocumentsCompleted(object arg) {
            if ((this.operationHandler40 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler40(this, new global::DocumentSigning.GetListOfDocumentsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.pelderia-vendor.example/fasservices/GetListOfDocumentsFromForm", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, RequestNamespace="http://www.pelderia-vendor.example/fasservices", ResponseNamespace="http://www.pelderia-vendor.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public int GetListOfDocumentsFromForm(string UserToken, System.Xml.XmlNode Metadata, out System.Xml.XmlNode Data, out string ErrorMessage) {
            // Same request and response shape as GetListOfDocuments, under the
            // GetListOfDocumentsFromForm operation name.
            object[] results = this.Invoke("GetListOfDocumentsFromForm", new object[] {
                        UserToken,
                        Metadata});
            // Data is at index 1 and ErrorMessage at index 2, as in GetListOfDocuments.
            Data = ((System.Xml.XmlNode)(results[1]));
            ErrorMessage = ((string)(results[2]));
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void GetListOfDocumentsFromFormAsync(string UserToken, System.Xml.XmlNode Metadata) {
            this.GetListOfDocumentsFromFormAsync(UserToken, Metadata, null);
        }

        /// <remarks/>
        public void GetListOfDocumentsFromFormAsync(string UserToken, System.Xml.XmlNode Metadata, object userState) {
            // Creates the completion delegate for GetListOfDocumentsFromForm once.
            if ((this.operationCallback41 == null)) {
                this.operationCallback41 = new System.Threading.SendOrPostCallback(this.OnGetListOfDocumentsFromFormCompleted);
            }
            this.InvokeAsync("GetListOfDocumentsFromForm", new object[] {
                        UserToken,
                        Metadata}, this.operationCallback41, userState);
        }

        /// <summary>
        /// Raises operationHandler41 with the wrapped results when the async call ends, if a
        /// handler is attached.
        /// </summary>
        private void OnGetListOfDocumentsFromFormCompleted(object arg) {
            if ((this.operationHandler41 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler41(this, new global::DocumentSigning.GetListOfDocumentsFromFormCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
#pragma warning restore 1591
