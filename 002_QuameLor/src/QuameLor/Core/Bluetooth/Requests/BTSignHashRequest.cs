/*
 * Builds an encrypted signing request. The hash goes in as Base64 element text, while the
 * certificate alias, its password and the hash algorithm name are attributes.
 */
using System;
using QuameLor.Core.Bluetooth.Model;
using static QuameLor.Core.Constants;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTSignHashRequest : BTRequest
	{
		private byte[] hash;
		private string certAlias;
		private string certPassword;
		private string hashAlg;

		public BTSignHashRequest(byte[] hash, string certAlias, string certPass, string hashAlg)
			: base(Bluetooth.BTXMLNodes.Sign, true)
		{
			this.hash = hash;
			this.certAlias = certAlias;
			this.certPassword = certPass;
			this.hashAlg = hashAlg;
		}

		/// <summary>
		/// Unlike the other requests, this element has a closing tag because it carries text
		/// content.
		/// </summary>
		public override string getXML()
		{
			return this.XML_HEADER + string.Format(
@"<{0}
{1}
certalias=""{2}""
cpass=""{3}""
hashAlg=""{4}""
>{5}</{0}>"
				, this.rootNodeName
				, getTicketAsBase64()
				, certAlias
				, certPassword
				, hashAlg
				, Convert.ToBase64String(hash)
				);
		}
	}
}
