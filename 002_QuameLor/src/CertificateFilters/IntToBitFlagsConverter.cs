/*
 * Turns an int into BitFlags by passing it to BitFlags.FromInt32.
 */
using System;

namespace CertificateFilters;

internal sealed class IntToBitFlagsConverter
{
	internal static BitFlags Convert(int value)
	{
		return BitFlags.FromInt32(value);
	}
}
