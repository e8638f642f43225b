/*
 * Sealed exception whose message is the Error_CoreNotInitialized resource string.
 */
using QuameLor.Core.Properties;
using System;

namespace QuameLor.Core.Exceptions
{
  public sealed class NotInitializedException : Exception
  {
    public NotInitializedException()
      : base(Resources.Error_CoreNotInitialized)
    {
    }
  }
}
