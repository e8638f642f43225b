/*
 * Plain exception that carries only a message string.
 */
namespace App.Signing
{
    using System;

    public class IsdsException : Exception
    {
        public IsdsException(string message)
            : base(message)
        { }
    }
}
