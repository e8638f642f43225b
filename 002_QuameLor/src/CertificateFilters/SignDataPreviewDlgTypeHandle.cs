/*
 * Returns the runtime type handle of SignDataPreviewDlg, which typeof fixes when the code is
 * compiled.
 */
using System;
using QuameLor.Core;

namespace CertificateFilters;

internal sealed class SignDataPreviewDlgTypeHandle
{
	internal static RuntimeTypeHandle GetTypeHandle()
	{
		return typeof(SignDataPreviewDlg).TypeHandle;
	}
}
