/*
 * Builds the XML for a SolraLix certificate download. It carries the request ID and the
 * certificate type, which is converted from the PS pending-request type to this protocol's type
 * name.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PS;
using System.Security;

namespace QuameLor.Core.Bluetooth.Requests
{
    public class BTDownloadSolraLixCertRequest : BTRequest
    {
        private string mRequestId;
        private PSPendingRequest.CertificateType mType;

        public BTDownloadSolraLixCertRequest(string requestId, PSPendingRequest.CertificateType type)
            : base("BTDownloadSolraLixCertRequest", true)
        {
            mRequestId = requestId;
            mType = type;
        }

        override public string getXML()
        {
            // QCAP, QCAS and VCAP become PSQP, PSQS and PSVP and are written by their enum names.
            // Any other PS type is sent as "UNKNOWN", and the request ID is escaped without a null
            // check.
            return string.Concat(
                XML_HEADER,
                string.Format(BTRequests.getDownloadSolraLixCertTemplate(),
                    rootNodeName,
                    getTicketAsBase64(),
                    SecurityElement.Escape(mRequestId),
                    BTGenCertRequest.PSRequestCertTypeToBTRequestCertType(mType)
                )
            );
        }
    }
}
