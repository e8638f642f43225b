using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace QuameLor.Core.HSMService {
	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void CreateCertCompletedEventHandler(object sender, CreateCertCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void CreateCertRequest2CompletedEventHandler(object sender, CreateCertRequest2CompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void CreateOrganizationCompletedEventHandler(object sender, CreateOrganizationCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void CreateRenewRequestCompletedEventHandler(object sender, CreateRenewRequestCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void CreateSigningTokenCompletedEventHandler(object sender, CreateSigningTokenCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void DecryptCompletedEventHandler(object sender, DecryptCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void DeleteCertCompletedEventHandler(object sender, DeleteCertCompletedEventArgs e);

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.9221.0")]
	[XmlType(Namespace = "http://dalvavia.com/lansatro/")]
	public enum DocType {
		UNKNOWN = 0,
		CMSPKCS7 = 1,
		CMSPKCS7Ext = 2,
		PDF = 3,
		XML = 4,
		XML602FORM = 5,
		XMLISDOC = 6,
		ASiC_S_CAdES = 7,
		ASiC_S_XAdES = 8,
		ASiC_S_Tst = 9,
		ASiC_E_CAdES_Tst = 10,
		ASiC_E_XAdES = 11,
		MS_WORD = 12,
		MS_EXCEL = 13,
		MS_PWR_PNT = 14,
		ODF = 15,
		EML = 16,
		MSG = 17,
		CERTIFICATE = 18,
		ASICS = 19,
		ASICE = 20,
	}

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void EncryptCompletedEventHandler(object sender, EncryptCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void GetCertPropertyCompletedEventHandler(object sender, GetCertPropertyCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void GetCertificateCompletedEventHandler(object sender, GetCertificateCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void GetVersionInfoCompletedEventHandler(object sender, GetVersionInfoCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void ImportCertCompletedEventHandler(object sender, ImportCertCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void ListCerts2CompletedEventHandler(object sender, ListCerts2CompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void ListCertsCompletedEventHandler(object sender, ListCertsCompletedEventArgs e);

	[Serializable]
	[XmlType(Namespace = "http://dalvavia.com/lansatro/")]
	[GeneratedCode("System.Xml", "4.8.9221.0")]
	public enum PreserveOperation {
		REGISTER = 0,
		UPDATE = 1,
		UNREGISTER = 2,
		UNKNOWN = 3,
	}

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void Preserve_getForUpdateCompletedEventHandler(object sender, Preserve_getForUpdateCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void Preserve_getInfoCompletedEventHandler(object sender, Preserve_getInfoCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void Preserve_registerCompletedEventHandler(object sender, Preserve_registerCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void Preserve_unregisterCompletedEventHandler(object sender, Preserve_unregisterCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void Preserve_updateCompletedEventHandler(object sender, Preserve_updateCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void RenewCertCompletedEventHandler(object sender, RenewCertCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void SealCompletedEventHandler(object sender, SealCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void SealExCompletedEventHandler(object sender, SealExCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void SetCertPropertyCompletedEventHandler(object sender, SetCertPropertyCompletedEventArgs e);

	[Serializable]
	[XmlType(Namespace = "http://dalvavia.com/lansatro/")]
	[GeneratedCode("System.Xml", "4.8.9221.0")]
	public enum SigValidityCondition {
		ALL = 0,
		AT_LEAST_ONE = 1,
		LAST = 2,
	}

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void SignHashCompletedEventHandler(object sender, SignHashCompletedEventArgs e);

	[Serializable]
	[GeneratedCode("System.Xml", "4.8.9221.0")]
	[XmlType(Namespace = "http://dalvavia.com/lansatro/")]
	public enum SignatureType {
		DEFAULT = 0,
		ENVELOPED = 1,
		DETACHED = 2,
		ENCAPSULATE = 3,
		DETACHED_FROM_HASH = 4,
	}

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void TimestampCompletedEventHandler(object sender, TimestampCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void ValidateCertificateCompletedEventHandler(object sender, ValidateCertificateCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9221.0")]
	public delegate void ValidateCompletedEventHandler(object sender, ValidateCompletedEventArgs e);
}
