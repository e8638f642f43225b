/*
 * Base for filter conditions that test a certificate, given either as a parsed X.509 object or as
 * Bluetooth certificate info, and return true or false.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
namespace CertificateFilters
{
    internal abstract class CertificateCondition : FilterElement
    {
        public abstract bool Matches(ref SBX509.TElX509Certificate certificate);
        public abstract bool Matches(BTCertificateInfo certificateInfo);
        public abstract override void Print();
    }
}
