/*
 * Builds the message that asks for the certificate chain stored under an alias. The alias is
 * escaped, so XML markup characters in it are sent as text.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;

	/// <summary>
	/// Message to request User certificate chained (i.e. User+QCA+RootCA)
	/// </summary>
	public class BTGetCertificateChainRequest : BTRequest
	{
		private string mAlias;

		public BTGetCertificateChainRequest(string alias) : base("BTGetCertificateChainRequest", true)
		{
			mAlias = alias;
		}

		public override string getXML()
		{
			string xmlTemplate = @"<{0}>
										<Ticket>{1}</Ticket>
										<Alias>{2}</Alias>
									</{0}>";
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), System.Security.SecurityElement.Escape(mAlias));
		}
	}
}
