using QuameLor.Core.HSMService;

namespace QuameLor.Core.HSM
{
    /// <summary>
    /// Struktura pro serializaci dat z certifikačního serveru.
    /// </summary>
    public abstract class HSMCertRequestResponseData
    {
        /// <summary>
        /// Žádost o certifikát ve formátu PKCS#10.
        /// </summary>
        public byte[] PKCS10Request;

        /// <summary>
        /// Sériové číslo HSM modulu.
        /// </summary>
        public string ModuleSerial;

        /// <summary>
        /// Sériové číslo karty.
        /// </summary>
        public string CardSerial;

        /// <summary>
        ///Public key identifier
        /// </summary>
        public byte[] SKID;

        /// <summary>
        /// SCEP CSR
        /// </summary>
        public byte[] SignedCSR;
    }

    /// <summary>
    /// Struktura pro serializaci dat z certifikačního serveru při žádosti o vydání nového certifikátu.
    /// </summary>
    public class HSMNewCertRequestResponseData : HSMCertRequestResponseData
    {
        /// <summary>
        /// Alias certifikátu.
        /// </summary>
        public string CertificateID;

        /// <summary>
        /// Parametry klíče.
        /// </summary>
        public KeyParams KeyParams;
    }

    /// <summary>
    /// Struktura pro serializaci dat z certifikačního serveru při žádosti o obnovu certifikátu.
    /// </summary>
    public class HSMCertRenewalRequestResponseData : HSMCertRequestResponseData
    {
        /// <summary>
        /// Alias nového certifikátu.
        /// </summary>
        public string NewCertificateID;

        /// <summary>
        /// Textová podoba žádosti.
        /// </summary>
        public string RequestText;


        /// <summary>
        /// The signed renewal request as raw bytes, carried beside its text form in RequestText.
        /// Like the other members it is a public field with no checks, so it stays null unless set.
        /// </summary>
        public byte[] SignedRenewRequest;
    }

}
