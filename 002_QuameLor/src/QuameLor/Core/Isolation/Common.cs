/*
 * Reads the isolation switch and two timeouts from the registry into IsolationSettings. It also
 * defines Response, the result object that isolated-process commands exchange as JSON text and
 * that converts implicitly to its serialized string.
 */
using QuameLor.Core.Logging;
using Newtonsoft.Json;

namespace QuameLor.Core.Isolation
{
	public sealed class IsolationSettings
	{
		public bool Enabled { get; private set; } = false;
		public int InvokeTimeout { get; private set; } = 5; //operation timeout in seconds
		public int ConnectTimeout { get; private set; } = 5; //pipe server connection timeout in seconds

		/// <summary>
		/// Load settings from registry
		/// </summary>
		/// <param name="fromHKLM">Indicator of whether isolation settings have been read from HKLM</param>
		public bool LoadFromRegistry(out bool fromHKLM)
		{
			bool found = Util.Registry_TryGetValue_Safe(
				@"Software\LTD\Plugin\Isolation\Enabled",
				-1,
				out int registryValue,
				out fromHKLM);

			// Isolation is on only when the value exists and is positive, so a stored 0 or -5
			// leaves it off.
			Enabled = found && registryValue > 0;

			// A timeout is replaced only if its value exists and is zero or more, so a missing or
			// negative value keeps the current one (5 by default). The returned flag reflects only
			// the Enabled value.
			if (Util.Registry_TryGetValue_Safe(
				@"Software\LTD\Plugin\Isolation\InvokeTimeout",
				-1,
				out registryValue,
				out bool otherFromHKLM) && registryValue >= 0)
			{
				InvokeTimeout = registryValue;
			}

			if (Util.Registry_TryGetValue_Safe(
				@"Software\LTD\Plugin\Isolation\ConnectTimeout",
				-1,
				out registryValue,
				out otherFromHKLM) && registryValue >= 0)
			{
				ConnectTimeout = registryValue;
			}

			return found;
		}
	}

	//Response JSON structure and helper conversions
	public class Response
	{
		public int Result { get; set; }
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Json.NET uses this public parameterless constructor when deserializing, so only the
		/// two-argument constructor writes the log line.
		/// </summary>
		public Response() { }

		public Response(int result, string errorMessage)
		{
			Result = result;
			ErrorMessage = errorMessage;

			Logger.Log(string.Format("IsolationResponse: {0},{1}", result, Util.StringValueOrNullStr(errorMessage)), Logger.Verbosity.DEFAULT);
		}

		public override string ToString() => JsonConvert.SerializeObject(this);

		public static implicit operator string(Response response) => response.ToString();
	}
}
