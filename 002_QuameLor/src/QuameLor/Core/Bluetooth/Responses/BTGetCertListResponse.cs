/*
 * Parses the certificate list response into certList, adding one BTCertificateInfo per CertInfo
 * element in document order.
 */
namespace QuameLor.Core.Bluetooth.Responses
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using Core.Bluetooth.Model;

	/// <summary>
	/// Response containing the list of certificates.
	/// </summary>
	public class BTGetCertListResponse : BTResponse
	{
		public const string NODE_NAME = "BTGetCertListResponse";

		public List<BTCertificateInfo> certList;

		public BTGetCertListResponse() : base()
		{
		}

		/// <summary>
		/// Creates the response.
		/// </summary>
		/// <param name="root">Root element of the response.</param>
		public BTGetCertListResponse(XmlElement root) : base(root)
		{
			// On a null root or a non-OK result code the constructor returns early and certList
			// stays null.
			if (null == root || RESULT_CODE_OK != this.resultCode)
			{
				return;
			}

			XmlNodeList certs = root.GetElementsByTagName(CERT_LIST_NODE);
			if (null != certs)
			{
				// CertInfo is searched anywhere below the root, not only inside the list node. An
				// OK response without CertInfo elements yields an empty list rather than null.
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
