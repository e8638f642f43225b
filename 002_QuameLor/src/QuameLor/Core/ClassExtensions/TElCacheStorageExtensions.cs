/*
 * Logs and removes certificates in a TElCacheCertStorage. Certificates are matched by their SHA-1
 * hex string, compared with EqualsIgnoreCase. Removing a chain finds the first chain start that
 * matches, follows GetIssuerCertificate upward to collect each issuer's index, and then deletes
 * the collected indices from the highest down, so earlier removals don't shift the ones still
 * pending.
 */
using QuameLor.Core.Logging;
using SBCertValidator;
using SBCustomCertStorage;
using SBUtils;
using SBX509;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuameLor.Core.ClassExtensions
{
    public static class TElCacheStorageExtensions
    {
        public static void LogCertificates(this TElCacheCertStorage cache)
        {
            // An empty cache logs a notice instead of an empty list.
            if (cache.Count == 0)
            {
                Logger.Log("cacheStorage is empty!", Logger.Verbosity.DEFAULT);
                return;
            }

            var builder = new StringBuilder();
            for (int i = 0; i < cache.Count; i++)
            {
                TElX509Certificate cert = cache.Certificates[i];
                // Each entry gives the display name, then the serial number in hex.
                builder.AppendLine($"{cert.GetCertDisplayName(CertDisplayNameFormat.attr_val_pairs, CertDisplayNameOptions.CommonNameOrOrg)} {Environment.NewLine}.Serial number: {cert.GetSerialNumberAsHexString(true)};");
            }

            Logger.Log($"cacheStorage chains: {cache.Count}. {builder}", Logger.Verbosity.DEFAULT);
            builder.Clear();
        }

        public static bool RemoveCertificate(this TElCacheCertStorage cache, TElX509Certificate cert)
        {
            string sha = cert.GetSHA1AsHexString();
            for (int i = 0; i < cache.Count; i++)
            {
                TElX509Certificate temp = cache.Certificates[i];
                // Only the first match is removed; any later certificate with the same fingerprint
                // stays.
                if (sha.EqualsIgnoreCase(temp.GetSHA1AsHexString()))
                {
                    cache.Remove(i);
                    return true;
                }
            }

            return false;
        }

        public static bool RemoveChainForCertificate(this TElCacheCertStorage cache, TElX509Certificate cert)
        {
            List<int> indices = new List<int>();
            string sha = cert.GetSHA1AsHexString();
            // Each Chains entry is used as an index into Certificates; only the first chain whose
            // starting certificate matches is collected, then the loop breaks.
            for (int i = 0; i < cache.ChainCount; i++)
            {
                int index = cache.Chains[i];
                TElX509Certificate actualCert = cache.Certificates[index];
                if (sha.EqualsIgnoreCase(actualCert.GetSHA1AsHexString()))
                {
                    indices.Add(index);
                    do
                    {
                        // A negative index means no issuer is in the cache, which ends the walk.
                        int issuerIndex = cache.GetIssuerCertificate(actualCert);
                        if (issuerIndex < 0)
                        {
                            actualCert = null;
                        }
                        else
                        {
                            indices.Add(issuerIndex);
                            actualCert = cache.Certificates[issuerIndex];
                        }
                    } while (actualCert != null);

                    // Descending order: with indices {2, 5, 3} sorted to {5, 3, 2}, removing 5
                    // first leaves 3 and 2 pointing at the same certificates; ascending order
                    // would shift them.
                    indices.Sort((a, b) => -1 * a.CompareTo(b));
                    break;
                }
            }

            if (indices.Count == 0)
            {
                return false;
            }

            int removed = 0;
            for (int i = 0; i < indices.Count; i++)
            {
                cache.Remove(indices[i]);
                removed++;
            }

            // removed is incremented once per index, so this is true whenever a matching chain was
            // found.
            return removed == indices.Count;
        }
    }
}
