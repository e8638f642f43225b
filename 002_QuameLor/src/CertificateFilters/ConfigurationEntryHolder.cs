/*
 * Holds one CounterTimer in a static field that every caller shares.
 */
namespace CertificateFilters;

internal sealed class ConfigurationEntryHolder
{
	internal static CounterTimer CachedEntry;
}
