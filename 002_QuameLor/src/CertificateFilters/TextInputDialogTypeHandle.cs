/*
 * Returns the runtime type handle of TextInputDialog, which typeof fixes when the code is
 * compiled.
 */
using System;
using QuameLor.Core;

namespace CertificateFilters;

internal sealed class TextInputDialogTypeHandle
{
	internal static RuntimeTypeHandle GetTypeHandle()
	{
		return typeof(TextInputDialog).TypeHandle;
	}
}
