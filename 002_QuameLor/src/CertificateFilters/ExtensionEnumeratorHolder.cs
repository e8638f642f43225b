/*
 * Holds one X509ExtensionEnumerator in a static field that every caller shares.
 */
using System.Security.Cryptography.X509Certificates;

namespace CertificateFilters;

internal sealed class ExtensionEnumeratorHolder
{
	internal static X509ExtensionEnumerator CachedEnumerator;
}
