/*
 * Builds SOAP request bodies, sends them over HTTP and reads values back out of XML responses.
 * SendRequest and SendMimeRequest block until the response arrives. SendRequestAsync hands the
 * response to a callback through OnResponseReceived, carried in an AsyncRequestState. All three
 * start from CreateRequest and write the XML document as UTF-8 without a byte order mark; when
 * progress is requested, they report it chunk by chunk while writing. When the server answers with
 * an HTTP error and the WebException carries that response, the response is returned instead of
 * null so callers can still inspect it. The static helpers build namespaced elements and find the
 * first matching descendant element.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using QuameLor.Core;
namespace DocumentSigning
{
    
    public partial class IsdsService
    {
        
        /// <summary>
        /// Returns the server's response, the error response attached to a WebException, or null
        /// when any other failure occurs; every exception is logged and none reaches the caller.
        /// </summary>
        private HttpWebResponse SendRequest(XmlDocument document, string url, SoapVersion soapVersion, WebHeaderCollection headers, Action<float> progressChanged)
        {
            try
            {
                var request = CreateRequest(url, soapVersion);
                if (headers != null)
                {
                    for (int i = 0; i < headers.AllKeys.Length; i++)
                    {
                        string key = headers.AllKeys[i];
                        try
                        {
                            // One header name, compared case-insensitively, cannot go through
                            // Headers.Add and is assigned to request.Accept instead. If adding any
                            // other header throws, that header is logged and skipped, and the
                            // remaining headers are still sent.
                            if (key.Equals(MessageStrings.Get(321697), StringComparison.OrdinalIgnoreCase)) request.Accept = headers[key]; else request.Headers.Add(key, headers[key]);
                        }
                        catch (Exception e)
                        {
                            Logger.Log(MessageStrings.Get(321710) + key + MessageStrings.Get(10613) + headers[key] + MessageStrings.Get(5532) + e.Message, Logger.Verbosity.Normal);
                        }
                    }
                }

                Logger.Log(MessageStrings.Get(321777), Logger.Verbosity.Normal);
                using (var requestStream = request.GetRequestStream())
                {
                    XmlWriterSettings settings = new XmlWriterSettings {Encoding = new System.Text.UTF8Encoding(false)};
                    if (progressChanged == null)
                    {
                        using (XmlWriter writer = XmlWriter.Create(requestStream, settings))
                        {
                            document.Save(writer);
                        }
                    }
                    else
                    {
                        // With a progress callback, the whole document is first serialized into
                        // memory so its total byte length is known before the upload starts. It is
                        // then copied to the request in 100 KB chunks.
                        int bufferSize = 1024 * 100;
                        byte[] buffer = new byte[bufferSize];
                        int bytesRead = 0;
                        long totalWritten = 0;
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (XmlWriter bufferWriter = XmlWriter.Create(memoryStream, settings))
                            {
                                document.Save(bufferWriter);
                            }

                            // Progress is a percentage from 0 to 100. For a 256000-byte body the
                            // factor is 100/256000, so the callback receives 40, 80 and then 100
                            // after chunks of 102400, 102400 and 51200 bytes.
                            float progressFactor = 100f / memoryStream.Length;
                            memoryStream.Position = 0;
                            while ((bytesRead = memoryStream.Read(buffer, 0, bufferSize)) > 0)
                            {
                                requestStream.Write(buffer, 0, bytesRead);
                                if (progressChanged != null)
                                {
                                    totalWritten += bytesRead;
                                    progressChanged(totalWritten * progressFactor);
                                }
                            }
                        }
                    }

                    requestStream.Flush();
                }

                // GetResponse throws a WebException for HTTP error statuses. That case is handled
                // in the catch block below, not by the null check here.
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                if (response == null)
                {
                    Logger.Log(MessageStrings.Get(321814), Logger.Verbosity.Normal);
                }
                else if (response.ContentLength < 0)
                {
                    Logger.Log(MessageStrings.Get(321861), Logger.Verbosity.Normal);
                }
                else
                {
                    Logger.Log(response.ContentLength + MessageStrings.Get(198555), Logger.Verbosity.Normal);
                }

                return response;
            }
            catch (Exception e)
            {
                Logger.Log(MessageStrings.Get(321944) + e.ToString(), Logger.Verbosity.Normal);
                // An HTTP error still carries the server's response, for example a SOAP fault
                // body. It is returned so the caller can read the status and content.
                if (e is WebException webException && webException.Response != null)
                    return webException.Response as HttpWebResponse;
            }

            return null;
        }

        /// <summary>
        /// Builds and uploads the body the same way as SendRequest, but waits for the response
        /// without blocking. Exceptions while creating the request or writing the body are not
        /// caught here and reach the caller.
        /// </summary>
        private void SendRequestAsync(XmlDocument document, string url, SoapVersion soapVersion, WebHeaderCollection headers, System.Threading.CancellationToken cancellationToken, Action<float> progressChanged, Action<HttpWebResponse> callback)
        {
            var request = CreateRequest(url, soapVersion);
            if (headers != null)
            {
                for (int i = 0; i < headers.AllKeys.Length; i++)
                {
                    string key = headers.AllKeys[i];
                    try
                    {
                        if (key.Equals(MessageStrings.Get(321697), StringComparison.OrdinalIgnoreCase)) request.Accept = headers[key]; else request.Headers.Add(key, headers[key]);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(MessageStrings.Get(321710) + key + MessageStrings.Get(10613) + headers[key] + MessageStrings.Get(5532) + e.Message, Logger.Verbosity.Normal);
                    }
                }
            }

            Logger.Log(MessageStrings.Get(321777), Logger.Verbosity.Normal);
            using (var requestStream = request.GetRequestStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings {Encoding = new System.Text.UTF8Encoding(false)};
                if (progressChanged == null)
                {
                    using (XmlWriter writer = XmlWriter.Create(requestStream, settings))
                    {
                        document.Save(writer);
                    }
                }
                else
                {
                    int bufferSize = 1024 * 100;
                    byte[] buffer = new byte[bufferSize];
                    int bytesRead = 0;
                    long totalWritten = 0;
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (XmlWriter bufferWriter = XmlWriter.Create(memoryStream, settings))
                        {
                            document.Save(bufferWriter);
                        }

                        float progressFactor = 100f / memoryStream.Length;
                        memoryStream.Position = 0;
                        while ((bytesRead = memoryStream.Read(buffer, 0, bufferSize)) > 0)
                        {
                            requestStream.Write(buffer, 0, bytesRead);
                            if (progressChanged != null)
                            {
                                totalWritten += bytesRead;
                                progressChanged(totalWritten * progressFactor);
                            }
                        }
                    }
                }

                requestStream.Flush();
            }

            // The token is registered only after the body has been fully written, so cancelling
            // aborts only the wait for the response, not the upload. A token equal to
            // CancellationToken.None is never registered.
            if (cancellationToken != System.Threading.CancellationToken.None)
            {
                cancellationToken.Register(request.Abort);
            }

            // The request and callback travel to OnResponseReceived through the async state,
            // because that handler receives only an IAsyncResult.
            AsyncRequestState state = new AsyncRequestState {Request = request, Callback = callback};
            request.BeginGetResponse(OnResponseReceived, state);
        }

        private void OnResponseReceived(IAsyncResult asyncResult)
        {
            // Runs when the asynchronous request completes. It always calls the callback once
            // WebExceptions have been handled. The callback gets null when the WebException has no
            // response, for example after the request was aborted through the cancellation token.
            // Exceptions of other types propagate without the callback being called.
            var state = (AsyncRequestState) asyncResult.AsyncState;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse) state.Request.EndGetResponse(asyncResult);
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
            }

            state.Callback(response);
        }

        /// <summary>
        /// Sends the document and one file as a two-part multipart SOAP 1.2 request. The first part
        /// is the XML envelope, identified by startId. The second part is the raw file bytes,
        /// described by the attachment's type, name and label.
        /// </summary>
        private HttpWebResponse SendMimeRequest(string url, XmlDocument document, AttachedFile attachment, Action<float> progressChanged = null)
        {
            try
            {
                // A fresh GUID makes the boundary different on every call.
                string boundary = MessageStrings.Get(321999) + Guid.NewGuid();
                string startId = MessageStrings.Get(322010);
                var request = CreateRequest(url, SoapVersion.Soap12);
                request.ContentType = MessageStrings.Get(322053) + startId + MessageStrings.Get(322162) + boundary + MessageStrings.Get(12582);
                request.Headers.Add(MessageStrings.Get(322281), MessageStrings.Get(35736));
                Logger.Log(MessageStrings.Get(321777), Logger.Verbosity.Normal);
                var requestStream = request.GetRequestStream();
                // Text, the XML envelope and the file bytes are all written into the same request
                // stream. The StreamWriter is flushed before each switch to direct writes so its
                // buffered text is sent in order ahead of the bytes that follow.
                using (StreamWriter writer = new StreamWriter(requestStream))
                {
                    writer.WriteLine();
                    writer.WriteLine(MessageStrings.Get(322306) + boundary);
                    writer.WriteLine(MessageStrings.Get(322311));
                    writer.WriteLine(MessageStrings.Get(322521));
                    writer.WriteLine(MessageStrings.Get(322584) + startId);
                    writer.WriteLine();
                    writer.Flush();
                    XmlWriterSettings settings = new XmlWriterSettings {Encoding = new System.Text.UTF8Encoding(false)};
                    // XmlWriter.Create leaves the underlying stream open by default, so disposing
                    // this writer ends the XML but lets the multipart body continue.
                    using (XmlWriter xmlWriter = XmlWriter.Create(requestStream, settings))
                    {
                        document.Save(xmlWriter);
                    }

                    writer.WriteLine();
                    writer.WriteLine();
                    writer.WriteLine(MessageStrings.Get(322306) + boundary);
                    writer.WriteLine(MessageStrings.Get(322609) + attachment.MimeType + MessageStrings.Get(322638) + attachment.FileName);
                    writer.WriteLine(MessageStrings.Get(322653));
                    writer.WriteLine(MessageStrings.Get(322720) + attachment.TypeLabel + MessageStrings.Get(322747));
                    writer.WriteLine(MessageStrings.Get(322750) + attachment.FileName + MessageStrings.Get(322829) + attachment.FileName + MessageStrings.Get(12582));
                    writer.WriteLine();
                    writer.Flush();
                    int bufferSize = 1024 * 1024 * 1;
                    byte[] buffer = new byte[bufferSize];
                    // Progress here is a fraction from 0 to 1, not a percentage as in SendRequest.
                    // A 3145728-byte file read in 1 MB chunks reports about 0.333, 0.667 and 1.0.
                    // A FileSize of zero or less gives a factor of 0, so every report is 0.
                    float progressFactor = attachment.FileSize > 0 ? 1f / attachment.FileSize : 0;
                    long totalWritten = 0;
                    using (System.IO.FileStream fileStream = new System.IO.FileStream(attachment.FilePath, FileMode.Open, System.IO.FileAccess.Read))
                    {
                        int bytesRead = 0;
                        while ((bytesRead = fileStream.Read(buffer, 0, bufferSize)) > 0)
                        {
                            requestStream.Write(buffer, 0, bytesRead);
                            if (progressChanged != null)
                            {
                                totalWritten += bytesRead;
                                progressChanged(totalWritten * progressFactor);
                            }
                        }
                    }

                    writer.WriteLine();
                    // The closing delimiter is the boundary with the same prefix string written
                    // both before and after it. This marks the end of the whole multipart body.
                    writer.WriteLine(MessageStrings.Get(322306) + boundary + MessageStrings.Get(322306));
                    writer.Flush();
                    requestStream.Flush();
                }

                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                if (response == null)
                {
                    Logger.Log(MessageStrings.Get(321814), Logger.Verbosity.Normal);
                }
                else if (response.ContentLength < 0)
                {
                    Logger.Log(MessageStrings.Get(321861), Logger.Verbosity.Normal);
                }
                else
                {
                    Logger.Log(response.ContentLength + MessageStrings.Get(198555), Logger.Verbosity.Normal);
                }

                return response;
            }
            catch (WebException webException)
            {
                // A WebException with a response returns that response without logging. A
                // WebException without one leaves this block and ends in the final null return,
                // also without logging.
                if (webException.Response != null) return webException.Response as HttpWebResponse;
            }
            catch (Exception e)
            {
                Logger.Log(MessageStrings.Get(321944) + e.ToString(), Logger.Verbosity.Normal);
            }

            return null;
        }

        /// <summary>
        /// Differs from ValidateResponse in that it does not count HttpStatusCode.Redirect as
        /// success.
        /// </summary>
        [Obsolete] private bool IsSuccessStatus(HttpStatusCode statusCode)
        {
            switch (statusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Found:
                case HttpStatusCode.MovedPermanently:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The caller must pass a non-null response, because StatusCode is read before
        /// IsSoapResponse checks for null. A response that fails the SOAP check is rejected
        /// whatever its status. Statuses 200, 301 and 302 count as success, and any other status is
        /// logged with its description.
        /// </summary>
        private bool ValidateResponse(HttpWebResponse response)
        {
            HttpStatusCode statusCode = response.StatusCode;
            if (!IsSoapResponse(response))
            {
                Logger.Log(MessageStrings.Get(322856), Logger.Verbosity.Normal);
                return false;
            }

            bool isSuccess = statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Found || statusCode == HttpStatusCode.MovedPermanently || statusCode == HttpStatusCode.Redirect;
            if (!isSuccess) Logger.Log(MessageStrings.Get(322899) + response.StatusCode + MessageStrings.Get(1721) + response.StatusDescription + MessageStrings.Get(1726), Logger.Verbosity.Normal);
            return isSuccess;
        }

        public static bool IsSoapResponse(HttpWebResponse response)
        {
            if (response == null) return false;
            // The response counts as SOAP unless this header equals one specific value. A null
            // header value also counts as SOAP; only a null response is rejected outright.
            var value = response.GetResponseHeader(MessageStrings.Get(322962));
            return value == null || !value.Equals(MessageStrings.Get(323009));
        }

        public static XmlElement CreateSoapElement(XmlDocument document, string name, SoapVersion soapVersion, string value = null)
        {
            XmlElement element;
            // Soap11 selects one prefix and namespace pair. Every other SoapVersion value gets the
            // second pair. A null or empty value leaves the element with no text.
            if (soapVersion == SoapVersion.Soap11)
            {
                element = document.CreateElement(MessageStrings.Get(323044), name, MessageStrings.Get(50928));
            }
            else
            {
                element = document.CreateElement(MessageStrings.Get(50919), name, MessageStrings.Get(194622));
            }

            if (!string.IsNullOrEmpty(value)) element.InnerText = value;
            return element;
        }

        public static XmlElement CreateXmlElement(XmlDocument document, string name)
        {
            return document.CreateElement(MessageStrings.Get(323059), name, MessageStrings.Get(316571));
        }

        public static XmlElement CreateXmlElement(XmlDocument document, string name, string value)
        {
            XmlElement element = document.CreateElement(MessageStrings.Get(323059), name, MessageStrings.Get(316571));
            // A null value is marked with a namespaced attribute instead of text. As a result,
            // null and an empty string produce different XML.
            if (value == null) element.SetAttribute(MessageStrings.Get(323066), MessageStrings.Get(51018), MessageStrings.Get(45121)); else element.InnerText = value;
            return element;
        }

        public static XmlElement FindElement(XmlElement parent, string tagName, string namespaceUri = null)
        {
            if (parent == null || !parent.HasChildNodes) return null;
            // GetElementsByTagName searches all descendants, not only direct children, and this
            // returns the first match in document order. A null parent or one with no child nodes
            // returns null without logging; a parent with children but no match is logged.
            var elements = namespaceUri == null ? parent.GetElementsByTagName(tagName) : parent.GetElementsByTagName(tagName, namespaceUri);
            if (elements == null || elements.Count == 0)
            {
                Logger.Log(MessageStrings.Get(323073) + tagName + MessageStrings.Get(323112), Logger.Verbosity.Normal);
                return null;
            }

            return (XmlElement) elements[0];
        }

        public static string GetAttributeValue(XmlElement parent, string tagName, string attributeName, string namespaceUri = null)
        {
            // Returns null when the element is missing. GetAttribute on an element that exists but
            // lacks the attribute returns whatever XmlElement.GetAttribute gives, which is not
            // null.
            var element = FindElement(parent, tagName, namespaceUri);
            if (element == null) return null;
            return element.GetAttribute(attributeName);
        }

        public static string GetElementText(XmlElement parent, string tagName, string namespaceUri = null)
        {
            var element = FindElement(parent, tagName, namespaceUri);
            // Returns the combined text of the first matching descendant, or null when FindElement
            // finds none.
            return element?.InnerText;
        }

        public static bool HasItems(SearchResult response)
        {
            // A null result and a null Items collection both count as having no items, so callers
            // need no separate null checks.
            return response?.Items != null && response.Items.Count > 0;
        }
    }
}
