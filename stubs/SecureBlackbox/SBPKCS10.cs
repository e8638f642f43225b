// Stand-in for SecureBlackbox unit SBPKCS10 (not served): PKCS#10 certificate requests, built,
// signed, read and written by BouncyCastle (Pkcs10CertificationRequest, PEM reader/writer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using SBPublicKeyCrypto;
using SBStandIn;

namespace SBPKCS10
{
    public class EElCertificateRequestError : SBUtils.ESecureBlackboxError
    {
        public EElCertificateRequestError(string message) : base(message) { }
    }

    // Values of one request attribute.
    public class TElByteArrayList
    {
        readonly List<byte[]> items = new List<byte[]>();

        public int Count => items.Count;

        public int Add(byte[] Value)
        {
            items.Add(Value);
            return items.Count - 1;
        }


        public byte[] this[int Index] => items[Index];
    }

    // The request's attributes: type OIDs (DER content bytes) each with a list of DER values.
    public class TElPKCS10Attributes
    {
        readonly List<byte[]> types = new List<byte[]>();
        readonly List<TElByteArrayList> values = new List<TElByteArrayList>();

        public int Count
        {
            get => types.Count;
            set
            {
                while (types.Count > value) { types.RemoveAt(types.Count - 1); values.RemoveAt(values.Count - 1); }
                while (types.Count < value) { types.Add(new byte[0]); values.Add(new TElByteArrayList()); }
            }
        }

        public byte[] get_Attributes(int Index) => types[Index];
        public void set_Attributes(int Index, byte[] Value) => types[Index] = Value ?? new byte[0];
        public TElByteArrayList get_Values(int Index) => values[Index];

        internal void Clear() => Count = 0;

        internal void Add(string oid, IEnumerable<Asn1Encodable> attributeValues)
        {
            Count = Count + 1;
            set_Attributes(Count - 1, Oids.FromString(oid));
            foreach (var value in attributeValues) get_Values(Count - 1).Add(value.GetEncoded(Asn1Encodable.Der));
        }
    }

    public class TElCertificateRequest : IDisposable
    {
        // Generate's key algorithm ids: 0 and 1 RSA, 7 EC (P-256).
        const int KeyRsa = 0, KeyRsa2 = 1, KeyEc = 7;

        Pkcs10CertificationRequest request;
        TElPublicKeyMaterial keyMaterial;

        public TElCertificateRequest() { }

        public TElCertificateRequest(object Owner) { }

        public SBRDN.TElRelativeDistinguishedName Subject { get; private set; } = new SBRDN.TElRelativeDistinguishedName();

        public TElPKCS10Attributes Attributes { get; } = new TElPKCS10Attributes();

        // Included bit 2 asks for a subject key identifier extension.
        public SBX509Ext.TElCertificateExtensions Extensions { get; } = new SBX509Ext.TElCertificateExtensions();

        public int Options { get; set; }

        // Use the key material given by SetKeyMaterial instead of generating a new pair.
        public bool PreserveKeyMaterial { get; set; }

        public TElPublicKeyMaterial KeyMaterial => keyMaterial;

        public void SetKeyMaterial(TElPublicKeyMaterial Material) => keyMaterial = Material;

        // Signature algorithm ids: a SecureBlackbox digest id, or a small id (8 and anything
        // unknown: SHA-256; 3: SHA-1; 9: SHA-384; 10: SHA-512).
        static int DigestOf(int signatureAlgorithm)
        {
            if (signatureAlgorithm >= Algorithms.Unknown && signatureAlgorithm <= Algorithms.Whirlpool && Algorithms.DigestOid(signatureAlgorithm) != null)
                return signatureAlgorithm;
            switch (signatureAlgorithm)
            {
                case 3: return Algorithms.Sha1;
                case 9: return Algorithms.Sha384;
                case 10: return Algorithms.Sha512;
                default: return Algorithms.Sha256;
            }
        }

        static string SignatureName(int digest, bool ec)
        {
            string hash = Algorithms.DigestName(digest).Replace("-", "");
            return hash + (ec ? "withECDSA" : "withRSA");
        }

        // Makes (or takes) the key pair and builds the signed request.
        public void Generate(int PublicKeyAlgorithm, int Bits, int SignatureAlgorithm)
        {
            bool ec = PublicKeyAlgorithm == KeyEc;
            if (!(PreserveKeyMaterial && keyMaterial != null))
            {
                if (ec)
                {
                    var generator = new ECKeyPairGenerator();
                    generator.Init(new ECKeyGenerationParameters(Org.BouncyCastle.Asn1.X9.X9ObjectIdentifiers.Prime256v1, new SecureRandom()));
                    var pair = generator.GenerateKeyPair();
                    keyMaterial = new TElECKeyMaterial { PublicKey = pair.Public, PrivateKey = pair.Private };
                }
                else if (PublicKeyAlgorithm == KeyRsa || PublicKeyAlgorithm == KeyRsa2)
                {
                    var rsa = new TElRSAKeyMaterial();
                    rsa.Generate(Bits > 0 ? Bits : 2048);
                    keyMaterial = rsa;
                }
                else throw new EElCertificateRequestError("Unsupported public key algorithm " + PublicKeyAlgorithm);
            }
            else ec = keyMaterial.PublicKey is ECPublicKeyParameters;
            if (keyMaterial.PrivateKey == null) throw new EElCertificateRequestError("The key material has no private key to sign the request");

            var attributes = new List<Asn1Encodable>();
            var extensions = new Dictionary<DerObjectIdentifier, X509Extension>();
            if ((Extensions.Included & SBX509Ext.TElCertificateExtensions.crSubjectKeyIdentifier) != 0)
            {
                var spki = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keyMaterial.PublicKey);
                byte[] id = Algorithms.Hash(Algorithms.Sha1, spki.PublicKey.GetBytes());
                extensions[X509Extensions.SubjectKeyIdentifier] = new X509Extension(false, new DerOctetString(new SubjectKeyIdentifier(id)));
                Extensions.SubjectKeyIdentifier = new SBX509Ext.TElSubjectKeyIdentifierExtension
                {
                    KeyIdentifier = id,
                    OID = Oids.FromString(X509Extensions.SubjectKeyIdentifier.Id),
                };
            }
            if (extensions.Count > 0)
                attributes.Add(new AttributePkcs(PkcsObjectIdentifiers.Pkcs9AtExtensionRequest, new DerSet(new X509Extensions(extensions))));
            for (int i = 0; i < Attributes.Count; i++)
            {
                byte[] type = Attributes.get_Attributes(i);
                if (type.Length == 0) continue;
                var values = new Asn1EncodableVector();
                var list = Attributes.get_Values(i);
                for (int j = 0; j < list.Count; j++) values.Add(Asn1Object.FromByteArray(list[j]));
                attributes.Add(new AttributePkcs(Oids.ToIdentifier(type), new DerSet(values)));
            }

            var signer = new Asn1SignatureFactory(SignatureName(DigestOf(SignatureAlgorithm), ec), keyMaterial.PrivateKey, new SecureRandom());
            request = new Pkcs10CertificationRequest(signer, Subject.ToX509Name(), keyMaterial.PublicKey, new DerSet(attributes.ToArray()));
        }

        Pkcs10CertificationRequest Request => request ?? throw new EElCertificateRequestError("The request is not generated or loaded");

        // --- the public key ---

        // The subjectPublicKey bits (PKCS#1 RSAPublicKey for RSA), as TElX509Certificate.GetPublicKeyBlob.
        public byte[] PublicKeyBlob => Request.GetCertificationRequestInfo().SubjectPublicKeyInfo.PublicKey.GetBytes();

        // The private key as PKCS#8 DER.
        public bool GetPrivateKey(out byte[] Buffer)
        {
            Buffer = null;
            if (keyMaterial?.PrivateKey == null) return false;
            Buffer = PrivateKeyInfoFactory.CreatePrivateKeyInfo(keyMaterial.PrivateKey).GetEncoded();
            return true;
        }

        // --- loading ---

        void Load(Pkcs10CertificationRequest loaded)
        {
            request = loaded;
            var info = loaded.GetCertificationRequestInfo();
            Subject = new SBRDN.TElRelativeDistinguishedName(info.Subject);
            Attributes.Clear();
            if (info.Attributes != null)
            {
                foreach (Asn1Encodable item in info.Attributes)
                {
                    var attribute = AttributePkcs.GetInstance(item);
                    Attributes.Add(attribute.AttrType.Id, attribute.AttrValues.ToArray());
                }
            }
            AsymmetricKeyParameter pub = loaded.GetPublicKey();
            if (keyMaterial?.PublicKey == null || !keyMaterial.PublicKey.Equals(pub))
            {
                keyMaterial = pub is ECPublicKeyParameters ? new TElECKeyMaterial() : new TElRSAKeyMaterial();
                keyMaterial.PublicKey = pub;
            }
        }

        public void LoadFromBuffer(byte[] Buffer)
        {
            if (Pem.LooksLikePem(Buffer)) { LoadFromBufferPEM(Buffer); return; }
            Load(new Pkcs10CertificationRequest(Pem.TrimZeros(Buffer)));
        }

        public void LoadFromBufferPEM(byte[] Buffer)
        {
            if (Buffer == null || Buffer.Length == 0) throw new EElCertificateRequestError("Empty request data");
            if (!Pem.LooksLikePem(Buffer)) { LoadFromBuffer(Buffer); return; }
            var found = Pem.ReadAll(Buffer, "").OfType<Pkcs10CertificationRequest>().FirstOrDefault();
            Load(found ?? throw new EElCertificateRequestError("No certificate request in the PEM data"));
        }

        public void LoadFromStream(Stream Stream, int Count) => LoadFromBuffer(Streams.Read(Stream, Count));

        public void LoadFromStreamPEM(Stream Stream, int Count) => LoadFromBufferPEM(Streams.Read(Stream, Count));

        // The private key of the request (PEM, encrypted with Password); 0 on success.
        public int LoadKeyFromBufferPEM(byte[] Buffer, int StartIndex, int Count, string Password)
        {
            AsymmetricKeyParameter key;
            try { key = Pem.ReadPrivateKey(Streams.Slice(Buffer, StartIndex, Count), Password); }
            catch (Exception) { return TElX509CertificateErrors.InvalidKey; }
            if (key == null) return TElX509CertificateErrors.InvalidKey;
            var material = key is ECPrivateKeyParameters ? new TElECKeyMaterial() : (TElPublicKeyMaterial)new TElRSAKeyMaterial();
            material.PrivateKey = key;
            material.PublicKey = request?.GetPublicKey() ?? keyMaterial?.PublicKey;
            keyMaterial = material;
            return 0;
        }

        public int LoadKeyFromStreamPEM(Stream Stream, string Password, int Count)
        {
            byte[] data = Streams.Read(Stream, Count);
            return LoadKeyFromBufferPEM(data, 0, data.Length, Password);
        }

        // --- saving ---

        public void SaveToBuffer(out byte[] Buffer) => Buffer = Request.GetEncoded();

        public void SaveToStream(Stream Stream)
        {
            byte[] der = Request.GetEncoded();
            Stream.Write(der, 0, der.Length);
        }

        public void SaveToStreamPEM(Stream Stream)
        {
            byte[] pem = Encoding.ASCII.GetBytes(Pem.Write(Request));
            Stream.Write(pem, 0, pem.Length);
        }

        AsymmetricKeyParameter Key => keyMaterial?.PrivateKey ?? throw new EElCertificateRequestError("The request has no exportable private key");

        // The private key as PKCS#8 DER.
        public void SaveKeyToStream(Stream Stream)
        {
            byte[] der = PrivateKeyInfoFactory.CreatePrivateKeyInfo(Key).GetEncoded();
            Stream.Write(der, 0, der.Length);
        }

        // The private key as PEM, encrypted with the password (3DES) unless it is empty.
        public void SaveKeyToBufferPEM(out byte[] Buffer, string Password) =>
            Buffer = Encoding.ASCII.GetBytes(Pem.WriteEncryptedKey(Key, Password));

        public void SaveKeyToStreamPEM(Stream Stream, string Password)
        {
            SaveKeyToBufferPEM(out byte[] pem, Password);
            Stream.Write(pem, 0, pem.Length);
        }

        public void Dispose() { }
    }

    static class TElX509CertificateErrors
    {
        internal const int InvalidKey = SBX509.TElX509Certificate.SB_X509_ERROR_NO_PRIVATE_KEY;
    }
}
