/*
 * Reads cache settings from the registry each time Load is called, checking the machine key first
 * and the user key only if the machine key has no enable value. Whichever key is chosen also
 * supplies the lifetime values, and the results are exposed as read-only properties.
 */
using System;
using System.Linq;

namespace QuameLor.Core
{
    public class PinCacheSettings
    {
        /// <summary>
        /// Private, so Load is the only way to get an instance.
        /// </summary>
        private PinCacheSettings()
        {
            int iLifeTime = 5;
            // A default of -1 marks the value as absent, so any stored value selects the machine
            // key, even 0.
            var Val = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Lng.ITEM[15443]/*'CacheEnable'*/, -1, false);
            if (Val != -1)
            {
                FromHKLM = true;
                iLifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Lng.ITEM[15472]/*'CacheLifeTime'*/, 5, false);
                int iExtraLifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.Machine.ETOKEN, Lng.ITEM[15505]/*'CacheExtraLifeTime'*/, -1, false);
                // An absent extra value reads as -1, so only a positive stored value counts.
                UsingExtraLifeTime = iExtraLifeTime > 0;
            }
            else
            {
                Val = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Lng.ITEM[15443]/*'CacheEnable'*/, -1, false);
                if (Val != -1)
                {
                    iLifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Lng.ITEM[15472]/*'CacheLifeTime'*/, 5, false);
                    int iExtraLifeTime = (int)Util.Registry_GetValue_Safe(Constants.Registry.Keys.User.ETOKEN, Lng.ITEM[15505]/*'CacheExtraLifeTime'*/, -1, false);
                    UsingExtraLifeTime = iExtraLifeTime > 0;
                }
            }

            // Active means an enable value was found; Enabled needs it to be positive.
            Active = Val >= 0;
            Enabled = Val > 0;
            MaximumLifeTime = UsingExtraLifeTime ? 24 * 60 : 60;
            // Clamps the lifetime to between 5 and the maximum: 90 becomes 60 without the extra
            // setting, 2 becomes 5, and with it up to 1440 is kept.
            LifeTime = Math.Max(MinimumLifeTime, Math.Min(iLifeTime, MaximumLifeTime));
        }

        public bool Active { get; private set; }
        public bool Enabled { get; private set; }
        public bool FromHKLM { get; private set; }

        public int LifeTime { get; private set; }
        public int MinimumLifeTime => 5;
        public int MaximumLifeTime { get; private set; }
        public bool UsingExtraLifeTime { get; private set; }

        public static PinCacheSettings Load()
        {
            return new PinCacheSettings();
        }
    }
}
