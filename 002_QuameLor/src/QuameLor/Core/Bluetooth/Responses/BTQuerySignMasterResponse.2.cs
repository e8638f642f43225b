/*
 * Parses the Sign Master status reply into request id, request state, certificate serial, status
 * and status message. Each value is taken from the first element of that name under the root.
 */
namespace QuameLor.Core.Bluetooth.Responses
{
	using System;
	using System.Xml;
	using Core.Bluetooth.Model;

	/// <summary>
	/// Respose to a request for sign master status.
	/// </summary>
	public class BTQuerySignMasterResponse : BTResponse
	{
		public string RequestID;
		public BTPendingCertRequest.RequestState RequestState;
		public string CertSerial;
		public string Status;
		public string StatusMsg;
		
		/// <summary>
		/// Root node name of the Bluetooth sign master status query response.
		/// </summary>
		public const string NODE_NAME = "BTQuerySignMasterResponse";

		public BTQuerySignMasterResponse() : base()
		{
		}

		public BTQuerySignMasterResponse(XmlElement root) : base(root)
		{
			// A null root or a non-OK result code returns early and leaves every field at its
			// default.
			if (null == root || RESULT_CODE_OK != this.resultCode)
			{
				return;
			}

			var rIdNode = root.GetElementsByTagName("RequestId");
			if (rIdNode != null)
			{
				if (0 < rIdNode.Count)
				{
					this.RequestID = rIdNode[0].InnerText;
				}
			}

			var rStateNode = root.GetElementsByTagName("RequestState");
			if (rStateNode != null)
			{
				if (0 < rStateNode.Count)
				{
					try
					{
						// State parsing ignores case. An unknown value is swallowed and leaves
						// RequestState at the enum's zero value.
						this.RequestState = (BTPendingCertRequest.RequestState)Enum.Parse(typeof(BTPendingCertRequest.RequestState), rStateNode[0].InnerText, true);
					}
					catch (Exception)
					{
					}
				}
			}

			var certNode = root.GetElementsByTagName("CertSerial");
			if (certNode != null && 0 < certNode.Count)
			{
				CertSerial = certNode[0].InnerText;
			}

			// Tags are matched by exact name, so Status does not pick up StatusMsg elements.
			var statusNode = root.GetElementsByTagName("Status");
			if (statusNode != null)
			{
				if (0 < statusNode.Count)
				{
					this.Status = statusNode[0].InnerText;
				}
			}

			var statusmsgNode = root.GetElementsByTagName("StatusMsg");
			if (statusmsgNode != null && 0 < statusmsgNode.Count)
			{
				StatusMsg = statusmsgNode[0].InnerText;
			}
		}
	}
}
