/*
 * Persists an MSAL token cache to a file in the home folder, encrypted with DPAPI for the current
 * Windows user. EnableSerialization attaches two callbacks to a cache: before each access the file
 * is decrypted and loaded, and after an access that changed the cache it is written back only when
 * Remember is true. One lock serializes the callbacks' reads and writes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Identity.Client;

namespace QuameLor.Core.MSAL;

public static class MSALTokenCacheHelper
{
    public static readonly string CacheFilePath = Path.Combine(Util.GetHomeFolder(), Constants.APP_NAME_ETOKEN + "_msal.cache");
    private static readonly object FileLock = new object();

    /// <summary>
    /// False by default, so changed caches stay in memory and the file is never written until a
    /// caller sets this to true.
    /// </summary>
    public static bool Remember = false;

    public static void BeforeAccessNotification(TokenCacheNotificationArgs args)
    {
        lock (FileLock)
        {
            // CurrentUser scope means only the Windows user who wrote the file can decrypt it; a
            // missing file passes null instead of bytes.
            args.TokenCache.DeserializeMsalV3(File.Exists(CacheFilePath) ? ProtectedData.Unprotect(File.ReadAllBytes(CacheFilePath), null, DataProtectionScope.CurrentUser) : null);
        }
    }

    public static void AfterAccessNotification(TokenCacheNotificationArgs args)
    {
        // Skipping unchanged accesses avoids rewriting the file after every read.
        if (!args.HasStateChanged)
        {
            return;
        }

        if (!Remember)
        {
            return;
        }

        lock (FileLock)
        {
            File.WriteAllBytes(CacheFilePath, ProtectedData.Protect(args.TokenCache.SerializeMsalV3(), null, DataProtectionScope.CurrentUser));
        }
    }

    /// <summary>
    /// Must run before the client uses the cache, or the file is never loaded or saved.
    /// </summary>
    internal static void EnableSerialization(ITokenCache tokenCache) 
    {
        tokenCache.SetBeforeAccess(BeforeAccessNotification);
        tokenCache.SetAfterAccess(AfterAccessNotification);
    }

    /// <summary>
    /// Returns false only if deletion throws; File.Delete does not throw for a missing file in an
    /// existing folder, so an absent cache still yields true.
    /// </summary>
    public static bool Clear()
    {
        try
        {
            File.Delete(CacheFilePath);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
} 
