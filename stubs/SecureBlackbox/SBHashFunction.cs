// Stand-in for SecureBlackbox unit SBHashFunction (not served): a running hash over the data
// given, handed on to the BouncyCastle digest of the SecureBlackbox digest id.
using System;
using Org.BouncyCastle.Crypto;
using SBStandIn;

namespace SBHashFunction
{
    public class TElHashFunction : IDisposable
    {
        readonly IDigest digest;

        public TElHashFunction(int Algorithm)
        {
            this.Algorithm = Algorithm;
            digest = Algorithms.Digest(Algorithm);
        }

        public TElHashFunction(int Algorithm, SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : this(Algorithm) { }

        public int Algorithm { get; }

        public void Update(byte[] Buffer) => digest.BlockUpdate(Buffer, 0, Buffer.Length);

        public void Update(byte[] Buffer, int StartIndex, int Count) => digest.BlockUpdate(Buffer, StartIndex, Count);

        // The digest of all data given so far; the function starts over afterwards.
        public byte[] Finish()
        {
            byte[] result = new byte[digest.GetDigestSize()];
            digest.DoFinal(result, 0);
            return result;
        }

        public void Reset() => digest.Reset();

        public void Dispose() { }
    }
}
