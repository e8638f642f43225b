/*
 * Saves the signing form's current PDF, either to a path the user picks, back over its source
 * file, or to a configured safe folder. ResolveSavePath and PromptForSavePath choose the
 * destination. When ConnectionRequired is set, both first ask SaveToSafeLocation whether the
 * target or source lies in a protected folder, and if so they redirect the save. The actual writes
 * go through SaveDocumentTo, while SaveToFile and SaveToBytes apply PDF security and take their
 * flags from GetSaveOptions. Shared state includes isTokenPresent, which is true only during a
 * safe-folder save, and MetadataEraseNeeded, which GetSaveOptions only ever sets. Each
 * Logger.Indent is paired with an Unindent in a finally block.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using QuameLor.Core.Logging;
using QuameLor.Core;
using QuameLor.Core.DocumentModifications;
using pdftron.SDF;

namespace App.Signing
{
    public partial class SigningForm
    :
        QuameLor.Core.FormWithWait
    {
        /// <summary>
        /// Returns the saved path, or null when there is no document, the dialog is cancelled, the
        /// save fails or anything throws. A preferred path that is not an existing directory is
        /// saved to directly with no dialog. A directory path only becomes the dialog's starting
        /// folder.
        /// </summary>
        private string PromptForSavePath(string preferredPath=null)
        {
            string fileName = null;

            // The Indent here is undone in the finally block, so every return, including early
            // nulls and exceptions, restores the log indentation.
            Logger.Log(StringTable.GetString2(103928) + Util.StringValueOrNullStr(preferredPath) + StringTable.GetString2(2623));
            Logger.Indent();

            try
            {
                if (CurrentDocument == null)
                {
                    Logger.Log(StringTable.GetString2(103979));
                    return null;
                }

                bool isDirectory = false;
                if (!string.IsNullOrWhiteSpace(preferredPath))
                {
                    // Ensures the folder extracted from preferredPath exists before its attributes
                    // are read below.
                    System.IO.DirectoryInfo createdDirectory = System.IO.Directory.CreateDirectory(Util.ExtractPath(preferredPath));
                    try
                    {
                        // File.GetAttributes throws for a path that does not exist, and the empty
                        // catch leaves isDirectory false. A new file name such as a
                        // not-yet-created PDF is therefore treated as a file to save to.
                        isDirectory = (System.IO.File.GetAttributes(preferredPath) & FileAttributes.Directory) == FileAttributes.Directory;
                    }
                    catch (Exception)
                    {
                    }
                }


                Logger.Log(StringTable.GetString2(104062) + (isDirectory ? StringTable.GetString2(104096) : StringTable.GetString2(104087)));

                // The empty check is needed because isDirectory stays false for an empty path too,
                // and that case must fall through to the dialog.
                if (!String.IsNullOrEmpty(preferredPath) && !isDirectory)
                {
                    fileName = preferredPath;
                    return SaveDocumentTo(null, fileName) ? fileName : null;
                }


                var initialDirectory = (string)null;
                // Cleared before the dialog path. Only SaveToSafeLocation sets it to true, and
                // only around its own save.
                isTokenPresent = false;

                // Starting folder priority is: the preferred directory; otherwise, unless the
                // registry setting forbids it, the folder of inputFilePath, then the folder of a
                // non-temporary document source. If none applies, initialDirectory stays null.
                if (isDirectory)
                {
                    //Preferred directory
                    Logger.Log(StringTable.GetString2(104115));
                    initialDirectory = preferredPath;
                }
                else if (!RegistrySettings.DocumentProcessing.PreventSettingDefaultSaveDirToSrcDir)
                {
                    //Save intoo src directory
                    Logger.Log(StringTable.GetString2(104158));

                    if (!string.IsNullOrEmpty(inputFilePath))
                    {
                        initialDirectory = Util.ExtractPath(inputFilePath);
                    }
                    else if (!String.IsNullOrEmpty(CurrentDocument.Source))
                    {
                        // A temporary source is skipped because that folder is not where the
                        // user's file lives, so the dialog falls back to its own default.
                        if (CurrentDocument.IsTemporary())
                        {
                            //We have probably massaged it. Let's work around it.
                            Logger.Log(StringTable.GetString2(104249));
                        }
                        else
                        {
                            initialDirectory = Util.ExtractPath(CurrentDocument.Source);
                        }

                    }
                }


                Logger.Log(StringTable.GetString2(104340) + Util.StringValueOrNullStr(initialDirectory));

                saveFileDialog.Filter = ErrorMessages2.FileDialog_PDFs + StringTable.GetString2(17116);

                // With a required connection, a signed document whose unsaved modifications
                // include a SignModification gets the signed suffix added to the suggested name.
                var suggestedFileName = defaultFileName; //Default value specified
                if (ConnectionRequired)
                {
                    if (CurrentDocument != null)
                    {
                        if (CurrentDocument.HasSignatures())
                        {
                            if (CurrentDocument.ContainsUnsavedModification(typeof(SignModification)))
                            {
                                suggestedFileName = Util.AddSuffix(suggestedFileName, ErrorMessages2.Document_Suffix_Signed);
                            }
                        }
                    }

                }

                saveFileDialog.FileName = suggestedFileName;


                // InitialDirectory is only overwritten when a folder was found, so otherwise the
                // dialog keeps whatever value it already holds.
                if (!String.IsNullOrEmpty(initialDirectory))
                    saveFileDialog.InitialDirectory = initialDirectory;

                Logger.DebugLog(StringTable.GetString2(104363) + saveFileDialog.InitialDirectory);

                // Only Cancel aborts; any other dialog result proceeds with the chosen FileName.
                if (saveFileDialog.ShowDialog(this) == DialogResult.Cancel)
                {
                    Logger.Log(StringTable.GetString2(104434));
                    return null;
                }

                fileName = saveFileDialog.FileName;

                // If the chosen file lies in a protected folder, the document is saved into the
                // safe folder instead and that path is returned rather than the user's choice.
                // Otherwise it is saved where the user picked.
                if (ConnectionRequired)
                {
                    //Since we want this logic to work like a charm, lets first try to save to location we acknowledge (protected)
                    string safeLocationPath = SaveToSafeLocation(fileName);
                    if (!string.IsNullOrEmpty(safeLocationPath))
                    {
                        //We've successfully saved to a safe folder. Return that
                        return safeLocationPath;
                    }
                }




                return SaveDocumentTo(null, fileName) ? fileName : null;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(9841) + ex);
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(104525));
            }
        }

        /// <summary>
        /// Temporary documents always go to the dialog. Otherwise, with a required connection, the
        /// safe folder is tried first, then a Yes/No/Cancel question follows: Yes overwrites the
        /// source, No opens the dialog, Cancel returns null. There is no catch here, so exceptions
        /// from the message box or SaveDocumentTo reach the caller after the log is unindented.
        /// </summary>
        internal string ResolveSavePath()
        {
            Logger.Log(StringTable.GetString2(104568));
            Logger.Indent();
            try
            {
                if (CurrentDocument == null)
                {
                    Logger.Log(StringTable.GetString2(103979));
                    return null;
                }

                // A temporary document has no real source file to overwrite, so the user must pick
                // a path.
                if (CurrentDocument.IsTemporary())
                {
                    Logger.Log(StringTable.GetString2(104611));
                    return PromptForSavePath();
                }


                if (ConnectionRequired)
                {
                    //Since we want this logic to work like a charm, lets first try to save to location we acknowledge (protected)
                    string safeLocationPath = SaveToSafeLocation(null);
                    if (!string.IsNullOrEmpty(safeLocationPath))
                    {
                        //We've successfully saved to a safe folder. Return that
                        return safeLocationPath;
                    }
                }


                Logger.Log(StringTable.GetString2(104706));
                var answer = Util.ShowMessage(this, ErrorMessages2.Request_Save_UpdateDocument, QuameLor.Core.Properties.Resources.Question, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, false);
                if (answer == DialogResult.Cancel)
                {
                    Logger.Log(StringTable.GetString2(104805));
                    return null;
                }

                if (answer == DialogResult.No)
                {
                    //User doesn't want to save!
                    Logger.Log(StringTable.GetString2(104900));
                    return PromptForSavePath();
                }


                //Prompt, user wants to overwrite.
                Logger.Log(StringTable.GetString2(104999));
                // Yes means overwrite: the document is written back to CurrentDocument.Source, and
                // that path is returned only if the save succeeded.
                return SaveDocumentTo(null, CurrentDocument.Source) ? CurrentDocument.Source : null;

            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(105038));
            }
        }

        /// <summary>
        /// Redirects a save into the configured safe folder when the target path, or the document
        /// source if no path is given, matches a protected source folder. Returns the new path, or
        /// null when nothing matches, the folder can't be created, the save fails or anything
        /// throws; callers then save normally.
        /// </summary>
        private string SaveToSafeLocation(string prefix)
        {
            var prefixMatcher = new PrefixMatcher();
            prefixMatcher.Prefix = prefix;

            Logger.Log(StringTable.GetString2(105077) + Util.StringValueOrNullStr(prefixMatcher.Prefix) + StringTable.GetString2(2623));
            Logger.Indent();
            try
            {

                var hasTargetPath = !string.IsNullOrEmpty(prefixMatcher.Prefix);

                // With neither a target path nor a document source there is nothing to test
                // against the protected folders.
                if (!hasTargetPath && CurrentDocument.Source == null)
                {
                    Logger.Log(StringTable.GetString2(105140));
                    return null;
                }


                // A single matching protected folder is enough. A target path is tested with
                // prefixMatcher.MatchesPrefix; without one,
                // FolderFilterCache.Instance.SourceStartsWith is used.
                var protectedFolders = RegistrySettings.KB.GetProtectedSourceFolders(true);
                if (hasTargetPath)
                {
                    if (!protectedFolders.Any(prefixMatcher.MatchesPrefix))
                    {
                        Logger.Log(StringTable.GetString2(105223));
                        return null;
                    }
                    Logger.Log(StringTable.GetString2(105314) + prefixMatcher.Prefix + StringTable.GetString2(105351));
                }
                else
                {
                    //Check if source directory is protected
                    if (!protectedFolders.Any(FolderFilterCache.Instance.SourceStartsWith))
                    {
                        Logger.Log(StringTable.GetString2(105529) + Util.StringValueOrNullStr(CurrentDocument.Source) + StringTable.GetString2(105550));
                        return null;
                    }
                    Logger.Log(StringTable.GetString2(105657) + Util.StringValueOrNullStr(CurrentDocument.Source) + StringTable.GetString2(105686));
                }


                // The safe folder is created on demand. If creation fails, the method gives up
                // with null instead of attempting the save.
                var safeFolder = RegistrySettings.KB.GetDefaultSaveFolder(StringTable.GetString2(105886));

                if (!System.IO.Directory.Exists(safeFolder))
                {
                    Logger.Log(StringTable.GetString2(105913) + Util.StringValueOrNullStr(safeFolder) + StringTable.GetString2(105944));
                    try
                    {
                        var createdDirectory = System.IO.Directory.CreateDirectory(safeFolder);
                        Logger.Log(StringTable.GetString2(106011) + safeFolder + StringTable.GetString2(106054));

                    }
                    catch (Exception ex)
                    {
                        Logger.Log(StringTable.GetString2(106119) + ex.Message);
                        return null;
                    }
                }

                string targetFileName;
                string message;

                // Only the file name is kept and joined onto the safe folder by Path.Combine. The
                // message wording differs between a save-as to a new path and a save of the
                // source.
                if (hasTargetPath)
                {
                    targetFileName = Util.ExtractFileName(prefixMatcher.Prefix);
                    message = string.Format(ErrorMessages2.Message_KB_DocumentSavedAsToSafeLocation, safeFolder);
                }
                else
                {
                    targetFileName = Util.ExtractFileName(CurrentDocument.Source);
                    message = string.Format(ErrorMessages2.Message_KB_DocumentSavedToSafeLocation, safeFolder);
                }

                // isTokenPresent is true only while this save runs, and the finally resets it even
                // if SaveDocumentTo throws. This is also the only caller that passes true as the
                // third argument.
                isTokenPresent = true;
                try
                {
                    var targetPath = Path.Combine(safeFolder, targetFileName);
                    if (SaveDocumentTo(null, targetPath, true))
                    {
                        Logger.Log(StringTable.GetString2(106218) + targetPath + StringTable.GetString2(3478));
                        // The user is told where the file went only after a successful save.
                        Util.ShowMessage(this, message, ErrorMessages2.Message, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, true);
                        return targetPath;
                    }
                }
                finally
                {
                    isTokenPresent = false;
                }


                //Save wasn't succesful
                Logger.Log(StringTable.GetString2(106257));
                return null;
            }
            catch (Exception ex)
            {
                // Any failure, including the registry lookups, yields null so the caller falls
                // back to its ordinary save path.
                Logger.Log(String.Format(StringTable.GetString2(400), ex));
                Logger.Log(StringTable.GetString2(106257));
                return null;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(106483));
            }
        }

        /// <summary>
        /// Chooses PDF save flags for paramDoc, or for CurrentDocument when it is null. It returns
        /// 0 (no flags) when there is no document, when no branch applies, or on an exception. It
        /// is not a pure query: it can set MetadataEraseNeeded and erase two entries from the
        /// document root.
        /// </summary>
        private SDFDoc.SaveOptions GetSaveOptions(QuameLor.Core.PDFDocEx paramDoc = null, bool searchForAreas = true)
        {
            bool areaFound = true;
            SDFDoc.SaveOptions result = 0;
            try
            {
                var document = paramDoc ?? CurrentDocument;
                if (document == null)
                {
                    Logger.Log(StringTable.GetString2(106540));
                    return result;
                }
                bool documentHasAreas = false;
                // The page scan runs only when areaSearchPage is non-negative and checks every
                // page from 1 to the page count. Because areaFound is always true, any page with a
                // signature field sets the flag.
                if (areaSearchPage >= 0)
                {
                    for (int pageCount = document.GetPageCount(), page = 1; page <= pageCount; page++)
                    {
                        if (GetSignatureField(page) != null)
                        {
                            // For an explicit document the answer stays local. For the signing
                            // process it goes into MetadataEraseNeeded, which this method only ORs
                            // and never clears, so once set it stays true for later calls.
                            if (paramDoc != null) //we are answering for a given document
                            {
                                documentHasAreas |= areaFound;
                            }
                            else //we are answering for the entire singing process
                            {
                                MetadataEraseNeeded |= areaFound;
                            }
                        }
                    }
                }
                // The branches are checked in priority order: removed metadata, then added areas,
                // then IsFresh, then the HasSignaturesOrModifications check. Only the first
                // match applies.
                if (document.MetadataRemoved)
                {
                    result = SDFDoc.SaveOptions.e_remove_unused;
                    Logger.Log(String.Format(StringTable.GetString2(106611), result));
                }
                else if ((paramDoc == null && MetadataEraseNeeded) || (paramDoc != null && documentHasAreas)) //any form field was added
                {
                    // The two root entries are removed before saving with e_remove_unused, so
                    // calling this method changes the document itself.
                    document.GetRoot().Erase(StringTable.GetString2(82695));
                    document.GetRoot().Erase(StringTable.GetString2(82712));
                    result = SDFDoc.SaveOptions.e_remove_unused;
                    Logger.Log(String.Format(StringTable.GetString2(106694), result));
                }
                else if (IsFresh)
                {
                    // A fresh document keeps result 0, i.e. a full save with no flags.
                    Logger.Log(String.Format(StringTable.GetString2(106805), result));
                }
                else if (HasSignaturesOrModifications(document))
                {
                    Logger.Log(StringTable.GetString2(106902));
                    // The UserModificationCheck setting only changes what gets logged here, not
                    // the chosen flags.
                    if (RegistrySettings.UserModificationCheck)
                    {
                        var modifications = document.GetModificationsStack();
                        if (modifications.Count > 0)
                        {
                            Logger.Log(StringTable.GetString2(106963) + string.Join(StringTable.GetString2(28296), modifications) + StringTable.GetString2(6914));
                        }
                    }
                    else
                    {
                        Logger.Log(StringTable.GetString2(107060));
                    }

                    // Signed documents are saved incrementally, which appends the changes and
                    // leaves the earlier signed bytes as they are. Unsigned documents with an
                    // unsaved AddTextModification are linearized, and any other modification keeps
                    // 0.
                    if (document.HasSignatures())
                    {
                        result = SDFDoc.SaveOptions.e_incremental;
                        Logger.Log(String.Format(StringTable.GetString2(107143), result));
                    }
                    else if (document.ContainsUnsavedModification(typeof(AddTextModification)))
                    {
                        result = SDFDoc.SaveOptions.e_linearized;
                        Logger.Log(String.Format(StringTable.GetString2(107250), result));
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(107386) + ex.ToString());
                return result;
            }
            finally
            {
                Logger.Log(StringTable.GetString2(107447) + result);
            }
        }

        /// <summary>
        /// Writes the current document to path and returns whether it did. If the file can't be
        /// opened for writing and the user chooses Retry, the save restarts through
        /// PromptForSavePath and succeeds if that returns a path. Exceptions from the final Save
        /// are not caught here.
        /// </summary>
        private bool SaveToFile(string path, bool askOnFailure=true)
        {
            bool canWrite = true;
            // ConformanceAccepted is only set to true here, never reset.
            if (QuameLor.Core.Signer.SetPDFSecurity(CurrentDocument))
            {
                ConformanceAccepted = true;
            }

            Logger.Log(StringTable.GetString2(82546) + path);

            try
            {
                // Opens the file for writing to check access before the real save, then closes the
                // handle so Save can use the file. OpenOrCreate does not truncate an existing
                // file, but it does create an empty one if none exists.
                using (var stream = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
                {
                    if (!stream.CanWrite)
                    {
                        canWrite = false;
                    }
                }


            }
            catch (System.Exception ex)
            {
                canWrite = false;
                Logger.Log(StringTable.GetString2(82585) + ex.ToString());
            }



            if (!canWrite)
            {
                if (askOnFailure)
                {
                    Logger.Log(StringTable.GetString2(82632));
                    // Only Retry continues; Abort and Ignore both end in false. With askOnFailure
                    // false the failure returns false without asking.
                    if (Util.InvokeMessageBox(this, string.Format(QuameLor.Core.Properties.Resources.Error_CannotWrite, path), QuameLor.Core.Properties.Resources.Error_Title_Save, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error) == DialogResult.Retry)
                    {
                        return PromptForSavePath() != null;
                    }
                }

                return false;
            }

            // The flags are computed right before the write, so GetSaveOptions' root erasure
            // applies to this save.
            var saveOptions = GetSaveOptions();

            CurrentDocument.Save(path, saveOptions);

            // After each successful save, any existing DocSecurity is switched to Keep mode.
            if (QuameLor.Core.Common.DocSecurity != null)
                QuameLor.Core.Common.DocSecurity.Mode = QuameLor.Core.DocumentSecurity.eMode.Keep;
            return true;
        }

        //Saves the file to byte array
        private byte[] SaveToBytes()
        {
            // Follows the same security, flag and Keep-mode steps as SaveToFile but without the
            // write check. On any exception it logs the error, shows it to the user and returns
            // null instead of throwing.
            try
            {
                if (QuameLor.Core.Signer.SetPDFSecurity(CurrentDocument))
                {
                    ConformanceAccepted = true;
                }


                Logger.Log(StringTable.GetString2(107494));

                var saveOptions = GetSaveOptions();


                var data = CurrentDocument.Save(saveOptions);

                if (QuameLor.Core.Common.DocSecurity != null)
                    QuameLor.Core.Common.DocSecurity.Mode = QuameLor.Core.DocumentSecurity.eMode.Keep;

                Logger.Log(StringTable.GetString2(107543));
                return data;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(107552) + ex.ToString());
                Util.ShowMessage(this, string.Format(QuameLor.Core.Properties.Resources.Error_SaveCopyToBytes, ex.Message), QuameLor.Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

    }
}
