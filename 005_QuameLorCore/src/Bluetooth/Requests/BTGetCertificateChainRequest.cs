/*
 * Builds the XML that asks for the certificate chain of one alias, placed after the root name and
 * ticket in the format.
 */
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTGetCertificateChainRequest : BTRequest
	{
		private string alias;

		public BTGetCertificateChainRequest(string alias)
			: base(RequestsImpl.__("btCertChain"), true)
		{
			this.alias = alias;
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btCertChainXML");
			// A null alias formats as an empty string.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64(), alias);
		}
	}
}
