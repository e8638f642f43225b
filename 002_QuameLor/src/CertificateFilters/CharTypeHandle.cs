/*
 * Returns the runtime type handle of char, which typeof fixes when the code is compiled.
 */
using System;

namespace CertificateFilters;

internal sealed class CharTypeHandle
{
	internal static RuntimeTypeHandle GetTypeHandle()
	{
		return typeof(char).TypeHandle;
	}
}
