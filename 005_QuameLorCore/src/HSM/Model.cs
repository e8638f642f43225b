/*
 * Enumerates rules for updating the certificate store and for importing or removing expired
 * certificates; each enum starts at 1, so 0 is unnamed.
 */
using System.CodeDom.Compiler;

namespace QuameLor.Core.HSM
{
    public enum CertStorageUpdateStrategy
	{
		Ask = 1, 
		KeepAll, 
		RemoveOnlyMyInvalidOnes, 
		RemoveForeignAndInvalid
	}

    public enum ExpiredImportRule
	{
		AllowExpiredCertificates = 1, 
		AllowExpiredCipheringCertificates, 
		AllowOnlyValidCertificates
	}

    public enum ExpiredRemovalRule
	{
		RemoveAllExpiredCertificates = 1, 
		KeepExpiredCipheringCertificates, 
		KeepAllExpiredCertificates
	}
}
