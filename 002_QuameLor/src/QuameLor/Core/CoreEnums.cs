/*
 * Enumerations for the core layer: certificate display, document families, hash algorithms,
 * message kinds, file-move options, PDF encryption, service environments, signature kinds, special
 * modes, and Windows trust-check settings and results. Several are [Flags] types meant to be
 * combined with |, and the rest are plain lists of values. The WinTrust group uses uint as its
 * base type.
 */
using System;

namespace QuameLor.Core {
	public enum CertDisplayNameOptions {
		CommonName = 0,
		CommonNameAndOrg = 1,
		CommonNameOrOrg = 2,
		Org = 3,
	}

	public enum DocTypeGeneral {
		PDF = 0,
		OFFICE = 1,
		OTHER = 2,
	}

	/// <summary>
	/// Numbering starts at 1, so default(HashAlg), which is 0, matches no named algorithm; check
	/// for it wherever a HashAlg may be left unset.
	/// </summary>
	public enum HashAlg {
		MD5 = 1,
		SHA1 = 2,
		SHA256 = 3,
		SHA384 = 4,
		SHA512 = 5,
	}

	public enum MessageType {
		None = 0,
		Info = 1,
		Success = 2,
		Warning = 3,
		Error = 4,
	}

	/// <summary>
	/// Combine options with |; for example FailIfTargetExists | KeepNewerFiles is 10. There is no
	/// zero member, so 0 means no option is set and prints as "0".
	/// </summary>
	[Flags]
	public enum MoveOptions {
		FailIfCannotDelete = 1,
		FailIfTargetExists = 2,
		RethrowException = 4,
		KeepNewerFiles = 8,
	}

	/// <summary>
	/// Because ENC_ALG_UNKNOWN is -1, default(PDFEncryptAlg) is 0, which is ENC_ALG_RC4_40; an
	/// unset field therefore reads as RC4 40-bit, not unknown.
	/// </summary>
	public enum PDFEncryptAlg {
		ENC_ALG_UNKNOWN = -1,
		ENC_ALG_RC4_40 = 0,
		ENC_ALG_RC4_128 = 1,
		ENC_ALG_AES_128 = 2,
		ENC_ALG_AES_256 = 3,
	}

	public enum QualifiedCertificateType {
		Unknown = 0,
		ESIGN = 1,
		ESEAL = 2,
		WEB = 3,
	}

	[Flags]
	public enum RetCodes {
		OK = 0,
		InvalidParameter = 1,
		NoCertificateFound = 2,
		CertificateNotPublic = 3,
		NoDescription = 4,
		UntrustedURI = 5,
		BadDescription = 6,
		TaskNotSigned = 7,
		UnsupportedRequest = 8,
		CertificateExpired = 9,
		AliasExists = 10,
		InvalidPassword = 11,
		CertificateOpenError = 12,
		CertificateSaveError = 13,
		StoreOpenError = 14,
		StoreSaveError = 15,
		NoSuchAlias = 16,
		StoreNotExists = 17,
		GenCertsExceeded = 18,
		ConnectionError = 19,
		Unauthorized = 20,
		Forbidden = 21,
		NotFound = 22,
		Unsuccessful = 23,
		ServerError = 24,
		EmptyCartridge = 25,
		PublicKeyFetchError = 26,
		DocumentEncrypted = 27,
		DecryptionError = 28,
		EncryptionError = 29,
		AuthNoAuth = 30,
		AuthBasic = 31,
		AuthCert = 32,
		AuthUnknown = 33,
		MissingParameter = 34,
		NoAction = 35,
		Cancelled = 36,
		InvalidFormat = 37,
		SigningFailed = 38,
		Exception = 39,
		InternalError = 40,
	}

	public enum ServiceEnvironment {
		Prod = 0,
		Pre = 1,
		Dev = 2,
		Test = 3,
		Vitp = 4,
	}

	/// <summary>
	/// Signature is 0, the value with no flag set, so HasFlag(Signature) is true for every value;
	/// VisualizedSignature | TimeStamp gives 3.
	/// </summary>
	[Flags]
	public enum SignatureType {
		Signature = 0,
		VisualizedSignature = 1,
		TimeStamp = 2,
	}

	/// <summary>
	/// Every failure is negative and OK is 0, so a test for a value below 0 separates any error
	/// from success.
	/// </summary>
	public enum SignerErrorCode {
		OK = 0,
		GeneralError = -1,
		Cancelled = -2,
		PasswordRequired = -3,
	}

	public enum SpecialMode {
		NONE = 0,
		QUAMELIX = 1,
		BRABEVO = 2,
		MIVOVEL = 3,
		SYNOFEN = 4,
		VELDAREN = 5,
		ZENSAVIK = 6,
		LANVORO = 7,
		// Modes the signing program tests for (SigningProfileDialog, OfficePreviewForm) that no copy has.
		NoCheck = 8,
		DebugMode = 9,
		// Modes the signing program's main window tests for (Program, SigningForm) that no copy has.
		CardApiTest = 10,
		EGovernmentPortugal = 11,
		CESInterface_Enabled = 12,
		SPECV1 = 13,
		// Names the older copy (005) gives to the same values; callers use them.
		CTU = BRABEVO,
		KB = LANVORO,
	}

	internal enum WinTrustDataChoice : uint {
		File = 1,
		Catalog = 2,
		Blob = 3,
		Signer = 4,
		Certificate = 5,
	}

	/// <summary>
	/// Each member is a single bit, so settings combine with |; for example
	/// RevocationCheckChainExcludeRoot | DisableMD2andMD4 gives 0x2080.
	/// </summary>
	[Flags]
	internal enum WinTrustDataProvFlags : uint {
		UseIe4TrustFlag = 0x00000001,
		NoIe4ChainFlag = 0x00000002,
		NoPolicyUsageFlag = 0x00000004,
		RevocationCheckNone = 0x00000010,
		RevocationCheckEndCert = 0x00000020,
		RevocationCheckChain = 0x00000040,
		RevocationCheckChainExcludeRoot = 0x00000080,
		SaferFlag = 0x00000100,
		HashOnlyFlag = 0x00000200,
		UseDefaultOsverCheck = 0x00000400,
		LifetimeSigningFlag = 0x00000800,
		CacheOnlyUrlRetrieval = 0x00001000,
		DisableMD2andMD4 = 0x00002000,
	}

	internal enum WinTrustDataRevocationChecks : uint {
		None = 0,
		WholeChain = 1,
	}

	internal enum WinTrustDataStateAction : uint {
		Ignore = 0,
		Verify = 1,
		Close = 2,
		AutoCache = 3,
		AutoCacheFlush = 4,
	}

	internal enum WinTrustDataUIChoice : uint {
		All = 1,
		None = 2,
		NoBad = 3,
		NoGood = 4,
	}

	internal enum WinTrustDataUIContext : uint {
		Execute = 0,
		Install = 1,
	}

	/// <summary>
	/// Every failure code here is above int.MaxValue, and the uint base lets them be written as
	/// plain hex constants; Success is 0.
	/// </summary>
	public enum WinVerifyTrustResult : uint {
		Success = 0,
		ProviderUnknown = 0x800B0001,
		ActionUnknown = 0x800B0002,
		SubjectFormUnknown = 0x800B0003,
		SubjectNotTrusted = 0x800B0004,
		FileNotSigned = 0x800B0100,
		SubjectExplicitlyDistrusted = 0x800B0111,
		SignatureOrFileCorrupt = 0x80096010,
		SubjectCertExpired = 0x800B0101,
		SubjectCertificateRevoked = 0x800B010C,
		UntrustedRoot = 0x800B0109,
	}

	public enum ZFOSignatureVerificationResult {
		Valid = 0,
		NotVerified = 1,
		Invalid = 2,
	}

	public enum eCallingApp {
		Signer = 0,
		eToken = 1,
		_SIGNERLOGINAGENT = 2,
	}
}
