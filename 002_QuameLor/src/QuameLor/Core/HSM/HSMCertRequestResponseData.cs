/*
 * An abstract base holds the fields shared by responses to HSM certificate requests: the PKCS#10
 * request, module and card serials, SKID and signed CSR. Two subclasses add the fields specific to
 * new-certificate and renewal responses.
 */
using QuameLor.Core.HSMService;

namespace QuameLor.Core.HSM
{
    public abstract class HSMCertRequestResponseData
    {
        public byte[] PKCS10Request;
        public string ModuleSerial;
        public string CardSerial;
        public byte[] SKID;
        public byte[] SignedCSR;
    }

    public class HSMNewCertRequestResponseData : HSMCertRequestResponseData
    {
        public string CertificateID;
        public KeyParams KeyParams;
    }

    public class HSMCertRenewalRequestResponseData : HSMCertRequestResponseData
    {
        public string NewCertificateID;
        public string RequestText;
        public byte[] SignedRenewRequest;
    }
}
