// Stand-in for SecureBlackbox unit SBMessages (not served): PKCS#7 message signing, verifying and
// decrypting in one call each. Verification is handed on to BouncyCastle's CmsSignedData and
// TimeStampToken, decryption of EnvelopedData to BouncyCastle's ciphers (or the certificate's
// .NET RSA key), signing to the CMS code of SBCMS.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using SBCMS;
using SBCustomCertStorage;
using SBPKCS7;
using SBPKCS7Utils;
using SBStandIn;
using SBX509;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;
using ContentInfo = Org.BouncyCastle.Asn1.Cms.ContentInfo;
using SignedData = Org.BouncyCastle.Asn1.Cms.SignedData;
using IssuerAndSerialNumber = Org.BouncyCastle.Asn1.Cms.IssuerAndSerialNumber;

namespace SBMessages
{
    public enum TSBMessageSignatureType { mstPublicKey, mstMAC }

    /// <summary>Raised by the verifier with the identifiers (TElPKCS7Issuer) of the message's signers.</summary>
    public delegate void TSBCertIDsEvent(object Sender, ArrayList CertIDs);

    /// <summary>A timestamp found on a verified message (a signature timestamp of one of its signers).</summary>
    public class TSBSignatureEntry
    {
        readonly TElX509Certificate signer;

        internal TSBSignatureEntry(TimeStampToken token, TElX509Certificate signer)
        {
            Token = token;
            this.signer = signer;
        }

        internal TimeStampToken Token { get; }

        /// <summary>Certificate of the timestamp authority that signed the timestamp; null when the token does not carry it.</summary>
        public TElX509Certificate GetSignerCertificate() => signer;
    }

    internal static class MessageErrors
    {
        internal const int SB_MESSAGE_ERROR_INVALID_FORMAT = 0x2001;
        internal const int SB_MESSAGE_ERROR_NO_SIGNED_DATA = 0x2002;
        internal const int SB_MESSAGE_ERROR_BUFFER_TOO_SMALL = 0x2003;
        internal const int SB_MESSAGE_ERROR_NO_SIGNER = 0x2004;
        internal const int SB_MESSAGE_ERROR_SIGNER_CERTIFICATE_NOT_FOUND = 0x2005;
        internal const int SB_MESSAGE_ERROR_INVALID_SIGNATURE = 0x2006;
        internal const int SB_MESSAGE_ERROR_NO_CONTENT = 0x2007;
        internal const int SB_MESSAGE_ERROR_UNSUPPORTED_SIGNATURE_TYPE = 0x2008;
        internal const int SB_MESSAGE_ERROR_NO_RECIPIENT = 0x2009;
        internal const int SB_MESSAGE_ERROR_DECRYPTION_FAILED = 0x200A;

        internal static BcCertificate Bc(TElX509Certificate certificate) =>
            new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate.CertificateBinary);

        internal static TElX509Certificate El(BcCertificate certificate)
        {
            var result = new TElX509Certificate();
            result.LoadFromBuffer(certificate.GetEncoded());
            return result;
        }
    }

    /// <summary>Signs data as a PKCS#7 SignedData message with the first certificate of CertStorage that has a private key.</summary>
    public class TElMessageSigner
    {
        byte[] lastInput;
        bool lastDetached;
        byte[] lastOutput;

        public TElMessageSigner()
        {
        }

        public TElCustomCertStorage CertStorage { get; set; }

        /// <summary>Certificates of the intended readers; a signed message does not use them.</summary>
        public TElCustomCertStorage RecipientCerts { get; set; }

        /// <summary>Written as the signing-time attribute (not written when left at its default).</summary>
        public DateTime SigningTime { get; set; }

        public TSBMessageSignatureType SignatureType { get; set; } = TSBMessageSignatureType.mstPublicKey;

        /// <summary>Option bits; 8 writes the signing time as GeneralizedTime.</summary>
        public int SigningOptions { get; set; }

        /// <summary>The input is already a hash; the message then carries no content.</summary>
        public bool InputIsHash { get; set; }

        public int HashAlgorithm { get; set; } = Algorithms.Sha256;

        /// <summary>
        /// Signs InBuffer. When OutBuffer is too small, OutSize is set to the size needed and an
        /// error code is returned; otherwise the message is written, OutSize is its size and 0 is returned.
        /// </summary>
        public int Sign(byte[] InBuffer, ref byte[] OutBuffer, ref int OutSize, bool Detached)
        {
            if (SignatureType != TSBMessageSignatureType.mstPublicKey) return MessageErrors.SB_MESSAGE_ERROR_UNSUPPORTED_SIGNATURE_TYPE;
            byte[] encoded;
            if (lastOutput != null && lastDetached == Detached && lastInput != null && InBuffer != null && lastInput.SequenceEqual(InBuffer))
                encoded = lastOutput;
            else
            {
                int result = Build(InBuffer ?? new byte[0], Detached, out encoded);
                if (result != 0) return result;
                lastInput = (byte[])(InBuffer ?? new byte[0]).Clone();
                lastDetached = Detached;
                lastOutput = encoded;
            }
            if (OutBuffer == null || OutBuffer.Length < encoded.Length)
            {
                OutSize = encoded.Length;
                return MessageErrors.SB_MESSAGE_ERROR_BUFFER_TOO_SMALL;
            }
            Buffer.BlockCopy(encoded, 0, OutBuffer, 0, encoded.Length);
            OutSize = encoded.Length;
            return 0;
        }

        int Build(byte[] input, bool detached, out byte[] encoded)
        {
            encoded = null;
            TElX509Certificate signer = null;
            if (CertStorage != null)
                for (int i = 0; i < CertStorage.Count && signer == null; i++)
                    if (CertStorage.get_Certificates(i).PrivateKeyExists) signer = CertStorage.get_Certificates(i);
            if (signer == null) return MessageErrors.SB_MESSAGE_ERROR_NO_SIGNER;

            int digestAlgorithm = HashAlgorithm;
            byte[] digest;
            if (InputIsHash)
            {
                digest = input;
                digestAlgorithm = ByLength(input.Length, HashAlgorithm);
            }
            else digest = Algorithms.Hash(digestAlgorithm, input);

            DateTime? time = SigningTime == default(DateTime) ? null : SigningTime;
            var info = CmsCore.BuildSignerInfo(signer, digestAlgorithm, digest, CmsObjectIdentifiers.Data, time, (SigningOptions & 8) != 0, false);
            var certificates = new Asn1EncodableVector();
            for (int i = 0; i < CertStorage.Count; i++)
                certificates.Add(X509CertificateStructure.GetInstance(Asn1Object.FromByteArray(CertStorage.get_Certificates(i).CertificateBinary)));
            Asn1OctetString content = detached || InputIsHash ? null : new DerOctetString(input);
            var signedData = new SignedData(new DerSet(info.DigestAlgorithm), new ContentInfo(CmsObjectIdentifiers.Data, content),
                new DerSet(certificates), null, new DerSet(info));
            encoded = new ContentInfo(CmsObjectIdentifiers.SignedData, signedData).GetEncoded(Asn1Encodable.Der);
            return 0;
        }

        // A hash given as input fixes the digest algorithm by its length.
        static int ByLength(int length, int preferred)
        {
            byte[] probe = Algorithms.Hash(preferred, new byte[0]);
            if (probe.Length == length) return preferred;
            switch (length)
            {
                case 16: return Algorithms.Md5;
                case 20: return Algorithms.Sha1;
                case 28: return Algorithms.Sha224;
                case 32: return Algorithms.Sha256;
                case 48: return Algorithms.Sha384;
                case 64: return Algorithms.Sha512;
                default: return preferred;
            }
        }

    }

    /// <summary>Verifies a PKCS#7/CMS signed message and gives out its content, certificates and timestamps.</summary>
    public class TElMessageVerifier
    {
        readonly List<TSBSignatureEntry> timestamps = new List<TSBSignatureEntry>();

        public TElMessageVerifier()
        {
        }

        /// <summary>Option bits of the caller; the checks made are the same whatever they hold.</summary>
        public int VerificationOptions { get; set; }

        public event TSBCertIDsEvent OnCertIDs;

        /// <summary>The certificates the last verified message carried.</summary>
        public TElMemoryCertStorage Certificates { get; private set; } = new TElMemoryCertStorage();

        /// <summary>The unsigned attributes of the last verified message's signers.</summary>
        public TElPKCS7Attributes UnauthenticatedAttributes { get; private set; } = new TElPKCS7Attributes();

        public int TimestampCount => timestamps.Count;

        public TSBSignatureEntry get_Timestamps(int Index) => timestamps[Index];

        /// <summary>
        /// Verifies the message read from InStream (InCount bytes, 0: to the end) and writes its
        /// content to OutStream. Returns 0 when every signature is valid, otherwise an error code.
        /// </summary>
        public int Verify(Stream InStream, Stream OutStream, long InCount)
        {
            timestamps.Clear();
            Certificates = new TElMemoryCertStorage();
            UnauthenticatedAttributes = new TElPKCS7Attributes();
            CmsSignedData message;
            try
            {
                var info = ContentInfo.GetInstance(Asn1Object.FromByteArray(Streams.Read(InStream, (int)InCount)));
                if (!CmsObjectIdentifiers.SignedData.Equals(info.ContentType)) return MessageErrors.SB_MESSAGE_ERROR_NO_SIGNED_DATA;
                message = new CmsSignedData(info);
            }
            catch (Exception)
            {
                return MessageErrors.SB_MESSAGE_ERROR_INVALID_FORMAT;
            }

            var store = message.GetCertificates();
            foreach (BcCertificate certificate in store.EnumerateMatches(null))
                Certificates.Add(MessageErrors.El(certificate), false);

            var signers = message.GetSignerInfos().GetSigners().ToList();
            var ids = new ArrayList();
            foreach (SignerInformation signer in signers)
                ids.Add(new TElPKCS7Issuer(signer.SignerID.Issuer, signer.SignerID.SerialNumber, signer.SignerID.SubjectKeyIdentifier));
            OnCertIDs?.Invoke(this, ids);

            if (message.SignedContent != null && OutStream != null) message.SignedContent.Write(OutStream);

            var unsigned = new Asn1EncodableVector();
            foreach (SignerInformation signer in signers)
            {
                Asn1Set attributes = signer.ToSignerInfo().UnauthenticatedAttributes;
                if (attributes == null) continue;
                foreach (Asn1Encodable element in attributes)
                {
                    unsigned.Add(element);
                    var attribute = Org.BouncyCastle.Asn1.Cms.Attribute.GetInstance(element);
                    if (!PkcsObjectIdentifiers.IdAASignatureTimeStampToken.Equals(attribute.AttrType)) continue;
                    foreach (Asn1Encodable value in attribute.AttrValues)
                    {
                        try
                        {
                            var token = new TimeStampToken(ContentInfo.GetInstance(value));
                            BcCertificate tsa = token.GetCertificates().EnumerateMatches(token.SignerID).FirstOrDefault();
                            timestamps.Add(new TSBSignatureEntry(token, tsa == null ? null : MessageErrors.El(tsa)));
                        }
                        catch (Exception)
                        {
                            // An unreadable timestamp is not listed.
                        }
                    }
                }
            }
            UnauthenticatedAttributes = TElPKCS7Attributes.From(new DerSet(unsigned));

            if (signers.Count == 0) return MessageErrors.SB_MESSAGE_ERROR_NO_SIGNER;
            if (message.SignedContent == null) return MessageErrors.SB_MESSAGE_ERROR_NO_CONTENT;
            foreach (SignerInformation signer in signers)
            {
                BcCertificate certificate = store.EnumerateMatches(signer.SignerID).FirstOrDefault();
                if (certificate == null) return MessageErrors.SB_MESSAGE_ERROR_SIGNER_CERTIFICATE_NOT_FOUND;
                try
                {
                    if (!signer.Verify(certificate.GetPublicKey())) return MessageErrors.SB_MESSAGE_ERROR_INVALID_SIGNATURE;
                }
                catch (Exception)
                {
                    return MessageErrors.SB_MESSAGE_ERROR_INVALID_SIGNATURE;
                }
            }
            return 0;
        }

    }

    /// <summary>Decrypts a PKCS#7/CMS EnvelopedData message with a certificate (and its private key) from CertStorage.</summary>
    public class TElMessageDecryptor
    {
        public TElMessageDecryptor()
        {
        }

        public TElCustomCertStorage CertStorage { get; set; }

        /// <summary>
        /// Decrypts the message read from InStream (InCount bytes, 0: to the end) into OutStream.
        /// Returns 0, or an error code when the message cannot be read, is not for any certificate
        /// of CertStorage, or does not decrypt.
        /// </summary>
        public int Decrypt(Stream InStream, Stream OutStream, long InCount)
        {
            EnvelopedData enveloped;
            try
            {
                var info = ContentInfo.GetInstance(Asn1Object.FromByteArray(Streams.Read(InStream, (int)InCount)));
                if (!CmsObjectIdentifiers.EnvelopedData.Equals(info.ContentType)) return MessageErrors.SB_MESSAGE_ERROR_INVALID_FORMAT;
                enveloped = EnvelopedData.GetInstance(info.Content);
            }
            catch (Exception)
            {
                return MessageErrors.SB_MESSAGE_ERROR_INVALID_FORMAT;
            }
            if (CertStorage == null) return MessageErrors.SB_MESSAGE_ERROR_NO_RECIPIENT;

            foreach (Asn1Encodable element in enveloped.RecipientInfos)
            {
                var recipient = RecipientInfo.GetInstance(element).Info as KeyTransRecipientInfo;
                if (recipient == null) continue;
                for (int i = 0; i < CertStorage.Count; i++)
                {
                    var certificate = CertStorage.get_Certificates(i);
                    if (!certificate.PrivateKeyExists || !Matches(recipient.RecipientIdentifier, certificate)) continue;
                    try
                    {
                        byte[] key = DecryptKey(certificate, recipient);
                        byte[] plain = DecryptContent(enveloped.EncryptedContentInfo, key);
                        OutStream.Write(plain, 0, plain.Length);
                        return 0;
                    }
                    catch (Exception)
                    {
                        return MessageErrors.SB_MESSAGE_ERROR_DECRYPTION_FAILED;
                    }
                }
            }
            return MessageErrors.SB_MESSAGE_ERROR_NO_RECIPIENT;
        }

        static bool Matches(RecipientIdentifier id, TElX509Certificate certificate)
        {
            var bc = MessageErrors.Bc(certificate);
            if (id.IsTagged)
            {
                byte[] keyId = Asn1OctetString.GetInstance(id.ID).GetOctets();
                var extension = bc.GetExtensionValue(X509Extensions.SubjectKeyIdentifier);
                if (extension == null) return false;
                byte[] own = SubjectKeyIdentifier.GetInstance(Asn1Object.FromByteArray(extension.GetOctets())).GetKeyIdentifier();
                return own.SequenceEqual(keyId);
            }
            var issuerSerial = IssuerAndSerialNumber.GetInstance(id.ID);
            return issuerSerial.Name.Equivalent(bc.IssuerDN) && issuerSerial.SerialNumber.Value.Equals(bc.SerialNumber);
        }

        static byte[] DecryptKey(TElX509Certificate certificate, KeyTransRecipientInfo recipient)
        {
            bool oaep = PkcsObjectIdentifiers.IdRsaesOaep.Equals(recipient.KeyEncryptionAlgorithm.Algorithm);
            byte[] encryptedKey = recipient.EncryptedKey.GetOctets();
            var material = certificate.KeyMaterial;
            if (material?.PrivateKey != null)
            {
                IBufferedCipher cipher = CipherUtilities.GetCipher(oaep ? "RSA/NONE/OAEPWITHSHA1ANDMGF1PADDING" : "RSA/NONE/PKCS1PADDING");
                cipher.Init(false, material.PrivateKey);
                return cipher.DoFinal(encryptedKey);
            }
            if (material?.NativeKey is RSA rsa)
                return rsa.Decrypt(encryptedKey, oaep ? RSAEncryptionPadding.OaepSHA1 : RSAEncryptionPadding.Pkcs1);
            throw new CmsException("The private key of the certificate cannot decrypt");
        }

        static byte[] DecryptContent(EncryptedContentInfo content, byte[] key)
        {
            var algorithm = content.ContentEncryptionAlgorithm;
            IBufferedCipher cipher = CipherUtilities.GetCipher(algorithm.Algorithm);
            ICipherParameters parameters = ParameterUtilities.GetCipherParameters(algorithm.Algorithm,
                ParameterUtilities.CreateKeyParameter(algorithm.Algorithm, key), algorithm.Parameters?.ToAsn1Object());
            cipher.Init(false, parameters);
            return cipher.DoFinal(content.EncryptedContent.GetOctets());
        }
    }
}
