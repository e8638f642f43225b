/*
 * Reads the JSON body of an HTTP response and deserializes it into a SofaLoginInfo, exposed
 * through LoginInfo. A null response throws SofaLoginParserException with a resource message.
 * Failures from Util.CheckInitialized, the stream or the JSON reader propagate out of the
 * constructor. The finally block always undoes the log indentation added at the start.
 */
using System;
using System.IO;
using System.Net;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using Newtonsoft.Json;

namespace QuameLor.Core.Login.Sofa
{
    public class SofaLoginInfoParser : LoginInfoParser
    {
        SofaLoginInfo _loginInfo;
        public SofaLoginInfoParser(HttpWebResponse response)
        {
            Logger.Log($"SofaLoginInfoParser started", Logger.Verbosity.DEFAULT); Logger.Indent();
            try
            {
                Util.CheckInitialized();
                if (response == null)
                {
                    Logger.Log($"SofaLoginInfoParser: response is NULL", Logger.Verbosity.DEFAULT);
                    throw new SofaLoginParserException(Resources.Error_Login_NullResponse);
                }
                // Получить JSON и вернуть LoginInfo
                using (StreamReader jsonStream = new StreamReader(response.GetResponseStream()))
                using (JsonReader jsonReader = new JsonTextReader(jsonStream))
                {
                    var serializer = new JsonSerializer();
                    LoginInfo = serializer.Deserialize<SofaLoginInfo>(jsonReader);
                }
            }
            finally
            {
                Logger.Unindent(); Logger.Log($"SofaLoginInfoParser ended", Logger.Verbosity.DEFAULT);
            }
        }

        public SofaLoginInfo LoginInfo { get => _loginInfo; private set => _loginInfo = value; }
    }

    /// <summary>
    /// Thrown by the parser's constructor when it receives a null response.
    /// </summary>
    public class SofaLoginParserException : Exception
    {
        public SofaLoginParserException(string msg) : base(msg)
        {
        }
    }
}
