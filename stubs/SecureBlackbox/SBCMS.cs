// Stand-in for SecureBlackbox unit SBCMS (not served): CMS SignedData messages. A message is made
// from data (CreateNew) or read from a signed file (Open), signatures are added and signed (by the
// CAdES processor, SBCAdES), and the message is saved as DER. The ASN.1 structures are
// BouncyCastle's (Org.BouncyCastle.Asn1.Cms); the private-key operation is handed on to the
// certificate's key material (SBPublicKeyCrypto).
using System;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Parameters;
using SBCustomCertStorage;
using SBStandIn;
using SBX509;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;
using ContentInfo = Org.BouncyCastle.Asn1.Cms.ContentInfo;
using Time = Org.BouncyCastle.Asn1.Cms.Time;
using IssuerAndSerialNumber = Org.BouncyCastle.Asn1.Cms.IssuerAndSerialNumber;
using SignedData = Org.BouncyCastle.Asn1.Cms.SignedData;
using SignerInfo = Org.BouncyCastle.Asn1.Cms.SignerInfo;

namespace SBCMS
{
    /// <summary>A CMS message could not be read, signed or written.</summary>
    public class EElCMSError : SBUtils.ESecureBlackboxError
    {
        public EElCMSError(string message, int errorCode) : base(message, errorCode) { SupplErrorCode = errorCode; }

        public EElCMSError(string message, int errorCode, Exception inner) : base(message, inner) { SupplErrorCode = errorCode; }

        /// <summary>Code of the cause (0x148xx: the timestamp server's reply).</summary>
        public int SupplErrorCode { get; }
    }

    /// <summary>The data a message signs.</summary>
    public class TElCMSContent
    {
        internal TElCMSContent(byte[] data) { Data = data; }

        internal byte[] Data { get; }

        public long Size => Data.LongLength;
    }

    /// <summary>Identifier of one certificate named by a signature's signing-certificate attribute.</summary>
    public class TElCMSSigningCertificateID
    {
        internal TElCMSSigningCertificateID(byte[] serialNumber, byte[] hash) { SerialNumber = serialNumber; Hash = hash; }

        /// <summary>Serial number as TElX509Certificate.SerialNumber gives it; null when the ID names no issuer/serial.</summary>
        public byte[] SerialNumber { get; }

        internal byte[] Hash { get; }
    }

    /// <summary>The ESS signing-certificate attribute (v1 or v2) of a signature.</summary>
    public class TElCMSSigningCertificate
    {
        readonly List<TElCMSSigningCertificateID> ids = new List<TElCMSSigningCertificateID>();

        internal TElCMSSigningCertificate() { }

        public int CertIDCount => ids.Count;

        public IList<TElCMSSigningCertificateID> CertIDs => ids.AsReadOnly();

        internal static TElCMSSigningCertificate From(AttributeTable signed)
        {
            var result = new TElCMSSigningCertificate();
            if (signed == null) return result;
            Attribute v2 = signed[PkcsObjectIdentifiers.IdAASigningCertificateV2];
            if (v2 != null)
            {
                foreach (EssCertIDv2 id in SigningCertificateV2.GetInstance(v2.AttrValues[0]).GetCerts())
                    result.ids.Add(new TElCMSSigningCertificateID(id.IssuerSerial?.Serial.Value.ToByteArray(), id.GetCertHash()));
                return result;
            }
            Attribute v1 = signed[PkcsObjectIdentifiers.IdAASigningCertificate];
            if (v1 != null)
            {
                foreach (EssCertID id in SigningCertificate.GetInstance(v1.AttrValues[0]).GetCerts())
                    result.ids.Add(new TElCMSSigningCertificateID(id.IssuerSerial?.Serial.Value.ToByteArray(), id.GetCertHash()));
            }
            return result;
        }
    }

    /// <summary>
    /// One signature of a signed message. A new signature (AddSignature) takes its settings and is
    /// signed by the CAdES processor; a signature read from a file is kept as it was signed.
    /// </summary>
    public class TElCMSSignature
    {
        internal TElCMSSignature(TElSignedCMSMessage message)
        {
            Message = message;
        }

        internal TElSignedCMSMessage Message { get; }

        // The encoded SignerInfo, once signed or read.
        internal SignerInfo Info { get; set; }

        /// <summary>Time written as the signing-time attribute.</summary>
        public DateTime SigningTime { get; set; } = DateTime.Now;

        /// <summary>Option bits; 8 writes the signing time as GeneralizedTime rather than UTCTime.</summary>
        public int SigningOptions { get; set; }

        /// <summary>Digest algorithm of the signature (SB_ALGORITHM_DGST_*).</summary>
        public int DigestAlgorithm { get; set; } = Algorithms.Sha256;

        public TElCMSSigningCertificate SigningCertificate { get; internal set; } = new TElCMSSigningCertificate();

        internal static TElCMSSignature Read(TElSignedCMSMessage message, SignerInfo info)
        {
            var signature = new TElCMSSignature(message) { Info = info };
            signature.DigestAlgorithm = Algorithms.DigestByOid(info.DigestAlgorithm.Algorithm.Id);
            AttributeTable signed = info.AuthenticatedAttributes == null ? null : new AttributeTable(info.AuthenticatedAttributes);
            Attribute time = signed?[CmsAttributes.SigningTime];
            if (time != null) signature.SigningTime = Time.GetInstance(time.AttrValues[0]).ToDateTime().ToLocalTime();
            signature.SigningCertificate = TElCMSSigningCertificate.From(signed);
            return signature;
        }

        /// <summary>Signs the message's content with the certificate's key, with CAdES-BES attributes.</summary>
        internal void Sign(TElX509Certificate certificate, TElCustomCertStorage chain)
        {
            if (Info != null) throw new EElCMSError("The signature is already signed", CmsCore.ERROR_ALREADY_SIGNED);
            if (certificate == null) throw new EElCMSError("No signing certificate", CmsCore.ERROR_NO_CERTIFICATE);
            byte[] content = Message.ContentData ?? throw new EElCMSError("The message holds no data to sign", CmsCore.ERROR_NO_CONTENT);
            byte[] digest = Algorithms.Hash(DigestAlgorithm, content);
            bool generalizedTime = (SigningOptions & 8) != 0;
            Info = CmsCore.BuildSignerInfo(certificate, DigestAlgorithm, digest, Message.ContentType, SigningTime, generalizedTime, true);
            SigningCertificate = TElCMSSigningCertificate.From(new AttributeTable(Info.AuthenticatedAttributes));
            Message.AddCertificates(certificate, chain);
        }

        /// <summary>Adds a signature timestamp (unsigned attribute) over the signature value.</summary>
        internal void AddTimestamp(SBTSPClient.TElCustomTSPClient client)
        {
            if (Info == null) throw new EElCMSError("The signature is not signed yet", CmsCore.ERROR_NOT_SIGNED);
            byte[] token = client.TimestampData(Info.EncryptedDigest.GetOctets());
            var attribute = new Attribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new DerSet(Asn1Object.FromByteArray(token)));
            Info = CmsCore.WithUnsignedAttribute(Info, attribute);
        }
    }

    /// <summary>The common part of the CMS messages.</summary>
    public class TElCMSMessage : IDisposable
    {
        /// <summary>The data is left out of the saved message (a detached signature).</summary>
        public bool Detached { get; set; }

        public virtual void Close()
        {
        }

        public virtual void Destroy()
        {
            Close();
        }

        public void Dispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }
    }

    public class TElSignedCMSMessage : TElCMSMessage
    {
        readonly List<TElCMSSignature> signatures = new List<TElCMSSignature>();
        Asn1Set crls;
        bool opened;

        public TElSignedCMSMessage()
        {
        }

        internal byte[] ContentData => Content?.Data;

        internal DerObjectIdentifier ContentType { get; private set; } = CmsObjectIdentifiers.Data;

        /// <summary>The signed data; null before CreateNew or Open (or when a detached message was opened without its data).</summary>
        public TElCMSContent Content { get; private set; }

        /// <summary>The certificates the message carries.</summary>
        public TElMemoryCertStorage Certificates { get; private set; } = new TElMemoryCertStorage();

        public int SignatureCount => signatures.Count;

        public IList<TElCMSSignature> Signatures => signatures.AsReadOnly();

        /// <summary>Starts a new message over Count bytes of Buffer.</summary>
        public void CreateNew(byte[] Buffer, int StartIndex, int Count)
        {
            Reset();
            Content = new TElCMSContent(Streams.Slice(Buffer, StartIndex, Count));
            opened = true;
        }

        /// <summary>Starts a new message over Size bytes of the stream from Offset (0: to the end).</summary>
        public void CreateNew(Stream DataStream, long Offset, long Size)
        {
            Reset();
            if (DataStream.CanSeek) DataStream.Position = Offset;
            Content = new TElCMSContent(Streams.Read(DataStream, (int)Size));
            opened = true;
        }

        /// <summary>
        /// Reads a signed message: Count bytes of Stream from its position (0: to the end). The data
        /// of a detached message comes from DataStream (DataCount bytes, 0: to the end).
        /// </summary>
        public void Open(Stream Stream, Stream DataStream, long Count, long DataCount)
        {
            Reset();
            byte[] encoded = Streams.Read(Stream, (int)Count);
            SignedData signedData;
            try
            {
                var info = ContentInfo.GetInstance(Asn1Object.FromByteArray(encoded));
                if (!CmsObjectIdentifiers.SignedData.Equals(info.ContentType))
                    throw new EElCMSError("The message is not CMS SignedData", CmsCore.ERROR_NOT_SIGNED_DATA);
                signedData = SignedData.GetInstance(info.Content);
            }
            catch (EElCMSError) { throw; }
            catch (Exception e)
            {
                throw new EElCMSError("The message cannot be read: " + e.Message, CmsCore.ERROR_INVALID_DATA, e);
            }
            ContentType = signedData.EncapContentInfo.ContentType;
            var eContent = signedData.EncapContentInfo.Content;
            if (eContent != null)
            {
                Content = new TElCMSContent(Asn1OctetString.GetInstance(eContent).GetOctets());
                Detached = false;
            }
            else
            {
                Detached = true;
                if (DataStream != null) Content = new TElCMSContent(Streams.Read(DataStream, (int)DataCount));
            }
            if (signedData.Certificates != null)
                foreach (Asn1Encodable element in signedData.Certificates)
                {
                    Asn1Object o = element.ToAsn1Object();
                    if (o is Asn1TaggedObject) continue; // attribute and other certificate kinds
                    var certificate = new TElX509Certificate();
                    certificate.LoadFromBuffer(o.GetEncoded(Asn1Encodable.Der));
                    Certificates.Add(certificate, false);
                }
            crls = signedData.CRLs;
            foreach (Asn1Encodable element in signedData.SignerInfos)
                signatures.Add(TElCMSSignature.Read(this, SignerInfo.GetInstance(element)));
            opened = true;
        }

        // The data of a message made before its data was known (an ASiC signature file).
        internal void SetContent(byte[] data)
        {
            Content = new TElCMSContent(data ?? new byte[0]);
        }

        /// <summary>Adds a new, not yet signed signature; returns its index.</summary>
        public int AddSignature()
        {
            if (!opened) throw new EElCMSError("No message was created or opened", CmsCore.ERROR_NO_CONTENT);
            signatures.Add(new TElCMSSignature(this));
            return signatures.Count - 1;
        }

        /// <summary>Writes the message (DER) with its signed signatures.</summary>
        public void Save(Stream Stream)
        {
            byte[] encoded = Encode();
            Stream.Write(encoded, 0, encoded.Length);
        }

        internal byte[] Encode()
        {
            if (!opened) throw new EElCMSError("No message was created or opened", CmsCore.ERROR_NO_CONTENT);
            var digestAlgorithms = new Asn1EncodableVector();
            var seenDigests = new HashSet<string>();
            var signerInfos = new Asn1EncodableVector();
            foreach (var signature in signatures)
            {
                if (signature.Info == null) continue;
                if (seenDigests.Add(signature.Info.DigestAlgorithm.Algorithm.Id)) digestAlgorithms.Add(signature.Info.DigestAlgorithm);
                signerInfos.Add(signature.Info);
            }
            var certificates = new Asn1EncodableVector();
            for (int i = 0; i < Certificates.Count; i++)
                certificates.Add(X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(Certificates.get_Certificates(i).CertificateBinary)));
            Asn1OctetString eContent = Detached || Content == null ? null : new DerOctetString(Content.Data);
            var signedData = new SignedData(new DerSet(digestAlgorithms), new ContentInfo(ContentType, eContent),
                certificates.Count > 0 ? new DerSet(certificates) : null, crls, new DLSet(signerInfos));
            return new ContentInfo(CmsObjectIdentifiers.SignedData, signedData).GetEncoded(Asn1Encodable.DL);
        }

        internal void AddCertificates(TElX509Certificate certificate, TElCustomCertStorage chain)
        {
            if (certificate != null && !Certificates.Contains(certificate)) Certificates.Add(certificate, false);
            if (chain == null) return;
            for (int i = 0; i < chain.Count; i++)
            {
                var c = chain.get_Certificates(i);
                if (c != null && !Certificates.Contains(c)) Certificates.Add(c, false);
            }
        }

        void Reset()
        {
            signatures.Clear();
            crls = null;
            Content = null;
            ContentType = CmsObjectIdentifiers.Data;
            Certificates = new TElMemoryCertStorage();
            Detached = false;
            opened = false;
        }

        public override void Close()
        {
            Reset();
        }
    }

    /// <summary>The signing work shared by the CMS, CAdES, message and ASiC classes.</summary>
    internal static class CmsCore
    {
        internal const int ERROR_INVALID_DATA = 0x3001;
        internal const int ERROR_NOT_SIGNED_DATA = 0x3002;
        internal const int ERROR_NO_CONTENT = 0x3003;
        internal const int ERROR_NO_CERTIFICATE = 0x3004;
        internal const int ERROR_ALREADY_SIGNED = 0x3005;
        internal const int ERROR_NOT_SIGNED = 0x3006;
        internal const int ERROR_NO_PRIVATE_KEY = 0x3007;

        /// <summary>
        /// A SignerInfo over a message digest: content type, signing time, message digest and (for
        /// CAdES) the ESS signing-certificate attribute, signed with the certificate's key.
        /// </summary>
        internal static SignerInfo BuildSignerInfo(TElX509Certificate certificate, int digestAlgorithm, byte[] messageDigest,
            DerObjectIdentifier contentType, DateTime? signingTime, bool generalizedTime, bool essSigningCertificate)
        {
            var attributes = new Asn1EncodableVector
            {
                new Attribute(CmsAttributes.ContentType, new DerSet(contentType)),
            };
            if (signingTime.HasValue)
            {
                DateTime utc = signingTime.Value.ToUniversalTime();
                Time time = generalizedTime || utc.Year < 1950 || utc.Year > 2049 ? new Time(new DerGeneralizedTime(utc)) : new Time(new DerUtcTime(utc, 2049));
                attributes.Add(new Attribute(CmsAttributes.SigningTime, new DerSet(time)));
            }
            attributes.Add(new Attribute(CmsAttributes.MessageDigest, new DerSet(new DerOctetString(messageDigest))));
            var bc = CertificateStructure(certificate);
            if (essSigningCertificate)
            {
                var issuerSerial = new IssuerSerial(new GeneralNames(new GeneralName(bc.Issuer)), bc.SerialNumber);
                byte[] der = bc.GetEncoded(Asn1Encodable.Der);
                if (digestAlgorithm == Algorithms.Sha1)
                    attributes.Add(new Attribute(PkcsObjectIdentifiers.IdAASigningCertificate,
                        new DerSet(new SigningCertificate(new EssCertID(Algorithms.Hash(Algorithms.Sha1, der), issuerSerial)))));
                else
                    attributes.Add(new Attribute(PkcsObjectIdentifiers.IdAASigningCertificateV2,
                        new DerSet(new SigningCertificateV2(new[] { new EssCertIDv2(Algorithms.Hash(Algorithms.Sha256, der), issuerSerial) }))));
            }
            var signedAttributes = new DerSet(attributes);
            byte[] toSign = Algorithms.Hash(digestAlgorithm, signedAttributes.GetEncoded(Asn1Encodable.Der));
            byte[] signatureValue = SignDigest(certificate, digestAlgorithm, toSign);
            return new SignerInfo(new SignerIdentifier(new IssuerAndSerialNumber(bc.Issuer, bc.SerialNumber)),
                DigestAlgorithmIdentifier(digestAlgorithm), signedAttributes, SignatureAlgorithmIdentifier(certificate, digestAlgorithm),
                new DerOctetString(signatureValue), null);
        }

        internal static X509CertificateStructure CertificateStructure(TElX509Certificate certificate)
        {
            byte[] der = certificate.CertificateBinary ?? throw new EElCMSError("The certificate is not loaded", ERROR_NO_CERTIFICATE);
            return X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(der));
        }

        internal static AlgorithmIdentifier DigestAlgorithmIdentifier(int digestAlgorithm)
        {
            string oid = Algorithms.DigestOid(digestAlgorithm) ?? throw new EElCMSError("Unsupported digest algorithm " + digestAlgorithm, SBUtils.__Global.SB_ERROR_UNSUPPORTED_ALGORITHM);
            return new AlgorithmIdentifier(new DerObjectIdentifier(oid));
        }

        static bool IsEC(TElX509Certificate certificate) =>
            CertificateStructure(certificate).SubjectPublicKeyInfo.Algorithm.Algorithm.Id == "1.2.840.10045.2.1";

        internal static AlgorithmIdentifier SignatureAlgorithmIdentifier(TElX509Certificate certificate, int digestAlgorithm)
        {
            if (!IsEC(certificate)) return new AlgorithmIdentifier(PkcsObjectIdentifiers.RsaEncryption, DerNull.Instance);
            switch (digestAlgorithm)
            {
                case Algorithms.Sha1: return new AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.10045.4.1"));
                case Algorithms.Sha224: return new AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.10045.4.3.1"));
                case Algorithms.Sha384: return new AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.10045.4.3.3"));
                case Algorithms.Sha512: return new AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.10045.4.3.4"));
                default: return new AlgorithmIdentifier(new DerObjectIdentifier("1.2.840.10045.4.3.2"));
            }
        }

        /// <summary>Signs a digest with the certificate's private key (PKCS#1 v1.5 for RSA, DER r/s for ECDSA).</summary>
        internal static byte[] SignDigest(TElX509Certificate certificate, int digestAlgorithm, byte[] digest)
        {
            if (!certificate.PrivateKeyExists) throw new EElCMSError("The signing certificate has no private key", ERROR_NO_PRIVATE_KEY);
            var material = certificate.KeyMaterial;
            SBPublicKeyCrypto.TElPublicKeyCrypto crypto = IsEC(certificate)
                ? new SBPublicKeyCrypto.TElECDSAPublicKeyCrypto()
                : new SBPublicKeyCrypto.TElRSAPublicKeyCrypto();
            using (crypto)
            {
                crypto.KeyMaterial = material;
                crypto.HashAlgorithm = digestAlgorithm;
                crypto.InputIsHash = true;
                return crypto.SignDetached(digest);
            }
        }

        internal static SignerInfo WithUnsignedAttribute(SignerInfo info, Attribute attribute)
        {
            var vector = new Asn1EncodableVector();
            if (info.UnauthenticatedAttributes != null)
                foreach (Asn1Encodable element in info.UnauthenticatedAttributes) vector.Add(element);
            vector.Add(attribute);
            return new SignerInfo(info.SignerID, info.DigestAlgorithm, info.AuthenticatedAttributes, info.DigestEncryptionAlgorithm,
                info.EncryptedDigest, new DerSet(vector));
        }
    }
}
