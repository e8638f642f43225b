// Stand-in for SecureBlackbox unit SBConstants (not served): the OIDs and algorithm ids the callers use.
// OIDs are kept as the content bytes of their DER encoding, as SBStrUtils.__Global.StrToOID makes them.
using System;
using SBStandIn;

namespace SBConstants
{
    public static class __Global
    {
        public static readonly byte[] SB_CERT_OID_COMMON_NAME = Oids.FromString("2.5.4.3");
        public static readonly byte[] SB_CERT_OID_SURNAME = Oids.FromString("2.5.4.4");
        public static readonly byte[] SB_CERT_OID_SERIAL_NUMBER = Oids.FromString("2.5.4.5");
        public static readonly byte[] SB_CERT_OID_COUNTRY = Oids.FromString("2.5.4.6");
        public static readonly byte[] SB_CERT_OID_LOCALITY = Oids.FromString("2.5.4.7");
        public static readonly byte[] SB_CERT_OID_STATE_OR_PROVINCE = Oids.FromString("2.5.4.8");
        public static readonly byte[] SB_CERT_OID_STREET_ADDRESS = Oids.FromString("2.5.4.9");
        public static readonly byte[] SB_CERT_OID_ORGANIZATION = Oids.FromString("2.5.4.10");
        public static readonly byte[] SB_CERT_OID_ORGANIZATION_UNIT = Oids.FromString("2.5.4.11");
        public static readonly byte[] SB_CERT_OID_TITLE = Oids.FromString("2.5.4.12");
        public static readonly byte[] SB_CERT_OID_GIVEN_NAME = Oids.FromString("2.5.4.42");
        public static readonly byte[] SB_CERT_OID_EMAIL = Oids.FromString("1.2.840.113549.1.9.1");
        public static readonly byte[] SB_CERT_OID_DOMAIN_COMPONENT = Oids.FromString("0.9.2342.19200300.100.1.25");

        public static readonly byte[] SB_OID_SHA1 = Oids.FromString("1.3.14.3.2.26");
        public static readonly byte[] SB_OID_SHA224 = Oids.FromString("2.16.840.1.101.3.4.2.4");
        public static readonly byte[] SB_OID_SHA256 = Oids.FromString("2.16.840.1.101.3.4.2.1");
        public static readonly byte[] SB_OID_SHA384 = Oids.FromString("2.16.840.1.101.3.4.2.2");
        public static readonly byte[] SB_OID_SHA512 = Oids.FromString("2.16.840.1.101.3.4.2.3");
        public static readonly byte[] SB_OID_MD5 = Oids.FromString("1.2.840.113549.2.5");

        public const int SB_ALGORITHM_DGST_SHA1 = Algorithms.Sha1;
        public const int SB_ALGORITHM_DGST_MD5 = Algorithms.Md5;
        public const int SB_ALGORITHM_DGST_SHA224 = Algorithms.Sha224;
        public const int SB_ALGORITHM_DGST_SHA256 = Algorithms.Sha256;
        public const int SB_ALGORITHM_DGST_SHA384 = Algorithms.Sha384;
        public const int SB_ALGORITHM_DGST_SHA512 = Algorithms.Sha512;

        // Text of the error a CryptoAPI key container with the wrong key spec reports.
        public const string SB_ERROR_CC_INCORRECT_KEYSPEC = "Incorrect key spec";
    }

    // The same constants as reached through the unit's other class name.
    public static class Unit
    {
        public const int SB_ALGORITHM_DGST_SHA1 = Algorithms.Sha1;
        public const int SB_ALGORITHM_DGST_SHA256 = Algorithms.Sha256;
        public const int SB_ALGORITHM_DGST_SHA384 = Algorithms.Sha384;
        public const int SB_ALGORITHM_DGST_SHA512 = Algorithms.Sha512;
    }
}
