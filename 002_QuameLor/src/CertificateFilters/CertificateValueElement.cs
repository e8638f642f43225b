/*
 * Base for filter elements that pull a string out of a certificate, given either as a parsed X.509
 * object or as Bluetooth certificate info.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
namespace CertificateFilters
{
    internal abstract class CertificateValueElement : FilterElement
    {
        public abstract string GetValue(ref SBX509.TElX509Certificate certificate);
        public abstract string GetValue(BTCertificateInfo certificateInfo);
        public abstract override void Print();
    }
}
