namespace QuameLor.Core.Login
{
    /// <summary>
    /// Registry value names read by the login classes.
    /// </summary>
    internal static class Registries
    {
        /// <summary>
        /// Value under the caller's HKLM or HKCU key that sets how stored logins are encrypted.
        /// The older StoredLoginXmlHelper reads the same value through string 236897.
        /// </summary>
        internal static readonly string LOGINS_ENCRYPTION_REG = A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(236897);
    }
}
