/*
 * Enumerates authentication methods, call results and response channels; AuthMethod starts at
 * UNKNOWN = -1, so NONE is 0.
 */
using System.CodeDom.Compiler;
using Newtonsoft.Json;

namespace QuameLor.Core.CustomUrlScheme
{
    public enum AuthMethod
    {
		UNKNOWN = -1, 
		NONE, 
		BASIC,
		NTLM,
		CERT,
		SMS,
		TOKEN,
		MEP,
		ERROR
	}

    public enum CUSResult
	{
		OK, 
		ERROR = -1, 
		CANCEL = -2
	}

    public enum ResponseMode
	{
		CUS, 
		NATIVE_MESSAGE, 
		ACTIVE_X
	}
}
