/*
 * Keeps an MSAL token cache in a per-user file and reloads it around each cache access.
 * RegisterCallbacks attaches BeforeAccessNotification, which loads the file into the cache, and
 * AfterAccessNotification, which writes the cache back only when it changed and Remember is true.
 * Both handlers hold the shared s_fileLock during file work, so reads and writes from this process
 * do not overlap. Reading prefers EncryptedBinaryFile decryption, upgrades a DPAPI-only file in
 * place, and otherwise falls back to a plain DPAPI read. Writing tries EncryptedBinaryFile first
 * and falls back to DPAPI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Identity.Client;
using QuameLor.Core;
using QuameLor.Core.EncryptedFiles;
using QuameLor.Core.Logging;
using QuameLor.Core.MSAL;
using CertificateFilters;

namespace QuameLor.Core.MSAL
{
    /// <summary>
    /// Persists the MSAL token cache to an encrypted file
    /// </summary>
    public static class MSALTokenCacheHelper
    {
        /// <summary>
        /// Path to the token cache
        /// </summary>
        private static readonly string s_cacheFilePath = Path.Combine(Util.GetHomeFolder(null, StringComparerHolder.Comparer), (Util.GetCallingApp() != eCallingApp.eToken)? "MSALCache" : Constants.APP_NAME_ETOKEN, "msalcache.bin3");

        /// <summary>
        /// Lock for synchronizing access to the cache file
        /// </summary>
        private static readonly object s_fileLock = new object();

        /// <summary>
        /// Whether or not to remember tokens
        /// </summary>
        public static bool Remember = false;

        /// <summary>
        /// Passed as the mode argument to every EncryptContent call in this class.
        /// </summary>
        private const int ENCRYPTION_MODE = 2;

        /// <summary>
        /// Passed to both EncryptContent and DecryptContent, so reads and writes use the same flags
        /// value.
        /// </summary>
        private const int ENCRYPTION_FLAGS = 29;

        /// <summary>
        /// Reads the token cache content from the cache file
        /// </summary>
        private static byte[] ReadFromFile()
        {
            Logger.Log("Reading the token cache from file", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                // A missing file yields an empty array rather than null, so
                // BeforeAccessNotification always has bytes to deserialize.
                if (File.Exists(s_cacheFilePath) == false)
                {
                    Logger.Log("No persisted token cache found: " + Util.StringValueOrNullStr(s_cacheFilePath) + "!", Logger.Verbosity.DEFAULT);
                    return new byte[] {};
                }

                // Apply hybrid encryption to protect existing cache - this is to ensure
                // data safety in case of bugs. 
                try 
                {
                    EncryptedBinaryFile ebf = new EncryptedBinaryFile(s_cacheFilePath);
                    // The loaded bytes are kept in ed because the unsupported-format branch
                    // unprotects them directly instead of rereading the file.
                    byte[] ed = ebf.Load(true);

                    if (ebf.UsesSupportedEncryption == true)
                    {
                        return ebf.DecryptContent(
                                    true, 
                                    ENCRYPTION_FLAGS,
                                    DecryptionOptionsHolder.DecryptionSettings);
                    }
                    else
                    {
                        // A file that is not in the supported format is treated as a DPAPI blob
                        // bound to the current user; if Unprotect throws, the outer catch logs it
                        // and the final fallback retries from the raw file bytes.
                        byte[] content = ProtectedData.Unprotect(
                                            ed,
                                            null,
                                            DataProtectionScope.CurrentUser); 

                        // A failed re-encryption is only logged and the decrypted content is still
                        // returned, so the read succeeds even when the upgrade does not.
                        try
                        {
                            Logger.Log("Token caching file contained no encryption so it will re-encrypted now!", Logger.Verbosity.DEFAULT);
                            ebf.EncryptContent(
                                    content, 
                                    ENCRYPTION_MODE,
                                    null,
                                    ENCRYPTION_FLAGS,
                                    EncryptionOptionsHolder.EncryptionSettings);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log(String.Format("Failed to encrypt the cache file: {0}", ex), Logger.Verbosity.DEFAULT);
                        }

                        return content;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log($"Caching system encountered exception while trying to access protected token caching file created by a previous version of the application: {ex}", Logger.Verbosity.DEFAULT);
                }

                // Reached only after the EncryptedBinaryFile path threw; if this DPAPI read also
                // throws, the exception leaves the method after the finally block restores the log
                // indent.
                return ProtectedData.Unprotect(
                            File.ReadAllBytes(s_cacheFilePath),
                            null,
                            DataProtectionScope.CurrentUser);     
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Finished reading the token cache", Logger.Verbosity.DEFAULT);
            }      
        }
        
        /// <summary>
        /// Writes the token cache content to the cache file
        /// </summary>
        private static void WriteToFile(byte[] msg)
        {
            Logger.Log("Writing the token cache to file", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {
                // On success the return skips the fallback, so the file holds either the
                // EncryptedBinaryFile form or a DPAPI blob, and ReadFromFile handles both.
                EncryptedBinaryFile ebf = new EncryptedBinaryFile(s_cacheFilePath);
                try
                {
                    ebf.EncryptContent(
                            msg, 
                            ENCRYPTION_MODE,
                            null,
                            ENCRYPTION_FLAGS,
                            EncryptionOptionsHolder.EncryptionSettings);
                    return;
                }
                catch(Exception ex)
                {
                    Logger.Log($"Failed to encrypt using supported encryption due to: {ex}", Logger.Verbosity.DEFAULT);
                }
                // The DPAPI fallback overwrites the whole file with the protected bytes.
                File.WriteAllBytes(s_cacheFilePath, ProtectedData.Protect(msg, null, DataProtectionScope.CurrentUser));
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Finished reading the token cache", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Before access notification
        /// </summary>
        /// <param name="args">Event arguments</param>
        public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            // Taking the static lock means a reload cannot interleave with a WriteToFile running
            // on another thread in this process.
            lock (s_fileLock)
            {
                args.TokenCache.DeserializeMsalV3(ReadFromFile());
            }
        }

        /// <summary>
        /// After access notification
        /// </summary>
        /// <param name="args">Event arguments</param>
        public static void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            // if the access operation resulted in a cache update
            if (args.HasStateChanged)
            {
                // When Remember is false, changes stay only in memory, and the next
                // BeforeAccessNotification loads whatever the file holds.
                if (Remember == true)
                {
                    Logger.Log("Caching tokens has been enabled. Persisting cache.", Logger.Verbosity.DEFAULT);
                    lock (s_fileLock)
                    {
                        WriteToFile(args.TokenCache.SerializeMsalV3());
                    }
                }
            }
        }

        /// <summary>
        /// Enable token cache serialization
        /// </summary>
        /// <param name="cache">Cache to enable serialization</param>
        internal static void RegisterCallbacks(ITokenCache cache)
        {
            // MSAL invokes these two delegates before and after each access to this cache, which
            // is what keeps the file and the in-memory cache in step.
            cache.SetBeforeAccess(BeforeAccessNotification);
            cache.SetAfterAccess(AfterAccessNotification);
        }

        /// <summary>
        /// Clear the cache
        /// </summary>
        public static bool Clear()
        {
            try
            {
                // Any exception from the delete is swallowed and reported as false; success
                // returns true.
                File.Delete(s_cacheFilePath);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }
    }
}
