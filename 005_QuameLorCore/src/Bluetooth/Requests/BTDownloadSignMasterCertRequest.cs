/*
 * Builds the XML for a request that downloads a SignMaster certificate, identified by request ID,
 * using the values given to the constructor.
 */
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTDownloadSignMasterCertRequest : BTRequest
	{
		private string reqId;
		private string user;
		private string store;
		private string pass;

		public BTDownloadSignMasterCertRequest(string requestId, string env, string storeWithAlias, string storeWithPassword)
			: base(RequestsImpl.__("btDownloadSignMasterCert"), true)
		{
			reqId = requestId;
			user = storeWithAlias;
			pass = storeWithPassword;
			store = env;
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btDownloadSignMasterCertXML");
			// Placeholders {2} to {5} receive the request ID, env, alias and password in that
			// order, and any null value is sent as an empty string.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64(), reqId == null ? "" : reqId,
					store == null ? "" : store, user == null ? "" : user,
					pass == null ? "" : pass);
		}
	}
}
