using QuameLor.Core.EncryptedFiles;

namespace CertificateFilters;

internal sealed class DecryptionOptionsHolder
{
	/// <summary>
	/// Options passed to DecryptContent; null until something assigns it, which gives the file's
	/// default decryption.
	/// </summary>
	internal static DecryptionOptions DecryptionSettings;
}
