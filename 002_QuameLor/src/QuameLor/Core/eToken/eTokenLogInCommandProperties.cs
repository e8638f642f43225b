/*
 * Holds an AppLogin together with the id of the receiver for the response. Both values are set
 * only in the constructor.
 */
using QuameLor.Core.Login;

namespace QuameLor.Core.eToken
{
    public class eTokenLogInCommandProperties
    {
        public eTokenLogInCommandProperties(AppLogin login, string responseReceiverId)
        {
            ResponseReceiverId = responseReceiverId;
            Login = login;
        }

        public string ResponseReceiverId
        {
            get;
            private set;
        }

        public AppLogin Login
        {
            get;
            private set;
        }
    }
}
