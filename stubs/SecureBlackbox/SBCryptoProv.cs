// Stand-in for SecureBlackbox unit SBCryptoProv (not served): the base of crypto providers, the
// place key materials and hash functions take their work from.
using System;

namespace SBCryptoProv
{
    public class TElCustomCryptoProvider
    {
        public TElCustomCryptoProvider() { }

        public TElCustomCryptoProvider(object Owner) { }
    }
}
