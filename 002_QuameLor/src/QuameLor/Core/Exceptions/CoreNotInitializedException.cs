/*
 * Sealed exception that takes no arguments and always uses the Error_CoreNotInitialized resource
 * text as its message.
 */
using System;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Exceptions
{
    public sealed class CoreNotInitializedException : Exception
    {
        public CoreNotInitializedException()
            : base(Resources.Error_CoreNotInitialized)
        {
        }
    }
}
