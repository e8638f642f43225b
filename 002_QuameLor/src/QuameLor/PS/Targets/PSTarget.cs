using QuameLor.Core;

using Newtonsoft.Json;

namespace QuameLor.PS.Targets
{
	/// <summary>
	/// Abstract class for Signing Target
	/// </summary>
	public abstract class PSCertTarget
	{
	}
	/// <summary>
	/// Keitossa käytetty Bluetooth jolla puhutaan Mobiilivarmenteen kanssa.
	/// </summary>
	public class BluetoothTarget : PSCertTarget
	{
		public BluetoothTarget()
		{
		}
	}
	/// <summary>
	/// Kuntalaisen varmenne on palvelimen (HSM) keitossa
	/// </summary>
	public class HSMTarget : PSCertTarget
	{
		private HSMPendingData _PendingData;
		public HSMPendingData PendingData { get => _PendingData; set => _PendingData = value; }
		/// <summary>
		/// Excluded from JSON so the server response is never persisted with the target.
		/// </summary>
		[JsonIgnore]
		public Core.HSM.HSMCertRequestResponseData ResponseData;

		public HSMTarget(CurrentUserData account)
		{
			// Null-conditional access lets a null account yield pending data with null URL and
			// user instead of throwing.
			PendingData = new HSMPendingData(account?.URL, account?.UserName);
		}
		public override string ToString()
		{
			return Loc.Str("_te_hsm");
		}
		public class HSMPendingData
		{
			private string _User;
			private string _URL;
			public string User { get => _User; set => _User = value; }
			public string URL { get => _URL; set => _URL = value; }
			/// <summary>
			/// PIN fields are JsonIgnore so they exist only in memory for the session and are never
			/// written out.
			/// </summary>
			[JsonIgnore]
			public string CurrentPIN;    // only for changing cert pwd

			[JsonIgnore]
			public string NewCertPIN;
			[JsonIgnore]
			public string NewCertPUK;
			public HSMPendingData(string url, string username)
			{
				URL = url;
				User = username;
			}
		}
	}
}
