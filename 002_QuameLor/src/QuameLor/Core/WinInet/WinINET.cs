using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using QuameLor.Core.Logging;

namespace QuameLor.Core.WinInet
{
    /// <summary>
    /// Sends one HTTP(S) request through the Windows WinINet library, so the system's Internet
    /// settings (proxy, stored credentials, certificates) apply as they do for the browser.
    /// </summary>
    public static class WinINET
    {
        /// <summary>
        /// PRECONFIG takes the proxy from the system's Internet settings, which is why null proxy
        /// and bypass lists are passed.
        /// </summary>
        private const uint INTERNET_OPEN_TYPE_PRECONFIG = 0;
        private const uint INTERNET_SERVICE_HTTP = 3;
        private const uint INTERNET_FLAG_RELOAD = 0x80000000;
        private const uint INTERNET_FLAG_NO_CACHE_WRITE = 0x04000000;
        private const uint INTERNET_FLAG_KEEP_CONNECTION = 0x00400000;
        private const uint INTERNET_FLAG_SECURE = 0x00800000;
        private const uint HTTP_QUERY_STATUS_CODE = 19;
        private const uint HTTP_QUERY_STATUS_TEXT = 20;
        private const uint HTTP_QUERY_RAW_HEADERS_CRLF = 22;
        private const uint HTTP_QUERY_FLAG_NUMBER = 0x20000000;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// CharSet.Unicode matches the W entry points, so every string crosses as UTF-16.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetOpenW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr InternetOpen(string lpszAgent, uint dwAccessType, string lpszProxy, string lpszProxyBypass, uint dwFlags);

        [DllImport("wininet.dll", EntryPoint = "InternetConnectW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr InternetConnect(IntPtr hInternet, string lpszServerName, ushort nServerPort, string lpszUserName, string lpszPassword, uint dwService, uint dwFlags, IntPtr dwContext);

        [DllImport("wininet.dll", EntryPoint = "HttpOpenRequestW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr HttpOpenRequest(IntPtr hConnect, string lpszVerb, string lpszObjectName, string lpszVersion, string lpszReferrer, IntPtr lplpszAcceptTypes, uint dwFlags, IntPtr dwContext);

        [DllImport("wininet.dll", EntryPoint = "HttpSendRequestW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool HttpSendRequest(IntPtr hRequest, string lpszHeaders, int dwHeadersLength, byte[] lpOptional, int dwOptionalLength);

        [DllImport("wininet.dll", EntryPoint = "HttpQueryInfoW", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool HttpQueryInfo(IntPtr hRequest, uint dwInfoLevel, byte[] lpBuffer, ref int lpdwBufferLength, IntPtr lpdwIndex);

        /// <summary>
        /// This call works on raw bytes, so it needs no CharSet.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetReadFile(IntPtr hFile, byte[] lpBuffer, int dwNumberOfBytesToRead, out int lpdwNumberOfBytesRead);

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetCloseHandle(IntPtr hInternet);

        /// <summary>
        /// Sends the request and returns the server's response, error statuses included, or null
        /// when no response came; the reason is then in error. headers are "Name: value" lines
        /// separated by CRLF; data is the body (sent for any method that has one). user and pass
        /// answer the server's authentication challenge.
        /// </summary>
        public static WebResponse Request(string method, string url, byte[] data, string headers, string user, string pass, out string error)
        {
            error = null;
            // All handles start at zero so the finally block closes only those that were opened,
            // whichever step failed.
            IntPtr hInternet = IntPtr.Zero, hConnect = IntPtr.Zero, hRequest = IntPtr.Zero;
            Logger.Log($"WinINET.Request {method} {url}", Logger.Verbosity.DEFAULT);
            try
            {
                // A malformed url throws here and lands in the catch below, which returns null
                // with the message in error.
                Uri uri = new Uri(url);

                hInternet = InternetOpen(Common.AppUserAgent, INTERNET_OPEN_TYPE_PRECONFIG, null, null, 0);
                if (hInternet == IntPtr.Zero)
                {
                    error = LastError("InternetOpen");
                    return null;
                }

                // Credentials are passed only when a user is given; otherwise both user and
                // password are null.
                hConnect = InternetConnect(hInternet, uri.Host, (ushort)uri.Port,
                    string.IsNullOrEmpty(user) ? null : user, string.IsNullOrEmpty(user) ? null : Util.StringOrEmpty(pass),
                    INTERNET_SERVICE_HTTP, 0, IntPtr.Zero);
                if (hConnect == IntPtr.Zero)
                {
                    error = LastError("InternetConnect");
                    return null;
                }

                // RELOAD fetches from the server even when a cached copy exists, and
                // NO_CACHE_WRITE keeps the response out of the cache, so every call gets the
                // server's current answer.
                uint flags = INTERNET_FLAG_RELOAD | INTERNET_FLAG_NO_CACHE_WRITE | INTERNET_FLAG_KEEP_CONNECTION;
                // Both schemes use the HTTP service; only this flag turns on TLS.
                if (uri.Scheme == Uri.UriSchemeHttps)
                {
                    flags |= INTERNET_FLAG_SECURE;
                }
                // A null or empty method becomes GET. PathAndQuery leaves out the fragment, which
                // is never sent to a server.
                hRequest = HttpOpenRequest(hConnect, string.IsNullOrEmpty(method) ? "GET" : method, uri.PathAndQuery, null, null, IntPtr.Zero, flags, IntPtr.Zero);
                if (hRequest == IntPtr.Zero)
                {
                    error = LastError("HttpOpenRequest");
                    return null;
                }

                string requestHeaders = string.IsNullOrEmpty(headers) ? null : headers;
                // The header length is counted in characters, as the W entry point expects. A null
                // data array sends no body.
                if (!HttpSendRequest(hRequest, requestHeaders, requestHeaders == null ? 0 : requestHeaders.Length, data, data == null ? 0 : data.Length))
                {
                    error = LastError("HttpSendRequest");
                    return null;
                }

                // Status and headers can be read only after the request has been sent. A status
                // that cannot be read comes back as 0.
                int statusCode = QueryNumber(hRequest, HTTP_QUERY_STATUS_CODE);
                string statusText = QueryText(hRequest, HTTP_QUERY_STATUS_TEXT);
                string rawHeaders = QueryText(hRequest, HTTP_QUERY_RAW_HEADERS_CRLF);
                byte[] body = ReadBody(hRequest);

                Logger.Log($"WinINET.Request: {statusCode} {statusText}, {body.Length} bytes", Logger.Verbosity.DEFAULT);
                return new WinINETResponse(uri, new HttpStatus(statusCode, statusText), rawHeaders, body);
            }
            catch (Exception ex)
            {
                // Also where WinINet does not exist (DllNotFoundException).
                error = ex.Message;
                Logger.Log("WinINET.Request failed: " + ex, Logger.Verbosity.DEFAULT);
                return null;
            }
            finally
            {
                // Handles are closed in the reverse order of opening: the request, then the
                // connection, then the session.
                Close(hRequest);
                Close(hConnect);
                Close(hInternet);
            }
        }

        private static string LastError(string function)
        {
            // This must be read before anything else runs, since a later call could overwrite the
            // last error; SetLastError = true on the imports preserves it.
            int code = Marshal.GetLastWin32Error();
            string message = function + " failed: " + new Win32Exception(code).Message + " (" + code + ")";
            Logger.Log("WinINET." + message, Logger.Verbosity.DEFAULT);
            return message;
        }

        private static int QueryNumber(IntPtr hRequest, uint infoLevel)
        {
            // With FLAG_NUMBER the value comes back as a 4-byte integer. A failed query returns 0.
            byte[] buffer = new byte[4];
            int length = buffer.Length;
            return HttpQueryInfo(hRequest, infoLevel | HTTP_QUERY_FLAG_NUMBER, buffer, ref length, IntPtr.Zero) ? BitConverter.ToInt32(buffer, 0) : 0;
        }

        private static string QueryText(IntPtr hRequest, uint infoLevel)
        {
            // The length is in bytes, so 1024 bytes hold 512 UTF-16 characters. On success the
            // call sets it to the number of bytes written.
            int length = 1024;
            byte[] buffer = new byte[length];
            if (!HttpQueryInfo(hRequest, infoLevel, buffer, ref length, IntPtr.Zero))
            {
                // Any other error, such as a header the response lacks, returns null without a
                // second try.
                if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                {
                    return null;
                }
                // length now holds the size needed.
                buffer = new byte[length];
                if (!HttpQueryInfo(hRequest, infoLevel, buffer, ref length, IntPtr.Zero))
                {
                    return null;
                }
            }
            // Encoding.Unicode is UTF-16 little-endian, the form the W call writes. Trailing NUL
            // characters are cut off.
            return System.Text.Encoding.Unicode.GetString(buffer, 0, length).TrimEnd('\0');
        }

        private static byte[] ReadBody(IntPtr hRequest)
        {
            using (MemoryStream body = new MemoryStream())
            {
                byte[] buffer = new byte[8192];
                // The loop ends when a read reports 0 bytes, which is the end of the body, or when
                // a read fails; in both cases it returns what was read so far.
                while (InternetReadFile(hRequest, buffer, buffer.Length, out int read) && read > 0)
                {
                    body.Write(buffer, 0, read);
                }
                return body.ToArray();
            }
        }

        private static void Close(IntPtr handle)
        {
            // Zero marks a handle that was never opened. The result of the close is not checked.
            if (handle != IntPtr.Zero)
            {
                InternetCloseHandle(handle);
            }
        }
    }

    /// <summary>
    /// The response WinINET.Request read in full: status, headers and body.
    /// </summary>
    public class WinINETResponse : WebResponse
    {
        /// <summary>
        /// Separates a header's name from its value in ResponseHeaders.
        /// </summary>
        public const char HeaderValueSeparator = '\u0081';

        private readonly Uri mResponseUri;
        private readonly WebHeaderCollection mHeaders = new WebHeaderCollection();

        public WinINETResponse(Uri responseUri, HttpStatus status, string rawHeaders, byte[] responseData)
        {
            mResponseUri = responseUri;
            Status = status;
            // A null body becomes an empty array, so ContentLength and GetResponseStream never see
            // null.
            ResponseData = responseData ?? new byte[0];

            // The raw headers start with the status line; every other line is "Name: value".
            StringBuilder headerLines = new StringBuilder();
            if (!string.IsNullOrEmpty(rawHeaders))
            {
                // RemoveEmptyEntries drops the blank lines that end the raw header block.
                string[] lines = rawHeaders.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                // The loop starts at 1 to skip the status line, e.g. "HTTP/1.1 200 OK".
                for (int i = 1; i < lines.Length; i++)
                {
                    int colon = lines[i].IndexOf(':');
                    // Lines with no name before a colon are skipped.
                    if (colon <= 0)
                    {
                        continue;
                    }
                    string name = lines[i].Substring(0, colon).Trim();
                    string value = lines[i].Substring(colon + 1).Trim();
                    // A repeated name adds to the same entry, whose value then reads back
                    // comma-separated. ResponseHeaders keeps each occurrence as its own line.
                    mHeaders.Add(name, value);
                    headerLines.Append(name).Append(HeaderValueSeparator).Append(value).Append('\n');
                }
            }
            ResponseHeaders = headerLines.ToString();
        }

        public HttpStatus Status { get; }

        /// <summary>
        /// The body of the response.
        /// </summary>
        public byte[] ResponseData { get; }

        /// <summary>
        /// The response headers, one a line ('\n'), name and value separated by
        /// HeaderValueSeparator.
        /// </summary>
        public string ResponseHeaders { get; }

        /// <summary>
        /// The value of the named header, or null when the response has none.
        /// </summary>
        public string GetResponseHeader(string headerName)
        {
            // The lookup ignores the case of the name.
            return mHeaders[headerName];
        }

        public override WebHeaderCollection Headers => mHeaders;

        public override long ContentLength
        {
            get => ResponseData.Length;
            // The response is read in full and fixed, so its length and type cannot be set.
            set => throw new NotSupportedException();
        }

        public override string ContentType
        {
            get => mHeaders["Content-Type"];
            set => throw new NotSupportedException();
        }

        public override Uri ResponseUri => mResponseUri;

        public override Stream GetResponseStream()
        {
            // Each call returns a new read-only stream, so every reader starts at the first byte.
            return new MemoryStream(ResponseData, false);
        }

        /// <summary>
        /// There is nothing to release here: the native handles were closed in Request and the body
        /// is held in memory.
        /// </summary>
        public override void Close()
        {
        }
    }
}
