/*
 * Polling strategy whose delay starts at a given value and grows by a fixed step until it exceeds
 * a maximum.
 */
using System;

namespace QuameLor.Core.ISDS.AdvancedAuthentication.MEP
{
    public class LinearStatusUpdateCheckStrategy : StatusUpdateCheckStrategy
    {
        /// <summary>
        /// mInitialDelay is kept only for ToString, because mCurrentDelay changes on every update.
        /// </summary>
        private int mInitialDelay, mIncrement, mMaxRequestDelay;

        public LinearStatusUpdateCheckStrategy(int initialDelay, int increment, int maxRequestDelay)
                : base(initialDelay)
        {
            mInitialDelay = initialDelay;
            // A step below 1 is raised to 1, so the delay grows on every UpdateDelay call. The
            // initial delay itself is not clamped.
            mIncrement = Math.Max(increment, 1);
            mMaxRequestDelay = Math.Max(maxRequestDelay, 2);
        }

        /************************************************************************/
        /*                       Override from base class                       */
        /************************************************************************/
        public override void UpdateDelay()
        {
            mCurrentDelay += mIncrement;
        }

        public override bool CanWaitMore()
        {
            // Example: initial delay 5, step 10 and maximum 30 give delays 5, 15 and 25, which
            // pass, and 35, which ends waiting.
            return mCurrentDelay <= mMaxRequestDelay;
        }

        public override string ToString()
        {
            return GetType().Name + @": initial delay "
                                  + mInitialDelay + @" s; increment "
                                  + mIncrement + @" s; max delay "
                                  + mMaxRequestDelay + @" s.";
        }
    }
}
