/*
 * Verifies the signature inside a ZFO file by parsing the file into an ASN.1 tree of CMS signed
 * data and then reading raw bytes back from the stream at the offsets that tree records.
 * VerifySignature hashes the encapsulated content and checks that hash against the signed
 * messageDigest attribute. It then hashes the signed attributes, finds the signer certificate by
 * serial number, and collects timestamp certificates. Last, it checks the RSA signature over the
 * attribute hash, using either PKCS#1 or PSS parameters. Every read moves the shared FileStream
 * position, so each step sets Position before it reads. Predicates caches the tree-search
 * delegates, and CertificateSetScope carries the certificate set forward to the signer-info
 * search.
 */
using QuameLor.Core;
using QuameLor.Core.ASN1;
using QuameLor.Core.ASN1.Classes;
using QuameLor.Core.ASN1.Model;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using SBCMS;
using SBConstants;
using SBCustomCertStorage;
using SBHashFunction;
using SBPublicKeyCrypto;
using SBUtils;
using SBX509;
using System;
using System.Collections.Generic;
using System.Linq;
using static SBConstants.__Global;
using static SBCryptoProvBuiltIn.__Global;
#pragma warning disable CS0612
#pragma warning disable CS0618
#pragma warning disable CS1573
#pragma warning disable CS1591

namespace App.Signing
{
	/// <summary>
	/// Keeps no per-instance state, so each VerifyFile call parses its stream from scratch and one
	/// instance can serve many files.
	/// </summary>
	internal class ZfoSignatureVerifier
	{
		internal ZfoSignatureVerifier()
		{
		}

		/// <summary>
		/// Runs the full verification first and then rewinds the stream, because verification
		/// leaves Position wherever its last random read stopped. Both out values come straight
		/// from VerifySignature, so zfoData is null unless the RSA check was reached.
		/// </summary>
		internal Asn1FileStream VerifyFile(System.IO.FileStream fileStream, out ZFOSignatureVerificationResult verificationResult, out SignatureVerificationContext zfoData)
		{
			verificationResult = VerifySignature(fileStream, out zfoData);
			fileStream.Position = 0L;
			return Asn1FileStream.FromFileStream(fileStream, Asn1FileStream.ReadMode.FillBuffer);
		}

		/// <summary>
		/// Returns NotVerified when the structure or signer certificate cannot be found, or when
		/// anything throws. Returns Invalid on a digest or algorithm mismatch or a failed RSA
		/// check, and Valid only when the RSA check reports pkvrSuccess. zfoData is assigned only
		/// on the path that reaches the RSA check.
		/// </summary>
		private ZFOSignatureVerificationResult VerifySignature(System.IO.FileStream fs, out SignatureVerificationContext zfoData)
		{
			Logger.Log(StringTable.GetString2(304181));
			Logger.Indent();
			// Every early return and the outer catch hand back this variable, so any path that
			// does not set Invalid or Valid reports NotVerified.
			ZFOSignatureVerificationResult result = ZFOSignatureVerificationResult.NotVerified;
			byte[] contentDigest = null;
			string digestAlgorithmOid = null;
			byte[] signedAttributesDigest = null;
			TElX509Certificate signerCertificate = null;
			TElX509Certificate certWithMaxExpiry = null;
			zfoData = null;
			CertificateSetScope certificateScope = default(CertificateSetScope);
			ASN1OctetString signatureOctet;
			SignerInfo signerInfo;
			SignedAttributes signedAttributes;
			byte[] signatureValue;
			TElRSAPublicKeyCrypto rsaCrypto;
			string hashFuncOIDStr;
			try
			{
				certificateScope = new CertificateSetScope();
				fs.Position = 0L;
				// Offsets stored on the parsed nodes are absolute positions in fs, and later steps
				// rely on that to seek back and read content, attribute and certificate bytes.
				ASN1Object root = ASN1Parser.ParseHierarchyFromStream(fs);
				if (!(root is ASN1Sequence))
				{
					Logger.Log(StringTable.GetString2(304260));
					return result;
				}
				List<ASN1Object> rootObjects = root.objects;
				// Descends root, then its first A0 child, then that child's first sequence
				// (objASN1SignedData), then the first sequence whose OIDStr matches the fixed
				// string in IsOidSequence. Each level must have children, or the method stops with
				// NotVerified.
				ASN1Object objASN1ContentEpSequence = ((rootObjects != null) ? System.Linq.Enumerable.FirstOrDefault(rootObjects, Predicates.RootA0Filter ?? (Predicates.RootA0Filter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsA0Attribute))) : null);
				if (((objASN1ContentEpSequence != null) ? objASN1ContentEpSequence.objects : null) == null)
				{
					Logger.Log(StringTable.GetString2(304381));
					return result;
				}
				ASN1Object objASN1SignedData = System.Linq.Enumerable.FirstOrDefault(objASN1ContentEpSequence.objects, Predicates.SignedDataSequenceFilter ?? (Predicates.SignedDataSequenceFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsSequence)));
				if (((objASN1SignedData != null) ? objASN1SignedData.objects : null) == null)
				{
					Logger.Log(StringTable.GetString2(304543));
					return result;
				}
				ASN1Object objASN1SignedData2 = System.Linq.Enumerable.FirstOrDefault(objASN1SignedData.objects, Predicates.ContentTypeOidFilter ?? (Predicates.ContentTypeOidFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsOidSequence)));
				if (((objASN1SignedData2 != null) ? objASN1SignedData2.objects : null) == null)
				{
					Logger.Log(StringTable.GetString2(304741));
					return result;
				}
				ASN1Object objASN1SignedData3 = System.Linq.Enumerable.FirstOrDefault(objASN1SignedData2.objects, Predicates.ContentA0Filter ?? (Predicates.ContentA0Filter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsContextA0)));
				// Only the first child of the A0 node is used as the content; when it is not an
				// octet string, contentDigest stays null and the result below becomes Invalid.
				ASN1OctetString contentOctet = objASN1SignedData3?.objects?.FirstOrDefault() as ASN1OctetString;
				if (contentOctet != null)
				{
					// The digest OID comes from the first OID of the first sequence in a set found
					// next to the content-type sequence. If that set or OID is missing,
					// digestAlgorithmOid stays null and GetHashAlgorithm falls back to its
					// default.
					ASN1Object previousSiblingTo = objASN1SignedData.GetPreviousSiblingTo(objASN1SignedData2, Predicates.PreviousSiblingSetFilter ?? (Predicates.PreviousSiblingSetFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsSet)));
					if (previousSiblingTo != null)
					{
						ASN1Object objASN1OctetString = System.Linq.Enumerable.FirstOrDefault(previousSiblingTo.objects, Predicates.OctetSequenceFilter ?? (Predicates.OctetSequenceFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsSequenceItem)));
						ASN1Object objASN1ObjectIdentifier = objASN1OctetString?.objects?.FirstOrDefault(Predicates.OidFilter ?? (Predicates.OidFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsObjectIdentifier)));
						digestAlgorithmOid = ((objASN1ObjectIdentifier as ASN1ObjectIdentifier)?.OIDStr);
					}
					TElHashFunction contentHash = new TElHashFunction(GetHashAlgorithm(digestAlgorithmOid), BuiltInCryptoProvider());
					// Only octet-string children are hashed, in tree order. Their bytes are
					// streamed from the file rather than copied out of the tree.
					foreach (ASN1Object item in contentOctet.objects)
					{
						ASN1OctetString chunk;
						if ((chunk = item as ASN1OctetString) != null)
						{
							byte[] buffer = new byte[chunk.InnerLength];
							// Skips one tag byte plus the length bytes to reach the data. Example:
							// a chunk at Offset 200 with LengthBytes 2 is read from position 203
							// for InnerLength bytes.
							fs.Position = chunk.Offset + 1 + chunk.LengthBytes;
							int count = fs.Read(buffer, 0, buffer.Length);
							contentHash.Update(buffer, 0, count);
						}
					}
					contentDigest = contentHash.Finish();
					Logger.Log(StringTable.GetString2(304897));
				}
				// Unlike the structural failures above, missing content yields Invalid rather than
				// NotVerified.
				if (contentDigest == null)
				{
					Logger.Log(StringTable.GetString2(304944));
					result = ZFOSignatureVerificationResult.Invalid;
					return result;
				}
				// The certificate set must be stored before the next search, because
				// IsSetAfterCertificates reads CertificateSet.Offset.
				certificateScope.CertificateSet = System.Linq.Enumerable.FirstOrDefault(objASN1SignedData.objects, Predicates.SignerInfoA0Filter ?? (Predicates.SignerInfoA0Filter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsSignerInfoA0)));
				if (certificateScope.CertificateSet?.objects == null)
				{
					Logger.Log(StringTable.GetString2(305043));
					return result;
				}
				// The signer infos are taken to be the first set that starts after the certificate
				// set. Only the first signer info inside it is verified.
				ASN1Object objASN1SignerInfos = System.Linq.Enumerable.FirstOrDefault<ASN1Object>(objASN1SignedData.objects, certificateScope.IsSetAfterCertificates);
				if (((objASN1SignerInfos != null) ? objASN1SignerInfos.objects : null) == null)
				{
					Logger.Log(StringTable.GetString2(305211));
					return result;
				}
				ASN1Object signerInfoObject = objASN1SignerInfos.GetFirstChild();
				if (signerInfoObject == null)
				{
					Logger.Log(StringTable.GetString2(305367));
					return result;
				}
				signerInfo = new SignerInfo(signerInfoObject as ASN1Sequence);
				Logger.Log(StringTable.GetString2(305497));
				signedAttributes = signerInfo.SignedAttributes;
				if (signedAttributes != null)
				{
					Logger.Log(StringTable.GetString2(305544));
					if (signedAttributes.SigningTime != null)
					{
						byte[] signingTimeBytes = new byte[signedAttributes.SigningTime.InnerLength];
						fs.Position = signedAttributes.SigningTime.DataGlobalOffset;
						fs.Read(signingTimeBytes, 0, signingTimeBytes.Length);
						ASN1UTCTime.CreateDateTimeFromRaw(signingTimeBytes, 0, signingTimeBytes.Length);
					}
					CMSAlgorithmProtection algorithmProtection = signedAttributes.AlgorithmProtection;
					if (algorithmProtection != null)
					{
						// Each comparison runs only when both OIDs are present; a missing value on
						// either side skips that check instead of failing it.
						if (signerInfo.DigestAlgorithmOIDStr != null && algorithmProtection.DigestAlgOID != null)
						{
							bool digestAlgorithmsMatch = signerInfo.DigestAlgorithmOIDStr.Equals(algorithmProtection.DigestAlgOID);
							if (!digestAlgorithmsMatch)
							{
								Logger.Log(StringTable.GetString2(305603));
								result = ZFOSignatureVerificationResult.Invalid;
								return result;
							}
						}
						if (signerInfo.SignatureAlgorithm?.ObjectIdentifier?.OIDStr != null && algorithmProtection.SignatureAlgOID != null)
						{
							bool signatureAlgorithmsMatch = signerInfo.SignatureAlgorithm.ObjectIdentifier.OIDStr.Equals(algorithmProtection.SignatureAlgOID);
							if (!signatureAlgorithmsMatch)
							{
								Logger.Log(StringTable.GetString2(305829));
								result = ZFOSignatureVerificationResult.Invalid;
								return result;
							}
						}
					}
					ASN1OctetString messageDigestOctet = signedAttributes.MessageDigestOctet;
					byte[] messageDigest = null;
					// The signed messageDigest is read from the file at its data offset. When the
					// attribute is absent, messageDigest stays null and counts as a mismatch.
					if (messageDigestOctet != null)
					{
						fs.Position = messageDigestOctet.DataGlobalOffset;
						messageDigest = new byte[messageDigestOctet.InnerLength];
						fs.Read(messageDigest, 0, messageDigest.Length);
					}
					bool digestMismatch = messageDigest == null || !QuameLor.Core.Util.Equals(messageDigest, contentDigest);
					if (digestMismatch)
					{
						Logger.Log(StringTable.GetString2(306067));
						result = ZFOSignatureVerificationResult.Invalid;
						return result;
					}
					// Reads the whole signed-attributes element, tag and length included, so it
					// can be hashed as encoded.
					fs.Position = signedAttributes.ASN1.Offset;
					byte[] signedAttributesBytes = new byte[signedAttributes.ASN1.TotalLength];
					int bytesRead = fs.Read(signedAttributesBytes, 0, signedAttributesBytes.Length);
					// The first byte is the element's tag. Replacing it with 49, the universal SET
					// tag, makes the hash cover the attributes encoded as a SET, as CMS signing
					// requires. The bytes read from the file are not otherwise changed.
					signedAttributesBytes[0] = 49;
					// The attributes are hashed with the signer info's own digest algorithm, which
					// can differ from the one used for the content hash above.
					TElHashFunction attributesHash = new TElHashFunction(GetHashAlgorithm(signerInfo.DigestAlgorithmOIDStr), BuiltInCryptoProvider());
					attributesHash.Update(signedAttributesBytes, 0, bytesRead);
					signedAttributesDigest = attributesHash.Finish();
					Logger.Log(StringTable.GetString2(306345));
				}
				if (certificateScope.CertificateSet.ObjectCount > 0)
				{
					ASN1Object signerInfoAsn1 = signerInfo.ASN1;
					// Takes the first integer inside the first sequence of the signer info, and
					// uses its content bytes as the serial number for matching a certificate. If
					// it is missing, the loop below cannot match anything.
					ASN1Object objASN1Integer = signerInfoAsn1?.objects?.FirstOrDefault(Predicates.SignedAttrsSequenceFilter ?? (Predicates.SignedAttrsSequenceFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsSignedAttributesSequence)))?.objects?.FirstOrDefault(Predicates.VersionIntegerFilter ?? (Predicates.VersionIntegerFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsInteger)));
					byte[] signature = null;
					if (objASN1Integer != null)
					{
						signature = new byte[objASN1Integer.InnerLength];
						fs.Position = objASN1Integer.DataGlobalOffset;
						fs.Read(signature, 0, signature.Length);
					}
					for (int i = 0; i < certificateScope.CertificateSet.ObjectCount; i++)
					{
						// Each certificate is loaded from its own encoded bytes. A certificate
						// that fails to load or compare is skipped silently, and the loop stops at
						// the first serial-number match.
						try
						{
							fs.Position = certificateScope.CertificateSet.objects[i].Offset;
							byte[] certificateBytes = new byte[certificateScope.CertificateSet.objects[i].TotalLength];
							fs.Read(certificateBytes, 0, certificateBytes.Length);
							TElX509Certificate candidate = new TElX509Certificate();
							candidate.LoadFromBuffer(certificateBytes);
							if (signature != null && QuameLor.Core.Util.Equals(signature, candidate.SerialNumber))
							{
								signerCertificate = candidate;
								break;
							}
						}
						catch (Exception)
						{
						}
					}
				}
				// Without a matching certificate there is no public key, so the result is
				// NotVerified rather than Invalid.
				if (signerCertificate == null)
				{
					Logger.Log(StringTable.GetString2(306410));
					result = ZFOSignatureVerificationResult.NotVerified;
					return result;
				}
				Logger.Log(string.Format(StringTable.GetString2(306550), signerCertificate.SubjectName.CommonName, QuameLor.Core.Util.BytesToHex(signerCertificate.SerialNumber, true, false), signerCertificate.ValidTo));
				try
				{
					// Timestamp parsing has its own try. A failure here is only logged and does
					// not change the verification result.
					ASN1Object objASN1TimeStampToken = ((signerInfo.UnsignedAttributes != null) ? signerInfo.UnsignedAttributes.TimeStampToken : null)?.objects?.FirstOrDefault(Predicates.TimeStampSequenceFilter ?? (Predicates.TimeStampSequenceFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsTimeStampSequence)));
					if (objASN1TimeStampToken != null)
					{
						using (TElSignedCMSMessage tokenMessage = new TElSignedCMSMessage())
						{
							fs.Position = objASN1TimeStampToken.Offset;
							tokenMessage.Open(fs, null, objASN1TimeStampToken.TotalLength, 0L);
							// Keeps the certificate with the latest ValidTo among all certificates
							// that signed the timestamp token. The first one seen is always taken.
							foreach (TElX509Certificate certificate in tokenMessage.GetCertificatesUsedForSignatures())
							{
								if (certWithMaxExpiry == null)
								{
									certWithMaxExpiry = certificate.CreateCopy();
									Logger.Log(string.Format(StringTable.GetString2(306663), certWithMaxExpiry.SubjectName.CommonName, QuameLor.Core.Util.BytesToHex(certWithMaxExpiry.SerialNumber, false, false), certWithMaxExpiry.ValidTo));
									continue;
								}
								DateTime validTo = certificate.ValidTo;
								if (validTo.CompareTo(certWithMaxExpiry.ValidTo) > 0)
								{
									certWithMaxExpiry = certificate.CreateCopy();
									Logger.Log(string.Format(StringTable.GetString2(306780), certWithMaxExpiry.SubjectName.CommonName, QuameLor.Core.Util.BytesToHex(certWithMaxExpiry.SerialNumber, false, false), certWithMaxExpiry.ValidTo));
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Log(StringTable.GetString2(306940) + ex.Message);
				}
				try
				{
					// Continues the same latest-ValidTo search over every archive timestamp.
					// Because certWithMaxExpiry is shared with the loop above, an archive
					// certificate replaces the earlier pick only if it expires strictly later.
					if (signerInfo.UnsignedAttributes?.ArchiveTimeStamps != null)
					{
						foreach (ASN1Object archiveTimestampToken in signerInfo.UnsignedAttributes.ArchiveTimeStamps)
						{
							List<ASN1Object> archiveObjects = archiveTimestampToken.objects;
							ASN1Object objASN1ContentType = ((archiveObjects != null) ? System.Linq.Enumerable.FirstOrDefault(archiveObjects, Predicates.ArchiveSequenceFilter ?? (Predicates.ArchiveSequenceFilter = new System.Func<ASN1Object, bool>(Predicates.Instance.IsArchiveSequence))) : null);
							if (objASN1ContentType != null)
							{
								using (TElSignedCMSMessage archiveMessage = new TElSignedCMSMessage())
								{
									fs.Position = objASN1ContentType.Offset;
									archiveMessage.Open(fs, null, objASN1ContentType.TotalLength, 0L);
									foreach (TElX509Certificate certificate in archiveMessage.GetCertificatesUsedForSignatures())
									{
										if (certWithMaxExpiry == null)
										{
											certWithMaxExpiry = certificate.CreateCopy();
											Logger.Log(string.Format(StringTable.GetString2(307019), certWithMaxExpiry.SubjectName.CommonName, QuameLor.Core.Util.BytesToHex(certWithMaxExpiry.SerialNumber, false, false), certWithMaxExpiry.ValidTo));
											continue;
										}
										DateTime validTo = certificate.ValidTo;
										if (validTo.CompareTo(certWithMaxExpiry.ValidTo) > 0)
										{
											certWithMaxExpiry = certificate.CreateCopy();
											Logger.Log(string.Format(StringTable.GetString2(307153), certWithMaxExpiry.SubjectName.CommonName, QuameLor.Core.Util.BytesToHex(certWithMaxExpiry.SerialNumber, false, false), certWithMaxExpiry.ValidTo));
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Log(StringTable.GetString2(307329) + ex.Message);
				}
				// A signer info without a signature value gives NotVerified.
				signatureOctet = signerInfo.Signature;
				if (signatureOctet == null)
				{
					Logger.Log(StringTable.GetString2(307424));
					result = ZFOSignatureVerificationResult.NotVerified;
					return result;
				}
				fs.Position = signatureOctet.DataGlobalOffset;
				signatureValue = new byte[signatureOctet.InnerLength];
				fs.Read(signatureValue, 0, signatureValue.Length);
				Logger.Log(StringTable.GetString2(307564));
				// InputIsHash makes VerifyDetached treat signedAttributesDigest as an already
				// computed hash. The key comes from the matched signer certificate.
				rsaCrypto = new TElRSAPublicKeyCrypto
				{
					InputIsHash = true,
					InputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary,
					KeyMaterial = signerCertificate.KeyMaterial,
					HashFuncOID = signerInfo.SignatureAlgorithm?.ObjectIdentifier?.Bytes
				};
				SignatureAlgorithm signatureAlgorithm = signerInfo.SignatureAlgorithm;
				// For PSS, a hash OID in the parameters must equal the signer digest OID, or the
				// result is Invalid. If the parameters are absent or carry no hash OID, this check
				// is skipped.
				if (signatureAlgorithm != null && signatureAlgorithm.SignatureScheme == SignatureAlgorithm.eSignatureScheme.RSA_PSS)
				{
					Logger.Log(StringTable.GetString2(307609));
					SignatureAlgorithmParametersRSAPSS signatureAlgorithmParametersRSAPSS;
					if ((signatureAlgorithmParametersRSAPSS = (signerInfo.SignatureAlgorithm.SignatureAlgorithmParams as SignatureAlgorithmParametersRSAPSS)) != null && signatureAlgorithmParametersRSAPSS.HashAlgOIDStr != null)
					{
						bool hashAlgorithmsMatch = signatureAlgorithmParametersRSAPSS.HashAlgOIDStr.Equals(signerInfo.DigestAlgorithmOIDStr);
						if (!hashAlgorithmsMatch)
						{
							Logger.Log(StringTable.GetString2(307670));
							result = ZFOSignatureVerificationResult.Invalid;
							return result;
						}
					}
					rsaCrypto.CryptoType = TSBRSAPublicKeyCryptoType.rsapktPSS;
					rsaCrypto.MGFAlgorithm = 513;
					// Trailer field and salt size come from the PSS parameters when present, and
					// otherwise from the certificate's RSA key material.
					rsaCrypto.TrailerField = signatureAlgorithmParametersRSAPSS?.TrailerField ?? (rsaCrypto.KeyMaterial as TElRSAKeyMaterial).TrailerField;
					rsaCrypto.SaltSize = signatureAlgorithmParametersRSAPSS?.SaltLength ?? (rsaCrypto.KeyMaterial as TElRSAKeyMaterial).SaltSize;
					hashFuncOIDStr = signatureAlgorithmParametersRSAPSS?.HashAlgOIDStr ?? StringTable.GetString2(307866);
				}
				else
				{
					string signatureAlgorithmOid = signerInfo.SignatureAlgorithm?.ObjectIdentifier?.OIDStr;
					// Without a signature OID a fixed string is used. If the OID equals one
					// particular string, the signer digest OID is used; otherwise the signature
					// OID itself is matched.
					hashFuncOIDStr = ((signatureAlgorithmOid == null) ? StringTable.GetString2(307893) : ((!signatureAlgorithmOid.Equals(StringTable.GetString2(307934))) ? signatureAlgorithmOid : signerInfo.DigestAlgorithmOIDStr));
				}
				// Each branch accepts either of two strings. The first string of each pair is also
				// matched in GetHashAlgorithm with the same code, so the two tables should be kept
				// in step.
				if (hashFuncOIDStr == StringTable.GetString2(307975) || hashFuncOIDStr == StringTable.GetString2(308020))
				{
					rsaCrypto.HashAlgorithm = 28935;
				}
				else if (hashFuncOIDStr == StringTable.GetString2(308063) || hashFuncOIDStr == StringTable.GetString2(308108))
				{
					rsaCrypto.HashAlgorithm = 28932;
				}
				else if (hashFuncOIDStr == StringTable.GetString2(308151) || hashFuncOIDStr == StringTable.GetString2(308196))
				{
					rsaCrypto.HashAlgorithm = 28933;
				}
				else if (hashFuncOIDStr == StringTable.GetString2(308239) || hashFuncOIDStr == StringTable.GetString2(308284))
				{
					rsaCrypto.HashAlgorithm = 28934;
				}
				else
				{
					// Any unmatched OID falls back to code 28929 and also replaces HashFuncOID
					// with SB_OID_SHA1.
					rsaCrypto.HashAlgorithm = 28929;
					rsaCrypto.HashFuncOID = SB_OID_SHA1;
				}
				TSBPublicKeyVerificationResult keyVerificationResult = rsaCrypto.VerifyDetached(signedAttributesDigest, 0, signedAttributesDigest.Length, signatureValue, 0, signatureValue.Length);
				Logger.Log(string.Format(StringTable.GetString2(308327), keyVerificationResult));
				// Anything other than pkvrSuccess counts as Invalid.
				result = ((keyVerificationResult != TSBPublicKeyVerificationResult.pkvrSuccess) ? ZFOSignatureVerificationResult.Invalid : ZFOSignatureVerificationResult.Valid);
				// CertStorage holds the signer certificate. Certificate is the latest-expiring
				// timestamp certificate, which stays null when no timestamp certificate was found.
				zfoData = new SignatureVerificationContext
				{
					CertStorage = new TElMemoryCertStorage(),
					Certificate = certWithMaxExpiry
				};
				zfoData.CertStorage.Add(signerCertificate, true);
				return result;
			}
			catch (Exception ex)
			{
				Logger.Log(ex.ToString());
				return result;
			}
			finally
			{
				// Runs on every return, balancing the Indent at the start and logging the value
				// that is about to be returned.
				Logger.Unindent();
				Logger.Log(string.Format(StringTable.GetString2(308384), result));
			}
		}

		/// <summary>
		/// Maps a digest OID string to a hash-algorithm code. A null, blank or unrecognised OID
		/// returns defaultAlgorithm, which is 28932 unless the caller passes another value.
		/// </summary>
		private short GetHashAlgorithm(string oid, short defaultAlgorithm = 28932)
		{
			if (!string.IsNullOrWhiteSpace(oid))
			{
				if (StringTable.GetString2(308063).Equals(oid))
				{
					return 28932;
				}
				if (StringTable.GetString2(308239).Equals(oid))
				{
					return 28934;
				}
				if (StringTable.GetString2(307866).Equals(oid))
				{
					return 28929;
				}
				if (StringTable.GetString2(308469).Equals(oid))
				{
					return 28946;
				}
				if (StringTable.GetString2(308514).Equals(oid))
				{
					return 28944;
				}
				if (StringTable.GetString2(308559).Equals(oid))
				{
					return 28945;
				}
				if (StringTable.GetString2(307975).Equals(oid))
				{
					return 28935;
				}
				if (StringTable.GetString2(308151).Equals(oid))
				{
					return 28933;
				}
			}
			return defaultAlgorithm;
		}

		/// <summary>
		/// Carries the certificate-set node into IsSetAfterCertificates, so that method can be
		/// passed as a plain predicate.
		/// </summary>
		private sealed class CertificateSetScope
		{
			public ASN1Object CertificateSet;

			/// <summary>
			/// Matches only sets that start at a higher file offset than the certificate set.
			/// CertificateSet must be assigned before this runs.
			/// </summary>
			internal bool IsSetAfterCertificates(ASN1Object item)
			{
				return item is ASN1Set && item.Offset > CertificateSet.Offset;
			}
		}

		/// <summary>
		/// Holds one shared instance whose methods are type tests, plus static fields where each
		/// delegate is created on first use and reused by later calls.
		/// </summary>
		[Serializable]
		private sealed class Predicates
		{
			public static Func<ASN1Object, bool> RootA0Filter;
			public static Func<ASN1Object, bool> SignedDataSequenceFilter;
			public static Func<ASN1Object, bool> ContentTypeOidFilter;
			public static Func<ASN1Object, bool> ContentA0Filter;
			public static Func<ASN1Object, bool> PreviousSiblingSetFilter;
			public static Func<ASN1Object, bool> OctetSequenceFilter;
			public static Func<ASN1Object, bool> OidFilter;
			public static Func<ASN1Object, bool> SignerInfoA0Filter;
			public static Func<ASN1Object, bool> SignedAttrsSequenceFilter;
			public static Func<ASN1Object, bool> VersionIntegerFilter;
			public static Func<ASN1Object, bool> TimeStampSequenceFilter;
			public static Func<ASN1Object, bool> ArchiveSequenceFilter;
			public static readonly Predicates Instance = new Predicates();

			internal bool IsA0Attribute(ASN1Object item)
			{
				return item is ASN1A0Attribute;
			}

			internal bool IsSequence(ASN1Object item)
			{
				return item is ASN1Sequence;
			}

			/// <summary>
			/// Matches only a sequence whose OIDStr equals one fixed string from StringTable; all
			/// other sequences are rejected.
			/// </summary>
			internal bool IsOidSequence(ASN1Object item)
			{
				ASN1Sequence sequence;
				if ((sequence = item as ASN1Sequence) != null)
				{
					return StringTable.GetString2(405278).Equals(sequence.OIDStr);
				}
				return false;
			}

			internal bool IsContextA0(ASN1Object item)
			{
				return item is ASN1A0Attribute;
			}

			internal bool IsSet(ASN1Object item)
			{
				return item is ASN1Set;
			}

			internal bool IsSequenceItem(ASN1Object item)
			{
				return item is ASN1Sequence;
			}

			internal bool IsObjectIdentifier(ASN1Object item)
			{
				return item is ASN1ObjectIdentifier;
			}

			internal bool IsSignerInfoA0(ASN1Object item)
			{
				return item is ASN1A0Attribute;
			}

			internal bool IsSignedAttributesSequence(ASN1Object item)
			{
				return item is ASN1Sequence;
			}

			internal bool IsInteger(ASN1Object item)
			{
				return item is ASN1Integer;
			}

			internal bool IsTimeStampSequence(ASN1Object item)
			{
				return item is ASN1Sequence;
			}

			internal bool IsArchiveSequence(ASN1Object item)
			{
				return item is ASN1Sequence;
			}
		}
	}
}
