/*
 * Prepares documents before signing. PreprocessPDF and FixPDF both cut away the bytes before the
 * first '%' of a PDF and after its last %%EOF line ending: the first works on a temporary file
 * copy, and the second on an in-memory buffer wrapped in PDFDocEx. Both skip this work when the
 * FixPDF registry setting is not 1 or when the content already holds the text 'Original PDF
 * document.', and both fall back to the unmodified input on exceptions. SetPDFSecurity applies or
 * removes standard password encryption on a PDFDocEx according to the shared Common.DocSecurity
 * settings. SignOfficeDocument copies an office file to a temporary path and signs that copy. Log
 * output is indented with Logger.Indent and restored with Logger.Unindent, mostly in finally
 * blocks.
 */
using QuameLor.Core.DocumentModifications;
using QuameLor.Core.Logging;
using pdftron.PDF;
using pdftron.SDF;
using SBOffice;
using SBX509;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuameLor.Core
{
    /// <summary>
    /// Responsible for creating signatures.
    /// </summary>
    public partial class Signer
    {
        /// <summary>
        /// Performs processing of input PDF documents before calculating hash.
        /// Removes any data preceding the PDF header and following the last %%EOF marker so that it does not affect signature validity.
        /// Persists results to a temporary file and returns its path.
        /// Non-PDF and empty files are returned unchanged; other PDFs that do not need trimming are just copied and their temporary copy path is returned.
        /// </summary>
        public static string PreprocessPDF(string input, out bool trimmed)
        {
            Logger.Log($"Preprocessing file: {input}...", Logger.Verbosity.DEFAULT);

            Logger.Indent();

            Util.CheckInitialized();

            // trimmed becomes true only just before the temp copy is rewritten; every earlier
            // return leaves it false.
            trimmed = false;

            // exceptionTempFile stays empty until the trimming stage begins, and the finally block
            // deletes it only when it was set, so early returns have nothing to clean up.
            string exceptionTempFile = "";
            string toPreprocess = "";

            try
            {
                // Only a .pdf extension, in any letter case, is processed; any other file comes
                // back as its original path and is not copied.
                if (!(Util.ExtractExtension(input, false).Equals(".pdf", StringComparison.OrdinalIgnoreCase)))
                {
                    Logger.Log($"File not in .pdf format. No preprocessing.", Logger.Verbosity.DEFAULT);
                    toPreprocess = input;
                    return toPreprocess;
                }

                FileInfo inputFileInfo = new FileInfo(input);
                // A zero-length PDF is also returned as its original path, with no temp copy made.
                if (inputFileInfo.Length == 0)
                {
                    Logger.Log($"Skipping empty file.", Logger.Verbosity.DEFAULT);
                    toPreprocess = input;
                    return toPreprocess;
                }

                Logger.Log($"Creating temp file...", Logger.Verbosity.DEFAULT);

                //display version is used as it's easier to locate in case temp files aren't cleaned up properly
                string toPreprocessTemp = Util.GetTempFile_Display(extension: ".pdf");

                // Any existing file at the temp path is overwritten. From here on, normal returns
                // give this copy's path, except when no '%' is found.
                File.Copy(input, toPreprocessTemp, true);
                Logger.Log($"{"Temporary file created:"} {toPreprocessTemp}", Logger.Verbosity.DEFAULT);

                //persisted file could be read-only and the copy will inherit its attribute
                if (new FileInfo(toPreprocessTemp).IsReadOnly)
                {
                    Logger.Log($"Input file is ReadOnly. Removing the attribute...", Logger.Verbosity.DEFAULT);
                    bool result = Util.SetReadOnly_Safe(toPreprocessTemp, false);
                }

                // Trimming is on only when the setting equals exactly 1; any other value returns
                // the writable copy untouched.
                if (RegistrySettings.DocumentProcessing.FixPDF != 1)
                {
                    Logger.Log($"{"FixPDF function disabled. Nothing to do."}", Logger.Verbosity.DEFAULT);
                    toPreprocess = toPreprocessTemp;
                    return toPreprocess;
                }

                // The tag is looked for in the copy, and a PDF that already carries this text is
                // not trimmed.
                if (ContainsTag(toPreprocessTemp, "Original PDF document."))
                {
                    Logger.Log($"{"PDF already contains the tag:"} 'Original PDF document.'", Logger.Verbosity.DEFAULT);
                    toPreprocess = toPreprocessTemp;
                    return toPreprocess;
                }

                // The bytes are read from this second copy because toPreprocessTemp is reopened
                // below with FileMode.Create, which truncates it. Reading from and writing to the
                // same file would lose the data being copied.
                exceptionTempFile = Util.GetTempFile_ToFix(true);
                File.Copy(toPreprocessTemp, exceptionTempFile, true); //if an exception occurs we can return it unchanged                
                using (FileStream fs = File.Open(exceptionTempFile, FileMode.Open, FileAccess.Read))
                {
                    //find the first percent sign
                    long curr, max;
                    char ch;

                    // The header search is limited to the first 1024 bytes, or to the whole file
                    // if it is shorter; for example, a 500-byte file gives a max of 500.
                    max = Math.Min(1024, fs.Length);

                    // Each pass reads one byte, and the loop stops at the first '%' or once the
                    // position reaches max. ch keeps the last byte read, and the check below
                    // relies on it.
                    do
                    {
                        ch = (char)fs.ReadByte();
                        if (ch == '%') break;
                        curr = fs.Position;
                    } while (curr < max);

                    if (ch != '%')
                    {
                        Logger.Log($"No '%' found in the first {max} bytes.", Logger.Verbosity.DEFAULT);
                        // Without a '%' in range, the original input path is returned rather than
                        // the temp copy.
                        toPreprocess = input;
                        return toPreprocess;
                    }

                    //the percent sign found was behing read, so go back:
                    long header_begin = fs.Position - 1; //index of the first %

                    Logger.Log($"{"Header begin:"} {header_begin}", Logger.Verbosity.DEFAULT);

                    //start checking for %%EOF
                    long trailer_end = fs.Length;
                    byte[] buf = new byte[7]; //to hold: %%EOF CR LF

                    // The backward scan starts at the end of the file. trailer_end defaults to the
                    // file length, so if no %%EOF is found, only the leading bytes are cut.
                    fs.Position = fs.Length;

                    while (fs.Position > header_begin)
                    {
                        // Each step moves back one byte and reads it, which moves forward again. A
                        // byte that is not 'F' is stepped back over, so the net move is one byte
                        // toward the start.
                        fs.Position--;
                        if ((ushort)fs.ReadByte() != 0x46) //F
                        {
                            fs.Position--;
                            continue;
                        }

                        // After the 'F' is read, the position is one past it, so stepping back 5
                        // lands where '%%EOF' would start. Up to 7 bytes are then read so a
                        // following CR LF is also seen. An 'F' closer than 4 bytes to the file
                        // start makes the position negative, which throws and ends in the catch
                        // block.
                        fs.Position = fs.Position - 5;
                        int bytesRead = fs.Read(buf, 0, buf.Length);

                        // Only the first five bytes are compared; bytesRead can be under 7 when
                        // the marker sits near the end of the file.
                        string s = System.Text.Encoding.UTF8.GetString(buf, 0, Math.Min(5, bytesRead));
                        if (s.Equals("%%EOF"))
                        {
                            Logger.Log($"{"%%EOF found at position"} {fs.Position - buf.Length} {"of"} {fs.Length}", Logger.Verbosity.DEFAULT);

                            // trailer_end is an exclusive end offset. With the marker starting at
                            // offset 1000, a following CR LF gives 1007, a lone LF gives 1006 and
                            // anything else gives 1005. Bytes after that line ending are dropped.
                            if (bytesRead >= 7 && buf[5] == 0x0D && buf[6] == 0x0A)
                            {
                                trailer_end = fs.Position;
                            }
                            else if (bytesRead >= 6 && buf[5] == 0x0A)
                            {
                                trailer_end = fs.Position - (bytesRead - 6); //if there's no 0x0D, cut out the last (bytesRead - 6) bytes
                            }
                            else
                            {
                                trailer_end = fs.Position - (bytesRead - 5); //if there's neither, cut out the last (bytesRead - 5) bytes
                            }

                            break;
                        }
                        else
                        {
                            // On a mismatch the position returns to the start of the five-byte
                            // window, so the next pass resumes scanning just before it.
                            fs.Position = fs.Position - bytesRead;
                            continue;
                        }
                    }

                    // Rewinds to the first '%' so the copy below starts at the header.
                    fs.Position = header_begin;

                    //if the header and trailer covered the whole document, no trimming
                    if (header_begin == 0 && trailer_end == fs.Length)
                    {
                        Logger.Log($"{"Header and trailer cover the whole document. No trimming."}", Logger.Verbosity.DEFAULT);
                        toPreprocess = toPreprocessTemp;
                        return toPreprocess;
                    }

                    //else trim
                    trimmed = true;

                    Logger.Log($"{"Trimming"} {toPreprocessTemp} {"..."}", Logger.Verbosity.DEFAULT);

                    // FileMode.Create truncates the temp copy, which is then refilled from the
                    // second copy opened as fs.
                    using (FileStream fsNew = new FileStream(toPreprocessTemp, FileMode.Create, FileAccess.Write))
                    {
                        //persist fragment between header_begin and tail_end to new document
                        int readBufLen = 40 * 1024;
                        int read = 0;
                        byte[] readBuf = new byte[readBufLen];

                        long bytesRead = 0;
                        // toRead is the byte count of the kept range: header_begin 3 and
                        // trailer_end 1007 give 1004 bytes, written in chunks of at most 40 KB.
                        long toRead = trailer_end - header_begin;

                        Logger.Log($"{"Will read"} {toRead} {"bytes. Current offset:"} {fs.Position}. {"Trailer ends at:"} {trailer_end}", Logger.Verbosity.DEFAULT);

                        while (bytesRead < toRead)
                        {
                            // The requested count is capped at what remains, so no byte after
                            // trailer_end is copied.
                            read = fs.Read(readBuf, 0, (int)Math.Min(readBufLen, toRead - bytesRead));
                            fsNew.Write(readBuf, 0, read);

                            bytesRead += read;
                        }

                        fsNew.Flush();
                    }

                    toPreprocess = toPreprocessTemp;
                    return toPreprocess;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one partway through rewriting the copy, returns the
                // original input path.
                Logger.Log($"{"Exception! Copying original file and exiting."} {ex}", Logger.Verbosity.DEFAULT);
                Logger.Log($"{"Operation ABORTED."}", Logger.Verbosity.DEFAULT);
                toPreprocess = input;
                return toPreprocess;
            }
            finally
            {
                // Once the second copy has been created, it is deleted whatever path is taken; a
                // failed delete is only logged.
                if (!string.IsNullOrEmpty(exceptionTempFile))
                {
                    try { File.Delete(exceptionTempFile); }
                    catch (Exception ex) { Logger.Log($"{"Couldn't clean up temporary file:"} {ex.Message}", Logger.Verbosity.DEFAULT); }
                }

                Logger.Unindent();

                Logger.Log($"{"Preprocessing done. Returning:"} {Util.StringValueOrNullStr(toPreprocess)}", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// This is the in-memory counterpart of PreprocessPDF. It returns a PDFDocEx over data
        /// trimmed to the range from the first '%' to the end of the last %%EOF line. It returns
        /// one over the unchanged data when trimming is off, the tag is present, no %%EOF is found,
        /// nothing needs cutting or an exception occurs.
        /// </summary>
        public static PDFDocEx FixPDF(byte[] data, int dataLen)
        {
            Util.CheckInitialized();

            // When the setting is not 1, the method returns before Logger.Indent, so this path
            // needs no Unindent.
            if (RegistrySettings.DocumentProcessing.FixPDF != 1)
            {
                return new PDFDocEx(data, dataLen);
            }

            Logger.Indent();

            // This return comes before the try block, so it unindents itself; the later returns
            // rely on the finally block.
            if (ContainsTag(data, dataLen, "Original PDF document."))
            {
                Logger.Log($"{"Document already contains the tag: 'Original PDF document.'"}", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
                return new PDFDocEx(data, dataLen);
            }

            Logger.Log($"{"Document length:"} {dataLen} {"bytes."}", Logger.Verbosity.DEFAULT);

            try
            {
                //close() and error handling to be done by parent

                int pos = 0;
                char ch;

                // Unlike PreprocessPDF, there is no 1024-byte limit. If data has no '%', indexing
                // past its end throws and the catch block returns the unchanged document.
                do ch = (char)data[pos++];
                while (ch != '%');

                long headerBegin = pos - 1;

                Logger.Log($"{"Header begin:"} {headerBegin}", Logger.Verbosity.DEFAULT);

                // Zero means not found. A found marker always yields at least index 4, so zero
                // cannot be a real result.
                long trailerEnd = 0;

                pos = dataLen;
                while (pos > headerBegin)
                {
                    // Scans backward one byte at a time; unlike the file version, a mismatch does
                    // not move the scan past the window.
                    ch = (char)data[--pos];

                    if (ch != 'F') continue;

                    // iStartOfString points at the first '%' of a candidate marker, and iToRead
                    // caps the look-ahead at 7 bytes or at the bytes left before dataLen. An 'F'
                    // at an index below 4 gives a negative start, which makes GetString throw and
                    // lands in the catch block.
                    int iStartOfString = pos - 4;
                    int iToRead = Math.Min(7, dataLen - iStartOfString);

                    string s = System.Text.Encoding.UTF8.GetString(data, iStartOfString, Math.Min(5, iToRead));
                    if (s.Equals("%%EOF"))
                    {
                        Logger.Log($"{"%%EOF found at position"} {iStartOfString} {"of"} {dataLen}", Logger.Verbosity.DEFAULT);

                        // trailerEnd is the inclusive index of the last kept byte. With the marker
                        // at index 1000, CR LF gives 1006, a lone LF gives 1005, and otherwise
                        // 1004, the index of 'F'.
                        if (iToRead >= 7 && data[iStartOfString + 5] == 0x0D && data[iStartOfString + 6] == 0x0A)
                        {
                            trailerEnd = iStartOfString + 6;
                        }
                        else if (iToRead >= 6 && data[iStartOfString + 5] == 0x0A)
                        {
                            trailerEnd = iStartOfString + 5;
                        }
                        else
                        {
                            trailerEnd = iStartOfString + 4;
                        }

                        break;
                    }
                }

                if (trailerEnd == 0)
                {
                    Logger.Log($"{"%%EOF not found. PDF unchanged."}", Logger.Verbosity.DEFAULT);
                    return new PDFDocEx(data, dataLen);
                }


                // The +1 turns the inclusive end into a length: headerBegin 2 and trailerEnd 1006
                // give 1005 bytes.
                long newDataLen = (trailerEnd - headerBegin) + 1;
                if (newDataLen == dataLen)
                {
                    Logger.Log($"{"Header and trailer cover the whole document. PDF unchanged."}", Logger.Verbosity.DEFAULT);
                    return new PDFDocEx(data, dataLen);
                }

                Logger.Log($"New doc length: {newDataLen} (from {headerBegin} to {trailerEnd}); old doc length: {dataLen}", Logger.Verbosity.DEFAULT);


                byte[] newDoc = new byte[newDataLen];

                // Copies into a new array, and data itself is left as it was.
                Array.Copy(data, headerBegin, newDoc, 0, newDataLen);

                PDFDocEx fixDoc = new PDFDocEx(newDoc, (int)newDataLen);

                return fixDoc;
            }
            catch (Exception ex)
            {
                Logger.Log($"{"Exception! Proceeding with original document. Reason:"} {ex.ToString()}", Logger.Verbosity.DEFAULT);
                Logger.Log($"{"PDF document not modified."}", Logger.Verbosity.DEFAULT);
                return new PDFDocEx(data, dataLen);

            }
            finally
            {
                // This runs on every path inside try, including the unchanged ones, so the message
                // is logged even when no new document was built.
                Logger.Log($"{"New document ready. Returning. Document location unchanged."}", Logger.Verbosity.DEFAULT);
                Logger.Unindent();
            }
        }


        /// <summary>
        /// Assigns an encryption and decryption handlers to a doc.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static bool SetPDFSecurity(PDFDocEx doc)
        {
            // Returns true only when it applied or removed security and recorded a
            // SecurityModification on doc. It returns false when Common.DocSecurity is null, doc
            // already has signatures, the mode is neither Set nor Remove, or Remove is asked for
            // while the settings are not marked secured. There is no catch, so exceptions reach
            // the caller after the finally block unindents.
            Logger.Log($"Setting security ...", Logger.Verbosity.DEFAULT);

            Logger.Indent();

            try
            {
                Util.CheckInitialized();
                if (Common.DocSecurity != null)
                {
                    //encryption can only be set once
                    if (!doc.HasSignatures())
                    {
                        Logger.Log($"{"DocSecurity.Action:"} {Common.DocSecurity.Mode}", Logger.Verbosity.DEFAULT);

                        if (Common.DocSecurity.Mode == DocumentSecurity.eMode.Set)
                        {
                            Logger.Log($"Setting security handler...", Logger.Verbosity.DEFAULT);

                            doc.InitSecurityHandler();

                            // AES-256 is the default; only the three PDFEncryptAlg values checked
                            // below select another algorithm.
                            pdftron.SDF.StdSecurityHandler.AlgorithmType encAlgorithm = pdftron.SDF.StdSecurityHandler.AlgorithmType.e_AES_256;

                            if (Common.DocSecurity.encAlgorithm == PDFEncryptAlg.ENC_ALG_RC4_40) encAlgorithm = pdftron.SDF.StdSecurityHandler.AlgorithmType.e_RC4_40;
                            else if (Common.DocSecurity.encAlgorithm == PDFEncryptAlg.ENC_ALG_RC4_128) encAlgorithm = pdftron.SDF.StdSecurityHandler.AlgorithmType.e_RC4_128;
                            else if (Common.DocSecurity.encAlgorithm == PDFEncryptAlg.ENC_ALG_AES_128) encAlgorithm = pdftron.SDF.StdSecurityHandler.AlgorithmType.e_AES;

                            StdSecurityHandler handler = new StdSecurityHandler(encAlgorithm);

                            // A null or empty password is skipped, so that password is not changed
                            // on the handler.
                            if (!string.IsNullOrEmpty(Common.DocSecurity.UserPass)) handler.ChangeUserPassword(Common.DocSecurity.UserPass);
                            if (!string.IsNullOrEmpty(Common.DocSecurity.OwnerPass)) handler.ChangeMasterPassword(Common.DocSecurity.OwnerPass);

                            // Print and extract each follow their own flag; modify, plus the
                            // assemble, fill-forms and annotation permissions below, all follow
                            // bAllowModify.
                            handler.SetPermission(StdSecurityHandler.Permission.e_print, Common.DocSecurity.bAllowPrint);
                            handler.SetPermission(StdSecurityHandler.Permission.e_extract_content, Common.DocSecurity.bAllowExtract);
                            handler.SetPermission(StdSecurityHandler.Permission.e_doc_modify, Common.DocSecurity.bAllowModify);

                            //add extra to not get exception on Save
                            handler.SetPermission(StdSecurityHandler.Permission.e_assemble_doc, Common.DocSecurity.bAllowModify);
                            handler.SetPermission(StdSecurityHandler.Permission.e_fill_forms, Common.DocSecurity.bAllowModify);
                            handler.SetPermission(StdSecurityHandler.Permission.e_mod_annot, Common.DocSecurity.bAllowModify);

                            doc.SetSecurityHandler(handler);

                            // IsSecured records on the shared settings that encryption was set,
                            // and the Remove branch checks it before removing.
                            Common.DocSecurity.IsSecured = true;

                            doc.AddModification(new SecurityModification(Common.DocSecurity.Mode));

                            return true;
                        }
                        else if (Common.DocSecurity.Mode == DocumentSecurity.eMode.Remove)
                        {
                            // Removal runs only if an earlier Set marked the shared settings as
                            // secured; otherwise the method falls through to return false.
                            if (Common.DocSecurity.IsSecured)
                            {
                                Logger.Log($"Removing security ...", Logger.Verbosity.DEFAULT);

                                doc.RemoveSecurity();

                                Common.DocSecurity.Reset();

                                doc.AddModification(new SecurityModification(Common.DocSecurity.Mode));

                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            finally
            {
                Logger.Unindent();

                Logger.Log($"Setting security done.", Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// <para><paramref name="documentPath"/> - Path to document to sign.<br/>
        /// <paramref name="sigProps"/> - Contains signature parameters such as reason, location and signer's contact information.<br/>
        /// <paramref name="TSAStatusCode"/> - (Out) Status of Time-Stamp Authority query, if timestamp flag in sigProps is set to true.<br/>
        /// </summary>
        /// <returns>A path to the generated file containing signed content of the input file.</returns>
        public string SignOfficeDocument(string documentPath, TElX509Certificate certificate, SignatureProperties sigProps, out int TSAStatusCode)
        {
            // The file at documentPath is not signed; a temporary copy is. The copy's path is
            // returned when SignDocument succeeds, and when it fails the copy is deleted and an
            // empty string returned. TSAStatusCode comes from SignDocument. Exceptions are logged
            // and rethrown, and the finally block undoes the indent.
            try
            {
                Logger.Log($"{"Signing an office document:"}" +
                    $" {Util.StringValueOrNullStr(documentPath)}," +
                    $" {"with TSA:"} {sigProps.AddTimestamp}", Logger.Verbosity.DEFAULT);

                Logger.Indent();

                //office files are saved to a temporary file because,
                //unlike PDFs, this library doesn't provide a possibility of manipulating office documents in memory

                Logger.Log($"{"Copying and preparing the file..."}", Logger.Verbosity.DEFAULT);

                // The temp file keeps the source file's extension.
                string documentTemp = Util.GetTempFile_ToSign(false, true, null, Util.ExtractExtension(documentPath, false));

                File.Copy(documentPath, documentTemp, true);

                // The read-only attribute is cleared because File.Copy carries it over from the
                // source, and the copy is the file that gets signed.
                bool result = Util.SetReadOnly_Safe(documentTemp, false);

                Logger.Log($"{"Temporary file:"}", Logger.Verbosity.DEFAULT);


                //open the office document
                TElOfficeDocument doc = new TElOfficeDocument();

                doc.Open(documentTemp);

                if (SignDocument(doc, certificate, sigProps, out TSAStatusCode))
                {
                    return documentTemp;
                }
                else
                {
                    //cleanup
                    Logger.Indent();

                    result = Util.Delete(documentTemp, false, true);

                    Logger.Unindent();

                    return "";
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"{"Exception! Reason:"} {ex}", Logger.Verbosity.DEFAULT);
                throw;
            }
            finally
            {
                Logger.Unindent();

                Logger.Log($"{"Operation done."}", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
