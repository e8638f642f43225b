/*
 * Holds prepared CMS data for a signature and passes the certificate to the inherited
 * SetCertificate.
 */
namespace QuameLor.Core
{
    public class CAdESSigning : AdvancedSigning
    {
        public CAdESSigning(PrepareCMSOutput cms, SBX509.TElX509Certificate inCert)
        {
            CMSData = cms;
            SetCertificate(inCert);
        }

        public PrepareCMSOutput CMSData { get; private set; }
    }
}
