// Stand-in for SecureBlackbox unit SBCryptoProvBuiltIn (not served): the built-in (software)
// crypto provider; the work itself is done by BouncyCastle.
using System;

namespace SBCryptoProvBuiltIn
{
    public class TElBuiltInCryptoProvider : SBCryptoProv.TElCustomCryptoProvider
    {
    }

    public static class __Global
    {
        static readonly TElBuiltInCryptoProvider provider = new TElBuiltInCryptoProvider();

        public static SBCryptoProv.TElCustomCryptoProvider BuiltInCryptoProvider() => provider;
    }
}
