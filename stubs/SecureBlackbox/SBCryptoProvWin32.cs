// Stand-in for SecureBlackbox unit SBCryptoProvWin32 (not served): the error of the Windows
// CryptoAPI provider, raised when a store key cannot be used.
using System;

namespace SBCryptoProvWin32
{
    public class EElWin32CryptoProviderError : SBUtils.ESecureBlackboxError
    {
        public EElWin32CryptoProviderError(string message) : base(message) { }
        public EElWin32CryptoProviderError(string message, int errorCode) : base(message, errorCode) { }
        public EElWin32CryptoProviderError(string message, Exception inner) : base(message, inner) { }
    }
}
