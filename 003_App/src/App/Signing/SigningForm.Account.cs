using System.ComponentModel;
using QuameLor.Core;
using QuameLor.Core.Login.Agent;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// The main window's account services, started when it is first shown and ended when it
    /// closes: the user's login as the login agent reports it (the agent is started when none
    /// answers, and its periodic refreshes are shown the same way) and the expiry check of the
    /// user's certificates.
    /// </summary>
    public partial class SigningForm : FormWithWait
    {
        /// <summary>
        /// Period of the certificate expiry check (autoSaveTimer, OnWorkerPollTimer).
        /// </summary>
        private const double ExpiryCheckIntervalMs = 60 * 60 * 1000;

        private void StartAccountServices()
        {
            if (RegistrySettings.LoginAgent.GetEnabled())
            {
                LTDServer.Instance.LoginStateChanged += HandleLoginStateChanged;
                LoginAgentClient.SetLoginBroadcastCallback(OnLoginAgentResponse);
                var worker = new BackgroundWorker();
                worker.DoWork += (sender, e) => OnLoginAgentResponse(LoginAgentClient.LoadLogin());
                worker.RunWorkerAsync();
            }

            // The first check runs now, the next ones every ExpiryCheckIntervalMs.
            autoSaveTimer = new System.Timers.Timer(ExpiryCheckIntervalMs);
            autoSaveTimer.Elapsed += OnWorkerPollTimer;
            autoSaveTimer.Start();
            OnWorkerPollTimer(autoSaveTimer, null);
        }

        /// <summary>
        /// The login agent's answer (on a worker thread): the user it names becomes the program's
        /// user, and the answer is shown.
        /// </summary>
        private void OnLoginAgentResponse(LoginVerificationResponse response)
        {
            if (response == null || isClosing || IsDisposed)
                return;
            Logger.Log("Login agent answered: " + response.Status.Message, Logger.Verbosity.INFO);
            if (response.UserData != null)
                Common.UserData = response.UserData;
            new LoginContext { Owner = this, LoginResponse = response }.ApplyLoginResponse();
        }

        private void StopAccountServices()
        {
            autoSaveTimer?.Stop();
            autoSaveTimer?.Dispose();
            if (!RegistrySettings.LoginAgent.GetEnabled())
                return;
            LTDServer.Instance.LoginStateChanged -= HandleLoginStateChanged;
            LoginAgentClient.SetLoginBroadcastCallback(null);
            LoginAgentClient.Goodbye();
        }
    }
}
