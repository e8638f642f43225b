using System;
using System.Net;

using QuameLor.Core.Logging;

namespace QuameLor.Core.FormFlow
{ 
	/// <summary>
	/// This class rewrites the get web request
    /// for the form flow web API to add username
    /// and password to the request.
	/// </summary>
	public class FormFlowSignerInfoServiceEx : FormFlowSignerInfoService.SignerInfo
	{
        /// <summary>
        /// Set only by the domain constructor. It decides whether Negotiate is used when no
        /// username is present.
        /// </summary>
        System.DirectoryServices.ActiveDirectory.Domain adDomain = null;
        private string cachedUsername = "";
        private string cachedPassword = "";

        /// <summary>
		/// Constructor
		/// </summary>
		/// <param name="url">Url of the web service.</param>
		/// <param name="username">Username to access the web service.</param>
		/// <param name="password">Password to access the web service.</param>
		public FormFlowSignerInfoServiceEx(string url, string username, string password)
		{
            Logger.Log("FormFlowSignerInfoServiceEx(\"" + url + "\") ...", Logger.Verbosity.DEFAULT);

            this.Url = url;
			this.cachedUsername = username;
			this.cachedPassword = password;
			// Credentials are set only for a non-empty username. The password may be null and is
			// sent as empty.
			if (!string.IsNullOrEmpty(username))
				this.Credentials = new NetworkCredential(username, Util.StringOrEmpty(password));
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="url">Url of the web service.</param>
        /// <param name="adDomain">The domain used to access the web service.</param>
        public FormFlowSignerInfoServiceEx(string url, System.DirectoryServices.ActiveDirectory.Domain adDomain)
        {
            Logger.Log("FormFlowSignerInfoServiceEx(\"" + url + "\") ...", Logger.Verbosity.DEFAULT);

            this.Url = url;
            this.cachedUsername = string.Empty;
            this.cachedPassword = string.Empty;
            this.adDomain = adDomain;
        }

		/// <summary>
		/// Given a URI, return a proper websAccess object
		/// </summary>
		/// <param name="uri">The URI for which to get a WebRequest</param>
		/// <returns>A proper WebRequest</returns>
		protected override WebRequest GetWebRequest(Uri uri) 
		{
            // Indent is balanced by the Unindent in finally, even when building the request
            // throws.
            Logger.Indent();
            try
            {
                // get the base web request
                WebRequest rq = base.GetWebRequest(uri);

                // add the user agent and the user's credentials
                ((HttpWebRequest)rq).UserAgent = Common.AppUserAgent;
                rq.Timeout = 180000; // 3 minutes
                // With a username, the Basic header is sent up front on every request. "user:pw"
                // encodes as "dXNlcjpwdw==". A blank or whitespace-only username falls through to
                // the domain path.
                if (!string.IsNullOrWhiteSpace(cachedUsername))
                {
                    string credientals = cachedUsername + ":" + cachedPassword;
                    credientals = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(credientals));
                    rq.Headers.Add("Authorization", "Basic " + credientals);
                }
                else
                {
                    if (adDomain != null)
                    {
                        // Without a username, the current Windows logon is used only if a domain
                        // was found. With neither, no credentials are set.
                        rq.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials.GetCredential(uri, "Negotiate");
                        rq.UseDefaultCredentials = true;
                    }
                }

                // add the proxy to the services if there is one
                Util.ApplyProxy(rq);

                // coordinate with a 302-redirect
                ((HttpWebRequest)rq).AllowAutoRedirect = true;

                return rq; // return the request
            }
            finally
            {
                Logger.Unindent();
            }
		}
	}
}
