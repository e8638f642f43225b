/*
 * Builds the XML that lists pending certificate requests of one type, narrowed by an optional
 * filter string.
 */
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTGetPendingCertRequestsListRequest : BTRequest
	{
		public enum PendingRequestType { UNKNOWN, SIGNMASTER, SOLRALIX };

		private PendingRequestType type;
		private string filter;

		public BTGetPendingCertRequestsListRequest(PendingRequestType type, string filter)
			: base(RequestsImpl.__("btPSPendingRequestsList"), true)
		{
			this.type = type;
			this.filter = filter;
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btPSPendingRequestsListXML");
			// The type is formatted by its enum name, for example SOLRALIX, and a null filter is
			// sent as an empty string.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64(),
				this.type, (filter == null ? "" : filter));
		}
	}
}
