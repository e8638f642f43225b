/*
 * Builds the XML for a certificate-generation request and maps between the PS certificate types
 * and this class's CertRequestType. The XML is assembled from a head carrying the type name, one
 * parameter element for each supplied value, and a foot that closes the root node.
 */
using System;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PS;
using SSM.Core.Bluetooth.Requests;

namespace QuameLor.Core.Bluetooth.Requests
{
	public class BTGenCertRequest : BTRequest
	{
		/// <summary>
		/// The SSRU default is always replaced, since the only constructor assigns type.
		/// </summary>
		private CertRequestType type = CertRequestType.SSRU;
		private string name;
		private string email;
		private string login;
		private string password;
		private string env;
		private string saveWithAlias;
		private string saveWithPass;

		public enum CertRequestType { UNKNOWN, SSRU, SIGNMASTER, PSQP, PSQS, PSVP };

		public BTGenCertRequest(CertRequestType type, string name, string email, string login, string password, string env,
			string saveWithAlias, string saveWithPass)
			: base(RequestsImpl.__("btGenCert"), true)
		{
			this.type = type;
			this.name = name;
			this.email = email;
			this.login = login;
			this.password = password;
			this.env = env;
			this.saveWithAlias = saveWithAlias;
			this.saveWithPass = saveWithPass;
		}

		/// <summary>
		/// Returns a PS request-type string only for PSQP, PSQS and PSVP; every other type,
		/// including UNKNOWN and SSRU, gives an empty string.
		/// </summary>
		public static String CertRequestTypeToPSRequestType(CertRequestType crType)
		{
			if (crType == CertRequestType.PSQP)
			{
				return RequestsImpl.__("certRequestType_PSQP");
			}
			if (crType == CertRequestType.PSQS)
			{
				return RequestsImpl.__("certRequestType_PSQS");
			}
			return crType == CertRequestType.PSVP ? RequestsImpl.__("certRequestType_PSVP") : "";
		}

		/// <summary>
		/// Maps QCAP to PSQP, QCAS to PSQS and VCAP to PSVP; any other value yields UNKNOWN, which
		/// BTDownloadSolraLixCertRequest then formats as is.
		/// </summary>
		public static CertRequestType PSRequestCertTypeToBTRequestCertType(PSPendingRequest.CertificateType psType)
		{
			if (psType == PSPendingRequest.CertificateType.QCAP)
			{
				return CertRequestType.PSQP;
			}
			if (psType == PSPendingRequest.CertificateType.QCAS)
			{
				return CertRequestType.PSQS;
			}

			return psType == PSPendingRequest.CertificateType.VCAP ? CertRequestType.PSVP : CertRequestType.UNKNOWN;
		}

		public override string getXML()
		{
			// The head gets the enum name, for example SIGNMASTER, not the string from
			// CertRequestTypeToPSRequestType.
			string xml = string.Format(RequestsImpl.__("btGenCertXMLHead"), rootNodeName, getTicketAsBase64(), type.ToString());
			
			// A parameter with a null or empty value is left out entirely, so for name "A" and an
			// empty email only the name element is written.
			if (!String.IsNullOrEmpty(name))
			{
				xml += string.Format(RequestsImpl.__("btGenCertXMLParam"), RequestsImpl.__("btGenCertParamName"), name);
			}
			if (!String.IsNullOrEmpty(email))
			{
				xml += string.Format(RequestsImpl.__("btGenCertXMLParam"), RequestsImpl.__("btGenCertParamEmail"), email);
			}
			if (!String.IsNullOrEmpty(login))
			{
				xml += string.Format(RequestsImpl.__("btGenCertXMLParam"), RequestsImpl.__("btGenCertParamLogin"), login);
			}
			if (!String.IsNullOrEmpty(password))
			{
				xml += string.Format(RequestsImpl.__("btGenCertXMLParam"), RequestsImpl.__("btGenCertParamPass"), password);
			}
			// Unlike the other values, env is only checked for null, so an empty env still adds an
			// element with an empty value.
			if (env != null)
			{
				xml += string.Format(RequestsImpl.__("btGenCertXMLParam"), RequestsImpl.__("btGenCertParamEnv"), env);
			}
			if (!String.IsNullOrEmpty(saveWithAlias))
			{
				xml += string.Format(RequestsImpl.__("btGenCertXMLParam"), RequestsImpl.__("btGenCertParamSaveWA"), saveWithAlias);
			}
			if (!String.IsNullOrEmpty(saveWithPass))
			{
				xml += string.Format(RequestsImpl.__("btGenCertXMLParam"), RequestsImpl.__("btGenCertParamSaveWP"), saveWithPass);
			}

			xml += string.Format(RequestsImpl.__("btGenCertXMLFoot"), rootNodeName);

			// XML_HEADER goes in front of the whole assembled body, not just the head.
			return XML_HEADER + xml;
		}
	}
}
