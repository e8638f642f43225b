using QuameLor.Core.CustomUrlScheme;
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
    /// <summary>
    /// Base for the form types. It holds fields copied from an XML root or from another instance,
    /// plus the local server's base URL.
    /// </summary>
    public class FormData
    {
        /// <summary>
        /// http://localhost
        /// </summary>
        public string BaseUrl;
        /// <summary>
        /// Response address call in PELDERIA context
        /// </summary>
        public string RespUrl;
        public string FormUrl;
        public string DocID;
        public string Auth;
        public ResponseMode ResponseMode;

        /// <summary>
        /// Static, so one cookie collection is shared by every instance and every form type.
        /// </summary>
        public static CookieCollection cookies = null;

        /// <summary>
        /// This constructor leaves BaseUrl null.
        /// </summary>
        public FormData()
        {
            Util.CheckInitialized();
            Reset();
        }

        public FormData(XmlElement root, Uri uri)
        {
            Util.CheckInitialized();
            // Reset is virtual and runs first, including a derived override before the derived
            // constructor body. Anything clone does not set keeps its default.
            Reset();
            clone(root);
            parseBaseUrl(uri);
        }

        public FormData(FormData commonData, Uri uri)
        {
            Util.CheckInitialized();
            Reset();
            clone(commonData);
            parseBaseUrl(uri);
        }

        /// <summary>
        /// Resets the inner state of the instance and equates all members to zero value.
        /// </summary>
        protected virtual void Reset()
        {
            this.RespUrl = this.FormUrl = this.Auth = null;
            this.DocID = StringCrypt.GetString(StringCrypt.EMPTY_STRING);
        }

        /// <summary>
        /// Clones given FormData instance by filling its members at current instance
        /// </summary>
        /// <param name="commonData">FormData instance from which to clone</param>
        private void clone(FormData commonData)
        {
            // A null source keeps the reset defaults.
            if (commonData == null)
            {
                return;
            }

            this.RespUrl = commonData.RespUrl;
            this.FormUrl = commonData.FormUrl;
            this.DocID = commonData.DocID;
            this.Auth = commonData.Auth;
        }

        private void clone(XmlElement root)
        {
            // A missing attribute becomes an empty string, not null.
            this.RespUrl = root.GetAttribute(StringCrypt.GetString(StringCrypt.RESP_URL));
            this.FormUrl = root.GetAttribute(StringCrypt.GetString(StringCrypt.FORM_URL));
            this.DocID = root.GetAttribute(StringCrypt.GetString(StringCrypt.DOCUMENT_ID));
            this.Auth = root.GetAttribute(StringCrypt.GetString(StringCrypt.AUTH_TOKEN));
        }

        /// <summary>
        /// Retrieves base URL from current URI of local HTTP server - can be then used by clients to inject JavaScript code to form
        /// </summary>
        /// <param name="uri">Current URI of local HTTP server - acquired from HttpListenerContext</param>
        private void parseBaseUrl(Uri uri)
        {
            if (uri == null)
            {
                return;
            }

            // BaseUrl holds scheme, host and port only, with no path or query.
            this.BaseUrl = uri.Scheme + StringCrypt.GetString(StringCrypt.SLASHES) + uri.Host;

            // Uri.Port reports the scheme default, such as 80 for http, when none is written. The
            // port is therefore appended then too; only -1 skips it.
            if (uri.Port > 0)
            {
                this.BaseUrl = this.BaseUrl + StringCrypt.GetString(StringCrypt.COLON) + uri.Port;
            }
        }
    }
}
