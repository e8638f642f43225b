using System.Threading.Tasks;
using Newtonsoft.Json;
using QuameLor.Core;
using QuameLor.Core.Login.Agent;
using QuameLor.Core.Logging;

namespace App
{
    internal partial class LoginAgent2
    {
        /// <summary>
        /// Checks the current user's login against the LTD and LansaTro services and returns the
        /// outcome as the JSON of a LoginVerificationResponse, the text GET_LOGIN_DATA answers with
        /// and the periodic broadcast sends. A service that is switched off or was never reached
        /// is sent as null or as not available.
        /// </summary>
        private async Task<string> FetchLoginDataAsync()
        {
            var userData = GetCurrentUserData();
            bool connected = await SignatureServices.CheckUserAsync(userData);
            SetIsConnected(connected);

            var ltd = SignatureServices.QuameLor;
            var lansaTro = SignatureServices.LansaTro;
            var response = new LoginVerificationResponse
            {
                UserData = userData,
                LTDInfo = ltd == null ? null : new WebServiceInfo { Url = ltd.ServiceUrl, Available = ltd.Available, VersionInfo = ltd.VersionInfo },
                LansaTroInfo = lansaTro == null ? null : new WebServiceInfo { Url = lansaTro.ServiceUrl, Available = lansaTro.Available, VersionInfo = lansaTro.VersionInfo }
            };
            // Null members are left out: the program reads the user's login with LoginJsonConverter,
            // which takes no login written as null.
            string loginDataJson = JsonConvert.SerializeObject(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

            // Set when the fetched data differs from what the clients were last given.
            SetNewDataApplied(loginDataJson != _loadedLoginDataJson);
            Logger.Log(string.Format("Login data fetched: LTD available={0}, LansaTro available={1}", response.LTDAvailable, response.LansaTroAvailable),
                Logger.Verbosity.Events);
            return loginDataJson;
        }
    }
}
