/*
 * Remembers, for each certificate ID from CreateCertificateID, whether that certificate's private
 * key is on a hardware device, so the answer can be reused. A ConcurrentDictionary holds the
 * entries. Set overwrites any earlier value and Clear forgets all of them.
 */
using System;
using System.Collections.Concurrent;
using QuameLor.Core.ClassExtensions;
using SBX509;

namespace QuameLor.Core
{
    public class HWCertsCache
    {
        private readonly ConcurrentDictionary<String, Boolean> _dict;

        public HWCertsCache()
        {
            _dict = new ConcurrentDictionary<String, Boolean>();
        }

        public Boolean? GetForCertID(TElX509Certificate cert)
        {
            String certID = cert.CreateCertificateID();

            // Null means no answer is cached yet, which is distinct from a cached false.
            return _dict.ContainsKey(certID) ? (Boolean?)(_dict[certID]) : null;
        }

        public void Set(TElX509Certificate cert, Boolean privateKeyOnHWDevice)
        {
            String certID = cert.CreateCertificateID();

            _dict[certID] = privateKeyOnHWDevice;
        }

        public void Clear()
        {
            _dict.Clear();
        }
    }
}
