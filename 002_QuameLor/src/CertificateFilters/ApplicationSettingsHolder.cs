/*
 * Holds one RdnAttribute in a static field that every caller shares.
 */
namespace CertificateFilters;

internal sealed class ApplicationSettingsHolder
{
	internal static RdnAttribute CachedSettings;
}
