/*
 * Reads a CMS-signed file and returns a stream holding the content that was signed, optionally
 * with a verification outcome and certificate details. The public GetSignedContent overloads all
 * pass a RequestedAdditionalOutput flag to one private method. That method either hands large
 * seekable files to a streaming reader or verifier, or falls back to VerifySignature, which
 * buffers the whole content in memory. VerifySignature runs the message verifier, captures the
 * signer serial number through a callback, and keeps the certificate with the latest ValidTo found
 * in timestamps. It then trims the attached certificates to those matching that serial.
 * ExtractPkcs7Data pulls the content out without any verification step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using SBCMS;
using SBCustomCertStorage;
using SBMessages;
using SBPKCS7Utils;
using SBStrUtils;
using SBX509;

namespace App.Signing
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state apart from logger
    /// indentation.
    /// </summary>
    public class SignedContentReader
    {
        /// <summary>
        /// Verifies the CMS signature and returns a stream with the signed data.
        /// </summary>
        /// <param name="fileStream"></param>
        /// <returns>Stream with the signed data</returns>
        static internal Stream GetSignedContent(FileStream fileStream)
        {
            // The outputs are discarded; passing None lets the large-file path skip verification
            // entirely.
            ZFOSignatureVerificationResult zfoVerificationResult;
            SignatureVerificationContext lastSigningCertificateResult;

            return GetSignedContent(fileStream, RequestedAdditionalOutput.None, out zfoVerificationResult, out lastSigningCertificateResult);
        }

        /// <summary>
        /// Verifies the CMS signature and returns a stream with the signed data.
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="lastSigningCertificateResult">certificates attached to the verified signature</param>
        /// <returns></returns>
        static internal Stream GetSignedContent(FileStream fileStream, out TElCustomCertStorage lastSigningCertificateResult)
        {
            SignatureVerificationContext tzfoSigningCertificateResult;
            ZFOSignatureVerificationResult zfoVerificationResult;

            Stream signedContent = GetSignedContent(fileStream, RequestedAdditionalOutput.CertStorage, out zfoVerificationResult, out tzfoSigningCertificateResult);
            // A null context, for example from a null stream reaching VerifySignature, yields a
            // null storage rather than an exception.
            lastSigningCertificateResult = (tzfoSigningCertificateResult == null ? null : tzfoSigningCertificateResult.CertStorage);

            return signedContent;
        }

        /// <summary>
        /// Verifies the CMS signature and returns a stream with the signed data.
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="verificationResult">enum result of verification</param>
        /// <returns>Stream with the signed data</returns>
        static internal Stream GetSignedContent(FileStream fileStream, out ZFOSignatureVerificationResult verificationResult)
        {
            SignatureVerificationContext tzfoSigningCertificateResult;

            // The certificate context is computed but dropped; only the enum result reaches the
            // caller.
            return GetSignedContent(fileStream, RequestedAdditionalOutput.VerificationResult, out verificationResult, out tzfoSigningCertificateResult);

        }

        /// <summary>
        /// Verifies the CMS signature and returns a stream with the signed data.
        /// </summary>
        /// <param name="fileStream"></param>
        /// <param name="verificationResult">enum result of verification</param>
        /// <param name="tzfoSigningCertificateResult">temporary storage used during export of ZFO with latest cert</param>
        /// <returns>Stream with the signed data</returns>
        static internal Stream GetSignedContent(FileStream fileStream, out ZFOSignatureVerificationResult verificationResult, out SignatureVerificationContext tzfoSigningCertificateResult)
        {
            // All asks for both outputs, so large files always go through ZfoSignatureVerifier
            // here.
            return GetSignedContent(fileStream, RequestedAdditionalOutput.All, out verificationResult, out tzfoSigningCertificateResult);
        }

        /// <summary>
        /// Bit values: All is 0x01 | 0x02 = 0x03, though the code only ever compares whole values
        /// with ==.
        /// </summary>
        enum RequestedAdditionalOutput
        {
            None            = 0x00,
            CertStorage     = 0x01,
            VerificationResult = 0x02,
            All             = CertStorage | VerificationResult,
        };

        /// <summary>
        /// Routes by file size and by what the caller asked for; every out value is assigned on
        /// every return path.
        /// </summary>
        static private Stream GetSignedContent(FileStream fileStream, RequestedAdditionalOutput requestedAdditionalOutput, out ZFOSignatureVerificationResult verificationResult, out SignatureVerificationContext tzfoSigningCertificateResult)
        {
            tzfoSigningCertificateResult = null;

            // -1 marks an unknown length: if Length throws, the size test below is skipped and the
            // whole-file path is used.
            long fileLength = -1;
            try
            {
                fileLength = fileStream.Length;
            }
            catch (Exception)
            {
                
            }

            if (fileStream.CanSeek)
            {
                // Zero-length files also fall through to VerifySignature.
                if (fileLength > 0)
                {
                    bool willRead;
                    // The size from Util.GetSizeInUnits in megabytes is compared with a registry
                    // threshold that defaults to 30. For example, 45 against 30 takes the
                    // streaming branch, and 12 does not.
                    if (Util.GetSizeInUnits(fileLength, Util.SizeUnit.MB) >= 
                        RegistrySettings.GetZFOStreamReadingThreshold(30, out willRead))
                    {
                        // Only None skips verification; CertStorage, VerificationResult and All
                        // all lead to the verifier.
                        if (requestedAdditionalOutput == RequestedAdditionalOutput.None)
                        {
                            // Rewinds because the stream may already have been read; the ASN.1
                            // reader needs to start at the first byte.
                            fileStream.Position = 0;
                            // NotVerified tells the caller that the returned content was not
                            // checked.
                            verificationResult = ZFOSignatureVerificationResult.NotVerified;
                            return Asn1FileStream.FromFileStream(fileStream, Asn1FileStream.ReadMode.FillBuffer);
                        }
                        else
                        {
                            return new ZfoSignatureVerifier().VerifyFile(fileStream, out verificationResult, out tzfoSigningCertificateResult);
                        }
                    }
                }
            }
            else
            {
                // Non-seekable streams cannot take the streaming path, so they are logged and read
                // whole below.
                Logger.Log(Constants.INPUT_STREAM_NOT_SEEKABLE_WARNING + fileStream.GetType().Name + Constants.FALLBACK_TO_WHOLE_FILE_READING_CS_221, Logger.Verbosity.Verbose);
            }

            // Reached by non-seekable streams, streams of unknown or zero length, and files under
            // the threshold.
            return VerifySignature(fileStream, out verificationResult, out tzfoSigningCertificateResult);
        }

        /// <summary>
        /// Verifies the CMS signature and returns a stream with the signed data 
        /// </summary>
        /// <param name="inputStream">Stream with CMS signature</param>
        /// <param name="verificationResult">enum result of verification</param>
        /// <param name="signingCertificateResult">temporary storage used during export of ZFO with latest cert</param>
        /// <returns>Stream with the signed data</returns>
        static internal Stream VerifySignature(Stream inputStream, out ZFOSignatureVerificationResult verificationResult, out SignatureVerificationContext signingCertificateResult)
        {
            // The indent here is undone in the finally block, so logging depth stays balanced even
            // when an exception is thrown.
            Logger.Log(Constants.VERIFY_ZFO_SIGNATURE_BEGIN, Logger.Verbosity.Verbose);
            Logger.Indent(1);
            Util.CheckInitialized();

            // Defaults are set before the try, so a null stream returns null with NotVerified and
            // a null context.
            verificationResult = ZFOSignatureVerificationResult.NotVerified;
            signingCertificateResult = null;

            try
            {
                if (inputStream == null)
                {
                    Logger.Log(Constants.INVALID_INPUT_STREAM_NULL_DO_NOTHING, Logger.Verbosity.Verbose);
                    return null;
                }

                TElMemoryCertStorage certificates = null;
                TElX509Certificate latestCertificate = null;
                
                // The whole signed content is buffered here, so memory use grows with the file
                // size.
                MemoryStream strOut = new MemoryStream();
                
                TElMessageVerifier msgVerifier = new TElMessageVerifier();
                msgVerifier.VerificationOptions = 13;

                // Captured by the callback below, which fires during Verify; it stays null unless
                // that callback sets it.
                byte[] signerSerialNumber = null;
                msgVerifier.OnCertIDs += delegate(object Sender, ArrayList certIDs)
                {
                    if (certIDs != null)
                    {
                        // Only a single certificate ID yields a serial; zero or several IDs leave
                        // it null, and the trimming step is then skipped.
                        if (certIDs.Count == 1)
                        {
                            TElPKCS7Issuer myPkcs7Issuer = certIDs[0] as TElPKCS7Issuer;

                            signerSerialNumber = (myPkcs7Issuer == null) ? null : myPkcs7Issuer.SerialNumber;
                        }
                    }
                };

                Logger.Log(Constants.PERFORMING_SBMSG_VERIFY_CS_2817, Logger.Verbosity.Verbose);
                // Verify writes the signed content into strOut; a status of 0 counts as valid.
                int verificationStatus = msgVerifier.Verify(inputStream, strOut, 0);
                if (verificationStatus == 0)
                {
                    Logger.Log(Constants.SIGNATURE_VALID_CS_2819, Logger.Verbosity.Verbose);
                    verificationResult = ZFOSignatureVerificationResult.Valid;
                }
                else
                {
                    // A failed signature is only recorded as Invalid; the content is still
                    // returned to the caller.
                    Logger.Log(string.Format(Constants.SIGNATURE_VERIFICATION_FAILED_WITH_CODE, verificationStatus), Logger.Verbosity.Verbose);
                    verificationResult = ZFOSignatureVerificationResult.Invalid;
                }

                // find latest signing certificate
                for (int i = 0; i < msgVerifier.TimestampCount; i++)
                {
                    // Null entries are skipped, so a missing timestamp does not end the search.
                    TSBSignatureEntry timestamp = msgVerifier.get_Timestamps(i);
                    if (timestamp == null)
                    {
                        continue;
                    }

                    TElX509Certificate cert = timestamp.GetSignerCertificate();
                    if (cert != null)
                    {
                        // The first certificate found is taken; a later one replaces it only if
                        // its ValidTo is strictly later. If A is followed by B and B expires
                        // later, B wins; with equal dates A stays.
                        if (latestCertificate == null)
                        {
                            latestCertificate = cert.CreateCopy();

                            Logger.Log("1. Max valid to: CN: " + latestCertificate.SubjectName.CommonName + "; SN: " + Util.BytesToHex(latestCertificate.SerialNumber, false, false) + "; valid to: " + latestCertificate.ValidTo, Logger.Verbosity.Verbose);
                        }
                        else if (cert.ValidTo.CompareTo(latestCertificate.ValidTo) > 0)
                        {
                            latestCertificate = cert.CreateCopy();

                            Logger.Log("2. Max valid to: CN: " + latestCertificate.SubjectName.CommonName + "; SN: " + Util.BytesToHex(latestCertificate.SerialNumber, false, false) + "; valid to: " + latestCertificate.ValidTo, Logger.Verbosity.Verbose);
                        }
                    }
                }

                // The verifier's certificate storage is used as it is, so the removals below
                // change it in place.
                certificates = msgVerifier.Certificates;

                // Trim attached certificates to one matching the signature we have verified
                if (certificates != null && signerSerialNumber != null)
                {
                    // Walks backwards so that Remove(i) shifts only entries that have already been
                    // checked.
                    for (int i = certificates.Count - 1; i >= 0; --i)
                    {
                        // Only the serial number is compared; every certificate whose serial
                        // differs from the signer's is dropped.
                        if (!Util.Equals<byte>(certificates.get_Certificates(i).SerialNumber, signerSerialNumber))
                        {
                            certificates.Remove(i);
                        }
                    }
                }

                // Parsing the timestamp attributes is best effort: any exception is logged, and
                // the verification result and content are still returned.
                try
                {
                    byte[] timestampOidAsBytes = SBStrUtils.__Global.StrToOID(Constants.OID_CMS_TIMESTAMP_UNAUTHENTICATED_ATTRIBUTE);
                    
                    for (int i = 0; i < msgVerifier.UnauthenticatedAttributes.Count; i++)
                    {
                        byte[] currentUnauthenticatedAttributeOidAsBytes = msgVerifier.UnauthenticatedAttributes.get_Attributes(i);
                        // Attributes are matched by the string form of their OID.
                        if (Constants.OID_CMS_TIMESTAMP_UNAUTHENTICATED_ATTRIBUTE.Equals(SBStrUtils.__Global.OIDToStr(currentUnauthenticatedAttributeOidAsBytes)))
                        {
                            // Only the first value of a matching attribute is parsed.
                            byte[] currentUnauthenticatedAttributeValueByte = msgVerifier.UnauthenticatedAttributes.get_Values(i)[0];

                            using (TElSignedCMSMessage message = new TElSignedCMSMessage())
                            using (MemoryStream ms = new MemoryStream(currentUnauthenticatedAttributeValueByte))
                            {
                                // The attribute value is opened as a signed CMS message so that
                                // the certificates that signed it can be read.
                                message.Open(ms, null, 0, 0);

                                List<TElX509Certificate> usedCertificates = message.GetCertificatesUsedForSignatures();

                                foreach (TElX509Certificate cert in usedCertificates)
                                {
                                    // The same latest-ValidTo rule continues, so the result is the
                                    // latest certificate across both the timestamps and these
                                    // attributes.
                                    if (latestCertificate == null)
                                    {
                                        latestCertificate = cert.CreateCopy();

                                        Logger.Log("3. Max valid to: CN: " + latestCertificate.SubjectName.CommonName + "; SN: " + Util.BytesToHex(latestCertificate.SerialNumber, false, false) + "; valid to: " + latestCertificate.ValidTo, Logger.Verbosity.Verbose);
                                    }
                                    else if (cert.ValidTo.CompareTo(latestCertificate.ValidTo) > 0)
                                    {
                                        latestCertificate = cert.CreateCopy();

                                        Logger.Log("4. Max valid to: CN: " + latestCertificate.SubjectName.CommonName + "; SN: " + Util.BytesToHex(latestCertificate.SerialNumber, false, false) + "; valid to: " + latestCertificate.ValidTo, Logger.Verbosity.Verbose);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("Timestamp extraction from alleged signature failed with exception: " + ex + "; but continuing ...", Logger.Verbosity.Verbose);
                }


                // Rewinds so callers read the content from its start.
                strOut.Position = 0;

                // Certificate stays null when no timestamp certificate was found; CertStorage may
                // be null or trimmed as above.
                signingCertificateResult = new SignatureVerificationContext() { CertStorage = certificates, Certificate = latestCertificate};

                return strOut;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(Constants.VERIFY_ZFO_SIGNATURE_END, Logger.Verbosity.Verbose);
            }
        }

        /// <summary>
        /// Obsolete. Use VerifySignature instead.
        /// Verifies the CMS signature and returns a stream with the signed data.
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="dataLengthOut">PKCS7 data length (size of the memorystream returned)</param>
        /// <returns>Stream with the signed data</returns>
        [Obsolete]
        static internal Stream ExtractPkcs7Data(Stream inputStream, out long dataLengthOut)
        {
            Logger.Log(Constants.EXTRACT_DATA_BEGIN, Logger.Verbosity.Verbose);
            Logger.Indent(1);
            Util.CheckInitialized();

            // Set before the try so a null stream reports a length of 0.
            dataLengthOut = 0;

            try
            {
                if (inputStream == null)
                {
                    Logger.Log(Constants.INVALID_INPUT_STREAM_NULL_DO_NOTHING, Logger.Verbosity.Verbose);
                    return null;
                }

                MemoryStream pkcs7DataOutStream = null;
                try
                {
                    pkcs7DataOutStream = new MemoryStream();
                    // The returned length is the size of the extracted data written to the memory
                    // stream.
                    dataLengthOut = PKCS7DataExtractor.ExtractDataFromStream(inputStream, pkcs7DataOutStream);
                }
                finally
                {
                    if (pkcs7DataOutStream != null)
                    {
                        // some libraries (e.g. Open XML SDK) assume reading from start.
                        // while it would be nice to remove this call, we need to keep it for backwards compability with existing libraries.
                        pkcs7DataOutStream.Position = 0;    
                    }
                }

                // If the extraction throws, the finally block still rewinds the stream, but the
                // exception propagates and nothing is returned.
                return pkcs7DataOutStream;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(Constants.EXTRACT_DATA_END, Logger.Verbosity.Verbose);
            }
        }
    }
}
