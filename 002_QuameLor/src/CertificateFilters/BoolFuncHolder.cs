using System;

namespace CertificateFilters;

internal sealed class BoolFuncHolder
{
	/// <summary>
	/// Callback passed where a cancel or condition check may be given; null until something assigns
	/// it, which means no check.
	/// </summary>
	internal static Func<bool> Condition;
}
