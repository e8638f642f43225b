/*
 * Compares two strings by ordinal value with ==; two nulls count as equal.
 */
namespace CertificateFilters;

internal sealed class StringEqualityCheck
{
	internal static bool IsEqual(string left, string right)
	{
		return left == right;
	}
}
