using QuameLor.Core.Login.Agent.Structs;

namespace QuameLor.Core.Login.Agent
{
    /// <summary>
    /// What the signing program reads from the agent's response, worked out from the user data and
    /// the services' availability the agent sends, so agent and program agree by construction.
    /// </summary>
    public partial class LoginVerificationResponse
    {
        /// <summary>
        /// CANCEL when the user skipped the login, FAILED when there is no login, ERROR when no
        /// service could be reached (the program goes offline), SUCCESS otherwise: "-KNOWN" when
        /// saved credentials were used, "-NEW" when not.
        /// </summary>
        public LoginStatus Status
        {
            get
            {
                if (UserData != null && UserData.LoginSkipped)
                    return new LoginStatus(LoginResult.CANCEL, LoginResult.CANCEL + "-SKIPPED");
                if (UserData == null || string.IsNullOrEmpty(UserData.UserName))
                    return new LoginStatus(LoginResult.FAILED, LoginResult.FAILED + "-NO-LOGIN");
                if (!LTDAvailable && !LansaTroAvailable)
                    return new LoginStatus(LoginResult.ERROR, LoginResult.ERROR + "-SERVICE-UNAVAILABLE");
                return new LoginStatus(LoginResult.SUCCESS, LoginResult.SUCCESS + (SavedCredentialsWereProvided ? "-KNOWN" : "-NEW"));
            }
        }

        /// <summary>
        /// The agent checked credentials the user had saved (remembered login).
        /// </summary>
        public bool SavedCredentialsWereProvided => UserData != null && UserData.Remember && !string.IsNullOrEmpty(UserData.UserName);

        public string FullName => UserData?.GetFullName();

        /// <summary>
        /// The user's login name, which is the account's e-mail address.
        /// </summary>
        public string Email => UserData?.UserName;

        /// <summary>
        /// The service the login went through via the agent (LTD first, then LansaTro); without
        /// one, the user's own login type.
        /// </summary>
        public CurrentUserData.LoginType LoginMethod
        {
            get
            {
                if (LTDAvailable)
                    return CurrentUserData.LoginType.LTDWSC_LoginAgent;
                if (LansaTroAvailable)
                    return CurrentUserData.LoginType.LansaTroWSC_LoginAgent;
                return UserData != null ? UserData.Type : CurrentUserData.LoginType.LoginFree;
            }
        }

        /// <summary>
        /// Whether the LTD service accepted the login; null when the agent did not ask it.
        /// </summary>
        public bool? CSharpResult => LTDInfo == null ? null : LTDInfo.Available;

        /// <summary>
        /// Set by the agent when the LTD service evaluates qualified signatures with public DNS
        /// support; false when it does not say so.
        /// </summary>
        public bool PublicDNSSupportForQualSigEval { get; set; }
    }
}
