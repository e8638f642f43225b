// Stand-in for SecureBlackbox unit SBXMLDefs (not served): the XML security error and the numeric
// codes of the XML signature settings (digest, signature and canonicalization methods) with the
// algorithm URIs and hashes they stand for; hashing is handed on to BouncyCastle.
using System;
using Org.BouncyCastle.Security;

namespace SBXMLDefs
{
    public class EElXMLSecurityError : SBUtils.ESecureBlackboxError
    {
        public EElXMLSecurityError(string message) : base(message) { }

        public EElXMLSecurityError(string message, int errorCode, int supplErrorCode) : base(message, errorCode)
        {
            SupplErrorCode = supplErrorCode;
        }

        /// <summary>The code of the failure underneath (e.g. the timestamp client's result).</summary>
        public int SupplErrorCode { get; }
    }

    /// <summary>
    /// The codes used for the XML signature settings. Digest methods: 0 SHA-1, 1 MD5, 2 SHA-224,
    /// 3 SHA-256, 4 SHA-384, 5 SHA-512, 6 RIPEMD-160. Signature methods name the hash the same way
    /// (1 SHA-1, 2 SHA-224, 3 SHA-256, 4 SHA-384, 5 SHA-512, 6 MD5, 7 RIPEMD-160; 0 is DSA-SHA1) and
    /// are RSA or ECDSA by the signing key. Canonicalization: 1 C14N, 2 C14N with comments,
    /// 4 exclusive C14N, 5 exclusive C14N with comments.
    /// </summary>
    internal static class XmlAlgorithms
    {
        internal const string DSigNamespace = "http://www.w3.org/2000/09/xmldsig#";
        internal const string DSigMoreNamespace = "http://www.w3.org/2001/04/xmldsig-more#";
        internal const string EncNamespace = "http://www.w3.org/2001/04/xmlenc#";

        internal const int ErrorUnsupportedAlgorithm = 0x6001;
        internal const int ErrorSigning = 0x6002;
        internal const int ErrorReference = 0x6003;
        internal const int ErrorTimestamp = 0x6004;

        private static readonly string[] DigestNames = { "SHA-1", "MD5", "SHA-224", "SHA-256", "SHA-384", "SHA-512", "RIPEMD160" };

        private static readonly string[] DigestUris =
        {
            DSigNamespace + "sha1", DSigMoreNamespace + "md5", DSigMoreNamespace + "sha224", EncNamespace + "sha256",
            DSigMoreNamespace + "sha384", EncNamespace + "sha512", EncNamespace + "ripemd160",
        };

        internal static string DigestName(int method)
        {
            if (method < 0 || method >= DigestNames.Length)
                throw new EElXMLSecurityError("Unsupported digest method " + method, ErrorUnsupportedAlgorithm, 0);
            return DigestNames[method];
        }

        internal static string DigestUri(int method)
        {
            DigestName(method);
            return DigestUris[method];
        }

        internal static byte[] Digest(int method, byte[] data) => DigestUtilities.CalculateDigest(DigestName(method), data);

        /// <summary>The digest of a signature method code.</summary>
        internal static string SignatureDigestName(int method)
        {
            switch (method)
            {
                case 0:
                case 1: return "SHA-1";
                case 2: return "SHA-224";
                case 3: return "SHA-256";
                case 4: return "SHA-384";
                case 5: return "SHA-512";
                case 6: return "MD5";
                case 7: return "RIPEMD160";
                default: throw new EElXMLSecurityError("Unsupported signature method " + method, ErrorUnsupportedAlgorithm, 0);
            }
        }

        internal static string SignatureUri(int method, bool ec)
        {
            string digest = SignatureDigestName(method);
            if (ec)
            {
                switch (digest)
                {
                    case "SHA-1": return DSigMoreNamespace + "ecdsa-sha1";
                    case "SHA-224": return DSigMoreNamespace + "ecdsa-sha224";
                    case "SHA-256": return DSigMoreNamespace + "ecdsa-sha256";
                    case "SHA-384": return DSigMoreNamespace + "ecdsa-sha384";
                    case "SHA-512": return DSigMoreNamespace + "ecdsa-sha512";
                    default: throw new EElXMLSecurityError("Unsupported ECDSA signature method " + method, ErrorUnsupportedAlgorithm, 0);
                }
            }
            switch (digest)
            {
                case "SHA-1": return DSigNamespace + "rsa-sha1";
                case "SHA-224": return DSigMoreNamespace + "rsa-sha224";
                case "SHA-256": return DSigMoreNamespace + "rsa-sha256";
                case "SHA-384": return DSigMoreNamespace + "rsa-sha384";
                case "SHA-512": return DSigMoreNamespace + "rsa-sha512";
                case "MD5": return DSigMoreNamespace + "rsa-md5";
                default: return DSigMoreNamespace + "rsa-ripemd160";
            }
        }

        internal static string CanonicalizationUri(int method)
        {
            switch (method)
            {
                case 1: return "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                case 2: return "http://www.w3.org/TR/2001/REC-xml-c14n-20010315#WithComments";
                case 4: return "http://www.w3.org/2001/10/xml-exc-c14n#";
                case 5: return "http://www.w3.org/2001/10/xml-exc-c14n#WithComments";
                default: throw new EElXMLSecurityError("Unsupported canonicalization method " + method, ErrorUnsupportedAlgorithm, 0);
            }
        }
    }
}
