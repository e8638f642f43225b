using Org.BouncyCastle.Crypto.Digests;

namespace CertificateFilters;

/// <summary>
/// SHA-3 digest of the given bit length (224, 256, 384 or 512), computed by BouncyCastle's
/// Sha3Digest.
/// </summary>
internal sealed class DigestEngine
{
	private readonly Sha3Digest mDigest;

	internal DigestEngine(int bitLength)
	{
		mDigest = new Sha3Digest(bitLength);
	}

	/// <summary>
	/// Digest size in bytes.
	/// </summary>
	internal int GetDigestSize()
	{
		return mDigest.GetDigestSize();
	}

	internal void BlockUpdate(byte[] input, int inOff, int length)
	{
		mDigest.BlockUpdate(input, inOff, length);
	}

	/// <summary>
	/// Writes the digest at outOff and resets the engine; returns the number of bytes written.
	/// </summary>
	internal int DoFinal(byte[] output, int outOff)
	{
		return mDigest.DoFinal(output, outOff);
	}
}
