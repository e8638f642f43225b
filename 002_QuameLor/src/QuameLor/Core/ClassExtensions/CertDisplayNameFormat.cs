namespace QuameLor.Core.ClassExtensions
{
    /// <summary>
    /// Values of the person argument of GetCertDisplayName: 1 shows the subject's name
    /// attributes, any other value the issuer's.
    /// </summary>
    public static class CertDisplayNameFormat
    {
        public const short attr_val_pairs = 1;
    }
}
