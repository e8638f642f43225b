// Stand-in plumbing for the SOAP 1.1 (document/literal, wrapped) web services the code calls through
// SoapHttpClientProtocol proxies: reads the envelope, hands the operation element to the service and
// writes the operation's response element, or a SOAP fault.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace StubServers
{
    internal abstract class SoapService : IStubService
    {
        internal const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// The XML namespace of the service's operations and messages.
        /// </summary>
        protected abstract string ServiceNamespace { get; }

        /// <summary>
        /// Answers one operation: writes the children of the operation's response element (e.g.
        /// GetVersionInfoResult) and returns true, or returns false for an operation not stood in.
        /// </summary>
        protected abstract bool Answer(string operation, XmlElement request, HttpListenerRequest httpRequest, XmlWriter response);

        public void Handle(HttpListenerContext context)
        {
            if (!"POST".Equals(context.Request.HttpMethod, StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 405;
                return;
            }
            var envelope = new XmlDocument();
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                envelope.Load(reader);
            }
            var ns = new XmlNamespaceManager(envelope.NameTable);
            ns.AddNamespace("soap", SoapNamespace);
            var operation = envelope.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;

            var body = new MemoryStream();
            bool answered = false;
            using (var writer = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                writer.WriteStartElement("soap", "Body", SoapNamespace);
                if (operation != null && operation.NamespaceURI == ServiceNamespace)
                {
                    writer.WriteStartElement(operation.LocalName + "Response", ServiceNamespace);
                    answered = Answer(operation.LocalName, operation, context.Request, writer);
                }
                // Ends every element still open.
                writer.WriteEndDocument();
            }
            if (!answered)
            {
                WriteFault(context.Response, "soap:Client", "Operation not served: " + (operation == null ? "(none)" : "{" + operation.NamespaceURI + "}" + operation.LocalName));
                return;
            }
            context.Response.StatusCode = 200;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            body.WriteTo(context.Response.OutputStream);
        }

        /// <summary>
        /// The user name of the request's Basic authorization header, or null without one.
        /// </summary>
        internal static string GetBasicUser(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            int colon = pair.IndexOf(':');
            return colon < 0 ? pair : pair.Substring(0, colon);
        }

        private static void WriteFault(HttpListenerResponse response, string code, string text)
        {
            var body = new MemoryStream();
            using (var writer = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                writer.WriteStartElement("soap", "Body", SoapNamespace);
                writer.WriteStartElement("soap", "Fault", SoapNamespace);
                writer.WriteElementString("faultcode", code);
                writer.WriteElementString("faultstring", text);
                writer.WriteEndDocument();
            }
            response.StatusCode = 500;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = body.Length;
            body.WriteTo(response.OutputStream);
        }
    }
}
