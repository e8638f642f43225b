/*
 * Allocates a WaitHandle array of null slots; a negative length throws OverflowException.
 */
using System.Threading;

namespace CertificateFilters;

internal sealed class CreateWaitHandleArray
{
	internal static WaitHandle[] CreateArray(int length)
	{
		return new WaitHandle[length];
	}
}
