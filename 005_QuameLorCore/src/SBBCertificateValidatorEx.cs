/*
 * A validator subclass that holds revocation flags, which its Report methods switch from false to
 * true. Nothing resets them, so one instance serves one check, and CertRevocationCheckResult reads
 * them into its summary.
 */
using System.Diagnostics.CodeAnalysis;
using Dalvavia.Win32;

namespace QuameLor.Core
{
    /// <summary>
    /// The TElX509CertificateValidatorEx class represents a descendant of the TElX509CertificateValidator with support to keep the status of online revocation checks.
    /// </summary>
    public class SBBCertificateValidatorEx : SBCertValidator.TElX509CertificateValidator
    {
        public SBBCertificateValidatorEx() : base()
        {
        }

        /// <summary>
        /// CRLUsed and OCSPUsed decide, in CertRevocationCheckResult, whether the matching error
        /// flag counts at all.
        /// </summary>
        public bool CRLUsed { get; private set; } = false;
        public bool OCSPUsed { get; private set; } = false;
        public bool CRLError { get; private set; } = false;
        public bool OCSPError { get; private set; } = false;
        public bool Revoked { get; private set; } = false;

        public void ReportCRLUsed()
        {
            this.CRLUsed = true;
        }

        public void ReportOCSPUsed()
        {
            this.OCSPUsed = true;
        }

        public void ReportCRLError()
        {
            this.CRLError = true;
        }

        public void ReportOCSPError()
        {
            this.OCSPError = true;
        }

        public void ReportRevoked()
        {
            this.Revoked = true;
        }
    }
}
