/*
 * Creates digital signatures with a certificate's key. SignPKCS7 wraps data in a PKCS#7/CMS
 * message through a message signer and an in-memory certificate store. SignHash makes a raw
 * detached signature through a crypto object chosen by the certificate's key type, then verifies
 * it at once. Both turn a hash algorithm name into a numeric id, sign in two passes (one to learn
 * the output length, one to fill a buffer of that size), and return an empty array instead of
 * throwing when input data is missing. The two main signing methods log an entry line, indent the
 * logger and unindent in a finally block, so nested log output stays aligned.
 */
using SBCustomCertStorage;
using SBMessages;
using SBPublicKeyCrypto;
using SBX509;
using System;
using System.Drawing.Imaging;

using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.Exceptions;

namespace QuameLor.Core
{

    public partial class Signer
    {
        /// <summary>
        /// Scans the installed encoders in order and returns the first whose MimeType matches
        /// exactly, or null if none does; string.Equals here is ordinal and case-sensitive, so
        /// "image/PNG" does not match "image/png".
        /// </summary>
        private static ImageCodecInfo FindImageCodec(string mimeType)
        {
            int index;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            index = 0;
            while (index < encoders.Length)
            {
                if (string.Equals(encoders[index].MimeType, mimeType))
                {
                    return encoders[index];
                }
                index++;
            }
            return null;
        }


        /// <summary>
        /// Podepise prijaty soubor algoritmem PKCS#7.
        /// </summary>
        /// <param name="cert">Certifikat pouzity k podepisovani.</param>
        /// <param name="data">Data k podepsani.</param>
        /// <param name="nHashAlgorithm">Hash algoritmus pro PKCS#7.
        /// Nastaveni parametru na -1 znamena, ze vstupni data jsou jiz hash.</param>
        /// <param name="detached">Nastaveno na false, vraci jednoduchy nedetached nebo opaque PKCS#7 signature. </param>
        /// <returns>Vraci podepsane PKCS#7/CMS v DER encoding.</returns>
        public static byte[] SignPKCS7(TElX509Certificate cert, byte[] data, int nHashAlgorithm = -1, bool detached = false)
        {
            Logger.Log(String.Format(Properties.Resources.Log_Signer_SignPKCS7, nHashAlgorithm, detached),
              Logger.Verbosity.DEFAULT);
            Logger.Indent();
            try
            {

                // Runs before the argument checks, so the initialization check applies even to
                // calls that would return an empty array.
                Util.CheckInitialized();

                // A missing certificate or missing data is reported as an empty array, not an
                // exception; callers must check Length to detect failure.
                if (cert == null)
                {
                    Logger.Log(Properties.Resources.Error_Sign_Certificate_NULL, Logger.Verbosity.DEFAULT);
                    return new byte[0];
                }
                if (data == null || data.Length == 0)
                {
                    Logger.Log(Properties.Resources.Error_Sign_Data_NULL, Logger.Verbosity.DEFAULT);
                    return new byte[0];
                }
                // The signing certificate goes into a fresh store, local to this call, that serves
                // as both the signer's certificate source and its recipient list.
                TElMemoryCertStorage memorycertstorage = new TElMemoryCertStorage();

                memorycertstorage.Add(cert, true);

                TElMessageSigner signer = new TElMessageSigner()
                {
                    CertStorage = memorycertstorage,
                    RecipientCerts = memorycertstorage,
                    SigningTime = DateTime.Now,
                    SignatureType = TSBMessageSignatureType.mstPublicKey
                };


                // ORs an extra flag into the options the signer already has, so its defaults are
                // kept.
                signer.SigningOptions = signer.SigningOptions | 16;

                // -1 is the sentinel from the doc comment: the data is taken as an already
                // computed hash and HashAlgorithm keeps the signer's default; any other value is
                // passed through unchecked as the hash id.
                if (nHashAlgorithm == -1)
                {
                    signer.InputIsHash = true;
                }
                else
                {
                    signer.HashAlgorithm = nHashAlgorithm;
                }
                Logger.Log(string.Format(Properties.Resources.Log_Sign_InSize_DN_HashAlg, data.Length, cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg), nHashAlgorithm), Logger.Verbosity.DEFAULT);
                // Two-pass signing: the first Sign call gets an empty buffer and is used only to
                // obtain outputLen, and its return code is ignored; the second call fills a buffer
                // of exactly that size.
                int outputLen = 0;
                byte[] output = new byte[0];
                signer.Sign(data, ref output, ref outputLen, detached);
                Logger.Log(string.Format(Properties.Resources.Log_Sign_OutSize, outputLen), Logger.Verbosity.DEFAULT);

                output = new byte[outputLen];
                int result2 = signer.Sign(data, ref output, ref outputLen, detached);
                if (result2 == 0)
                {
                    Logger.Log(Properties.Resources.Log_Sign_Success, Logger.Verbosity.DEFAULT);
                    // The length written by the second call may be less than the size reported by
                    // the first, so the array is trimmed; e.g. 2048 reported and 2040 written
                    // gives a 2040-byte result.
                    if (outputLen < output.Length)
                    {
                        Array.Resize(ref output, outputLen);
                    }
                    return output;
                }
                else
                {
                    // Any nonzero code from the second call is appended to the log and the caller
                    // gets an empty array.
                    Logger.Log(Properties.Resources.Error_Sign_Error + result2, Logger.Verbosity.DEFAULT);
                    return new byte[0];
                }
            }
            finally
            {
                // Runs on every exit, including the early returns, so the Indent at the top is
                // always matched.
                Logger.Unindent();
                Logger.Log(Properties.Resources.Log_Signer_SignPKCS7_done, Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Maps a case-insensitive hash name to the numeric id used by the main overload and always
        /// asks for an attached signature. A null or unrecognized name leaves -1, which the main
        /// overload treats as "data is already a hash": "SHA256" lowercases to "sha256" and becomes
        /// 28932, but "sha-256" matches nothing, is logged, and the data is signed as a precomputed
        /// hash. Unlike SignHash, sha224 is not recognized here.
        /// </summary>
        public static byte[] SignPKCS7(TElX509Certificate cert, byte[] data, string hashAlg)
        {
            Util.CheckInitialized();
            int nHashAlgorithm = -1;
            if (hashAlg != null)
            {
                string lal = hashAlg.ToLower();
                if (lal.Equals("sha1"))
                    nHashAlgorithm = 28929;
                else if (lal.Equals("sha256"))
                    nHashAlgorithm = 28932;
                else if (lal.Equals("sha384"))
                    nHashAlgorithm = 28933;
                else if (lal.Equals("sha512"))
                    nHashAlgorithm = 28934;
                else if (lal.Equals("md5"))
                    nHashAlgorithm = 28930;
                else
                    Logger.Log(Properties.Resources.Log_unknownHashAlgPassed + hashAlg,
                            Logger.Verbosity.DEFAULT);
            }
            return SignPKCS7(cert, data, nHashAlgorithm);

        }
        /// <summary>
        /// Vytvori digitalni podpis pro dane vstupni parametry.
        /// </summary>
        /// <param name="cert">Instance certifikatu.</param>
        /// <param name="signatureAlgorithm">Algoritmus podpisu, musi odpovidat typu klice certifikatu.</param>
        /// <param name="input">Vstupni data pro podepsani.</param>
        /// <param name="bInputIsHash">Pokud je vstup jiz hashovany.</param>
        /// <param name="hashAlg">Hash algoritmus; neznamy algoritmus je nahrazen SHA256.</param>
        /// <param name="repeatIfException">Pri chybe ve specialnim rezimu zkusi podpis zopakovat.</param>
        /// <param name="verificationResult">Vysledek overeni vytvoreneho podpisu.</param>
        /// <returns>Podpisana data.</returns>
        public static byte[] SignHash(
            TElX509Certificate cert,
            string signatureAlgorithm,
            byte[] input,
            bool bInputIsHash,
            string hashAlg,
            bool repeatIfException,
            out TSBPublicKeyVerificationResult verificationResult)
        {
            // The whole input is logged as one hex string with the dashes removed; a null input
            // logs as empty.
            Logger.Log(string.Format(string.Concat(
                "Signer.SignHash:\n",
                "certificateDN=\"{0}\", input=\"{1}\", bInputIsHash=\"{2}\",\n    ",
                "signatureAlgorithm=\"{3}\", hashAlg=\"{4}\""),
                cert.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg),
                input != null ? BitConverter.ToString(input).Replace("-", String.Empty) : String.Empty,
                bInputIsHash,
                Util.StringOrEmpty(signatureAlgorithm),
                Util.StringOrEmpty(hashAlg)),
              Logger.Verbosity.DEFAULT);
            Logger.Indent();
            Util.CheckInitialized();
            TElPublicKeyCrypto pki = null;
            try
            {

                // Set before the checks so the early-return paths report success in the out
                // parameter; only a completed sign-and-verify replaces it.
                verificationResult = TSBPublicKeyVerificationResult.pkvrSuccess;
                if (cert == null)
                {
                    Logger.Log(Properties.Resources.Error_Sign_Certificate_NULL, Logger.Verbosity.DEFAULT);
                    return new byte[0];
                }
                if (input == null || input.Length == 0)
                {
                    Logger.Log(Properties.Resources.Error_Sign_Data_NULL, Logger.Verbosity.DEFAULT);
                    return new byte[0];
                }
                // A null or empty name returns an empty array; the SHA256 fallback below applies
                // only to non-empty names that are not recognized.
                if (String.IsNullOrEmpty(hashAlg))
                {
                    Logger.Log(Properties.Resources.Error_Sign_HashAlgo_NULL, Logger.Verbosity.DEFAULT);
                    return new byte[0];
                }

                // An invalid key is only logged, and signing still goes ahead.
                if (!cert.IsKeyValid())
                {
                    Logger.Log(Properties.Resources.Error_Sign_KeyValidity_False, Logger.Verbosity.DEFAULT);
                }

                // The key type decides both the crypto object and the allowed algorithm name. An
                // EC key rejects the RSA PKCS#1 SHA-256 name, and any other key requires exactly
                // that name, compared case-insensitively. A mismatch throws
                // AlgorithmMismatchException, which reaches the outer catch.
                if (cert.KeyMaterial is TElECKeyMaterial)
                {
                    Logger.Log(Properties.Resources.Log_TElRSAPublicKeyCrypto_isECDSA, Logger.Verbosity.DEFAULT);

                    if (Common.GetName(Common.Algos.RsaPkcs1Sha256).EqualsIgnoreCase(signatureAlgorithm))
                        throw new AlgorithmMismatchException(Properties.Resources.Error_AlgorithmMismatch_RSA_Required);
                    pki = new TElECDSAPublicKeyCrypto();  // vybere ECDSA pro ECC certifikaty
                } else
                {
                    pki = new TElRSAPublicKeyCrypto();
                    if (!Common.GetName(Common.Algos.RsaPkcs1Sha256).EqualsIgnoreCase(signatureAlgorithm))
                        throw new AlgorithmMismatchException(string.Format(Properties.Resources.Error_AlgorithmMismatch_RSA_Certificate, signatureAlgorithm.ToUpper()));
                }

                // Input and signature are handled as raw bytes, and the key comes straight from
                // the certificate.
                pki.InputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;
                pki.OutputEncoding = TSBPublicKeyCryptoEncoding.pkeBinary;
                pki.KeyMaterial = cert.KeyMaterial;

                // The name is uppercased, so "sha384" and "Sha384" both match. A non-empty
                // unrecognized name falls back to the SHA256 id: "SHA-512" becomes 28932, not
                // 28934.
                string hashAlgo = hashAlg.ToUpper();
                if (hashAlgo.Equals("SHA1"))
                {
                    Logger.Log(Properties.Resources.Log_Sign_UseSHA256, Logger.Verbosity.DEFAULT);
                    pki.HashAlgorithm = 28929;
                }
                else if (hashAlgo.Equals("SHA224"))
                {
                    pki.HashAlgorithm = 28935;
                } else if (hashAlgo.Equals("SHA256"))
                {
                    pki.HashAlgorithm = 28932;
                } else if (hashAlgo.Equals("SHA384"))
                {
                    pki.HashAlgorithm = 28933;
                } else if (hashAlgo.Equals("SHA512"))
                {
                    pki.HashAlgorithm = 28934;
                } else if (hashAlgo.Equals("MD5"))
                {
                    pki.HashAlgorithm = 28930;
                } else
                {
                    Logger.Log(Properties.Resources.Log_Sign_UnknownHashAlgUsed + hashAlg + "SHA256", Logger.Verbosity.DEFAULT);
                    pki.HashAlgorithm = 28932;
                }

                pki.InputIsHash = bInputIsHash;
                try
                {
                    // Same two-pass pattern as SignPKCS7: the first call sets signaturelength, the
                    // second fills a buffer of that size, and the result is trimmed if fewer bytes
                    // were written.
                    int signaturelength = 0;
                    byte[] signature = new byte[0];
                    pki.SignDetached(input, 0, input.Length, ref signature, 0, ref signaturelength);
                    signature = new byte[signaturelength];
                    pki.SignDetached(input, 0, input.Length, ref signature, 0, ref signaturelength);

                    if (signaturelength < signature.Length)
                    {
                        Array.Resize(ref signature, signaturelength);
                    }
                    Logger.Log(Properties.Resources.Log_Sign_Success + signaturelength + ")\n" +
                    "Debug: SignatureBase64=" + Convert.ToBase64String(signature) + "\n", Logger.Verbosity.DEFAULT);
                    // The signature is verified with the same key material right away. A failed
                    // check is logged and passed out through verificationResult, but the signature
                    // is still returned, so callers must inspect the out value.
                    verificationResult = pki.VerifyDetached(input, 0, input.Length, signature, 0, signaturelength);
                    if (verificationResult != TSBPublicKeyVerificationResult.pkvrSuccess)
                    {
                        Logger.Log(Properties.Resources.Error_Sign_VerifyDetached + verificationResult, Logger.Verbosity.DEFAULT);
                    }
                    // VELDAREN mode runs an extra hook after each successful signature; other
                    // modes skip it.
                    if (Common.SpecMode == SpecialMode.VELDAREN)
                    {
                        Test.Veldaren.OnSuccessfulSignHash();
                    }
                    return signature;
                } finally
                {
                    // Frees the crypto object whether the signing calls succeed or throw, before
                    // the outer catch or finally runs.
                    if (pki != null)
                    {
                        pki.Free();
                        pki.Dispose();
                    }
                }
            } catch (Exception e)
            {
                // Exceptions from validation, algorithm selection or signing all land here and are
                // logged in full before the mode decides what happens.
                Logger.Log("Signer.SignHash: Error performing sign operation, converting to LTDException:\n" + e.ToString(),
                    Logger.Verbosity.DEFAULT);
                // Outside VELDAREN mode every exception propagates unchanged. Inside it,
                // diagnostics are logged, and a single repeat is attempted only when
                // repeatIfException is set; if that repeat succeeds, its result and
                // verificationResult replace the failure.
                if (Common.SpecMode == SpecialMode.VELDAREN)
                {
                    Logger.LogExceptionDetails(e);
                    bool allGood = Test.Veldaren.LogCertUtil();
                    Test.Veldaren.CheckRSAKey(null);
                    if (repeatIfException)
                    {
                        try
                        {
                            Logger.Log("Attempting to sign the data with a slight delay to test environment functionality...",
                                Logger.Verbosity.DEFAULT);
                            // The repeat passes the same arguments through
                            // RepeatedTasks.RepeatedSignHash and writes its out value straight
                            // into verificationResult.
                            byte[] result = RepeatedTasks.RepeatedSignHash.Invoke(cert, signatureAlgorithm, input, bInputIsHash,
                                hashAlg, out verificationResult);
                            Logger.Log("The signHash repeat seems to have worked. Returning results!",
                                Logger.Verbosity.DEFAULT);
                            return result;
                        } catch (Exception e2)
                        {
                            // A failed repeat is only logged; control falls through to rethrow the
                            // first exception e, not e2.
                            Logger.Log("Error performing repeated sign operation, converting to LTDException:\n" + e2.ToString(),
                                Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                // A bare throw rethrows the first exception with its original stack trace.
                throw;
            }
            finally
            {
                // Runs after the catch as well, so the log is unindented even when the exception
                // propagates.
                Logger.Unindent();
                Logger.Log("Signer.SignHash: completed.", Logger.Verbosity.DEFAULT);
            }
        }



    }
}
