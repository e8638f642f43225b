using System;
using System.Numerics;
using System.Security.Cryptography;

namespace Org.Mentalis.Security.Cryptography {
	/// <summary>
	/// Diffie-Hellman key agreement: CreateKeyExchange gives this side's public value, and
	/// DecryptKeyExchange turns the other side's public value into the shared secret. Values are
	/// unsigned big-endian byte arrays.
	/// </summary>
	public abstract class DiffieHellman {
		public abstract byte[] CreateKeyExchange();

		public abstract byte[] DecryptKeyExchange(byte[] keyEx);

		/// <summary>
		/// Returns P and G, and X only when includePrivate is true.
		/// </summary>
		public abstract DHParameters ExportParameters(bool includePrivate);

		/// <summary>
		/// Forgets the key material; the object must not be used afterwards.
		/// </summary>
		public abstract void Clear();
	}

	/// <summary>
	/// Diffie-Hellman over the 1024-bit MODP group of RFC 2409 (second Oakley group, generator 2)
	/// with a random 160-bit private value, computed with System.Numerics.BigInteger.
	/// </summary>
	public class DiffieHellmanManaged : DiffieHellman {
		private const string OAKLEY1024_P =
			"FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22" +
			"514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6" +
			"F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE65381" +
			"FFFFFFFFFFFFFFFF";
		private const int PRIVATE_BITS = 160;

		private BigInteger m_p;
		private BigInteger m_g;
		private BigInteger m_x;
		private bool m_disposed;

		public DiffieHellmanManaged() {
			m_p = BigInteger.Parse("0" + OAKLEY1024_P, System.Globalization.NumberStyles.HexNumber);
			m_g = new BigInteger(2);
			byte[] random = new byte[PRIVATE_BITS / 8];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) {
				// A zero private value would give the public value 1, so it is drawn again.
				do {
					rng.GetBytes(random);
					m_x = FromUnsignedBigEndian(random);
				} while (m_x.IsZero);
			}
		}

		public override byte[] CreateKeyExchange() {
			CheckDisposed();
			return ToUnsignedBigEndian(BigInteger.ModPow(m_g, m_x, m_p));
		}

		public override byte[] DecryptKeyExchange(byte[] keyEx) {
			CheckDisposed();
			if (keyEx == null) {
				throw new ArgumentNullException(nameof(keyEx));
			}
			BigInteger y = FromUnsignedBigEndian(keyEx);
			// A public value outside 2..p-2 would let the other side force a known secret.
			if (y < 2 || y > m_p - 2) {
				throw new CryptographicException("Invalid Diffie-Hellman public value.");
			}
			return ToUnsignedBigEndian(BigInteger.ModPow(y, m_x, m_p));
		}

		public override DHParameters ExportParameters(bool includePrivate) {
			CheckDisposed();
			DHParameters parameters = new DHParameters();
			parameters.P = ToUnsignedBigEndian(m_p);
			parameters.G = ToUnsignedBigEndian(m_g);
			if (includePrivate) {
				parameters.X = ToUnsignedBigEndian(m_x);
			}
			return parameters;
		}

		public override void Clear() {
			m_x = BigInteger.Zero;
			m_disposed = true;
		}

		private void CheckDisposed() {
			if (m_disposed) {
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		private static BigInteger FromUnsignedBigEndian(byte[] data) {
			// BigInteger reads little-endian two's complement, so the bytes are reversed and a zero
			// byte keeps the value positive.
			byte[] little = new byte[data.Length + 1];
			for (int i = 0; i < data.Length; i++) {
				little[i] = data[data.Length - 1 - i];
			}
			return new BigInteger(little);
		}

		private static byte[] ToUnsignedBigEndian(BigInteger value) {
			byte[] little = value.ToByteArray();
			int length = little.Length;
			// Drops the sign byte that ToByteArray adds when the top bit is set.
			if (length > 1 && little[length - 1] == 0) {
				length--;
			}
			byte[] big = new byte[length];
			for (int i = 0; i < length; i++) {
				big[i] = little[length - 1 - i];
			}
			return big;
		}
	}
}
