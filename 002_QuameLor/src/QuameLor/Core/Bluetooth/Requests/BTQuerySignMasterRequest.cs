/*
 * Builds an encrypted status query for a request id, sending environment and credentials along
 * with the ticket.
 */
using QuameLor.Core.Bluetooth.Model;
using static QuameLor.Core.Constants;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTQuerySignMasterRequest : BTRequest
	{
		private string reqId;
		private string usr;
		private string pw;
		private string env;

		public BTQuerySignMasterRequest(string reqId, string username, string password, string env)
			: base(Bluetooth.BTXMLNodes.GetRequestStatus, true)
		{
			this.reqId = reqId;
			this.usr = username;
			this.pw = password;
			this.env = env;
		}

		/// <summary>
		/// Each null field becomes an empty attribute value.
		/// </summary>
		public override string getXML()
		{
			return this.XML_HEADER + string.Format(
@"<{0}
{1}
request_id=""{2}""
env=""{3}""
username=""{4}""
password=""{5}""
/>"
				, this.rootNodeName
				, getTicketAsBase64()
				, reqId ?? ""
				, env ?? ""
				, usr ?? ""
				, pw ?? ""
				);
		}
	}
}
