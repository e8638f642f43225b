/*
 * Snapshot of one eToken check: whether the component is installed, running and connected, plus
 * its version and any returned login data, stamped with the creation time. Callers compare
 * snapshots with HasChanges and judge freshness with GetAge. Only Connected can change after
 * construction, through SetConnected.
 */
using QuameLor.Core.ClassExtensions;

using System;

namespace QuameLor.Core.eToken
{
    public class eTokenStatus
    {
        private bool _installed;
        private bool _running;
        private bool _connected;
        private string _version = string.Empty;
        private string _loginData;
        private DateTime _timestamp = DateTime.MinValue;

        public bool Installed
        {
            get => _installed;
            private set => _installed = value;
        }

        public bool Running
        {
            get => _running;
            private set => _running = value;
        }

        public bool Connected
        {
            get => _connected;
            private set => _connected = value;
        }

        /// <summary>
        /// Passes _version through Util.StringOrEmpty before returning it.
        /// </summary>
        public string Version => Util.StringOrEmpty(_version);

        public string LoginData
        {
            get => _loginData;
            private set => _loginData = value;
        }

        public DateTime TimeStamp 
        {
            get => _timestamp;
            private set => _timestamp = value;
        }        

        /// <summary>
        /// All flags are false and TimeStamp stays at DateTime.MinValue, so GetAge reports a very
        /// large age.
        /// </summary>
        public eTokenStatus()
        {
            Installed = 
            Running =
            Connected = false;
        }

        public eTokenStatus(bool installed, bool running, bool connected, string version, string loginData)
        {            
            Installed = installed;
            SetRunning(running);
            SetConnected(connected);
            _version = version;
            LoginData = loginData;
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Login data counts only when the current value is non-empty. Null or empty login data
        /// never counts as a change, while a non-empty value that differs from the previous one
        /// (case-sensitive) does. previous is dereferenced, so it must not be null.
        /// </summary>
        public bool HasChanges(eTokenStatus previous)
        {
            return Installed != previous.Installed
                || Running != previous.Running
                || Connected != previous.Connected
                || (!string.IsNullOrEmpty(LoginData) ? !LoginData.Equals(previous.LoginData) : false);
        }

        public TimeSpan GetAge()
        {
            return DateTime.Now.Subtract(TimeStamp);
        }

        public override string ToString()
        {
            // Uses the raw _version rather than Version, and leaves out login data and the
            // timestamp.
            return $@"Installed: {Installed}, Running: {Running}, Connected: {Connected}, Version: {_version}";
        }

        public void SetConnected(bool connected)
        {
            Connected = connected;
        }

        private void SetRunning(bool running)
        {
            Running = running;
        }
    }
}
