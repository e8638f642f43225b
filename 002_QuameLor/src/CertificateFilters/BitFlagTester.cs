/*
 * Tests one uint flag against a BitFlags value by passing both to BitFlags.HasFlag.
 */
namespace CertificateFilters;

internal sealed class BitFlagTester
{
	internal static bool TestFlag(BitFlags flags, uint flag)
	{
		return BitFlags.HasFlag(flags, flag);
	}
}
