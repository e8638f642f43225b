/*
 * Holds one shared X509Certificate2 reference in a static field, null until assigned.
 */
using System.Security.Cryptography.X509Certificates;

namespace CertificateFilters;

internal sealed class X509CertificateHolder
{
	internal static X509Certificate2 CachedCertificate;
}
