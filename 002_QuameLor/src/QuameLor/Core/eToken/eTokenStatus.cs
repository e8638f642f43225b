/*
 * Stores a snapshot of token state: the installed, running and connected flags, a version, login
 * data and the creation time. HasChanges compares the snapshot against an earlier one, and GetAge
 * measures the time since construction. After construction, only Connected can change, through
 * SetConnected.
 */
using System;

namespace QuameLor.Core.eToken
{
    public partial class eTokenStatus
    {
        public eTokenStatus()
        {
            Installed = Running = Connected = false;
        }

        public eTokenStatus(bool installed, bool running, bool connected, string version, string loginData)
        { 
            Installed = installed;
            SetRunning(running);
            SetConnected(connected);
            this.version = version;
            LoginData = loginData;
            // GetAge measures from this time, and SetConnected does not refresh it.
            TimeStamp = DateTime.Now;
        }

        public bool Installed
        {
            get;
            private set;
        }

        public bool Running
        {
            get;
            private set;
        }

        public bool Connected
        {
            get;
            private set;
        }

        public string Version
        {
            get { return Util.StringOrEmpty(version); }
        }

        public string LoginData
        {
            get;
            private set;
        }

        public DateTime TimeStamp
        {
            get;
            private set;
        }

        /// <summary>
        /// Any flag that differs counts as a change, and so does login data that is non-empty and
        /// differs. Empty current login data never counts as a change: previous "a" with current
        /// null and equal flags gives false. previous must be non-null.
        /// </summary>
        public bool HasChanges(eTokenStatus previous)
        {
            return !(Installed == previous.Installed && Running == previous.Running && Connected == previous.Connected) || (!string.IsNullOrEmpty(LoginData) && !LoginData.Equals(previous.LoginData));
        }

        public TimeSpan GetAge()
        {
            return DateTime.Now.Subtract(TimeStamp);
        }

        public override string ToString()
        {
            return string.Format("Running: {0}, Connected: {1}, visible: {2}, Version: {3}", Installed, Running, Connected, version);
        }

        public void SetConnected(bool connected)
        {
            Connected = connected;
        }

        private void SetRunning(bool running)
        {
            Running = running;
        }

        private string version = string.Empty;
    }
}
