namespace QuameLor.Core.Bluetooth.Requests
{
	using System;
	using Core.Bluetooth.Model;

	/// <summary>
	/// The handshake is transmitted with encryption turned off. When mobile device receives decrypts the data and proceeds to encrypt and decrypt every next message.
	/// The mobile device has to implement the Diffie-Hellman key exchange algorithm (http://en.wikipedia.org/wiki/Diffie-Hellman_key_exchange)
	/// </summary>
	public class BTHandshakeRequest : BTRequest
	{
		private byte[] ClientPublicKey;
		private byte[] p;
		private byte[] g;

		/// <summary>
		/// No shared key exists until the device returns its own public key, so this request is
		/// built unencrypted.
		/// </summary>
		public BTHandshakeRequest(byte[] publicKey, byte[] p, byte[] g) : base("BTHandshakeRequest", false)
		{
			Util.CheckInitialized();
			ClientPublicKey = publicKey;
			this.p = p;
			this.g = g;
		}

		private string getAppVersion()
		{
			return Common.APP_NAME_SHORT + " " + Common.AppVersion + " for Windows";
		}

		public override string getXML()
		{
			string xmlTemplate = @"<{0}>
									<AppInfo><Version>{1}</Version></AppInfo>
					                <p>{2}</p>
					                <g>{3}</g>
					                <Bob>{4}</Bob>
					            </{0}>";
			// No Ticket is sent here. p, g and the client public key go as Base64, and all three
			// must be non-null.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getAppVersion(), Convert.ToBase64String(p), Convert.ToBase64String(g), Convert.ToBase64String(ClientPublicKey));
		}
	}
}
