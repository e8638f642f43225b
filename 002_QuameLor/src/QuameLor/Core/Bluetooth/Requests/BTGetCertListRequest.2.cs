namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;

	/// <summary>
	/// Message used to request the list of certificates.
	/// </summary>
	public class BTGetCertListRequest : BTRequest
	{
		public BTGetCertListRequest() : base("BTGetCertListRequest", true)
		{
		}

		public override string getXML()
		{
			// The message carries only the root node and the ticket.
			string xmlTemplate = Common.TICKET_ONLY_TEMPLATE;
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64());
		}
	}
}
