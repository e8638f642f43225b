using System;
using System.Collections.Generic;
using QuameLor.Core.FormFlowSignerInfoService;

namespace QuameLor.Core.FormFlow
{
    /// <summary>
    /// FormFlow authorization class.
    /// </summary>
    public partial class FFAuth
    {
        /// <summary>
        /// Default SDK token username.
        /// </summary>
        public const string SDK_USER = "FF_TOKEN";

        private string _ffURL;
        private string _ffUserName;
        private string _ffPassword;
        private string _ffToken;
        private string _ltdUrl;
        private string _lansaTroUrl;
        public List<FFOrganization> FFOrganizations;

        private FormFlowSignerInfoServiceEx _signer;
        private System.DirectoryServices.ActiveDirectory.Domain _ADDomain;

        private QuameLor.Core.FormFlowSignerInfoService.User _ffUser;
        private int _lastStatus = -1;
        private string _lastStatusMessage = string.Empty;
        private bool _useMultiCompanySoftCardId = false;

        private int _userSelectedOrganizationIndex = -1;


        /// <summary>
        /// Create function.
        /// </summary>
        /// <param name="Url">Base URL for FormFlow.</param>
        /// <param name="Username">Username for FormFlow (blank if SAML provider is in place).</param>
        /// <param name="Password">Password for FormFlow (blank if SAML provider is in place).</param>
        public FFAuth(string Url, string Username, string Password)
        {
            this._ffURL = ResolveUrl(Url);
            this._ffUserName = Username;
            this._ffPassword = Password;
            this._ffToken = null;
            this._ltdUrl = string.Empty;
            this._lansaTroUrl = string.Empty;
            this._ffUser = null;
            this.FFOrganizations = new List<FFOrganization>();
            this._lastStatus = -1;
            // The status message starts as null here even though the field initializer sets it to
            // empty.
            this._lastStatusMessage = null;
            this._useMultiCompanySoftCardId = false;

            if (string.IsNullOrEmpty(this._ffUserName))
            {
                try
                {
                    // Domain lookup runs only when no username is given. Failure is logged and
                    // swallowed, so the client falls back to username/password with blank
                    // credentials.
                    _ADDomain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain(); // get current(local) domain
                    Logger.Log("[FF] Using Windows integrated authentication, Domain: " + _ADDomain.Name, Logger.Verbosity.DEFAULT);
                }
                catch (Exception exc)
                {
                    Logger.Log("[FF] No local domain resolved: " + exc.Message, Logger.Verbosity.DEFAULT);
                }
            }

            // A non-null domain means integrated Windows authentication; otherwise the service
            // sends the supplied username and password.
            if (_ADDomain == null)
            {
                // login w/user & password
                this._signer = new FormFlowSignerInfoServiceEx(this._ffURL, this._ffUserName, this._ffPassword);
            }
            else
            {
                // current logged in user credentials
                this._signer = new FormFlowSignerInfoServiceEx(this._ffURL, _ADDomain);
            }            
        }

        /// <summary>
        /// FF URL
        /// </summary>
        public string FFURL
        {
            get { return this._ffURL; }
            private set { this._ffURL = value; }
        }

        /// <summary>
        /// FF user ID.
        /// </summary>
        public int FFUserID
        {
            get
            {
                if (this._ffUser != null)
                    return this._ffUser.id_user;
                else
                    return -1;
            }
        }

        /// <summary>
        /// FF user name.
        /// </summary>
        public string FFUserName
        {
            get { return this._ffUserName; }
            private set { this._ffUserName = value; }
        }

        /// <summary>
        /// FF password.
        /// </summary>
        public string FFPassword
        {
            get { return this._ffPassword; }
            private set { this._ffPassword = value; }
        }

        /// <summary>
        /// FF SDK token.
        /// </summary>
        public string FFToken
        {
            get { return this._ffToken; }
            private set { this._ffToken = value; }
        }

        /// <summary>
        /// LTD URL.
        /// </summary>
        public string LTDUrl
        {
            get { return this._ltdUrl; }
            private set { this._ltdUrl = value; }
        }

        /// <summary>
        /// LansaTro URL.
        /// </summary>
        public string LansaTroUrl
        {
            get { return this._lansaTroUrl; }
        }

        /// <summary>
        /// Returns count of all FF organizations where the subscriber has the ability to sign.
        /// </summary>
        public int FFOrganizationCount
        {
            get
            {
                if (this.FFOrganizations != null)
                    return this.FFOrganizations.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// FF API call status code.
        /// </summary>
        public int LastStatus
        {
            get { return this._lastStatus; }
        }

        /// <summary>
        /// FF API call status message.
        /// </summary>
        public string LastStatusMessage
        {
            get { return this._lastStatusMessage; }
        }

        /// <summary>
        /// Returns success state.
        /// </summary>
        public bool Successful
        {
            get { return this._lastStatus == 0; } // response is OK
        }

        /// <summary>
        /// Returns organization selected via UI; or the first one available automatically (single organization in the list).
        /// This value can be null if there is no single selected organization.
        /// </summary>
        public FFOrganization SelectedFFOrganization
        {
            get
            {
                if (this.FFOrganizations == null)
                    return null;

                // With exactly one organization it is returned regardless of the stored index, so
                // no selection is needed.
                if (this.FFOrganizations.Count == 1) // single organization in the list, return without asking the subscriber
                    return this.FFOrganizations[0];

                // An unset index (-1) or one past the end after the list was reloaded yields null
                // rather than throwing.
                if (this._userSelectedOrganizationIndex < 0 || this.FFOrganizations.Count <= this._userSelectedOrganizationIndex)
                    return null; // invalid index

                return this.FFOrganizations[this._userSelectedOrganizationIndex];
            }
        }

        /// <summary>
        /// Active Directory domain.
        /// </summary>
        public System.DirectoryServices.ActiveDirectory.Domain ADDomain
        {
            get { return this._ADDomain; }
            private set { this._ADDomain = value; }
        }

        /// <summary>
        /// Determines integration flavor (multicompany vs single company).
        /// </summary>
        public bool UseMultiCompanySoftCardId
        {
            get { return this._useMultiCompanySoftCardId; }
        }

        /// <summary>
        /// Check if URL string is actually temporary FF URL.
        /// </summary>
        /// <param name="url">URL to check.</param>
        /// <returns></returns>
        public static bool CheckUrl(string url)
        {
            return url == null ? false : url.StartsWith(Cons_FFTempURL); // starts with qualifier
        }

        /// <summary>
        /// Processes supplied URL to ensure correct values.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <returns>Resolved URL.</returns>
        public static string ResolveUrl(string url)
        {
            if (!CheckUrl(url))
                return url;

            // Only URLs starting with the temporary qualifier are rewritten; any other URL passes
            // through unchanged.
            return url.Replace(Cons_FFTempURL, Cons_FFURL); // default
        }

        /// <summary>
        /// Query FF Web API to fill in info about the user.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool GetInfo()
        {
            Logger.Log("[FF] Making request for user " + this.FFUserName + " info...", Logger.Verbosity.DEFAULT);            
            try
            {
                this._ffUser = new QuameLor.Core.FormFlowSignerInfoService.User();
                QuameLor.Core.FormFlowSignerInfoService.Organization[] o;
                QuameLor.Core.FormFlowSignerInfoService.Components c;
                bool multicompany;
                // Status, message and the soft-card flag are written straight into the fields by
                // the out parameters, so they reflect this call even when it fails.
                c = this._signer.GetInfo(out this._ffUser, out o, out this._lastStatus, out this._lastStatusMessage, out this._useMultiCompanySoftCardId, out multicompany);
                if (this._lastStatus == 0) // ok
                {
                    if (c != null)
                    {
                        // The soft-card flag is kept only when the service also reports
                        // multicompany; otherwise single-company mode is forced.
                        if (!multicompany)
                            this._useMultiCompanySoftCardId = false; // force single company

                        if (!string.IsNullOrEmpty(c.LtdSdkUrl))
                        {
                            // The URL is trimmed and the version suffix removed wherever it
                            // appears. If the service gives none, the previous value stays.
                            this.LTDUrl = c.LtdSdkUrl.Trim().Replace(Cons_LTDVerSuffix, string.Empty);
                            Logger.Log("[FF] Client application URL resolved: " + this.LTDUrl, Logger.Verbosity.DEFAULT);
                        }
                        else
                            Logger.Log("[FF] Client application URL not defined, using default value", Logger.Verbosity.DEFAULT);

                        if (!string.IsNullOrEmpty(c.LansaTroSdkUrl))
                        {
                            this._lansaTroUrl = c.LansaTroSdkUrl.Trim().Replace(Cons_LTDVerSuffix, string.Empty);
                            Logger.Log("[FF] Auth application URL resolved: " + this._lansaTroUrl, Logger.Verbosity.DEFAULT);
                        }
                        else
                            Logger.Log("[FF] Auth application URL not defined, using LTD Url", Logger.Verbosity.DEFAULT);
                    }

                    // The list is cleared only on a status-0 response; on failure the earlier
                    // organizations remain.
                    this.FFOrganizations.Clear();

                    if (o != null)
                    {
                        foreach (QuameLor.Core.FormFlowSignerInfoService.Organization org in o)
                        {
                            // Organizations without an ID are dropped, so a positive count means
                            // every entry has a non-empty ID.
                            if (!string.IsNullOrEmpty(org.organizationRsmId))
                            {
                                this.FFOrganizations.Add(new FFOrganization(org.name, org.organizationRsmId));
                            }
                        }

                        if (this.FFOrganizationCount > 1)
                        {
                            // Sorted case-insensitively by name, so indexes from the dialog refer
                            // to this sorted order and become stale if GetInfo runs again.
                            this.FFOrganizations.Sort((FFOrganization x, FFOrganization y) => x.Name.ToLower().CompareTo(y.Name.ToLower()));
                        }
                    }
                }
                return this.Successful;
            }
            catch (Exception exc)
            {
                // fail
                Logger.Log("[FF] Failed to get user info: " + exc.ToString(), Logger.Verbosity.DEFAULT);
                // Exceptions are reported as status -1, the same as the initial "no call yet"
                // state, so Successful is false.
                this._lastStatus = -1;
                this._lastStatusMessage = exc.Message;
            }
            return false;
        }

        /// <summary>
        /// Request new SDK token from FF.
        /// </summary>
        /// <returns>Token (if successful).</returns>
        public string FetchNewToken()
        {
            Logger.Log("[FF] Fetching new SDK token...", Logger.Verbosity.DEFAULT);
            // The token is cleared first, so a failed request leaves null rather than a stale
            // token.
            this._ffToken = null;
            try
            {
                this._ffToken = this._signer.GetToken(out this._lastStatus, out this._lastStatusMessage);
                Logger.Log("[FF] Got SDK token", Logger.Verbosity.DEFAULT);
            }
            catch (Exception exc)
            {
                // fail
                Logger.Log("[FF] Failed to request SDK token: " + exc.Message, Logger.Verbosity.DEFAULT);
                this._lastStatus = -1;
                this._lastStatusMessage = exc.Message;

            }
            return this._ffToken;
        }

        /// <summary>
        /// Set the selected organization index.
        /// </summary>
        /// <param name="index">Selected organization index.</param>
        public void SetSelectedFFOrganizationIndex(int index)
        {
            // The index is not validated here; SelectedFFOrganization returns null for an
            // out-of-range value.
            this._userSelectedOrganizationIndex = index;
        }

        /// <summary>
        /// Determines auth URL for signing ceremonies.
        /// </summary>
        /// <returns>URL.</returns>
        public string GetAuthURL()
        {
            // The auth URL is preferred when set; otherwise the client URL is used, or an empty
            // string.
            if (!string.IsNullOrEmpty(_lansaTroUrl))
                return _lansaTroUrl;

            return Util.StringOrEmpty(LTDUrl);
        }
    }
}
