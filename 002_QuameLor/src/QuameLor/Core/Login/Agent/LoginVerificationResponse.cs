namespace QuameLor.Core.Login.Agent
{
    /// <summary>
    /// A Login Verification Response received from LoginAgent.
    /// </summary>
    public partial class LoginVerificationResponse
    {

        /// <summary>
        /// User's data.
        /// </summary>
        public CurrentUserData UserData { get; set; }


        /// <summary>
        /// WebService info for LTD.
        /// </summary>
        public WebServiceInfo LTDInfo { get; set; }


        /// <summary>
        /// WebService for LansaTro.
        /// </summary>
        public WebServiceInfo LansaTroInfo { get; set; }


        /// <summary>
        /// LTD webservice availability check.
        /// </summary>
        public bool LTDAvailable
        {
            // A missing LTDInfo counts as unavailable instead of throwing.
            get { return LTDInfo != null ? LTDInfo.Available : false; }
        }

        /// <summary>
        /// LansaTro availability check.
        /// </summary>
        public bool LansaTroAvailable
        {
            // Same rule: a missing LansaTroInfo means not available.
            get { return LansaTroInfo != null ? LansaTroInfo.Available : false; }
        }
    }
}
