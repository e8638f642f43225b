/*
 * Holds the nested helpers that Signer uses to run ASiC, XAdES and CAdES signing off the calling
 * thread, with handlers shaped for a worker's DoWork and RunWorkerCompleted events. Each DoWork
 * method gets its signing job from e.Argument and signs through the HSM web service if the
 * certificate comes from the native HSM, or through Signer's local routines if not. It stores any
 * output file or exception on the job object and puts the job in e.Result, where the matching
 * completion handler picks it up and hands it to its Completed callback. The same class also holds
 * CMS signing-time callbacks, logging callbacks, helpers that set PDF passwords, and a chunked
 * parallel byte-pattern search.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using SBCMS;
using SBX509;
using SBCustomCertStorage;
using SBPDF;
using SBPDFSecurity;
using SBASiCContainer;
using QuameLor.Core.HSMService;
using QuameLor.Core.HSM;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using QuameLor.Core.Tuples;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using CertificateFilters;

namespace QuameLor.Core
{
    public partial class Signer
    {
        public enum SigningProvider { Secustamp = 111, SolraLix = 112 }

        public delegate void UpdateWaitingMessageDelegate(string msg);
        public delegate void SignPDF602FinishedDelegate(SignResultData resultData);

        private sealed partial class Handlers
        {
            /// <summary>
            /// Clears the bit with value 8 from SigningOptions only when SigningTime is strictly
            /// after 1950-01-01 00:00 and no later than 2049-12-31 00:00; otherwise the options are
            /// left alone. For example, a signing time of 2024-06-01 falls inside the range, so the
            /// bit is cleared. A time later on 2049-12-31 than midnight counts as outside the
            /// range, because the upper bound has no time part.
            /// </summary>
            internal void ValidateSigningTime(object sender, TElCMSSignature CMS, TElX509Certificate Cert, TElCustomCertStorage CertStorage)
            {
                const int yearLow = 1950, yearHigh = 2049;
                DateTime low = new DateTime(yearLow, 1, 1), high = new DateTime(yearHigh, 12, 31);

                // CompareTo returns -1 only when low is earlier, so a signing time of exactly
                // 1950-01-01 00:00 fails this test and the bit stays set.
                if (low.CompareTo(CMS.SigningTime) == -1 && CMS.SigningTime.CompareTo(high) <= 0)
                    CMS.SigningOptions = CMS.SigningOptions & ~8;
            }

            internal void SignInBackground(Object sender, DoWorkEventArgs e)
            {
                // A null argument leaves both s and signatureProperties null, so no signing
                // happens and the Pair posted to e.Result holds two nulls.
                Pair<ASiCSigning, SignatureProperties> pair = (Pair<ASiCSigning, SignatureProperties>)e.Argument;
                ASiCSigning s = pair == null ? null : pair.Param1;
                SignatureProperties signatureProperties = pair == null ? null : pair.Param2;

                try
                {
                    if (s != null)
                    {
                        if (s.SigningCertificate != null && s.SigningCertificate.IsFromNativeHSM())
                        {
                            bool all;
                            string containerWithAllFiles;
                            // The container is built from the physical inputs. When the out flag
                            // comes back true, it is compressed to a temporary file so that a
                            // single archive can be sent to the HSM. Otherwise the first input's
                            // physical file is uploaded as it is.
                            using (TElASiCContainer container = CreateAsiCContainer(s.GetPhysicalInputs(), out all))
                            {
                                if (all)
                                {
                                    containerWithAllFiles = Util.GetTempFile_ToSign(false, true, null, StringTable.Get(104849));
                                    container.Compress(containerWithAllFiles);
                                }
                                else
                                    containerWithAllFiles = s.InputFiles[0].PhysicalInput;
                            }

                            DocType hsmDocType;
                            // The input signature type and the ASiC mode (S or E) together pick
                            // the DocType given to the HSM service.
                            if (s.InputASiCType == WebAPISignData.ASiCSignatureType.Mixed)
                                hsmDocType = s.ASiCMode == WebAPISignData.AdvancedSignatureType.ASiC_S ? DocType.ASICS : DocType.ASICE;
                            else if (s.InputASiCType == WebAPISignData.ASiCSignatureType.XAdES)
                                hsmDocType = s.ASiCMode == WebAPISignData.AdvancedSignatureType.ASiC_S ? DocType.ASiC_S_XAdES : DocType.ASiC_E_XAdES;
                            else
                                hsmDocType = s.ASiCMode == WebAPISignData.AdvancedSignatureType.ASiC_S ? DocType.ASiC_S_CAdES : DocType.ASICE;

                            // The HSM client is created lazily and kept in Common, so later
                            // signings of any kind reuse the same instance.
                            if (Common.HSMService == null)
                                Common.HSMService = new HSMWebServiceEx(Common.UserData);

                            byte[] sealData;
                            string msg;

                            // The first input's original file name is sent as the proposed name. A
                            // timestamp is requested only when properties exist and AddTimestamp
                            // is set.
                            int result = Common.HSMService.SealEx(Util.ExtractFileName(s.InputFiles[0].OriginalPath), System.IO.File.ReadAllBytes(containerWithAllFiles),
                               hsmDocType, s.SigningCertificate.GetNativeHSMAlias(false), s.InputPIN, null, HSMService.SignatureType.DEFAULT, signatureProperties != null && signatureProperties.AddTimestamp, String.Empty, null,
                               out sealData, out msg);

                            // A result of 0 means the seal succeeded. The returned bytes are
                            // written to a temporary file whose extension matches the ASiC mode.
                            // Any other result turns the service message into the job's exception.
                            if (result == 0)
                            {
                                string tmpOut = Util.GetTempFile_Signed(true, s.ASiCMode == WebAPISignData.AdvancedSignatureType.ASiC_S ? ".asics" : ".asice");
                                System.IO.File.WriteAllBytes(tmpOut, sealData);
                                s.SetOutputFile(tmpOut);
                            }
                            else
                                s.SetException(new Exception(msg));
                        }
                        else
                        {
                            WebAPISignData data;
                            // A job that came from a web request is signed through the web-API
                            // path. Otherwise the local ASiC routine signs the input files with
                            // the given certificate chain.
                            if ((data = s.InputObject as WebAPISignData) != null)
                                s.SetOutputFile(SignAsiCWebRequest(data, s.SigningCertificate, signatureProperties));
                            else
                                s.SetOutputFile(CreateAsicSignature(s.InputFiles, s.SigningCertificate, s.CertChain, s.InputASiCType, signatureProperties));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are recorded on the job rather than thrown, so the completion side
                    // always receives a result object.
                    s.SetException(ex);
                }

                // The pair is read back by ASiCCompletionHandler.OnASiCCompleted, which ignores
                // results that are not this exact pair type.
                e.Result = new Pair<ASiCSigning, SignatureProperties>(s, signatureProperties);
            }

            /// <summary>
            /// Applies the same rule as ValidateSigningTime: the bit with value 8 is cleared only
            /// for signing times after the start of 1950 and up to 2049-12-31 00:00.
            /// </summary>
            internal void CheckSigningTime(object sender, TElCMSSignature CMS, TElX509Certificate Cert, TElCustomCertStorage CertStorage)
            {
                const int yearLow = 1950, yearHigh = 2049;
                DateTime low = new DateTime(yearLow, 1, 1), high = new DateTime(yearHigh, 12, 31);

                if (low.CompareTo(CMS.SigningTime) == -1 && CMS.SigningTime.CompareTo(high) <= 0)
                    CMS.SigningOptions = CMS.SigningOptions & ~8;
            }

            /// <summary>
            /// Writes an opening entry, then either an empty-input entry (for a null or zero-length
            /// array) or the byte count, all one indent level deeper.
            /// </summary>
            internal void LogInputLength(object sender, byte[] input)
            {
                Logger.Log(StringTable.Get(292798));
                Logger.Indent();

                try
                {
                    if (input == null || input.Length == 0)
                    {
                        Logger.Log(StringTable.Get(97002));
                        return;
                    }

                    Logger.Log(StringTable.Get(77341) + input.Length + StringTable.Get(77360));
                }
                finally
                {
                    Logger.Unindent();
                    Logger.Log(StringTable.Get(292865));
                }
            }

            internal void LogValue(object sender, int value)
            {
                Logger.Log(StringTable.Get(292928) + value);
            }

            internal void LogFormatted(object sender, int first, int second, int third, string text)
            {
                // The format string from the string table takes the three integers and the text as
                // placeholders 0 to 3.
                string format = StringTable.Get(292999);
                Logger.Log(string.Format(format, first, second, third, text));
            }
        }

        /// <summary>
        /// Document must be set before UnlockPdf runs; the state argument is not used.
        /// </summary>
        private sealed class PdfPasswordUnlocker
        {
            public TElPDFDocument Document;

            /// <summary>
            /// Does nothing for unencrypted documents or for documents whose encryption handler is
            /// not password based. The stored open password is tried first as the owner password
            /// and then as the user password. The outcome is only logged and nothing is returned.
            /// </summary>
            internal void UnlockPdf(object state)
            {
                if (!Document.Encrypted)
                    return;

                Logger.Log(StringTable.Get(293177));

                TElPDFPasswordSecurityHandler handler = Document.EncryptionHandler as TElPDFPasswordSecurityHandler;
                if (handler == null)
                {
                    Logger.Log(StringTable.Get(293463));
                    return;
                }

                bool unlocked = false;
                // A missing DocSecurity, or a null OpenPass passed through StringOrEmpty, means an
                // empty password is tried.
                handler.OwnerPassword = Common.DocSecurity == null ? string.Empty : Util.StringOrEmpty(Common.DocSecurity.OpenPass);
                if (handler.IsOwnerPasswordValid())
                    unlocked = true;
                else
                {
                    Logger.Log(StringTable.Get(293288));
                    handler.UserPassword = Common.DocSecurity == null ? string.Empty : Util.StringOrEmpty(Common.DocSecurity.OpenPass);
                    if (handler.IsUserPasswordValid())
                        unlocked = true;
                }

                if (unlocked)
                    Logger.Log(StringTable.Get(293389));
                else
                    Logger.Log(StringTable.Get(293426));
            }
        }

        private sealed class PdfPasswordClearer
        {
            public TElPDFDocument Document;

            /// <summary>
            /// Sets an empty user password on password-based handlers. Documents with any other
            /// handler, or with none, are left unchanged. Document must be set first.
            /// </summary>
            internal void ClearUserPassword(object state)
            {
                TElPDFPasswordSecurityHandler handler = Document.EncryptionHandler as TElPDFPasswordSecurityHandler;
                if (handler != null)
                    handler.UserPassword = "";
            }
        }

        /// <summary>
        /// Properties is captured when the worker is created and is used both for signing and when
        /// the Completed callback is invoked.
        /// </summary>
        private sealed class XAdESSigningWorker
        {
            public SignatureProperties Properties;
            public Action<XAdESSigning, SignatureProperties> Completed;

            internal void SignXAdES(Object sender, DoWorkEventArgs e)
            {
                XAdESSigning s = (XAdESSigning)e.Argument;

                try
                {
                    if (s.SigningCertificate.IsFromNativeHSM())
                    {
                        HSMService.SignatureType hsmSignatureType;
                        // Detached and Enveloped map directly to HSM signature types, and every
                        // other XAdES type is sealed as ENCAPSULATE.
                        if (s.InputXAdESType == WebAPISignData.e_XAdESType.Detached)
                            hsmSignatureType = HSMService.SignatureType.DETACHED;
                        else if (s.InputXAdESType == WebAPISignData.e_XAdESType.Enveloped)
                            hsmSignatureType = HSMService.SignatureType.ENVELOPED;
                        else
                            hsmSignatureType = HSMService.SignatureType.ENCAPSULATE;

                        if (Common.HSMService == null)
                            Common.HSMService = new HSMWebServiceEx(Common.UserData);

                        byte[] sealData;
                        string msg;
                        string proposedFilename = Util.ExtractFileName(s.InputFile);

                        // The whole input XML is read into memory and sent, and a timestamp is
                        // requested only if Properties is non-null with AddTimestamp set.
                        int result = Common.HSMService.SealEx(proposedFilename, System.IO.File.ReadAllBytes(s.InputFile), DocType.XML, s.SigningCertificate.GetNativeHSMAlias(false), s.InputPIN, null, hsmSignatureType, Properties == null ? false : Properties.AddTimestamp, String.Empty, null, out sealData, out msg);

                        if (result == 0)
                        {
                            string tmpOut = Util.GetTempFile_Signed(true, ".xml.p7.xml");
                            System.IO.File.WriteAllBytes(tmpOut, sealData);
                            s.SetOutputFile(tmpOut);
                        }
                        else
                            s.SetException(new Exception(msg));
                    }
                    else if (s.EZAK)
                        s.SetOutputFile(Signer.SignXAdES_EZAK(s));
                    else
                        s.SetOutputFile(Signer.SignXAdES(s, Properties));
                }
                catch (Exception ex)
                {
                    s.SetException(ex);
                }

                // The job itself goes into e.Result, unlike the ASiC and CAdES workers, which wrap
                // the job in a Pair.
                e.Result = s;
            }

            /// <summary>
            /// Passes the worker's own Properties alongside the job, because e.Result carries only
            /// the XAdESSigning.
            /// </summary>
            internal void OnXAdESCompleted(Object sender, RunWorkerCompletedEventArgs e)
            {
                if (Completed != null)
                    Completed((XAdESSigning)e.Result, Properties);
            }
        }

        private sealed class AsyncCAdESState
        {
            public SignatureProperties Properties;
            public Action<CAdESSigning, SignatureProperties> Completed;

            internal void SignCAdESDocument(Object sender, DoWorkEventArgs e)
            {
                CAdESSigning s = (CAdESSigning)e.Argument;

                try
                {
                    if (s.SigningCertificate.IsFromNativeHSM())
                    {
                        string proposedFileName;

                        // ProposedSaveName wins when set. Otherwise the name is taken from the
                        // input file path. Either way, it is only the name offered to the HSM
                        // service.
                        if (!String.IsNullOrEmpty(s.CMSData.Input.ProposedSaveName))
                            proposedFileName = s.CMSData.Input.ProposedSaveName;
                        else
                            proposedFileName = Util.ExtractFileName(s.CMSData.Input.InputFile);

                        if (Common.HSMService == null)
                            Common.HSMService = new HSMWebServiceEx(Common.UserData);

                        byte[] sealData;
                        string msg;

                        // The seal is requested as CMS/PKCS#7 over the full input file bytes, with
                        // the same timestamp rule as the other workers.
                        Int32 result = Common.HSMService.SealEx(proposedFileName, System.IO.File.ReadAllBytes(s.CMSData.Input.InputFile),
                           DocType.CMSPKCS7, s.SigningCertificate.GetNativeHSMAlias(false), s.InputPIN,
                           null, HSMService.SignatureType.DEFAULT, Properties == null ? false : Properties.AddTimestamp, string.Empty, null,
                           out sealData, out msg);

                        if (result == 0)
                        {
                            string tmpOut = Util.GetTempFile_Signed(true, ".xml.p7.xml");
                            System.IO.File.WriteAllBytes(tmpOut, sealData);
                            s.SetOutputFile(tmpOut);
                        }
                        else
                            s.SetException(new Exception(msg));
                    }
                    else
                        s.SetOutputFile(Signer.SignCAdES(s.CMSData.CMS, s.SigningCertificate, Properties, null));
                }
                catch (Exception ex)
                {
                    s.SetException(ex);
                }

                e.Result = new Pair<CAdESSigning, SignatureProperties>(s, Properties);
            }

            internal void OnCAdESCompleted(Object sender, RunWorkerCompletedEventArgs e)
            {
                if (Completed != null)
                {
                    // A result that is not a Pair of this type, including null, is silently
                    // skipped, so Completed never sees a null pair.
                    Pair<CAdESSigning, SignatureProperties> p = e.Result as Pair<CAdESSigning, SignatureProperties>;
                    if (p != null)
                        Completed(p.Param1, p.Param2);
                }
            }
        }

        private sealed class ASiCCompletionHandler
        {
            public Action<ASiCSigning, SignatureProperties> Completed;

            internal void OnASiCCompleted(Object sender, RunWorkerCompletedEventArgs e)
            {
                if (Completed != null)
                {
                    Pair<ASiCSigning, SignatureProperties> p = e.Result as Pair<ASiCSigning, SignatureProperties>;
                    if (p != null)
                        Completed(p.Param1, p.Param2);
                }
            }
        }

        /// <summary>
        /// Shared by all chunk searches: Data is the buffer being scanned, and Found is only ever
        /// set to true.
        /// </summary>
        private sealed class SearchState
        {
            public byte[] Data;
            public bool Found;
        }

        /// <summary>
        /// Pattern, ChunkSize and State must be set before SearchChunk is used as the body of a
        /// parallel loop over chunk indices.
        /// </summary>
        private sealed class ParallelSearchState
        {
            public byte[] Pattern;
            public int ChunkSize;
            public SearchState State;

            internal void SearchChunk(int chunkIndex, ParallelLoopState loopState)
            {
                // Every chunk after the first starts Pattern.Length - 1 bytes early, so a match
                // that crosses a chunk border is still found. With ChunkSize 1000 and a 4-byte
                // pattern, chunk 0 tests starts 0 to 996, chunk 1 starts at 997 with length 1003
                // and tests starts 997 to 1996, and chunk 2 tests starts 1997 to 2996. Each start
                // position is therefore tested by exactly one chunk.
                int overlap = chunkIndex == 0 ? 0 : Pattern.Length - 1;
                int chunkStart = chunkIndex * ChunkSize - overlap;
                int chunkLength = ChunkSize + overlap;

                // The loop stops at chunkLength - Pattern.Length so the compared window never runs
                // past the chunk's extended length.
                for (int offset = 0; offset <= chunkLength - Pattern.Length; offset++)
                {
                    if (Util.Equals<byte>(State.Data, chunkStart + offset, Pattern, 0, Pattern.Length))
                    {
                        State.Found = true;
                        // Stop asks the parallel loop not to begin any more chunks once a match is
                        // found, but chunks already running keep going.
                        loopState.Stop();
                    }
                }
            }
        }
    }
}
