/*
 * Collects, for each signature in a signed CMS message, the embedded certificate whose serial
 * number equals that of the signer's first certificate ID. A signature with no IDs, a null serial
 * or no matching embedded certificate adds nothing, so the list can be shorter than
 * SignatureCount. Matching uses the serial number alone.
 */
using SBCMS;
using System.Collections.Generic;
using SBX509;
using SBUtils;

namespace QuameLor.Core.ClassExtensions
{
    public static class TElSignedCMSMessageExtensions
    {
        public static List<TElX509Certificate> GetCertificatesUsedForSignatures(this TElSignedCMSMessage cms)
        {
            List<TElX509Certificate> res = new List<TElX509Certificate>();
            for (int i = 0; i < cms.SignatureCount; i++)
            {
                byte[] serial = null;
                TElCMSSigningCertificate signingCert = cms.Signatures[i].SigningCertificate;
                if (signingCert.CertIDCount > 0)
                {
                    TElCMSSigningCertificateID certId = signingCert.CertIDs[0];
                    serial = certId.SerialNumber;
                    if (serial != null)
                    {
                        for (int j = 0; j < cms.Certificates.Count; j++)
                        {
                            TElX509Certificate crt = cms.Certificates.Certificates[j];
                            if (Util.Equals(crt.SerialNumber, serial))
                            {
                                res.Add(crt);
                                // The first embedded certificate with that serial wins.
                                break;
                            }
                        }
                    }
                }
            }

            return res;
        }
    }
}
