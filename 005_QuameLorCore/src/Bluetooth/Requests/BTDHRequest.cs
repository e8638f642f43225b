/*
 * Builds the XML for a Diffie-Hellman request: the public key and, optionally, the parameters p
 * and g, each Base64-encoded into attributes of one element with the ticket. The one-argument
 * constructor leaves p and g null, and getXML then writes them as empty attributes.
 */
#region

using System;
using QuameLor.Core.Bluetooth.Model;

#endregion

namespace QuameLor.Core.Bluetooth.Requests {
	public class BTDHRequest : BTRequest{
		private byte[] publicKey;
		private byte[] p;
		private byte[] g;

		public BTDHRequest(byte[] publicKey)
				: base(BT.MSG_REQUEST_DIFFIE_HELLMANN, true){
			Util.CheckInitialized();
			this.publicKey = publicKey;
		}

		public BTDHRequest(byte[] publicKey, byte[] p, byte[] g)
				: base(BT.MSG_REQUEST_DIFFIE_HELLMANN, true){
			Util.CheckInitialized();
			this.publicKey = publicKey;
			this.p = p;
			this.g = g;
		}

		public override string getXML(){
			const string rootNode = "<{0} ticket=\"{1}\" p=\"{2}\" g=\"{3}\" PublicKey=\"{4}\" />";

			// publicKey has no null fallback, and Convert.ToBase64String throws
			// ArgumentNullException if it is null.
			return XML_HEADER + String.Format(rootNode,
				rootNodeName,
				getTicketAsBase64(),
				this.p == null? "": Convert.ToBase64String(this.p),
				this.g == null? "": Convert.ToBase64String(this.g),
				Convert.ToBase64String(this.publicKey));
		}
	}
}
