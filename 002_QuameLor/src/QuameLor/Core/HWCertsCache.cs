using System.Collections.Concurrent;
using System.Linq;
using QuameLor.Core.ClassExtensions;
using SBX509;

namespace QuameLor.Core
{
    /// <summary>
    /// This object helps to remember if a certificate has a privatekey stored on a hardware device
    /// 
    /// Seach for the certificate is done using TElX509CertificateExtension.CreateCertificateID
    /// </summary>
    public class HWCertsCache
    {
        /// <summary>
        /// Keyed by the certificate ID string, so distinct certificate objects with the same ID
        /// share one entry. Set overwrites an existing entry.
        /// </summary>
        readonly ConcurrentDictionary<string, bool> CertCacheHW;

        public HWCertsCache()
        {
            CertCacheHW = new ConcurrentDictionary<string, bool>();
        }

        /// <summary>
        /// Lookup, if certificate with this id has a privatekey stored on a hardware medium
        /// </summary>
        public bool? GetForCertID(TElX509Certificate cert)
        {
            string id = cert.CreateCertificateID();
            // Null means the certificate is not cached yet. Callers must tell this apart from
            // false, which records a key known not to be on hardware.
            if (CertCacheHW.ContainsKey(id))
                return CertCacheHW[id];
            return null;
        }

        /// <summary>
        /// Set information about this certificate
        /// 
        /// The id is created using TElX509CertificateExtension.CreateCertificateID().
        /// </summary>
        /// <param name="privateKeyOnHWDevice">Is privatekey for this certificate stored on a hardware device?</param>
        public void Set(TElX509Certificate cert, bool privateKeyOnHWDevice)
        {
            string id = cert.CreateCertificateID();
            CertCacheHW[id] = privateKeyOnHWDevice;
        }

        /// <summary>
        /// Clear all data from the cache
        /// </summary>
        public void Clear()
        {
            CertCacheHW.Clear();
        }
    }
}
