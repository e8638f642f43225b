/*
 * A pending certificate request that adds a lifecycle state to the PS base request and maps that
 * state to localized text for display.
 */
using QuameLor.Core.PS;
using QuameLor.Core.Properties;

namespace QuameLor.Core.Bluetooth.Model
{
	using Resources = QuameLor.Core.Properties.Resources;
	public class BTPendingCertRequest : PSPendingRequest
	{
		public enum RequestState
		{
			UNKNOWN, RECEIVED, ACCEPTED, CERT_ISSUED, REJECTED
		};

		public RequestState State = RequestState.UNKNOWN;

		public BTPendingCertRequest()
		{
		}

		/// <summary>
		/// UNKNOWN, and any value cast from outside the enum, falls to the masculine unknown text.
		/// </summary>
		public string GetLocalizedState()
		{
			switch (State)
			{
				case RequestState.ACCEPTED:
					return Resources.SignMaster_Request_Accepted;
				case RequestState.CERT_ISSUED:
					return Resources.SignMaster_Request_Accepted_CertIssued;
				case RequestState.RECEIVED:
					return Resources.SignMaster_Request_Received;
				case RequestState.REJECTED:
					return Resources.SignMaster_Request_Rejected;
				default:
					return Resources.Unknown_Masculinum;
			}
		}
	}
}
