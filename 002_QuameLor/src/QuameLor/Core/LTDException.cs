/*
 * Defines a message-only exception, thrown when a validation result's name, priority or button
 * text is rejected.
 */
using System;

namespace QuameLor.Core
{
    internal class LTDException : Exception
    {
        public LTDException(string message) : base(message)
        {
        }
    }
}
