/*
 * Builds an encrypted request that uploads a certificate file to the device, with the password to
 * open it and the alias and password to store it under.
 */
using System;
using System.IO;
using QuameLor.Core.Bluetooth.Model;
using static QuameLor.Core.Constants;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTImportCertRequest : BTRequest
	{
		private string certFilePath;
		private string certLoadPW;
		private string certSaveAlias;
		private string certSavePW;
		
		public BTImportCertRequest(string certFilePath, string loadPass, string saveWithAlias, string saveWithPass)
			: base(Bluetooth.BTXMLNodes.ImportCert, true)
		{
			this.certFilePath = certFilePath;
			this.certLoadPW = loadPass;
			this.certSaveAlias = saveWithAlias;
			this.certSavePW = saveWithPass;
		}

		/// <summary>
		/// The file is read only when the XML is built, so a missing or unreadable path throws
		/// here, not in the constructor.
		/// </summary>
		public override string getXML()
		{
			return this.XML_HEADER + string.Format(
@"<{0}
{1}
loadPass=""{2}""
saveAlias=""{3}""
savePass=""{4}""
certB64=""{5}""
/>"
				, this.rootNodeName
				, this.getTicketAsBase64()
				, this.certLoadPW
				, this.certSaveAlias
				, this.certSavePW
				, Convert.ToBase64String(File.ReadAllBytes(this.certFilePath))
				);
		}
	}
}
