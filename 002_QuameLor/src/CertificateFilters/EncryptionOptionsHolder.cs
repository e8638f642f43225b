using QuameLor.Core.EncryptedFiles;

namespace CertificateFilters;

internal sealed class EncryptionOptionsHolder
{
	/// <summary>
	/// Options passed to EncryptContent; null until something assigns it, which gives the file's
	/// default encryption.
	/// </summary>
	internal static EncryptionOptions EncryptionSettings;
}
