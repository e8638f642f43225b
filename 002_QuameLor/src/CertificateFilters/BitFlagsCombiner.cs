/*
 * Merges two BitFlags values through BitFlags.Or and returns the combined value.
 */
namespace CertificateFilters;

internal sealed class BitFlagsCombiner
{
	internal static BitFlags Combine(BitFlags left, BitFlags right)
	{
		return BitFlags.Or(left, right);
	}
}
