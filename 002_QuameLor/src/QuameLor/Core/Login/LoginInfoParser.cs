
/*
 * Empty abstract base class whose constructor is protected.
 */
namespace QuameLor.Core.Login
{
    public abstract class LoginInfoParser
    {
        protected LoginInfoParser()
        {
        }
    }
}
