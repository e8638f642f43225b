/*
 * Exception type that carries only a message text.
 */
namespace QuameLor.Core
{
    using System;

    public class Warning : Exception
    {
        public Warning(string text) : base(text) {}
    }
}
