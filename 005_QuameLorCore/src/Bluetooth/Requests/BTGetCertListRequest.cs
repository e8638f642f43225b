/*
 * Builds the XML for a certificate list request, which carries only the root node name and the
 * Base64 ticket, with no parameters.
 */
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTGetCertListRequest : BTRequest
	{
		public BTGetCertListRequest()
			: base(RequestsImpl.__("btCertList"), true)
		{
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btCertListXML");
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64());
		}
	}
}
