using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using Newtonsoft.Json;

namespace QuameLor.Core.MSGraph
{
    /// <summary>
    /// Wrapper of <see cref="HttpClient"/> providing mail access using MS Graph API.
    /// </summary>
    public class MailGraphClient : HttpClient
    {
        const string MessagesUrl = @"https://graph.microsoft.com/v1.0/me/messages";

        /// <summary>
        /// Constructors are private, so instances come only from Create, which sets the proxy and
        /// default headers.
        /// </summary>
        private MailGraphClient()
        {
        }

        private MailGraphClient(HttpClientHandler handler) : base(handler)
        {
        }

        public static MailGraphClient Create(string accessToken)
        {
            MailGraphClient client;

            // A custom handler is built only when a proxy is configured. Otherwise the default
            // handler is used.
            WebProxy proxy = Util.GetWebProxy(Resources.AppAPIServer);
            if (proxy != null)
            {
                Logger.Log(string.Format("...using proxy: {0}", proxy.Address), Logger.Verbosity.DEFAULT);
                HttpClientHandler handler = new HttpClientHandler
                {
                    Proxy = proxy
                };

                client = new MailGraphClient(handler);
            }
            else
                client = new MailGraphClient();

            // With a null token, requests are sent without an Authorization header.
            if (accessToken != null)
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            else
                Logger.Log("Warning - no access token found!", Logger.Verbosity.DEFAULT);

            // The User-Agent header is added only when one is configured.
            if (Common.AppUserAgent != null)
                client.DefaultRequestHeaders.Add("User-Agent", Common.AppUserAgent);

            return client;
        }

        private string CreateRequestUrl(string msgId)
        {
            // Escaping keeps the whole id in one path segment, so "AB/c" becomes
            // ".../messages/AB%2Fc/". The trailing slash lets callers append "attachments/..." or
            // "createReply" directly.
            return MessagesUrl + '/' + Uri.EscapeDataString(msgId) + '/';
        }

        private async Task EnsureSuccessStatusCode(HttpResponseMessage r)
        {
            if (r == null)
                throw new Exception(Resources.Error_MSGraph_NullResponse);

            // The error body is read and logged before any exception is thrown, because the
            // exception message alone may not include it.
            if (!r.IsSuccessStatusCode)
            {
                if (r.Content != null)
                {
                    string contentRaw = await r.Content.ReadAsStringAsync();
                    if (contentRaw != null)
                    {
                        Logger.Log("Response content raw: " + contentRaw, Logger.Verbosity.DEFAULT);
                        if (r.RequestMessage?.RequestUri != Common.GraphLoginHomePageUri)
                            Logger.Log(string.Format("Past Microsoft authentication didn't finish successfully (use MS account {0}), interrupted session? Backend returned: ", r.RequestMessage.RequestUri), Logger.Verbosity.DEFAULT);

                        MSGraphErrorResponse graphResponse = null;
                        // A body that is not Graph error JSON is ignored here, so the code falls
                        // through to the reason-phrase exception.
                        try
                        {
                            graphResponse = JsonConvert.DeserializeObject<MSGraphErrorResponse>(contentRaw);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }

                        // Thrown only when the body parsed to an object. The message carries the
                        // HTTP status, e.g. "NotFound: ...".
                        if (graphResponse != null)
                            throw new Exception($"{r.StatusCode}: {graphResponse.error.message}");
                    }
                }
                
                // in all other cases
                throw new Exception(r.ReasonPhrase ?? "");
            }

            // A successful response must have content, so callers can read Content without a null
            // check.
            if (r.Content == null)
                throw new Exception(Resources.Error_MSGraph_NullResponseContent);
        }

        /// <summary>
        /// Send request to get list of attachments of specific mail message logged user with credentials given when creating <see cref="MailGraphClient"/>.
        /// </summary>
        /// <param name="msgId">MS Graph mail message id.</param>
        /// <param name="query">Possible additional query properties.</param>
        /// <returns>Response as asynchronous task.</returns>
        /// <exception cref="Exception"></exception>
        public async Task<HttpResponseMessage> ListAttachmentsAsync(string msgId, string query = null)
        {
            string requestUrl = CreateRequestUrl(msgId);

            // The query is appended unescaped, so the caller must pass it already URL-encoded.
            if (!string.IsNullOrEmpty(query))
                requestUrl += '?' + query;

            HttpResponseMessage response = await GetAsync(requestUrl);
            
            await EnsureSuccessStatusCode(response);

            return response;
        }

        /// <summary>
        /// Returns raw bytes data of file attachment.
        /// </summary>
        /// <param name="msgId">MS Graph mail message id.</param>
        /// <param name="attId">MS Graph attachment id.</param>
        /// <returns>Raw content bytes.</returns>
        public async Task<byte[]> GetAttachmentBytesAsync(string msgId, string attId)
        {
            // The "$value" segment returns the raw attachment content. The response is disposed
            // only after the bytes are fully buffered.
            using (HttpResponseMessage response = await GetAsync(CreateRequestUrl(msgId) + "attachments/"+Uri.EscapeDataString(attId) + "/$value"))
            {
                await EnsureSuccessStatusCode(response);
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        /// <summary>
        /// Returns a stream of attachment
        /// </summary>
        /// <param name="msgId">MS Graph mail message id.</param>
        /// <param name="attId">MS Graph attachment id.</param>
        /// <returns>Stream of the attachment content.</returns>
        public async Task<Stream> GetAttachmentStreamAsync(string msgId, string attId)
        {
            // Declared outside the try so a failed request or status check can dispose it. On
            // success it stays undisposed because the returned stream reads from its content, and
            // the caller owns that stream.
            HttpResponseMessage response = null;
            try
            {
                response = await GetAsync(CreateRequestUrl(msgId) + "attachments/" + Uri.EscapeDataString(attId) + "/$value");
                await EnsureSuccessStatusCode(response);
                return await response.Content.ReadAsStreamAsync();
            }
            catch (Exception)
            {
                response?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Returns attachment metadata.
        /// </summary>
        /// <param name="msgId">MS Graph mail message id.</param>
        /// <param name="attId">MS Graph attachment id.</param>
        /// <returns>Deserialized attachment metadata.</returns>
        public async Task<AttachmentMetadata> GetAttachmentMetadataAsync(string msgId, string attId)
        {
            using (HttpResponseMessage response = await GetAsync(CreateRequestUrl(msgId) + "attachments/"+Uri.EscapeDataString(attId)))
            {
                await EnsureSuccessStatusCode(response);
                return JsonConvert.DeserializeObject<AttachmentMetadata>(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Creates a reply to the message and opens the reply as a new DRAFT message.
        /// </summary>
        /// <param name="msgId">MS Graph mail message id.</param>
        /// <returns>Response as asynchronous task.</returns>
        public async Task<HttpResponseMessage> CreateReplyAsync(string msgId)
        {
            //Post, since there is no body needed
            StringContent dataToSend = new StringContent("");
            HttpResponseMessage response = null;
            try
            {
                response = await PostAsync(CreateRequestUrl(msgId) + "createReply", dataToSend);
                await EnsureSuccessStatusCode(response);
                return response;
            }
            catch (Exception)
            {
                response?.Dispose();
                throw;
            }
        }
    }
}
