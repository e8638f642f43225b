// Stand-in for SecureBlackbox unit SBPKCS11Base (not served): the PKCS#11 module error and the
// crypto provider of a token session. No device is present here, so no session is ever opened.
using System;

namespace SBPKCS11Base
{
    public class EElPKCS11Error : SBUtils.ESecureBlackboxError
    {
        public EElPKCS11Error(string message) : base(message) { }
        public EElPKCS11Error(string message, int errorCode) : base(message, errorCode) { }
    }

    public class EElPKCS11ModuleError : EElPKCS11Error
    {
        public EElPKCS11ModuleError(string message) : base(message) { }
        public EElPKCS11ModuleError(string message, int errorCode) : base(message, errorCode) { }
    }

    // The keys of a token session would be made through this provider.
    public class TElPKCS11CryptoProvider : SBCryptoProv.TElCustomCryptoProvider
    {
    }
}
