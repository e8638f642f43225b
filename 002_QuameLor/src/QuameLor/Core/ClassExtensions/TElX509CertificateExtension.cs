/*
 * Extension methods on TElX509Certificate that classify a certificate, read its Windows
 * key-provider data through CryptoAPI and CNG interop, and check whether it is revoked. Hardware
 * detection starts in IsOnHardware. It consults the per-certificate cache in Common.HWCertsInfo,
 * then the .NET CSP key info, and falls back to the native provider query or to matching registry
 * provider names. For revocation, CheckRevocationPseudoAsync runs CheckRevocation on a background
 * thread while pumping UI messages. CheckRevocation then uses either the HSM web service or
 * SBBCertificateValidatorEx, whose event handlers set proxy, User-Agent and socket timeout and
 * record CRL download times in MyCRLAgeInfo for later pruning. PKCS11Label carries an "hsm:" or
 * "sbt:" prefixed alias, which CreateCertificateID prefers over the SHA1 thumbprint.
 */
using QuameLor.Core.Cache;
using QuameLor.Core.HSM;
using QuameLor.Core.HSMService;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.Subclasses;
using QuameLor.Core.Test;
using Microsoft.Win32;
using SBX509;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
    /// <summary>
    /// All methods are static extensions; the only mutable field here is the lock object, while
    /// cached verdicts, settings and CRL ages live in Common, RegistrySettings, MyCRLAgeInfo and
    /// SBBCacheCertStorageWrapper.
    /// </summary>
    public static class TElX509CertificateExtension
    {
        /// <summary>
        /// Defines URL prefix for a HSM native CSP certificate.
        /// </summary>
        /// <remarks>TElX509Certificate.PKCS11Label</remarks>
        public const string HSM_PREFIX = "hsm:";
        /// <summary>
        /// Marks a label written by SetSBTAlias; IsFromSBT and GetSBTAlias test for it, and
        /// CreateCertificateID returns the whole prefixed label as the certificate ID.
        /// </summary>
        public const string SBT_PREFIX = "sbt:";
        /// <summary>
        /// Fallback in seconds used wherever the configured revocation timeout is not positive;
        /// callers multiply by 1000 for millisecond timeouts, so a configured 0 becomes 20 s and
        /// then 20000 ms.
        /// </summary>
        private const int REVOCATION_CHECK_TIMEOUT_DEFAULT_SEC = 20;
        /// <summary>
        /// Bit tested in the verificationResult filled by Validate; it counts as revoked only
        /// together with a cvInvalid validity.
        /// </summary>
        private const int VALIDITY_REASON_REVOKED = 2;
        /// <summary>
        /// Bit tested in cert.Extensions.Included by HasDigitalSignatureKeyUsage before the
        /// KeyUsage object is read.
        /// </summary>
        private const int EXTENSION_KEY_USAGE = 4;
        /// <summary>
        /// Bit tested in cert.Extensions.Included by HasDocumentSigningExtendedKeyUsage before the
        /// ExtendedKeyUsage object is read.
        /// </summary>
        private const int EXTENSION_EXTENDED_KEY_USAGE = 2048;

        /// <summary>
        /// Held only around the IsOnHardware_Native fallback inside IsOnHardware, so concurrent
        /// callers run that native provider query one at a time.
        /// </summary>
        private static readonly object _IsOnHardware_Lock = new object();

        /// <summary>
        /// Determines whether the certificate is stored on a token card.
        /// </summary>
        public static bool IsOnHardware(this TElX509Certificate cert, out bool canceled)
        {
            // The Indent here is paired with the Unindent in the finally block, so every exit,
            // including the cached early return, restores the log indentation.
            Logger.Log("TElX509Certificate.IsOnHardware " + TElX509CertificateExtension.GetSerialNumberAsHexString(cert, true) + "…");
            Logger.Indent();
            bool onHardware = false;
            // Stays false unless the catch path sees the specific cancel HRESULT from the key
            // access.
            canceled = false;
            try
            {
                if (cert != null)
                {
                    bool cachedOnHardware;
                    string serial;
                    // A non-null cached verdict is returned at once, skipping conversion and
                    // provider queries. Only paths that reach the Set call at the end store a
                    // verdict; the no-conversion, no-private-key and cancel returns do not, so
                    // those certificates are examined again on the next call.
                    bool? cachedVerdict = Common.HWCertsInfo.GetForCertID(cert);
                    cachedOnHardware = cachedVerdict.GetValueOrDefault();
                    if (cachedVerdict.HasValue)
                    {
                        return cachedOnHardware;
                    }
                    // Dash-separated hex used only in log lines; for example serial bytes 01 A2
                    // appear as "01-A2".
                    serial = BitConverter.ToString(cert.SerialNumber);
                    try
                    {
                        // Failures in the conversion or in reading PrivateKey below go to the
                        // catch, which tries registry and native detection instead.
                        X509Certificate2 cert2 = cert.ToX509Certificate2(true);
                        if (cert2 == null)
                        {
                            Logger.Log("IsKeyProtected: conversion to .NET cert failed, " + serial, Logger.Verbosity.DEFAULT);
                            return onHardware;
                        }
                        else if (cert2.PrivateKey == null)
                        {
                            Logger.Log("IsKeyProtected: certificate has no private key, " + serial, Logger.Verbosity.DEFAULT);
                            return onHardware;
                        }
                        // Only DSA and RSA CryptoServiceProvider keys expose CspKeyContainerInfo;
                        // any other key type leaves it null, so onHardware stays false without an
                        // exception and that false is cached.
                        CspKeyContainerInfo cspKeyContainerInfo = (cert2.PrivateKey as DSACryptoServiceProvider)?.CspKeyContainerInfo ?? (cert2.PrivateKey as RSACryptoServiceProvider)?.CspKeyContainerInfo ?? null;
                        // The verdict is the provider's HardwareDevice flag for the key container.
                        onHardware = (cspKeyContainerInfo != null && cspKeyContainerInfo.HardwareDevice);
                    }
                    catch (Exception exception)
                    {
                        // From here the .NET route has failed; the result depends on the HRESULT,
                        // the special mode and the NativeHWCertCheck setting.
                        Logger.Log("IsOnHardware failed, " + serial + ", " + Util.TrimEndingNewline(exception.Message) + ", using only registry provider info…");
                        // Read before the branching so that the detail log and the last-resort
                        // provider-name check both use the same registry data.
                        ProviderInfo providerInfoFromRegistry = TElX509CertificateExtension.GetCryptoProviderInfoFromRegistry(cert);
                        Logger.Log(string.Format("IsOnHardware: Detail: {0}, {1}", serial, providerInfoFromRegistry.Name, providerInfoFromRegistry.Type, providerInfoFromRegistry.DLL));
                        // The HRESULT is compared as unsigned; a match with this code is treated
                        // as a user cancel, reported through the out parameter, and returned
                        // without caching.
                        uint hresult = (uint)Marshal.GetHRForException(exception);
                        canceled = (hresult == 2148532334U);
                        if (canceled)
                        {
                            onHardware = false;
                            return onHardware;
                        }
                        else if (Common.SpecMode == SpecialMode.VELDAREN)
                        {
                            Logger.LogExceptionDetails(exception);
                            if (Marshal.GetHRForException(exception) == -2146893813)
                            {
                                Veldaren.LogCertUtil();
                            }
                        }
                        else if (RegistrySettings.NativeHWCertCheck)
                        {
                            lock (_IsOnHardware_Lock)
                            {
                                try
                                {
                                    onHardware = cert.IsOnHardware_Native();
                                }
                                catch (Exception)
                                {
                                    Logger.Log("IsOnHardware: IsOnHardware_Native() failed, fallbacking to IsOnHardware_ProviderName() (" + serial + ", missing HW CSP, limited detection)");
                                    onHardware = providerInfoFromRegistry.HasNameOfKnownHardwareProvider();
                                }
                            }
                        }

                    }
                    // Stores the verdict, including a false that came from failed detection, so
                    // later calls answer from the cache.
                    Common.HWCertsInfo.Set(cert, onHardware);
                }
                // A null certificate reaches this line with false and nothing is cached for it.
                return onHardware;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(string.Format("TElX509Certificate.IsOnHardware {0} END: onHW:{1}, canceled:{2}", cert.GetSerialNumberAsHexString(true), onHardware, canceled));
            }
        }

        /// <summary>
        /// Determines whether the certificate is stored on a token card.
        /// </summary>
        public static bool IsOnHardware_Native(this TElX509Certificate cert)
        {
            // Reads the CRYPT_KEY_PROV_INFO stored on the certificate context and opens that
            // provider, first through CryptoAPI and, if that fails, through CNG. The low bit of
            // the value read from the provider is the verdict. Errors are logged and rethrown, so
            // IsOnHardware's fallback can take over.
            Logger.Log("TElX509Certificate.IsOnHardware_Native " + TElX509CertificateExtension.GetSerialNumberAsHexString(cert, true) + "…");
            Logger.Indent();
            IntPtr buffer = IntPtr.Zero;
            IntPtr cspContext = IntPtr.Zero;
            IntPtr cngProvider = IntPtr.Zero;
            bool onHardware = false;  // vysledek, dostupny pro HSM
            uint dataLength = 0;
            bool propertyRead = false;  // <- TRUE jakmile se cert prectene
            byte[] propertyValue = null;
            try
            {
                // Without a native context handle there is no provider info to read; the finally
                // block still logs the END line.
                if (cert == null || cert.CertHandle == IntPtr.Zero)
                {
                    return false;
                }
                string serial = BitConverter.ToString(cert.SerialNumber);

                // Two-call pattern: the first call, with a null buffer, only writes the needed
                // size into dataLength; the second call fills the allocated buffer.
                if (Native.CertGetCertificateContextProperty(cert.CertHandle, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, IntPtr.Zero, ref dataLength))
                {
                    // Sized from the first call; the finally block frees it.
                    buffer = Marshal.AllocHGlobal((int)dataLength);
                    if (Native.CertGetCertificateContextProperty(cert.CertHandle, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, buffer, ref dataLength))
                    {
                        Native.CRYPT_KEY_PROV_INFO cryptKeyProvInfo = (Native.CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(buffer, typeof(Native.CRYPT_KEY_PROV_INFO));
                        // Opens the key's provider using the container, provider name and provider
                        // type taken from the certificate property, with no flags.
                        if (Native.CryptAcquireContext(ref cspContext, cryptKeyProvInfo.pwszContainerName, cryptKeyProvInfo.pwszProvName, (uint)cryptKeyProvInfo.dwProvType, 0U))
                        {
                            // This first call only queries the length into dataLength. Its return value
                            // is not checked, but a zero length is.
                            bool result = Native.CryptGetProvParam(cspContext, 3U, propertyValue, ref dataLength, 0U);
                            // An Error thrown here is logged by the catch below and rethrown to
                            // the caller.
                            if (dataLength == 0U)
                            {
                                throw new Error("CryptGetProvParam length query failed, " + serial);
                            }
                            // Allocated at the size the length query reported, then filled by the
                            // second call.
                            propertyValue = new byte[(int)dataLength];
                            if (!Native.CryptGetProvParam(cspContext, 3U, propertyValue, ref dataLength, 0U))
                            {
                                throw new Error(string.Format("CryptGetProvParam failed, {0}, GLE:{1}", serial, Marshal.GetLastWin32Error()));
                            }
                            propertyRead = true;
                            Logger.Log("KP_CERTIFICATE result:" + Util.BytesToHex(propertyValue, true));
                        }
                        else
                        {
                            // When CryptoAPI cannot open the container, its last error is logged
                            // and the same provider name is opened through CNG.
                            Logger.Log(string.Format("{0} - CryptAcquireContext GLE:{1}", serial, Marshal.GetLastWin32Error()));
                            // The handle is released in the finally block with NCryptFreeObject.
                            Native.SECURITY_STATUS securityStatus = Native.NCryptOpenStorageProvider(out cngProvider, cryptKeyProvInfo.pwszProvName, 0);

                            if (securityStatus != Native.SECURITY_STATUS.ERROR_SUCCESS)
                            {
                                throw new Error(string.Format("{0} - NCryptOpenStorageProvider failed with status {1}", serial, securityStatus));
                            }
                            int pcbResult = 0;
                            // Length query in the same two-call style: a zero size is passed, so
                            // only pcbResult is expected to change, and a zero pcbResult is an
                            // error.
                            securityStatus = Native.NCryptGetProperty(cngProvider, "Smart Card SmartCardKeyProp_AuthKeyResult", buffer, 0, ref pcbResult, 0);
                            if (pcbResult == 0)
                            {
                                throw new Error("NCryptGetProperty length querry failed, " + serial);
                            }
                            // Allocates pcbResult bytes for the property value; the finally block
                            // frees whatever the buffer variable holds.
                            buffer = Marshal.AllocHGlobal(pcbResult);
                            securityStatus = Native.NCryptGetProperty(cngProvider, "Smart Card SmartCardKeyProp_AuthKeyResult", buffer, pcbResult, ref pcbResult, 0);
                            if (securityStatus != Native.SECURITY_STATUS.ERROR_SUCCESS)
                            {
                                throw new Error(string.Format("NCryptGetProperty failed, {0}, {1}", serial, securityStatus));
                            }
                            // Only a quarter of the reported size is copied; for example, a
                            // pcbResult of 8 gives a 2-byte propertyValue.
                            int length = (int)(pcbResult / 4L);
                            propertyValue = new byte[length];
                            Marshal.Copy(buffer, propertyValue, 0, length);
                            propertyRead = true;
                            Logger.Log(string.Format("cngKeyStatus length {0} result:{1}", length, Util.BytesToHex(propertyValue, true)));
                        }
                    }
                }
                // propertyRead is set only after a successful read, so an early failure or an empty
                // buffer keeps the result false.
                if (propertyRead && propertyValue != null)
                {
                    if (propertyValue.Length != 0)
                    {
                        // Only the low bit of the value returned by Util.BytesToLongBE matters: a
                        // value of 3 gives true and a value of 2 gives false.
                        long rawResult = Util.BytesToLongBE(ref propertyValue);
                        Logger.Log(string.Format("resultRaw: {0}", rawResult));
                        onHardware = ((rawResult & 1L) != 0L);
                        Logger.Log(string.Format("resultRaw: signCapable:{1} {0}", serial, onHardware));
                    }
                }
                return onHardware;
            }
            catch (Exception exception)
            {
                // Both branches log the message alone; the rethrow keeps the original exception
                // and stack for the caller.
                Error error = exception as Error;
                if (error != null)
                {
                    Logger.Log("IsOnHardware_Native: " + error.Message);
                }
                else if (exception != null)
                {
                    Logger.Log("IsOnHardware_Native: " + exception.Message);
                }
                throw;
            }
            finally
            {
                // Each handle is checked against zero, so after a partial failure only the handles
                // actually acquired are released.
                if (cspContext != IntPtr.Zero)
                {
                    Native.CryptReleaseContext(cspContext, 0U);
                }
                if (cngProvider != IntPtr.Zero)
                {
                    Native.NCryptFreeObject(cngProvider);
                }
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
                Logger.Unindent();
                Logger.Log(string.Format("TElX509Certificate.IsOnHardware_Native END: {0}", onHardware));
            }
        }

        /// <summary>
        /// Determines whether the certificate is stored on a token card.
        /// </summary>
        public static bool IsOnHardware_ProviderName(this TElX509Certificate cert)
        {
            // Registry-only detection that never opens the key; it is the same check IsOnHardware
            // uses as its last resort.
            return cert.GetCryptoProviderInfoFromRegistry().HasNameOfKnownHardwareProvider();
        }

        /// <summary>
        /// Determine whether the certificate is PIN-protected.
        /// </summary>
        public static bool IsKeyProtected(this TElX509Certificate cert, bool allowFallback)
        {
            // Decides whether using the private key needs user interaction: the CNG UI policy is
            // checked first, then, if allowFallback is set, the CSP Protected flag. The "fatal"
            // rethrows below are caught by the outer handler of this method, which logs them and
            // returns the current isProtected, so callers get a bool rather than an exception.
            Logger.Log("TElX509Certificate.IsKeyProtected…");
            Logger.Indent();
            bool isProtected = false;
            // Stays empty for a null certificate; the failure log passes it through
            // StringValueOrNullStr.
            string serial = "";
            try
            {
                if (cert != null)
                {
                    serial = BitConverter.ToString(cert.SerialNumber);

                    X509Certificate2 cert2 = cert.ToX509Certificate2(true);
                    if (cert2 == null)
                    {
                        Logger.Log("IsKeyProtected: conversion to .NET cert failed, " + serial, Logger.Verbosity.DEFAULT);
                        return isProtected;
                    }
                    else if (cert2.PrivateKey == null)
                    {
                        Logger.Log("IsKeyProtected: certificate has no private key, " + serial, Logger.Verbosity.DEFAULT);
                        return isProtected;
                    }
                    
                    // A key of any other type leaves this null. The member access in the CNG block
                    // then throws an exception that is not a CryptographicException, so it skips
                    // the fallback and ends in the outer handler with false.
                    CspKeyContainerInfo cspKeyContainerInfo = null;
                    if ((cert2.PrivateKey as DSACryptoServiceProvider) != null)
                    {
                        cspKeyContainerInfo = ((DSACryptoServiceProvider)cert2.PrivateKey).CspKeyContainerInfo;
                    }
                    else if ((cert2.PrivateKey as RSACryptoServiceProvider) != null)
                    {
                        cspKeyContainerInfo = ((RSACryptoServiceProvider)cert2.PrivateKey).CspKeyContainerInfo;
                    }

                    try
                    {
                        // A machine-store container must be opened with the MachineKey option, or
                        // CNG looks in the user's key store instead.
                        var cngkeyOpenOptions = cspKeyContainerInfo.MachineKeyStore ? CngKeyOpenOptions.MachineKey : CngKeyOpenOptions.None;
                        CngProvider cngProvider = new CngProvider(cspKeyContainerInfo.ProviderName);
                        using (var cngKey = CngKey.Open(cspKeyContainerInfo.KeyContainerName, cngProvider, cngkeyOpenOptions))
                        {
                            // Any protection level other than None counts as protected, for
                            // example ProtectOnly or ForceHighProtection.
                            isProtected = cngKey.UIPolicy.ProtectionLevel != CngUIProtectionLevels.None;
                            return isProtected;
                        }
                    }
                    catch (CryptographicException ex)
                    {
                        // Without permission to fall back, the CNG failure ends the check; the
                        // outer handler then logs it and false is returned.
                        if (!allowFallback)
                        {
                            Logger.Log("CreateCngKey failed " + ex.Message + ", fatal", Logger.Verbosity.DEFAULT);
                            throw;
                        }
                        Logger.Log("CreateCngKey failed " + ex.Message + ", falling back to CSP CspParameters …", Logger.Verbosity.DEFAULT);
                    }

                    try
                    {
                        // Get info from CSP provider (pre-Vista)
                        var cspParams = new CspParameters()
                        {
                            KeyContainerName = cspKeyContainerInfo.KeyContainerName,
                            KeyNumber = (int)cspKeyContainerInfo.KeyNumber,
                            ProviderType = cspKeyContainerInfo.ProviderType,
                            ProviderName = cspKeyContainerInfo.ProviderName,
                            Flags = CspProviderFlags.UseExistingKey | CspProviderFlags.NoPrompt // Initialize CspParameters
                        };
                        // Mirrors the MachineKey choice of the CNG path, so the same container
                        // scope is searched.
                        if (cspKeyContainerInfo.MachineKeyStore)
                            cspParams.Flags |= CspProviderFlags.UseMachineKeyStore;

                        // Reopens the container with the same algorithm class as the original key
                        // so that its CspKeyContainerInfo can be read.
                        if (cert2.PrivateKey as RSACryptoServiceProvider != null)
                        {
                            using (var rsaCsp = new RSACryptoServiceProvider(cspParams)) // Send CspParameters to Provider
                                isProtected = rsaCsp.CspKeyContainerInfo.Protected;
                        }
                        else if (cert2.PrivateKey as DSACryptoServiceProvider != null)
                        {
                            using (var dsaCsp = new DSACryptoServiceProvider(cspParams)) // Send CspParameters to Provider
                                isProtected = dsaCsp.CspKeyContainerInfo.Protected;
                        }
                    }
                    catch (CryptographicException ex)
                    {
                        // A silent-context failure means the provider wanted to show UI but was
                        // forbidden, so the key is treated as protected; any other code ends the
                        // check with false via the outer handler.
                        if (Marshal.GetHRForException(ex) == unchecked((int)0x80090022) /*NTE_SILENT_CONTEXT*/)
                        {
                            // this can happen when server runns from command line (as batch job) when the 
                            // key is registered with prompt to show user interface. 
                            isProtected = true;
                        }
                        else
                        {
                            Logger.Log("CspParameters failed, fatal", Logger.Verbosity.DEFAULT);
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("IsKeyProtected failed, " + Util.StringValueOrNullStr(serial) + ", " + ex.Message);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("TElX509Certificate.IsKeyProtected END: " + isProtected);
            }

            return isProtected;
        }

        /// <summary>
        /// Determine whether the certificate can be used on a QSCD (Qualified Signature Creation Device).
        /// </summary>
        public static bool IsQualifiedOnQSCD(this TElX509Certificate cert)
        {
            // True only when QC statements exist, EuQcCompliance is set and EuQcSSCD is set; any
            // missing piece gives false.
            if (cert.Extensions?.QualifiedStatements != null)
            {
                if (cert.Extensions.QualifiedStatements.EuQcCompliance)
                {
                    return cert.Extensions.QualifiedStatements.EuQcSSCD;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Determine whether the certificate has a KeyUsage that allows it to be used for digital signature.
        /// </summary>
        /// <param name="cert">Cert.</param>
        public static bool CanBeUsedForDigitalSignature(this TElX509Certificate cert)
        {
            // A null certificate, missing extensions or missing KeyUsage all give false.
            if (cert?.Extensions?.KeyUsage != null)
            {
                return cert.Extensions.KeyUsage.DigitalSignature;
            }
            return false;
        }

        /// <summary>
        /// Set cert.PKCS11Label so that we can, later, on SBT->X509 interop, determine proper token cert/key providers.
        /// </summary>
        /// <param name="cert">Cert.</param>
        public static void SetNativeHSMAlias(this TElX509Certificate cert, string alias)
        {
            // Overwrites any earlier label, including an "sbt:" one; for example, alias "key1"
            // becomes "hsm:key1".
            cert.PKCS11Label = HSM_PREFIX + alias;
        }

        /// <summary>
        /// Is the certificate from a native HSM CSP?
        /// </summary>
        /// <param name="cert">Cert.</param>
        public static bool IsFromNativeHSM(this TElX509Certificate cert)
        {
            // A null label gives false; only a label beginning with the HSM prefix counts.
            var pkcs11Label = cert.PKCS11Label;

            if (pkcs11Label != null)
            {
                return pkcs11Label.StartsWith(HSM_PREFIX);
            }
            return false;
        }

        /// <summary>
        /// Is the certificate from eToken?
        /// </summary>
        /// <param name="cert">Cert.</param>
        public static bool IsFromEToken(this TElX509Certificate cert)
        {
            try
            {
                // Any exception from reading the provider name or from the provider test is logged
                // and treated as false.
                return Util.IsETokenProvider(cert.GetCryptoProviderName());
            }
            catch (Exception ex)
            {
                Logger.Log("IsFromEToken failed for " + cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg) + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Extract interop alias from cert.PKCS11Label while addressing both forms, with/without prefix.
        /// </summary>
        /// <returns>Interop alias (maybe with or without HSM prefix) or if none, empty string. Note that null is never returned.</returns>
        /// <param name="cert">Cert.</param>
        /// <param name="keepHSMPrefix">If set to <c>true</c> keep hsm prefix.</param>
        public static string GetNativeHSMAlias(this TElX509Certificate cert, bool keepHSMPrefix = false)
        {
            // Returns an empty string for a null label or one without the HSM prefix.
            var pkcs11Label = cert.PKCS11Label;

            if (pkcs11Label != null)
            {
                if (pkcs11Label.StartsWith(HSM_PREFIX))
                {
                    // For label "hsm:key1", keepHSMPrefix true returns "hsm:key1" and false
                    // returns "key1".
                    return keepHSMPrefix ? pkcs11Label : pkcs11Label.Replace(HSM_PREFIX, string.Empty);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Is the certificate from a secure blackbox technology (sbt) CSP?
        /// </summary>
        /// <param name="cert">Cert.</param>
        public static bool IsFromSBT(this TElX509Certificate cert)
        {
            // Same test as IsFromNativeHSM but for the SBT prefix; a null label gives false.
            var pkcs11Label = cert.PKCS11Label;

            if (pkcs11Label != null)
            {
                return pkcs11Label.StartsWith(SBT_PREFIX);
            }
            return false;
        }

        // new security device handling, based on SBT alias

        public static void SetSBTAlias(this TElX509Certificate cert, string alias)
        {
            // Overwrites any earlier label, including an "hsm:" one; for example, alias "slot2"
            // becomes "sbt:slot2".
            cert.PKCS11Label = SBT_PREFIX + alias;
        }

        /// <summary>
        /// Mirrors GetNativeHSMAlias for the SBT prefix: "sbt:slot2" gives "slot2", or the whole
        /// label when keepSBTPrefix is true, and an empty string otherwise.
        /// </summary>
        public static string GetSBTAlias(this TElX509Certificate cert, bool keepSBTPrefix)
        {
            var pkcs11Label = cert.PKCS11Label;

            if (pkcs11Label != null)
            {
                if (pkcs11Label.StartsWith(SBT_PREFIX))
                {
                    return keepSBTPrefix ? pkcs11Label : pkcs11Label.Replace(SBT_PREFIX, string.Empty);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs the revocation check on a background thread while keeping the caller's UI responsive.
        /// </summary>
        /// <returns>Revocation result, or nil if the user canceled.</returns>
        public static CertRevocationCheckResult CheckRevocationPseudoAsync(this TElX509Certificate cert, IWin32Window caller)
        {
            // Blocks the caller but sleeps in 100 ms steps and calls Application.DoEvents, so the
            // window keeps processing messages while CheckRevocation runs on a new thread. It
            // returns null when canceled, when the thread ends without a result, or when
            // CheckRevocation itself returns null.
            Logger.Log("CheckRevocation: start…");
            Logger.Indent();
            // The token is cancelled only from the wait dialog's cancel callback; a plain Form
            // offers no way to cancel.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = cancellationTokenSource.Token;

            Thread backgroundThread;
            FormWithWait formWithWait = caller as FormWithWait;
            if (formWithWait != null)
            {
                // The callback cancels the token; the polling loop below sees this and aborts the
                // worker.
                formWithWait.BeginWaiting(Resources.Message_Wait_RevocationCheck, true, () =>
                {
                    Logger.Log("CheckRevocation: BeginWaiting progress cancel triggered");
                    cancellationTokenSource.Cancel();
                    return true; 
                });
            }
            else
            {
                // Only the cursor changes for a plain Form; any other IWin32Window gets no visual
                // feedback.
                Form form = caller as Form;
                if (form != null)
                {
                    form.Cursor = Cursors.WaitCursor;
                }
            }
            // Carries the certificate to the worker and the result back; the worker sets it
            // through FinishWithResult while this thread polls Finished.
            RevocationCheckThreadData checkThreadData = new RevocationCheckThreadData(cert);
            backgroundThread = new Thread(delegate (object obj)
            {
                RevocationCheckThreadData threadData;
                if ((threadData = obj as RevocationCheckThreadData) != null)
                {
                    // CheckRevocation turns most exceptions into a result object itself, so the
                    // worker normally finishes with a non-null result unless the mode is Disabled
                    // or login was skipped.
                    threadData.FinishWithResult(TElX509CertificateExtension.CheckRevocation(threadData.Certificate));
                }
            } );
            backgroundThread.Start(checkThreadData);
            int counter = 0;
            // The loop ends as soon as the thread dies, the result is marked finished, or
            // cancellation is requested.
            while (backgroundThread.IsAlive && !(checkThreadData.Finished) && !(token.IsCancellationRequested))
            {
                Thread.Sleep(100);
                Application.DoEvents();
                // Heartbeat log every 100 iterations, that is about every 10 seconds of 100 ms
                // sleeps plus message pumping.
                if (++counter % 100 == 0)
                {
                    Logger.Log(string.Format("CheckRevocation: loop: IsAlive:{0}, ThreadState:{1}, Finished:{2}, IsCancellationRequested:{3} ", 
                        backgroundThread.IsAlive, backgroundThread.ThreadState, checkThreadData.Finished, token.IsCancellationRequested));
                }
                if (token.IsCancellationRequested)
                {
                    Logger.Log("CheckRevocation: cancel detected");
                    // After the abort, the loop condition sees the cancellation and exits; Result
                    // keeps whatever was set, which is normally null.
                    backgroundThread.Abort();
                }
            }
            Logger.Log(string.Format("CheckRevocation: finished: IsAlive:{0}, ThreadState:{1}, Finished:{2}, IsCancellationRequested:{3} ",
                backgroundThread.IsAlive, backgroundThread.ThreadState, checkThreadData.Finished, token.IsCancellationRequested));

            // Undoes the UI setup made before the worker started, using the same
            // FormWithWait-then-Form choice.
            if (caller as FormWithWait != null)
            {
                (caller as FormWithWait).EndWaiting();
            }
            else if (caller as Form != null)
            {
                (caller as Form).Cursor = Cursors.Default;
            }

            Logger.Unindent();
            Logger.Log(string.Format("CheckRevocation: END, result:{0} ", checkThreadData.Result?.Revoked ?? false));
            // Callers must handle null; IsRevokedPseudoAsync turns it into "not revoked".
            return checkThreadData.Result;
        }

        /// <summary>
        /// Runs the revocation check pseudo-asynchronously and tells whether the certificate is revoked.
        /// </summary>
        public static bool IsRevokedPseudoAsync(this TElX509Certificate cert, IWin32Window caller)
        {
            // A null result from cancel, the Disabled mode or a skipped login counts as not
            // revoked.
            return CheckRevocationPseudoAsync(cert, caller)?.Revoked ?? false;
        }

        /// <summary>
        /// Uses TElCertificateValidator to check the revocation list located on a registered revocation service.
        /// </summary>
        public static CertRevocationCheckResult CheckRevocation(this TElX509Certificate cert)
        {
            // Picks the validator from RevocationCheckMode: Disabled returns null, LansaTro uses
            // the HSM web service, and any other mode uses the SB validator. For a revoked
            // certificate that IsFromEToken reports, a "chainRebuild" property is then sent to the
            // HSM web service, but the returned result is still the SB validator's. Exceptions
            // become a CertRevocationCheckResult(false, true, true).
            Logger.Log("TElX509Certificate.CheckRevocation " + Util.StringValueOrNullStr(TElX509CertificateExtension.GetSerialNumberAsHexString(cert, true)) + "…");
            Logger.Indent();
            CertRevocationCheckResult result = null;
            try
            {
                Logger.Log(string.Format("TElX509Certificate.CheckRevocation: RevocationCheckMode {0}", RegistrySettings.DocumentSignatures.RevocationCheckMode));


                if (RegistrySettings.DocumentSignatures.RevocationCheckMode == RegistrySettings.eRevocationCheckMode.Disabled)
                {
                    Logger.Log("TElX509Certificate.CheckRevocation: skipping per config");
                }
                else if (RegistrySettings.DocumentSignatures.RevocationCheckMode == RegistrySettings.eRevocationCheckMode.LansaTro)
                {
                    // Any exception from the web service call is caught below and turned into the
                    // error result.
                    result = Real_GetCertRevocationWithLansatroValidator(cert);
                }
                else
                {
                    // Exceptions from this validator are not caught by the inner block; they reach
                    // the outer handler and produce the error result.
                    result = Real_GetCertRevocationWithSBBCertificateValidator(cert);

                    try
                    {
                        if (result.Revoked)
                        {
                            if (cert.IsFromEToken())
                            {
                                Logger.Log("TElX509Certificate.CheckRevocation: found cert from eToken that has been revoked => retry check with lansaTro", Logger.Verbosity.DEFAULT);
                                // At values of 2 and above no web service call is made and the SB
                                // result is returned unchanged.
                                if (RegistrySettings.DisabledWebServices >= 2)
                                {
                                    Logger.Log("TElX509Certificate.CheckRevocation: not retrying, web services disabled in settings", Logger.Verbosity.DEFAULT);
                                    return result;
                                }
                                // Creates the shared service on demand; the LansaTro path does the
                                // same, so whichever runs first initialises Common.HSMService.
                                if (Common.HSMService == null)
                                {
                                    Common.HSMService = new HSMWebServiceEx(Common.UserData);
                                }

                                if (!Common.HSMService.Available)
                                {
                                    Logger.Log("TElX509Certificate.CheckRevocation: not retrying, HSM Webservice not available", Logger.Verbosity.DEFAULT);
                                    return result;
                                }

                                Logger.Log("TElX509Certificate.CheckRevocation: retryig with registered HSMWebservice validator…", Logger.Verbosity.DEFAULT);

                                // Looks up the container by SHA1 in the system store; an empty or
                                // whitespace name skips the report.
                                var containerName = cert.GetContainerName();
                                if (string.IsNullOrWhiteSpace(containerName))
                                {
                                    Logger.Log("containerName unknown, exiting", Logger.Verbosity.DEFAULT);
                                    return result;
                                }

                                Logger.Log("Report HSMweb that the token cert needs chain rebuilding (at next signing)…", Logger.Verbosity.DEFAULT);
                                int status;
                                string resultMessage;
                                // A status of 0 means the property was set; any other status is
                                // only logged.
                                status = Common.HSMService.SetCertificateProperty(containerName, null, "chainRebuild", "", out resultMessage);
                                if (status == 0)
                                {
                                    Logger.Log("Action succeeded", Logger.Verbosity.DEFAULT);
                                }
                                else
                                {
                                    Logger.Log(string.Format("Action failed, status:{0}, resultMessage:{1}", status, Util.StringValueOrNullStr(resultMessage)), Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the follow-up is logged and the SB validator's result is
                        // still returned.
                        Logger.Log("TElX509Certificate.CheckRevocation: eToken cert 2ND CHANCE CHECK FAILED, continuing: " + ex, Logger.Verbosity.DEFAULT);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("ERROR " + ex.ToString(), Logger.Verbosity.DEFAULT);
                // The same argument triple that the web-service path returns for its error cases.
                result = new CertRevocationCheckResult(false, true, true);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(string.Format("TElX509Certificate.CheckRevocation: END, revoked:{0}", result?.Revoked ?? false));
            }
            return result;
        }

        /// <summary>
        /// Returns the CRL number of the provided CRL, or 0 if it has none.
        /// </summary>
        /// <param name="crl">CRL; can be null.</param>
        private static int GetCrlNumber(SBCRL.TElCertificateRevocationList crl)
        {
            // Returns 0 when the CRL, its extensions or its CRLNumber extension is missing.
            int crlNumber = 0;
            if (crl?.Extensions?.CRLNumber != null)
            {
                crlNumber = crl.Extensions.CRLNumber.Number;
            }

            return crlNumber;
        }

        /// <summary>
        /// Uses SBBCertificateValidatorEx to check the revocation list located on a registered revocation service.
        /// </summary>
        private static CertRevocationCheckResult Real_GetCertRevocationWithSBBCertificateValidator(TElX509Certificate cert)
        {
            // Registers the HTTP and LDAP retriever factories and configures the validator's
            // timeout and event handlers. It then prunes CRLs in the global cache that are older
            // than the configured lifetime, validates, and wraps the validator in the result.
            // Exceptions propagate to CheckRevocation, which turns them into an error result.
            Logger.Log("Real_GetCertRevocationWithSBBCertificateValidator " + Util.StringValueOrNullStr(cert?.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg)) + "…");
            Logger.Indent();
            SBBCertificateValidatorEx certificateValidator = null;
            TSBCertificateValidity validity = TSBCertificateValidity.cvOk;
            int verificationResult = 0;    
            try
            {
                // signature verification factories, need to perform even on HWcert
                SBHTTPCRL.__Global.RegisterHTTPCRLRetrieverFactory();
                // Registered alongside the HTTP factory, so CRLs and certificates at LDAP
                // locations can be fetched as well.
                SBLDAPCRL.__Global.RegisterLDAPCRLRetrieverFactory();
                SBLDAPCertRetriever.__Global.RegisterLDAPCertificateRetrieverFactory();

                // Online mode, so the validator can contact CRL and OCSP locations over the
                // network.
                certificateValidator = new SBBCertificateValidatorEx
                {
                    OfflineMode = false,
                };

                {
                    // Tag carries the timeout in seconds to the OnBefore handlers, which read it
                    // back and multiply by 1000; a configured 0 or a negative value gives 20 s,
                    // then 20000 ms.
                    int timeOut = RegistrySettings.GetRevocationCheckTimeout(out _);

                    certificateValidator.Tag = (timeOut > 0 ? timeOut : REVOCATION_CHECK_TIMEOUT_DEFAULT_SEC);
                }
                // A revocation check is required, without requiring CRL or OCSP in particular.
                certificateValidator.MandatoryRevocationCheck = true;
                certificateValidator.MandatoryCRLCheck = false;
                certificateValidator.MandatoryOCSPCheck = false;
                // The handlers report CRL and OCSP use and errors back through the
                // SBBCertificateValidatorEx they receive as Sender, and set proxy, headers and
                // timeouts on the network clients.
                certificateValidator.OnBeforeCRLRetrieverUse += TElX509CertificateExtension_OnBeforeCRLRetrieverUse;
                certificateValidator.OnBeforeOCSPClientUse += TElX509CertificateExtension_OnBeforeOCSPClientUse;
                certificateValidator.OnCRLRetrieved += CertificateValidator_OnCRLRetrieved;
                certificateValidator.OnAfterOCSPResponseUse += TElX509CertificateExtension_OnAfterOCSPResponseUse;
                certificateValidator.OnCRLError += CertificateValidator_OnCRLError;
                certificateValidator.OnOCSPError += CertificateValidator_OnOCSPError;

                // before validation, we need to clean up some CRL's so that they are re-downloaded
                int crlLifetimeExceededCount = 0;
                {
                    // A positive lifetime keeps the global cache and prunes entries older than it;
                    // a lifetime of 0 also forces the wrapper cache below to be cleared.
                    int lifeTime = RegistrySettings.GetCRLLifetime(out _);
                    Logger.Log(string.Format("CheckRevocation: CRL Lifetime from registry: {0}", lifeTime));

                    SBBCacheCertStorageWrapper.Log();

                    // Takes a reference to the global CRL manager; the matching release follows
                    // the pruning loop.
                    var crlManager = SBCRLStorage.__Global.CRLManagerAddRef();
                    if (crlManager?.CRLCache != null)
                    {
                        // The cache is used only for a positive lifetime; 0 or a negative value
                        // turns it off.
                        crlManager.UseCache = (lifeTime > 0);
                        Logger.Log("CheckRevocation: global CRL cache usage: " + (crlManager.UseCache ? "yes (lifetime configured)" : "no (configured to NOT use)"));
                        if (lifeTime > 0)
                        {
                            if (crlManager.CRLCache.Count == 0)
                            {
                                Logger.Log("CheckRevocation: CacheManager's CRLCache empty");
                            }
                            else
                            {
                                Logger.Log(string.Format("CheckRevocation: CacheManager's CRLCache count {0}, lifetime {1}", crlManager.CRLCache.Count, lifeTime));
                            }
                            // Walks backwards so that Remove(i) only shifts entries already
                            // visited; with three entries, removing index 2 leaves indexes 0 and 1
                            // in place.
                            for (int i = crlManager.CRLCache.Count - 1; i >= 0; i--)
                            {
                                SBCRL.TElCertificateRevocationList crl = (SBCRL.TElCertificateRevocationList)crlManager.CRLCache.get_CRLs(i);
                                // The age comes from the download time that OnCRLRetrieved stored
                                // under the CRL's signature; for example, an age of 5 with a
                                // lifetime of 3 removes the entry.
                                var age = MyCRLAgeInfo.GetCRLAge(crl.Signature, DateTime.UtcNow);
                                var crlnr = GetCrlNumber(crl);
                                Logger.Log(string.Format("CheckRevocation: found CRL in cache, crlNr {0}, crlnr {1}, age {2}", crlnr, crlnr, age));
                                if (age > lifeTime)
                                {
                                    Logger.Log(string.Format("CheckRevocation: attempting to remove old CRL from cache (crlNr:{0}, crlnr:{1}) ", crlnr, crlnr));
                                    crlManager.CRLCache.Remove(i);
                                    // The recorded time is dropped as well, so a fresh download is
                                    // timed from its own retrieval.
                                    MyCRLAgeInfo.Remove(crl.Signature);
                                    crlLifetimeExceededCount++;
                                }
                            }

                        }
                        SBCRLStorage.__Global.CRLManagerRelease();

                    }
                    if (lifeTime == 0 || crlLifetimeExceededCount > 0) /* CLEAR BECAUSE DISABLED OR THERE WAS A CRL OUT OF EXPIRATION */
                    {
                        /*
                         * This is needed if the CachingCertStorageWrapper is being used and the global crl cache is pruned. 
                         * When multiple certs from the same CA are being checked for revocation, the first one will fill the 
                         * CachingCertStorageWrapper and all others will reuse this cache, so that cache have to be cleared.
                         */
                        SBBCacheCertStorageWrapper.Clear();
                    }
                }

                // Fills validity and verificationResult by reference; the handlers above run
                // during this call.
                certificateValidator.Validate(cert, ref validity, ref verificationResult);

                Logger.Log(string.Format("CheckRevocation: Rev result {0} {1}", validity, verificationResult));

                // Optional, setting-controlled dump of the validator's internal log.
                if (RegistrySettings.DocumentSignatures.LogSBBRevocationCheck)
                {
                    Logger.Log("CertificateValidator Log: " + certificateValidator.InternalLogger.Log.Text);
                }

                // Diagnostic only: finds the first http URI of the first CRL distribution point,
                // logs it with the validator's verbose log, and stops. It does not affect the
                // result.
                if (cert.Extensions?.CRLDistributionPoints != null)
                {
                    if (cert.Extensions.CRLDistributionPoints.Count > 0)
                    {
                        SBX509Ext.TElDistributionPoint dp = cert.Extensions.CRLDistributionPoints.get_DistributionPoints(0); 
                        if ((dp?.Name != null))
                        {
                            for (int i = 0; i < dp.Name.Count; i++)
                            {
                                var generalName = dp.Name.get_Names(i);
                                if (generalName != null)
                                {
                                    if (generalName.UniformResourceIdentifier != null)
                                    {
                                        if (generalName.UniformResourceIdentifier.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                                        {
                                            Logger.Log("CheckRevocation: CONTACTED " + generalName.UniformResourceIdentifier + "…");
                                            if (certificateValidator == null || certificateValidator.InternalLogger?.Log?.Text == null)
                                                Logger.Log("CheckRevocation: no certificateValidator, cannot log details", Logger.Verbosity.DEFAULT);
                                            else
                                                Logger.Log("CheckRevocation: Rev verbose log: " + certificateValidator.InternalLogger.Log.Text);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Both conditions are required; for example, cvInvalid with verificationResult 3
                // has the revoked bit, while cvInvalid with 1 does not.
                if (validity == TSBCertificateValidity.cvInvalid /* must find revoked cert in result */
                    && (verificationResult & VALIDITY_REASON_REVOKED) != 0)
                {
                    Logger.Log("Real_GetCertRevocationWithSBBCertificateValidator: CheckRevocation: reporting REVOCATION set to SBB cert validator");
                    // Marks the validator as revoked before it is wrapped; otherwise both branches
                    // build the result from the validator in the same way.
                    certificateValidator.ReportRevoked();
                    return new CertRevocationCheckResult(certificateValidator);
                }
                return new CertRevocationCheckResult(certificateValidator);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Real_GetCertRevocationWithSBBCertificateValidator END?");
            }
        }

        /// <summary>
        /// Uses the registered HSM web service (ValidateCertificate) to check the revocation 
        /// list located on a registered revocation service.
        /// </summary>
        private static CertRevocationCheckResult Real_GetCertRevocationWithLansatroValidator(TElX509Certificate cert)
        {
            // 0 means the original timeout was never captured, so the finally block leaves the
            // shared service untouched.
            int originalHSMTimeout = 0;

            Logger.Log("Real_GetCertRevocationWithLansatroValidator: starting…");
            Logger.Indent();
            try
            {
                // A skipped login returns null, which callers treat as not revoked.
                if (Common.UserData != null && Common.UserData.LoginSkipped)
                {
                    Logger.Log("Real_GetCertRevocationWithLansatroValidator: TESTING: skiped due to useDataLogin skipped");
                    return null;
                }
                    

                if (Common.HSMService == null)
                {
                    Logger.Log("Real_GetCertRevocationWithLansatroValidator: HSM service not yet initialized, creating ad-hoc");
                    Common.HSMService = new HSMWebServiceEx(Common.UserData);
                }
                else
                {
                    Logger.Log("Real_GetCertRevocationWithLansatroValidator: HSM service already initialized " + Common.HSMService.Url);
                }

                // Saved because Common.HSMService is shared; the finally block puts the original
                // value back.
                originalHSMTimeout = Common.HSMService.Timeout;
                int timeout = RegistrySettings.GetRevocationCheckTimeout(out bool fromHKLM);
                // Converts seconds to milliseconds: a configured 15 gives 15000, and 0 gives the
                // default 20000.
                Common.HSMService.Timeout = (timeout > 0 ? timeout : REVOCATION_CHECK_TIMEOUT_DEFAULT_SEC) * 1000;

                var validationProperties = new ValidationProperties() { ValidationTime = DateTime.Now };
                CertificateValidationReport certificateValidationReport; string xml;
                Logger.Log("Real_GetCertRevocationWithLansatroValidator: will enter time consuming request to web method ValidateDocument");
                // The name sent is the subject CN plus ".cer". If the CN is empty or whitespace,
                // the default empty string passed here is used, giving just ".cer".
                int status = Common.HSMService.ValidateCertificate(Util.StringOrDefault(cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonName), "", Util.EInputStringEmptiness.NullOrWhiteSpace) + ".cer",
                    cert.CertificateBinary, DocType.CERTIFICATE, validationProperties, null, out certificateValidationReport, out xml);
                Logger.Log(string.Format("Real_GetCertRevocationWithLansatroValidator: ValidateCertificate {0} {1}", status, xml));

                // Only status 0 with an empty xml string and a non-null report gives a real
                // verdict; anything else falls through to the error result.
                if (status == 0)
                {
                    if (string.IsNullOrEmpty(xml))
                    {
                        if (certificateValidationReport != null)
                        {
                            Logger.Log("Real_GetCertRevocationWithLansatroValidator: certificateValidationReport " + certificateValidationReport.statusIndication + ", " + certificateValidationReport.statusSubindication + "");
                            // Indications are compared without regard to case; only "Passed" with
                            // subindication "Revoked" marks the certificate revoked.
                            if (certificateValidationReport.statusIndication.EqualsIgnoreCase("Passed"))
                            {
                                bool revoked = certificateValidationReport.statusSubindication.EqualsIgnoreCase("Revoked");
                                if (revoked)
                                {
                                    Logger.Log("Real_GetCertRevocationWithLansatroValidator: CheckRevocation: cert is REVOKED");
                                }

                                // returning SIGNEDORBUST so that caller doesn't try to retry (retry is failed inside Real_GetCertRevocationWithSBBCertificateValidator)
                                return new CertRevocationCheckResult(revoked, false, false);
                            }
                            else if (certificateValidationReport.statusIndication.EqualsIgnoreCase("Indeterminate"))
                            {
                                Logger.Log("Real_GetCertRevocationWithLansatroValidator: CheckRevocation: cert status Indeterminate");
                                // The subindication is passed on so that the caller can see why
                                // the status could not be decided.
                                return CertRevocationCheckResult.CreateIndeterminateLansaTroResult(certificateValidationReport.statusSubindication);
                            }
                            else
                            {
                                // Any other indication gives a not-revoked result without the
                                // error flags.
                                return new CertRevocationCheckResult(false, false, false);
                            }
                        }
                        else
                        {
                            Logger.Log("CheckRevocation: certificateValidationReport null");
                            return new CertRevocationCheckResult(false, true, true);
                        }
                    }
                }
                Logger.Log("CheckRevocation: error message");
                return new CertRevocationCheckResult(false, true, true);
            }           
            finally
            {
                // Restores the shared service's timeout only if one was captured, even when the
                // method returned early or threw.
                if (Common.HSMService != null && originalHSMTimeout > 0)
                {
                    Common.HSMService.Timeout = originalHSMTimeout;
                }

                Logger.Unindent();
                Logger.Log("Real_GetCertRevocationWithLansatroValidator END?");
            }
        }

        // Common OCSP error
        private static void CertificateValidator_OnOCSPError(
            object Sender, 
            SBX509.TElX509Certificate X509Certificate,
            string CertContext, 
            SBOCSPClient.TElOCSPClient Client, int ErrorOrdinal)
        {
            // Debug
            if (Client != null)
                Logger.Log(string.Format("CERT({0}) OCSP ERR ({1})", ErrorOrdinal, Util.StringValueOrNullStr(CertContext)));
            // report OCSPError to CertValidator
            (Sender as SBBCertificateValidatorEx)?.ReportOCSPError();
        }

        // Common CRL error
        private static void CertificateValidator_OnCRLError(object Sender,
          SBX509.TElX509Certificate X509Certificate,
          string CertContext,
          SBCRLStorage.TElCustomCRLRetriever Retriever, int ErrorOrdinal)
        {
            // Debug
            Logger.Log(string.Format("CERT({0}) CRL ERR ({1})", ErrorOrdinal, Util.StringValueOrNullStr(CertContext)));

            // report CRLError to CertValidator
            (Sender as SBBCertificateValidatorEx)?.ReportCRLError();
        }

        // After OCSP response
        private static void TElX509CertificateExtension_OnAfterOCSPResponseUse(object Sender,
            SBX509.TElX509Certificate X509Certificate,
            SBX509.TElX509Certificate OCSPResponderCertificate,
            SBOCSPClient.TElOCSPResponse ReceivedResponse)
        {
            // Only logs that a response arrived; the response itself is not examined here.
            Logger.Log("CERT OCSP RESP");
        }

        // OnCRLRetrieved success event handler
        private static void CertificateValidator_OnCRLRetrieved(
          object Sender,
          SBX509.TElX509Certificate X509Certificate,
          SBX509.TElX509Certificate IssuerCertificate,
          SBX509Ext.TSBGeneralName CRLLocation,
          string CertContext,
          SBCRL.TElAbstractCRL Result)
        {
            // Logs the retrieval and records when this CRL was downloaded, so the pruning step can
            // compute its age later.
            Logger.Log("CertificateValidator_OnCRLRetrieved: CERT CRL OK (" + CertContext + ")");

            // A null CRL records no download time.
            if (Result == null)
            {
                Logger.Log("CERT CRL RESULT null");
                return;
            }
            // 0 when the CRL carries no CRLNumber extension.
            int crlnr = 0;
            if (Result.Extensions?.CRLNumber != null)
            {
                crlnr = Result.Extensions.CRLNumber.Number;
            }
           
            // Logs the CRL number, this-update time and issuer DN before the download time is
            // stored under the CRL's signature for age pruning.
            Logger.Log(string.Format("CERT CRL RES CRLnr {0}, crlnr {1}, TU {2}, Issuer {3}", crlnr, crlnr, Result.ThisUpdate, Util.StringValueOrNullStr(Result.Issuer?.SaveToDNString())));

            // ... remember DateTime of successfully downloaded CRL
            MyCRLAgeInfo.Add(Result.Signature, DateTime.UtcNow);
        }
        
        /// <summary>
        /// Reports OCSP use to the SBBCertificateValidatorEx sender. For HTTP-based OCSP clients it
        /// then applies the proxy, adds the User-Agent header, and sets the socket timeout from the
        /// validator's Tag.
        /// </summary>
        private static void TElX509CertificateExtension_OnBeforeOCSPClientUse(object Sender, SBX509.TElX509Certificate X509Certificate, SBX509.TElX509Certificate InvolvedCACertificate, string CertContext, ref SBOCSPClient.TElOCSPClient OCSPClient)
        {
            SBBCertificateValidatorEx validatorEx = Sender as SBBCertificateValidatorEx;
            if (validatorEx != null)
            {
                validatorEx.ReportOCSPUsed();
            }

            SBHTTPSClient.TElHTTPSClient httpsClient = null;
            // OCSP clients that are not HTTP-based receive only the usage report.
            SBHTTPOCSPClient.TElHTTPOCSPClient ocspClient = OCSPClient as SBHTTPOCSPClient.TElHTTPOCSPClient;
            if (ocspClient != null)
            {
                httpsClient = ocspClient.HTTPClient;
            }

            if (httpsClient != null)
            {
                Logger.Log("CheckRevocation: CONTACTED " + CertContext + " (OCSP)");

                Util.ApplyProxy(ref httpsClient, CertContext);

                // Adds the header each time the client prepares its request headers.
                httpsClient.OnPreparedHeaders += delegate(object _, SBStringList.TElStringList headers)
                {
                    headers.Add("User-Agent: " + Common.AppUserAgent);
                };

                // establish a "time budget" for all remote requests that would consume "accumulatively" too much time
                // we gotta rely on the socket-level reaction since even the feature of cancellation is below our reach
                object tag = null;
                // Tag holds the seconds stored by the SB validator setup; a non-int Tag or a
                // different sender type falls back to the default.
                SBCertValidator.TElX509CertificateValidator validator = Sender as SBCertValidator.TElX509CertificateValidator;
                if (validator != null)
                {
                    tag = validator.Tag;
                }

                // Seconds to milliseconds: a Tag of 30 gives 30000; no Tag gives 20000.
                httpsClient.SocketTimeout = (tag is int ? (int)tag : REVOCATION_CHECK_TIMEOUT_DEFAULT_SEC) * 1000;
                Logger.Log("CheckRevocation: setting client SocketTimeout for HTTP client: " + httpsClient.SocketTimeout);
            }
        }

        /// <summary>
        /// Reports CRL use to the SBBCertificateValidatorEx sender, then sets proxy and socket
        /// timeout on HTTP or LDAP retrievers; only HTTP clients also get the User-Agent header.
        /// </summary>
        private static void TElX509CertificateExtension_OnBeforeCRLRetrieverUse(object Sender, SBX509.TElX509Certificate X509Certificate, SBX509.TElX509Certificate IssuerCertificate, SBX509Ext.TSBGeneralName CRLLocation, string CertContext, ref SBCRLStorage.TElCustomCRLRetriever Retriever)
        {
            SBBCertificateValidatorEx validatorEx = Sender as SBBCertificateValidatorEx;
            if (validatorEx != null)
            {
                validatorEx.ReportCRLUsed();
            }

            object tag = null;
            SBCertValidator.TElX509CertificateValidator validator = Sender as SBCertValidator.TElX509CertificateValidator;
            if (validator != null)
            {
                tag = validator.Tag;
            }

            // Computed once, so the HTTP and LDAP branches share the same budget.
            int socketTimeout = (tag is int ? (int)tag : REVOCATION_CHECK_TIMEOUT_DEFAULT_SEC) * 1000;

            {
                SBHTTPCRL.TElHTTPCRLRetriever httpCrlRetriever = Retriever as SBHTTPCRL.TElHTTPCRLRetriever;
                if (httpCrlRetriever != null)
                {
                    Logger.Log("CheckRevocation: CONTACTED " + Util.StringValueOrNullStr(CertContext) + " (CRL via HTTP)");

                    SBHTTPSClient.TElHTTPSClient httpClient = httpCrlRetriever.HTTPClient;

                    if (httpClient != null)
                    {
                        Util.ApplyProxy(ref httpClient, CertContext);

                        // Uses the named handler below to add the User-Agent header when the
                        // request headers are ready.
                        httpClient.OnPreparedHeaders += httpClient_OnPreparedHeaders;

                        // establish time budget for remote requests
                        httpClient.SocketTimeout = socketTimeout;
                        Logger.Log("CheckRevocation: setting client SocketTimeout for HTTP client: " + httpClient.SocketTimeout);

                    }
                }
                else
                {
                    // LDAP retrievers get the proxy and timeout but no header handler.
                    SBLDAPCRL.TElLDAPCRLRetriever ldapCrlRetriever = Retriever as SBLDAPCRL.TElLDAPCRLRetriever;
                    if (ldapCrlRetriever != null)
                    {
                        Logger.Log("CheckRevocation: CONTACTED " + CertContext + " (CRL via HTTP)");
                        SBLDAPSClient.TElLDAPSClient ldapClient = ldapCrlRetriever.LDAPSClient;
                        if (ldapClient != null)
                        {
                            Util.ApplyProxy(ref ldapClient, CertContext);

                            ldapClient.SocketTimeout = socketTimeout;
                            Logger.Log("CheckRevocation: setting client SocketTimeout for LDAP client: " + ldapClient.SocketTimeout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends the application's User-Agent line to the outgoing HTTP headers of CRL downloads.
        /// </summary>
        private static void httpClient_OnPreparedHeaders(object sender, SBStringList.TElStringList headers)
        {
            headers.Add("User-Agent: " + Common.AppUserAgent);
        }

        /// <summary>
        /// Ziska nazev krypt. provideru.
        /// </summary>
        /// <param name="cert">Certifikat</param>
        /// <returns>Nazev provideru nebo null</returns>
        public static string GetCryptoProviderName(this TElX509Certificate cert)
        {
            // Returns the provider name from the certificate's CRYPT_KEY_PROV_INFO property, or
            // null for a null certificate, a missing native handle, or a failed second call.
            IntPtr pvData = IntPtr.Zero;
            uint pcbData = 0u;
            try
            {
                if (cert != null)
                {
                    if (cert.CertHandle != IntPtr.Zero)
                    {
                        // The boolean from the size query is not used; whatever size it leaves in
                        // pcbData sizes the allocation.
                        bool certContextProperty = Native.CertGetCertificateContextProperty(cert.CertHandle, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, IntPtr.Zero, ref pcbData);
                        pvData = Marshal.AllocHGlobal((int)pcbData);
                        if (Native.CertGetCertificateContextProperty(cert.CertHandle, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, pvData, ref pcbData))
                        {
                            // The name is read from the structure before the finally block frees
                            // the unmanaged buffer.
                            return ((Native.CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(pvData, typeof(Native.CRYPT_KEY_PROV_INFO))).pwszProvName;
                        }
                    }
                }
                return null;
            }
            finally
            {
                if (pvData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pvData);
                }
            }
        }

        /// <summary>
        /// Ziska info o provideru od typu certu.
        /// </summary>
        public static ProviderInfo GetCryptoProviderInfoFromRegistry(this TElX509Certificate cert)
        {
            {
                // Name may be null; with no usable name, the result is returned without DLL or
                // Type.
                ProviderInfo result = new ProviderInfo() { Name = cert.GetCryptoProviderName() };
                if (!string.IsNullOrWhiteSpace(result.Name))
                {
                    // ... nejdriv zkosim v HKLM\SYSTEM\CurrentControlSet\Control\Cryptography\Defaults\Provider               
                    RegistryKey registryKey = null;
                    try
                    {
                        // The first location supplies both Image Path and Type; missing values
                        // become null and -1.
                        registryKey = Registry.LocalMachine.OpenSubKey(
                            "SYSTEM\\CurrentControlSet\\Control\\Cryptography\\Defaults\\Provider\\" + result.Name);
                        if (registryKey != null)
                        {
                            result.DLL = (string)registryKey.GetValue("Image Path", null);
                            // An exception here, for example a Type value that is not an int, is
                            // swallowed. Because the key was still opened, the second location is
                            // then skipped.
                            result.Type = ((int)registryKey.GetValue("Type", -1));
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // kdyztak vse zopakuju a tentokrat v jeste jednom miste ...
                    // HKLM\SOFTWARE\Microsoft\Cryptography\Defaults\Provider
                    if (registryKey == null)
                    {
                        // Reached only when the first key is absent; this location supplies Image
                        // Path from its "signature" subkey, and Type keeps its default.
                        try
                        {
                            registryKey = Registry.LocalMachine.OpenSubKey(
                                "SOFTWARE\\Microsoft\\Cryptography\\Defaults\\Provider\\" + result.Name);
                            if (registryKey != null)
                            {
                                using (RegistryKey signatureKey = registryKey.OpenSubKey("signature"))
                                {
                                    if (signatureKey != null)
                                    {
                                        result.DLL = (string)signatureKey.GetValue("Image Path", null);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Closes whichever key was opened last, if any.
                    if (registryKey != null)
                    {
                        registryKey.Close();
                        registryKey.Dispose();
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Zjisti, zda je certifikat kvalifikovany pro elektronickou peccet.
        /// </summary>
        public static bool IsQcSeal(this TElX509Certificate cert)
        {
            // False when there are no QC statements, since GetQualifiedCertificateType then
            // returns null.
            return cert.GetQualifiedCertificateType() == QualifiedCertificateType.ESEAL;
        }

        /// <summary>
        /// Zjisti, zda je certifikat kvalifikovany pro elektronicky podpis.
        /// </summary>
        public static bool IsQcSign(this TElX509Certificate cert)
        {
            return cert.GetQualifiedCertificateType() == QualifiedCertificateType.ESIGN;
        }

        /// <summary>
        /// Zjisti, zda je certifikat kvalifikovany.
        /// </summary>
        public static bool IsQualified(this TElX509Certificate cert)
        {
            // A missing extension or a missing QC statement gives false.
            var compliance = cert.Extensions?.QualifiedStatements?.EuQcCompliance;
            return (compliance.HasValue ? compliance.GetValueOrDefault() : false);
        }

        /// <summary>
        /// Je certifikat nekvalifikovanym verejnym podpisovym?
        /// </summary>
        public static bool IsPublic(this TElX509Certificate cert)
        {
            // True for any certificate that is neither an e-signature nor an e-seal type,
            // including WEB, Unknown, or no QC types at all.
            return !(cert.IsQcSign() || cert.IsQcSeal());
        }

        /// <summary>
        /// Returns the raw StatementInfo of the first semantics-identifier statement as
        /// dash-separated hex, or null if there is none; Extensions and QualifiedStatements must
        /// not be null.
        /// </summary>
        public static string GetSemanticsIdNaturalValue(this TElX509Certificate cert)
        {
            for (int i = 0; i < cert.Extensions.QualifiedStatements.OtherCount; i++)
            {
                SBX509Ext.TElQualifiedStatement statement = cert.Extensions.QualifiedStatements.get_OtherQualifiedStatements(i);
                if ("0.4.0.194121.1.1".Equals((SBStrUtils.__Global.OIDToStr(statement.StatementId))))
                {
                    return BitConverter.ToString(statement.StatementInfo);
                }
            }
            return null;
        }

        /// <summary>
        /// Column order: subject name, issuer name, valid-from and valid-to in local time, friendly
        /// name, and the caller's storage label.
        /// </summary>
        public static ListViewItem ToListViewItem(this TElX509Certificate cert, string storage)
        {

            var columns = new string[6];
            columns[0] = cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg);
            columns[1] = cert.GetCertDisplayName(2, CertDisplayNameOptions.CommonNameOrOrg);
            columns[2] = cert.ValidFrom.ToLocalTime().ToString(Resources.Format_DateTime_HM);
            columns[3] = cert.ValidTo.ToLocalTime().ToString(Resources.Format_DateTime_HM);
            columns[4] = cert.GetFriendlyName();
            columns[5] = storage;

            // --
            return new ListViewItem(columns);
        }

        /// <summary>
        /// Funkce overi, zda je platnost certifikatu v danem case
        /// </summary>
        /// <param name="cert">Certifikat. Nesmi byt null.</param>
        /// <returns>TRUE, pokud je platny</returns>
        public static bool IsValid(this TElX509Certificate cert)
        {
            // Checks against the current local time.
            return IsValid(cert, DateTime.Now);
        }

        /// <summary>
        /// Funkce overi, zda je platnost certifikatu v danem case
        /// </summary>
        /// <param name="cert">Certifikat. Nesmi byt null.</param>
        /// <param name="point">Ktery cas zkoumat</param>
        /// <returns>TRUE, pokud je platny</returns>
        public static bool IsValid(this TElX509Certificate cert, DateTime point)
        {
            // The interval includes its start but not its end: valid exactly at ValidFrom, already
            // invalid exactly at ValidTo.
            return (cert.ValidFrom.CompareTo(point) <= 0) && (cert.ValidTo.CompareTo(point) > 0);
        }

        /// <summary>
        /// Ziska zobrazovane atributy name.
        /// </summary>
        /// <param name="cert">Certifikat</param>
        /// <param name="person">Subject(1), jinak Issuer</param>
        public static string GetCertDisplayName(this TElX509Certificate cert, short person, CertDisplayNameOptions options = CertDisplayNameOptions.CommonName)
        {
            // person 1 selects the subject and any other value selects the issuer; returns an
            // empty string when the chosen parts are empty or reading them fails.
            string result = string.Empty;
            try
            {
                string commonName = (person == 1 ? cert.SubjectName.CommonName : cert.IssuerName.CommonName);
                string organization = (person == 1 ? cert.SubjectName.Organization : cert.IssuerName.Organization);
                if (options == CertDisplayNameOptions.CommonName)
                {
                    if (!string.IsNullOrEmpty(commonName))
                    {
                        result = commonName;
                    }
                }
                else if (options == CertDisplayNameOptions.CommonNameAndOrg)
                {
                    if (!string.IsNullOrEmpty(commonName))
                    {
                        result = commonName;
                    }
                    if (!string.IsNullOrEmpty(organization))
                    {
                        if (string.IsNullOrEmpty(result))
                        {
                            result = organization;
                        }
                        else
                        {
                            // For example CN "Signer" and O "Example Org" give "Signer | Example
                            // Org…"; with an empty CN, just "Example Org".
                            result = result + " | " + organization + "…";
                        }
                    }
                }
                else if (options == CertDisplayNameOptions.CommonNameOrOrg)
                {
                    if (!string.IsNullOrEmpty(commonName))
                    {
                        result = commonName;
                    }
                    else if (!string.IsNullOrEmpty(organization))
                    {
                        result = organization;
                    }
                }
                else if (options == CertDisplayNameOptions.Org)
                {
                    if (!string.IsNullOrEmpty(organization))
                    {
                        result = organization;
                    }
                }
            }
            catch (Exception ex)
            {
                // Both names are read before any assignment, so a failure here leaves the result
                // empty.
                Logger.Log(string.Format("TElX509Certificate.GetCertDisplayName {0}… FAILED: {1}.", cert.GetSerialNumberAsHexString(true), ex));
            }
            return result;
        }

        /// <summary>
        /// Creates a unique identifier of the provided certificate.
        /// </summary>
        /// <param name="cert">Cert.</param>
        public static string CreateCertificateID(this TElX509Certificate cert)
        {
            // A label can carry only one prefix, so at most one branch matches. The ID is the full
            // prefixed label, such as "hsm:key1"; otherwise it is the SHA1 thumbprint in hex.
            if (cert.IsFromNativeHSM())
            {
                // Native HSM token, its interp alias is designed for just this
                return cert.GetNativeHSMAlias(true);
            }
            if (cert.IsFromSBT())
            {
                // SBT, its interp alias is designed for just this
                return cert.GetSBTAlias(true);
            }

            // SHA1 cert property as an id for both the called bridge and SBT
            return cert.GetSHA1AsHexString();
        }

        /// <summary>
        /// Is the certificate meant for client authentication?
        /// </summary>
        public static bool IsForClientAuthentication(this TElX509Certificate cert)
        {
            // False when the certificate has no extensions or no extended key usage.
            if (cert.Extensions == null)
            {
                return false;
            }
            if (cert.Extensions.ExtendedKeyUsage == null)
            {
                return false;
            }
            return cert.Extensions.ExtendedKeyUsage.ClientAuthentication;
        }

        /// <summary>
        /// Is the certificate meant for e-mail protection (ciphering)?
        /// </summary>
        public static bool IsForCiphering(this TElX509Certificate cert)
        {
            // False when the certificate has no extensions or no extended key usage.
            if (cert.Extensions == null)
            {
                return false;
            }
            if (cert.Extensions.ExtendedKeyUsage == null)
            {
                return false;
            }
            return cert.Extensions.ExtendedKeyUsage.EmailProtection;
        }

        /// <summary>
        /// Vraci vydavatele.
        /// </summary>
        public static string ComposeFullIssuerString(this TElX509Certificate cert)
        {
            // Uses the shared formatter below, so issuer and subject strings have the same part
            // order.
            return cert.IssuerName.ComposeFullString();
        }

        /// <summary>
        /// Vraci subjekt.
        /// </summary>
        public static string ComposeFullSubjectString(this TElX509Certificate cert)
        {
            return cert.SubjectName.ComposeFullString();
        }

        /// <summary>
        /// Adds the non-empty parts in a fixed order (common name, e-mail, organisation, unit,
        /// country, state, locality) joined by ", "; for example, "CN=Signer, O=Example Org, C=CZ".
        /// </summary>
        private static string ComposeFullString(this TName name)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(name.CommonName))
            {
                parts.Add(string.Format("CN={0}", Util.StringOrEmpty(name.CommonName)));
            }
            if (!string.IsNullOrEmpty(name.EMailAddress))
            {
                parts.Add(string.Format("CN={0}", Util.StringOrEmpty(name.EMailAddress)));
            }
            if (!string.IsNullOrEmpty(name.Organization))
            {
                parts.Add(string.Format("O={0}", Util.StringOrEmpty(name.Organization)));
            }
            if (!string.IsNullOrEmpty(name.OrganizationUnit))
            {
                parts.Add(string.Format("OU={0}", Util.StringOrEmpty(name.OrganizationUnit)));
            }
            if (!string.IsNullOrEmpty(name.Country))
            {
                parts.Add(string.Format("C={0}", Util.StringOrEmpty(name.Country)));
            }
            if (!string.IsNullOrEmpty(name.StateOrProvince))
            {
                parts.Add(string.Format("ST={0}", Util.StringOrEmpty(name.StateOrProvince)));
            }
            if (!string.IsNullOrEmpty(name.Locality))
            {
                parts.Add(string.Format("L={0}", Util.StringOrEmpty(name.Locality)));
            }
            return string.Join(", ", parts);
        }

        /// <summary>
        /// Only the first EuQcCertTypes entry is examined. The result is null when the QC
        /// statements or the type list is missing or empty, and Unknown for any other OID.
        /// </summary>
        public static QualifiedCertificateType? GetQualifiedCertificateType(this TElX509Certificate cert)
        {
            QualifiedCertificateType? result = null;
            SBStringList.TElStringList euQcCertTypes = cert.Extensions?.QualifiedStatements?.EuQcCertTypes;
            if (euQcCertTypes != null)
            {
                if (euQcCertTypes.Count > 0)
                {
                    string type = euQcCertTypes.get_Strings(0);
                    if ("0.4.0.1862.1.6.1" == type)
                    {
                        return QualifiedCertificateType.ESIGN;
                    }
                    if ("0.4.0.1862.1.6.2" == type)
                    {
                        return QualifiedCertificateType.ESEAL;
                    }
                    if ("0.4.0.1862.1.6.3" == type)
                    {
                        return QualifiedCertificateType.WEB;
                    }
                    return QualifiedCertificateType.Unknown;
                }
                return null;
            }
            return result;
        }

        /// <summary>
        /// Returns false only for an RSA key shorter than a positive configured minimum, optionally
        /// showing a message box; a minimum of 0 or less, or a non-RSA key, passes. minLength is
        /// always set to 0. For example, a 2048-bit key with a minimum of 3072 fails.
        /// </summary>
        public static bool CompareKeyLengthWithRegistry(this TElX509Certificate cert, bool showWarning, IWin32Window parentForm, out int minLength)
        {
            minLength = 0;
            int publicKeySize = cert.GetPublicKeySize();
            Logger.Log(string.Format("TElX509Certificate.CompareKeyLengthWithRegistry: public key size: {0}", publicKeySize));
            if (cert.PublicKeyAlgorithmIdentifier as SBAlgorithmIdentifiers.TElRSAAlgorithmIdentifier != null)
            {
                int minSignatureKeyLength = RegistrySettings.DocumentSignatures.MinimumSignatureKeyLength;
                if (minSignatureKeyLength > 0)
                {
                    Logger.Log(string.Format("TElX509Certificate.CompareKeyLengthWithRegistry: registry MinimumSignatureKeyLength: {0}", minSignatureKeyLength));
                    minLength = 0;
                    if (publicKeySize < minSignatureKeyLength)
                    {
                        Logger.Log("TElX509Certificate.CompareKeyLengthWithRegistry: NOT OK");
                        if (showWarning)
                        {
                            Util.InvokeMessageBox(parentForm, string.Format(Resources.Error_CertKeyTooShort_Detail, minSignatureKeyLength), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        return false;
                    }
                }
                else
                {
                    Logger.Log("TElX509Certificate.CompareKeyLengthWithRegistry: K intentional bypass due to registry setting");
                }
            }
            else
            {
                // Any non-RSA algorithm reaches this branch and is accepted.
                Logger.Log("TElX509Certificate.CompareKeyLengthWithRegistry: UNEXPECTED: has public key but key OID is NULL? " + cert.PublicKeyAlgorithmIdentifier);

            }
            return true;
        }

        public static string GetSerialNumberAsHexString(this TElX509Certificate cert, bool withDashes = false)
        {
            // Dashes are added only when withDashes is true.
            return Util.BytesToHex(cert.SerialNumber, withDashes);
        }

        /// <summary>
        /// Is the cert built for code signing?
        /// </summary>
        /// <param name="cert">Cert.</param>
        public static bool IsCodeSigning(this TElX509Certificate cert)
        {
            // False when there is no extended key usage.
            if (cert.Extensions?.ExtendedKeyUsage == null)
            {
                return false;
            }

            return cert.Extensions.ExtendedKeyUsage.CodeSigning;
        }

        /// <summary>
        /// Ziska jmeno containeru.
        /// </summary>
        [Obsolete("Pouzij GetContainerName2")]
        public static string GetContainerName(this TElX509Certificate cert)
        {
            // Opens a SystemStore and walks it, comparing each entry's SHA1 hash property with
            // this certificate's thumbprint. The first match returns its CRYPT_KEY_PROV_INFO
            // container name. The result is null if nothing matches, the store cannot be opened,
            // or an error occurs.
            Logger.Log("GetContainerName…");
            Logger.Indent();
            string certHash = cert.GetSHA1AsHexString();
            Logger.Log("certHash:" + certHash);
            string containerName = null;
            SystemStore systemStore = new SystemStore();
            try
            {
                if (systemStore.Open())
                {
                    IntPtr certContext = IntPtr.Zero;
                    uint pcbData = 0u;
                    // Passing the previous context to CertEnumCertificatesInStore moves to the
                    // next certificate; a zero return ends the enumeration.
                    while ((certContext = Native.CertEnumCertificatesInStore(systemStore.hSysStore, certContext)) != IntPtr.Zero)
                    {
                        try
                        {
                            if (Native.CertGetCertificateContextProperty(certContext, Native.CertPropertyId.CERT_SHA1_HASH_PROP_ID, IntPtr.Zero, ref pcbData))
                            {
                                IntPtr pvData = Marshal.AllocHGlobal((int)pcbData);
                                if (Native.CertGetCertificateContextProperty(certContext, Native.CertPropertyId.CERT_SHA1_HASH_PROP_ID, pvData, ref pcbData))
                                {
                                    byte[] entryHash = new byte[pcbData];
                                    Marshal.Copy(pvData, entryHash, 0, (int)pcbData);
                                    Marshal.FreeHGlobal(pvData);
                                    // Dashes are removed so that the hash matches the thumbprint
                                    // format: bytes 0A 1B give "0A1B", compared without regard to
                                    // case.
                                    string hash = BitConverter.ToString(entryHash).Replace("-", "");
                                    if (certHash.EqualsIgnoreCase(hash))
                                    {
                                        Logger.Log("found matching cert in MS Cert store");
                                        if (Native.CertGetCertificateContextProperty(certContext, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, IntPtr.Zero, ref pcbData))
                                        {
                                            pvData = Marshal.AllocHGlobal((int)pcbData);
                                            if (Native.CertGetCertificateContextProperty(certContext, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, pvData, ref pcbData))
                                            {
                                                Native.CRYPT_KEY_PROV_INFO provInfo = new Native.CRYPT_KEY_PROV_INFO();
                                                // This overload fills an existing instance, which
                                                // requires CRYPT_KEY_PROV_INFO to be a formatted
                                                // class.
                                                Marshal.PtrToStructure(pvData, provInfo);
                                                Marshal.FreeHGlobal(pvData);
                                                containerName = provInfo.pwszContainerName;
                                                // Returning inside the try still runs the finally,
                                                // which closes the store and logs.
                                                return containerName;
                                            }
                                            Marshal.FreeHGlobal(pvData);
                                        }
                                    }
                                }
                                else
                                {
                                    Marshal.FreeHGlobal(pvData);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    Logger.Log("Cannot open MS system cert store");
                }
            }
            catch (Exception ex)
            {
                Logger.Log("ERROR " + ex);
            }
            finally
            {
                systemStore?.Close();
                Logger.Unindent();
                Logger.Log("GetContainerName returning: " + containerName + "…");
            }
            return null;
        }

        /// <summary>
        /// Ziska jmeno containeru.
        /// </summary>
        public static string GetContainerName2(this TElX509Certificate cert, bool omitFormFlowPrefix)
        {
            // Reads the container name directly from this certificate's own context handle instead
            // of searching a store; returns null for a null certificate or handle, or when the
            // property cannot be read.
            Logger.Log("GetContainerName2 " + Util.StringValueOrNullStr(cert.GetSerialNumberAsHexString(true)) + "…");
            Logger.Indent();

            IntPtr pvData = IntPtr.Zero;
            string result = null;
            uint pcbData = 0U;
            try
            {
                if (cert != null)
                {
                    if (cert.CertHandle == IntPtr.Zero)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                string sn = BitConverter.ToString(cert.SerialNumber);
                if (Native.CertGetCertificateContextProperty(cert.CertHandle, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, IntPtr.Zero, ref pcbData))
                {
                    pvData = Marshal.AllocHGlobal((int)pcbData);
                    if (Native.CertGetCertificateContextProperty(cert.CertHandle, Native.CertPropertyId.CERT_KEY_PROV_INFO_PROP_ID, pvData, ref pcbData))
                    {
                        result = ((Native.CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(pvData, typeof (Native.CRYPT_KEY_PROV_INFO))).pwszContainerName;                  
                    }
                }

                // Drops everything up to the first '#' when it is not at position 0: "abc#key"
                // gives "key", while "#key" stays unchanged.
                if (omitFormFlowPrefix && result != null)
                {
                    var formFlowHashPrefixIndex = result.IndexOf('#');
                    if (formFlowHashPrefixIndex > 0)
                    {
                        result = result.Substring(formFlowHashPrefixIndex + 1);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Error error = ex as Error;
                if (error != null)
                {
                    Logger.Log("GetContainerName2: " + error.Message);
                }
                else if (ex != null)
                {
                    Logger.Log("GetContainerName2: " + ex.Message);
                }
                // Errors are logged and rethrown, unlike GetContainerName, which returns null.
                throw;
            }
            finally
            {
                if (pvData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pvData);
                }
                Logger.Unindent();

                Logger.Log("GetContainerName2: END " + Util.StringValueOrNullStr(result) + "…");
            }
        }

        /// <summary>
        /// Vytvori otisk SHA1 ve formatu hexa.
        /// </summary>
        public static string GetSHA1AsHexString(this TElX509Certificate cert)
        {
            // Produces the thumbprint used by CreateCertificateID and by the store search in
            // GetContainerName.
            return SBBufferUtils.__Global.DigestToStr160(cert.GetHashSHA1(), true);
        }

        /// <summary>
        /// Vrati friendlyName.
        /// </summary>
        public static string GetFriendlyName(this TElX509Certificate cert)
        {
            return cert.FriendlyName;
        }

        /// <summary>
        /// Creates memory storage filled with certificates located in local storages or obtained through the certificate chain.
        /// </summary>
        /// <param name="certificate">Cert.</param>
        /// <param name="copyPrivateKey">If set to <c>true</c> then private keys are copied too.</param>
        /// <returns>null on error</returns>
        public static SBCustomCertStorage.TElMemoryCertStorage BuildChainForLocalCertificate(this TElX509Certificate certificate, bool copyPrivateKey)
        {
            {
                // Returns a memory storage holding the certificate first, then each certificate of
                // the chain built from the Windows stores, with duplicates skipped. A null
                // certificate gives an empty storage, and any exception gives null.
                Logger.Log("BuildChainForLocalCertificate " + (certificate != null ? certificate.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg) : "<null>") + "…");
                Logger.Indent();
                try
                {
                    SBCustomCertStorage.TElMemoryCertStorage chainStorage = new SBCustomCertStorage.TElMemoryCertStorage();
                    if (certificate == null)
                    {
                        Logger.Log("BuildChainForLocalCertificate: certificate is null, returning an empty storage");
                        return chainStorage;
                    }
                    else
                    {
                        // The certificate goes in first, so a chain that begins with it is caught
                        // by the Contains check below.
                        chainStorage.Add(certificate, copyPrivateKey);
                    }
                    Logger.Log("BuildChainForLocalCertificate: chaining…");
                    SBCustomCertStorage.TElCustomCertStorage storage = CertDlg.CreateWinCertStorage(true, true, true);
                    SBX509.TElX509CertificateChain chain = storage.BuildChain(certificate);
                    for (int i = 0; i < chain.Count; i++)
                    {
                        SBX509.TElX509Certificate chainCert = chain.get_Certificates(i);
                        if (chainCert == null)
                        {
                            Logger.Log("BuildChainForLocalCertificate: got NULL cert while chaining");
                        }
                        else if (chainStorage.Contains(chainCert))
                        {
                            Logger.Log(string.Format("BuildChainForLocalCertificate: [{0}] already in storage, skipping", i));
                        }
                        else
                        {
                            Logger.Log(string.Format("BuildChainForLocalCertificate: [{0}] {1}/{2}, {3}, {4}", i, chainCert.SubjectName.CommonName, chainCert.IssuerName.CommonName, BitConverter.ToString(chainCert.SerialNumber), chainCert.ValidTo));
                            chainStorage.Add(chainCert, copyPrivateKey);
                        }
                    }
                    return chainStorage;
                }
                catch (Exception ex)
                {
                    Logger.Log(string.Format("BuildChainForLocalCertificate: ERROR {0}", ex));
                    return null;
                }
                finally
                {
                    Logger.Unindent();
                    Logger.Log("BuildChainForLocalCertificate END");
                }
            }
        }

        /// <summary>
        /// True when any "other" QC statement with the semantics-identifier OID contains the
        /// natural-person OID in its parsed DER; a missing extension gives false.
        /// </summary>
        public static bool HasNaturalPersonSemanticsIdentifier(this TElX509Certificate cert)
        {
            SBX509Ext.TElQualifiedStatementsExtension qualifiedStatements = cert.Extensions?.QualifiedStatements;
            if (qualifiedStatements == null)
            {
                return false;
            }
            for (int i = 0; i < qualifiedStatements.OtherCount; i++)
            {
                SBX509Ext.TElQualifiedStatement statement = qualifiedStatements.get_OtherQualifiedStatements(i);

                // check OID 0.4.0.194121.1.1, qcStatement-2 { itu-t(0) etsi(4) qcStatements(1862) semanticsIdentifier(1) }
                if ("0.4.0.194121.1.1".Equals(ASN1.OID.BytesToString(statement?.StatementId)))
                {
                    byte[] der = statement.StatementInfo;
                    // Parses the statement's DER; a parse yielding null leaves searchResult null
                    // and the loop moves on.
                    var parsedInfo = ASN1.ASN1Parser.GetObject(ref der, 0, 0);
                    var searchResult = parsedInfo?.FindInnerObjectByOID("0.4.0.194121.2.2", true);

                    // NP / 0.4.0.194121.2.2 = found semantics identifier for natural person
                    var found = searchResult != null;
                    if (found)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Empty body.
        /// </summary>
        public static void Debug_BreakpointCondition(this TElX509Certificate cert)
        {
        }

        // podle https://forums.codeguru.com/showthread.php?324081-Copying-TElX509Certificate-objects 
        public static TElX509Certificate CreateCopy(this TElX509Certificate cert)
        {
            // The copy is made by re-parsing the encoded certificate, so state kept on the object
            // outside its encoding, such as the PKCS11Label alias, is not carried over.
            TElX509Certificate clonedCert = new TElX509Certificate();
            clonedCert.LoadFromBuffer(cert.CertificateBinary);
            return clonedCert;
        }

        public static string GetSubjectAlternativeName(this TElX509Certificate cert)
        {
            SBX509Ext.TElGeneralName genName = null;

            // A missing extension chain makes the bound 0, so the loop does not run and null is
            // returned.
            for (int i = 0; i < (cert.Extensions?.SubjectAlternativeName?.Content?.Count ?? 0); i++)
            {
                genName = cert.Extensions.SubjectAlternativeName.Content.get_Names(i);

                if (genName != null && genName.NameType == SBX509Ext.TSBGeneralName.gnRFC822Name)
                {
                    if (genName.RFC822Name != null && genName.RFC822Name.Contains("@"))
                    {
                        return genName.RFC822Name;
                    }
                }
            }

            return null;
        }

        public static bool HasDigitalSignatureKeyUsage(this TElX509Certificate cert)
        {
            // The Included bitmask is checked before KeyUsage is read; Extensions itself must not
            // be null.
            if ((cert.Extensions.Included & EXTENSION_KEY_USAGE) != 0)
            {
                if (cert.Extensions.KeyUsage.DigitalSignature)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasDocumentSigningExtendedKeyUsage(this TElX509Certificate cert)
        {
            // OID 1.3.6.1.5.5.7.3.36 {id-kp 36} for id-kp-documentSigning [RFC9336].
            if ((cert.Extensions.Included & EXTENSION_EXTENDED_KEY_USAGE) != 0)
            {
                // Searches only the custom usages, comparing each dotted OID string with the
                // document-signing OID.
                for (int i = 0; i < cert.Extensions.ExtendedKeyUsage.CustomUsageCount; i++)
                {
                    string extendedUsageStr = SBStrUtils.__Global.OIDToStr(cert.Extensions.ExtendedKeyUsage.get_CustomUsages(i));

                    if ("1.3.6.1.5.5.7.3.36".Equals(extendedUsageStr)){
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
