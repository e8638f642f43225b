/*
 * Builds the XML for importing a certificate file, embedding the file's bytes as Base64 along with
 * the load password and the alias and password to save it under.
 */
using System;
using QuameLor.Core.Bluetooth.Model;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTImportCertRequest : BTRequest
	{
		private string certFilePath;
		private string loadPass;
		private string saveWithAlias;
		private string saveWithPass;


		public BTImportCertRequest(string certFilePath, string loadPass, string saveWithAlias, string saveWithPass)
			: base(RequestsImpl.__("btImportCert"), true)
		{
			this.certFilePath = certFilePath;
			this.loadPass = loadPass;
			this.saveWithAlias = saveWithAlias;
			this.saveWithPass = saveWithPass;
		}

		public override string getXML()
		{
			string xmlFormat = RequestsImpl.__("btImportCertXML");
			// The file is read on every getXML call, not in the constructor, so a missing or
			// unreadable path throws here.
			return XML_HEADER + string.Format(xmlFormat, rootNodeName, getTicketAsBase64(), loadPass, saveWithAlias, saveWithPass, Convert.ToBase64String(System.IO.File.ReadAllBytes(certFilePath)));
		}
	}
}
