/*
 * Polling strategy whose delay starts at 1 second and doubles after each check until it passes a
 * cap.
 */
using System;

namespace QuameLor.Core.ISDS.AdvancedAuthentication.MEP
{
    public class GeometricStatusUpdateCheckStrategy : StatusUpdateCheckStrategy
    {
        private int mMaxRequestDelay;

        public GeometricStatusUpdateCheckStrategy(int maxRequestDelay = 64) : base(1)
        {
            // A cap below 2 is raised to 2, so at least the delays 1 and 2 are allowed.
            mMaxRequestDelay = Math.Max(maxRequestDelay, 2);
        }

        /************************************************************************/
        /*                       Override from base class                       */
        /************************************************************************/
        public override void UpdateDelay()
        {
            // A delay of 0 cannot grow by doubling, so it is set to 1 first.
            if (mCurrentDelay == 0)
            {
                mCurrentDelay = 1;
            }
            else
            {
                mCurrentDelay *= 2;
            }
        }

        public override bool CanWaitMore()
        {
            // With the default cap of 64 the delays 1, 2, 4, 8, 16, 32 and 64 pass, and the check
            // fails once the delay reaches 128.
            return mCurrentDelay <= mMaxRequestDelay;
        }

        public override string ToString()
        {
            return GetType().Name + ": max delay " + mMaxRequestDelay + " s.";
        }
    }
}
