/*
 * Recursively moves, copies or zips a directory tree, logging each operation inside an indented
 * block that the finally clauses close again. MoveTo handles subdirectories before files and
 * deletes the source only after its contents are handled, with MoveOptions flags deciding whether
 * errors throw or become a false result. CopyContentTo and ZipTo catch every exception and report
 * it by returning false. Work done before a failure is not undone.
 */
using System;
using System.IO;
using QuameLor.Core.Properties;

namespace QuameLor.Core.ClassExtensions
{
    public static class DirectoryInfoExtension
    {
        /// <summary>Moves all cotents to directory like directory rename and inclideds all subfolders</summary>
        /// <param name="di">Directory to move/rename</param>
        /// <param name="destDir">New name of direcory</param>
        /// <param name="options">Copy/Delete options</param>
        /// <param name="onTargetFileExists">Function to resolve what to do when target file existscalled with filename (and path source, target)
        ///returs true if original file is to be replaced with target(default), false - if skip (keep original)</param>
        public static bool MoveTo(this DirectoryInfo di, string destDir, MoveOptions options, Func<string, string, bool> onTargetFileExists = null)
        {
            Logger.Log("Move directory " + di.FullName + " to " + destDir + "; options: " + options);
            Logger.Indent();
            // Any exception in this block, including the FailIfTargetExists one and a rethrown
            // delete error, reaches the outer catch, which either rethrows under RethrowException
            // or logs and returns false.
            try
            {
                // An existing target is reused as given unless FailIfTargetExists is set; a
                // missing one is created and its full path is used, so each recursion level has a
                // real directory to write into.
                var dest = Directory.Exists(destDir) ?
                    (((options & MoveOptions.FailIfTargetExists) != 0) ? throw new IOException(
                             string.Format(Resources.Error_TargetDirectoryExists, destDir)) :
                         destDir)// else - it's okay if exists
                     : Directory.CreateDirectory(destDir).FullName;

                foreach (var subDir in di.GetDirectories())
                {
                    string recDestDir = Path.Combine(dest, subDir.Name);
                    // A failed subdirectory stops the move at once: the remaining entries stay in
                    // the source and this directory is not deleted.
                    bool res = MoveTo(subDir, recDestDir, options, onTargetFileExists);
                    if (!res)
                        return false;
                }

                foreach (var fi in di.GetFiles())
                {
                    string filePath = Path.Combine(dest, fi.Name);
                    // Without a callback an existing target is handed to Util.Move as is; with
                    // one, a false answer skips the file, which stays in the source until the
                    // recursive delete below removes it.
                    if (File.Exists(filePath) && onTargetFileExists!=null)
                    {
                        if (!onTargetFileExists(fi.FullName, filePath))
                            continue;
                    }
                    bool res = Util.Move(fi.FullName, filePath, options);
                    // A newer target kept under KeepNewerFiles also gives false; that file is
                    // meant to be dropped with the source.
                    if (!res && ((options & MoveOptions.KeepNewerFiles) == 0 || !File.Exists(filePath)))
                        throw new IOException("Failed to move file " + fi.FullName + " to " + filePath);
                }
                try
                {
                    // The recursive delete removes whatever is left in the source, including files
                    // the callback chose to skip.
                    di.Delete(true);
                }
                catch (Exception ex)
                {
                    // Without FailIfCannotDelete a leftover source directory is only logged and
                    // the move still reports success.
                    if ((options & MoveOptions.FailIfCannotDelete) != 0)
                        throw;
                    Logger.Log("Failed to delete directory "+di.FullName + ": " + ex.Message);
                }
            }
            catch (Exception e)
            {
                if ((options & MoveOptions.RethrowException) != 0)
                    throw;
                Logger.Log("Directory move error: " + e);
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early return false, so each recursion
                // level undoes exactly its own Indent.
                Logger.Unindent();
                Logger.Log("Move directory - done.");
            }
            return true;

        }

        public static bool CopyContentTo(this DirectoryInfo di, string destDir, bool overwriteExisting)
        {
            Logger.Log("Copy directory's content " + di.FullName + " to " + destDir + "; overwrite: " + overwriteExisting);
            Logger.Indent();
            try
            {
                // CreateDirectory succeeds when the directory already exists, so copying into an
                // existing tree is allowed.
                var dest =  Directory.CreateDirectory(destDir).FullName;
        
                foreach (var subDir in di.GetDirectories())
                {
                    string recDestDir = Path.Combine(dest, subDir.Name);
                    bool res = CopyContentTo(subDir, recDestDir, overwriteExisting);
                }

                foreach (var fi in di.GetFiles())
                {
                    string filePath = Path.Combine(dest, fi.Name);
                    // With overwriteExisting false an existing target makes File.Copy throw; the
                    // catch returns false, the remaining files of this directory are not copied,
                    // and files already copied stay.
                    File.Copy(fi.FullName, filePath, overwriteExisting);
                }

            }
            catch (Exception e)
            {
                Logger.Log("Error in copy directory content: " + e);
                return false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Copy directory content - done.");
            }
            return true;

        }

        /// <summary>Make zip archive from dir contents</summary>
        /// <param name="destDir">Destination directory</param>
        /// <param name="contentOnly">if true - puts only current dir content to archive, if false - whole dir</param>
        public static bool ZipTo(this DirectoryInfo di, string destDir, bool contentOnly)
        {
            Logger.Log("Zip directory content " + di.FullName + " to " + destDir + "; contentOnly: " + contentOnly);
            Logger.Indent();
            try
            {
                // The archive name is the calling app's name, an underscore and the local time as
                // yyyyMMdd_HHmmss, passed without extension to BeginCompression inside the created
                // destination directory.
                var targetFile = Path.Combine(Directory.CreateDirectory(destDir).FullName,
                    $"{Util.GetCallingApp()}_{DateTime.Now:yyyyMMdd_HHmmss}");
                var initialized = Util.InitSBB();
                using (SBArcZip.TElZipWriter zip = new SBArcZip.TElZipWriter())
                {
                    Logger.Log("Begin archive target file: " + targetFile+".zip");
                    zip.CreateArchive();
                    zip.BeginCompression(targetFile);
                    // With contentOnly each subdirectory becomes a top-level folder with its own
                    // name and files sit at the archive root; otherwise a single folder named
                    // after this directory holds everything.
                    if (contentOnly)
                    {
                        foreach (var subDir in di.GetDirectories())
                        {
                            Logger.Log("Zip subdirectory content " + subDir.Name);
                            zip.AddDirContents(zip.MakeDir(subDir.Name), subDir.FullName);
                            zip.UpdateCompression();
                        }

                        foreach (var fi in di.GetFiles())
                        {
                            Logger.Log("Zip file: " + fi.Name);
                            var entry = zip.Add(fi.FullName);
                            zip.UpdateCompression();
                        }
                    }
                    else
                    {
                        zip.AddDirContents(zip.MakeDir(di.Name), di.FullName);
                        zip.UpdateCompression();
                    }
                    Logger.Log("End archive");
                    // An exception before this line skips EndCompression; the using block still
                    // disposes the writer and the method returns false.
                    zip.EndCompression();
                }
            }
            catch (Exception e)
            {
                Logger.Log($"Error trying to make ZIP archive: {e}");
                return false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Make zip archive - done.");
            }
            return true;
        }
    }
}
