/*
 * Builds the expiring-certificate query: a substring matched against the field named by
 * SubstringField, plus a day count, both placed after the Base64 ticket.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;

	/// <summary>
	/// Message used to request the list of certificates expiring soon.
	/// </summary>
	public class BTGetExpiringCertListRequest : BTRequest
	{
		public enum SubstringField
		{
			Subject,
			Issuer
		}
		private string mSubstring;
		private SubstringField mField;
		private int mDays;

		public BTGetExpiringCertListRequest(string substr, SubstringField field, int days) : base("BTGetExpiringCertListRequest", true)
		{
			mSubstring = substr;
			mField = field;
			mDays = days;
		}

		public override string getXML()
		{
			#region xmlTemplate

			string xmlTemplate = @"<{0}>
										<Ticket>{1}</Ticket>
										<Substring>{2}</Substring>
										<SubstringField>{3}</SubstringField>
										<Days>{4}</Days>
									</{0}>
								";
			#endregion

			// A null substring becomes empty before escaping. The field is sent as its enum name
			// and the days as a decimal number, so Issuer and 30 are sent as the texts Issuer and
			// 30.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), System.Security.SecurityElement.Escape(Util.StringOrEmpty(mSubstring)), mField.ToString(), mDays.ToString());
		}
	}
}
