using System;
using System.Security.Cryptography;
using System.Text;

namespace Dalvavia.Generators
{
  /// <summary>
  /// W3C Trace Context "traceparent" header value: version 00, a 16-byte trace id, an 8-byte
  /// parent (span) id and the trace flags (01 = sampled), all lower-case hex joined by dashes.
  /// </summary>
  public class Traceparent
  {
    public const string HeaderName = "traceparent";

    public string TraceId { get; private set; }
    public string ParentId { get; private set; }
    public bool Sampled { get; private set; }

    private Traceparent(string traceId, string parentId, bool sampled)
    {
      TraceId = traceId;
      ParentId = parentId;
      Sampled = sampled;
    }

    /// <summary>
    /// A new trace with random trace and parent ids.
    /// </summary>
    public static Traceparent GenerateNew(bool sampled = true)
    {
      return new Traceparent(RandomHex(16), RandomHex(8), sampled);
    }

    /// <summary>
    /// Keeps the trace id and takes a new random parent id, for the next request of the same
    /// trace.
    /// </summary>
    public void GenerateNewParentId()
    {
      ParentId = RandomHex(8);
    }

    public override string ToString()
    {
      return string.Format("00-{0}-{1}-{2}", TraceId, ParentId, Sampled ? "01" : "00");
    }

    /// <summary>
    /// Random bytes in lower-case hex; all-zero ids are invalid in the header, so they are drawn
    /// again.
    /// </summary>
    private static string RandomHex(int numBytes)
    {
      byte[] buffer = new byte[numBytes];
      using (var rng = RandomNumberGenerator.Create())
      {
        do { rng.GetBytes(buffer); } while (Array.TrueForAll(buffer, b => b == 0));
      }
      var sb = new StringBuilder(numBytes * 2);
      foreach (byte b in buffer) sb.Append(b.ToString("x2"));
      return sb.ToString();
    }
  }
}
