/*
 * Builds the XML for a close-connection request. The output is the shared header followed by the
 * close-connection template, filled with the root node name and the base64 ticket.
 */
using QuameLor.Core.Bluetooth.Model;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTCloseConnectionRequest : BTRequest
    {
        public BTCloseConnectionRequest(bool encrypt = true)
            : base("BTCloseConnectionRequest", true)
        {
            // The encrypt argument defaults to true, so a caller has to pass false explicitly to
            // send this request without encryption.
            bEncryptionRequired = encrypt;
        }

        override public string getXML()
        {
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getCloseConnectionTemplate(),
                    rootNodeName,
                    getTicketAsBase64()
                )
            );
        }
    }
}
