/*
 * Sets a caller's TaskAwaiter<SignResultData> back to default through the ref parameter, dropping
 * its reference to a task.
 */
using System.Runtime.CompilerServices;
using QuameLor.Core.Signer;

namespace CertificateFilters;

internal sealed class SignResultAwaiterReset
{
	internal static void Reset(ref TaskAwaiter<SignResultData> awaiter)
	{
		awaiter = default(TaskAwaiter<SignResultData>);
	}
}
