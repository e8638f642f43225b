/*
 * Holds the login and response receiver id for an eToken log-in command; the constructor sets
 * both, and the private setters keep them unchanged from outside afterward.
 */
using QuameLor.Core.Diagnostic;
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

        public string ResponseReceiverId { get; private set; }
        public AppLogin Login { get; private set; }
    }
}
