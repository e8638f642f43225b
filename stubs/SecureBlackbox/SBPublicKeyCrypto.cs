// Stand-in for SecureBlackbox unit SBPublicKeyCrypto (not served): RSA and EC key materials and
// detached signing / verifying. Keys held in software are BouncyCastle keys; a key that stays in
// a certificate store is used through the X509Certificate2's RSA / ECDsa object.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using SBStandIn;

namespace SBPublicKeyCrypto
{
    public enum TSBPublicKeyVerificationResult { pkvrSuccess = 0, pkvrInvalidSignature, pkvrKeyNotFound, pkvrFailure, vrSuccess = pkvrSuccess }
    public enum TSBPublicKeyCryptoEncoding { pkeBinary, pkeBase64, pkeAuto }
    public enum TSBRSAPublicKeyCryptoType { rsapktPKCS1, rsapktOAEP, rsapktPSS, rsapktSSL3 }

    public class EElPublicKeyCryptoError : SBUtils.ESecureBlackboxError
    {
        public EElPublicKeyCryptoError(string message) : base(message) { }
    }

    public class TElPublicKeyMaterial : IDisposable
    {
        internal AsymmetricKeyParameter PublicKey;
        internal AsymmetricKeyParameter PrivateKey;
        // The private key of a store certificate that cannot be exported.
        internal AsymmetricAlgorithm NativeKey;

        public TElPublicKeyMaterial() { }

        public TElPublicKeyMaterial(SBCryptoProv.TElCustomCryptoProvider CryptoProvider) { this.CryptoProvider = CryptoProvider; }

        public SBCryptoProv.TElCustomCryptoProvider CryptoProvider { get; }

        // The key identifier (a token's CKA_ID).
        public byte[] KeyID { get; set; }

        public bool PublicKeyExists => PublicKey != null;

        // Whether the private (secret) part is present.
        public bool SecretKey => PrivateKey != null || NativeKey != null;

        public bool Valid => PublicKey != null;

        public int Bits
        {
            get
            {
                if (PublicKey is RsaKeyParameters rsa) return rsa.Modulus.BitLength;
                if (PublicKey is ECPublicKeyParameters ec) return ec.Parameters.Curve.FieldSize;
                return 0;
            }
        }

        internal static TElPublicKeyMaterial ForCertificate(SBX509.TElX509Certificate cert)
        {
            AsymmetricKeyParameter pub = cert.Bc.GetPublicKey();
            TElPublicKeyMaterial material;
            if (pub is RsaKeyParameters) material = new TElRSAKeyMaterial();
            else if (pub is ECPublicKeyParameters) material = new TElECKeyMaterial();
            else material = new TElPublicKeyMaterial();
            material.PublicKey = pub;
            material.PrivateKey = cert.PrivateKeyParameter;
            var native = cert.NativeCertificate;
            if (material.PrivateKey == null && native != null && native.HasPrivateKey)
            {
                try
                {
                    material.NativeKey = (AsymmetricAlgorithm)native.GetRSAPrivateKey() ?? native.GetECDsaPrivateKey();
                }
                catch (Exception) { material.NativeKey = null; }
                if (material.NativeKey == null)
                {
                    try { material.NativeKey = native.PrivateKey; }
                    catch (Exception) { }
                }
            }
            return material;
        }

        // The public key: PKCS#1 RSAPublicKey for RSA, the SubjectPublicKeyInfo otherwise.
        public void SavePublic(Stream Stream)
        {
            if (PublicKey == null) throw new EElPublicKeyCryptoError("No public key");
            byte[] data;
            if (PublicKey is RsaKeyParameters rsa) data = new RsaPublicKeyStructure(rsa.Modulus, rsa.Exponent).GetEncoded();
            else data = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(PublicKey).GetEncoded();
            Stream.Write(data, 0, data.Length);
        }

        public void SavePublic(out byte[] Buffer)
        {
            var ms = new MemoryStream();
            SavePublic(ms);
            Buffer = ms.ToArray();
        }

        // The private key as PKCS#8.
        public void SaveSecret(Stream Stream)
        {
            if (PrivateKey == null) throw new EElPublicKeyCryptoError("No exportable private key");
            byte[] data = Org.BouncyCastle.Pkcs.PrivateKeyInfoFactory.CreatePrivateKeyInfo(PrivateKey).GetEncoded();
            Stream.Write(data, 0, data.Length);
        }

        public void LoadSecret(byte[] Buffer)
        {
            var key = Pem.ReadPrivateKey(Buffer, "");
            if (key == null) throw new EElPublicKeyCryptoError("Invalid private key");
            PrivateKey = key;
            if (key is RsaPrivateCrtKeyParameters crt) PublicKey = new RsaKeyParameters(false, crt.Modulus, crt.PublicExponent);
            else if (key is ECPrivateKeyParameters ec) PublicKey = new ECPublicKeyParameters(ec.AlgorithmName, ec.Parameters.G.Multiply(ec.D).Normalize(), ec.Parameters);
        }

        public virtual void Dispose() { }
    }

    public class TElRSAKeyMaterial : TElPublicKeyMaterial
    {
        public TElRSAKeyMaterial() { }

        public TElRSAKeyMaterial(SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider) { }

        // RSASSA-PSS defaults of a key without own parameters: 20 bytes salt, trailer field 1.
        public int SaltSize { get; set; } = 20;
        public int TrailerField { get; set; } = 1;

        public byte[] PublicModulus => (PublicKey as RsaKeyParameters)?.Modulus.ToByteArrayUnsigned();
        public byte[] PublicExponent => (PublicKey as RsaKeyParameters)?.Exponent.ToByteArrayUnsigned();

        // A new key pair of the given modulus size (public exponent 65537).
        public void Generate(int Bits)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(65537), new SecureRandom(), Bits, 100));
            AsymmetricCipherKeyPair pair = generator.GenerateKeyPair();
            PublicKey = pair.Public;
            PrivateKey = pair.Private;
            NativeKey = null;
        }
    }

    public class TElECKeyMaterial : TElPublicKeyMaterial
    {
        public TElECKeyMaterial() { }

        public TElECKeyMaterial(SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider) { }
    }

    public class TElPublicKeyCrypto : IDisposable
    {
        public TElPublicKeyCrypto() { }

        /// <summary>
        /// This stub ignores the crypto provider. The library's class carries out its key
        /// operations through the provider it is given.
        /// </summary>
        public TElPublicKeyCrypto(SBCryptoProv.TElCustomCryptoProvider CryptoProvider) { }

        public TElPublicKeyMaterial KeyMaterial { get; set; }

        // SecureBlackbox digest id used when the input is data (and for the digest info).
        public int HashAlgorithm { get; set; } = Algorithms.Sha1;

        // With a precomputed hash: the digest algorithm OID (DER content bytes) for the digest info.
        public byte[] HashFuncOID { get; set; }

        public bool InputIsHash { get; set; }

        public TSBPublicKeyCryptoEncoding InputEncoding { get; set; } = TSBPublicKeyCryptoEncoding.pkeBinary;

        public TSBPublicKeyCryptoEncoding OutputEncoding { get; set; } = TSBPublicKeyCryptoEncoding.pkeBinary;

        // The digest algorithm: HashFuncOID when it names a digest (or a signature scheme with a
        // digest), else HashAlgorithm.
        internal string DigestOid()
        {
            if (HashFuncOID != null && HashFuncOID.Length > 0)
            {
                string oid = Oids.ToString(HashFuncOID);
                if (Algorithms.DigestByOid(oid) != Algorithms.Unknown) return oid;
                string fromSignature = DigestOfSignatureOid(oid);
                if (fromSignature != null) return fromSignature;
            }
            return Algorithms.DigestOid(HashAlgorithm) ?? throw new EElPublicKeyCryptoError("Unsupported hash algorithm " + HashAlgorithm);
        }

        static string DigestOfSignatureOid(string oid)
        {
            switch (oid)
            {
                case "1.2.840.113549.1.1.5": case "1.2.840.10045.4.1": return Algorithms.DigestOid(Algorithms.Sha1);
                case "1.2.840.113549.1.1.14": case "1.2.840.10045.4.3.1": return Algorithms.DigestOid(Algorithms.Sha224);
                case "1.2.840.113549.1.1.11": case "1.2.840.10045.4.3.2": return Algorithms.DigestOid(Algorithms.Sha256);
                case "1.2.840.113549.1.1.12": case "1.2.840.10045.4.3.3": return Algorithms.DigestOid(Algorithms.Sha384);
                case "1.2.840.113549.1.1.13": case "1.2.840.10045.4.3.4": return Algorithms.DigestOid(Algorithms.Sha512);
                case "1.2.840.113549.1.1.4": return Algorithms.DigestOid(Algorithms.Md5);
                default: return null;
            }
        }

        byte[] Decode(byte[] data, int offset, int count)
        {
            byte[] bytes = Streams.Slice(data, offset, count);
            if (InputEncoding == TSBPublicKeyCryptoEncoding.pkeBase64) bytes = Convert.FromBase64String(System.Text.Encoding.ASCII.GetString(bytes));
            return bytes;
        }

        byte[] Encode(byte[] data) =>
            OutputEncoding == TSBPublicKeyCryptoEncoding.pkeBase64 ? System.Text.Encoding.ASCII.GetBytes(Convert.ToBase64String(data)) : data;

        // The hash that is signed: the input itself, or its digest.
        byte[] HashOf(byte[] input, string digestOid)
        {
            if (InputIsHash) return input;
            return Algorithms.Hash(Algorithms.DigestByOid(digestOid), input);
        }

        internal virtual byte[] SignHash(byte[] hash, string digestOid) => throw new EElPublicKeyCryptoError("Signing is not supported by this key type");

        internal virtual bool VerifyHash(byte[] hash, string digestOid, byte[] signature) => throw new EElPublicKeyCryptoError("Verifying is not supported by this key type");

        internal virtual int MaxSignatureSize => 1024;

        // Two-pass form: when the buffer is too small, only SignatureSize is set (to the largest
        // possible size); otherwise the signature is written and SignatureSize is its length.
        public void SignDetached(byte[] InBuffer, int InStartIndex, int InCount, ref byte[] SigBuffer, int SigStartIndex, ref int SignatureSize)
        {
            if (KeyMaterial == null || !KeyMaterial.SecretKey) throw new EElPublicKeyCryptoError("No private key");
            int room = SigBuffer == null ? 0 : SigBuffer.Length - SigStartIndex;
            if (room <= 0)
            {
                SignatureSize = MaxSignatureSize;
                return;
            }
            string digestOid = DigestOid();
            byte[] signature = Encode(SignHash(HashOf(Decode(InBuffer, InStartIndex, InCount), digestOid), digestOid));
            if (signature.Length > room)
            {
                SignatureSize = signature.Length;
                return;
            }
            Buffer.BlockCopy(signature, 0, SigBuffer, SigStartIndex, signature.Length);
            SignatureSize = signature.Length;
        }

        public byte[] SignDetached(byte[] InBuffer)
        {
            if (KeyMaterial == null || !KeyMaterial.SecretKey) throw new EElPublicKeyCryptoError("No private key");
            string digestOid = DigestOid();
            return Encode(SignHash(HashOf(Decode(InBuffer, 0, InBuffer.Length), digestOid), digestOid));
        }

        public TSBPublicKeyVerificationResult VerifyDetached(byte[] InBuffer, int InStartIndex, int InCount, byte[] SigBuffer, int SigStartIndex, int SigCount)
        {
            if (KeyMaterial?.PublicKey == null) return TSBPublicKeyVerificationResult.pkvrKeyNotFound;
            try
            {
                string digestOid = DigestOid();
                byte[] hash = HashOf(Decode(InBuffer, InStartIndex, InCount), digestOid);
                byte[] signature = Streams.Slice(SigBuffer, SigStartIndex, SigCount);
                return VerifyHash(hash, digestOid, signature) ? TSBPublicKeyVerificationResult.pkvrSuccess : TSBPublicKeyVerificationResult.pkvrInvalidSignature;
            }
            catch (EElPublicKeyCryptoError) { throw; }
            catch (Exception) { return TSBPublicKeyVerificationResult.pkvrFailure; }
        }

        public void Free() { KeyMaterial = null; }

        public virtual void Dispose() { }
    }

    public class TElRSAPublicKeyCrypto : TElPublicKeyCrypto
    {
        public TElRSAPublicKeyCrypto() { }

        public TElRSAPublicKeyCrypto(SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider) { }

        public TSBRSAPublicKeyCryptoType CryptoType { get; set; } = TSBRSAPublicKeyCryptoType.rsapktPKCS1;

        // RSASSA-PSS parameters; the mask generation is MGF1 with the signature's digest.
        public int SaltSize { get; set; } = 20;
        public int TrailerField { get; set; } = 1;
        /// <summary>
        /// This stub never reads MGFAlgorithm: MGF1 always uses the signature's digest. The
        /// library's class takes the MGF1 hash from this property.
        /// </summary>
        public int MGFAlgorithm { get; set; }

        internal override int MaxSignatureSize => (KeyMaterial?.Bits ?? 4096) / 8 + 1;

        static IDigest DigestFor(string digestOid) => DigestUtilities.GetDigest(digestOid);

        byte[] DigestInfo(byte[] hash, string digestOid) =>
            new DigestInfo(new AlgorithmIdentifier(new DerObjectIdentifier(digestOid), DerNull.Instance), hash).GetEncoded(Asn1Encodable.Der);

        static byte PssTrailer(int field) => field == 1 || field == 0 ? PssSigner.TrailerImplicit : (byte)field;

        internal override byte[] SignHash(byte[] hash, string digestOid)
        {
            var material = KeyMaterial;
            if (material.PrivateKey != null)
            {
                if (CryptoType == TSBRSAPublicKeyCryptoType.rsapktPSS)
                {
                    var pss = PssSigner.CreateRawSigner(new RsaBlindedEngine(), DigestFor(digestOid), DigestFor(digestOid), SaltSize, PssTrailer(TrailerField));
                    pss.Init(true, new ParametersWithRandom(material.PrivateKey, new SecureRandom()));
                    pss.BlockUpdate(hash, 0, hash.Length);
                    return pss.GenerateSignature();
                }
                var engine = new Pkcs1Encoding(new RsaBlindedEngine());
                engine.Init(true, material.PrivateKey);
                byte[] info = DigestInfo(hash, digestOid);
                return engine.ProcessBlock(info, 0, info.Length);
            }
            if (material.NativeKey is RSA rsa)
            {
                var name = NameOf(digestOid);
                var padding = CryptoType == TSBRSAPublicKeyCryptoType.rsapktPSS ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
                if (rsa is RSACryptoServiceProvider csp && padding == RSASignaturePadding.Pkcs1)
                    return csp.SignHash(hash, CryptoConfig.MapNameToOID(name.Name) ?? digestOid);
                return rsa.SignHash(hash, name, padding);
            }
            throw new EElPublicKeyCryptoError("The key is not an RSA key");
        }

        static HashAlgorithmName NameOf(string digestOid)
        {
            switch (Algorithms.DigestByOid(digestOid))
            {
                case Algorithms.Sha1: return HashAlgorithmName.SHA1;
                case Algorithms.Sha256: return HashAlgorithmName.SHA256;
                case Algorithms.Sha384: return HashAlgorithmName.SHA384;
                case Algorithms.Sha512: return HashAlgorithmName.SHA512;
                case Algorithms.Md5: return HashAlgorithmName.MD5;
                default: throw new EElPublicKeyCryptoError("Unsupported hash algorithm for a store key");
            }
        }

        internal override bool VerifyHash(byte[] hash, string digestOid, byte[] signature)
        {
            var pub = KeyMaterial.PublicKey as RsaKeyParameters ?? throw new EElPublicKeyCryptoError("The key is not an RSA key");
            if (CryptoType == TSBRSAPublicKeyCryptoType.rsapktPSS)
            {
                var pss = PssSigner.CreateRawSigner(new RsaBlindedEngine(), DigestFor(digestOid), DigestFor(digestOid), SaltSize, PssTrailer(TrailerField));
                pss.Init(false, pub);
                pss.BlockUpdate(hash, 0, hash.Length);
                return pss.VerifySignature(signature);
            }
            var engine = new Pkcs1Encoding(new RsaBlindedEngine());
            engine.Init(false, pub);
            byte[] block;
            try { block = engine.ProcessBlock(signature, 0, signature.Length); }
            catch (InvalidCipherTextException) { return false; }
            var info = Org.BouncyCastle.Asn1.X509.DigestInfo.GetInstance(Asn1Object.FromByteArray(block));
            return info.AlgorithmID.Algorithm.Id == digestOid && Org.BouncyCastle.Utilities.Arrays.FixedTimeEquals(info.GetDigest(), hash);
        }
    }

    public class TElECDSAPublicKeyCrypto : TElPublicKeyCrypto
    {
        public TElECDSAPublicKeyCrypto() { }

        public TElECDSAPublicKeyCrypto(SBCryptoProv.TElCustomCryptoProvider CryptoProvider) : base(CryptoProvider) { }

        internal override int MaxSignatureSize => 2 * ((KeyMaterial?.Bits ?? 521) / 8 + 2) + 8;

        // Signatures are DER SEQUENCE { r, s }.
        internal override byte[] SignHash(byte[] hash, string digestOid)
        {
            var material = KeyMaterial;
            BigInteger r, s;
            if (material.PrivateKey != null)
            {
                var signer = new ECDsaSigner();
                signer.Init(true, new ParametersWithRandom(material.PrivateKey, new SecureRandom()));
                BigInteger[] rs = signer.GenerateSignature(hash);
                r = rs[0]; s = rs[1];
            }
            else if (material.NativeKey is ECDsa ecdsa)
            {
                byte[] plain = ecdsa.SignHash(hash);
                int half = plain.Length / 2;
                r = new BigInteger(1, plain, 0, half);
                s = new BigInteger(1, plain, half, half);
            }
            else throw new EElPublicKeyCryptoError("The key is not an EC key");
            return new DerSequence(new DerInteger(r), new DerInteger(s)).GetEncoded(Asn1Encodable.Der);
        }

        internal override bool VerifyHash(byte[] hash, string digestOid, byte[] signature)
        {
            var pub = KeyMaterial.PublicKey as ECPublicKeyParameters ?? throw new EElPublicKeyCryptoError("The key is not an EC key");
            var seq = Asn1Sequence.GetInstance(Asn1Object.FromByteArray(signature));
            var signer = new ECDsaSigner();
            signer.Init(false, pub);
            return signer.VerifySignature(hash, DerInteger.GetInstance(seq[0]).Value, DerInteger.GetInstance(seq[1]).Value);
        }
    }
}
