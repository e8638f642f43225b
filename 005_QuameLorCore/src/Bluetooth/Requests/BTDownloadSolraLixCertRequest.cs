/*
 * Builds the XML for a request that retrieves a SolraLix certificate by request ID and certificate
 * type.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PS;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTDownloadSolraLixCertRequest : BTRequest
	{
		private string requestId;
		private PSPendingRequest.CertificateType type;

		public BTDownloadSolraLixCertRequest(string requestId, PSPendingRequest.CertificateType type)
			: base(SSM.Core.Bluetooth.Requests.RequestsImpl.__("btDownloadSolraLixCert"), true)
		{
			this.requestId = requestId;
			this.type = type;
		}

		public override string getXML()
		{
			string xmlFormat = SSM.Core.Bluetooth.Requests.RequestsImpl.__("btRetrieveSolraLixCert");
			// The PS certificate type is mapped to a CertRequestType and formatted by its enum
			// name, so QCAP gives PSQP and any unmapped type gives UNKNOWN.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64(), requestId, BTGenCertRequest.PSRequestCertTypeToBTRequestCertType(this.type));
		}
	}
}
