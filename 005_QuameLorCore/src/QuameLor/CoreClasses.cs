/*
 * Declares public enums for document kinds, hash algorithms, message types, file-move options, PDF
 * encryption, certificate types, return codes, environments, signature types, signer errors,
 * special modes, trust-check results and the calling application.
 */
using System.CodeDom.Compiler;

namespace QuameLor
{
    public enum VisualSignatureImageOrigin
	{
		SETTINGS,
		VISUAL_SIGNATURE_PARAMS,
		SIGNING_PROFILE,
		WEBAPI,
		DEFAULT
	}
}

namespace QuameLor.Core
{
    public enum DocTypeGeneral
	{
		PDF,
		OFFICE,
		OTHER
	}

    public enum HashAlg
	{
		/// <summary>
		/// Values start at 1, so SHA512 is 5 and 0 has no name.
		/// </summary>
		MD5 = 1,
		SHA1,
		SHA256,
		SHA384,
		SHA512
	}

    public enum MessageType
	{
		None,
		Info,
		Success,
		Warning,
		Error
	}

    [System.Flags]
    public enum MoveOptions
	{
		/// <summary>
		/// FailIfTargetExists takes 2 implicitly, so the four options are distinct bits.
		/// </summary>
		FailIfCannotDelete = 1,
		FailIfTargetExists,
		RethrowException = 4,
		KeepNewerFiles = 8
	}

    public enum PDFEncryptAlg
	{
		/// <summary>
		/// Values start at -1 for ENC_ALG_UNKNOWN, which makes ENC_ALG_RC4_40 equal to 0.
		/// </summary>
		ENC_ALG_UNKNOWN = -1,
		ENC_ALG_RC4_40,
		ENC_ALG_RC4_128,
		ENC_ALG_AES_128,
		ENC_ALG_AES_256
	}

    public enum QualifiedCertificateType
	{
		Unknown,
		ESIGN,
		ESEAL,
		WEB
	}

    [System.Flags]
    public enum RetCodes
	{
		/// <summary>
		/// Codes run one apart, from OK at 0 to InternalError at 39.
		/// </summary>
		OK = 0,
		InvalidParameter,
		NoCertificateFound,
		CertificateNotPublic,
		NoDescription,
		UntrustedURI,
		BadDescription,
		TaskNotSigned,
		UnsupportedRequest,
		CertificateExpired,
		AliasExists,
		InvalidPassword,
		CertificateOpenError,
		CertificateSaveError,
		StoreOpenError,
		StoreSaveError,
		NoSuchAlias,
		StoreNotExists,
		GenCertsExceeded,
		ConnectionError,
		Unauthorized,
		Forbidden,
		NotFound,
		Unsuccessful,
		ServerError,
		EmptyCartridge,
		PublicKeyFetchError,
		DocumentEncrypted,
		DecryptionError,
		EncryptionError,
		AuthNoAuth,
		AuthBasic,
		AuthCert,
		AuthUnknown,
		MissingParameter,
		NoAction,
		Cancelled,
		InvalidFormat,
		Exception,
		InternalError
	}

    public enum ServiceEnvironment
	{
		Prod,
		Pre,
		Dev,
		Test,
		Vitp
	}

    [System.Flags]
    public enum SignatureType
	{
		/// <summary>
		/// Signature is 0, VisualizedSignature is 1 and TimeStamp is 2.
		/// </summary>
		Signature = 0,
		VisualizedSignature,
		TimeStamp
	}

    public enum SignerErrorCode
	{
		OK,
		GeneralError = -1,
		Cancelled = -2,
		PasswordRequired = -3
	}

    public enum SpecialMode
	{
		NONE,
		QUAMELIX,
		CTU,
		MIVOVEL,
		SYNOFEN,
		VELDAREN,
		ZENSAVIK,
		KB
	}

    public enum WinVerifyTrustResult : uint
	{
		Success = 0U,
		ProviderUnknown = 2148204545U,
		/// <summary>
		/// ActionUnknown, SubjectFormUnknown and SubjectNotTrusted follow ProviderUnknown
		/// implicitly, as 2148204546 through 2148204548.
		/// </summary>
		ActionUnknown,
		SubjectFormUnknown,
		SubjectNotTrusted,
		FileNotSigned = 2148204800U,
		SubjectExplicitlyDistrusted = 2148204817U,
		SignatureOrFileCorrupt = 2148098064U,
		SubjectCertExpired = 2148204801U,
		SubjectCertificateRevoked = 2148204812U,
		UntrustedRoot = 2148204809U
	}

    public enum eCallingApp
	{
		Signer,
		eToken
	}
}
