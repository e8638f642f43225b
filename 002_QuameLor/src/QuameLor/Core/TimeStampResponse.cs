using System;
using System.Collections.Generic;
using System.Linq;
using Org.BouncyCastle.Asn1.X509;
using BcCms = Org.BouncyCastle.Cms;
using BcTsp = Org.BouncyCastle.Tsp;
using BcX509 = Org.BouncyCastle.X509;

namespace QuameLor.Core
{
    /// <summary>
    /// The attributes of the last timestamp a signing received (Signer.LastTSResponseAttributes):
    /// when the authority stamped, and who its signing certificate names. Read from the DER of an
    /// RFC 3161 TimeStampResp, or of a bare timestamp token.
    /// </summary>
    public class TimeStampResponse
    {
        /// <summary>The token's generation time, in local time.</summary>
        public DateTime LocalTime { get; private set; }

        /// <summary>Common name of the timestamp authority's certificate; null when the token carries none.</summary>
        public string SubjectCN { get; private set; }

        /// <summary>Serial number of the authority's certificate, upper-case hex; null when unknown.</summary>
        public string CertSerial { get; private set; }

        /// <summary>End of the authority certificate's validity, local time; MinValue when unknown.</summary>
        public DateTime CertValidTo { get; private set; } = DateTime.MinValue;

        /// <summary>The encoded timestamp token.</summary>
        public byte[] Token { get; private set; }

        public TimeStampResponse(byte[] encoded)
        {
            if (encoded == null || encoded.Length == 0)
                throw new ArgumentException("No timestamp data", nameof(encoded));

            BcTsp.TimeStampToken token = ReadToken(encoded);
            Token = token.GetEncoded();
            LocalTime = token.TimeStampInfo.GenTime.ToLocalTime();

            BcX509.X509Certificate tsaCert = token.GetCertificates()
                .EnumerateMatches(token.SignerID)
                .FirstOrDefault();
            if (tsaCert != null)
            {
                IList<string> cn = tsaCert.SubjectDN.GetValueList(X509Name.CN);
                SubjectCN = cn.Count > 0 ? cn[0] : tsaCert.SubjectDN.ToString();
                CertSerial = tsaCert.SerialNumber.ToString(16).ToUpperInvariant();
                CertValidTo = tsaCert.NotAfter.ToLocalTime();
            }
        }

        /// <summary>
        /// A TimeStampResp is tried first; when it is not one, the data is read as a bare token
        /// (CMS SignedData). A response that was refused (no token) throws.
        /// </summary>
        private static BcTsp.TimeStampToken ReadToken(byte[] encoded)
        {
            BcTsp.TimeStampResponse response = null;
            try
            {
                response = new BcTsp.TimeStampResponse(encoded);
            }
            catch (Exception)
            {
                response = null;
            }

            if (response != null)
            {
                if (response.TimeStampToken == null)
                    throw new InvalidOperationException("The timestamp authority refused the request: " + response.GetStatusString());
                return response.TimeStampToken;
            }

            return new BcTsp.TimeStampToken(new BcCms.CmsSignedData(encoded));
        }

        /// <summary>Null instead of an exception when the data is no timestamp.</summary>
        public static TimeStampResponse TryParse(byte[] encoded)
        {
            try
            {
                return new TimeStampResponse(encoded);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
