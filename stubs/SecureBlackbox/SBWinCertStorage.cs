// Stand-in for SecureBlackbox unit SBWinCertStorage (not served): the system certificate stores
// ("MY", "ROOT", "CA", ... or any other name) of the current user, handed on to X509Store (Mono
// keeps them per user under ~/.config/.mono/certs). The storage lists the certificates of every
// store named in SystemStores, in that order.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using SBCustomCertStorage;
using SBX509;

namespace SBWinCertStorage
{
    public enum TSBWinCertStorageType { wstSystem, wstPhysical, wstSystemMemory, wstMicrosoftCAPI, wstPKCS11, wstPFXFile, wstRSAOnline, wstOpenSSL }

    [Flags]
    public enum TSBWinCertStorageCertificateType { csctNone = 0, csctAutomatic = 1, csctRemote = 2 }

    public class TElWinCertStorage : TElCustomCertStorage
    {
        readonly SBStringList.TElStringList systemStores = new SBStringList.TElStringList();
        readonly List<string> origin = new List<string>();
        readonly object sync = new object();
        string loadedFor;

        public TElWinCertStorage() { }

        public TElWinCertStorage(object Owner) : base(Owner) { }

        // Store names; adding one makes its certificates part of the storage.
        public SBStringList.TElStringList SystemStores => systemStores;

        public bool ReadOnly { get; set; } = true;

        public bool SystemStore { get; set; } = true;

        /// <summary>
        /// Kept but never read in this stub, which always opens the current user's stores by name;
        /// the library's storage uses it to choose which kind of store it opens.
        /// </summary>
        public TSBWinCertStorageType StorageType { get; set; } = TSBWinCertStorageType.wstSystem;

        public TSBWinCertStorageCertificateType Type { get; set; } = TSBWinCertStorageCertificateType.csctNone;

        // Opens the one store of that name.
        public void Open(string StoreName)
        {
            lock (sync)
            {
                systemStores.Clear();
                systemStores.Add(StoreName);
                loadedFor = null;
            }
            EnsureLoaded();
        }

        public void Refresh()
        {
            lock (sync) loadedFor = null;
            EnsureLoaded();
        }

        internal static StoreName? Known(string name)
        {
            switch ((name ?? "").ToUpperInvariant())
            {
                case "MY": return StoreName.My;
                case "ROOT": return StoreName.Root;
                case "CA": return StoreName.CertificateAuthority;
                case "ADDRESSBOOK": return StoreName.AddressBook;
                case "TRUST": return StoreName.TrustedPublisher;
                case "DISALLOWED": return StoreName.Disallowed;
                case "TRUSTEDPEOPLE": return StoreName.TrustedPeople;
                case "AUTHROOT": return StoreName.AuthRoot;
                default: return null;
            }
        }

        internal static X509Store OpenStore(string name, OpenFlags flags)
        {
            StoreName? known = Known(name);
            var store = known.HasValue ? new X509Store(known.Value, StoreLocation.CurrentUser) : new X509Store(name, StoreLocation.CurrentUser);
            store.Open(flags);
            return store;
        }

        protected override void EnsureLoaded()
        {
            lock (sync)
            {
                var names = new List<string>();
                for (int i = 0; i < systemStores.Count; i++) names.Add(systemStores.get_Strings(i));
                string key = string.Join("\n", names);
                if (key == loadedFor) return;
                FList.Clear();
                origin.Clear();
                foreach (string name in names)
                {
                    X509Store store;
                    try { store = OpenStore(name, OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly); }
                    catch (Exception) { continue; }
                    try
                    {
                        foreach (X509Certificate2 native in store.Certificates)
                        {
                            var cert = new TElX509Certificate();
                            try { cert.FromX509Certificate2(native); }
                            catch (Exception) { continue; }
                            cert.StorageName = name;
                            FList.Add(cert);
                            origin.Add(name);
                        }
                    }
                    finally { store.Close(); }
                }
                loadedFor = key;
            }
        }

        // Adds the certificate to the named store (created when missing); the private key goes
        // with it when asked, kept by the store, exportable or not.
        public void Add(TElX509Certificate Certificate, string SystemStoreName, bool CopyPrivateKey, bool Exportable, bool Protected)
        {
            X509Certificate2 native;
            if (CopyPrivateKey && Certificate.PrivateKeyParameter != null)
            {
                var flags = X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.UserKeySet | (Exportable ? X509KeyStorageFlags.Exportable : 0);
                string password = Guid.NewGuid().ToString("N");
                Certificate.SaveToBufferPFX(out byte[] pfx, password);
                native = new X509Certificate2(pfx, password, flags);
            }
            else
            {
                native = Certificate.NativeCertificate ?? new X509Certificate2(Certificate.CertificateBinary);
            }
            var store = OpenStore(SystemStoreName, OpenFlags.ReadWrite);
            try { store.Add(native); }
            finally { store.Close(); }
            if (CopyPrivateKey && Certificate.PrivateKeyParameter is Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters rsa && System.Type.GetType("Mono.Runtime") != null)
                PersistMonoKey(Certificate, rsa);
            lock (sync) loadedFor = null;
        }

        // Mono's store finds a certificate's private key in the key container named by the hex
        // of the certificate's hash (the to-be-signed part hashed with the signature's digest);
        // the store itself keeps only the certificate.
        static void PersistMonoKey(TElX509Certificate certificate, Org.BouncyCastle.Crypto.Parameters.RsaPrivateCrtKeyParameters key)
        {
            string digest;
            switch (certificate.Bc.SigAlgOid)
            {
                case "1.2.840.113549.1.1.2": digest = "MD2"; break;
                case "1.2.840.113549.1.1.4": digest = "MD5"; break;
                case "1.2.840.113549.1.1.5": digest = "SHA-1"; break;
                case "1.2.840.113549.1.1.11": digest = "SHA-256"; break;
                case "1.2.840.113549.1.1.12": digest = "SHA-384"; break;
                case "1.2.840.113549.1.1.13": digest = "SHA-512"; break;
                case "1.2.840.113549.1.1.14": digest = "SHA-224"; break;
                default: return;
            }
            byte[] hash = Org.BouncyCastle.Security.DigestUtilities.CalculateDigest(digest, certificate.Bc.GetTbsCertificate());
            var csp = new System.Security.Cryptography.CspParameters { KeyContainerName = BitConverter.ToString(hash).Replace("-", "") };
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider(csp))
            {
                // Imported first: turning persistence on saves the key the provider holds then.
                rsa.ImportParameters(Org.BouncyCastle.Security.DotNetUtilities.ToRSAParameters(key));
                rsa.PersistKeyInCsp = true;
            }
        }

        // Adds to the first store of SystemStores ("MY" when none is named).
        public override int Add(TElX509Certificate Certificate, bool CopyPrivateKey)
        {
            if (ReadOnly) throw new EElCertStorageError("The storage is read-only");
            string name = systemStores.Count > 0 ? systemStores.get_Strings(0) : "MY";
            Add(Certificate, name, CopyPrivateKey, true, false);
            EnsureLoaded();
            return IndexOf(Certificate);
        }

        // Removes the certificate from the store it was listed from.
        public override void Remove(int Index)
        {
            if (ReadOnly) throw new EElCertStorageError("The storage is read-only");
            TElX509Certificate cert;
            string name;
            lock (sync)
            {
                EnsureLoaded();
                cert = FList[Index];
                name = origin[Index];
            }
            var store = OpenStore(name, OpenFlags.ReadWrite);
            try
            {
                var native = cert.NativeCertificate ?? new X509Certificate2(cert.CertificateBinary);
                foreach (X509Certificate2 entry in store.Certificates.Find(X509FindType.FindByThumbprint, native.Thumbprint, false))
                    store.Remove(entry);
            }
            finally { store.Close(); }
            lock (sync) loadedFor = null;
        }

        public override void Clear()
        {
            lock (sync)
            {
                EnsureLoaded();
                for (int i = FList.Count - 1; i >= 0; i--) Remove(i);
            }
        }

        public override int Count
        {
            get { lock (sync) { EnsureLoaded(); return FList.Count; } }
        }

        public override TElX509Certificate get_Certificates(int Index)
        {
            lock (sync) { EnsureLoaded(); return FList[Index]; }
        }
    }
}
