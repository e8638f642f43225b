namespace App.Signing
{
    /// <summary>
    /// Gives the data box client its HTTP timeout. The instance in IsdsClient.Timeouts is the one
    /// consulted.
    /// </summary>
    public abstract class TimeoutProvider
    {
        /// <summary>
        /// The configured timeout in minutes, or 0 or less when none is set. isDefault is true when
        /// the value is the machine-wide default rather than the user's own setting.
        /// </summary>
        public abstract int GetTimeoutMinutes(out bool isDefault);

        /// <summary>
        /// The timeout of the provider set in IsdsClient.Timeouts; 0 when none is set.
        /// </summary>
        public static int GetConfiguredTimeout(out bool isDefault)
        {
            isDefault = false;
            TimeoutProvider provider = IsdsClient.Timeouts;
            if (provider == null)
                return 0;
            return provider.GetTimeoutMinutes(out isDefault);
        }
    }
}
