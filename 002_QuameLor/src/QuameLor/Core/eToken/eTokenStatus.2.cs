using System;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Representation of the status of the true2FA token.
    /// </summary>
    public class eTokenStatus
    {
        #region Private members

        /// <summary>
        /// Only the five-argument constructor and the private setters assign the state fields. The
        /// default constructor leaves every one at these initial values.
        /// </summary>
        private bool _installed  = false;
        private bool _running    = false;
        private bool _connected  = false;
        /// <summary>
        /// Stays null unless the constructor supplies a value. When this status holds null or empty
        /// here, HasChanges counts the login data as matching whatever the previous status holds.
        /// </summary>
        private string _loginData = null;
        /// <summary>
        /// HasChanges never compares the version or the timestamp, so a status that differs only in
        /// these reports no change.
        /// </summary>
        private string _version  = string.Empty;
        /// <summary>
        /// The default constructor leaves this at MinValue, so GetAge on such a status returns a
        /// span of about two thousand years and it always looks stale.
        /// </summary>
        private DateTime _timestamp = DateTime.MinValue;

        #endregion // Private members

        #region Constructors

        /// <summary>
        /// Default constructor; all properties default to false/null.
        /// </summary>
        public eTokenStatus()
            => Installed = Running = Connected = false;

        /// <summary>
        /// The stamp uses local DateTime.Now, and GetAge subtracts from local Now as well, so the
        /// two agree.
        /// </summary>
        public eTokenStatus(
            bool   installed,
            bool   running,
            bool   connected,
            string version,
            string loginData)
        {
            Installed   = installed;
            SetRunning(running);
            SetConnected(connected);
              _version  = version;
            LoginData  = loginData;
            TimeStamp  = DateTime.Now;
        }

        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// True iff certain necessary files and registry keys obtain
        /// which indicate the presence of the eToken driver on this machine.
        /// </summary>
        public bool Installed {
            get => _installed;
            private set => _installed = value;
        }

        /// <summary>
        /// True iff the driver program associated with the eToken is 
        /// running on this machine.
        /// </summary>
        public bool Running {
            get => _running;
            private set => _running = value;
        }

        /// <summary>
        /// True iff the driver program associated with the eToken
        /// is connected to an eToken device.
        /// </summary>
        public bool Connected {
            get => _connected;
            private set => _connected = value;
        }

        /// <summary>
        /// Version string of the driver application/service.
        /// </summary>
        public string Version => Util.StringOrEmpty(_version);

        /// <summary>
        /// Returns the login data seen by the driver application; may be null.
        /// </summary>
        public string LoginData
        {
            // HasChanges compares this value with ordinal, case-sensitive Equals, and only when it
            // is non-empty.
            get => _loginData;
            private set => _loginData = value;
        }

        /// <summary>
        /// The timestamp when this status object was created.
        /// This can be used to determine the age of the status.
        /// </summary>
        public DateTime TimeStamp
        {
            get => _timestamp;
            private set => _timestamp = value;
        }

        #endregion // Public Properties

        #region Public methods

        /// <summary>
        /// Determines if this and the following status object are
        /// the same, i.e. have no changes relative to one another.
        /// </summary>
        /// <param name="previous">
        /// The older status to compare this status to.
        /// </param>
        /// <returns>
        /// True if <paramref name="previous"/> differs in any way from
        /// this status.
        /// </returns>
        public bool HasChanges(eTokenStatus previous)
            => !(           Installed ==  previous.Installed
              && (          Running   ==  previous.Running)
              && (          Connected ==  previous.Connected)
              && (string.IsNullOrEmpty(LoginData)
                ? true
                : LoginData.Equals(previous.LoginData)));

        /// <summary>
        /// Returns the difference between now and the creation time of
        /// this status.
        /// </summary>
        /// <returns>
        /// The age of this status relative to the current time.
        /// </returns>
        public TimeSpan GetAge()
            => DateTime.Now.Subtract(TimeStamp);

        /// <summary>
        /// Creates a string representation of this status object.
        /// </summary>
        /// <returns>
        /// A human-readable string containing the Installed, Running,
        /// Connected and Version properties of this status object.
        /// </returns>
        public override string ToString()
            => string.Format("Installed={0} Running={1} Connected={2} Version={3}",
            Installed, Running, Connected, _version);

        /// <summary>
        /// This is the only public mutator. Changing Connected does not refresh TimeStamp, so
        /// GetAge keeps counting from construction.
        /// </summary>
        public void SetConnected(bool connected)
            => Connected = connected;

        #endregion // Public methods

        #region Private methods

        private void SetRunning(bool running)
            => Running = running;

        #endregion // Private methods
    }
}
