/*
 * Polling strategy that keeps the delay fixed at the constructor value and limits how many status
 * requests may be made.
 */
using System;

namespace QuameLor.Core.ISDS.AdvancedAuthentication.MEP
{
    public class ConstantStatusUpdateCheckStrategy : StatusUpdateCheckStrategy
    {
        private readonly int mMaxRequestCount;
        /// <summary>
        /// The count starts at 1. With the default maximum of 6, CanWaitMore stays true through
        /// five UpdateDelay calls and turns false after the sixth, when the count reaches 7.
        /// </summary>
        private int mRequestCount = 1;

        public ConstantStatusUpdateCheckStrategy(int delay, int maxRequestCount = 6)
            : base(delay)
        {
            // A maximum below 1 is raised to 1, so at least one request is always allowed.
            mMaxRequestCount = Math.Max(maxRequestCount, 1);
        }

        /************************************************************************/
        /*                       Override from base class                       */
        /************************************************************************/
        public override void UpdateDelay()
        {
            // Only the counter changes here, and mCurrentDelay keeps the delay given to the
            // constructor.
            ++mRequestCount;
        }

        public override bool CanWaitMore()
        {
            return mRequestCount <= mMaxRequestCount;
        }

        public override string ToString()
        {
            return string.Format("{0}: delay {1}, max count {2}.", GetType().Name, mCurrentDelay, mMaxRequestCount);
        }
    }
}
