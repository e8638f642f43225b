/*
 * Allocates a CSharpArgumentInfo array of all-null slots; a negative length throws
 * OverflowException.
 */
using Microsoft.CSharp.RuntimeBinder;

namespace CertificateFilters;

internal sealed class CreateCSharpArgumentInfoArray
{
	internal static CSharpArgumentInfo[] CreateArray(int length)
	{
		return new CSharpArgumentInfo[length];
	}
}
