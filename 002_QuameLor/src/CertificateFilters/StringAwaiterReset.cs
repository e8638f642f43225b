/*
 * Sets a caller's TaskAwaiter<string> back to default, dropping its reference to a task.
 */
using System.Runtime.CompilerServices;

namespace CertificateFilters;

internal sealed class StringAwaiterReset
{
	internal static void Reset(ref TaskAwaiter<string> awaiter)
	{
		awaiter = default(TaskAwaiter<string>);
	}
}
