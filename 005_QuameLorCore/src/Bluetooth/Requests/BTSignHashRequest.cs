/*
 * Builds the XML that asks for a hash to be signed with a stored certificate, sending the alias,
 * password, hash algorithm name and the hash bytes as Base64.
 */
using System;
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTSignHashRequest : BTRequest
	{
		private byte[] hash;
		private string certAlias;
		private string certPass;
		private string hashAlg;

		public BTSignHashRequest(byte[] hash, string certAlias, string certPass, string hashAlg)
			: base(RequestsImpl.__("btHashSign"), true)
		{
			this.hash = hash;
			this.certAlias = certAlias;
			this.certPass = certPass;
			this.hashAlg = hashAlg;
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btHashSignXML");
			// A null hash makes Convert.ToBase64String throw ArgumentNullException.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64(), certAlias, certPass, hashAlg, Convert.ToBase64String(hash));
		}
	}
}
