/*
 * Holds one ProxySettings in a static field that every caller shares.
 */
using QuameLor.Core;

namespace CertificateFilters;

internal sealed class ProxySettingsHolder
{
	internal static ProxySettings CachedSettings;
}
