namespace QuameLor.Core.HSM
{
    /// <summary>
    /// Values HSMWebServiceEx passes to the QWS service and matches in the Windows certificate
    /// store. They are the literals the older HSMWebServiceEx copy used in the same places.
    /// </summary>
    internal static class CrossConsts
    {
        /// <summary>
        /// Joins the selected organization ID and the certificate ID ("42@abc").
        /// </summary>
        public const string ID_CERT_SEPARATOR = "@";

        /// <summary>
        /// Certificate usage sent with ListCerts, ListCerts2 and SignHash for PKCS#11 certificates.
        /// </summary>
        public const string URN_PKCS_11 = "SIG";

        /// <summary>
        /// Certificate usage sent with ListCerts2 when a certificate is looked up by its alias.
        /// </summary>
        public const string URN_NATIVE_HSM = "SIG";

        /// <summary>
        /// System store that holds the imported HSM certificates.
        /// </summary>
        public const string MY_CERT_STORE = "MY";

        /// <summary>
        /// Issuer common name of the certificates the HSM signer places in the store.
        /// </summary>
        public const string SIGNER_CA_ISSUER_NAME = "VALNODEX eSigner for PKCS#11";
    }
}
