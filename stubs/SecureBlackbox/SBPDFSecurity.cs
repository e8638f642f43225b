// Stand-in for SecureBlackbox unit SBPDFSecurity (not served): PDF security handlers - the password
// handler (passwords checked by PDFsharp) and the public-key handler that makes the CMS signature of a
// PDF signature, detached over the ByteRange, with BouncyCastle (signed attributes, RFC 3161 timestamp
// token) and the signing certificate's key (.NET key, BouncyCastle key or a remote signer), and that
// checks a signature read from a document (Validate: its CMS over the ByteRange, with BouncyCastle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using SBCustomCertStorage;
using SBPDF;
using SBX509;
using BcAttribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using BcAttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace SBPDFSecurity
{
    public enum TSBPDFPublicKeySignatureType { pstPKCS7, pstPKCS7SHA1, pstX509RSASHA1 }

    /// <summary>Raised in remote signing mode: Hash is the digest to sign, SignedHash receives the signature value.</summary>
    public delegate void TSBPDFRemoteSignEvent(object Sender, byte[] Hash, ref byte[] SignedHash);

    public abstract class TElPDFSecurityHandler : IDisposable
    {
        public object Tag { get; set; }

        /// <summary>The document the handler is attached to (set by the document).</summary>
        internal TElPDFDocument Document { get; set; }

        public virtual void Dispose() { }
    }

    /// <summary>The standard (password) security handler.</summary>
    public class TElPDFPasswordSecurityHandler : TElPDFSecurityHandler
    {
        public string UserPassword { get; set; } = "";

        public string OwnerPassword { get; set; } = "";

        public bool IsUserPasswordValid()
        {
            if (Document == null) throw new EElPDFSecurityHandlerError("The handler is not attached to a document");
            return Document.CheckPassword(UserPassword ?? "", false);
        }

        public bool IsOwnerPasswordValid()
        {
            if (Document == null) throw new EElPDFSecurityHandlerError("The handler is not attached to a document");
            return Document.CheckPassword(OwnerPassword ?? "", true);
        }
    }

    /// <summary>Signs a PDF signature with the first certificate of CertStorage (the others go into the CMS as the chain).</summary>
    public class TElPDFPublicKeySecurityHandler : TElPDFSecurityHandler
    {
        public int HashAlgorithm { get; set; } = SBConstants.Unit.SB_ALGORITHM_DGST_SHA256;

        public TSBPDFPublicKeySignatureType SignatureType { get; set; } = TSBPDFPublicKeySignatureType.pstPKCS7;

        /// <summary>The signature handler name written as /Filter.</summary>
        public string CustomName { get; set; } = "Adobe.PPKLite";

        public TElCustomCertStorage CertStorage { get; set; }

        public SBTSPClient.TElCustomTSPClient TSPClient { get; set; }

        public bool RemoteSigningMode { get; set; }

        public event TSBPDFRemoteSignEvent OnRemoteSign;

        internal virtual string SubFilter => SignatureType == TSBPDFPublicKeySignatureType.pstPKCS7SHA1 ? "adbe.pkcs7.sha1" : "adbe.pkcs7.detached";

        /// <summary>The CMS carries no signingTime attribute (PAdES keeps the time in /M only).</summary>
        internal virtual bool OmitSigningTimeAttribute => false;

        /// <summary>The CMS carries an ESS signing-certificate-v2 attribute.</summary>
        internal virtual bool AddSigningCertificateAttribute => false;

        /// <summary>Checks the signer's chain before signing; throws when it fails and failures are not ignored.</summary>
        internal virtual void ValidateChain(TElX509Certificate signer) { }

        internal TElX509Certificate SigningCertificate
        {
            get
            {
                if (CertStorage == null || CertStorage.Count == 0)
                    throw new EElPDFSecurityHandlerError("No signing certificate given to the public key security handler");
                return CertStorage.get_Certificates(0);
            }
        }

        /// <summary>Bytes reserved in /Contents for the signature.</summary>
        internal int EstimateSignatureSize()
        {
            int size = 8192;
            if (CertStorage != null)
                for (int i = 0; i < CertStorage.Count; i++)
                    size += CertStorage.get_Certificates(i).CertificateBinary?.Length ?? 0;
            if (TSPClient != null) size += 12288;
            return size;
        }

        /// <summary>Makes the CMS SignedData (detached) over the signed ranges of the document.</summary>
        internal byte[] Sign(byte[] signedRanges, DateTime signingTime)
        {
            TElX509Certificate signer = SigningCertificate;
            ValidateChain(signer);
            string digestName = SBStandIn.Algorithms.DigestName(HashAlgorithm);
            byte[] content = signedRanges;
            bool encapsulate = false;
            if (SignatureType == TSBPDFPublicKeySignatureType.pstPKCS7SHA1)
            {
                // adbe.pkcs7.sha1: the SHA-1 digest of the ranges is the encapsulated content.
                content = DigestUtilities.CalculateDigest("SHA-1", signedRanges);
                encapsulate = true;
            }
            var extra = new List<TElX509Certificate>();
            for (int i = 1; CertStorage != null && i < CertStorage.Count; i++) extra.Add(CertStorage.get_Certificates(i));
            return CmsSignatureBuilder.Build(content, encapsulate, signer, extra, digestName,
                OmitSigningTimeAttribute ? null : signingTime, AddSigningCertificateAttribute,
                RemoteSigningMode ? RemoteSign : null, TSPClient);
        }

        /// <summary>The signature dictionary of a signature read from the document (checked by Validate).</summary>
        internal PdfSharp.Pdf.PdfDictionary SignatureValue { get; set; }

        /// <summary>
        /// Checks a signature read from the document: the CMS in /Contents over the bytes /ByteRange
        /// covers (for adbe.pkcs7.sha1 their SHA-1 digest is the signed content), every signer with
        /// its certificate from the CMS. The CMS certificates, the signer's first, go into
        /// CertStorage. False when the signature does not verify or cannot be read.
        /// </summary>
        public bool Validate()
        {
            byte[] file = Document?.OpenedBytes;
            PdfSharp.Pdf.PdfArray range = SignatureValue?.Elements.GetArray("/ByteRange");
            if (file == null || range == null || range.Elements.Count != 4)
                return false;
            long start2 = range.Elements.GetInteger(2), length1 = range.Elements.GetInteger(1), length2 = range.Elements.GetInteger(3);
            if (range.Elements.GetInteger(0) != 0 || length1 < 1 || start2 + length2 > file.Length || start2 <= length1)
                return false;
            var signed = new byte[length1 + length2];
            Buffer.BlockCopy(file, 0, signed, 0, (int)length1);
            Buffer.BlockCopy(file, (int)start2, signed, (int)length1, (int)length2);
            // /Contents is the hex string between the two ranges (its padding zeros after the CMS,
            // which the first ASN.1 object read leaves out).
            string hex = System.Text.Encoding.ASCII.GetString(file, (int)length1 + 1, (int)(start2 - length1 - 2));
            try
            {
                var info = Org.BouncyCastle.Asn1.Cms.ContentInfo.GetInstance(new Asn1InputStream(Org.BouncyCastle.Utilities.Encoders.Hex.Decode(hex.Length % 2 == 0 ? hex : hex + "0")).ReadObject());
                var cms = new CmsSignedData(info);
                byte[] content = null;
                if (cms.SignedContent != null)
                    using (var buffer = new MemoryStream())
                    {
                        cms.SignedContent.Write(buffer);
                        content = buffer.ToArray();
                    }
                if (content == null)
                    cms = new CmsSignedData(new CmsProcessableByteArray(signed), info);
                var certificates = new List<BcCertificate>(cms.GetCertificates().EnumerateMatches(null));
                var signers = new List<SignerInformation>(cms.GetSignerInfos().GetSigners());
                // The certificates go into CertStorage before the check: a signature that fails
                // still names its signer.
                foreach (SignerInformation signer in signers)
                {
                    BcCertificate certificate = certificates.Find(c => signer.SignerID.Match(c));
                    if (certificate == null)
                        return false;
                    certificates.Remove(certificate);
                    certificates.Insert(0, certificate);
                }
                var storage = new TElMemoryCertStorage();
                foreach (BcCertificate certificate in certificates)
                {
                    var cert = new TElX509Certificate();
                    cert.LoadFromBuffer(certificate.GetEncoded());
                    storage.Add(cert, false);
                }
                CertStorage = storage;
                if (signers.Count == 0 || content != null && !Org.BouncyCastle.Utilities.Arrays.AreEqual(content, DigestUtilities.CalculateDigest("SHA-1", signed)))
                    return false;
                // A signer whose digest or signature does not match makes Verify false or throw.
                return signers.TrueForAll(signer => signer.Verify(certificates.Find(c => signer.SignerID.Match(c))));
            }
            catch (Exception e) when (e is CmsException || e is IOException || e is ArgumentException || e is InvalidOperationException || e is FormatException || e is SecurityUtilityException || e is Org.BouncyCastle.Security.Certificates.CertificateException)
            {
                return false;
            }
        }

        private byte[] RemoteSign(byte[] hash, string digestName)
        {
            byte[] signed = null;
            var handler = OnRemoteSign;
            if (handler == null) throw new EElPDFSecurityHandlerError("Remote signing mode is on but no OnRemoteSign handler is set");
            handler(this, hash, ref signed);
            if (signed == null || signed.Length == 0) throw new EElPDFSecurityHandlerError("The remote signer returned no signature");
            return signed;
        }
    }

    /// <summary>Signing with a certificate's private key: a key loaded into the certificate (BouncyCastle) or the key of its system store entry.</summary>
    internal static class CertificateKey
    {
        internal static bool IsEC(TElX509Certificate cert) =>
            ToBc(cert).CertificateStructure.SubjectPublicKeyInfo.Algorithm.Algorithm.Equals(X9ObjectIdentifiers.IdECPublicKey);

        internal static BcCertificate ToBc(TElX509Certificate cert)
        {
            byte[] der = cert?.CertificateBinary;
            if (der == null) throw new SBUtils.ESecureBlackboxError("The certificate is not loaded");
            return new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(der);
        }

        /// <summary>
        /// Signs Data with the certificate's key, hashing it with DigestName first. ECDSA signatures come as
        /// DER (CMS) or as r||s (XML signatures, EcdsaRaw).
        /// </summary>
        internal static byte[] Sign(TElX509Certificate cert, string digestName, byte[] data, bool ecdsaRaw)
        {
            bool ec = IsEC(cert);
            AsymmetricKeyParameter bcKey = cert.PrivateKeyParameter;
            if (bcKey != null)
            {
                string alg = digestName.Replace("-", "") + (ec ? (ecdsaRaw ? "withPLAIN-ECDSA" : "withECDSA") : "withRSA");
                ISigner signer = SignerUtilities.GetSigner(alg);
                signer.Init(true, bcKey);
                signer.BlockUpdate(data, 0, data.Length);
                return signer.GenerateSignature();
            }
            X509Certificate2 native = cert.NativeCertificate;
            if (native == null || !native.HasPrivateKey)
                throw new SBUtils.ESecureBlackboxError("The signing certificate has no private key", TElX509Certificate.SB_X509_ERROR_NO_PRIVATE_KEY);
            byte[] hash = DigestUtilities.CalculateDigest(digestName, data);
            if (ec)
            {
                using (ECDsa ecdsa = native.GetECDsaPrivateKey())
                {
                    byte[] raw = ecdsa.SignHash(hash);
                    return ecdsaRaw ? raw : EcdsaRawToDer(raw);
                }
            }
            RSA rsa = native.GetRSAPrivateKey();
            if (rsa == null) throw new SBUtils.ESecureBlackboxError("Unsupported key type of the signing certificate");
            return rsa.SignHash(hash, new HashAlgorithmName(DotNetHashName(digestName)), RSASignaturePadding.Pkcs1);
        }

        internal static string DotNetHashName(string digestName) => digestName.Replace("-", "").ToUpperInvariant();

        internal static byte[] EcdsaRawToDer(byte[] raw)
        {
            int half = raw.Length / 2;
            var r = new Org.BouncyCastle.Math.BigInteger(1, raw, 0, half);
            var s = new Org.BouncyCastle.Math.BigInteger(1, raw, half, half);
            return new DerSequence(new DerInteger(r), new DerInteger(s)).GetEncoded();
        }

        internal static byte[] EcdsaDerToRaw(byte[] der, int fieldBytes)
        {
            var seq = Asn1Sequence.GetInstance(der);
            byte[] r = DerInteger.GetInstance(seq[0]).PositiveValue.ToByteArrayUnsigned();
            byte[] s = DerInteger.GetInstance(seq[1]).PositiveValue.ToByteArrayUnsigned();
            var raw = new byte[fieldBytes * 2];
            Buffer.BlockCopy(r, 0, raw, fieldBytes - r.Length, r.Length);
            Buffer.BlockCopy(s, 0, raw, 2 * fieldBytes - s.Length, s.Length);
            return raw;
        }

        internal static int EcFieldBytes(TElX509Certificate cert)
        {
            var key = (Org.BouncyCastle.Crypto.Parameters.ECPublicKeyParameters)ToBc(cert).GetPublicKey();
            return (key.Parameters.Curve.FieldSize + 7) / 8;
        }
    }

    /// <summary>Builds CMS SignedData with BouncyCastle; the signature value comes from the certificate's key or a remote signer.</summary>
    internal static class CmsSignatureBuilder
    {
        internal static readonly DerObjectIdentifier SignatureTimeStampOid = PkcsObjectIdentifiers.IdAASignatureTimeStampToken;

        internal static byte[] Build(byte[] content, bool encapsulate, TElX509Certificate signer, IList<TElX509Certificate> extraCerts,
            string digestName, DateTime? signingTime, bool signingCertificateV2,
            Func<byte[], string, byte[]> remoteSign, SBTSPClient.TElCustomTSPClient tspClient)
        {
            BcCertificate bcSigner = CertificateKey.ToBc(signer);
            var certs = new List<BcCertificate> { bcSigner };
            foreach (var c in extraCerts)
            {
                BcCertificate bc = CertificateKey.ToBc(c);
                if (!bc.Equals(bcSigner)) certs.Add(bc);
            }

            var factory = new KeySignatureFactory(signer, digestName, remoteSign);
            var attributes = new SignedAttributes(signingTime, signingCertificateV2 ? bcSigner : null, digestName);
            SignerInfoGenerator info = new SignerInfoGeneratorBuilder()
                .WithSignedAttributeGenerator(attributes)
                .Build(factory, bcSigner);
            var gen = new CmsSignedDataGenerator();
            gen.AddSignerInfoGenerator(info);
            gen.AddCertificates(CollectionUtilities.CreateStore(certs));
            CmsSignedData signed = gen.Generate(new CmsProcessableByteArray(content), encapsulate);

            if (tspClient != null)
                signed = AddSignatureTimestamp(signed, tspClient);
            return signed.GetEncoded(Asn1Encodable.Der);
        }

        /// <summary>Timestamps each signer's signature value and stores the token as an unsigned attribute.</summary>
        internal static CmsSignedData AddSignatureTimestamp(CmsSignedData signed, SBTSPClient.TElCustomTSPClient tspClient)
        {
            var signers = new List<SignerInformation>();
            foreach (SignerInformation si in signed.GetSignerInfos().GetSigners())
            {
                Asn1Encodable token = RequestTimestampToken(tspClient, si.GetSignature());
                var unsigned = si.UnsignedAttributes?.ToAsn1EncodableVector() ?? new Asn1EncodableVector();
                unsigned.Add(new BcAttribute(SignatureTimeStampOid, new DerSet(token)));
                signers.Add(SignerInformation.ReplaceUnsignedAttributes(si, new BcAttributeTable(unsigned)));
            }
            return CmsSignedData.ReplaceSigners(signed, new SignerInformationStore(signers));
        }

        /// <summary>Asks the TSP client for a token over the hash of Data; returns the token's ContentInfo.</summary>
        internal static Asn1Encodable RequestTimestampToken(SBTSPClient.TElCustomTSPClient tspClient, byte[] data) =>
            TokenOf(tspClient.TimestampData(data));

        /// <summary>The TimeStampToken (a ContentInfo) out of a reply: a whole TimeStampResp or the token itself.</summary>
        internal static Asn1Encodable TokenOf(byte[] reply)
        {
            var seq = Asn1Sequence.GetInstance(Asn1Object.FromByteArray(reply));
            if (seq[0] is DerObjectIdentifier) return Org.BouncyCastle.Asn1.Cms.ContentInfo.GetInstance(seq);
            // TimeStampResp ::= SEQUENCE { status PKIStatusInfo, timeStampToken TimeStampToken OPTIONAL }
            if (seq.Count < 2) throw new SBUtils.ESecureBlackboxError("The timestamp reply holds no token");
            return Org.BouncyCastle.Asn1.Cms.ContentInfo.GetInstance(seq[1]);
        }

        private sealed class SignedAttributes : CmsAttributeTableGenerator
        {
            private readonly DateTime? _signingTime;
            private readonly BcCertificate _signingCertificate;
            private readonly string _digestName;

            public SignedAttributes(DateTime? signingTime, BcCertificate signingCertificate, string digestName)
            {
                _signingTime = signingTime;
                _signingCertificate = signingCertificate;
                _digestName = digestName;
            }

            public BcAttributeTable GetAttributes(IDictionary<CmsAttributeTableParameter, object> parameters)
            {
                var v = new Asn1EncodableVector();
                var contentType = (DerObjectIdentifier)parameters[CmsAttributeTableParameter.ContentType];
                v.Add(new BcAttribute(CmsAttributes.ContentType, new DerSet(contentType)));
                if (_signingTime.HasValue)
                    v.Add(new BcAttribute(CmsAttributes.SigningTime, new DerSet(new Org.BouncyCastle.Asn1.Cms.Time(_signingTime.Value.ToUniversalTime()))));
                v.Add(new BcAttribute(CmsAttributes.MessageDigest, new DerSet(new DerOctetString((byte[])parameters[CmsAttributeTableParameter.Digest]))));
                if (_signingCertificate != null)
                {
                    byte[] certHash = DigestUtilities.CalculateDigest(_digestName, _signingCertificate.GetEncoded());
                    var issuerSerial = new IssuerSerial(new GeneralNames(new GeneralName(_signingCertificate.IssuerDN)), new DerInteger(_signingCertificate.SerialNumber));
                    var hashAlg = new AlgorithmIdentifier(DigestUtilities.GetObjectIdentifier(_digestName));
                    var certId = new EssCertIDv2(hashAlg, certHash, issuerSerial);
                    v.Add(new BcAttribute(PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSet(new SigningCertificateV2(new[] { certId }))));
                }
                return new BcAttributeTable(v);
            }
        }

        /// <summary>A BouncyCastle signature factory whose value comes from CertificateKey or the remote signer.</summary>
        private sealed class KeySignatureFactory : ISignatureFactory
        {
            private readonly TElX509Certificate _cert;
            private readonly string _digestName;
            private readonly Func<byte[], string, byte[]> _remote;
            private readonly bool _ec;

            public KeySignatureFactory(TElX509Certificate cert, string digestName, Func<byte[], string, byte[]> remote)
            {
                _cert = cert;
                _digestName = digestName;
                _remote = remote;
                _ec = CertificateKey.IsEC(cert);
            }

            public object AlgorithmDetails
            {
                get
                {
                    string name = _digestName.Replace("-", "") + (_ec ? "withECDSA" : "withRSA");
                    DerObjectIdentifier oid = SignerUtilities.GetObjectIdentifier(name);
                    return _ec ? new AlgorithmIdentifier(oid) : new AlgorithmIdentifier(oid, DerNull.Instance);
                }
            }

            public IStreamCalculator<IBlockResult> CreateCalculator() => new Calculator(this);

            private sealed class Calculator : IStreamCalculator<IBlockResult>
            {
                private readonly KeySignatureFactory _owner;
                private readonly MemoryStream _data = new MemoryStream();

                public Calculator(KeySignatureFactory owner) { _owner = owner; }

                public Stream Stream => _data;

                public IBlockResult GetResult()
                {
                    byte[] data = _data.ToArray();
                    byte[] signature;
                    if (_owner._remote != null)
                    {
                        byte[] hash = DigestUtilities.CalculateDigest(_owner._digestName, data);
                        signature = _owner._remote(hash, _owner._digestName);
                        if (_owner._ec && signature.Length > 0 && signature[0] != 0x30)
                            signature = CertificateKey.EcdsaRawToDer(signature);
                    }
                    else
                        signature = CertificateKey.Sign(_owner._cert, _owner._digestName, data, false);
                    return new Result(signature);
                }
            }

            private sealed class Result : IBlockResult
            {
                private readonly byte[] _value;
                public Result(byte[] value) { _value = value; }
                public byte[] Collect() => (byte[])_value.Clone();
                public int Collect(byte[] buf, int off) { Buffer.BlockCopy(_value, 0, buf, off, _value.Length); return _value.Length; }
                public int GetMaxResultLength() => _value.Length;
            }
        }
    }
}
