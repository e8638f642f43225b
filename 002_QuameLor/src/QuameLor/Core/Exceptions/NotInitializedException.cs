/*
 * Sealed exception whose message always comes from the core-not-initialized resource string.
 */
using System;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Exceptions
{
    public sealed class NotInitializedException : Exception
    {
        /// <summary>
        /// Being parameterless, callers cannot attach their own message or inner exception.
        /// </summary>
        public NotInitializedException()
            : base(Resources.Error_CoreNotInitialized)
        {
        }
    }
}
