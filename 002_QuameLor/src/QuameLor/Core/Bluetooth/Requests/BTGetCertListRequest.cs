/*
 * Builds a certificate-list request carrying only the root node name and the ticket.
 */
using QuameLor.Core.Bluetooth.Model;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTGetCertListRequest : BTRequest
    {
        /// <summary>
        /// The root node name sent is "BTGetCertsListRequest", with "Certs", which differs from the
        /// class name.
        /// </summary>
        public BTGetCertListRequest()
            : base("BTGetCertsListRequest", true)
        {
        }

        override public string getXML()
        {
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getGetCertListTemplate(),
                    rootNodeName,
                    getTicketAsBase64()
                )
            );
        }
    }
}
