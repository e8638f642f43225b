#pragma warning disable 1591

namespace QuameLor.FACWebServiceReference {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class FACServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Public subscription point for the GetCount completion; add and remove forward straight
        /// to the private operationHandler56 field, so whatever raises that field reaches every
        /// handler attached here. Adding the same handler twice makes it run twice per completion,
        /// and one removal takes away only the last copy, as delegate combination works.
        /// </summary>
        public event DocumentSigning.ServiceOperationHandler56 GetCountCompleted {
            add {
                this.operationHandler56 += value;
            }
            remove {
                this.operationHandler56 -= value;
            }
        }
        
        /// <summary>
        /// Explicit accessors instead of a field-like event keep the delegate in the numbered field
        /// operationHandler57, which other members of the partial class can read and invoke
        /// directly.
        /// </summary>
        public event DocumentSigning.ItemAddedHandler ItemAdded {
            add {
                this.operationHandler57 += value;
            }
            remove {
                this.operationHandler57 -= value;
            }
        }
        
        /// <summary>
        /// Forwards subscriptions to operationHandler58; removing a handler that was never added
        /// leaves the field unchanged rather than failing, because removing an absent delegate is a
        /// no-op.
        /// </summary>
        public event DocumentSigning.CancelRequestedHandler CancelRequested {
            add {
                this.operationHandler58 += value;
            }
            remove {
                this.operationHandler58 -= value;
            }
        }
        
        /// <summary>
        /// Forwards to operationHandler59; once the last handler is removed the field is null
        /// again, which is the state any null check before raising has to handle.
        /// </summary>
        public event DocumentSigning.ItemUpdatedHandler ItemUpdated {
            add {
                this.operationHandler59 += value;
            }
            remove {
                this.operationHandler59 -= value;
            }
        }

        /// <summary>
        /// Document/literal wrapped binding: the request is a single element named after the
        /// operation, in the given request namespace, with the parameters as child elements in
        /// declaration order, and the SOAPAction header carries the first string. Renaming or
        /// reordering parameters therefore changes the XML the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/AddItemToTable", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AddItemToTable(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Data, out string ErrorMessage, out int ItemID) {
            // Invoke blocks until the response arrives and returns the return value followed by
            // the out parameters in declaration order, so for this call results holds three
            // entries: status code, error text, new item id.
            object[] results = this.Invoke("AddItemToTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Data});
            // Index 1 is ErrorMessage for every operation in this file, because each declares it
            // as its first out parameter.
            ErrorMessage = ((string)(results[1]));
            // Unboxing to int throws if the slot is null or holds another type, so ItemID must
            // come back in the response; compare GetCount, whose extra output is declared
            // nullable.
            ItemID = ((int)(results[2]));
            // The int return value sits at index 0; nothing here interprets it, so callers must
            // inspect it together with ErrorMessage.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload passing a null user state; the completed event args then report
        /// UserState as null.
        /// </summary>
        public void AddItemToTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Data) {
            this.AddItemToTableAsync(UserToken, StorageType, TableName, Data, null);
        }
        
        /// <summary>
        /// Starts the call and returns at once; the outcome arrives only through the completion
        /// callback, never through a return value or out parameters.
        /// </summary>
        public void AddItemToTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Data, object userState) {
            // The callback delegate is built on first use and cached in operationCallback01, so
            // later calls reuse one delegate instance instead of allocating a new one each time.
            if ((this.operationCallback01 == null)) {
                this.operationCallback01 = new System.Threading.SendOrPostCallback(this.OnAddItemToTableCompleted);
            }
            // The argument array must match the sync method's parameter order exactly, because
            // InvokeAsync looks up the method by name and serializes against that method's
            // description; userState is passed through and comes back on the completed args.
            this.InvokeAsync("AddItemToTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Data}, this.operationCallback01, userState);
        }
        
        /// <summary>
        /// Called when InvokeAsync finishes, receiving an InvokeCompletedEventArgs typed as object;
        /// it converts that into the operation-specific args and raises operationHandler01.
        /// </summary>
        private void OnAddItemToTableCompleted(object arg) {
            // With no subscriber the outcome, including any Error or cancellation, is not reported
            // anywhere, since nothing else reads it.
            if ((this.operationHandler01 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are forwarded unchanged; the raw results
                // array keeps the same order as in the sync method: status code first, then the
                // out values.
                this.operationHandler01(this, new DocumentSigning.AddItemToTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same wrapped literal binding as the single-item add; this operation returns no item id,
        /// so the response carries only the status code and error text.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/AddItemsToTable", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AddItemsToTable(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Data, out string ErrorMessage) {
            // Two result slots are expected: index 0 the status code, index 1 the error text.
            object[] results = this.Invoke("AddItemsToTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Data});
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Passes null as user state to the overload that takes one.
        /// </summary>
        public void AddItemsToTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Data) {
            this.AddItemsToTableAsync(UserToken, StorageType, TableName, Data, null);
        }
        
        public void AddItemsToTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Data, object userState) {
            // Cached in operationCallback02, separate from every other operation, so each
            // completion is routed to its own handler field.
            if ((this.operationCallback02 == null)) {
                this.operationCallback02 = new System.Threading.SendOrPostCallback(this.OnAddItemsToTableCompleted);
            }
            this.InvokeAsync("AddItemsToTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Data}, this.operationCallback02, userState);
        }
        
        private void OnAddItemsToTableCompleted(object arg) {
            // Raises operationHandler02 only when a handler is attached; otherwise the result is
            // dropped.
            if ((this.operationHandler02 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler02(this, new DocumentSigning.AddItemsToTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// CSV variant of the bulk add: the data travels as a string next to CultureIdent, both
        /// sent unchanged; no parsing or culture handling happens on this side.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/AddItemsToTableFromCSV", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AddItemsToTableFromCSV(string UserToken, int StorageType, string TableName, string CultureIdent, string Data, out string ErrorMessage) {
            // CultureIdent sits between TableName and Data in both this array and the async one;
            // swapping them would send the culture text as data with no local error, since both
            // are strings.
            object[] results = this.Invoke("AddItemsToTableFromCSV", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        CultureIdent,
                        Data});
            // Only two slots are read; any further elements in the response are ignored.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void AddItemsToTableFromCSVAsync(string UserToken, int StorageType, string TableName, string CultureIdent, string Data) {
            // Passes null as user state to the six-argument overload.
            this.AddItemsToTableFromCSVAsync(UserToken, StorageType, TableName, CultureIdent, Data, null);
        }
        
        public void AddItemsToTableFromCSVAsync(string UserToken, int StorageType, string TableName, string CultureIdent, string Data, object userState) {
            // Cached in operationCallback03 on first use and reused afterwards.
            if ((this.operationCallback03 == null)) {
                this.operationCallback03 = new System.Threading.SendOrPostCallback(this.OnAddItemsToTableFromCSVCompleted);
            }
            this.InvokeAsync("AddItemsToTableFromCSV", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        CultureIdent,
                        Data}, this.operationCallback03, userState);
        }
        
        private void OnAddItemsToTableFromCSVCompleted(object arg) {
            // Raises operationHandler03 with the CSV-specific args only when a handler is
            // attached.
            if ((this.operationHandler03 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler03(this, new DocumentSigning.AddItemsToTableFromCSVCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same parameter list as the plain CSV add; the Base64 form shows only in the operation
        /// name and SOAPAction, and this proxy performs no encoding, so callers must pass Data
        /// already encoded.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/AddItemsToTableFromCSVAsBase64", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AddItemsToTableFromCSVAsBase64(string UserToken, int StorageType, string TableName, string CultureIdent, string Data, out string ErrorMessage) {
            // Data is sent exactly as given; a string that is not valid Base64 is not detected
            // here.
            object[] results = this.Invoke("AddItemsToTableFromCSVAsBase64", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        CultureIdent,
                        Data});
            // Results follow the usual layout: status at index 0, error text at index 1.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void AddItemsToTableFromCSVAsBase64Async(string UserToken, int StorageType, string TableName, string CultureIdent, string Data) {
            this.AddItemsToTableFromCSVAsBase64Async(UserToken, StorageType, TableName, CultureIdent, Data, null);
        }
        
        public void AddItemsToTableFromCSVAsBase64Async(string UserToken, int StorageType, string TableName, string CultureIdent, string Data, object userState) {
            // Cached in operationCallback04 so each Base64 CSV completion reaches
            // OnAddItemsToTableFromCSVAsBase64Completed.
            if ((this.operationCallback04 == null)) {
                this.operationCallback04 = new System.Threading.SendOrPostCallback(this.OnAddItemsToTableFromCSVAsBase64Completed);
            }
            this.InvokeAsync("AddItemsToTableFromCSVAsBase64", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        CultureIdent,
                        Data}, this.operationCallback04, userState);
        }
        
        private void OnAddItemsToTableFromCSVAsBase64Completed(object arg) {
            // Raises operationHandler04 only when a handler is attached.
            if ((this.operationHandler04 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler04(this, new DocumentSigning.AddItemsToTableFromCSVAsBase64CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Single-item update addressed by ItemID; only a status and error text come back, with no
        /// updated data returned.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/UpdateItemInTable", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UpdateItemInTable(string UserToken, int StorageType, string TableName, int ItemID, System.Xml.XmlNode Data, out string ErrorMessage) {
            // ItemID goes between TableName and Data, the order the service receives the child
            // elements in.
            object[] results = this.Invoke("UpdateItemInTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        ItemID,
                        Data});
            // Two slots are read: status at index 0, error text at index 1.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void UpdateItemInTableAsync(string UserToken, int StorageType, string TableName, int ItemID, System.Xml.XmlNode Data) {
            // Passes null as user state to the overload that takes one.
            this.UpdateItemInTableAsync(UserToken, StorageType, TableName, ItemID, Data, null);
        }
        
        public void UpdateItemInTableAsync(string UserToken, int StorageType, string TableName, int ItemID, System.Xml.XmlNode Data, object userState) {
            // Cached in operationCallback05 on first use.
            if ((this.operationCallback05 == null)) {
                this.operationCallback05 = new System.Threading.SendOrPostCallback(this.OnUpdateItemInTableCompleted);
            }
            this.InvokeAsync("UpdateItemInTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        ItemID,
                        Data}, this.operationCallback05, userState);
        }
        
        private void OnUpdateItemInTableCompleted(object arg) {
            // Raises operationHandler05 only when a handler is attached.
            if ((this.operationHandler05 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler05(this, new DocumentSigning.UpdateItemInTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Bulk update that selects rows through the Query node rather than an id; both Query and
        /// Data are sent as XML fragments whose structure this proxy does not check.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/UpdateItemsInTable", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UpdateItemsInTable(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query, System.Xml.XmlNode Data, out string ErrorMessage) {
            // Query precedes Data; both are XmlNode, so exchanging them would compile and
            // serialize without complaint.
            object[] results = this.Invoke("UpdateItemsInTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Query,
                        Data});
            // Status at index 0, error text at index 1.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void UpdateItemsInTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query, System.Xml.XmlNode Data) {
            // Passes null as user state to the overload that takes one.
            this.UpdateItemsInTableAsync(UserToken, StorageType, TableName, Query, Data, null);
        }
        
        public void UpdateItemsInTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query, System.Xml.XmlNode Data, object userState) {
            // Cached in operationCallback06 on first use.
            if ((this.operationCallback06 == null)) {
                this.operationCallback06 = new System.Threading.SendOrPostCallback(this.OnUpdateItemsInTableCompleted);
            }
            this.InvokeAsync("UpdateItemsInTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Query,
                        Data}, this.operationCallback06, userState);
        }
        
        private void OnUpdateItemsInTableCompleted(object arg) {
            // Raises operationHandler06 only when a handler is attached.
            if ((this.operationHandler06 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler06(this, new DocumentSigning.UpdateItemsInTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes one item by id; the only outputs are the status code and error text.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/DeleteItemFromTable", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int DeleteItemFromTable(string UserToken, int StorageType, string TableName, int ItemID, out string ErrorMessage) {
            // Four arguments; ItemID is the last child element of the request.
            object[] results = this.Invoke("DeleteItemFromTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        ItemID});
            // Error text at index 1, status at index 0 as in the other operations.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void DeleteItemFromTableAsync(string UserToken, int StorageType, string TableName, int ItemID) {
            // Passes null as user state to the overload that takes one.
            this.DeleteItemFromTableAsync(UserToken, StorageType, TableName, ItemID, null);
        }
        
        public void DeleteItemFromTableAsync(string UserToken, int StorageType, string TableName, int ItemID, object userState) {
            // Cached in operationCallback07 on first use.
            if ((this.operationCallback07 == null)) {
                this.operationCallback07 = new System.Threading.SendOrPostCallback(this.OnDeleteItemFromTableCompleted);
            }
            this.InvokeAsync("DeleteItemFromTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        ItemID}, this.operationCallback07, userState);
        }
        
        private void OnDeleteItemFromTableCompleted(object arg) {
            // Raises operationHandler07 only when a handler is attached.
            if ((this.operationHandler07 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler07(this, new DocumentSigning.DeleteItemFromTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes by Query instead of by id, using the same kind of XML selector as
        /// UpdateItemsInTable.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/DeleteItemsFromTable", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int DeleteItemsFromTable(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query, out string ErrorMessage) {
            // Query replaces ItemID as the fourth argument.
            object[] results = this.Invoke("DeleteItemsFromTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Query});
            // Status at index 0, error text at index 1.
            ErrorMessage = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void DeleteItemsFromTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query) {
            // Passes null as user state to the overload that takes one.
            this.DeleteItemsFromTableAsync(UserToken, StorageType, TableName, Query, null);
        }
        
        public void DeleteItemsFromTableAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query, object userState) {
            // Cached in operationCallback08 on first use.
            if ((this.operationCallback08 == null)) {
                this.operationCallback08 = new System.Threading.SendOrPostCallback(this.OnDeleteItemsFromTableCompleted);
            }
            this.InvokeAsync("DeleteItemsFromTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Query}, this.operationCallback08, userState);
        }
        
        private void OnDeleteItemsFromTableCompleted(object arg) {
            // Raises operationHandler08 only when a handler is attached.
            if ((this.operationHandler08 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler08(this, new DocumentSigning.DeleteItemsFromTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Read operation returning rows as XML: Columns is a plain string and Query an XML node,
        /// both passed through untouched.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/GetTable", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetTable(string UserToken, int StorageType, string TableName, string Columns, System.Xml.XmlNode Query, out string ErrorMessage, out System.Xml.XmlNode Data) {
            // The response holds three slots: status, error text, then the data node.
            object[] results = this.Invoke("GetTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Columns,
                        Query});
            ErrorMessage = ((string)(results[1]));
            // The cast to XmlNode is a reference conversion, so a null slot gives null Data
            // instead of throwing, unlike the int casts.
            Data = ((System.Xml.XmlNode)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GetTableAsync(string UserToken, int StorageType, string TableName, string Columns, System.Xml.XmlNode Query) {
            // Passes null as user state to the overload that takes one.
            this.GetTableAsync(UserToken, StorageType, TableName, Columns, Query, null);
        }
        
        public void GetTableAsync(string UserToken, int StorageType, string TableName, string Columns, System.Xml.XmlNode Query, object userState) {
            // Cached in operationCallback09 on first use.
            if ((this.operationCallback09 == null)) {
                this.operationCallback09 = new System.Threading.SendOrPostCallback(this.OnGetTableCompleted);
            }
            this.InvokeAsync("GetTable", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Columns,
                        Query}, this.operationCallback09, userState);
        }
        
        private void OnGetTableCompleted(object arg) {
            // Raises operationHandler09 only when a handler is attached.
            if ((this.operationHandler09 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler09(this, new DocumentSigning.GetTableCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// CSV read: AddHeader and CultureIdent are sent as given, and the CSV text comes back in
        /// the third result slot as a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/GetTableAsCSV", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetTableAsCSV(string UserToken, int StorageType, string TableName, string Columns, bool AddHeader, string CultureIdent, System.Xml.XmlNode Query, out string ErrorMessage, out string CSVData) {
            // Seven arguments in declaration order; AddHeader serializes as an XML boolean
            // element.
            object[] results = this.Invoke("GetTableAsCSV", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Columns,
                        AddHeader,
                        CultureIdent,
                        Query});
            ErrorMessage = ((string)(results[1]));
            // A string cast yields null when the slot is null, so CSVData can be null without an
            // exception.
            CSVData = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GetTableAsCSVAsync(string UserToken, int StorageType, string TableName, string Columns, bool AddHeader, string CultureIdent, System.Xml.XmlNode Query) {
            // Passes null as user state to the overload that takes one.
            this.GetTableAsCSVAsync(UserToken, StorageType, TableName, Columns, AddHeader, CultureIdent, Query, null);
        }
        
        public void GetTableAsCSVAsync(string UserToken, int StorageType, string TableName, string Columns, bool AddHeader, string CultureIdent, System.Xml.XmlNode Query, object userState) {
            // Cached in operationCallback10 on first use.
            if ((this.operationCallback10 == null)) {
                this.operationCallback10 = new System.Threading.SendOrPostCallback(this.OnGetTableAsCSVCompleted);
            }
            this.InvokeAsync("GetTableAsCSV", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Columns,
                        AddHeader,
                        CultureIdent,
                        Query}, this.operationCallback10, userState);
        }
        
        private void OnGetTableAsCSVCompleted(object arg) {
            // Raises operationHandler10 only when a handler is attached.
            if ((this.operationHandler10 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.operationHandler10(this, new DocumentSigning.GetTableAsCSVCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request shape as GetTableAsCSV under a different SOAPAction; the output is returned
        /// as a string and not decoded here, so callers decode it themselves.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/GetTableAsCSVAsBase64", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetTableAsCSVAsBase64(string UserToken, int StorageType, string TableName, string Columns, bool AddHeader, string CultureIdent, System.Xml.XmlNode Query, out string ErrorMessage, out string CSVDataAsBase64) {
            // Arguments are identical in number and order to GetTableAsCSV.
            object[] results = this.Invoke("GetTableAsCSVAsBase64", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Columns,
                        AddHeader,
                        CultureIdent,
                        Query});
            ErrorMessage = ((string)(results[1]));
            // Index 2 carries the encoded text; a null slot gives a null string.
            CSVDataAsBase64 = ((string)(results[2]));
            return ((int)(results[0]));
        }
        
        public void GetTableAsCSVAsBase64Async(string UserToken, int StorageType, string TableName, string Columns, bool AddHeader, string CultureIdent, System.Xml.XmlNode Query) {
            // Passes null as user state to the overload that takes one.
            this.GetTableAsCSVAsBase64Async(UserToken, StorageType, TableName, Columns, AddHeader, CultureIdent, Query, null);
        }
        
        public void GetTableAsCSVAsBase64Async(string UserToken, int StorageType, string TableName, string Columns, bool AddHeader, string CultureIdent, System.Xml.XmlNode Query, object userState) {
            // Cached in operationCallback11 on first use.
            if ((this.operationCallback11 == null)) {
                this.operationCallback11 = new System.Threading.SendOrPostCallback(this.OnGetTableAsCSVAsBase64Completed);
            }
            this.InvokeAsync("GetTableAsCSVAsBase64", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Columns,
                        AddHeader,
                        CultureIdent,
                        Query}, this.operationCallback11, userState);
        }
        
        private void OnGetTableAsCSVAsBase64Completed(object arg) {
            if ((this.operationHandler11 != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the result in FetchCompletedEventArgs and raises operationHandler11, so
                // subscribers to this operation must expect that args type.
                this.operationHandler11(this, new DocumentSigning.FetchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Count is declared nullable with IsNullable set, so the response may carry an explicit
        /// nil element for it.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.fasservices.example/fasservices/GetCount", RequestNamespace="http://www.fasservices.example/fasservices", ResponseNamespace="http://www.fasservices.example/fasservices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetCount(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query, out string ErrorMessage, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] out System.Nullable<int> Count) {
            // Four arguments: no Columns here, only the Query that selects which items are
            // counted.
            object[] results = this.Invoke("GetCount", new object[] {
                        UserToken,
                        StorageType,
                        TableName,
                        Query});
            ErrorMessage = ((string)(results[1]));
            // Casting a boxed null to Nullable<int> gives a null Count rather than throwing, so
            // callers must check HasValue; a nil count leaves Count null while the status is still
            // read from index 0.
            Count = ((System.Nullable<int>)(results[2]));
            // The status code is read last, after both out values are assigned.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Passes null as user state to the overload that takes one.
        /// </summary>
        public void GetCountAsync(string UserToken, int StorageType, string TableName, System.Xml.XmlNode Query) {
            this.GetCountAsync(UserToken, StorageType, TableName, Query, null);
        }
    }
}
