using System;

namespace Dalvavia
{
  /// <summary>
  /// Short-hand for detailed messages of the debug log (Utils.Log at Trace level). Internal, so
  /// it does not clash with the callers' own Logger classes.
  /// </summary>
  internal static class Logger
  {
    public static string Trace(string format, params object[] args)
    {
      return Utils.Log(Utils.LogLevels.Trace, format, args);
    }
  }
}
