/*
 * Joins two strings with +, which treats null as empty, so null + "a" gives "a".
 */
namespace CertificateFilters;

internal sealed class StringConcatenation
{
	internal static string Concatenate(string first, string second)
	{
		return first + second;
	}
}
