/*
 * Builds the handshake message, sent unencrypted and without a ticket, unlike the other requests
 * here. It carries p, g and the public key as Base64, plus a device id.
 */
using System;
using QuameLor.Core.Bluetooth.Model;
using static QuameLor.Core.Constants;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTHandshakeRequest : BTRequest
	{
		private byte[] publicKey;
		private byte[] p;
		private byte[] g;

		public BTHandshakeRequest(byte[] publicKey, byte[] p, byte[] g)
			: base(Bluetooth.BTXMLNodes.Handshake, false)
		{
			Util.CheckInitialized();
			this.publicKey = publicKey;
			this.p = p;
			this.g = g;
		}

		/// <summary>
		/// Joins the short app name, version and device type with underscores, as
		/// name_version_type.
		/// </summary>
		private string getSignMasterID()
		{
			return string.Format("{0}_{1}_{2}", Common.APP_NAME_SHORT, Common.AppVersion, Common.BT_DEVICE_TYPE);
		}

		public override string getXML()
		{
			return this.XML_HEADER + string.Format(
@"<{0}
device=""{1}""
p=""{2}""
g=""{3}""
pubkey=""{4}""
/>"
				, this.rootNodeName
				, getSignMasterID()
				, Convert.ToBase64String(p)
				, Convert.ToBase64String(g)
				, Convert.ToBase64String(publicKey)
				);
		}
	}
}
