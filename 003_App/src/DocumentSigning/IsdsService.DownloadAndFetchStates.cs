/*
 * Holds the per-call state behind the service's background downloads and SOAP fetches. The worker
 * classes carry the inputs a job needs. Their DoWork handler runs a blocking IsdsService call on a
 * BackgroundWorker and stores the outcome in e.Result. Their completion handler casts that result
 * back, logs, and hands it to Completed. The SOAP classes pass a handler to SendRequestAsync,
 * which validates the HttpWebResponse and turns it into a DownloadResult, a parsed XML element or
 * a ZfoResult. The progress classes chain attachment, finished bytes and total size so that a
 * per-file fraction becomes an overall percentage.
 */
using QuameLor.Core;
using QuameLor.ISDS.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Xml;

namespace DocumentSigning
{
    public partial class IsdsService
    {
        /// <summary>
        /// Carries the inputs for a multi-attachment download on a BackgroundWorker:
        /// DownloadAttachments is the DoWork handler and OnDownloadAttachmentsCompleted the
        /// RunWorkerCompleted handler, so the fields they read must be set before the worker
        /// starts.
        /// </summary>
        private sealed class AttachmentDownloadState
        {
            public List<AttachedFile> Attachments;
            public IsdsService Service;
            public DataBoxInfo2 Client;
            public MessageRecord Message;
            public Action<float> ProgressChanged;
            public Action<global::DownloadResult> Completed;

            /// <summary>
            /// Picks the strategy from the summed FileSize of all attachments. The threshold is 20
            /// * 1024 * 1024 = 20,971,520 bytes, compared with &gt;=, so files of 15 MB and 6 MB
            /// (22,020,096 bytes together) go one by one, while a single 19 MB file goes in one
            /// request. An empty list sums to 0 and takes the all-at-once path.
            /// </summary>
            internal void DownloadAttachments(object sender, DoWorkEventArgs e)
            {
                long totalSize = 0L;
                foreach (AttachedFile attachment in Attachments)
                    totalSize += attachment.FileSize;

                // 20 MB and more are downloaded one by one
                if (totalSize >= 20L * 1024 * 1024)
                {
                    // Logs the combined size before the per-file path, so the log shows the figure
                    // that triggered it.
                    Logger.Log(MessageStrings.GetString(400434) + Util.GetBestSizeString(totalSize) + MessageStrings.GetString(400481), Logger.Verbosity.Info);
                    // Both strategies receive the same ProgressChanged callback. Their return
                    // value becomes e.Result, which OnDownloadAttachmentsCompleted reads back.
                    e.Result = Service.DownloadAttachmentsOneByOne(Client, Message, Attachments, ProgressChanged);
                    return;
                }

                e.Result = Service.DownloadAttachmentsAtOnce(Client, Message, Attachments, ProgressChanged);
            }

            /// <summary>
            /// Null event args yield a null result that is still passed to Completed, so its target
            /// must accept null. If DoWork threw, reading e.Result rethrows that error wrapped in a
            /// TargetInvocationException instead of returning a value.
            /// </summary>
            internal void OnDownloadAttachmentsCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                global::DownloadResult result = null;
                if (e != null)
                    result = (global::DownloadResult)e.Result;

                Logger.Log(MessageStrings.GetString(400556), Logger.Verbosity.Info);

                // Completed is optional; without it the result is dropped after the log entry.
                if (Completed != null)
                    Completed(result);
            }
        }

        /// <summary>
        /// ReportProgress reaches the callback through Context.Progress.Progress.ProgressChanged,
        /// so replacing this field changes it for every state object holding this same instance.
        /// </summary>
        private sealed class ProgressCallbackHolder
        {
            public Action<float> ProgressChanged;
        }

        /// <summary>
        /// StartPercent is added to a byte count in ReportProgress and divided by TotalSize, so it
        /// acts as the number of bytes finished before the current attachment, not as a percentage.
        /// </summary>
        private sealed class AttachmentProgressState
        {
            public float StartPercent;
            public long TotalSize;
            public ProgressCallbackHolder Progress;
        }

        private sealed class AttachmentProgressContext
        {
            public AttachedFile Attachment;
            public AttachmentProgressState Progress;
        }

        /// <summary>
        /// Converts a per-attachment fraction into an overall percentage. Example: TotalSize 4,000,
        /// StartPercent 1,000, attachment FileSize 2,000, fraction 0.5 gives BytesDownloaded =
        /// 1,000 and percent = (1,000 + 1,000) * 100 / 4,000 = 50.
        /// </summary>
        private sealed class AttachmentProgressReporter
        {
            /// <summary>
            /// Bytes of the current attachment implied by the last reported fraction, excluding
            /// earlier attachments.
            /// </summary>
            public float BytesDownloaded;
            public AttachmentProgressContext Context;

            internal void ReportProgress(float fraction)
            {
                // Without a callback nothing is computed, so BytesDownloaded keeps its earlier
                // value.
                if (Context.Progress.Progress.ProgressChanged != null)
                {
                    BytesDownloaded = Context.Attachment.FileSize * fraction;
                    float percent = (Context.Progress.StartPercent + BytesDownloaded) * 100f / Context.Progress.TotalSize;
                    Context.Progress.Progress.ProgressChanged(percent);
                }
            }
        }

        /// <summary>
        /// Worker state for the per-file path alone: unlike AttachmentDownloadState it skips the
        /// size check and calls DownloadAttachmentsOneByOne whatever the total size.
        /// </summary>
        private sealed class SingleAttachmentDownloadState
        {
            public IsdsService Service;
            public DataBoxInfo2 Client;
            public MessageRecord Message;
            public List<AttachedFile> Attachments;
            public Action<float> ProgressChanged;
            public Action<global::DownloadResult> Completed;

            internal void DownloadAttachment(object sender, DoWorkEventArgs e)
            {
                e.Result = Service.DownloadAttachmentsOneByOne(Client, Message, Attachments, ProgressChanged);
            }

            /// <summary>
            /// The worker result is cast first to AttachmentResult and then to DownloadResult, so a
            /// result of any other type throws InvalidCastException here. Null event args pass null
            /// to Completed.
            /// </summary>
            internal void OnDownloadAttachmentCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                AttachmentResult result = null;
                if (e != null)
                    result = (AttachmentResult)e.Result;

                Logger.Log(MessageStrings.GetString(400603), Logger.Verbosity.Info);

                if (Completed != null)
                    Completed((global::DownloadResult)result);
            }
        }

        /// <summary>
        /// Fetches one data message by MessageId on a worker thread through GetDataMessage. It
        /// delivers the FetchResult, or null when the event args are null, to Completed.
        /// </summary>
        private sealed class DataMessageFetchState
        {
            public IsdsService Service;
            public string MessageId;
            public Action<FetchResult> Completed;

            internal void FetchDataMessage(object sender, DoWorkEventArgs e)
            {
                e.Result = Service.GetDataMessage(MessageId);
            }

            internal void OnFetchDataMessageCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                FetchResult response = null;
                if (e != null)
                    response = (FetchResult)e.Result;

                Logger.Log(MessageStrings.GetString(400656), Logger.Verbosity.Info);

                if (Completed != null)
                    Completed(response);
            }
        }

        /// <summary>
        /// Shared context for one SOAP data-message request. SoapRequestState reads Service, Token,
        /// ElementPrefix, UseDetailedType and MessageId from it and writes the outcome into
        /// Response, which stays unchanged when no branch sets it.
        /// </summary>
        private sealed class DataMessageRequestState
        {
            public IsdsService Service;
            public CancellationToken Token;
            public DownloadResult Response;
            public string ElementPrefix;
            public bool UseDetailedType;
            public string MessageId;
        }

        /// <summary>
        /// Sends the request to the Operations endpoint with no extra headers and handles the reply
        /// in HandleSoapResponse; every outcome is written to State.Response rather than returned.
        /// </summary>
        private sealed class SoapRequestState
        {
            public XmlDocument ResponseXml;
            public SoapVersion soapVer;
            public DataMessageRequestState State;

            internal void SendRequestAttempt()
            {
                try
                {
                    // Only exceptions that escape this call reach the catch below.
                    State.Service.SendRequestAsync(ResponseXml, State.Service.GetEndpointUrl(ISDSEndPoint.Operations), soapVer, null, State.Token, null, HandleSoapResponse);
                }
                catch (Exception e)
                {
                    // On cancellation only the message is logged and Response stays unchanged.
                    // Otherwise the full exception is logged, and for a WebException its
                    // HttpWebResponse is wrapped into Response. Other exception types leave
                    // Response unchanged.
                    if (State.Token.IsCancellationRequested)
                    {
                        Logger.Log(MessageStrings.GetString(5464) + e.Message, Logger.Verbosity.Info);
                    }
                    else
                    {
                        Logger.Log(MessageStrings.GetString(9786) + e.ToString(), Logger.Verbosity.Info);

                        if (e is WebException)
                            State.Response = new DownloadResult((HttpWebResponse)((WebException)e).Response);
                    }
                }
            }

            /// <summary>
            /// There are three outcomes. A null response is logged and leaves State.Response
            /// unchanged. A response failing ValidateResponse is wrapped as it is. A valid one is
            /// parsed as XML, and its first matching element becomes the result.
            /// </summary>
            internal void HandleSoapResponse(HttpWebResponse webResponse)
            {
                if (webResponse == null)
                {
                    Logger.Log(MessageStrings.GetString(323301), Logger.Verbosity.Info);
                    return;
                }

                if (!State.Service.ValidateResponse(webResponse))
                {
                    State.Response = new DownloadResult(webResponse);
                    return;
                }

                Logger.Log(MessageStrings.GetString(323362), Logger.Verbosity.Info);
                // The same XmlDocument that was given to SendRequestAsync is emptied and refilled
                // from the response stream, so after this it no longer holds its earlier content.
                ResponseXml.RemoveAll();
                ResponseXml.Load(webResponse.GetResponseStream());

                // The two-argument GetElementsByTagName matches by local name and namespace URI.
                // The name is ElementPrefix plus a fixed suffix, so changing ElementPrefix selects
                // a different element. When nothing matches, Response stays unchanged.
                var nodeList = ResponseXml.GetElementsByTagName(State.ElementPrefix + MessageStrings.GetString(324688), MessageStrings.GetString(316571));
                if (nodeList == null || nodeList.Count == 0)
                {
                    Logger.Log(MessageStrings.GetString(324705) + State.ElementPrefix + MessageStrings.GetString(324724), Logger.Verbosity.Info);
                    return;
                }

                Logger.Log(MessageStrings.GetString(34304), Logger.Verbosity.Info);
                // Only the first match is used. UseDetailedType picks the direction: true gives
                // SentOutgoing, false gives Received.
                State.Response = new DownloadResult((XmlElement)nodeList[0], State.UseDetailedType ? DataMessageType.SentOutgoing : DataMessageType.Received, State.MessageId);
            }
        }

        /// <summary>
        /// Worker state that downloads one message either from the cache or over SOAP, chosen by
        /// MessageRecord.FromCache.
        /// </summary>
        private sealed class OperationRunState
        {
            public IsdsService Service;
            public Action<DownloadResult> Completed;

            internal void RunOperation(object sender, DoWorkEventArgs e)
            {
                // e.Argument must be a List<object> holding the MessageRecord, the
                // mark-as-downloaded flag and the CancellationToken at indexes 0, 1 and 2. A
                // shorter list or a wrong type at index 1 or 2 throws. A non-MessageRecord at
                // index 0 becomes null and fails at the FromCache check.
                List<object> arguments = e.Argument as List<object>;
                MessageRecord message = arguments[0] as MessageRecord;
                bool markAsDl = (bool)arguments[1];
                CancellationToken ct = (CancellationToken)arguments[2];

                // Both paths get the same id, flag and token, so only the source differs.
                if (message.FromCache)
                {
                    e.Result = Service.DownloadMessageCache(message.DmID, markAsDl, ct);
                    return;
                }

                e.Result = Service.DownloadMessageSOAP(message.DmID, markAsDl, ct);
            }

            /// <summary>
            /// Passes the result to Completed, or null when the event args are null.
            /// </summary>
            internal void OnOperationCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                DownloadResult response = null;
                if (e != null)
                    response = (DownloadResult)e.Result;

                // The unindent runs before the completion message, so that message is logged one
                // level out, even when e is null.
                Logger.Unindent(1);
                Logger.Log(MessageStrings.GetString(328783), Logger.Verbosity.Info);

                if (Completed != null)
                    Completed(response);
            }
        }

        /// <summary>
        /// Reply handler for the VoDZ request sent by SoapRequestSenderState. Unlike
        /// HandleSoapResponse it parses no XML and wraps the whole valid response in a ZfoResult.
        /// </summary>
        private sealed class SoapResponseState
        {
            public IsdsService Service;
            public CancellationToken Token;
            public DownloadResult Response;
            public bool UseDetailedType;
            public string MessageId;

            internal void HandleResponse(HttpWebResponse webResponse)
            {
                // A null response is only logged; Response keeps its previous value.
                if (webResponse == null)
                {
                    Logger.Log(MessageStrings.GetString(323301), Logger.Verbosity.Info);
                    return;
                }

                if (!Service.ValidateResponse(webResponse))
                {
                    Response = new DownloadResult(webResponse);
                    return;
                }

                Logger.Log(MessageStrings.GetString(323362), Logger.Verbosity.Info);
                // UseDetailedType maps true to SentOutgoing and false to Received, as in the other
                // handlers.
                Response = new ZfoResult(webResponse, UseDetailedType ? DataMessageType.SentOutgoing : DataMessageType.Received, MessageId);
                Logger.Log(MessageStrings.GetString(34304), Logger.Verbosity.Info);
            }
        }

        /// <summary>
        /// Sends to the VoDZ endpoint with the extra Headers and routes the reply to
        /// State.HandleResponse. Its catch handling matches SoapRequestState, writing into
        /// State.Response.
        /// </summary>
        private sealed class SoapRequestSenderState
        {
            public XmlDocument ResponseXml;
            public SoapVersion soapVer;
            public WebHeaderCollection Headers;
            public SoapResponseState State;

            internal void SendRequest()
            {
                try
                {
                    State.Service.SendRequestAsync(ResponseXml, State.Service.GetEndpointUrl(ISDSEndPoint.VoDZ), soapVer, Headers, State.Token, null, State.HandleResponse);
                }
                catch (Exception e)
                {
                    if (State.Token.IsCancellationRequested)
                    {
                        Logger.Log(MessageStrings.GetString(5464) + e.Message, Logger.Verbosity.Info);
                    }
                    else
                    {
                        Logger.Log(MessageStrings.GetString(9786) + e.ToString(), Logger.Verbosity.Info);

                        if (e is WebException)
                            State.Response = new DownloadResult((HttpWebResponse)((WebException)e).Response);
                    }
                }
            }
        }

        /// <summary>
        /// Instead of storing a Response field, this handler delivers the outcome to Completed
        /// directly: null when no response arrived, a plain DownloadResult when validation fails,
        /// and a ZfoResult otherwise.
        /// </summary>
        private sealed class ResponseCompletionState
        {
            public string ElementPrefix;
            public Action<DownloadResult> Completed;
            public IsdsService Service;
            public bool UseDetailedType;
            public string MessageId;

            internal void HandleFetchResponse(HttpWebResponse webResponse)
            {
                if (webResponse == null)
                {
                    Logger.Log(MessageStrings.GetString(400723), Logger.Verbosity.Info);
                    Logger.Log(ElementPrefix + MessageStrings.GetString(324153), Logger.Verbosity.Info);
                    // Each of the three exits logs ElementPrefix with the same suffix and
                    // unindents the log by one level before calling Completed, so the indentation
                    // changes once per reply.
                    Logger.Unindent(1);

                    // Completed may be null; the outcome is then discarded after logging.
                    if (Completed != null)
                        Completed(null);
                    return;
                }

                if (!Service.ValidateResponse(webResponse))
                {
                    Logger.Log(ElementPrefix + MessageStrings.GetString(324153), Logger.Verbosity.Info);
                    Logger.Unindent(1);

                    if (Completed != null)
                        Completed(new DownloadResult(webResponse));
                    return;
                }

                Logger.Log(MessageStrings.GetString(323362), Logger.Verbosity.Info);
                ZfoResult result = new ZfoResult(webResponse, UseDetailedType ? DataMessageType.SentOutgoing : DataMessageType.Received, MessageId);
                Logger.Log(MessageStrings.GetString(34304), Logger.Verbosity.Info);
                Logger.Log(ElementPrefix + MessageStrings.GetString(324153), Logger.Verbosity.Info);
                Logger.Unindent(1);

                if (Completed != null)
                    Completed(result);
            }
        }

        /// <summary>
        /// Runs GetMessage(MessageId, UseDetailedType) on a worker and passes its DownloadResult,
        /// or null when the event args are null, to Completed.
        /// </summary>
        private sealed class FetchMessageState
        {
            public IsdsService Service;
            public string MessageId;
            public bool UseDetailedType;
            public Action<DownloadResult> Completed;

            internal void FetchMessage(object sender, DoWorkEventArgs e)
            {
                e.Result = Service.GetMessage(MessageId, UseDetailedType);
            }

            internal void OnFetchMessageCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                DownloadResult response = null;
                if (e != null)
                    response = (DownloadResult)e.Result;

                Logger.Log(MessageStrings.GetString(400786), Logger.Verbosity.Info);

                if (Completed != null)
                    Completed(response);
            }
        }

        private sealed partial class ContentDecodeState
        {
            public IsdsService Service;
            public Action<ContentResult> Callback;

            /// <summary>
            /// e.Argument is read with as string, so a non-string argument reaches
            /// SearchMessageDetail as null. The search result is left in e.Result for the
            /// completion handler.
            /// </summary>
            internal void DecodeContent(object sender, DoWorkEventArgs e)
            {
                e.Result = Service.SearchMessageDetail(e.Argument as string);
            }
        }
    }
}
