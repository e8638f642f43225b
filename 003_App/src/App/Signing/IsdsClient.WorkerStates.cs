/*
 * Holds the endpoint path constants, enums and small per-operation state objects the client uses
 * to run requests in the background and hand their results back. Most context classes carry a
 * Client reference and an OnCompleted callback: OnDoWork runs one client call on the worker and
 * stores its return value in e.Result, and OnWorkCompleted reads that result and passes it to the
 * callback if one is set. SendRequestContext and ResponseContext work as a pair: Execute posts
 * RequestXml to the VoDZ endpoint, and the response goes to HandleResponse, which stores the
 * outcome in ResponseContext.Result. Each context's fields are read when its methods run, so they
 * must be filled in before the work starts.
 */
namespace App.Signing
{
    using QuameLor;
    using QuameLor.Core;
    using QuameLor.Core.Logging;
    using QuameLor.ISDS;
    using QuameLor.ISDS.Model;
    using System;
    using System.ComponentModel;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Xml;

    public partial class IsdsClient
    {
        #region Constants

        /// <summary>
        /// Relative paths, each beginning with /DS/, for the service areas the client addresses.
        /// </summary>
        private static class EndPointPaths
        {
            internal const string DxEndPoint = @"/DS/dx";
            internal const string DzEndPoint = @"/DS/dz";
            internal const string VodzEndPoint = @"/DS/vodz";
            internal const string DfEndPoint = @"/DS/df";
            internal const string ManageEndPoint = @"/DS/DsManage";
            internal const string ArchEndPoint = @"/DS/arch";
        }

        #endregion

        #region Subtypes

        private sealed partial class ExecuteDataBoxFetchState
        {
            #region Methods

            internal void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // A null event argument or a result of another type both reach the callback as
                // null.
                var received = (e != null
                    ? e.Result as IMessageResult
                    : null);
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(326541));

                // The callback is copied to a local so the null check and the call see the same
                // delegate.
                var callback = this.OnCompleted;
                if (null != callback)
                {
                    callback(received);
                }
            }

            #endregion
        }

        /// <summary>
        /// Holds what the response handler needs and what it produces; Result stays null until
        /// HandleResponse or a failed send sets it.
        /// </summary>
        private sealed class ResponseContext
        {
            #region Fields

            public IsdsClient Client;
            public CancellationToken CancelToken;
            public IMessageResult Result;
            public bool IsSecondaryType;
            public string Payload;
            public Action<HttpWebResponse> OnResponse;

            #endregion

            #region Constructors

            public ResponseContext()
            {
            }

            #endregion

            #region Methods

            internal void HandleResponse(HttpWebResponse response)
            {
                // A null response is only logged, leaving Result as it was.
                if (response == null)
                {
                    Logger.Log(StringTable.GetString2(320282));
                }
                else if (!Client.ValidateResponse(response))
                {
                    // A response that Client.ValidateResponse rejects is wrapped in a plain
                    // IMessageResult instead of being parsed as a data message.
                    this.Result = new IMessageResult(response);
                }
                else
                {
                    Logger.Log(StringTable.GetString2(320343));
                    // IsSecondaryType picks the message type, ISDS_TS when true and NotTS
                    // otherwise, and Payload is passed along with the response.
                    this.Result = new DataMessageResponse(response, (this.IsSecondaryType ? DataMessageType.ISDS_TS : DataMessageType.NotTS), this.Payload);
                    Logger.Log(StringTable.GetString2(35091));
                }
            }

            #endregion
        }

        private sealed class SendRequestContext
        {
            #region Fields

            public XmlDocument RequestXml;
            /// <summary>
            /// SOAP version passed through to BeginSendXmlRequest.
            /// </summary>
            public IsdsClient.SoapVersion soapVer;
            public WebHeaderCollection Headers;
            public IsdsClient.ResponseContext Holder;

            #endregion

            #region Constructors

            public SendRequestContext()
            {
            }

            #endregion

            #region Methods

            internal void Execute()
            {
                try
                {
                    // The response delegate is created on first use and cached in
                    // Holder.OnResponse, so later calls reuse the same HandleResponse delegate;
                    // the request always targets the VoDZ endpoint and carries Holder's
                    // cancellation token.
                    this.Holder.Client.BeginSendXmlRequest(this.RequestXml, this.Holder.Client.GetEndPointUrl(IsdsClient.ISDSEndPoint.VoDZ), this.soapVer, this.Headers, this.Holder.CancelToken, null, (this.Holder.OnResponse ?? (this.Holder.OnResponse = new Action<HttpWebResponse>(this.Holder.HandleResponse))));
                }
                catch (Exception exception)
                {
                    // Once cancellation has been requested, the exception is treated as expected:
                    // only its message is logged and Result is not changed.
                    if (this.Holder.CancelToken.IsCancellationRequested)
                    {
                        Logger.Log(StringTable.GetString2(6903) + exception.Message);
                    }
                    else
                    {
                        Logger.Log(StringTable.GetString2(9841) + exception.ToString());
                        var webException = (exception as WebException);
                        if (webException != null)
                        {
                            // For a WebException the HTTP response attached to it is wrapped as
                            // the result; WebException.Response is null when no response was
                            // received, and exceptions of other types leave Result unchanged.
                            this.Holder.Result = new IMessageResult((HttpWebResponse)webException.Response);
                        }
                    }
                }
            }

            #endregion
        }

        private sealed class DataBoxLoadContext
        {
            #region Fields

            public IsdsClient Client;
            public string Payload;
            public bool IsSecondaryType;
            public Action<IMessageResult> OnCompleted;

            #endregion

            #region Constructors

            public DataBoxLoadContext()
            {
            }

            #endregion

            #region Methods

            internal void OnDoWork(object sender, DoWorkEventArgs e)
            {
                // Runs on the worker thread; the loaded message becomes the worker result.
                e.Result = this.Client.LoadMessage(this.Payload, this.IsSecondaryType);
            }

            internal void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                var received = default(IMessageResult);
                if (e != null)
                {
                    // A direct cast rather than as, so a result of another type throws here
                    // instead of reaching the callback as null.
                    received = (IMessageResult)e.Result;
                }
                Logger.Log(StringTable.GetString2(407489));

                var callback = this.OnCompleted;
                if (callback == null)
                {
                    return;
                }

                callback(received);
            }

            #endregion
        }

        private sealed class DataBoxInfoContext
        {
            #region Fields

            public IsdsClient Client;
            public Action<AuthorLookupResult> OnCompleted;

            #endregion

            #region Constructors

            public DataBoxInfoContext()
            {
            }

            #endregion

            #region Methods

            internal void OnDoWork(object sender, DoWorkEventArgs e)
            {
                // A non-string argument becomes null before FindDataBoxInfo is called.
                e.Result = this.Client.FindDataBoxInfo(e.Argument as string);
            }

            internal void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                var action = this.OnCompleted;
                if (action == null)
                {
                    return;
                }

                // e.Result is read only when a callback is set; RunWorkerCompletedEventArgs.Result
                // throws if the worker raised an exception or was cancelled.
                var received = e.Result as AuthorLookupResult;
                action(received);
            }

            #endregion
        }

        private sealed class SearchContext
        {
            #region Fields

            public IsdsClient Client;
            public string Payload;
            public bool IncludeArchived;
            public string SearchOwner;
            public string SearchAddress;
            public string SearchSubject;
            public string SearchReference;
            public Action<SimpleResponse> OnCompleted;

            #endregion

            #region Constructors

            public SearchContext()
            {
            }

            #endregion

            #region Methods

            internal void OnDoWork(object sender, DoWorkEventArgs e)
            {
                // All search fields are read at the moment the worker runs, not when the context
                // is created.
                e.Result = this.Client.SendInfoRequest(this.Payload, this.IncludeArchived, this.SearchOwner, this.SearchAddress, this.SearchSubject, this.SearchReference);
            }

            internal void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                var received = e.Result as SimpleResponse;
                Logger.Log(StringTable.GetString2(407552));

                var action = this.OnCompleted;
                if (action == null)
                {
                    return;
                }
                action(received);
            }

            #endregion
        }

        private sealed class FlagResetContext
        {
            #region Fields

            public bool ClearedFlag;

            #endregion

            #region Methods

            /// <summary>
            /// Clears ClearedFlag and always returns null.
            /// </summary>
            internal string ResetFlag()
            {
                this.ClearedFlag = false;
                return null;
            }

            #endregion
        }

        private sealed class DataBoxDetailContext
        {
            #region Fields

            public IsdsClient Client;
            public Action<ResultDocumentResponse> OnCompleted;

            #endregion

            #region Constructors

            public DataBoxDetailContext()
            {
            }

            #endregion

            #region Methods

            internal void OnDoWork(object sender, DoWorkEventArgs e)
            {
                // A non-string argument becomes null before DownloadMessage is called.
                e.Result = this.Client.DownloadMessage(e.Argument as string);
            }

            internal void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                var received = e.Result as ResultDocumentResponse;
                Logger.Log(StringTable.GetString2(407607));

                var action = this.OnCompleted;
                if (action == null)
                {
                    return;
                }
                action(received);
            }

            #endregion
        }

        #endregion

        #region Enums

        /// <summary>
        /// Argument to GetEndPointUrl; Execute above uses VoDZ.
        /// </summary>
        private enum ISDSEndPoint
        {
            Info,
            Operations,
            Search,
            Manage,
            VoDZ,
            Arch
        }

        public enum ISDSEndPointVersion
        {
            V1,
            V2
        }

        /// <summary>
        /// Passed with each request to BeginSendXmlRequest.
        /// </summary>
        public enum SoapVersion
        {
            Soap11,
            Soap12
        }

        #endregion
    }
}
