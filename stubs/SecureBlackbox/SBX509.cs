// Stand-in for SecureBlackbox unit SBX509 (not served): the X.509 certificate class and its
// companions. Parsing, names, extensions and thumbprints are handed on to BouncyCastle; the
// Windows-side view (handle, private key of a store certificate) to X509Certificate2; PEM, DER
// and PFX loading and saving to BouncyCastle's readers and Pkcs12Store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using SBStandIn;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace SBX509
{
    public enum TSBCertificateValidity { cvOk, cvSelfSigned, cvInvalid, cvStorageError, cvChainUnvalidated }

    public delegate void TSBCertificateValidateEvent(object Sender, TElX509Certificate X509Certificate, ref TSBCertificateValidity Validity, ref int Reason);

    // The commonly read fields of a distinguished name (the first value of each).
    public class TName
    {
        public string Country = "";
        public string StateOrProvince = "";
        public string Locality = "";
        public string Organization = "";
        public string OrganizationUnit = "";
        public string CommonName = "";
        public string EMailAddress = "";

        internal static TName From(X509Name name)
        {
            string first(DerObjectIdentifier oid)
            {
                var values = name.GetValueList(oid);
                return values.Count > 0 ? values[0] : "";
            }
            return new TName
            {
                Country = first(X509Name.C),
                StateOrProvince = first(X509Name.ST),
                Locality = first(X509Name.L),
                Organization = first(X509Name.O),
                OrganizationUnit = first(X509Name.OU),
                CommonName = first(X509Name.CN),
                EMailAddress = first(X509Name.EmailAddress),
            };
        }
    }

    public class EElX509Error : SBUtils.ESecureBlackboxError
    {
        public EElX509Error(string message) : base(message) { }
        public EElX509Error(string message, int errorCode) : base(message, errorCode) { }
    }

    public class TElX509Certificate : IDisposable
    {
        // Result codes of the loading and saving methods (0 is success).
        public const int SB_X509_ERROR_INVALID_DATA = 0x1F01;
        public const int SB_X509_ERROR_INVALID_PASSWORD = 0x1F02;
        public const int SB_X509_ERROR_NO_CERTIFICATE = 0x1F03;
        public const int SB_X509_ERROR_NO_PRIVATE_KEY = 0x1F04;
        public const int SB_X509_ERROR_BUFFER_TOO_SMALL = 0x1F05;

        byte[] der;
        BcCertificate bc;
        X509Certificate2 native;
        AsymmetricKeyParameter privateKey;
        SBPublicKeyCrypto.TElPublicKeyMaterial keyMaterial;
        SBX509Ext.TElCertificateExtensions extensions;

        public TElX509Certificate() { }

        public TElX509Certificate(object Owner) { }

        // --- the certificate as read by BouncyCastle ---

        internal BcCertificate Bc => bc ?? throw new EElX509Error("The certificate is not loaded", SB_X509_ERROR_NO_CERTIFICATE);

        internal bool Loaded => bc != null;

        internal AsymmetricKeyParameter PrivateKeyParameter => privateKey;

        internal X509Certificate2 NativeCertificate => native;

        internal void SetPrivateKey(AsymmetricKeyParameter key)
        {
            privateKey = key;
            keyMaterial = null;
        }

        void Load(byte[] data)
        {
            var parsed = new X509CertificateParser().ReadCertificate(data);
            if (parsed == null) throw new EElX509Error("No certificate in the data", SB_X509_ERROR_NO_CERTIFICATE);
            bc = parsed;
            der = parsed.GetEncoded();
            native = null;
            privateKey = null;
            keyMaterial = null;
            extensions = null;
        }

        // --- loading ---

        public void LoadFromBuffer(byte[] Buffer)
        {
            if (Buffer == null || Buffer.Length == 0) throw new EElX509Error("Empty certificate data", SB_X509_ERROR_INVALID_DATA);
            if (Pem.LooksLikePem(Buffer))
            {
                int rc = LoadFromBufferPEM(Buffer, "");
                if (rc != 0) throw new EElX509Error("Invalid PEM certificate", rc);
                return;
            }
            Load(Pem.TrimZeros(Buffer));
        }

        public void LoadFromBuffer(byte[] Buffer, int StartIndex, int Count) => LoadFromBuffer(Streams.Slice(Buffer, StartIndex, Count));

        public void LoadFromStream(Stream Stream, int Count) => LoadFromBuffer(Streams.Read(Stream, Count));

        public void LoadFromStream(Stream Stream) => LoadFromStream(Stream, 0);

        // A PEM text with the certificate and maybe its private key (encrypted with Password).
        public int LoadFromBufferPEM(byte[] Buffer, string Password)
        {
            if (Buffer == null || Buffer.Length == 0) return SB_X509_ERROR_INVALID_DATA;
            List<object> objects;
            try { objects = Pem.ReadAll(Buffer, Password); }
            catch (PasswordException) { return SB_X509_ERROR_INVALID_PASSWORD; }
            catch (Exception) { return SB_X509_ERROR_INVALID_DATA; }
            var cert = objects.OfType<BcCertificate>().FirstOrDefault();
            if (cert == null) return SB_X509_ERROR_NO_CERTIFICATE;
            Load(cert.GetEncoded());
            var pair = objects.OfType<AsymmetricCipherKeyPair>().FirstOrDefault();
            var key = pair?.Private ?? objects.OfType<AsymmetricKeyParameter>().FirstOrDefault(k => k.IsPrivate);
            if (key != null) SetPrivateKey(key);
            return 0;
        }

        public int LoadFromBufferPEM(byte[] Buffer, int StartIndex, int Count, string Password) => LoadFromBufferPEM(Streams.Slice(Buffer, StartIndex, Count), Password);

        public int LoadFromStreamPEM(Stream Stream, string Password, int Count) => LoadFromBufferPEM(Streams.Read(Stream, Count), Password);

        // A PKCS#12 (PFX) file with the certificate and its private key.
        public int LoadFromBufferPFX(byte[] Buffer, string Password)
        {
            try
            {
                var store = new Pkcs12StoreBuilder().Build();
                store.Load(new MemoryStream(Buffer), (Password ?? "").ToCharArray());
                foreach (string alias in store.Aliases)
                {
                    if (store.IsKeyEntry(alias))
                    {
                        Load(store.GetCertificate(alias).Certificate.GetEncoded());
                        SetPrivateKey(store.GetKey(alias).Key);
                        return 0;
                    }
                }
                foreach (string alias in store.Aliases)
                {
                    if (store.IsCertificateEntry(alias))
                    {
                        Load(store.GetCertificate(alias).Certificate.GetEncoded());
                        return 0;
                    }
                }
                return SB_X509_ERROR_NO_CERTIFICATE;
            }
            catch (IOException) { return SB_X509_ERROR_INVALID_PASSWORD; }
            catch (Exception) { return SB_X509_ERROR_INVALID_DATA; }
        }

        // PEM, DER or PFX, told apart by their content.
        public int LoadFromBufferAuto(byte[] Buffer, string Password)
        {
            if (Buffer == null || Buffer.Length == 0) return SB_X509_ERROR_INVALID_DATA;
            if (Pem.LooksLikePem(Buffer)) return LoadFromBufferPEM(Buffer, Password);
            try
            {
                Load(Pem.TrimZeros(Buffer));
                return 0;
            }
            catch (Exception) { }
            return LoadFromBufferPFX(Buffer, Password);
        }

        public int LoadFromFileAuto(string Filename, string Password)
        {
            try { return LoadFromBufferAuto(File.ReadAllBytes(Filename), Password); }
            catch (IOException) { return SB_X509_ERROR_INVALID_DATA; }
            catch (UnauthorizedAccessException) { return SB_X509_ERROR_INVALID_DATA; }
        }

        // --- the private key ---

        public void LoadKeyFromBuffer(byte[] Buffer)
        {
            var key = Pem.ReadPrivateKey(Buffer, "");
            if (key == null) throw new EElX509Error("Invalid private key", SB_X509_ERROR_NO_PRIVATE_KEY);
            SetPrivateKey(key);
        }

        public void LoadKeyFromBuffer(byte[] Buffer, int StartIndex, int Count) => LoadKeyFromBuffer(Streams.Slice(Buffer, StartIndex, Count));

        public void LoadKeyFromStream(Stream Stream, int Count) => LoadKeyFromBuffer(Streams.Read(Stream, Count));

        public int LoadKeyFromBufferPEM(byte[] Buffer, string Password)
        {
            try
            {
                var key = Pem.ReadPrivateKey(Buffer, Password);
                if (key == null) return SB_X509_ERROR_NO_PRIVATE_KEY;
                SetPrivateKey(key);
                return 0;
            }
            catch (PasswordException) { return SB_X509_ERROR_INVALID_PASSWORD; }
            catch (Exception) { return SB_X509_ERROR_INVALID_DATA; }
        }

        public int LoadKeyFromBufferAuto(byte[] Buffer, int StartIndex, int Count, string Password) =>
            LoadKeyFromBufferPEM(Streams.Slice(Buffer, StartIndex, Count), Password);

        public bool PrivateKeyExists => privateKey != null || (native?.HasPrivateKey ?? false);

        // A key held here (from PEM/PFX) can be written out; a store key only when its container allows.
        public bool PrivateKeyExtractable
        {
            get
            {
                if (privateKey != null) return true;
                if (native == null || !native.HasPrivateKey) return false;
                try
                {
                    var rsa = native.GetRSAPrivateKey();
                    rsa?.ExportParameters(true);
                    return rsa != null;
                }
                catch (Exception) { return false; }
            }
        }

        // Whether the key material is sound: the private key, when there is one, belongs to the
        // certificate's public key.
        public bool IsKeyValid()
        {
            if (!Loaded) return false;
            try
            {
                AsymmetricKeyParameter pub = Bc.GetPublicKey();
                if (privateKey is RsaPrivateCrtKeyParameters rsaPriv && pub is RsaKeyParameters rsaPub)
                    return rsaPriv.Modulus.Equals(rsaPub.Modulus) && rsaPriv.PublicExponent.Equals(rsaPub.Exponent);
                if (privateKey is RsaKeyParameters rsaPlain && pub is RsaKeyParameters rsaPub2)
                    return rsaPlain.Modulus.Equals(rsaPub2.Modulus);
                if (privateKey is ECPrivateKeyParameters ecPriv && pub is ECPublicKeyParameters ecPub)
                    return ecPub.Parameters.G.Multiply(ecPriv.D).Normalize().Equals(ecPub.Q.Normalize());
                if (privateKey == null && native != null && native.HasPrivateKey)
                {
                    var rsa = native.GetRSAPrivateKey();
                    if (rsa == null) return true;
                    var p = rsa.ExportParameters(false);
                    return new Org.BouncyCastle.Math.BigInteger(1, p.Modulus).Equals(((RsaKeyParameters)pub).Modulus);
                }
                return privateKey == null;
            }
            catch (Exception) { return false; }
        }

        public SBPublicKeyCrypto.TElPublicKeyMaterial KeyMaterial
        {
            get
            {
                if (keyMaterial == null && Loaded)
                    keyMaterial = SBPublicKeyCrypto.TElPublicKeyMaterial.ForCertificate(this);
                return keyMaterial;
            }
        }

        // Takes the key (with its private part) from a key material, e.g. one generated for a request.
        public void SetKeyMaterial(SBPublicKeyCrypto.TElPublicKeyMaterial Material)
        {
            privateKey = Material?.PrivateKey;
            keyMaterial = Material;
        }

        // --- saving ---

        public byte[] CertificateBinary => der == null ? null : (byte[])der.Clone();

        public void SaveToBuffer(out byte[] Buffer) => Buffer = CertificateBinary;

        public void SaveToStream(Stream Stream) => Stream.Write(der, 0, der.Length);

        public int SaveToBufferPEM(out byte[] Buffer, string Password)
        {
            Buffer = System.Text.Encoding.ASCII.GetBytes(Pem.Write(Bc));
            return 0;
        }

        byte[] BuildPfx(string password)
        {
            AsymmetricKeyParameter key = privateKey ?? NativePrivateKey();
            if (key == null) throw new EElX509Error("The certificate has no exportable private key", SB_X509_ERROR_NO_PRIVATE_KEY);
            var store = new Pkcs12StoreBuilder().Build();
            var entry = new X509CertificateEntry(Bc);
            string alias = SubjectName.CommonName;
            if (string.IsNullOrEmpty(alias)) alias = "certificate";
            store.SetKeyEntry(alias, new AsymmetricKeyEntry(key), new[] { entry });
            var output = new MemoryStream();
            store.Save(output, (password ?? "").ToCharArray(), new SecureRandom());
            return output.ToArray();
        }

        AsymmetricKeyParameter NativePrivateKey()
        {
            if (native == null || !native.HasPrivateKey) return null;
            try
            {
                var rsa = native.GetRSAPrivateKey();
                return rsa == null ? null : DotNetUtilities.GetRsaKeyPair(rsa.ExportParameters(true)).Private;
            }
            catch (Exception) { return null; }
        }

        // Two-pass form: with a too small buffer only Size is set (and the result says so).
        public int SaveToBufferPFX(ref byte[] Buffer, int StartIndex, ref int Size, string Password)
        {
            byte[] pfx;
            try { pfx = BuildPfx(Password); }
            catch (Exception) { return SB_X509_ERROR_NO_PRIVATE_KEY; }
            if (Buffer == null || Buffer.Length - StartIndex < pfx.Length)
            {
                Size = pfx.Length;
                return SB_X509_ERROR_BUFFER_TOO_SMALL;
            }
            System.Buffer.BlockCopy(pfx, 0, Buffer, StartIndex, pfx.Length);
            Size = pfx.Length;
            return 0;
        }

        // The key and certificate encryption algorithms given are PBE ids; BouncyCastle's
        // PKCS#12 defaults (3DES for the key, RC2 for the certificate) are used.
        public int SaveToBufferPFX(out byte[] Buffer, string Password, int KeyEncryptionAlgorithm, int CertEncryptionAlgorithm)
        {
            try
            {
                Buffer = BuildPfx(Password);
                return 0;
            }
            catch (Exception)
            {
                Buffer = null;
                return SB_X509_ERROR_NO_PRIVATE_KEY;
            }
        }

        public int SaveToBufferPFX(out byte[] Buffer, string Password) => SaveToBufferPFX(out Buffer, Password, 0, 0);

        // Writes the certificate to a file in the given format: 1 DER, 2 PEM, 3 PFX (with its
        // private key, protected by the password). A failure throws.
        public void SaveToFile(string FileName, string Password, int Format)
        {
            byte[] data;
            switch (Format)
            {
                case 1: data = CertificateBinary; break;
                case 2: SaveToBufferPEM(out data, Password); break;
                case 3: data = BuildPfx(Password); break;
                default: throw new EElX509Error("Unsupported certificate file format " + Format, SB_X509_ERROR_INVALID_DATA);
            }
            if (data == null) throw new EElX509Error("The certificate is not loaded", SB_X509_ERROR_NO_CERTIFICATE);
            File.WriteAllBytes(FileName, data);
        }

        // --- fields ---

        public byte[] SerialNumber => Loaded ? Bc.SerialNumber.ToByteArray() : null;

        public DateTime ValidFrom => Loaded ? Bc.NotBefore.ToUniversalTime() : DateTime.MinValue;

        public DateTime ValidTo => Loaded ? Bc.NotAfter.ToUniversalTime() : DateTime.MinValue;

        public TName SubjectName => Loaded ? TName.From(Bc.SubjectDN) : new TName();

        public TName IssuerName => Loaded ? TName.From(Bc.IssuerDN) : new TName();

        public SBRDN.TElRelativeDistinguishedName SubjectRDN => Loaded ? new SBRDN.TElRelativeDistinguishedName(Bc.SubjectDN) : new SBRDN.TElRelativeDistinguishedName();

        public SBRDN.TElRelativeDistinguishedName IssuerRDN => Loaded ? new SBRDN.TElRelativeDistinguishedName(Bc.IssuerDN) : new SBRDN.TElRelativeDistinguishedName();

        public int Version => Loaded ? Bc.Version : 0;

        public SBX509Ext.TElCertificateExtensions Extensions
        {
            get
            {
                if (extensions == null && Loaded) extensions = new SBX509Ext.TElCertificateExtensions(Bc);
                return extensions;
            }
        }

        // Issued by itself: same subject and issuer, and the signature verifies with its own key.
        public bool SelfSigned
        {
            get
            {
                if (!Loaded || !Bc.SubjectDN.Equivalent(Bc.IssuerDN)) return false;
                try
                {
                    Bc.Verify(Bc.GetPublicKey());
                    return true;
                }
                catch (Exception) { return false; }
            }
        }

        // Signature kinds as the callers name them: 11 RSA, 12 ECDSA, 4 DSA, 6 GOST, 0 none.
        public int SignatureAlgorithm
        {
            get
            {
                if (!Loaded) return 0;
                string oid = Bc.SigAlgOid;
                if (oid.StartsWith("1.2.840.113549.1.1.")) return 11;
                if (oid.StartsWith("1.2.840.10045.4.")) return 12;
                if (oid.StartsWith("1.2.840.10040.4.") || oid.StartsWith("2.16.840.1.101.3.4.3.")) return 4;
                if (oid.StartsWith("1.2.643.")) return 6;
                return 0;
            }
        }

        // Public key kinds as the callers name them: 1 RSA, 2 DSS, 3 DH, 7 EC, 9 GOST EC.
        public int PublicKeyAlgorithm
        {
            get
            {
                if (!Loaded) return 0;
                string oid = Bc.CertificateStructure.SubjectPublicKeyInfo.Algorithm.Algorithm.Id;
                switch (oid)
                {
                    case "1.2.840.113549.1.1.1": case "1.2.840.113549.1.1.10": return 1;
                    case "1.2.840.10040.4.1": return 2;
                    case "1.2.840.10046.2.1": return 3;
                    case "1.2.840.10045.2.1": return 7;
                    case "1.2.643.2.2.19": return 9;
                    default: return 0;
                }
            }
        }

        public SBAlgorithmIdentifiers.TElAlgorithmIdentifier PublicKeyAlgorithmIdentifier =>
            Loaded ? SBAlgorithmIdentifiers.TElAlgorithmIdentifier.Create(Bc.CertificateStructure.SubjectPublicKeyInfo.Algorithm) : null;

        public int GetPublicKeySize()
        {
            if (!Loaded) return 0;
            AsymmetricKeyParameter pub = Bc.GetPublicKey();
            if (pub is RsaKeyParameters rsa) return rsa.Modulus.BitLength;
            if (pub is ECPublicKeyParameters ec) return ec.Parameters.Curve.FieldSize;
            if (pub is DsaPublicKeyParameters dsa) return dsa.Parameters.P.BitLength;
            return 0;
        }

        // The subjectPublicKey bits (PKCS#1 RSAPublicKey for RSA, the point for EC).
        public byte[] GetPublicKeyBlob() => Loaded ? Bc.CertificateStructure.SubjectPublicKeyInfo.PublicKey.GetBytes() : null;

        public void GetPublicKeyBlob(out byte[] Buffer) => Buffer = GetPublicKeyBlob();

        // The certificate's digest with the SecureBlackbox digest id given.
        public byte[] GetCertificateHash(int Algorithm) => der == null ? null : Algorithms.Hash(Algorithm, der);

        public byte[] GetHashSHA1() => GetCertificateHash(Algorithms.Sha1);

        public byte[] GetHashMD5() => GetCertificateHash(Algorithms.Md5);

        public byte[] GetHashSHA256() => GetCertificateHash(Algorithms.Sha256);

        // --- storage-side properties ---

        public string PKCS11Label { get; set; }

        public string StorageName { get; set; }

        string friendlyName;

        public string FriendlyName
        {
            get => friendlyName ?? native?.FriendlyName ?? "";
            set => friendlyName = value;
        }

        public object Tag { get; set; }

        // The Windows certificate context; none here unless the certificate came from an X509Store.
        public IntPtr CertHandle => native?.Handle ?? IntPtr.Zero;

        public IntPtr Handle => CertHandle;

        // --- X509Certificate2 ---

        public void FromX509Certificate2(X509Certificate2 Certificate)
        {
            Load(Certificate.RawData);
            native = Certificate;
        }

        // The certificate as X509Certificate2; with a key held here and IncludePrivateKey, the key
        // is joined by a PKCS#12 round trip.
        public X509Certificate2 ToX509Certificate2(bool IncludePrivateKey)
        {
            if (native != null) return native;
            if (!Loaded) return null;
            if (IncludePrivateKey && privateKey != null)
            {
                string password = Guid.NewGuid().ToString("N");
                return new X509Certificate2(BuildPfx(password), password, X509KeyStorageFlags.Exportable);
            }
            return new X509Certificate2(der);
        }

        public X509Certificate2 ToX509Certificate2() => ToX509Certificate2(false);

        public void Clone(TElX509Certificate Dest, bool CopyPrivateKey)
        {
            if (Dest == null || !Loaded) return;
            Dest.Load(der);
            Dest.native = native;
            if (CopyPrivateKey) Dest.SetPrivateKey(privateKey);
            Dest.PKCS11Label = PKCS11Label;
            Dest.StorageName = StorageName;
            Dest.friendlyName = friendlyName;
        }

        public bool Equals(TElX509Certificate other) =>
            other != null && der != null && other.der != null && SBUtils.__Global.CompareContent(der, other.der);

        public void Dispose() { }
    }

    // An ordered chain of certificates (end entity first).
    public class TElX509CertificateChain
    {
        readonly List<TElX509Certificate> certificates = new List<TElX509Certificate>();

        public TElX509CertificateChain() { }

        public TElX509CertificateChain(object Owner) { }

        public int Count => certificates.Count;

        public TElX509Certificate get_Certificates(int Index) => certificates[Index];

        public TElX509Certificate[] Certificates => certificates.ToArray();

        public int Add(TElX509Certificate Certificate)
        {
            certificates.Add(Certificate);
            return certificates.Count - 1;
        }
    }
}
