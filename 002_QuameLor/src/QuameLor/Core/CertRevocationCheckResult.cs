/*
 * Holds the outcome of a certificate revocation check: whether the certificate is revoked, whether
 * CRL and OCSP were used or failed, and an overall success flag derived from those errors. Both
 * constructors set the flags and then write one log line. The first takes explicit values, and the
 * second copies them from a validator. A static factory builds a non-revoked, indeterminate result
 * that also carries a reason string. All setters are private, so a result cannot change after
 * construction.
 */
using System;
using QuameLor.Core.Logging;
using QuameLor.Core.Subclasses;
using SBCRLStorage;
using SBUtils;
using SBX509;
using SBX509Ext;

namespace QuameLor.Core
{
    public class CertRevocationCheckResult
    {
        private bool mRevoked;
        private bool mIndeterminate = false;
        private string mIndeterminateReason = null;

        private bool mCheckSuccessful = false;

        private bool mCRLUsed;
        private bool mCRLError;

        private bool mOCSPUsed;
        private bool mOCSPError;

        /// <summary>
        /// With explicit flags, the check counts as successful unless both CRL and OCSP failed.
        /// CRLUsed and OCSPUsed stay false on this path.
        /// </summary>
        public CertRevocationCheckResult(bool revoked, bool crlCheckError, bool ocspCheckError)
        {
            Revoked = revoked;
            CRLError = crlCheckError;
            OCSPError = ocspCheckError;

            // For example, crlCheckError = true and ocspCheckError = false gives !(true && false)
            // = true. Only true/true yields false.
            CheckSuccessful = (!(crlCheckError && ocspCheckError));

            Logger.Log(String.Format(Properties.Resources.log_cert_revocation, CheckSuccessful, CRLError, OCSPError, Revoked), Logger.Verbosity.DEFAULT);
        }

        /// <summary>
        /// A null validator returns before any assignment or logging, which leaves every flag
        /// false, including CheckSuccessful.
        /// </summary>
        public CertRevocationCheckResult(SBBCertificateValidatorEx validator)
        {
            if (validator == null) return;
            Revoked = validator.Revoked;
            CRLUsed = validator.CRLUsed;
            CRLError = validator.CRLError;
            OCSPUsed = validator.OCSPUsed;
            OCSPError = validator.OCSPError;

            // This rule is stricter than the other constructor: an error in either method makes
            // the check unsuccessful, for example CRLError = true and OCSPError = false gives
            // false.
            CheckSuccessful = (!(CRLError || OCSPError));

            Logger.Log(String.Format(Properties.Resources.log_cert_revocation_used, CheckSuccessful, CRLUsed, CRLError, OCSPUsed, OCSPError, Revoked), Logger.Verbosity.DEFAULT);
        }

        public bool Revoked { get => mRevoked; private set => mRevoked = value; }

        public bool Indeterminate { get => mIndeterminate; private set => mIndeterminate = value; }

        public String IndeterminateReason { get => mIndeterminateReason; private set => mIndeterminateReason = value; }

        public bool CheckSuccessful { get => mCheckSuccessful; private set => mCheckSuccessful = value; }

        public bool CRLUsed { get => mCRLUsed; private set => mCRLUsed = value; }

        public bool CRLError { get => mCRLError; private set => mCRLError = value; }

        public bool OCSPUsed { get => mOCSPUsed; private set => mOCSPUsed = value; }

        public bool OCSPError { get => mOCSPError; private set => mOCSPError = value; }

        /// <summary>
        /// The base constructor runs first, so it logs success with no errors and not revoked.
        /// Indeterminate and the reason are set only after that log line is written.
        /// </summary>
        public static CertRevocationCheckResult CreateIndeterminateLansaTroResult(String subindication)
        {
            return new CertRevocationCheckResult(false, false, false) { Indeterminate = true, IndeterminateReason = subindication };
        }
    }
}
