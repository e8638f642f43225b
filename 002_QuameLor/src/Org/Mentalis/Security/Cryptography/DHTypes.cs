/*
 * A Diffie-Hellman key generation mode, and the prime, generator and private value held as byte
 * arrays.
 */
namespace Org.Mentalis.Security.Cryptography {
	public enum DHKeyGeneration {
		Random = 0,
		Static = 1,
	}

	public struct DHParameters {
		public byte[] P;
		public byte[] G;
		public byte[] X;
	}
}
