using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using SBCertValidator;
using SBX509;

namespace QuameLor.Core.Cache
{
    /// <summary>
    /// The process-wide cache of certificates that validations keep between revocation checks.
    /// Clear drops the whole cache (the next use starts an empty one); RemoveCert drops one
    /// certificate, e.g. after it was found revoked, so it is checked again next time.
    /// </summary>
    public static class SBBCacheCertStorageWrapper
    {
        private static readonly object sync = new object();
        private static TElCacheCertStorage storage;

        public static TElCacheCertStorage Storage
        {
            get
            {
                lock (sync)
                    return storage ?? (storage = new TElCacheCertStorage());
            }
        }

        public static void Log()
        {
            lock (sync)
            {
                if (storage == null)
                    Logger.Log("cacheStorage is empty!", Logger.Verbosity.DEFAULT);
                else
                    storage.LogCertificates();
            }
        }

        public static void Clear()
        {
            lock (sync)
                storage = null;
        }

        /// <summary>
        /// True when the certificate was in the cache and was removed.
        /// </summary>
        public static bool RemoveCert(TElX509Certificate cert)
        {
            lock (sync)
                return storage != null && cert != null && storage.RemoveCertificate(cert);
        }
    }
}
