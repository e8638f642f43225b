using System.Linq;
using QuameLor.Core.Login;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// This structure defines command used to import certificates from eToken to the user's .NET store
    /// </summary>
    public class eTokenImportCommandProperties
    {
        /// <summary>
        /// Both fields are assigned only in the constructor and have no setters, so an instance
        /// never changes after creation.
        /// </summary>
        private string mResponseReceiverId;
        private AppLogin mLogin;

        /// <summary>
        /// Creates immutile instance of eTokenImportCommandProperties class
        /// </summary>
        /// <param name="login">the user's login. Can be null when we don't need so (this value isn't currently used from the intermediate service)</param>
        /// <param name="responseReceiverId">the id of the message queue where the configurator is waiting for the response. Cant be null</param>
        public eTokenImportCommandProperties(AppLogin login, string responseReceiverId)
        {
            // Neither argument is checked, so null values are stored as given.
            mLogin = login;
            mResponseReceiverId = responseReceiverId;
        }

        /// <summary>
        /// The id of the client message event queue where the client is waiting for a response
        /// </summary>
        public string ResponseReceiverId { get => mResponseReceiverId; }

        /// <summary>
        /// The user's login. Can be null (this property isn't currently used from the intermediate service)
        /// </summary>
        public AppLogin Login { get => mLogin; }

        /// <summary>
        /// The object as a string
        /// </summary>
        /// <returns>QuameLor.Core.EToken.ETokenImportCommandProperties with the following values: UserId = {0}, ResponseReceiverId = {1}</returns>
        public override string ToString()
        {
            // Missing values print as the literal text "null". The login is shown through its own
            // ToString.
            return string.Format("QuameLor.Core.EToken.ETokenImportCommandProperties with the following values: UserId = {0}, ResponseReceiverId = {1}",
                mLogin != null ? mLogin.ToString() : "null",
                mResponseReceiverId == null ? "null" : mResponseReceiverId);
        }
    }
}
