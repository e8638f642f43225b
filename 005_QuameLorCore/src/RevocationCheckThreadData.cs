/*
 * Carries one certificate through a revocation check. It starts with Finished false and a null
 * Result, and FinishWithResult stores the result and sets Finished together.
 */
using SBX509;

namespace QuameLor.Core
{
    public class RevocationCheckThreadData
    {
        private TElX509Certificate _certificate;
        private bool _finished;
        private CertRevocationCheckResult _result;

        public RevocationCheckThreadData(TElX509Certificate cert)
        {
            // Every setter is private, so after construction only FinishWithResult can change this
            // state.
            Certificate = cert;
            Finished = false;
            Result = null;
        }

        public TElX509Certificate Certificate
        {
            get { return _certificate; }
            private set { _certificate = value; }
        }

        public bool Finished
        {
            get { return _finished; }
            private set { _finished = value; }
        }

        public CertRevocationCheckResult Result
        {
            get { return _result; }
            private set { _result = value; }
        }

        public void FinishWithResult(CertRevocationCheckResult result)
        {
            Result = result;
            Finished = true;
        }

    }
}
