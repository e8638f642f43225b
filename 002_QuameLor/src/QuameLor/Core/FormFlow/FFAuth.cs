using System;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using QuameLor.Core.FormFlowSignerInfoService;
using QuameLor.Core.Logging;

namespace QuameLor.Core.FormFlow
{
    /// <summary>
    /// Represents a Formflow organization. FT-3577.
    /// </summary>
    public class FFOrganization
    {
        /// <summary>
        /// The char referring to the delimiter between container identification and name. FT-3818.
        /// </summary>
        public const char CONTAINER_NAME_DELIMITER = '#';

        /// <summary>
        /// The raw values are kept as passed in, which may be null. Name and ID are what the rest
        /// of the code reads.
        /// </summary>
        private readonly string name, id;

        /// <summary>
        /// Creates a new instance of FFOrganization.
        /// </summary>
        /// <param name="name">The name of the organization.</param>
        /// <param name="id">The rms id of the organization.</param>
        public FFOrganization(string name, string id)
        {
            this.name = name;
            this.id = id;
        }

        /// <summary>
        /// The name of the organization.
        /// </summary>
        public string Name
        {
            // Name is the sort key in FFAuth.GetInfo and the text shown in FFOrganizationDlg.
            get { return Util.StringOrEmpty(name); }
        }

        /// <summary>
        /// The rms id of the organization.
        /// </summary>
        public string ID
        {
            get { return Util.StringOrEmpty(id); }
        }
    }

    //------------------------------------------------------------
    /// <summary>
    /// Used for authenticating formflow api requests.
    /// Also used when sending or fetching documents to / from formflow.
    /// FT-3210, FT-3280, FT-3718, FT-3773, FT-3789.
    /// </summary>
    public class FFAuth
    {
        /// <summary>
        /// User used for formflow sdk token creation.
        /// </summary>
        public const string SDK_USER = "FF_TOKEN";

        private string cachedFFURL, cachedFFUserName, cachedFFPassword, cachedFFToken, cachedLTDUrl, cachedLansaTroUrl;
        private FormFlowSignerInfoService.User cachedUserInfo;

        /// <summary>
        /// The available formflow organizations.
        /// </summary>
        public List<FFOrganization> FFOrganizations;

        private FormFlowSignerInfoServiceEx clSignerInfo;
        private Domain adDomain;
        private bool useMultiCompanySoftCardId;
        /// <summary>
        /// Starts at -1 and becomes -1 again after any exception. Only 0 counts as success, as
        /// Successful shows.
        /// </summary>
        private int lastStatus = -1;
        private string lastStatusMessage = string.Empty;
        /// <summary>
        /// -1 means nothing is chosen. Only SetSelectedFFOrganizationIndex changes it. GetInfo does
        /// not reset it, so an index chosen before a refetch points into the new list.
        /// </summary>
        private int selectedFFOrganizationIndex = -1;

        /// <summary>
        /// Creates a new instance of FFAuth.
        /// </summary>
        /// <param name="Url">The formllow url.</param>
        /// <param name="Username">The username.</param>
        /// <param name="Password">The password.</param>
        public FFAuth(string Url, string Username, string Password)
        {
            FFURL = ResolveUrl(Url);
            FFUserName = Username;
            FFPassword = Password;
            FFToken = string.Empty;
            LTDUrl = string.Empty;
            cachedLansaTroUrl = string.Empty;
            cachedUserInfo = null;
            FFOrganizations = new List<FFOrganization>();
            lastStatus = -1;
            lastStatusMessage = string.Empty;
            useMultiCompanySoftCardId = false;
            // The domain is looked up only when no username was given. If a domain is found, the
            // domain client is used and the password is not passed to it.
            if (string.IsNullOrEmpty(FFUserName))
            {
                try
                {
                    // Throws when the computer is not joined to a domain. The catch leaves
                    // adDomain null in that case.
                    adDomain = Domain.GetComputerDomain();
                    Logger.Log("Computer domain = " + ((adDomain != null) ? adDomain.Name : ""), Logger.Verbosity.DEFAULT);
                }
                catch (Exception ex2)
                {
                    Logger.Log("Exception for Domain.GetComputerDomain(): " + ex2.Message, Logger.Verbosity.DEFAULT);
                }
            }
            // With no domain, this client gets the username even when it is empty. It then sends
            // neither Basic nor Negotiate credentials.
            if (adDomain == null)
                clSignerInfo = new FormFlowSignerInfoServiceEx(FFURL, FFUserName, FFPassword);
            else
                clSignerInfo = new FormFlowSignerInfoServiceEx(FFURL, adDomain);
        }

        /// <summary>
        /// The formflow url.
        /// </summary>
        public string FFURL
        {
            get { return cachedFFURL; }
            private set { cachedFFURL = value; }
        }

        /// <summary>
        /// The user id for the formflow user.
        /// </summary>
        public int FFUserID
        {
            get
            {
                if (cachedUserInfo != null)
                    return cachedUserInfo.id_user;
                return -1;
            }
        }

        /// <summary>
        /// The formflow username.
        /// </summary>
        public string FFUserName
        {
            get { return cachedFFUserName; }
            private set { cachedFFUserName = value; }
        }

        /// <summary>
        /// The formflow user password.
        /// </summary>
        public string FFPassword
        {
            get { return cachedFFPassword; }
            private set { cachedFFPassword = value; }
        }

        /// <summary>
        /// The most recently fetched token.
        /// </summary>
        public string FFToken
        {
            get { return cachedFFToken; }
            private set { cachedFFToken = value; }
        }

        /// <summary>
        /// The ltd sdk url to be used.
        /// </summary>
        public string LTDUrl
        {
            get { return cachedLTDUrl; }
            private set { cachedLTDUrl = value; }
        }

        /// <summary>
        /// The lansatro sdk url to be used.
        /// </summary>
        public string LansaTroUrl
        {
            get { return cachedLansaTroUrl; }
        }

        /// <summary>
        /// How many organizations are available to the formflow user.
        /// </summary>
        public int FFOrganizationCount
        {
            get { return (FFOrganizations != null) ? FFOrganizations.Count : 0; }
        }

        /// <summary>
        /// The last fetched status.
        /// </summary>
        public int LastStatus
        {
            get { return lastStatus; }
        }

        /// <summary>
        /// The last fetched status message.
        /// </summary>
        public string LastStatusMessage
        {
            get { return lastStatusMessage; }
        }

        /// <summary>
        /// Returns true if the last fetch call was successful, by checking the status.
        /// </summary>
        public bool Successful
        {
            get { return (lastStatus == 0); }
        }

        /// <summary>
        /// The currently selected formflow organization.
        /// </summary>
        public FFOrganization SelectedFFOrganization
        {
            get
            {
                if (FFOrganizations == null)
                    return null;

                // A single organization is returned whatever the selected index is.
                if (FFOrganizations.Count == 1)
                    return FFOrganizations[0];

                // An index of -1 or one past the end of the list gives null.
                if (selectedFFOrganizationIndex >= 0 && FFOrganizations.Count > selectedFFOrganizationIndex)
                    return FFOrganizations[selectedFFOrganizationIndex];

                return null;
            }
        }

        /// <summary>
        /// The domain AD FIM client is currently using.
        /// </summary>
        public Domain ADDomain
        {
            get { return adDomain; }
            private set { adDomain = value; }
        }

        /// <summary>
        /// Returns true if companyid should be sent for the soft card lookup.
        /// </summary>
        public bool UseMultiCompanySoftCardId
        {
            get { return useMultiCompanySoftCardId; }
        }

        /// <summary>
        /// Checks whether an url should be changed to be useable with AD FIM.
        /// </summary>
        /// <param name="url"></param>
        /// <returns>True if url should be changed.</returns>
        public static bool CheckUrl(string url)
        {
            return (url != null && url.StartsWith("http://"));
        }

        /// <summary>
        /// Changes an url to be used with AD FIM if needed.
        /// </summary>
        /// <param name="url">The url to be changed.</param>
        /// <returns>The changed url.</returns>
        public static string ResolveUrl(string url)
        {
            if (!CheckUrl(url))
                return url;
            return url.Replace("http://", "https://");
        }


        /// <summary>
        /// Fetches info related to LTD sdk from the server and stores the results in the internal values.
        /// </summary>
        /// <returns>True if successful.</returns>
        public bool GetInfo()
        {
            Logger.Log("Fetching formflow config for " + FFUserName + " ...", Logger.Verbosity.DEFAULT);
            try
            {
                cachedUserInfo = new FormFlowSignerInfoService.User();
                FormFlowSignerInfoService.Organization[] org;
                bool multiCompanySupported;
                // The out parameters overwrite the status, the message and
                // useMultiCompanySoftCardId even when the call reports a failure.
                Components components = clSignerInfo.GetInfo(out cachedUserInfo, out org, out lastStatus, out lastStatusMessage, out useMultiCompanySoftCardId, out multiCompanySupported);

                // On a nonzero status, the URLs and organizations keep their values from the
                // previous call.
                if (lastStatus == 0)
                {
                    if (components != null)
                    {
                        // The soft card company id is used only when the server reports both flags
                        // as true.
                        if (!multiCompanySupported)
                            useMultiCompanySoftCardId = false;

                        if (!string.IsNullOrEmpty(components.LtdSdkUrl))
                        {
                            // After trimming, a fixed prefix is removed wherever it occurs. A URL
                            // without that prefix is kept whole.
                            LTDUrl = components.LtdSdkUrl.Trim().Replace("https://10.150.1.121/FileRx/HANDOUT/DCSF/", string.Empty);
                            Logger.Log(" => LtdSdkUrl = " + LTDUrl, Logger.Verbosity.DEFAULT);
                        }
                        else
                            Logger.Log(" => No LTD SDK URL", Logger.Verbosity.DEFAULT);

                        if (!string.IsNullOrEmpty(components.LansaTroSdkUrl))
                        {
                            cachedLansaTroUrl = components.LansaTroSdkUrl.Trim().Replace("https://10.150.1.121/FileRx/HANDOUT/DCSF/", string.Empty);
                            Logger.Log(" => LansaTroUrl = " + cachedLansaTroUrl, Logger.Verbosity.DEFAULT);
                        }
                        else
                            Logger.Log(" => No LansaTro SDK URL", Logger.Verbosity.DEFAULT);
                    }

                    // The list is cleared only on success, so a failed fetch leaves the old list
                    // in place.
                    FFOrganizations.Clear();

                    if (org != null)
                    {
                        foreach (FormFlowSignerInfoService.Organization o in org)
                        {
                            // Entries without an RMS id are dropped, so every listed organization
                            // has a non-empty ID.
                            if (!string.IsNullOrEmpty(o.organizationRsmId))
                                FFOrganizations.Add(new FFOrganization(o.name, o.organizationRsmId));
                        }

                        // The sort is case-insensitive through ToLower. List indices used by the
                        // dialog and by SetSelectedFFOrganizationIndex follow this sorted order.
                        if (FFOrganizationCount > 1)
                            FFOrganizations.Sort((a, b) => a.Name.ToLower().CompareTo(b.Name.ToLower()));
                    }
                }
                return Successful;
            }
            catch (Exception ex)
            {
                Logger.Log("############ EXCEPTION: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                // The exception is mapped to -1 so that Successful reads false. The exception
                // message becomes LastStatusMessage.
                lastStatus = -1;
                lastStatusMessage = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Retrieves a token from formflow.
        /// </summary>
        /// <returns>The token as string.</returns>
        public string FetchNewToken()
        {
            Logger.Log("Fetching new formflow token ...", Logger.Verbosity.DEFAULT);
            // The token is cleared first, so a failure returns an empty string rather than the
            // previous token.
            FFToken = string.Empty;
            try
            {
                FFToken = clSignerInfo.GetToken(out lastStatus, out lastStatusMessage);
                Logger.Log("Done.", Logger.Verbosity.DEFAULT);
            }
            catch (Exception exception)
            {
                // Only the message is logged here, while GetInfo logs the full exception.
                Logger.Log("############ EXCEPTION: " + exception.Message, Logger.Verbosity.DEFAULT);
                lastStatus = -1;
                lastStatusMessage = exception.Message;
            }
            return FFToken;
        }

        /// <summary>
        /// Tells which organization is currently selected.
        /// </summary>
        /// <param name="index">The selected index.</param>
        public void SetSelectedFFOrganizationIndex(int index)
        {
            selectedFFOrganizationIndex = index;
        }

        /// <summary>
        /// Returns the auth url to be used.
        /// </summary>
        /// <returns>The url.</returns>
        public string GetAuthURL()
        {
            // The LansaTro URL wins whenever it is set. Otherwise the LTD URL is used.
            if (!string.IsNullOrEmpty(cachedLansaTroUrl))
                return cachedLansaTroUrl;
            return Util.StringOrEmpty(LTDUrl);
        }
    }
}
