// Members of X509Certificate2Extension that CertificateProxy calls: IsQualified joined from the
// older copy (005_QuameLorCore/src/ClassExtensions/X509Certificate2Extension.cs, left out of the
// build), and the HSM information of a certificate listed from the HSM service.
using System;
using System.Security.Cryptography.X509Certificates;
using QuameLor.Core.ASN1;
using QuameLor.Core.HSM;
using QuameLor.Core.Logging;

namespace QuameLor.Core.ClassExtensions
{
    public static partial class X509Certificate2Extension
    {
        /// <summary>
        /// True when the certificate's qcStatements extension holds QcCompliance (0.4.0.1862.1.1).
        /// Only the presence of QcCompliance is tested, not the QC type.
        /// </summary>
        public static bool IsQualified(this X509Certificate2 cert)
        {
            var extEnum = FindQCStatements(cert);
            if (extEnum != null)
            {
                try
                {
                    var certBytes = extEnum.Current?.RawData;
                    if (certBytes != null)
                    {
                        var qcStatement = ASN1Parser.GetObject(ref certBytes);
                        var qcCompliance = qcStatement?.FindInnerObjectByOID("0.4.0.1862.1.1", true);//QcCompliance
                        return qcCompliance != null;
                    }
                    else
                    {
                        Logger.Log("There is no data raw");
                    }
                }
                catch (Exception e)
                {
                    Logger.Log("Error determine qualification of " + cert.GetNameInfo(X509NameType.SimpleName, false) + ": " + e);
                }
            }

            return false;
        }

        /// <summary>
        /// The HSM record of a certificate listed from the HSM service (an <see cref="HSMCertificate"/>),
        /// or null for any other certificate.
        /// </summary>
        public static HSMCertificate GetHSMCertificateInformation(this X509Certificate2 cert)
        {
            return cert as HSMCertificate;
        }
    }
}
