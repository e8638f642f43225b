/*
 * Bundles a certificate store, one certificate and a ZFOSignatureVerificationResult in public
 * fields.
 */
using SBCustomCertStorage;
using SBX509;
using QuameLor.Core;

namespace App.Signing {
    class SignatureVerificationContext {
        public TElCustomCertStorage CertStorage;
        public TElX509Certificate Certificate;
        public ZFOSignatureVerificationResult verificationResult;
    }
}
