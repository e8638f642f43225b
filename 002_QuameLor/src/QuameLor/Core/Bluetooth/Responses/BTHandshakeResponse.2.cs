/*
 * Parses the handshake reply into the server app version, the device id, the server's
 * Diffie-Hellman public key from Alice, and the salt. Each value comes from the first matching
 * element under the root, and a missing element leaves its field null.
 */
namespace QuameLor.Core.Bluetooth.Responses
{
	using System;
	using System.Xml;
	using Core.Bluetooth.Model;

	/// <summary>
	/// Response to the handshake request. Once this message is created and parsed the secure channel should be established.
	/// </summary>
	public class BTHandshakeResponse : BTResponse
	{
		public const string NODE_NAME = "BTHandshakeResponse";

		public byte[] ServerPublicKey;
		public byte[] Salt;
		public string ServerAppVersion;
		public byte[] DeviceId;

		public BTHandshakeResponse() : base()
		{
		}

		/// <summary>
		/// Creates the response.
		/// </summary>
		/// <param name="root">Root element of the response.</param>
		public BTHandshakeResponse(XmlElement root) : base(root)
		{
			// The result code is not checked, so the fields are read from any non-null root.
			if (null == root)
				return;

			XmlNodeList serverInfoNodeList = root.GetElementsByTagName("ServerAppVersion");
			if (null != serverInfoNodeList)
			{
				if (0 < serverInfoNodeList.Count)
				{
					this.ServerAppVersion = serverInfoNodeList[0].InnerText;
				}
			}

			XmlNodeList srvId = root.GetElementsByTagName("Id");
			if (null != srvId)
			{
				if (0 < srvId.Count)
				{
					string fromServer = srvId[0].InnerText;
					if (!string.IsNullOrEmpty(fromServer))
					{
						// The halves of the hex id are swapped back before conversion, so CCDDAABB
						// becomes AABBCCDD. With an odd length the middle character moves with the
						// second half, so ABC becomes BCA.
						string backConverted = fromServer.Substring(fromServer.Length / 2) + fromServer.Substring(0, fromServer.Length / 2);
						DeviceId = Util.HexToBytes(backConverted);
					}
				}
			}

			XmlNodeList alices = root.GetElementsByTagName("Alice");
			if (null != alices)
			{
				if (0 < alices.Count)
				{
					// Text that is not valid Base64 makes Convert.FromBase64String throw a
					// FormatException out of the constructor.
					ServerPublicKey = Convert.FromBase64String(alices[0].InnerText);
				}
			}

			XmlNodeList saltList = root.GetElementsByTagName("Salt");
			if (null != saltList)
			{
				if (0 < saltList.Count)
				{
					Salt = Convert.FromBase64String(saltList[0].InnerText);
				}
			}
		}
	}
}
