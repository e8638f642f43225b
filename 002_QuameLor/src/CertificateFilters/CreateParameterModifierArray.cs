/*
 * Allocates a ParameterModifier array of default structs; a negative length throws
 * OverflowException.
 */
using System.Reflection;

namespace CertificateFilters;

internal sealed class CreateParameterModifierArray
{
	internal static ParameterModifier[] CreateArray(int length)
	{
		return new ParameterModifier[length];
	}
}
