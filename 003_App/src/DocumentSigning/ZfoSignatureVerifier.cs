/*
 * Checks the CMS signature of a ZFO package by walking an ASN.1 tree parsed from a stream and
 * reading raw bytes back from that same stream at the offsets the parser records. VerifyFile runs
 * the check first, then rewinds the stream and hands it to Pkcs7FileStream, so the caller gets the
 * verdict, the parsed package and the certificate storage filled during the check. VerifySignature
 * hashes the encapsulated content and compares it with the signed message-digest attribute. It
 * then rehashes the signed attributes with their tag reset to SET and verifies the RSA signature
 * over that hash with the key of the embedded certificate. LookupHashAlg turns a digest OID string
 * into the hash code the hasher needs, and every step moves the shared stream position, so each
 * read must follow the seek just before it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using QuameLor.Core.ASN1;
using QuameLor.Core.ASN1.Classes;
using QuameLor.Core.ASN1.Model;
using SBCustomCertStorage;
using SBHashFunction;
using SBPublicKeyCrypto;
using SBX509;

namespace DocumentSigning
{
    /// <summary>
    /// Holds no fields, so an instance carries no state between calls; each result depends only on
    /// the stream passed in.
    /// </summary>
    internal class ZfoSignatureVerifier
    {
        internal ZfoSignatureVerifier()
        {
        }

        /// <summary>
        /// The package stream is built whatever the verification outcome, so callers must check
        /// signatureVerificationResult themselves before trusting the returned content.
        /// </summary>
        internal Pkcs7FileStream VerifyFile(FileStream macZfoFile, out TElCustomCertStorage certStore, out QuameLor.Core.ZFOVerificationResult signatureVerificationResult)
        {
            signatureVerificationResult = VerifySignature(macZfoFile, out certStore);

            // VerifySignature leaves the position wherever its last seek or read ended, so without
            // this rewind the package would be read from the middle of the file.
            macZfoFile.Position = 0;
            return Pkcs7FileStream.FromFileStream(macZfoFile, Pkcs7FileStream.ReadMode.FillBuffer);
        }

        /// <summary>
        /// Returns MalformedPackageOrValues for structural problems and SignatureValueMismatch when
        /// digests or algorithms disagree, and Valid only when the RSA check succeeds. certStorage
        /// is assigned before the try block, so the out parameter is set on every exit, including
        /// the exception path.
        /// </summary>
        private QuameLor.Core.ZFOVerificationResult VerifySignature(FileStream fs, out TElCustomCertStorage certStorage)
        {
            QuameLor.Core.Logger.Log("Verify ZFO Signature CMS", QuameLor.Core.Logger.Verbosity.Verbose);
            QuameLor.Core.Logger.Indent(1);

            X509Certificate2 signingCertificate = null;
            byte[] attrHash = null;
            certStorage = new TElMemoryCertStorage();
            // This starting value is what the catch block returns, so an exception thrown anywhere
            // in the body reports MalformedPackageOrValues.
            QuameLor.Core.ZFOVerificationResult signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;

            try
            {
                SignerInfo signerInfo;
                SignedAttributes attrs;

                /* Content Info Sequence */
                fs.Position = 0;
                // The whole stream is parsed as one hierarchy, and its root must be the
                // ContentInfo SEQUENCE; any other root ends the check at once.
                ASN1Object contentInfoSeq = QuameLor.Core.ASN1.ASN1Parser.ParseHierarchyFromStream(fs);
                if (!(contentInfoSeq is ASN1Sequence))
                {
                    QuameLor.Core.Logger.Log("CMS not parsed correctly 1", QuameLor.Core.Logger.Verbosity.Verbose);
                    return QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                }


                /* Signed Data Object */
                ASN1Object signedDataObject = contentInfoSeq.objects?.FirstOrDefault(x => x is ASN1A0Attribute);
                // The first [0]-tagged child of ContentInfo is the explicit wrapper that holds the
                // SignedData structure.
                if (signedDataObject?.objects == null)
                {
                    QuameLor.Core.Logger.Log("CMS not parsed correctly", QuameLor.Core.Logger.Verbosity.Verbose);
                    return QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                }


                /* Signed Data Values Sequence */
                ASN1Object signedDataSequence = signedDataObject.objects.FirstOrDefault(x => x is ASN1Sequence);
                // Inside the wrapper, the SignedData SEQUENCE holds the digest algorithms,
                // encapsulated content, certificates and signer infos that the later steps pick
                // out by type and position.
                if (signedDataSequence?.objects == null)
                {
                    QuameLor.Core.Logger.Log("CMS Signed Data Sequence not parsed correctly", QuameLor.Core.Logger.Verbosity.Verbose);
                    return QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                }


                /* Encapsulated Content Info */
                ASN1Object encapCInfo = signedDataSequence.objects.FirstOrDefault(x => x is ASN1Sequence e && MessageStrings.Get(398921).Equals(e.OIDStr));
                // The encapsulated content info is the child SEQUENCE whose OID string matches the
                // configured value, not simply the first SEQUENCE.
                if (encapCInfo?.objects == null)
                {
                    QuameLor.Core.Logger.Log("CMS Encapsulated Content Info not parsed correctly", QuameLor.Core.Logger.Verbosity.Verbose);
                    return QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                }
                /* Document Content */
                byte[] contentHash = null;
                string contentHashAlg = null;
                ASN1Object econtentTaggedObject = encapCInfo.objects.FirstOrDefault(x => x is ASN1A0Attribute);
                // The eContent must be the first child of the [0] tag and an OCTET STRING; if it
                // is missing, contentHash stays null and the check below fails with
                // SignatureValueMismatch.
                ASN1OctetString econtentOctetString = econtentTaggedObject?.objects?.FirstOrDefault() as ASN1OctetString;
                if (econtentOctetString != null)
                {
                    // The digest algorithm comes from the SET just before encapCInfo, and only the
                    // first AlgorithmIdentifier in it is used; when none is found, contentHashAlg
                    // stays null and LookupHashAlg falls back to code 28932.
                    ASN1Object digestAlgorithmsSet = signedDataSequence.GetPreviousSiblingTo(encapCInfo, x => x is ASN1Set);
                    if (digestAlgorithmsSet != null)
                    {
                        ASN1ObjectIdentifier contentHashAlgOid = (digestAlgorithmsSet.objects
                            .FirstOrDefault(x => x is ASN1Sequence)?.objects?
                            .FirstOrDefault(x => x is ASN1ObjectIdentifier)) as ASN1ObjectIdentifier;
                        contentHashAlg = contentHashAlgOid?.OIDStr;
                    }
                    TElHashFunction econtentHasher = new TElHashFunction(LookupHashAlg(contentHashAlg, 28932), SBCryptoProvBuiltIn.__Global.BuiltInCryptoProvider());
                    // The content is hashed from the file bytes rather than from parsed values, by
                    // feeding each child OCTET STRING chunk to the hasher in order, so a chunked
                    // encoding gives the digest of the joined content.
                    foreach (ASN1Object chunk in econtentOctetString.objects)
                    {
                        if (chunk is ASN1OctetString octetStringChunk)
                        {
                            byte[] buffer = new byte[octetStringChunk.InnerLength];
                            // Offset points at a chunk's tag byte, so skipping one tag byte plus
                            // LengthBytes lands on its first content byte; for example, Offset 100
                            // with LengthBytes 3 starts the read at 104.
                            fs.Position = octetStringChunk.Offset + 1 + octetStringChunk.LengthBytes;

                            int count = fs.Read(buffer, 0, buffer.Length);
                            // Only the count actually read is hashed, so a short read shrinks the
                            // input instead of hashing unread zero bytes.
                            econtentHasher.Update(buffer, 0, count);
                        }
                    }
                    contentHash = econtentHasher.Finish();
                    QuameLor.Core.Logger.Log("Document Content Hash successfully calculated", QuameLor.Core.Logger.Verbosity.Verbose);
                }

                // contentHash is null here only when no eContent OCTET STRING was found.
                if (contentHash == null)
                {
                    QuameLor.Core.Logger.Log("Could not calculate Document Content Hash", QuameLor.Core.Logger.Verbosity.Verbose);
                    signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.SignatureValueMismatch;
                    return signatureVerificationResult;
                }
                
                /* Certificates */
                ASN1Object certificatesTag = signedDataSequence.objects.FirstOrDefault(x => x is ASN1A0Attribute);
                if (certificatesTag?.objects == null)
                {
                    QuameLor.Core.Logger.Log("CMS Attributes Set not parsed correctly", QuameLor.Core.Logger.Verbosity.Verbose);
                    return QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                }
                // Only the first entry in the certificates set is loaded, and it becomes the
                // signing certificate.
                if (certificatesTag.ObjectCount > 0)
                {
                    /* Extract Signer Certificate */
                    ASN1Object asn1SequenceSignerCert = certificatesTag.objects[0];
                    fs.Position = asn1SequenceSignerCert.Offset;
                    // The buffer is sized to the inner length of the whole [0] field but read from
                    // the first certificate's tag, so it matches that certificate's full encoding
                    // when the set holds just one certificate.
                    byte[] signerCertBytes = new byte[certificatesTag.InnerLength];
                    fs.Read(signerCertBytes, 0, signerCertBytes.Length);
                    TElX509Certificate signerCert = new TElX509Certificate();
                    signerCert.LoadFromBuffer(signerCertBytes);
                    // Adding the certificate here lets the RSA key below be taken from storage
                    // index 0, and it passes the certificate back to the caller.
                    certStorage.Add(signerCert, true);

                    signingCertificate = signerCert.ToX509Certificate2(false);
                }

                if (signingCertificate == null)
                {
                    QuameLor.Core.Logger.Log("Could not Extract Certificate", QuameLor.Core.Logger.Verbosity.Verbose);
                    signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                    return signatureVerificationResult;
                }
                QuameLor.Core.Logger.Log("Signing Certificate Found", QuameLor.Core.Logger.Verbosity.Verbose);
                
                /* Signer Info */
                ASN1Object signerInfos = signedDataSequence.objects.FirstOrDefault(x => x is ASN1Set && x.Offset > certificatesTag.Offset);
                if (signerInfos?.objects == null)
                {
                    QuameLor.Core.Logger.Log("Could not Extract CMS Signer Info Sequence", QuameLor.Core.Logger.Verbosity.Verbose);
                    return QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                }
                // Only the first SignerInfo in the set is verified; any others are ignored.
                ASN1Object signerInfo1 = signerInfos.GetFirstChild();
                if (signerInfo1 == null)
                {
                    QuameLor.Core.Logger.Log("Could not Extract CMS Signer Info Sequence", QuameLor.Core.Logger.Verbosity.Verbose);
                    signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                    return signatureVerificationResult;
                }
                signerInfo = new SignerInfo(signerInfo1 as ASN1Sequence);
                QuameLor.Core.Logger.Log("CMS SignerInfo", QuameLor.Core.Logger.Verbosity.Verbose);

                /** attributes **/
                attrs = signerInfo.SignedAttributes;
                if (attrs != null)
                {
                    QuameLor.Core.Logger.Log("Check signed attributes", QuameLor.Core.Logger.Verbosity.Verbose);

                    QuameLor.Core.ASN1.Classes.CMSAlgorithmProtection cmsAlgorithmProtection = attrs.AlgorithmProtection;
                    // Each algorithm pair is compared only when both sides are present, so a
                    // missing OID on either side passes, and a real difference gives
                    // SignatureValueMismatch.
                    if (cmsAlgorithmProtection != null)
                    {
                        if (signerInfo.DigestAlgorithmOIDStr != null && cmsAlgorithmProtection.DigestAlgOID != null && !signerInfo.DigestAlgorithmOIDStr.Equals(cmsAlgorithmProtection.DigestAlgOID))
                        {
                            QuameLor.Core.Logger.Log("Digest Algorithm does not match with protection", QuameLor.Core.Logger.Verbosity.Verbose);
                            signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.SignatureValueMismatch;
                            return signatureVerificationResult;
                        }
                        if (signerInfo.SignatureAlgorithm?.ObjectIdentifier?.OIDStr != null && cmsAlgorithmProtection.SignatureAlgOID != null && !signerInfo.SignatureAlgorithm.ObjectIdentifier.OIDStr.Equals(cmsAlgorithmProtection.SignatureAlgOID))
                        {
                            QuameLor.Core.Logger.Log("Attribute Signature Algorithm does not match with protection", QuameLor.Core.Logger.Verbosity.Verbose);
                            signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.SignatureValueMismatch;
                            return signatureVerificationResult;
                        }
                    }

                    /** compare digests **/
                    ASN1OctetString sodOctetString = attrs.MessageDigestOctet;
                    // A missing message-digest attribute counts as a signature mismatch, not a
                    // malformed package.
                    if (sodOctetString == null)
                    {
                        QuameLor.Core.Logger.Log("Message Digest attribute missing", QuameLor.Core.Logger.Verbosity.Verbose);
                        signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.SignatureValueMismatch;
                        return signatureVerificationResult;
                    }
                    if (sodOctetString != null)
                    {
                        // DataGlobalOffset is used to read the attribute's value bytes, which must
                        // equal the content hash byte for byte.
                        fs.Position = sodOctetString.DataGlobalOffset;
                        byte[] sodBuffer = new byte[sodOctetString.InnerLength];
                        int cnt2 = fs.Read(sodBuffer, 0, sodBuffer.Length);

                        if (!QuameLor.Core.Util.Equals<byte>(sodBuffer, contentHash))
                        {
                            QuameLor.Core.Logger.Log("Digest of Signed Document Content do not correspond", QuameLor.Core.Logger.Verbosity.Verbose);
                            signatureVerificationResult = QuameLor.Core.ZFOVerificationResult.SignatureValueMismatch;
                            return signatureVerificationResult;
                        }
                    }
                    
                    /** ASN1 content of attributes: verify it with signature **/

                    // CAREFUL!!!!! :::: Tag of attributes IS NOT SET TO ORIGINAL SET (0x31)!!! THUS SIGNATURE CANNOT BE VERIFIED!!!

                    fs.Position = attrs.ASN1.Offset;
                    // TotalLength covers the tag, the length bytes and the content, so the full
                    // encoding of the attributes is read.
                    byte[] attrsasn1Content = new byte[attrs.ASN1.TotalLength];
                    int cnt = fs.Read(attrsasn1Content, 0, attrsasn1Content.Length);
                    // Only the tag byte is replaced, and the length and content are hashed as
                    // stored; for example, a block starting A0 82 01 2C is hashed as 31 82 01 2C.
                    attrsasn1Content[0] = 0x31; //IMPORTANT
                    

                    // Compute signed attributes hash
                    TElHashFunction signedHasher = new TElHashFunction(LookupHashAlg(signerInfo.DigestAlgorithmOIDStr, 28932), SBCryptoProvBuiltIn.__Global.BuiltInCryptoProvider());
                    signedHasher.Update(attrsasn1Content, 0, cnt);
                    attrHash = signedHasher.Finish();
                    QuameLor.Core.Logger.Log("Signature attributes hash calculated", QuameLor.Core.Logger.Verbosity.Verbose);
                }

                /* Signature */
                ASN1OctetString sigtmp = signerInfo.Signature;
                if (sigtmp == null)
                {
                    QuameLor.Core.Logger.Log("Could not Extract CMS Signature Value", QuameLor.Core.Logger.Verbosity.Verbose);
                    return QuameLor.Core.ZFOVerificationResult.MalformedPackageOrValues;
                }

                // The signature value is read raw from the file at its data offset, without its
                // tag and length bytes.
                fs.Position = sigtmp.DataGlobalOffset;
                byte[] sig = new byte[sigtmp.InnerLength];
                int cnt3 = fs.Read(sig, 0, sig.Length);
                QuameLor.Core.Logger.Log("CMS Signature", QuameLor.Core.Logger.Verbosity.Verbose);

                /* CMS Signature Verification */
                TElRSAPublicKeyCrypto pubKey = new TElRSAPublicKeyCrypto
                {
                    InputIsHash = true,
                    InputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary,
                    KeyMaterial = certStorage.get_Certificates(0).KeyMaterial,
                    HashFuncOID = signerInfo.SignatureAlgorithm?.ObjectIdentifier?.Bytes
                };

                // hashAlgOID chooses the hash code the RSA verifier uses to check the padding. For
                // PSS it comes from the scheme parameters, and otherwise from the signature
                // algorithm OID itself, with a configured fallback string in each case.
                string hashAlgOID;
                if (signerInfo.SignatureAlgorithm?.SignatureScheme == QuameLor.Core.ASN1.Classes.SignatureAlgorithm.eSignatureScheme.RSASSAPSS)
                {
                    QuameLor.Core.Logger.Log("RSASSA-PSS padding mode for signing certificate", QuameLor.Core.Logger.Verbosity.Verbose);
                    QuameLor.Core.ASN1.Classes.SignatureAlgorithmParametersRSAPSS param = signerInfo.SignatureAlgorithm.SignatureAlgorithmParams as QuameLor.Core.ASN1.Classes.SignatureAlgorithmParametersRSAPSS;

                    pubKey.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPSS;
                    pubKey.MGFAlgorithm = 513;
                    // The PSS trailer field and salt size come from the signature parameters when
                    // present, and otherwise from the defaults held in the certificate's key
                    // material.
                    pubKey.TrailerField = param?.TrailerField ?? ((TElRSAKeyMaterial)pubKey.KeyMaterial).TrailerField;
                    pubKey.SaltSize = param?.SaltLength ?? ((TElRSAKeyMaterial)pubKey.KeyMaterial).SaltSize;

                    hashAlgOID = param?.HashAlgOIDStr ?? MessageStrings.Get(308985);
                }
                else
                {
                    hashAlgOID = signerInfo.SignatureAlgorithm?.ObjectIdentifier?.OIDStr ?? MessageStrings.Get(309012);
                }

                // Each branch accepts two OID strings that share one hash code, so a digest OID
                // and a combined signature OID both select the same hash.
                if (hashAlgOID == MessageStrings.Get(309053) || hashAlgOID == MessageStrings.Get(309098))
                {
                    pubKey.HashAlgorithm = 28935;
                }
                else if (hashAlgOID == MessageStrings.Get(309141) || hashAlgOID == MessageStrings.Get(309186))
                {
                    pubKey.HashAlgorithm = 28932;
                }
                else if (hashAlgOID == MessageStrings.Get(309229) || hashAlgOID == MessageStrings.Get(309274))
                {
                    pubKey.HashAlgorithm = 28933;
                }
                else if (hashAlgOID == MessageStrings.Get(309317) || hashAlgOID == MessageStrings.Get(309362))
                {
                    pubKey.HashAlgorithm = 28934;
                }
                else
                {
                    // Any OID not matched above falls back to code 28929 and swaps HashFuncOID for
                    // the library's SHA1 OID constant, replacing the value set at construction.
                    pubKey.HashAlgorithm = 28929;
                    pubKey.HashFuncOID = SBConstants.__Global.SB_OID_SHA1;
                }

                // With InputIsHash set, VerifyDetached checks the signature against attrHash
                // directly; a return of 0 means Valid, and any other code means
                // SignatureValueMismatch.
                signatureVerificationResult = (int)pubKey.VerifyDetached(attrHash, 0, attrHash.Length, sig, 0, sig.Length) == 0 ? QuameLor.Core.ZFOVerificationResult.Valid : QuameLor.Core.ZFOVerificationResult.SignatureValueMismatch;

                return signatureVerificationResult;
            }
            catch (Exception e)
            {
                // The exception is only logged, and the method returns the result held at that
                // moment, which is the starting value set before the try block.
                QuameLor.Core.Logger.Log(e.ToString(), QuameLor.Core.Logger.Verbosity.Verbose);
                return signatureVerificationResult;
            }
            finally
            {
                // Unindent runs on every exit path, so it always pairs with the Indent made on
                // entry and the log nesting stays balanced.
                QuameLor.Core.Logger.Unindent(1);
                QuameLor.Core.Logger.Log($"Verification of Signature: {signatureVerificationResult}", QuameLor.Core.Logger.Verbosity.Verbose);
            }
        }

        /// <summary>
        /// Compares oid against a fixed list of configured strings in order and returns the code of
        /// the first match. A null, blank or unknown OID returns defaultAlg, so a null OID with the
        /// default argument gives 28932. This list covers OID strings that the hash selection in
        /// VerifySignature does not.
        /// </summary>
        private short LookupHashAlg(string oid, short defaultAlg = 28932)
        {
            if (!string.IsNullOrWhiteSpace(oid))
            {
                if (MessageStrings.Get(309141).Equals(oid))
                    return 28932;
                if (MessageStrings.Get(309317).Equals(oid))
                    return 28934;
                if (MessageStrings.Get(308985).Equals(oid))
                    return 28929;
                if (MessageStrings.Get(309490).Equals(oid))
                    return 28946;
                if (MessageStrings.Get(309535).Equals(oid))
                    return 28944;
                if (MessageStrings.Get(309580).Equals(oid))
                    return 28945;
                if (MessageStrings.Get(309053).Equals(oid))
                    return 28935;
                if (MessageStrings.Get(309229).Equals(oid))
                    return 28933;
            }

            return defaultAlg;
        }
    }
}
