using QuameLor.Core.HSM;
using Newtonsoft.Json;

namespace QuameLor.Core.PS.Targets
{
    public class HSMTarget : PSCertTarget
    {
        /// <summary>
        /// Only User and URL are persisted. The PINs and PUK stay in memory and are null after
        /// loading.
        /// </summary>
        public class HSMPendingData
        {
            public HSMPendingData(string url, string username)
            {
                URL = url;
                User = username;
            }

            public string User { get; set; }
            public string URL { get; set; }

            [JsonIgnore] public string CurrentPIN;
            [JsonIgnore] public string NewCertPIN;
            [JsonIgnore] public string NewCertPUK;
        }

        public HSMPendingData PendingData { get; set; }
        // Only stored as part of an individual PendingRequest object so we don't know the response yet as we only have all that at the time of saving to a file and we only save responses after we have them. This is only for completing the received responses
        [JsonIgnore] public HSMCertRequestResponseData ResponseData;

        public HSMTarget(CurrentUserData account)
        {
            // A null account gives a null URL and an empty user name.
            PendingData = new HSMPendingData(account?.URL, account != null ? account.UserName : string.Empty);
        }

        public override string ToString()
        {
            return "HSM";
        }
    }
}
