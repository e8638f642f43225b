/*
 * Parses the certificate chain response into certList, adding one BTCertificateInfo per CertInfo
 * element. The entries keep the order in which the elements appear, so the chain order is the
 * order the device sent.
 */
namespace QuameLor.Core.Bluetooth.Responses
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using Core.Bluetooth.Model;

	/// <summary>
	/// Response containing the user certificate chain.
	/// </summary>
	public class BTGetCertificateChainResponse : BTResponse
	{
		public const string NODE_NAME = "BTGetCertificateChainResponse";

		public List<BTCertificateInfo> certList;

		public BTGetCertificateChainResponse() : base()
		{
		}

		/// <summary>
		/// Creates the response.
		/// </summary>
		/// <param name="root">Root element of the response.</param>
		public BTGetCertificateChainResponse(XmlElement root) : base(root)
		{
			// A null root or a non-OK result code leaves certList null. An OK response with no
			// CertInfo elements gives an empty list.
			if (null == root || RESULT_CODE_OK != this.resultCode)
				return;

			XmlNodeList certs = root.GetElementsByTagName(CERT_LIST_NODE);
			if (null != certs)
			{
				XmlNodeList certInfoNodeList = root.GetElementsByTagName("CertInfo");
				if (null != certInfoNodeList)
				{
					this.certList = new List<BTCertificateInfo>(certInfoNodeList.Count);

					foreach (XmlElement certificateSummary in certInfoNodeList)
					{
						this.certList.Add(new BTCertificateInfo(certificateSummary));
					}
				}
			}
		}
	}
}
