/*
 * Defines a sealed exception whose message is always the Error_CoreNotInitialized resource string.
 */
using System;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Exceptions
{
    public sealed class CoreNotInitializedException : Exception
    {
        public CoreNotInitializedException() : base(Resources.Error_CoreNotInitialized)
        {
        }
    }
}
