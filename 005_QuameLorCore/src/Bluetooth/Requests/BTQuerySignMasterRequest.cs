/*
 * Builds the XML that queries a SignMaster request by request ID, with username, password and
 * environment.
 */
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTQuerySignMasterRequest : BTRequest
	{
		private string reqId;
		private string user;
		private string pass;
		private string store;

		public BTQuerySignMasterRequest(string reqId, string username, string password, string env)
			: base(RequestsImpl.__("btQuerySignMasterRequest"), true)
		{
			this.reqId = reqId;
			this.user = username;
			this.pass = password;
			this.store = env;
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btQuerySignMasterRequestXML");
			// Placeholders are filled in the order request ID, env, username, password, which
			// differs from the constructor's parameter order; null values become empty strings.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64(),
					reqId == null ? "" : reqId,
					store == null ? "" : store,
					user == null ? "" : user,
					pass == null ? "" : pass);
		}
	}
}
