namespace QuameLor.Core.SignLog {
	/// <summary>
	/// This is a different type from the SignatureType enums in QuameLor.Core and HSMService, so
	/// qualify it by namespace.
	/// </summary>
	public enum SignatureType {
		Default = 0,
		PAdES = 1,
		XAdES_detached = 2,
		XAdES_enveloped = 3,
		XAdES_enveloping = 4,
		CAdES = 5,
		CAdES_detached = 6,
		ASiC_CAdES = 7,
		ASiC_XAdES = 8,
		ASiC_timestamp = 9,
		Code = 10,
	}
}
