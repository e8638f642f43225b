/*
 * Carries one certificate through an asynchronous revocation check. Its result starts as Pending
 * with Finished false until FinishWithResult records the outcome.
 */
using SBX509;
using System.Timers;

namespace QuameLor.Core
{
    public class RevocationCheckThreadData
    {
        public SBX509.TElX509Certificate Certificate { get; private set; }
        public bool Finished { get; private set; }
        public CertRevocationCheckResult Result { get; private set; }

        public RevocationCheckThreadData(SBX509.TElX509Certificate cert)
        {
            Certificate = cert;
            Finished = false;
            Result = CertRevocationCheckResult.Pending;
        }

        /// <summary>
        /// Setters are private, so this method is the only way to change Result and Finished after
        /// construction. Calling it again overwrites the earlier result.
        /// </summary>
        public void FinishWithResult(CertRevocationCheckResult result)
        {
            Result = result;
            Finished = true;
        }
    }
}
