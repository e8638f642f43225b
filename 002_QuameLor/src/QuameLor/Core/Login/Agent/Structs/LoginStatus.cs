namespace QuameLor.Core.Login.Agent.Structs
{
    /// <summary>
    /// Outcome of the login agent's check of the user's login.
    /// </summary>
    public enum LoginResult
    {
        /// <summary>The login was checked and at least one signing service accepted it.</summary>
        SUCCESS,
        /// <summary>A login exists but no signing service could be reached.</summary>
        ERROR,
        /// <summary>There is no login to check.</summary>
        FAILED,
        /// <summary>The user skipped the login.</summary>
        CANCEL
    }

    /// <summary>
    /// Result and message of a login verification. The message starts with the result's name;
    /// a success adds how the device is known ("SUCCESS-KNOWN", "SUCCESS-NEW").
    /// </summary>
    public struct LoginStatus
    {
        public LoginStatus(LoginResult result, string message)
        {
            Result = result;
            Message = message;
        }

        public LoginResult Result { get; }

        public string Message { get; }
    }
}
