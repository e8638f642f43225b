namespace CertificateFilters;

internal sealed class ByteArrayFactory
{
	/// <summary>
	/// Returns a new zero-filled array of the given length.
	/// </summary>
	internal static byte[] CreateByteArray(int length)
	{
		return new byte[length];
	}
}
