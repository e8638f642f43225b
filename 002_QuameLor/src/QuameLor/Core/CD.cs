namespace QuameLor.Core
{
    /// <summary>
    /// Lines of the certificate details text (CertDetailsDlg).
    /// </summary>
    public static class CD
    {
        /// <summary>
        /// One "name: value" line, the form of the other lines of the details.
        /// </summary>
        public static string Info(string name, string value)
        {
            return name + ": " + value;
        }
    }
}
