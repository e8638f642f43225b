/*
 * Builds the XML for a request that completes a SolraLix certificate request. It carries the
 * request ID plus the alias and password to save the result under, placed into the template after
 * the root node name and ticket.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Security;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTCompleteSolraLixCertRequest : BTRequest
    {
        private string mRequestId;
        private string mSaveAlias;
        private string mSavePass;

        public BTCompleteSolraLixCertRequest(string requestId, string saveWithAlias, string saveWithPassword)
            : base("BTCompleteSolraLixCertRequest", true)
        {
            mRequestId = requestId;
            mSaveAlias = saveWithAlias;
            mSavePass = saveWithPassword;
        }

        override public string getXML()
        {
            // A null field is sent as an empty value. Other values pass through
            // SecurityElement.Escape, so "a&b" is sent as "a&amp;b" and markup characters stay
            // text.
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getCompleteSolraLixCertTemplate(),
                    rootNodeName,
                    getTicketAsBase64(),
                    mRequestId is null ? "" : SecurityElement.Escape(mRequestId),
                    mSaveAlias is null ? "" : SecurityElement.Escape(mSaveAlias),
                    mSavePass is null ? "" : SecurityElement.Escape(mSavePass)
            ));
        }
    }
}
