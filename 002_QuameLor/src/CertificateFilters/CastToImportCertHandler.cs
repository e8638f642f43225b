/*
 * Casts an object to ImportCertCompletedEventHandler; an object of another type throws
 * InvalidCastException.
 */
using QuameLor.Core.HSMService;

namespace CertificateFilters;

internal sealed class CastToImportCertHandler
{
	internal static ImportCertCompletedEventHandler Cast(object value)
	{
		return (ImportCertCompletedEventHandler)value;
	}
}
