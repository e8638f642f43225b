// Stand-in for SecureBlackbox unit SBHTTPSClient (not served): the HTTP(S) client. Requests are
// handed on to HttpWebRequest (TLS, NTLM and Basic authentication, proxy, compression); the
// client's events report the server certificate, the prepared and the received headers, and the
// received data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using SBHTTPSConstants;
using SBStringList;
using SBWebSocketClient;
using SBX509;

namespace SBHTTPSClient
{
    /// <summary>Raised on a failed connection: error code, whether it ends the request, whether the server reported it.</summary>
    public delegate void TSBHTTPSErrorEvent(object Sender, int ErrorCode, bool Fatal, bool Remote);

    /// <summary>Raised with the request headers before they are sent, and with the response headers.</summary>
    public delegate void TSBHTTPHeadersEvent(object Sender, TElStringList Headers);

    /// <summary>Raised before the client opens the connection for a request.</summary>
    public delegate void TSBHTTPBeforeWebSocketClientEvent(object Sender, TElWebSocketClient WebSocketClient, TElHTTPSClient HTTPClient);

    public class EElHTTPSClientError : SBUtils.ESecureBlackboxError
    {
        public EElHTTPSClientError(string message, int errorCode) : base(message, errorCode) { }
        public EElHTTPSClientError(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>The server or the network closed the connection before the response was complete.</summary>
    public class EElHTTPSConnectionShutdownError : EElHTTPSClientError
    {
        public EElHTTPSConnectionShutdownError(string message, int errorCode) : base(message, errorCode) { }
    }

    /// <summary>Header lines ("Name: value") that can be walked with foreach.</summary>
    public class TElHTTPHeaderList : TElStringList, IEnumerable<string>
    {
        public IEnumerator<string> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return get_Strings(i);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Credentials and extra headers of the requests.</summary>
    public class TElHTTPRequestParams
    {
        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>Extra request header lines, "Name: value".</summary>
        public TElStringList CustomHeaders { get; } = new TElStringList();

        // Content type of the body posted by the client's own users (the TSP and OCSP clients).
        internal string ContentType { get; set; }
    }

    public class TElHTTPSClient : IDisposable
    {
        internal const int ERROR_CONNECTION = 0x7001;
        internal const int ERROR_TLS = 0x7002;
        internal const int ERROR_SHUTDOWN = 0x7003;
        internal const int ERROR_TLS_DISABLED = 0x7004;

        public TElHTTPSClient()
        {
        }

        public TElHTTPRequestParams RequestParameters { get; } = new TElHTTPRequestParams();

        /// <summary>Whether https:// addresses may be used.</summary>
        public bool SSLEnabled { get; set; } = true;

        /// <summary>Asks the server for a gzip/deflate body and unpacks it.</summary>
        public bool UseCompression { get; set; }

        public TSBHTTPVersion HTTPVersion { get; set; } = TSBHTTPVersion.hvHTTP11;

        /// <summary>Sends the RequestParameters credentials by NTLM rather than Basic.</summary>
        public bool UseNTLMAuth { get; set; }

        public bool UseHTTPProxy { get; set; }

        public string HTTPProxyHost { get; set; }

        public int HTTPProxyPort { get; set; }

        /// <summary>0: none, 1: Basic with HTTPProxyUsername/Password, other: the system's own credentials.</summary>
        public int HTTPProxyAuthentication { get; set; }

        public string HTTPProxyUsername { get; set; }

        public string HTTPProxyPassword { get; set; }

        /// <summary>Timeout of the connection and of each read, in milliseconds (0: the default).</summary>
        public int SocketTimeout { get; set; }

        /// <summary>When set, the response body is written into it.</summary>
        public Stream OutputStream { get; set; }

        /// <summary>HTTP status of the last response.</summary>
        public int ServerStatusCode { get; private set; }

        /// <summary>Header lines of the last response.</summary>
        public TElHTTPHeaderList ResponseHeaders { get; private set; } = new TElHTTPHeaderList();

        // Body of the last response, kept whether OutputStream is set or not.
        internal byte[] ResponseBody { get; private set; }

        public event TSBCertificateValidateEvent OnCertificateValidate;

        public event TSBHTTPSErrorEvent OnError;

        public event SBUtils.TSBDataEvent OnData;

        public event TSBHTTPHeadersEvent OnReceivingHeaders;

        public event TSBHTTPHeadersEvent OnPreparedHeaders;

        public event TSBHTTPBeforeWebSocketClientEvent OnBeforeWebSocketClientUsed;

        /// <summary>Sends a GET request; returns the HTTP status.</summary>
        public int Get(string URL) => Send("GET", URL, null);

        /// <summary>Posts the bytes; returns the HTTP status.</summary>
        public int Post(string URL, byte[] Content) => Send("POST", URL, Content ?? new byte[0]);

        /// <summary>Posts the text as UTF-8; returns the HTTP status.</summary>
        public int Post(string URL, string Content) => Send("POST", URL, Encoding.UTF8.GetBytes(Content ?? ""));

        int Send(string method, string url, byte[] body)
        {
            var uri = new Uri(url);
            bool secure = uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase);
            if (secure && !SSLEnabled)
                Fail(new EElHTTPSClientError("TLS is disabled on this client: " + url, ERROR_TLS_DISABLED), ERROR_TLS_DISABLED);

            ServerStatusCode = 0;
            ResponseHeaders = new TElHTTPHeaderList();
            ResponseBody = null;

            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.AllowAutoRedirect = true;
            request.ProtocolVersion = HTTPVersion == TSBHTTPVersion.hvHTTP10 ? HttpVersion.Version10 : HttpVersion.Version11;
            request.KeepAlive = SBSSLCommon.__Global.SSLEnvironment().MemoryManager.Enabled;
            if (SocketTimeout > 0)
            {
                request.Timeout = SocketTimeout;
                request.ReadWriteTimeout = SocketTimeout;
            }
            if (UseCompression) request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            ApplyProxy(request);
            ApplyCredentials(request, uri);
            if (secure) request.ServerCertificateValidationCallback = ValidateServerCertificate;

            var headers = new TElStringList();
            if (body != null) headers.Add("Content-Type: " + (RequestParameters.ContentType ?? "application/x-www-form-urlencoded"));
            for (int i = 0; i < RequestParameters.CustomHeaders.Count; i++) headers.Add(RequestParameters.CustomHeaders.get_Strings(i));
            OnPreparedHeaders?.Invoke(this, headers);
            for (int i = 0; i < headers.Count; i++) ApplyHeader(request, headers.get_Strings(i));

            // The handler gets a new TElWebSocketClient that this stub never uses, because the
            // request itself goes through HttpWebRequest. Settings a handler makes on that client
            // have no effect here, unlike SecureBlackbox, where the HTTPS client connects through
            // that web socket client.
            OnBeforeWebSocketClientUsed?.Invoke(this, new TElWebSocketClient(uri), this);

            HttpWebResponse response;
            try
            {
                if (body != null)
                {
                    request.ContentLength = body.Length;
                    using (var requestStream = request.GetRequestStream())
                        requestStream.Write(body, 0, body.Length);
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)e.Response;
            }
            catch (WebException e)
            {
                Fail(Translate(e, url), CodeOf(e));
                throw;
            }

            using (response)
            {
                ServerStatusCode = (int)response.StatusCode;
                foreach (string name in response.Headers.AllKeys)
                    ResponseHeaders.Add(name + ": " + response.Headers[name]);
                OnReceivingHeaders?.Invoke(this, ResponseHeaders);
                var received = new MemoryStream();
                try
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        byte[] buffer = new byte[16384];
                        int n;
                        while (responseStream != null && (n = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            received.Write(buffer, 0, n);
                            OutputStream?.Write(buffer, 0, n);
                            if (OnData != null)
                            {
                                byte[] chunk = new byte[n];
                                Buffer.BlockCopy(buffer, 0, chunk, 0, n);
                                OnData(this, chunk);
                            }
                        }
                    }
                }
                catch (IOException e)
                {
                    Fail(new EElHTTPSConnectionShutdownError("The connection was closed while reading the response: " + e.Message, ERROR_SHUTDOWN), ERROR_SHUTDOWN);
                }
                catch (WebException e)
                {
                    Fail(Translate(e, url), CodeOf(e));
                }
                ResponseBody = received.ToArray();
            }
            return ServerStatusCode;
        }

        void Fail(Exception error, int code)
        {
            OnError?.Invoke(this, code, true, false);
            throw error;
        }

        static int CodeOf(WebException e)
        {
            switch (e.Status)
            {
                case WebExceptionStatus.TrustFailure:
                case WebExceptionStatus.SecureChannelFailure:
                    return ERROR_TLS;
                case WebExceptionStatus.ConnectionClosed:
                case WebExceptionStatus.KeepAliveFailure:
                case WebExceptionStatus.ReceiveFailure:
                    return ERROR_SHUTDOWN;
                default:
                    return ERROR_CONNECTION;
            }
        }

        static Exception Translate(WebException e, string url)
        {
            switch (CodeOf(e))
            {
                case ERROR_TLS:
                    return new SBSSLCommon.EElSSLError("TLS connection to " + url + " failed: " + e.Message, e);
                case ERROR_SHUTDOWN:
                    return new EElHTTPSConnectionShutdownError("Connection to " + url + " was closed: " + e.Message, ERROR_SHUTDOWN);
                default:
                    return new EElHTTPSClientError("Request to " + url + " failed: " + e.Message, e);
            }
        }

        bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            var handler = OnCertificateValidate;
            if (handler == null) return errors == SslPolicyErrors.None;
            if (certificate == null) return false;
            var elCertificate = new TElX509Certificate();
            elCertificate.LoadFromBuffer(certificate.GetRawCertData());
            TSBCertificateValidity validity = errors == SslPolicyErrors.None ? TSBCertificateValidity.cvOk : TSBCertificateValidity.cvInvalid;
            int reason = (int)errors;
            handler(this, elCertificate, ref validity, ref reason);
            return validity == TSBCertificateValidity.cvOk;
        }

        void ApplyProxy(HttpWebRequest request)
        {
            if (!UseHTTPProxy || string.IsNullOrEmpty(HTTPProxyHost))
            {
                request.Proxy = null;
                return;
            }
            var proxy = new WebProxy(HTTPProxyHost, HTTPProxyPort > 0 ? HTTPProxyPort : 8080);
            if (HTTPProxyAuthentication == 1)
                proxy.Credentials = new NetworkCredential(HTTPProxyUsername ?? "", HTTPProxyPassword ?? "");
            else if (HTTPProxyAuthentication != 0)
                proxy.UseDefaultCredentials = true;
            request.Proxy = proxy;
        }

        void ApplyCredentials(HttpWebRequest request, Uri uri)
        {
            if (string.IsNullOrEmpty(RequestParameters.Username)) return;
            var credential = new NetworkCredential(RequestParameters.Username, RequestParameters.Password ?? "");
            if (UseNTLMAuth)
            {
                var cache = new CredentialCache();
                cache.Add(new Uri(uri.GetLeftPart(UriPartial.Authority)), "NTLM", credential);
                request.Credentials = cache;
            }
            else
            {
                string token = Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.UserName + ":" + credential.Password));
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + token;
            }
        }

        static void ApplyHeader(HttpWebRequest request, string line)
        {
            if (string.IsNullOrEmpty(line)) return;
            int colon = line.IndexOf(':');
            if (colon <= 0) return;
            string name = line.Substring(0, colon).Trim();
            string value = line.Substring(colon + 1).Trim();
            switch (name.ToLowerInvariant())
            {
                case "content-type": request.ContentType = value; break;
                case "user-agent": request.UserAgent = value; break;
                case "accept": request.Accept = value; break;
                case "referer": request.Referer = value; break;
                case "expect": request.Expect = value; break;
                case "connection":
                    if (value.Equals("close", StringComparison.OrdinalIgnoreCase)) request.KeepAlive = false;
                    else if (!value.Equals("keep-alive", StringComparison.OrdinalIgnoreCase)) request.Connection = value;
                    break;
                case "content-length":
                case "host":
                case "transfer-encoding":
                    break; // set by HttpWebRequest itself
                default: request.Headers[name] = value; break;
            }
        }

        public void Dispose()
        {
            OutputStream = null;
            GC.SuppressFinalize(this);
        }
    }
}
