/*
 * Builds the XML for a SignMaster certificate download request. It carries a request ID, an
 * environment value, and the alias and password to store the result under, each escaped into the
 * template.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Security;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTDownloadSignMasterCertRequest : BTRequest
    {
        private string mRequestId;
        private string mSaveAlias;
        private string mSavePass;
        private string mEnv;

        /// <summary>
        /// The wire root node name is fixed here and is the class name. The device matches on
        /// this exact string.
        /// </summary>
        public BTDownloadSignMasterCertRequest(string requestId, string env, string storeWithAlias, string storeWithPassword)
            : base("BTDownloadSignMasterCertRequest", true)
        {
            // The constructor parameters (requestId, env, alias, password) follow the order the
            // values take in the template, not the order of these assignments.
            mRequestId = requestId;
            mSaveAlias = storeWithAlias;
            mSavePass = storeWithPassword;
            mEnv = env;
        }

        override public string getXML()
        {
            // A null field becomes an empty value and the others are XML-escaped. The placeholders
            // are filled in the order request ID, environment, alias, password.
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getDownloadSignMasterCertTemplate(),
                    rootNodeName,
                    getTicketAsBase64(),
                    mRequestId is null ? "" : SecurityElement.Escape(mRequestId),
                    mEnv is null ? "" : SecurityElement.Escape(mEnv),
                    mSaveAlias is null ? "" : SecurityElement.Escape(mSaveAlias),
                    mSavePass is null ? "" : SecurityElement.Escape(mSavePass)
                )
            );
        }
    }
}
