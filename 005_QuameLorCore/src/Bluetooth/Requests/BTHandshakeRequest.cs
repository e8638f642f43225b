/*
 * Builds the opening handshake XML, sending the client's public key, prime and generator as Base64
 * together with an application identification string.
 */
using System;
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTHandshakeRequest : BTRequest
	{
		private byte[] pubkey;
		private byte[] prime;
		private byte[] generator;

		/// <summary>
		/// Unlike the other requests here, it passes false as the base's second argument, and its
		/// XML contains no ticket.
		/// </summary>
		public BTHandshakeRequest(byte[] publicKey, byte[] p, byte[] g)
			: base(RequestsImpl.__("btHandshake"), false)
		{
			// This runs before any field is set, so if it throws, no request is created.
			Util.CheckInitialized();

			this.pubkey = publicKey;
			this.prime = p;
			this.generator = g;
		}

		private string getAppString()
		{
			return Common.APP_NAME_SHORT + RequestsImpl.__("BT_SSM_AND_VERS") + Common.AppVersion + RequestsImpl.__("LT_CLIENT");
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btHandshakeXML");
			// Convert.ToBase64String throws ArgumentNullException if any of the three arrays is
			// null.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getAppString(), Convert.ToBase64String(prime), 
				Convert.ToBase64String(generator), Convert.ToBase64String(pubkey));
		}
	}
}
