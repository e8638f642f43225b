/*
 * Compares a certificate record's stored X.509 data with a certificate's binary form through
 * Util.Equals, and checks the record's Status against the DISABLED and REVOKED key states.
 */
using QuameLor.Core.HSMService;
using SBX509;
using System;

namespace QuameLor.Core.ClassExtensions
{
    public static class PKCS11CertInfoExtensions
    {
        public static bool CompareBinary(this PKCS11CertInfo certInfo, TElX509Certificate with)
        {
            return Util.Equals(certInfo.X509CertData, with.CertificateBinary);
        }

        public static bool IsDisabled(this PKCS11CertInfo certInfo)
        {
            return KeyStatus.DISABLED.Equals(certInfo.Status);
        }

        public static bool IsRevoked(this PKCS11CertInfo certInfo)
        {
            return KeyStatus.REVOKED.Equals(certInfo.Status);
        }
    }
}
