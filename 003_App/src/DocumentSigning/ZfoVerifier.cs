/*
 * Opens a signed PKCS#7/CMS file as a readable content stream and can also verify its signature.
 * The four OpenVerifiedStream overloads differ only in which out values the caller wants, and all
 * of them hand off to OpenStream. OpenStream picks a path by file size: seekable files at or above
 * a size threshold are streamed by dedicated readers, while all other files are verified in memory
 * by VerifyMessageToStream. ExtractPkcs7Data pulls the content out without checking the signature.
 * Every method resets the returned stream to position 0.
 */
using System;
using System.IO;
using QuameLor.Core;
using QuameLor.XAdES;

namespace DocumentSigning
{
    public class ZfoVerifier
    {
		/// <summary>
		/// Tells OpenStream which out values the caller will read; OpenStream only checks for None,
		/// and the other three values take the same path.
		/// </summary>
		private enum RequestedAdditionalOutput
		{
			None,
			CertStorage,
			VerificationResult,
			All
		}
        /// <summary>
        /// Callers that want no certificates or result get the streaming shortcut for large files,
        /// where the signature is not checked.
        /// </summary>
        static internal Stream OpenVerifiedStream(FileStream fileStream) {
            SBCustomCertStorage.TElCustomCertStorage certStorage;
            ZFOVerificationResult verificationResult;
            return OpenStream(fileStream, RequestedAdditionalOutput.None, out certStorage, out verificationResult);
        }

        static internal Stream OpenVerifiedStream(FileStream fileStream, out SBCustomCertStorage.TElCustomCertStorage certStorage) {
            ZFOVerificationResult verificationResult;
            return OpenStream(fileStream, RequestedAdditionalOutput.CertStorage, out certStorage, out verificationResult);
        }

        static internal Stream OpenVerifiedStream(FileStream fileStream, out ZFOVerificationResult verificationResult) {
            SBCustomCertStorage.TElCustomCertStorage certStorage;
            return OpenStream(fileStream, RequestedAdditionalOutput.VerificationResult, out certStorage, out verificationResult);
        }

        static internal Stream OpenVerifiedStream(FileStream fileStream, out SBCustomCertStorage.TElCustomCertStorage certStorage, out ZFOVerificationResult verificationResult) {
            return OpenStream(fileStream, RequestedAdditionalOutput.All, out certStorage, out verificationResult);
        }

        static private Stream OpenStream(FileStream fileStream, RequestedAdditionalOutput requestedOutput, out SBCustomCertStorage.TElCustomCertStorage certStorage, out ZFOVerificationResult verificationResult) {
            // Stays -1 when reading Length throws; -1 fails the "> 0" test, so such files take the
            // in-memory path below.
            long fileLength = -1;

            try {
                fileLength = fileStream.Length;
            } catch (Exception) {
                //Nothing
            }

            if (fileStream.CanSeek) {
                if (fileLength > 0) {
                    bool thresholdFound;
                    long threshold = RegistrySettings.GetZFOStreamReadingThreshold(30, out thresholdFound);
                    // The file size in MB is compared with the threshold returned for a default of
                    // 30; for example, a 45 MB seekable file with a threshold of 30 takes this
                    // large-file branch.
                    if (Util.GetSizeInUnits(fileLength, Util.SizeUnit.MB) >= threshold) {
                        if (requestedOutput == RequestedAdditionalOutput.None) {
                            // Rewinds so the wrapper reads from the start of the file, wherever
                            // the caller left the position.
                            fileStream.Position = 0;
                            certStorage = null;
                            // Nothing is verified on this path, so the outs are null and
                            // NotVerified.
                            verificationResult = ZFOVerificationResult.NotVerified;
                            return Pkcs7FileStream.FromFileStream(fileStream, Pkcs7FileStream.ReadMode.FillBuffer);
                        }
                        ZfoSignatureVerifier signatureVerifier = new ZfoSignatureVerifier();
                        return signatureVerifier.VerifyFile(fileStream, out certStorage, out verificationResult);
                    }
                }
            } else {
                Logger.Log("The P7M file to be processed is not seekable - stream type: " + fileStream.GetType().Name + ". Data will be read into memory", Logger.Verbosity.Debug);
            }

            // Reached for empty files, files of unknown length, files below the threshold and
            // non-seekable streams; the whole content is buffered in memory.
            return VerifyMessageToStream(fileStream, out certStorage, out verificationResult);
        }

        static internal Stream VerifyMessageToStream(Stream inputStream, out SBCustomCertStorage.TElCustomCertStorage certStorage, out ZFOVerificationResult verificationResult) {
            Logger.Log("OpenVerifiedStream BEGIN", Logger.Verbosity.Debug);
            Logger.Indent(1);

            Util.CheckInitialized();

            // The outs are assigned before the try, so they hold defined values when the input is
            // null and when Verify throws.
            certStorage = null;
            verificationResult = ZFOVerificationResult.NotVerified;

            try {
                if (inputStream == null) {
                    Logger.Log("Invalid input stream", Logger.Verbosity.Debug);
                    return null;
                }

                MemoryStream outputStream = new MemoryStream();

                SBMessages.TElMessageVerifier messageVerifier = new SBMessages.TElMessageVerifier();
                messageVerifier.VerificationOptions = 5;

                Logger.Log("Verifying CMS message...", Logger.Verbosity.Debug);

                int verifyResult = messageVerifier.Verify(inputStream, outputStream, 0);
                // A zero return means success; any other code is logged and becomes Fail, yet the
                // extracted content and certificates are still returned.
                if (verifyResult == 0) {
                    verificationResult = ZFOVerificationResult.Success;
                } else {
                    Logger.Log(string.Format("CMS Message verification result: {0}", verifyResult), Logger.Verbosity.Debug);
                    verificationResult = ZFOVerificationResult.Fail;
                }

                Logger.Log("CMS message verified", Logger.Verbosity.Debug);

                certStorage = messageVerifier.Certificates;

                // Verify leaves the position at the end of the written data, so the stream is
                // rewound for the caller.
                outputStream.Position = 0;
                return outputStream;
            }
            finally {
                Logger.Unindent(1);
                Logger.Log("OpenVerifiedStream END", Logger.Verbosity.Debug);
            }
        }

		/// <summary>
		/// Signature correctness is not verified
		/// </summary>
		/// <param name="inputStream">Stream with CMS message</param>
		/// <param name="contentSize">Content sum size</param>
		/// <returns>Extracted data. Must be disposed after usage.</returns>
		[Obsolete]
		static internal System.IO.Stream ExtractPkcs7Data(System.IO.Stream inputStream, out long contentSize) {
			Logger.Log("ExtractPkcs7Data BEGIN", Logger.Verbosity.Debug);
			Logger.Indent(1);

			Util.CheckInitialized();

			contentSize = 0;

			try {
				if (inputStream == null) {
					Logger.Log("Invalid input stream", Logger.Verbosity.Debug);
					return null;
				}

				MemoryStream outputStream = null;

				try {
					outputStream = new MemoryStream();
					// The extractor returns the total content size it wrote; the finally below
					// rewinds the stream even if this call throws, but then the exception
					// propagates and no stream is returned.
					contentSize = PKCS7DataExtractor.ExtractDataFromStream(inputStream, outputStream);
				}
				finally {
					if (outputStream != null) outputStream.Position = 0;
				}

				return outputStream;
			}
			finally {
				Logger.Unindent(1);
				Logger.Log("ExtractPkcs7Data END", Logger.Verbosity.Debug);
			}
		}
	}
}
