/*
 * Joins two objects with string.Concat, which treats null as empty, so (null, 5) gives "5".
 */
namespace CertificateFilters;

internal sealed class ObjectConcatenation
{
	internal static string Concatenate(object first, object second)
	{
		return string.Concat(first, second);
	}
}
