/*
 * Builds the close-connection message from the ticket-only template, filled with the root node
 * name and the Base64 ticket. Encryption follows the constructor argument, which defaults to true.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using Model;

	/// <summary>
	/// Message to close a Bluetooth connection.
	/// </summary>
	public class BTCloseConnectionRequest : BTRequest
	{
		public BTCloseConnectionRequest(bool encrypt = true) : base("BTCloseConnectionRequest", true)
		{
			bEncryptionRequired = encrypt;
		}

		public override string getXML()
		{
			string xmlTemplate = Common.TICKET_ONLY_TEMPLATE;
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64());
		}
	}
}
