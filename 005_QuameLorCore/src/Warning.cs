/*
 * Exception type that adds only a message-taking constructor.
 */
namespace QuameLor.Core
{
    using System;

    public class Warning : Exception
    {
        public Warning(string text) : base(text)
        {
        }
    }
}
