/*
 * Builds the XML for a request that deletes one pending certificate request. The request is
 * identified by its request ID, a request type and an auth value, all sent as text after the root
 * node name and ticket.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Security;
using static QuameLor.Core.Bluetooth.Requests.BTGetPendingCertRequestsListRequest;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTDeletePendingCertRequestRequest : BTRequest
    {
        private string mRequestId;
        private string mReqType;
        private string mAuth;

        public BTDeletePendingCertRequestRequest(string reqId, string reqType, string auth)
            : base("BTDeletePendingCertRequestRequest", true)
        {
            mRequestId = reqId;
            mReqType = reqType;
            mAuth = auth;
        }

        override public string getXML()
        {
            // Each value goes first through Util.StringOrEmpty and then through
            // SecurityElement.Escape. The values are placed in the order request ID, type, auth.
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getDeletePendingCertReqRequesTemplate(),
                    rootNodeName,
                    getTicketAsBase64(),
                    SecurityElement.Escape(Util.StringOrEmpty(mRequestId)),
                    SecurityElement.Escape(Util.StringOrEmpty(mReqType)),
                    SecurityElement.Escape(Util.StringOrEmpty(mAuth))
                )
            );
        }
    }
}
