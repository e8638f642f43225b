/*
 * Builds the XML for a query of certificates that expire within a number of days, filtered by a
 * substring of either the subject or the issuer.
 */
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTGetExpiringCertListRequest : BTRequest
	{
		public enum SubstringField { Subject, Issuer };

		private string filter;
		private SubstringField field;
		private int filterDays;

		public BTGetExpiringCertListRequest(string substr, SubstringField field, int days)
			: base(RequestsImpl.__("btExpiringCertList"), true)
		{
			this.filter = substr;
			this.field = field;
			this.filterDays = days;
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btExpiringCertListXML");
			// The field is sent by its enum name, Subject or Issuer, and the day count as decimal
			// text, so 30 becomes "30".
			return XML_HEADER + string.Format(xmlFormat,
				rootNodeName, getTicketAsBase64(),
				Util.StringOrEmpty(filter), field.ToString(), filterDays.ToString());
		}
	}
}
