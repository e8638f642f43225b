/*
 * Reads login details from an HTTP response body. The SofaLoginInfoParser constructor checks core
 * initialization, rejects a null response with SofaLoginParserException, then streams the body
 * through a JsonTextReader. JsonSerializer fills a SofaLoginInfo by matching JSON keys to its
 * public properties. The result is exposed through LoginInfo, which only the constructor assigns.
 * Logging is indented for the parse and unindented in a finally block, so the indent level is
 * restored even when parsing throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Login.Sofa
{
	/// <summary>
	/// Holds data filled by Json.NET deserialization; JSON keys that are absent leave their
	/// properties at the defaults, null or 0 for TechnicalAccountId.
	/// </summary>
	public class SofaLoginInfo
    {
        private string _lansaTroSDKUrl;
        public string LansaTroSDKUrl
		{
			get { return _lansaTroSDKUrl; }
			set { _lansaTroSDKUrl = value; }
		}

		private long _technicalAccountId;
		public long TechnicalAccountId
		{
			get { return _technicalAccountId; }
			set { _technicalAccountId = value; }
		}

		private string _technicalAccountLogin;
		public string TechnicalAccountLogin
		{
			get { return _technicalAccountLogin; }
			set { _technicalAccountLogin = value; }
		}

		private string _userAccountEmail;
		public string UserAccountEmail
		{
			get { return _userAccountEmail; }
			set { _userAccountEmail = value; }
		}

		private string _userAccountId;
		public string UserAccountId
		{
			get { return _userAccountId; }
			set { _userAccountId = value; }
		}

		private List<string> _userAccountRoles;
		public List<string> UserAccountRoles
		{
			get { return _userAccountRoles; }
			set { _userAccountRoles = value; }
		}

		/// <summary>
		/// Json.NET uses this parameterless constructor to create the instance before it sets the
		/// properties.
		/// </summary>
		public SofaLoginInfo()
		{
		}
    }

	public class SofaLoginInfoParser : LoginInfoParser
	{
        private SofaLoginInfo _sofaLoginInfo;
        public SofaLoginInfo LoginInfo
		{
			get { return _sofaLoginInfo; }
			private set { _sofaLoginInfo = value; }
		}

		public SofaLoginInfoParser(HttpWebResponse response)
		{
            Logger.Log("Parsing login information from Sofa SDK response to login callback...", Logger.Verbosity.DEFAULT);
            Logger.Indent();

			try
			{
                // Runs before the null test, so initialization is checked even when response is
                // null.
                Util.CheckInitialized();

                if (null == response)
                {
                    Logger.Log("Parameter \"response\"is null!", Logger.Verbosity.DEFAULT);
                    throw new SofaLoginParserException(Resources.Error_Login_NullResponse);
                }

                // get HttpWebResponse stream and read it through a StreamReader and JsonTextReader
                using (StreamReader responseReader = new StreamReader(response.GetResponseStream()))
                {
                    using (JsonTextReader jsonTextReader = new JsonTextReader(responseReader))
                    {
                        // and use a JsonSerializer to deserialize the data from the stream
                        JsonSerializer json = new JsonSerializer();
                        // An empty body makes Deserialize return null, so LoginInfo can end up
                        // null without an exception.
                        LoginInfo = json.Deserialize<SofaLoginInfo>(jsonTextReader);
                    }
                }
            }
            finally
			{
				// Runs on success and on any exception, matching the Indent call above.
				Logger.Unindent();
				Logger.Log("End of login information parsing.", Logger.Verbosity.DEFAULT);
			}
		}
	}

	/// <summary>
	/// Thrown by the parser for a null response, carrying the resource message.
	/// </summary>
	public class SofaLoginParserException : Exception
	{
		public SofaLoginParserException(string msg) : base(msg)
		{
		}
	}
}
