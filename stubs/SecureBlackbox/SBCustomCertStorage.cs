// Stand-in for SecureBlackbox unit SBCustomCertStorage (not served): certificate storages. The
// base class keeps an ordered list of certificates (the memory storage is just that list);
// chains are built by matching issuer names and verifying signatures with BouncyCastle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SBStandIn;
using SBX509;

namespace SBCustomCertStorage
{
    public class EElCertStorageError : SBUtils.ESecureBlackboxError
    {
        public EElCertStorageError(string message) : base(message) { }
    }

    public class TElCustomCertStorage : IDisposable
    {
        protected readonly List<TElX509Certificate> FList = new List<TElX509Certificate>();

        public TElCustomCertStorage() { }

        public TElCustomCertStorage(object Owner) { }

        // Storages that read their certificates from elsewhere refresh the list here.
        protected virtual void EnsureLoaded() { }

        public virtual int Count
        {
            get
            {
                EnsureLoaded();
                return FList.Count;
            }
        }

        public virtual TElX509Certificate get_Certificates(int Index)
        {
            EnsureLoaded();
            return FList[Index];
        }

        // Indexed view: Certificates[i].
        public IReadOnlyList<TElX509Certificate> Certificates
        {
            get
            {
                EnsureLoaded();
                return FList.AsReadOnly();
            }
        }

        public TElX509Certificate this[int Index] => get_Certificates(Index);

        public List<TElX509Certificate> CertificateList
        {
            get
            {
                EnsureLoaded();
                return FList;
            }
        }

        public object Tag { get; set; }

        // Adds a copy of the certificate (with its private key when asked); the index of the entry.
        public virtual int Add(TElX509Certificate Certificate, bool CopyPrivateKey)
        {
            EnsureLoaded();
            var copy = new TElX509Certificate();
            Certificate.Clone(copy, CopyPrivateKey);
            FList.Add(copy);
            return FList.Count - 1;
        }

        public int Add(TElX509Certificate Certificate) => Add(Certificate, true);

        public virtual void Remove(int Index)
        {
            EnsureLoaded();
            FList.RemoveAt(Index);
        }

        public virtual void Clear()
        {
            EnsureLoaded();
            FList.Clear();
        }

        public int IndexOf(TElX509Certificate Certificate)
        {
            EnsureLoaded();
            if (Certificate == null) return -1;
            for (int i = 0; i < FList.Count; i++)
                if (FList[i].Equals(Certificate)) return i;
            return -1;
        }

        public bool Contains(TElX509Certificate Certificate) => IndexOf(Certificate) >= 0;

        // Copies every certificate (with private keys) into the other storage.
        public void ExportTo(TElCustomCertStorage Storage)
        {
            EnsureLoaded();
            foreach (var cert in FList.ToArray()) Storage.Add(cert, true);
        }

        // The index of the certificate that issued the one given, or -1.
        public int GetIssuerCertificate(TElX509Certificate Certificate)
        {
            EnsureLoaded();
            if (Certificate == null || !Certificate.Loaded) return -1;
            for (int i = 0; i < FList.Count; i++)
            {
                var candidate = FList[i];
                if (!candidate.Loaded || candidate.Equals(Certificate)) continue;
                if (!candidate.Bc.SubjectDN.Equivalent(Certificate.Bc.IssuerDN)) continue;
                try
                {
                    Certificate.Bc.Verify(candidate.Bc.GetPublicKey());
                    return i;
                }
                catch (Exception) { }
            }
            return -1;
        }

        // The certificate followed by its issuers found in this storage, up to a self-signed one.
        public TElX509CertificateChain BuildChain(TElX509Certificate Certificate)
        {
            var chain = new TElX509CertificateChain();
            if (Certificate == null) return chain;
            chain.Add(Certificate);
            var seen = new HashSet<string>();
            var current = Certificate;
            while (current.Loaded && !current.SelfSigned && seen.Add(Convert.ToBase64String(current.GetHashSHA1())))
            {
                int issuer = GetIssuerCertificate(current);
                if (issuer < 0) break;
                current = FList[issuer];
                chain.Add(current);
            }
            return chain;
        }

        public TElX509CertificateChain BuildChain(int ChainIndex) => BuildChain(get_Certificates(ChainIndex));

        // All certificates as PEM; the password would encrypt private keys, which are not written.
        public bool SaveToStreamPEM(Stream Stream, string Password)
        {
            try
            {
                EnsureLoaded();
                var text = new StringBuilder();
                foreach (var cert in FList)
                    if (cert.Loaded) text.Append(Pem.Write(cert.Bc));
                byte[] bytes = Encoding.ASCII.GetBytes(text.ToString());
                Stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception) { return false; }
        }

        // Every certificate of a PEM text.
        public int LoadFromStreamPEM(Stream Stream, string Password, int Count)
        {
            byte[] data = Streams.Read(Stream, Count);
            try
            {
                foreach (object o in Pem.ReadAll(data, Password))
                {
                    if (o is Org.BouncyCastle.X509.X509Certificate bc)
                    {
                        var cert = new TElX509Certificate();
                        cert.LoadFromBuffer(bc.GetEncoded());
                        FList.Add(cert);
                    }
                }
                return 0;
            }
            catch (Exception) { return TElX509Certificate.SB_X509_ERROR_INVALID_DATA; }
        }

        public virtual void Dispose() { }
    }

    public class TElMemoryCertStorage : TElCustomCertStorage
    {
        public TElMemoryCertStorage() { }

        public TElMemoryCertStorage(object Owner) : base(Owner) { }
    }
}
