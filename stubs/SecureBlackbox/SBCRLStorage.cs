// Stand-in for SecureBlackbox unit SBCRLStorage (not served): the base of CRL retrievers and the
// process-wide CRL manager with its cache of downloaded CRLs.
using System;
using System.Collections.Generic;
using SBCRL;

namespace SBCRLStorage
{
    // Fetches the CRL at a location (URL); the validator hands each retriever to its
    // OnBeforeCRLRetrieverUse handler first.
    public abstract class TElCustomCRLRetriever
    {
        internal abstract TElCertificateRevocationList Retrieve(string Location);
    }

    // Downloaded CRLs, oldest first.
    public class TElCRLCacheStorage
    {
        readonly List<TElAbstractCRL> crls = new List<TElAbstractCRL>();

        public int Count { get { lock (crls) return crls.Count; } }

        public TElAbstractCRL get_CRLs(int Index) { lock (crls) return crls[Index]; }

        public void Remove(int Index) { lock (crls) crls.RemoveAt(Index); }

        public int Add(TElAbstractCRL CRL)
        {
            lock (crls)
            {
                crls.Add(CRL);
                return crls.Count - 1;
            }
        }

        // The newest cached CRL of that issuer that is still current.
        internal TElCertificateRevocationList Find(SBX509.TElX509Certificate Issuer, DateTime now)
        {
            lock (crls)
            {
                for (int i = crls.Count - 1; i >= 0; i--)
                {
                    if (crls[i] is TElCertificateRevocationList crl && crl.Validate(Issuer)
                        && (crl.NextUpdate == DateTime.MinValue || crl.NextUpdate > now))
                        return crl;
                }
            }
            return null;
        }
    }

    public class TElCRLManager
    {
        public bool UseCache { get; set; } = true;

        public TElCRLCacheStorage CRLCache { get; } = new TElCRLCacheStorage();
    }

    public static class __Global
    {
        static readonly TElCRLManager manager = new TElCRLManager();
        static int references;

        // The process-wide manager, counted while in use.
        public static TElCRLManager CRLManagerAddRef()
        {
            System.Threading.Interlocked.Increment(ref references);
            return manager;
        }

        public static void CRLManagerRelease()
        {
            if (System.Threading.Interlocked.Decrement(ref references) < 0) System.Threading.Interlocked.Exchange(ref references, 0);
        }

        internal static TElCRLManager Manager => manager;

        // Retriever kinds made known by the RegisterXxxCRLRetrieverFactory calls.
        internal static readonly HashSet<string> Schemes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    }
}
