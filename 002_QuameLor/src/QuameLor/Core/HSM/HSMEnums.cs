/*
 * Rules for updating HSM certificate storage and for importing or removing expired certificates.
 * Each enum starts at 1, so a default value of 0 matches no member.
 */
namespace QuameLor.Core.HSM {
	public enum CertStorageUpdateStrategy {
		Ask = 1,
		KeepAll = 2,
		RemoveOnlyMyInvalidOnes = 3,
		RemoveForeignAndInvalid = 4,
	}

	public enum ExpiredImportRule {
		AllowExpiredCertificates = 1,
		AllowExpiredCipheringCertificates = 2,
		AllowOnlyValidCertificates = 3,
	}

	public enum ExpiredRemovalRule {
		RemoveAllExpiredCertificates = 1,
		KeepExpiredCipheringCertificates = 2,
		KeepAllExpiredCertificates = 3,
	}
}
