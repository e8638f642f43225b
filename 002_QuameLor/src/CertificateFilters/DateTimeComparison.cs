/*
 * Compares two DateTime values with !=, which compares ticks and ignores Kind.
 */
using System;

namespace CertificateFilters;

internal sealed class DateTimeComparison
{
	internal static bool IsNotEqual(DateTime left, DateTime right)
	{
		return left != right;
	}
}
