/*
 * Builds the certificate generation message and holds the two type mappings that the download
 * message and the pending-list response use. getXML opens the root with the ticket and the type's
 * enum name. It then appends each optional field only when that field has a value, escaping the
 * text fields, and finally closes the root. CertRequestTypeToPSRequestType turns a Bluetooth type
 * into a lowercase pending-request type string. PSRequestCertTypeToBTRequestCertType turns a
 * pending-request certificate type into a Bluetooth type.
 */
namespace QuameLor.Core.Bluetooth.Requests
{
	using System;
	using System.Security;
	using Core.Bluetooth.Model;
	using Core.PS;
	using static Core.PS.PSPendingRequest;

	/// <summary>
	/// Message to request a certificate be generated.
	/// </summary>
	public class BTGenCertRequest : BTRequest
	{
		public enum CertRequestType
		{
			UNKNOWN,
			SSRU,
			SIGNMASTER,
			PSQP,
			PSQS,
			PSVP,
		}

		private string mName;
		private string mEmail;
		private string mLogin;
		private string mPassword;
		private string mEnv;
		private string mSaveWithAlias;
		private string mSaveWithPass;
		/// <summary>
		/// The SSRU initializer is always replaced by the type passed to the constructor.
		/// </summary>
		private CertRequestType mType = CertRequestType.SSRU;

		public BTGenCertRequest(CertRequestType type, string name, string email, string login, string password, string env, string saveWithAlias, string saveWithPass) : base("BTGenCertRequest", true)
		{
			this.mType = type;
			this.mName = name;
			this.mEmail = email;
			this.mLogin = login;
			this.mPassword = password;
			this.mEnv = env;
			this.mSaveWithAlias = saveWithAlias;
			this.mSaveWithPass = saveWithPass;
		}
		

		/// <summary>
		/// Only the three PS types map to strings; UNKNOWN, SSRU and SIGNMASTER all give an empty
		/// string.
		/// </summary>
		public static string CertRequestTypeToPSRequestType(CertRequestType crType)
		{
			if (crType == CertRequestType.PSQP)
			{
				return "psqp";
			}
			else if (crType == CertRequestType.PSQS)
			{
				return "psqs";
			}
			else if (crType == CertRequestType.PSVP)
			{
				return "psvp";
			}
			else
				return "";
		}

		/// <summary>
		/// Any certificate type other than QCAP, QCAS or VCAP maps to UNKNOWN.
		/// </summary>
		public static CertRequestType PSRequestCertTypeToBTRequestCertType(CertificateType psType)
		{
			if (psType == CertificateType.QCAP)
			{
				return CertRequestType.PSQP;
			}
			else if (psType == CertificateType.QCAS)
			{
				return CertRequestType.PSQS;
			}
			else if (psType == CertificateType.VCAP)
			{
				return CertRequestType.PSVP;
			}

			return CertRequestType.UNKNOWN;
		}

		public override string getXML()
		{
			#region xmlTemplate

			// The type is sent as its enum name, for example SIGNMASTER, and not as its number.
			string xmlTemplate = string.Format(@"<{0}>
							                        <Ticket>{1}</Ticket>
													<Type>{2}</Type>
													", rootNodeName, getTicketAsBase64(), mType.ToString());

			if (!string.IsNullOrEmpty(mName))
			{
				xmlTemplate += string.Format("{0}{1}{2}", "<Name>", SecurityElement.Escape(mName), "</Name>");
			}

			if (!string.IsNullOrEmpty(mEmail))
			{
				xmlTemplate += string.Format("{0}{1}{2}", "<Email>", SecurityElement.Escape(mEmail), "</Email>");
			}

			if (!string.IsNullOrEmpty(mLogin))
			{
				xmlTemplate += string.Format("{0}{1}{2}", "<Login>", SecurityElement.Escape(mLogin), "</Login>");
			}

			if (!string.IsNullOrEmpty(mPassword))
			{
				xmlTemplate += string.Format("{0}{1}{2}", "<Password>", SecurityElement.Escape(mPassword), "</Password>");
			}

			// Environment is added whenever it is not null, even when it is empty, and its text is
			// inserted as given.
			if (null != mEnv)
			{
				xmlTemplate += string.Format("{0}{1}{2}", "<Environment>", mEnv, "</Environment>");
			}

			if (!string.IsNullOrEmpty(mSaveWithAlias))
			{
				xmlTemplate += string.Format("{0}{1}{2}", "<Alias>", SecurityElement.Escape(mSaveWithAlias), "</Alias>");
			}

			if (!string.IsNullOrEmpty(mSaveWithPass))
			{
				xmlTemplate += string.Format("{0}{1}{2}", "<StorePassword>", SecurityElement.Escape(mSaveWithPass), "</StorePassword>");
			}

			xmlTemplate += string.Format("</{0}>", rootNodeName);

			#endregion

			return XML_HEADER + xmlTemplate;
		}
	}
}
