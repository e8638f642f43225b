/*
 * Reads and writes named entries in a password-protected ZIP certificate store: a PFX stream, a
 * pending certificate request serialized as JSON, or one entry extracted into memory. The three
 * write methods share one sequence: create a new archive when StoreExists reports no store, open
 * the store stream with OpenStore, apply encryption through SetActiveZipEncryption before opening
 * the archive, replace any entry with the same case-insensitive name, add the data, compress,
 * close, flush, and close and dispose the store stream in finally. Failures are recorded with
 * SetError and the matching RetCodes value is returned as an int. Successful writes and
 * extractions end with NotifyArchiveUpdateStatus, and GetStoreVersion reports the store's version
 * number.
 */
using System;
using System.IO;
using QuameLor;
using QuameLor.Core;
using QuameLor.Core.PS;
using SBArcZip;
using QuameLor.Core.Logging;
using Newtonsoft.Json;
using SBArcBase;


namespace App.Signing
{
    public static partial class CertRenewalProcessor
    {
        /// <summary>
        /// Zapis wygenerowanego certyfikatu w formacie PFX do pliku .TZIP
        /// </summary>
        /// <param name="p12">dane pliku PFX</param>
        /// <param name="name">nazwa pliku w TZIP, pozbawiona rozszerzenia</param>
        /// <returns>status zapisu</returns>
        [Obsolete]
        private static int WriteStreamToStore(System.IO.Stream p12, string name)
        {
            Logger.Log("SaveNewSignKeyStream", Logger.Verbosity.AllMessages);

            CertificateStoreStream? plik = null;

            // Declared outside the try so the catch block can dispose a writer that was created
            // before the exception.
            TElZipWriter? Archiwum = null;
            try
            {
                Archiwum = new TElZipWriter();

                // Rewinds the caller's stream so Add reads the whole PFX from its start. A
                // non-seekable stream throws here, and the catch turns that into InternalError.
                p12.Position = 0;

                // With no store yet, the writer starts a fresh archive in memory. The NewArchive
                // flag set by this choice later decides which Compress overload runs.
                if (!StoreExists())
                {
                    Logger.Log("Tworzenie new Archive", Logger.Verbosity.AllMessages);
                    Archiwum.CreateArchive();
                }

                plik = OpenStore(null);
                // A null store stream ends the call before any archive work, with StoreOpenError.
                // The finally block does nothing in this case because plik is still null.
                if (plik == null)
                {
                    Logger.Log("plikTZIP==null", Logger.Verbosity.AllMessages);
                    Archiwum.Dispose();
                    SetError(new OperationResult(RetCodes.StoreOpenError, ErrorMessages.Error_StoreOpenError));
                    return (int) RetCodes.StoreOpenError;
                }

                SetActiveZipEncryption(ref Archiwum, plik.Version); //Najpierw ustaw silne hasło!

                // Open runs only when the writer is not already opened, so the existing store
                // contents are read only on that path.
                if (!Archiwum.Opened)
                {
                    Logger.Log("Otwarcie magazynu archiwum", Logger.Verbosity.AllMessages);
                    Archiwum.Open(plik); //magazyn .TZIP to archiwum
                }


                string fileName = name;
                // Looks at the top-level entries only and ignores case, so "Key" and "key" count
                // as the same entry.
                TElZipArchiveDirectoryEntry? originalP12 =
                    FindEntryByFileName(fileName, Archiwum.Directory);
                //Usuwamy stary
                if (originalP12 != null)
                {
                    Logger.Log("przetwarzanie File for removing:" + originalP12.FileName);
                    // If removal fails, the old entry stays and the new data is stored under a
                    // free name from GenerateUniqueFileName. The call still returns OK in that
                    // case.
                    if (Archiwum.Directory.RemoveEntry(originalP12))
                    {
                        Logger.Log("REMOVE");
                    }
                    else
                    {
                        Logger.Log("nie remove");
                        fileName = GenerateUniqueFileName(fileName, Archiwum.Directory);
                        Logger.Log("current file:" + fileName);
                    }
                }

                Logger.Log("ADD:" + fileName);

                TElZipArchiveDirectoryEntry? newCert = Archiwum.Add(Archiwum.Directory, p12, fileName);
                // Compression happens only when Add produced an entry. A new archive has its
                // output stream passed in explicitly, while an opened archive is given no target
                // and uses the stream passed to Open.
                if (newCert != null)
                {
                    if (Archiwum.NewArchive)
                    {
                        Archiwum.Compress(plik);
                    }
                    else
                    {
                        Archiwum.Compress();
                    }
                }
                // The writer is closed and disposed before the store stream is flushed, so
                // everything the archive wrote reaches plik before the flush.
                Archiwum.Close();
                Archiwum.Dispose();
                plik.Flush();
                // Only a non-null entry counts as success. A null result from Add still goes
                // through Close, Dispose and Flush above, then returns StoreSaveError.
                if (newCert != null)
                {
                    NotifyArchiveUpdateStatus();
                    return (int) RetCodes.OK;
                }
                else
                {
                    SetError(new OperationResult(RetCodes.StoreSaveError, ErrorMessages2.Error_SolraLix_RenewalSaveData));
                    return (int) RetCodes.StoreSaveError;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes InternalError with the exception's message. The store
                // stream is still closed by the finally block.
                Logger.Log("Save NewSignKey ex: " + ex.ToString(), Logger.Verbosity.AllMessages);
                Archiwum?.Dispose();
                SetError(new OperationResult(RetCodes.InternalError, ex.Message));
                return (int) RetCodes.InternalError;
            }
            finally
            {
                // Runs on every exit path once plik was opened, including the early returns above.
                // Zamknij is called before Dispose.
                if (plik != null)
                {
                    Logger.Log("swiatynia.Zamknij(plik)-1", Logger.Verbosity.AllMessages);
                    plik.Zamknij();
                    plik.Dispose();
                    Logger.Log("POWROT z swiatynia.Zamknij(plik)-2", Logger.Verbosity.AllMessages);
                }
                Logger.Log("właściwie koniec", Logger.Verbosity.AllMessages);
            }
        }

        /// <summary>
        /// Zapis bieżącego żądania CSR do pliku .TZIP
        /// </summary>
        /// <param name="wniosek">obiekt reprezentujący żądanie certyfikatu</param>
        /// <returns>status zapisu</returns>
        private static int SaveRequestToStore(QuameLor.Core.PS.PSPendingRequest wniosek)
        {
            Logger.Log("SaveRequestCSR");
            Logger.Indent();

            // Follows the same create, open, replace, add and compress sequence as
            // WriteStreamToStore, but the payload is the request serialized as JSON.
            CertificateStoreStream? plik = null;

            TElZipWriter? Archiwum = null;
            try
            {
                Archiwum = new TElZipWriter();

                if (!StoreExists())
                {
                    Logger.Log("Tworzenie new Archive");
                    Archiwum.CreateArchive();
                }

                plik = OpenStore(null);
                if (plik == null)
                {
                    Logger.Log("plikTZIP==null");
                    Archiwum.Dispose();
                    SetError(new OperationResult(RetCodes.StoreOpenError, ErrorMessages.Error_StoreOpenError));
                    return (int) RetCodes.StoreOpenError;
                }

                // Covers a store that exists but has zero length when no new archive was created
                // above. That empty stream is treated as a fresh archive instead of being opened
                // as an existing one.
                if (plik.Length == 0 && !Archiwum.NewArchive)
                {
                    Logger.Log("Tworzenie new Archive (pusty magazyn)");
                    Archiwum.CreateArchive();
                }

                SetActiveZipEncryption(ref Archiwum, plik.Version); //Najpierw ustaw silne hasło!

                if (!Archiwum.Opened)
                {
                    Logger.Log("Otwarcie magazynu archiwum");
                    Archiwum.Open(plik); //magazyn .TZIP to archiwum
                }


                // The request's own RequestFileName is the entry name, so each request occupies
                // one entry keyed by that name.
                string fileName = wniosek.RequestFileName;
                TElZipArchiveDirectoryEntry? originalFile = FindEntryByFileName(fileName, Archiwum.Directory);
                //Usuwamy stary
                if (originalFile != null)
                {
                    Logger.Log("przetwarzanie File for removing:" + Util.StringValueOrNullStr(originalFile.FileName));
                    if (Archiwum.Directory.RemoveEntry(originalFile))
                    {
                        Logger.Log("REMOVE");
                    }
                    else
                    {
                        Logger.Log("nie remove");
                        // The unique name is built from the request's original name. For example,
                        // "req.json" with "req.json" and "req.json_1" both present becomes
                        // "req.json_2".
                        fileName = GenerateUniqueFileName(wniosek.RequestFileName, Archiwum.Directory);
                        Logger.Log("current file:" + Util.StringValueOrNullStr(fileName));
                    }
                }

                // Written back before serialization so the JSON, and the caller's object, carry
                // the name the entry is actually stored under.
                wniosek.RequestFileName = fileName;

                Logger.Log("Adding: " + Util.StringValueOrNullStr(fileName));

                TElZipArchiveDirectoryEntry? newCert;
                // Add and Compress run inside these using blocks because disposing the
                // StreamWriter also closes the MemoryStream being read.
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(ms))
                        using (JsonTextWriter writer = new JsonTextWriter(sw))
                        {
                            JsonSerializer serializer = new JsonSerializer();
                            serializer.Serialize(writer, wniosek);
                            // Flushing the JsonTextWriter also flushes the StreamWriter beneath
                            // it, so ms holds the complete JSON before it is rewound.
                            writer.Flush();
                            ms.Position = 0; //Ważne! Musimy przewinąć strumień do pozycji początkowej

                            newCert = Archiwum.Add(Archiwum.Directory, ms, fileName);
                            if (newCert != null)
                            {
                                if (Archiwum.NewArchive)
                                {
                                    Archiwum.Compress(plik);
                                }
                                else
                                {
                                    Archiwum.Compress();
                                }
                            }
                    }
                }

                Archiwum.Close();
                Archiwum.Dispose();
                plik.Flush();
                // Success is judged on the entry returned by Add. The notification is sent only
                // after the store has been flushed.
                if (newCert != null)
                {
                    NotifyArchiveUpdateStatus();
                    return (int) RetCodes.OK;
                }
                else
                {
                    SetError(new OperationResult(RetCodes.StoreSaveError, ErrorMessages2.Error_SolraLix_RenewalSaveData));
                    return (int) RetCodes.StoreSaveError;
                }
            }
            catch (Exception ex)
            {
                // Same mapping as the other writers: any exception gives InternalError, and the
                // finally block closes the store stream and undoes the log indent.
                Logger.Log("Save REQ ex: " + ex.ToString());
                Archiwum?.Dispose();
                SetError(new OperationResult(RetCodes.InternalError, ex.Message));
                return (int) RetCodes.InternalError;
            }
            finally
            {
                if (plik != null)
                {
                    Logger.Log("swiatynia.Zamknij(plik)-1");
                    plik.Zamknij();
                    plik.Dispose();
                    Logger.Log("POWROT z swiatynia.Zamknij(plik)-2");
                }
                Logger.Unindent();
                Logger.Log("właściwie koniec");
            }
        }

        /// <summary>
        /// Zapis oczekującego żądania w miejsce istniejącego wpisu
        /// </summary>
        /// <param name="wniosek">obiekt reprezentujący żądanie</param>
        /// <param name="failIfNotExists">Gdy <c>true</c> brak wpisu żądania w TZIP kończy się błędem</param>
        /// <returns>status zapisu</returns>
        public static int RemoveRequestFromStore(QuameLor.Core.PS.PSPendingRequest wniosek, bool failIfNotExists)
        {
            // Replaces the stored request in place under its current RequestFileName. Unlike
            // SaveRequestToStore, it never renames, and a failed removal is an error.
            Logger.Log($"SaveRequestCSR({failIfNotExists})");
            Logger.Indent();

            CertificateStoreStream? plik = null;
            TElZipWriter Archiwum;
            TElZipArchiveDirectoryEntry? newCert = null;
            // Called before the store is touched and again after a successful add.
            NotifyArchiveUpdateStatus();

            try
            {
                // The using block disposes the writer when it ends, before plik.Flush runs below,
                // and also on the early returns inside it.
                using (Archiwum = new TElZipWriter())
                {

                    if (!StoreExists())
                    {
                        Logger.Log("Tworzenie new Archive");
                        Archiwum.CreateArchive();
                    }

                    plik = OpenStore(null);
                    if (plik == null)
                    {
                        Logger.Log("plikTZIP==null");
                        Archiwum.Dispose();
                        SetError(new OperationResult(RetCodes.StoreOpenError, ErrorMessages.Error_StoreOpenError));
                        return (int)RetCodes.StoreOpenError;
                    }

                    SetActiveZipEncryption(ref Archiwum, plik.Version); //Najpierw ustaw silne hasło!

                    if (!Archiwum.Opened)
                    {
                        Logger.Log("Otwarcie magazynu archiwum");
                        Archiwum.Open(plik); //magazyn .TZIP to archiwum
                    }


                    // The lookup uses the request's current name and ignores case.
                    TElZipArchiveDirectoryEntry? originalFile = FindEntryByFileName(wniosek.RequestFileName, Archiwum.Directory);
                    //Usuwamy stary
                    if (originalFile == null)
                    {
                        Logger.Log("There is no file for removing: " + Util.StringValueOrNullStr(wniosek.RequestFileName));

                        // With failIfNotExists false, a missing entry is not an error and the
                        // request is simply added, so the call acts as an insert.
                        if (failIfNotExists)
                        {
                            Logger.Log($"Wykonuje mechanizm odtworzenia (SaveNewRequest)");
                            SetError(new OperationResult(RetCodes.NotFound, ErrorMessages.Error_CertRequest_NotFound));
                            // Returns Error.Code right after SetError, so the caller gets the code
                            // just recorded (NotFound here).
                            return Error.Code;
                        }
                    }
                    else
                    {
                        // When an existing entry cannot be removed, the method stops with
                        // StoreSaveError instead of adding a second copy under another name.
                        if (Archiwum.Directory.RemoveEntry(originalFile))
                        {
                            Logger.Log("REMOVE");
                        }
                        else
                        {
                            Logger.Log("Failed to remove: " + Util.StringValueOrNullStr(wniosek.RequestFileName));
                            SetError(new OperationResult(RetCodes.StoreSaveError, ErrorMessages.Error_CertRequest_FailedToRemove));
                            return Error.Code;
                        }
                    }

                    Logger.Log("Adding: " + wniosek.RequestFileName);
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        using (StreamWriter sw = new StreamWriter(ms))
                        using (JsonTextWriter writer = new JsonTextWriter(sw))
                        {
                            JsonSerializer serializer = new JsonSerializer();
                            serializer.Serialize(writer, wniosek);
                            writer.Flush();
                            ms.Position = 0; //Ważne! Musimy przewinąć strumień do pozycji początkowej

                            // The entry is added under wniosek.RequestFileName unchanged. The
                            // serialized JSON therefore carries that same name.
                            newCert = Archiwum.Add(Archiwum.Directory, ms, wniosek.RequestFileName);
                            if (newCert != null)
                            {
                                if (Archiwum.NewArchive)
                                {
                                    Archiwum.Compress(plik);
                                }
                                else
                                {
                                    Archiwum.Compress();
                                }
                            }
                        }
                    }
                }
                // Runs after the using block has disposed the writer. When Add returned null,
                // nothing was compressed, but the stream is still flushed before StoreSaveError is
                // returned.
                plik.Flush();
                if (newCert != null)
                {
                    NotifyArchiveUpdateStatus();
                    return (int)RetCodes.OK;
                }
                else
                {
                    SetError(new OperationResult(RetCodes.StoreSaveError, ErrorMessages2.Error_SolraLix_RenewalSaveData));
                    return (int)RetCodes.StoreSaveError;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other writers, there is no explicit writer disposal here, since the
                // using block has already disposed it while the exception propagated.
                Logger.Log("Save REQ ex: " + ex.ToString());
                SetError(new OperationResult(RetCodes.InternalError, ex.Message));
                return (int)RetCodes.InternalError;
            }
            finally
            {
                if (plik != null)
                {
                    Logger.Log("swiatynia.Zamknij(plik)-1");
                    plik.Zamknij();
                    plik.Dispose();
                    Logger.Log("POWROT z swiatynia.Zamknij(plik)-2");
                }

                Logger.Unindent();
                Logger.Log("właściwie koniec");
            }

        }

        /// <summary>
        /// Wyszukuje w katalogu archiwum wpis o podanej nazwie (bez rozróżniania wielkości liter)
        /// </summary>
        /// <param name="fileName">nazwa pliku w TZIP</param>
        /// <param name="directory">katalog archiwum</param>
        /// <returns>znaleziony wpis lub <c>null</c></returns>
        private static TElZipArchiveDirectoryEntry? FindEntryByFileName(string fileName, TElZipArchiveDirectoryEntry directory)
        {
            // Linear scan over the directory's direct entries. Null slots are skipped and the
            // first case-insensitive match is returned. A null fileName throws on the Equals call.
            int i = 0;
            while (i < directory.EntriesCount)
            {
                TElZipArchiveDirectoryEntry? entry = directory.get_Entries(i);
                if (entry != null)
                {
                    if (fileName.Equals(entry.FileName, StringComparison.OrdinalIgnoreCase))
                    {
                        return entry;
                    }
                }
                i++;
            }
            // Reached when no entry matches, including when the directory has no entries.
            return null;
        }

        /// <summary>
        /// Zwraca nazwę pliku, której jeszcze nie ma w katalogu archiwum
        /// </summary>
        /// <param name="fileName">nazwa bazowa</param>
        /// <param name="directory">katalog archiwum</param>
        /// <returns>wolna nazwa pliku</returns>
        private static string GenerateUniqueFileName(string fileName, TElZipArchiveDirectoryEntry directory)
        {
            TElZipArchiveDirectoryEntry? existing;
            // The first pass tests the name as given. Later passes append "_" and the counter
            // after the whole name, extension included.
            string candidate = fileName;
            int counter = 0;
            do
            {
                if (counter > 0)
                {
                    candidate = string.Format("{0}_{1}", fileName, counter);
                }
                // Each candidate is checked with FindEntryByFileName, so names differing only in
                // case count as taken.
                existing = FindEntryByFileName(candidate, directory);
                counter++;
            } while (existing != null);
            // The loop ends on the first candidate not found in the directory, so the result is
            // never an existing entry name.
            return candidate;
        }

        /// <summary>
        /// Zwraca certyfikat w formacie PFX z pliku TZIP
        /// </summary>
        /// <param name="name">nazwa pliku w TZIP, pozbawiona rozszerzenia</param>
        /// <returns>strumień pamięciowy .PFX</returns>
        private static System.IO.MemoryStream? ExtractFileFromStore(string name)
        {
            Logger.Log("LoadSignKey ->" + name + "<-");
            Logger.Indent();

            TElZipReader? Archiwum = null;
            CertificateStoreStream? plik = null;

            try
            {

                // Reading needs an existing store. Unlike the writers, a missing store is not
                // created but reported as StoreNotExists with a null result.
                if (!StoreExists())
                {
                    Logger.Log("PPStore nieistnieje", Logger.Verbosity.AllMessages);
                    SetError(new OperationResult(RetCodes.StoreNotExists, ErrorMessages.Error_StoreNotExists));
                    return null;
                }

                plik = OpenStore(null);
                if (plik == null)
                {
                    Logger.Log("plikTZIP==null");
                    SetError(new OperationResult(RetCodes.StoreOpenError, ErrorMessages.Error_StoreOpenError));
                    return null;
                }

                if (Archiwum == null)
                {
                    Archiwum = new TElZipReader();
                }
                if (!Archiwum.Opened)
                {
                    Logger.Log("Otwarcie magazynu archiwum");
                    // The password matching plik.Version must be set before Open so the encrypted
                    // entries can be read.
                    Archiwum.Password = GetStorePassword(plik.Version); //Najpierw ustaw silne hasło!
                    Archiwum.Open(plik); //magazyn .TZIP to archiwum
                }

                Logger.Log("Ekstrakcja dla: " + Util.StringValueOrNullStr(name));
                ////Pobieranie////
                TElZipArchiveDirectoryEntry? e = Archiwum.Directory.EntryWithName(name);
                // An unknown name yields NoSuchAlias and null, after the archive is closed and the
                // store stream is disposed.
                if (e == null)
                {
                    Logger.Log("Nie wyekstrachowano certyfikatu");
                    Archiwum.Close();
                    plik.Dispose();
                    SetError(new OperationResult(RetCodes.NoSuchAlias, ErrorMessages.Error_NoSuchAlias));
                    return null;
                }
                System.IO.MemoryStream WynikowaP12 = new System.IO.MemoryStream();
                // Setting ExtractionStream sends the extracted bytes into WynikowaP12 rather than
                // to a file path, so the empty path passed to Extract is not used as a
                // destination.
                e.ExtractionStream = WynikowaP12;
                Logger.Log("Rozpoczęcie ekstrakcji");
                Archiwum.Extract(e, "");
                Logger.Log("swiatynia.Zamknij(plik)-1");
                Archiwum.Close();
                plik.Dispose();
                Logger.Log("POWROT z swiatynia.Zamknij(plik)-2");
                NotifyArchiveUpdateStatus();
                // The caller owns the returned stream. Its Position is not reset here, so it is
                // left where the extraction ended.
                return WynikowaP12;
            }
            catch (Exception ex)
            {
                // Any exception here is reported as StoreOpenError with the exception's message,
                // and null is returned after the store stream is disposed and the archive closed.
                Logger.Log("Save REQ ex: " + ex.ToString());
                plik?.Dispose();
                if (Archiwum != null)
                {
                    Archiwum.Close();
                }

                SetError(new OperationResult(RetCodes.StoreOpenError, ex.Message));
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("właściwie koniec");
            }
        }

        /// <summary>
        /// Pobiera aktualną wersję magazynu TZIP
        /// </summary>
        /// <returns>wersja magazynu, 0 gdy magazyn nie istnieje, -1 gdy nie udało się go otworzyć</returns>
        public static int GetStoreVersion() {
            Logger.Log("GetLocalStoreVersion");
            Logger.Indent();

            // -1 stays as the result both when the store cannot be opened and when an exception is
            // thrown; 0 means StoreExists() reported no store.
            int ret = -1;
            CertificateStoreStream? plik = null;

            try {
                // A missing store is reported as 0 without opening anything.
                if (!StoreExists())
                {
                    Logger.Log("PPStore nieistnieje");
                    ret = 0;
                } else {

                    plik = OpenStore(null);
                    if (plik == null)
                    {
                        Logger.Log("plikTZIP==null");
                    }
                    else
                    {
                        // The version comes from the opened store stream itself, the same value
                        // the writers pass to SetActiveZipEncryption.
                        ret = plik.Version;
                    }
                }
            }
            catch (Exception ex) {
                // The exception is logged only, so the result stays -1.
                Logger.Log("Save REQ ex: " + ex.ToString());
            } finally {
                // The store stream is closed and disposed on every path where it was opened,
                // before the result is logged and returned.
                if (plik != null)
                {
                    Logger.Log("swiatynia.Zamknij(plik)-1");
                    plik.Zamknij();
                    plik.Dispose();
                }

                Logger.Unindent();
                Logger.Log("ret=" + ret.ToString());
            }
            return ret;
        }
    }
}
