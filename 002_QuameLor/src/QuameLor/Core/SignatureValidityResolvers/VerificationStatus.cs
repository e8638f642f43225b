namespace QuameLor.Core.SignatureValidityResolvers
{
    /// <summary>
    /// Status prefixes that decide a signature without a configured rule. They are the prefixes
    /// the older resolver copy tested: "passed" allows, "invalid" and "error" deny.
    /// </summary>
    internal static class VerificationStatus
    {
        public const string ValidPrefix = "passed";
        public const string IcsValid = "invalid";
        public const string IcsError = "error";
    }
}
