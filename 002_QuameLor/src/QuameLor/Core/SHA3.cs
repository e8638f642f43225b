/*
 * Adapts a DigestEngine to the .NET HashAlgorithm pattern: the factories pick a 224, 256, 384 or
 * 512 bit size, HashCore feeds each input chunk to the engine, and HashFinal writes the engine's
 * digest into HashValue and returns it.
 */
using System.Security.Cryptography;
using CertificateFilters;

namespace QuameLor.Core
{
    public class SHA3 : HashAlgorithm
    {
        private readonly DigestEngine _keccakImpl;
        private readonly int _size;
        
        internal SHA3(int size) {
            _size = size;
            _keccakImpl = new DigestEngine(_size);
        }

        public override int HashSize => _size;

        #region Factory

        public static SHA3 SHA3_224() => new SHA3(224);
        public static SHA3 SHA3_256() => new SHA3(256);
        public static SHA3 SHA3_384() => new SHA3(384);
        public static SHA3 SHA3_512() => new SHA3(512);
        #endregion

        #region Override

        public override void Initialize()
        {
            HashValue = new byte[_keccakImpl.GetDigestSize()];
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            // The constructor allocates no HashValue, so the first chunk creates the output buffer
            // before HashFinal writes into it.
            if(HashValue == null)
                Initialize();
            
            _keccakImpl.BlockUpdate(array, ibStart, cbSize);
        }

        protected override byte[] HashFinal()
        {
            _keccakImpl.DoFinal(HashValue, 0);
            return HashValue;
        }
        #endregion
    }
}
