namespace QuameLor.Core.Bluetooth.Requests
{
	using System;
	using Core.Bluetooth.Model;

	/// <summary>
	/// Request to establish Diffie-Hellman key exchange with the mobile device. If data transmitted over the Bluetooth connection needs encryption this message needs to be successfully sent prior to the other requests.
	/// </summary>
	public class BTDHRequest : BTRequest
	{
		private byte[] ClientPublicKey;
		private byte[] p;
		private byte[] g;

		/// <summary>
		/// Also saves the public key to a field.
		/// </summary>
		/// <param name="publicKey"></param>
		public BTDHRequest(byte[] publicKey) : base("BTDHRequest", true)
		{
			Util.CheckInitialized();
			ClientPublicKey = publicKey;
		}

		public BTDHRequest(byte[] publicKey, byte[] p, byte[] g) : base("BTDHRequest", true)
		{
			Util.CheckInitialized();
			ClientPublicKey = publicKey;
			this.p = p;
			this.g = g;
		}

		public override string getXML()
		{
			#region xmlTemplate
			// The line breaks and indentation around the ticket are sent as part of its text.
			string xmlTemplate = @"<{0}>
									<Ticket>
					                    {1}
					                </Ticket>
					                <p>{2}</p>
					                <g>{3}</g>
					                <Bob>{4}</Bob>
					            </{0}>";

			#endregion
			// Bob carries the client public key. It is Base64 encoded, as are p and g.
			return XML_HEADER + string.Format(xmlTemplate, rootNodeName, getTicketAsBase64(), p == null ? string.Empty : Convert.ToBase64String(p), g == null ? string.Empty : Convert.ToBase64String(g), Convert.ToBase64String(ClientPublicKey));
		}
	}
}
