/*
 * Declares an empty abstract class that has no members of its own.
 */
using QuameLor.Core.Interfaces;

namespace QuameLor.Core.Login
{
    public abstract class LoginInfoParser
    {
    }
}
