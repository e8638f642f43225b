using System;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Logging;
using SBX509;

namespace QuameLor.Core.PELDERIA.CertificateFilter
{
    public partial class PELDERIACertificateFilter
    {
        /// <summary>
        /// Evaluates the filter for a certificate listed by the Bluetooth device: its public
        /// certificate (Base64, PEM header allowed) is loaded and resolved like a store
        /// certificate. A device entry without its certificate data, or with unreadable data, is
        /// rejected.
        /// </summary>
        public bool Resolve(BTCertificateInfo certificate)
        {
            if (certificate == null || string.IsNullOrWhiteSpace(certificate.Base64Public))
            {
                return false;
            }

            try
            {
                string base64 = certificate.Base64Public
                    .Replace("-----BEGIN CERTIFICATE-----", "")
                    .Replace("-----END CERTIFICATE-----", "");
                var cert = new TElX509Certificate();
                cert.LoadFromBuffer(Convert.FromBase64String(base64));
                return Resolve(ref cert);
            }
            catch (Exception ex)
            {
                Logger.Log("[PELDERIA/CERTIFICATE/FILTER/RESOLVE_BT] Error: " + ex.Message, Logger.Verbosity.DEFAULT);
                return false;
            }
        }
    }
}
