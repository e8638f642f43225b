/*
 * Builds the certificate download message for a pending request, sending the request id and the
 * certificate type translated to its Bluetooth type name.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using Core.Bluetooth.Model;
	using Core.PS;
	using static Core.PS.PSPendingRequest;

	/// <summary>
	/// Message to download solralix certificate.
	/// </summary>
	public class BTDownloadSolraLixCertRequest : BTRequest
	{
		private string mRequestId;
		private PSPendingRequest.CertificateType mType;

		public BTDownloadSolraLixCertRequest(string requestId, PSPendingRequest.CertificateType type) : base("BTDownloadSolraLixCertRequest", true)
		{
			this.mRequestId = requestId;
			this.mType = type;
		}
		
		public override string getXML()
		{
			string xmlTemplate = @"<{0}>
											<Ticket>{1}</Ticket>
											<RequestId>{2}</RequestId>
											<CertType>{3}</CertType>
										</{0}>
								";
			// The type goes through BTGenCertRequest's mapping and is written as an enum name, so
			// QCAS is sent as PSQS and any unmapped type as UNKNOWN.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), mRequestId, BTGenCertRequest.PSRequestCertTypeToBTRequestCertType(mType));
		}
	}
}
