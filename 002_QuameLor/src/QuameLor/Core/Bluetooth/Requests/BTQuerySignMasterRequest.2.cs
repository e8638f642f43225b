/*
 * Builds the XML request that queries a sign-master request by its id, together with the
 * environment and credentials.
 */
using QuameLor.Core.Bluetooth.Model;

namespace QuameLor.Core.Bluetooth.Requests {
    public class BTQuerySignMasterRequest : BTRequest {
        private string mReqId;
        private string mUsername;
        private string mPassword;
        private string mEnv;
        public BTQuerySignMasterRequest(string reqId, string username, string password, string env): base(XML_NODE_QUERY_SIGN_MST, true) {
            mReqId = reqId;
            mUsername = username;
            mPassword = password;
            mEnv = env;
        }

        public override string getXML() {
            const string FORMAT = XML_WITH_TICKET + XML_TAG_REQID + XML_TAG_ENV + XML_TAG_SM_USERNAME + XML_TAG_SM_PASSWORD + XML_NODE_END;
            // Null fields become empty strings; the arguments put the environment before the
            // username, unlike the constructor's parameter order.
            return XML_HEADER + string.Format(FORMAT, rootNodeName, getTicketAsBase64(), mReqId ?? "", mEnv ?? "", mUsername ?? "", mPassword ?? "");
        }
    }
}
