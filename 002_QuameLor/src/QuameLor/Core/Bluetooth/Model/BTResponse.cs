using System;
using System.Xml;

namespace QuameLor.Core.Bluetooth.Model
{
	/// <summary>
	/// Base response class.<para/>
	/// Contains general response status and ticket, if provided by response.
	/// </summary>
	public abstract class BTResponse
	{
		public BTResultCode resultCode = BTResultCode.Failed;

		public int RemainingPinAttempts = 0;

		public string PlainTextResponseData = "";

		/// <summary>
		/// Result the device sends for a request it processed; the derived responses parse their
		/// payload only then. CERT_LIST_NODE is the element holding the certificate entries.
		/// </summary>
		protected enum Codes : byte { ProcessedOK = (byte)BTResultCode.OK }
		protected const BTResultCode RESULT_CODE_OK = BTResultCode.OK;
		protected const string CERT_LIST_NODE = "CertList";

		/// <summary>
		/// This response as a certificate chain response, or null when it is another kind.
		/// </summary>
		public Responses.BTGetCertificateChainResponse AsBTGetCertificateChainResponse()
		{
			return this as Responses.BTGetCertificateChainResponse;
		}

		public BTResponse()
		{
		}

		public BTResponse(XmlElement root)
		{
			if (root != null)
			{
				// Save response payload
				this.PlainTextResponseData = root.InnerXml;

				// Result code can not be null
				this.resultCode = (BTResultCode)int.Parse(root.GetAttribute(Bluetooth.BTXMLProperties.Result));

				// Ticket may be null
				string ticket = root.GetAttribute(Bluetooth.BTXMLProperties.Ticket);
				// Storing it makes the next request echo it; a malformed Base64 ticket throws.
				if (!string.IsNullOrEmpty(ticket))
					BTRequest.setNextTicket(Convert.FromBase64String(ticket));

				// Remaining PIN attempts may be null
				string remainAttempts = root.GetAttribute(Bluetooth.BTXMLProperties.RemainingPinAttempts);
				if (!string.IsNullOrEmpty(remainAttempts))
				{
					// If parsing fails, TryParse sets RemainingPinAttempts to 0.
					int.TryParse(remainAttempts, out RemainingPinAttempts);
				}
			}
		}
	}
}
