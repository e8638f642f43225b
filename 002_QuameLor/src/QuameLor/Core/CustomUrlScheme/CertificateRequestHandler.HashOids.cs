/*
 * Maps a hash algorithm name to its dotted object identifier string through a static lookup in one
 * part of CertificateRequestHandler. Matching ignores letter case. Blank and unrecognized names
 * both yield an empty string, not an exception.
 */
using QuameLor.Core.PELDERIA;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.Logging;
using QuameLor.Core.SigningProfiles;
using Newtonsoft.Json;
using SBArrayUtils;
using SBAuthority;
using SBCAdES;
using SBCMS;
using SBCRLStorage;
using SBHTTPSClient;
using SBHashProvider;
using SBLDAPCRLStorage;
using SBSocketClient;
using SBSocketCommon;
using SBSocketServer;
using SBSocketUtils;
using SBTSPCommon;
using SBUtils;
using SBWinCertStorage;
using SBWinSock;
using SBX509;
using Dalvavia.Generators;
using System;
using System.Collections.Concurrent;
using System.DirectoryServices;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace QuameLor.Core.CustomUrlScheme
{
    public partial class CertificateRequestHandler
    {
        private enum AppResponseResult {OK = 1, CANCEL = 2, ERROR = 3};

        /// <summary>
        /// Callers get an empty string for both null or whitespace input and unknown names, so an
        /// empty result is the only sign of "no match".
        /// </summary>
        public static string HashNameToOID(string hashAlg)
        {
            if (string.IsNullOrWhiteSpace(hashAlg))
            {
                return string.Empty;
            }
            // Lowercasing makes matching case-insensitive, so "SHA256" and "Sha256" both reach the
            // "sha256" case.
            var a = hashAlg.ToLower();
            switch(a)
            {
                // "sha128" is accepted as another name for SHA-1 and gets the same identifier.
                case "sha128":
                case "sha1":
                    return "1.3.14.3.2.26";
                case "sha256":
                    return "2.16.840.1.101.3.4.2.1";
                case "sha384":
                    return "2.16.840.1.101.3.4.2.2";
                case "sha512":
                    return "2.16.840.1.101.3.4.2.3";
                case "sha3-256":
                    return "2.16.840.1.101.3.4.2.8";
                case "sha3-384":
                    return "2.16.840.1.101.3.4.2.9";
                case "sha3-512":
                    return "2.16.840.1.101.3.4.2.10";
            }
            return string.Empty;
        }
    }
}
