/*
 * Builds the request for the list of pending certificate requests of one type, with an optional
 * filter text.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;

	public class BTGetPendingCertRequestsListRequest : BTRequest
	{
		public enum PendingRequestType
		{
			UNKNOWN,
			SIGNMASTER,
			SOLRALIX,
		}

		private PendingRequestType mType;
		private string mFilter;

		public BTGetPendingCertRequestsListRequest(PendingRequestType type, string filter) : base("BTGetPendingCertRequestListRequest", true)
		{
			mType = type;
			mFilter = filter;
		}

		public override string getXML()
		{
			#region xmlTemplate

			string xmlTemplate = @"<{0}>
											<Ticket>{1}</Ticket>
											<Type>{2}</Type>
											<Filter>{3}</Filter>
									</{0}>";
			#endregion

			// The type is sent as its enum name, such as SOLRALIX, and a null filter is sent as an
			// empty Filter element.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), mType, (null == mFilter ? "" : mFilter));
		}
	}
}
