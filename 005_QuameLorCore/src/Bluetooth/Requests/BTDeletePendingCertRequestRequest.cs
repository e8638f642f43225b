/*
 * Builds the XML for a request to delete a pending certificate request, writing its id, type and
 * authentication token with the ticket as attributes of one self-closing element.
 */
#region

using System;
using QuameLor.Core.Bluetooth.Model;

#endregion

namespace QuameLor.Core.Bluetooth.Requests {
	public class BTDeletePendingCertRequestRequest : BTRequest{
		private string requestId, requestType, token;

		public BTDeletePendingCertRequestRequest(string reqId, string reqType, string auth)
				: base(BT.MSG_REQUEST_DELETE_PENDING_CERT_REQUEST, true){
			requestId = reqId;
			requestType = reqType;
			token = auth;
		}

		public override string getXML(){
			const string rootNode = "<{0} ticket=\"{1}\" requestId=\"{2}\" requestType=\"{3}\" authenticationToken=\"{4}\" />";
			// The constructor's auth argument is written out under the attribute name
			// authenticationToken.
			return XML_HEADER + String.Format(rootNode,
				rootNodeName,
				getTicketAsBase64(),
				Util.StringOrEmpty(requestId),
				Util.StringOrEmpty(requestType),
				Util.StringOrEmpty(token)
			);
		}
	}
}
