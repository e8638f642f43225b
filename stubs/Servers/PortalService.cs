// Stand-in for the web portal that hands the signing program its tasks (custom links, browser
// native messaging, Web API) and takes back what the program sends. One path name; the query
// says what is asked:
//   ?doc=NAME        GET: the document stored under NAME; PUT/POST: stores the body under NAME
//                    (the portal's documents, and the signed results the program uploads)
//   ?status=ID       GET: the status stored for task ID; POST: stores the body as its status
//   ?batch=A,B&type=T&cert=ID&tsa=URL&format=F   GET: a Web API batch of sign tasks, one for each
//                    document named, each with its input (?doc=A), its output (?doc=A.T) and status
//                    receiver (?status=A) on this portal, and when given: the advanced signature
//                    type T (e.g. cades), the signing certificate ID, the timestamp authority to use
//                    and the documents' content type F
//   ?package=ID&op=OP           GET: the task package of a PELDERIA task: the form operation OP
//                    (e.g. plugininfo) for document ID, with the document stored under ID as its
//                    PDFFile (Base64) when there is one, as CMS SignedData holding the XML, signed
//                    with the portal's certificate (self-signed, CN=127.0.0.1, the host it serves
//                    on; made at start and printed as "Portal certificate: " and its Base64)
//   ?requests        GET: the requests served so far, one line each ("METHOD path?query")
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace StubServers
{
    internal sealed class PortalService : IStubService
    {
        internal const string PathName = "portal.ashx";

        private readonly ConcurrentDictionary<string, byte[]> documents = new ConcurrentDictionary<string, byte[]>(StringComparer.Ordinal);
        private readonly ConcurrentDictionary<string, string> statuses = new ConcurrentDictionary<string, string>(StringComparer.Ordinal);
        private readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
        private readonly AsymmetricKeyParameter key;
        private readonly X509Certificate certificate;

        public PortalService()
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            key = pair.Private;

            var name = new X509Name("CN=127.0.0.1, O=StubServers portal");
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", key, random));
            Console.WriteLine("Portal certificate: " + Convert.ToBase64String(certificate.GetEncoded()));
        }

        public void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string method = request.HttpMethod.ToUpperInvariant();
            var query = request.QueryString;
            bool listing = request.Url.Query == "?requests";
            if (!listing)
                requests.Enqueue(method + " " + request.Url.PathAndQuery);

            if (query["doc"] != null)
            {
                if (method == "GET")
                {
                    if (documents.TryGetValue(query["doc"], out byte[] stored))
                        Write(context, "application/octet-stream", stored);
                    else
                        context.Response.StatusCode = 404;
                }
                else
                {
                    documents[query["doc"]] = ReadBody(request);
                    context.Response.StatusCode = 200;
                }
            }
            else if (query["status"] != null)
            {
                if (method == "GET")
                {
                    if (statuses.TryGetValue(query["status"], out string status))
                        Write(context, "text/plain", Encoding.UTF8.GetBytes(status));
                    else
                        context.Response.StatusCode = 404;
                }
                else
                {
                    statuses[query["status"]] = Encoding.UTF8.GetString(ReadBody(request));
                    context.Response.StatusCode = 200;
                }
            }
            else if (query["batch"] != null && method == "GET")
            {
                Write(context, "application/xml", Encoding.UTF8.GetBytes(Batch(Address(request), query["batch"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), query["type"], query["cert"], query["tsa"], query["format"])));
            }
            else if (query["package"] != null && method == "GET")
            {
                Write(context, "application/pkcs7-mime", Sign(Encoding.UTF8.GetBytes(Package(query["op"] ?? "checkapp", query["package"]))));
            }
            else if (listing && method == "GET")
            {
                Write(context, "text/plain", Encoding.UTF8.GetBytes(string.Join("\n", requests)));
            }
            else
            {
                context.Response.StatusCode = 400;
            }
        }

        /// <summary>
        /// This portal's own address as the client reached it (http://host:port/.../portal.ashx).
        /// </summary>
        private static string Address(HttpListenerRequest request)
        {
            return request.Url.GetLeftPart(UriPartial.Path);
        }

        private static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// The batch of sign tasks: input, output and status receiver of each named document.
        /// </summary>
        private static string Batch(string portal, IEnumerable<string> names, string type, string certificateId, string tsa, string format)
        {
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><batch>");
            foreach (string name in names)
            {
                string escaped = Uri.EscapeDataString(name);
                string output = string.IsNullOrEmpty(type) ? escaped + ".signed" : escaped + "." + Uri.EscapeDataString(type);
                xml.Append("<task type=\"sign\">");
                xml.Append("<input type=\"url\"");
                if (!string.IsNullOrEmpty(format))
                    xml.Append(" contentType=\"").Append(SecurityElementEscape(format)).Append("\"");
                xml.Append(">").Append(Base64(portal + "?doc=" + escaped)).Append("</input>");
                xml.Append("<Output type=\"url\">").Append(Base64(portal + "?doc=" + output)).Append("</Output>");
                xml.Append("<StatusReceiver type=\"url\">").Append(Base64(portal + "?status=" + escaped)).Append("</StatusReceiver>");
                if (!string.IsNullOrEmpty(type))
                    xml.Append("<advanced type=\"").Append(SecurityElementEscape(type)).Append("\"/>");
                if (!string.IsNullOrEmpty(certificateId))
                    xml.Append("<certificate id=\"").Append(SecurityElementEscape(certificateId)).Append("\"/>");
                if (!string.IsNullOrEmpty(tsa))
                    xml.Append("<timestamp url=\"").Append(SecurityElementEscape(tsa)).Append("\" required=\"true\"/>");
                xml.Append("</task>");
            }
            return xml.Append("</batch>").ToString();
        }

        /// <summary>
        /// A PELDERIA task package: the form operation's element for the document, with the
        /// document's data (PDFFile) when the portal holds it.
        /// </summary>
        private string Package(string operation, string documentId)
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement(XmlConvert.EncodeLocalName(operation));
            root.SetAttribute("docId", documentId);
            if (documents.TryGetValue(documentId, out byte[] data))
                root.AppendChild(document.CreateElement("PDFFile")).InnerText = Convert.ToBase64String(data);
            document.AppendChild(root);
            return document.OuterXml;
        }

        /// <summary>
        /// The content in CMS SignedData (encapsulated), signed with the portal's certificate,
        /// which it carries.
        /// </summary>
        private byte[] Sign(byte[] content)
        {
            var generator = new CmsSignedDataGenerator();
            generator.AddSigner(key, certificate, CmsSignedGenerator.DigestSha256);
            generator.AddCertificates(CollectionUtilities.CreateStore(new List<X509Certificate> { certificate }));
            return generator.Generate(new CmsProcessableByteArray(content), true).GetEncoded();
        }

        private static string SecurityElementEscape(string text) => System.Security.SecurityElement.Escape(text);

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (var body = new MemoryStream())
            {
                request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        private static void Write(HttpListenerContext context, string contentType, byte[] data)
        {
            context.Response.StatusCode = 200;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
