namespace QuameLor.Core
{
    /// <summary>
    /// A certificate listed in CertDlg from a certificate file (PKCS#12, PEM or DER) rather than a
    /// store: the file is read only when the certificate is needed (Util.ResolveDCOCFileCert).
    /// </summary>
    public interface IDCOCFileCertInfo
    {
        /// <summary>
        /// Full path of the certificate file.
        /// </summary>
        string FilePath { get; }
    }
}
