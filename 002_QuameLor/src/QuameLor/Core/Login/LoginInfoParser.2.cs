/*
 * Declares an abstract class with no members in the login namespace.
 */
namespace QuameLor.Core.Login
{
    public abstract class LoginInfoParser
    {
    }
}
