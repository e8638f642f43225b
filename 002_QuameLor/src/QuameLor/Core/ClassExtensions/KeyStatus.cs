namespace QuameLor.Core.ClassExtensions
{
    /// <summary>
    /// Key states the HSM service reports in PKCS11CertInfo.Status (the service sends them as
    /// these upper-case words, e.g. "REVOKED").
    /// </summary>
    public static class KeyStatus
    {
        public const string DISABLED = "DISABLED";
        public const string REVOKED = "REVOKED";
    }
}
