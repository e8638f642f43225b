/*
 * Base class for polling strategies. The constructor argument seeds mCurrentDelay, UpdateDelay
 * moves it on, and CanWaitMore decides whether another wait is allowed.
 */
namespace QuameLor.Core.ISDS.AdvancedAuthentication.MEP
{
    public abstract class StatusUpdateCheckStrategy
    {
        protected int mCurrentDelay;


        public abstract void UpdateDelay();

        public abstract bool CanWaitMore();

        public StatusUpdateCheckStrategy(int param)
        {
            mCurrentDelay = param;
        }

        #region Accessors

        public int CurrentDelay
        {
            get
            {
                return mCurrentDelay;
            }
        }

        #endregion
    }
}
