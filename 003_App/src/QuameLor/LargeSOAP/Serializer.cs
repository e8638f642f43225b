/*
 * Sends a SOAP operation as a chunked HTTP POST and returns the parsed reply. Execute wraps the
 * operation in SOAPEnvelope and serializes it with XmlSerializer straight into the request stream.
 * It then lets a handler of type U read the response stream. WriteNode is a separate recursive
 * writer for an XmlNode tree and can stream a file's contents as base64 in place of a marker text.
 */
namespace QuameLor.LargeSOAP {
    using DocumentSigning;
    using QuameLor.Core;
    using System;
    using System.IO;
    using System.Net;
    using System.Xml;
    using System.Xml.Serialization;

    public abstract class Serializer {

        protected Serializer() {
        }

        /// <summary>
        /// Writes each element with its prefix, local name and namespace and then recurses into its
        /// children; text nodes are written as values, and nodes of other kinds write nothing.
        /// </summary>
        private static void WriteNode(XmlWriter writer, XmlNode element) {
            if ((element is XmlElement)) {
                writer.WriteStartElement(element.Prefix, element.LocalName, element.NamespaceURI);
                foreach (XmlNode node in element.ChildNodes) {
                    WriteNode(writer, node);
                }
                writer.WriteEndElement();
            } else if ((element is XmlText)) {
                // Text starting with '#FILESTREAM:' names a file: the marker is removed and the
                // rest is opened as a path. Its bytes are written as base64 in 4096-byte blocks,
                // flushed each time, so the file is never loaded whole.
                if (element.Value != null && element.Value.StartsWith("#FILESTREAM:")) {
                    using (FileStream fs = new FileStream(element.Value.Replace("#FILESTREAM:", ""), FileMode.Open, FileAccess.Read)) {
                        byte[] bytes = new byte[4096];
                        int bufferSize = 0;
                        while ((bufferSize = fs.Read(bytes, 0, bytes.Length)) > 0) {
                            writer.WriteBase64(bytes, 0, bufferSize);
                            writer.Flush();
                        }
                    }
                } else {
                    writer.WriteValue(element.Value);
                }
            }
        }

        public static U Execute<T, U>(T body, string url, CurrentUserData userData, int timeoutMS)
            where T : SoapOperation, new()
            where U : SoapXmlHandler, new()  {

            SOAPEnvelope<T> envelope = new SOAPEnvelope<T> { Body = body };

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            ns.Add("S", "http://schemas.xmlsoap.org/soap/envelope/");
            ns.Add("SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/");

            WebRequest wr = WebRequest.Create(url);
            wr.Method = "POST";
            wr.ContentType = "text/xml;charset=\"utf-8\"";
            wr.Timeout = timeoutMS;
            WebServiceUtils.ConfigureWebRequest(wr, userData, null);

            LansaTroOperation csrb;
            LongTermDocsOperation psrb;

            // Only these two operation types add a quoted SOAPAction header; any other body is
            // sent without one.
            if ((csrb = body as LansaTroOperation) != null) {
                wr.Headers.Add("SOAPAction: \"" + csrb.SOAPActionName + "\"");
            } else if ((psrb = body as LongTermDocsOperation) != null) {
                wr.Headers.Add("SOAPAction: \"" + psrb.SOAPActionName + "\"");
            }

            // The cast holds for http and https URLs; for other schemes WebRequest.Create returns
            // a different type and the cast throws.
            HttpWebRequest request = (HttpWebRequest)wr;

            // Chunked sending without write buffering lets the envelope go out while it is being
            // serialized, with no Content-Length needed up front.
            request.AllowWriteStreamBuffering = false;
            request.SendChunked = true;

            using (Stream stream = request.GetRequestStream()) {
                StreamWriter sw = new StreamWriter(stream);
                // Disposing the XmlWriter flushes it, and disposing the request stream finishes
                // the chunked body; both must happen before GetResponse.
                using (XmlWriter writer = XmlWriter.Create(stream, settings)) {
                    XmlSerializer serializer = new XmlSerializer(typeof(SOAPEnvelope<T>));
                    serializer.Serialize(writer, envelope, ns);
                }
            }

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream responseStream = response.GetResponseStream()) {
                U responseContent = new U();
                // The handler must finish reading inside ParseStream, because the response stream
                // is disposed as soon as this method returns.
                responseContent.ParseStream(responseStream);

                return responseContent;
            }
        }
    }
}
