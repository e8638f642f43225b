/*
 * Builds the message that deletes a pending certificate request. The request id, request type and
 * auth go into a fixed template after the Base64 ticket, and each value first passes through
 * Util.StringOrEmpty.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;

	public class BTDeletePendingCertRequestRequest : BTRequest
	{
		private string mReqId;
		private string mReqType;
		private string mAuth;

		public BTDeletePendingCertRequestRequest(string reqId, string reqType, string auth)
			: base("BTDeletePendingCertRequestRequest", true)
		{
			this.mReqId = reqId;
			this.mReqType = reqType;
			this.mAuth = auth;
		}

		public override string getXML()
		{
			#region xmlTemplate

			// The verbatim template keeps its line breaks and indentation, so that whitespace is
			// sent between the elements.
			string xmlTemplate = @"<{0}>
										<Ticket>{1}</Ticket>
										<RequestId>{2}</RequestId>
										<RequestType>{3}</RequestType>
										<Auth>{4}</Auth>
									</{0}>
								";

			#endregion

			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), Util.StringOrEmpty(mReqId), Util.StringOrEmpty(mReqType), Util.StringOrEmpty(mAuth));
		}
	}
}
