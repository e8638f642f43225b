/*
 * Casts an object to the fully qualified Preserve_getForUpdateCompletedEventHandler; an object of
 * any other type throws InvalidCastException.
 */
namespace CertificateFilters;

internal sealed class CastToPreserveGetForUpdateHandler
{
	internal static QuameLor.Core.HSMService.Preserve_getForUpdateCompletedEventHandler Cast(object value)
	{
		return (QuameLor.Core.HSMService.Preserve_getForUpdateCompletedEventHandler)value;
	}
}
