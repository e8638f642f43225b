/*
 * Returns the runtime type handle of JNLPTask, which typeof fixes when the code is compiled.
 */
using System;
using QuameLor.Core.CustomUrlScheme;

namespace CertificateFilters;

internal sealed class JnlpTaskTypeHandle
{
	internal static RuntimeTypeHandle GetTypeHandle()
	{
		return typeof(JNLPTask).TypeHandle;
	}
}
