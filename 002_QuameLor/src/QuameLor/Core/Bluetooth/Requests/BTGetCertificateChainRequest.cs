/*
 * Builds a request for the certificate chain of the key-store entry named by an alias.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Security;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTGetCertificateChainRequest: BTRequest
    {
        private string mAlias;

        public BTGetCertificateChainRequest(string alias)
            : base("BTGetCertificateChainRequest", true)
        {
            mAlias = alias;
        }

        override public string getXML()
        {
            // The alias is XML-escaped before placement, so characters such as & or < are sent as
            // entities, and no null check is made first.
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getGetCertificateChainTemplate(),
                    rootNodeName,
                    getTicketAsBase64(),
                    SecurityElement.Escape(mAlias)
                )
            );
        }
    }
}
