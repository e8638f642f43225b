using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// Process-wide static store. The Dictionary is not synchronized, so concurrent callers need
    /// their own locking.
    /// </summary>
    public static class MyCRLAgeInfo
    {
        #region members

        /// <summary>
        /// Download time per CRL, keyed by the SHA-256 hex string of the CRL signature.
        /// </summary>
        private static Dictionary<string, DateTime> _age_info = new Dictionary<string, DateTime>();

        #endregion members



        /// <summary>
        /// 
        /// </summary>
        /// <param name="crlSignature"></param>
        /// <returns>String made of lowercase hex digits (e.g. "5f39b2a403b1617845d28ee16b60db46e7db9e9a8a222a89bf71c2f7f699640a")</returns>
        private static string GetHashingKey(byte[] crlSignature)
        {
            if (crlSignature == null)
                return null;

            // BitConverter gives "AB-01-..." in uppercase with dashes. Removing the dashes and
            // lowercasing gives a 64-character key for the 32-byte digest.
            return BitConverter.ToString(SHA256.Create().ComputeHash(crlSignature)).Replace("-", "").ToLower();
        }


        /// <summary>
        /// Stores download time info for the latest downloaded CRL.
        /// </summary>
        /// <param name="crlSignature">byte[] crlSignature</param>
        /// <param name="utcDownloaded">point in time the CRL was downloaded</param>
        public static void Add(byte[] crlSignature, DateTime utcDownloaded)
        {
            if (crlSignature == null)
            {
                Logger.Log("crlSignature is null", Logger.Verbosity.DEFAULT);
                return;
            }

            string key = GetHashingKey(crlSignature);
            if (key == null)
            {
                Logger.Log("crlkey is null", Logger.Verbosity.DEFAULT);
                return;
            }

            // Removing first lets a repeated signature overwrite its time; Dictionary.Add alone
            // would throw ArgumentException for an existing key.
            _age_info.Remove(key);
            _age_info.Add(key, utcDownloaded);
        }

        /// <summary>
        /// Returns the CRL age in minutes
        /// </summary>
        /// <param name="crlSignature">byte[] crlSignature</param>
        /// <param name="utcAnchor">DateTime UTC based date - point in time measured against</param>
        /// <returns>minutes since download, rounded to 3 digits after decimal point; 0 if unknown</returns>
        public static double GetCRLAge(byte[] crlSignature, DateTime utcAnchor)
        {
            // 0 means both "unknown" and "just downloaded". Callers cannot tell them apart.
            double age = 0;
            try 
            { 
                if (crlSignature == null) 
                {
                    Logger.Log("crlSignature is null", Logger.Verbosity.DEFAULT);
                    return age; 
                }

                string key = GetHashingKey(crlSignature);
                if (key == null) 
                {
                    Logger.Log("crlkey is null", Logger.Verbosity.DEFAULT);
                    return age; 
                }

                if (_age_info.Count > 0)
                {
                    if (_age_info.TryGetValue(key, out DateTime utcDownloaded))
                    {
                        // Example: downloaded at 10:00:00 with an anchor of 10:02:30.5 gives
                        // 2.50833 minutes, which rounds to 2.508. An anchor earlier than the
                        // download gives a negative age. Subtract ignores DateTime.Kind, so both
                        // values must be UTC.
                        age = Math.Round(utcAnchor.Subtract(utcDownloaded).TotalMinutes, 3); // minutes to 3 digits after decimal point
                    }
                    else
                    {
                        Logger.Log("GetCRLAge called but crl-time pair not found. Signature: " + key, Logger.Verbosity.DEFAULT);
                    }
                }
                else
                {
                    Logger.Log("GetCRLAge called but crl-time pair not found. Signature: " + key + " age store empty", Logger.Verbosity.DEFAULT);
                }
            } catch (Exception Ex) {
                Logger.Log("GetCRLAge error: " + Ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            return age;
        }


        /// <summary>
        /// Removes CRL age timestamp for the given CRL.
        /// </summary>
        /// <param name="crlSignature">byte[] crlSignature</param>
        public static void Remove(byte[] crlSignature)
        {
            // Returns early when the store is empty, which skips the hashing.
            if (crlSignature == null || _age_info.Count == 0)
                return;

            string key = GetHashingKey(crlSignature);
            if (key == null)
                return;

            _age_info.Remove(key);
        }


        /// <summary>
        /// Clears CRL age info timestamps for all CRLs.
        /// </summary>
        public static void Clear()
        {
            if (_age_info.Count > 0)
            {
                Logger.Log(String.Format("MyCRLAgeInfo store cleared. Size: {0}", _age_info.Count), Logger.Verbosity.DEFAULT);
                _age_info.Clear();
            }
        }
    }
}
