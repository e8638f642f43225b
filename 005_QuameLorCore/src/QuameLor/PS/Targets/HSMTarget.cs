/*
 * Describes an HSM certificate target whose pending data is built from an account's URL and user
 * name. For Json.NET serialization, the response data and the current PIN, new PIN and PUK are
 * ignored. Only User and URL inside PendingData are written.
 */
using QuameLor.Core;
using QuameLor.Core.HSM;
using Newtonsoft.Json;

namespace QuameLor.PS.Targets
{
    public class HSMTarget : PSCertTarget
    {
        [JsonIgnore]
        public HSMCertRequestResponseData ResponseData;

        /// <summary>
        /// A null account yields pending data with a null URL and a null user rather than an error.
        /// </summary>
        public HSMTarget(CurrentUserData account)
        {
            string url = null;
            if (account != null)
            {
                url = account.URL;
            }
            PendingData = new HSMPendingData(url, (account != null) ? account.UserName : null);
        }

        public HSMPendingData PendingData { get; set; }

        public override string ToString()
        {
            return EncodedStrings.Get(2417);
        }

        public class HSMPendingData
        {
            [JsonIgnore]
            public string CurrentPIN;

            [JsonIgnore]
            public string NewCertPIN;

            [JsonIgnore]
            public string NewCertPUK;

            public HSMPendingData(string url, string username)
            {
                URL = url;
                User = username;
            }

            public string User { get; set; }

            public string URL { get; set; }
        }
    }
}
