/*
 * Builds a request for the list of pending certificate requests of one kind, optionally narrowed
 * by a filter string.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Security;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTGetPendingCertRequestsListRequest : BTRequest
    {
        /// <summary>
        /// UNKNOWN is a valid argument as well and would be sent as the text "UNKNOWN".
        /// </summary>
        public enum PendingRequestType
        {
            UNKNOWN,
            SIGNMASTER,
            SOLRALIX
        }

        /// <summary>
        /// The type is sent by enum name, e.g. "SOLRALIX". A null filter is sent as empty.
        /// </summary>
        public BTGetPendingCertRequestsListRequest(PendingRequestType type, string filter)
            : base("BTGetPendingCertRequestsListRequest", true)
        {
            mType = type;
            mFilter = filter;
        }

        private PendingRequestType mType;
        private string mFilter;

        override public string getXML()
        {
            // The placeholder order is root name, ticket, type, filter. string.Format renders
            // mType through its ToString, which gives the enum name.
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getGetPendingCertReuestsListTemplate(),
                    rootNodeName,
                    getTicketAsBase64(),
                    mType,
                    mFilter is null ? "" : SecurityElement.Escape(mFilter)
                )
            );
        }
    }
}
