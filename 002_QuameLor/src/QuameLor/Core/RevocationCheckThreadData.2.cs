/*
 * Holds one certificate under revocation check, together with its completion flag and result. The
 * setters are private, so only the constructor and FinishWithResult change this state.
 */
using SBX509;

namespace QuameLor.Core
{
    public class RevocationCheckThreadData
    {
        TElX509Certificate cert;

        public TElX509Certificate Certificate
        {
            get { return this.cert; }
            private set { this.cert = value; }
        }

        bool finished;

        public bool Finished
        {
            get { return this.finished; }
            private set { this.finished = value; }
        }

        CertRevocationCheckResult result;

        public CertRevocationCheckResult Result
        {
            get { return this.result; }
            private set { this.result = value; }
        }

        public RevocationCheckThreadData(TElX509Certificate cert)
        {
            this.Certificate = cert;

            this.Finished = false;
            this.Result = null;
        }

        /// <summary>
        /// Assigns the result before Finished becomes true, and accepts a null result.
        /// </summary>
        public void FinishWithResult(CertRevocationCheckResult result)
        {
            this.Result = result;
            this.Finished = true;
        }
    } // class RevocationCheckThreadData

} // namespace QuameLor.Core
