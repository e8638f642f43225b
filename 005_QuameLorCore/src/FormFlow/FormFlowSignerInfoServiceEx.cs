using System;
using System.Net;
using System.Text;
using System.DirectoryServices.ActiveDirectory;

namespace QuameLor.Core.FormFlow
{
	/// <summary>
	/// FormFlow signer info service.	
	/// </summary>
	public class FormFlowSignerInfoServiceEx : QuameLor.Core.FormFlowSignerInfoService.SignerInfo
	{
        #region properties

        private System.DirectoryServices.ActiveDirectory.Domain _ADDomain = null;

        private string _username = "";
		private string _password = "";
        
        private string _token = string.Empty;

        #endregion

        #region public-functions

        /// <summary>
        /// Create function.
        /// </summary>
        /// <param name="url">Service URL.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        public FormFlowSignerInfoServiceEx(string url, string username, string password)
		{
			Logger.Log("[FF] Connecting to: " + url + "...", Logger.Verbosity.DEFAULT);
            this.Url = url;

			_username = username;
			_password = password;            

            // Credentials are set only when a username exists; a null password becomes empty.
            if (!string.IsNullOrEmpty(username))
            {
                
                // Add credentials.
                this.Credentials = new NetworkCredential(username, Util.StringOrEmpty(password));
            }
        }

        /// <summary>
        /// Create function. (logged in user!)
        /// </summary>
        /// <param name="url">Service URL.</param>
        /// <param name="adDomain">AD domain to be authorized against.</param>
        public FormFlowSignerInfoServiceEx(string url, System.DirectoryServices.ActiveDirectory.Domain adDomain)
        {
            Logger.Log("[FF] Connecting to: " + url + "...", Logger.Verbosity.DEFAULT);
            this.Url = url;

            // Clearing the username makes GetWebRequest take the domain branch instead of sending
            // a Basic header.
            _username = null;
            _password = null;
            _ADDomain = adDomain;
        }

		/// <summary>
		/// Gets web request.
		/// </summary>
		/// <param name="uri">Base URI.</param>
		/// <returns>Web request object.</returns>
		protected override WebRequest GetWebRequest(Uri uri)
		{
            // The indent is undone in the finally block, so logging stays balanced even when
            // building the request throws.
            Logger.Indent(1);
            try
            {
                WebRequest request = base.GetWebRequest(uri);

                ((HttpWebRequest)request).UserAgent = Common.AppUserAgent;
                // The timeout is in milliseconds: 180000 ms is 3 minutes.
                request.Timeout = 180000; // 3 mins

                // Whitespace-only usernames count as absent. The Basic header is added on every
                // request, so the server is not challenged first.
                if (!string.IsNullOrWhiteSpace(_username))
                {
                    // Add authorization
                    string auth = _username + ":" + _password;

                    // The credentials are encoded as UTF-8 "user:password" then Base64; for
                    // example "a:b" becomes "YTpi".
                    auth = Convert.ToBase64String(Encoding.UTF8.GetBytes(auth));

                    // Add basic auth header.
                    request.Headers.Add("Authorization", "Basic " + auth);
                }
                else if (_ADDomain != null)
                {
                     // use default (logged in) user for auth
                    request.Credentials = CredentialCache.DefaultNetworkCredentials.GetCredential(uri, "Kerberos");
                    // Integrated auth uses the current Windows logon; setting default credentials
                    // also covers servers that negotiate.
                    request.UseDefaultCredentials = true;
                }
                // The proxy is applied after the credentials are set, so authentication is
                // configured before any proxy is added.
                Util.ApplyProxy(request);

                ((HttpWebRequest)request).AllowAutoRedirect = true;
                return request;
            }
            finally
            {
                Logger.Unindent(1);
            }
        }

        #endregion
    }
}
