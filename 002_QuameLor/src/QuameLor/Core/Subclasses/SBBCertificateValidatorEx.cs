/*
 * Certificate validator extended with five flags that record whether CRL or OCSP checking was used
 * or failed, and whether revocation was found. Each Report method only sets its flag to true, and
 * no member here clears them, so they stay set for the life of the instance.
 */
using QuameLor.Core.Logging;

using SBCertValidator;

namespace QuameLor.Core.Subclasses
{
    public class SBBCertificateValidatorEx : TElX509CertificateValidator
    {
        public SBBCertificateValidatorEx() : base()
        { }

        public bool CRLUsed { get; private set; } = false;

        public bool OCSPUsed { get; private set; } = false;

        public bool CRLError { get; private set; } = false;

        public bool OCSPError { get; private set; } = false;

        public bool Revoked { get; private set; } = false;

        public void ReportCRLUsed()
        {
            CRLUsed = true;
        }

        public void ReportOCSPUsed()
        {
            OCSPUsed = true;
        }

        public void ReportCRLError()
        {
            CRLError = true;
        }

        public void ReportOCSPError()
        {
            OCSPError = true;
        }

        public void ReportRevoked()
        {
            Revoked = true;
        }
    }
}
