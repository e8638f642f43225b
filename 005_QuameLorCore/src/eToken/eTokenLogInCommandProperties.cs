/*
 * Pairs an AppLogin with the identifier of whoever receives the login command's response. Both
 * values are set only in the constructor and exposed read-only, so an instance does not change
 * after creation.
 */
using QuameLor.Core.Login;

namespace QuameLor.Core.eToken
{
    public class eTokenLogInCommandProperties
    {
        private string _responseReceiverId;
        private AppLogin _login;

        public eTokenLogInCommandProperties(AppLogin login, string responseReceiverId)
        {
            ResponseReceiverId = responseReceiverId;
            Login = login;
        }

        public string ResponseReceiverId
        {
            get => _responseReceiverId;
            private set => _responseReceiverId = value;
        }

        public AppLogin Login 
        {
            get => _login;
            private set => _login = value;
        }
    }    
}
