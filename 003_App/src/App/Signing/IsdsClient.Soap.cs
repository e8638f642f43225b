/*
 * Builds and sends SOAP requests over HttpWebRequest, and helps build and read their XML. A
 * request is posted either as a plain XML body, synchronously or with a callback, or as a
 * multipart body holding the SOAP document followed by a file read from disk. All three send paths
 * apply caller headers the same way and log through the shared logger. Replies come back as
 * HttpWebResponse objects, including error replies carried by a WebException, and can be checked
 * with ValidateResponse and IsNotSoapFault. The static helpers create elements in fixed namespaces
 * and find the first matching descendant, returning null when the parent, element or response is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace App.Signing
{
    public partial class IsdsClient
    {
        /// <summary>
        /// Posts the document and blocks for the reply. An error reply that arrives inside a
        /// WebException is returned instead of thrown, so the caller can still read the status and
        /// body of a fault. Any other failure is logged and yields null. When onProgress is given,
        /// it receives a percentage from 0 to 100.
        /// </summary>
        private HttpWebResponse SendXmlRequest(XmlDocument document, string url, SoapVersion soapVersion,
            WebHeaderCollection headers, Action<float> onProgress)
        {
            try
            {
                HttpWebRequest request = CreateSoapRequest(url, soapVersion);
                if (headers != null)
                {
                    foreach (string key in headers.AllKeys)
                    {
                        // Errors are caught for each header, so one bad name or value is logged
                        // with its key, value and message and does not stop the request.
                        try
                        {
                            // The key that equals one string-table value, ignoring case, goes into
                            // request.Accept rather than Headers.Add, because HttpWebRequest
                            // throws from Headers.Add for restricted headers such as Accept.
                            if (key.Equals(StringTable.GetString2(318518), StringComparison.OrdinalIgnoreCase))
                                request.Accept = headers[key];
                            else
                                request.Headers.Add(key, headers[key]);
                        }
                        catch (Exception headerError)
                        {
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318531) + key +
                                                              StringTable.GetString2(10363) + headers[key] +
                                                              StringTable.GetString2(6952) + headerError.Message);
                        }
                    }
                }
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318598));
                // The request stream is disposed before GetResponse, which ends the upload so that
                // the reply can be read.
                using (Stream requestStream = request.GetRequestStream())
                {
                    // UTF8Encoding(false) writes no byte order mark in front of the XML.
                    XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
                    // Without a progress callback, the XML is streamed straight into the request
                    // with no copy kept in memory.
                    if (onProgress == null)
                    {
                        using (XmlWriter writer = XmlWriter.Create(requestStream, settings))
                        {
                            document.Save(writer);
                        }
                    }
                    else
                    {
                        // With a progress callback, the document is first serialized into memory
                        // so its total length is known, then copied to the network in 100 KiB
                        // chunks.
                        int bufferSize = 102400;
                        byte[] buffer = new byte[bufferSize];
                        int bytesRead = 0;
                        long bytesWritten = 0;
                        using (MemoryStream buffered = new MemoryStream())
                        {
                            using (XmlWriter writer = XmlWriter.Create(buffered, settings))
                            {
                                document.Save(writer);
                            }
                            // Example: a 250,000-byte body gives 0.0004 percent per byte, so
                            // chunks of 102,400, 102,400 and 45,200 bytes report about 40.96,
                            // 81.92 and 100.
                            float percentPerByte = 100 / (float)buffered.Length;
                            buffered.Position = 0;
                            while ((bytesRead = buffered.Read(buffer, 0, bufferSize)) > 0)
                            {
                                requestStream.Write(buffer, 0, bytesRead);
                                if (onProgress != null)
                                {
                                    bytesWritten += bytesRead;
                                    onProgress(bytesWritten * percentPerByte);
                                }
                            }
                        }
                    }
                    requestStream.Flush();
                }
                // GetResponse throws a WebException for HTTP error statuses; that case is handled
                // in the catch below.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response == null)
                {
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318635));
                }
                else if (response.ContentLength < 0)
                {
                    // A negative ContentLength means the reply carried no Content-Length header,
                    // as with chunked replies.
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318682));
                }
                else
                {
                    QuameLor.Core.Logging.Logger.Log(response.ContentLength +
                                                      StringTable.GetString2(318765));
                }
                return response;
            }
            catch (Exception ex)
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318820) + ex.ToString());
                // Only a WebException that carries a server reply becomes a return value; the
                // caller then owns that response and must dispose it.
                if (ex is WebException webException)
                {
                    if (webException.Response != null)
                    {
                        return webException.Response as HttpWebResponse;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Does the same upload as SendXmlRequest, but the body is written synchronously on the
        /// calling thread and only the wait for the reply is asynchronous. The callback then runs
        /// from OnResponseReceived on the thread that completes the call. Unlike the synchronous
        /// version, exceptions during header setup or upload are not caught and reach the caller.
        /// </summary>
        private void BeginSendXmlRequest(XmlDocument document, string url, SoapVersion soapVersion,
            WebHeaderCollection headers, CancellationToken cancellationToken, Action<float> onProgress,
            Action<HttpWebResponse> callback)
        {
            HttpWebRequest request = CreateSoapRequest(url, soapVersion);
            if (headers != null)
            {
                foreach (string key in headers.AllKeys)
                {
                    try
                    {
                        if (key.Equals(StringTable.GetString2(318518), StringComparison.OrdinalIgnoreCase))
                            request.Accept = headers[key];
                        else
                            request.Headers.Add(key, headers[key]);
                    }
                    catch (Exception headerError)
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318531) + key +
                                                          StringTable.GetString2(10363) + headers[key] +
                                                          StringTable.GetString2(6952) + headerError.Message);
                    }
                }
            }
            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318598));
            using (Stream requestStream = request.GetRequestStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
                if (onProgress == null)
                {
                    using (XmlWriter writer = XmlWriter.Create(requestStream, settings))
                    {
                        document.Save(writer);
                    }
                }
                else
                {
                    int bufferSize = 102400;
                    byte[] buffer = new byte[bufferSize];
                    int bytesRead = 0;
                    long bytesWritten = 0;
                    using (MemoryStream buffered = new MemoryStream())
                    {
                        using (XmlWriter writer = XmlWriter.Create(buffered, settings))
                        {
                            document.Save(writer);
                        }
                        // Progress is reported as a percentage, computed the same way as in
                        // SendXmlRequest.
                        float percentPerByte = 100 / (float)buffered.Length;
                        buffered.Position = 0;
                        while ((bytesRead = buffered.Read(buffer, 0, bufferSize)) > 0)
                        {
                            requestStream.Write(buffer, 0, bytesRead);
                            if (onProgress != null)
                            {
                                bytesWritten += bytesRead;
                                onProgress(bytesWritten * percentPerByte);
                            }
                        }
                    }
                }
                requestStream.Flush();
            }
            // Cancellation is hooked up only after the body is sent, so it can abort the wait for
            // the reply but not the upload. A token equal to CancellationToken.None is skipped,
            // since it can never be cancelled.
            if (cancellationToken != CancellationToken.None)
            {
                // Abort makes the pending EndGetResponse throw a WebException, normally without a
                // response, so the callback then receives null.
                cancellationToken.Register(request.Abort);
            }
            // PendingRequest carries the request and the callback through BeginGetResponse's state
            // object to OnResponseReceived.
            PendingRequest pending = new PendingRequest { request = request, callback = callback };
            request.BeginGetResponse(OnResponseReceived, pending);
        }

        /// <summary>
        /// Completes the asynchronous call and passes the callback the normal reply, the error
        /// reply from a WebException, or null when the exception carries none. Only WebException is
        /// caught, so any other exception from EndGetResponse skips the callback.
        /// </summary>
        private void OnResponseReceived(IAsyncResult asyncResult)
        {
            PendingRequest pending = (PendingRequest)asyncResult.AsyncState;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)pending.request.EndGetResponse(asyncResult);
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
            }
            pending.callback(response);
        }

        /// <summary>
        /// Posts a SOAP 1.2 multipart body in two parts. The first part holds the serialized
        /// document, identified by contentId. The second is streamed from the file at
        /// attachment.Identifier, with part headers built from the attachment's subject, sender,
        /// IsEnabled flag and label. Progress is reported as a fraction of attachment.Size from 0
        /// to 1, not as a percentage.
        /// </summary>
        private HttpWebResponse SendMultipartRequest(string url,
            XmlDocument document,
            string contentId, EnvelopeInfo attachment, WebHeaderCollection headers = null, Action<float> onProgress = null)
        {
            try
            {
                // A new GUID on each call keeps the boundary unique, and the same value is placed
                // in the Content-Type and in front of every part.
                string boundary = StringTable.GetString2(318875) +
                                  Guid.NewGuid().ToString();
                HttpWebRequest request = CreateSoapRequest(url,
                    SoapVersion.Soap12);
                request.ContentType =
                    StringTable.GetString2(318886) + boundary +
                    StringTable.GetString2(12216);
                request.Headers.Add(StringTable.GetString2(319156),
                    StringTable.GetString2(36546));
                if (headers != null)
                {
                    foreach (string key in headers.AllKeys)
                    {
                        try
                        {
                            if (key.Equals(StringTable.GetString2(318518),
                                    StringComparison.OrdinalIgnoreCase))
                                request.Accept = headers[key];
                            else
                                request.Headers.Add(key, headers[key]);
                        }
                        catch (Exception headerError)
                        {
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318531) + key +
                                                              StringTable.GetString2(10363) + headers[key] +
                                                              StringTable.GetString2(6952) + headerError.Message);
                        }
                    }
                }
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318598));
                // The StreamWriter owns the request stream and closes it when disposed, which ends
                // the upload before GetResponse.
                Stream requestStream = request.GetRequestStream();
                using (StreamWriter textWriter = new StreamWriter(requestStream))
                {
                    textWriter.WriteLine();
                    textWriter.WriteLine(StringTable.GetString2(319181) + boundary);
                    textWriter.WriteLine(StringTable.GetString2(319186) +
                                         contentId + StringTable.GetString2(12216));
                    textWriter.WriteLine(StringTable.GetString2(319362));
                    textWriter.WriteLine(StringTable.GetString2(319425));
                    textWriter.WriteLine();
                    // Text and raw bytes share requestStream, so the writer is flushed before each
                    // direct write to keep the bytes in order.
                    textWriter.Flush();
                    XmlWriterSettings settings = new XmlWriterSettings
                        {Encoding = new UTF8Encoding(false)};
                    // XmlWriter.Create over a Stream leaves the stream open on dispose by default,
                    // so later text can follow the XML.
                    using (XmlWriter xmlWriter = XmlWriter.Create(requestStream, settings))
                    {
                        document.Save(xmlWriter);
                    }
                    textWriter.WriteLine();
                    textWriter.WriteLine();
                    textWriter.WriteLine(StringTable.GetString2(319181) + boundary);
                    textWriter.WriteLine(StringTable.GetString2(319492) +
                                         attachment.Subject +
                                         StringTable.GetString2(319521) +
                                         attachment.Sender);
                    // IsEnabled chooses between two string-table values for this part header.
                    textWriter.WriteLine(StringTable.GetString2(319536) +
                                         (attachment.IsEnabled
                                             ? StringTable.GetString2(174679)
                                             : StringTable.GetString2(319591)));
                    textWriter.WriteLine(StringTable.GetString2(319604) +
                                         attachment.Label +
                                         StringTable.GetString2(319631));
                    textWriter.WriteLine(StringTable.GetString2(319634) +
                                         attachment.Sender +
                                         StringTable.GetString2(319713)
                                         + attachment.Sender +
                                         StringTable.GetString2(12216)); textWriter.WriteLine();
                    // This flush puts the part headers on the wire before the file bytes are
                    // written directly to the stream.
                    textWriter.Flush();
                    int bufferSize = 1048576;
                    byte[] buffer = new byte[bufferSize];
                    // Example: a 3,145,728-byte attachment read in 1 MiB chunks reports about
                    // 0.333, 0.667 and 1. A Size of 0 or less makes every report 0 instead of
                    // dividing by zero.
                    float fractionPerByte = attachment.Size > 0 ?
                        1f / attachment.Size
                        : 0;
                    long bytesWritten = 0;
                    // The file is opened read-only. A missing or locked file throws, and like
                    // other errors that are not web errors it is logged and becomes a null return.
                    using (FileStream file = new FileStream(attachment.Identifier,
                               FileMode.Open, FileAccess.Read))
                    {
                        int bytesRead = 0;
                        while ((bytesRead = file.Read(buffer, 0, bufferSize)) > 0)
                        {
                            requestStream.Write(buffer, 0, bytesRead);
                            if (onProgress != null)
                            {
                                bytesWritten += bytesRead;
                                onProgress(bytesWritten * fractionPerByte);
                            }
                        }
                    }
                    textWriter.WriteLine();
                    // The boundary prefix string is written both before and after the boundary on
                    // this line, forming the closing delimiter that ends the multipart body.
                    textWriter.WriteLine(StringTable.GetString2(319181) + boundary +
                                         StringTable.GetString2(319181));
                    textWriter.Flush(); requestStream.Flush();
                } HttpWebResponse response = (HttpWebResponse) request.GetResponse(); if (response == null)
                {
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318635));
                }
                else if (response.ContentLength < 0)
                {
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318682));
                }
                else
                {
                    QuameLor.Core.Logging.Logger.Log(response.ContentLength +
                                                      StringTable.GetString2(318765));
                }
                return response;
            }
            catch (WebException webException)
            {
                // A WebException with a server reply returns that reply. One without a reply is
                // neither logged nor rethrown and falls through to return null.
                if (webException.Response != null)
                {
                    return webException.Response as HttpWebResponse;
                }
            }
            catch (Exception ex)
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(318820)
                                                  + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Accepts 200, 302 and 301, the same set that ValidateResponse checks inline.
        /// </summary>
        [Obsolete("Pouzij ISDSResponse.isValidResponse()")]
        private bool IsAcceptableStatus(HttpStatusCode statusCode)
        {
            if (statusCode == HttpStatusCode.OK ||
                statusCode == HttpStatusCode.Found ||
                statusCode == HttpStatusCode.MovedPermanently)
            {
                return true;
            }
            return statusCode == HttpStatusCode.MovedPermanently;
        }

        /// <summary>
        /// Returns false for a SOAP fault header before looking at the status, then accepts only
        /// 200, 302 or 301 and logs the status and description for anything else. The response must
        /// not be null, because StatusCode is read on the first line.
        /// </summary>
        private bool ValidateResponse(HttpWebResponse response)
        {
            HttpStatusCode statusCode = response.StatusCode;
            if (!IsNotSoapFault(response))
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(319740));
                return false;
            }
            bool accepted = statusCode == HttpStatusCode.OK ||
                            statusCode == HttpStatusCode.Found ||
                            statusCode == HttpStatusCode.MovedPermanently;
            if (!accepted)
            {
                QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(319783),
                    response.StatusCode, response.StatusDescription));
            }
            return accepted;
        }

        /// <summary>
        /// Judges a fault by one response header only. A null response gives false and a missing
        /// header gives true. A header that is present gives false only when it equals a
        /// string-table value exactly, using case-sensitive ordinal comparison.
        /// </summary>
        public static bool IsNotSoapFault(HttpWebResponse response)
        {
            if (response == null)
            {
                return false;
            }
            string headerValue = response.GetResponseHeader(StringTable.GetString2(319864));
            if (headerValue != null)
            {
                return !headerValue.Equals(StringTable.GetString2(319911));
            }
            return true;
        }

        /// <summary>
        /// Creates the element in one of two prefix and namespace pairs: Soap11 selects the first,
        /// and any other SoapVersion selects the second. A null or empty value leaves the element
        /// without text.
        /// </summary>
        public static XmlElement CreateSoapElement(XmlDocument doc,
            string localName, SoapVersion soapVersion, string value = null)
        {
            XmlElement element;
            if (soapVersion == SoapVersion.Soap11)
            {
                element = doc.CreateElement(StringTable.GetString2(319946),
                    localName,
                    StringTable.GetString2(51652));
            }
            else
            {
                element = doc.CreateElement(StringTable.GetString2(51643),
                    localName,
                    StringTable.GetString2(319961));
            }
            if (string.IsNullOrEmpty(value))
            {
                return element;
            }
            element.InnerText = value;
            return element;
        }

        /// <summary>
        /// Every CreateWrapperElement overload and CreateElementWithValue use one shared prefix and
        /// namespace, so the elements they build stay in the same namespace.
        /// </summary>
        public static XmlElement CreateWrapperElement(XmlDocument doc, string localName)
        {
            return doc.CreateElement(StringTable.GetString2(320040), localName,
                StringTable.GetString2(313522));
        }

        /// <summary>
        /// A null child yields an empty element. A child that already has a parent is moved, since
        /// XmlNode.AppendChild removes it from its old place.
        /// </summary>
        public static XmlElement CreateWrapperElement(XmlDocument doc,
            string localName, XmlElement child)
        {
            XmlElement element = doc.CreateElement(StringTable.GetString2(320040), localName, StringTable.GetString2(313522));
            if (child != null)
            {
                element.AppendChild(child);
            }
            return element;
        }

        /// <summary>
        /// Children are appended in list order, and a null or empty list yields an empty element.
        /// Each child must belong to doc, or AppendChild throws.
        /// </summary>
        public static XmlElement CreateWrapperElement(XmlDocument doc,
            string localName, List<XmlElement> children)
        {
            XmlElement element = doc.CreateElement(StringTable.GetString2(320040), localName, StringTable.GetString2(313522));
            if (children != null)
            {
                if (children.Count > 0)
                {
                    foreach (XmlElement child in children)
                    {
                        element.AppendChild(child);
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// A null value adds an attribute instead of text, so null stays distinct from the empty
        /// string, which yields an element with empty text.
        /// </summary>
        public static XmlElement CreateElementWithValue(XmlDocument doc,
            string localName, string value)
        {
            XmlElement element = doc.CreateElement(StringTable.GetString2(320040), localName, StringTable.GetString2(313522));
            if (value == null)
            {
                element.SetAttribute(StringTable.GetString2(320047), StringTable.GetString2(51742), StringTable.GetString2(185307));
            }
            else
            {
                element.InnerText = value;
            }
            return element;
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants, not just direct children, and the first
        /// match in document order is returned. Without namespaceUri, tagName is compared with the
        /// qualified name, including any prefix; with it, tagName is a local name. A null parent or
        /// a parent without children returns null without logging, while no match is logged.
        /// </summary>
        public static XmlElement FindFirstElement(XmlElement parent,
            string tagName, string namespaceUri = null)
        {
            if (parent == null || !parent.HasChildNodes)
            {
                return null;
            }
            XmlNodeList elements = namespaceUri == null
                ? parent.GetElementsByTagName(tagName)
                : parent.GetElementsByTagName(tagName, namespaceUri);
            if (elements == null || elements.Count == 0)
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(320054) + tagName +
                                                  StringTable.GetString2(320093));
                return null;
            }
            return (XmlElement)elements[0];
        }

        /// <summary>
        /// Null means the element was not found. A found element without the attribute gives an
        /// empty string, as XmlElement.GetAttribute returns for a missing attribute.
        /// </summary>
        public static string GetElementAttribute(XmlElement parent, string tagName, string attributeName,
            string namespaceUri = null)
        {
            XmlElement element = FindFirstElement(parent, tagName, namespaceUri);
            if (element == null)
            {
                return null;
            }
            return element.GetAttribute(attributeName);
        }

        /// <summary>
        /// InnerText joins the text of all descendants, so an element with nested children returns
        /// its whole text content.
        /// </summary>
        public static string GetElementText(XmlElement parent, string tagName,
            string namespaceUri = null)
        {
            XmlElement element = FindFirstElement(parent, tagName, namespaceUri);
            if (element == null)
            {
                return null;
            }
            return element.InnerText;
        }

        /// <summary>
        /// Returns false for a null response, null Items or an empty list, and true when at least
        /// one item exists.
        /// </summary>
        public static bool HasHeaders(DataMessageList response)
        {
            if (response?.Items != null)
            {
                return response.Items.Count > 0;
            }
            return false;
        }
    }
}
