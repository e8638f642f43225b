using System;

namespace CertificateFilters;

internal sealed class StringComparerHolder
{
	/// <summary>
	/// Callback passed to Util.GetHomeFolder for a target file that already exists; null until
	/// something assigns it, which leaves the folder choice to GetHomeFolder.
	/// </summary>
	internal static Func<string, string, bool> Comparer;
}
