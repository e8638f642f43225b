using System.IO;
using System.Net;

using Newtonsoft.Json;

namespace QuameLor.Core.Login.Sofa
{
  /// <summary>
  /// Handles parsing of a SOFA principal login response into a 
  /// <see cref="SofaLoginInfo"/> object.
  /// </summary>
  public class SofaLoginInfoParser: LoginInfoParser
  {
    /// <summary>
    /// Default constructor; initializes a parser instance, tied to the
    /// specified web response.
    /// </summary>
    /// <param name="response">The login response to parse</param>
    public SofaLoginInfoParser(HttpWebResponse response)
    {
        // The Indent here is paired with the Unindent in the finally block, so log indentation
        // stays balanced even when construction throws.
        Logger.Log($"{nameof(SofaLoginInfoParser)}::" +
            "ctor()...", Logger.Verbosity.DEFAULT);
        Logger.Indent();
        try
        {
            Util.CheckInitialized();
            if (response == null)
            {
                Logger.Log($"{nameof(response)} is null", Logger.Verbosity.DEFAULT);
                throw new SofaLoginParserException(
                    Properties.Resources.Error_Login_NullResponse);
            }
            // Disposing the reader also closes the response stream, so the response body can be
            // read only once.
            using (var reader = new StreamReader(response.GetResponseStream()))
            using (var jsonReader = new JsonTextReader(reader))
            {
                var jsonSerializer = new JsonSerializer();
                // An empty body makes Deserialize return null, leaving LoginInfo null.
                LoginInfo = jsonSerializer.Deserialize<SofaLoginInfo>(jsonReader);
                // The finally block still runs after this return, so the closing log line is
                // always written.
                return;
            }
        }
        finally
        {
            Logger.Unindent();
            Logger.Log($"{nameof(SofaLoginInfoParser)}::" +
                "ctor()... done", Logger.Verbosity.DEFAULT);
        }
    }
    /// <summary>
    /// Destination object for the full parsed login information.
    /// </summary>
    public SofaLoginInfo LoginInfo { get; private set; }
  }
}
