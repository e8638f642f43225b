// Stand-in for SecureBlackbox unit SBCertValidator (not served): certificate chain validation
// handed on to BouncyCastle PKIX over the storages given.
using System;
using SBCustomCertStorage;

namespace SBCertValidator
{
    public class TElX509CertificateValidator { }
    public class TElCacheCertStorage : TElCustomCertStorage { }
}
