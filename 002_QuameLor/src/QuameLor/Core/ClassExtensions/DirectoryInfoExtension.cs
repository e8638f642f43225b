/*
 * Moves, copies or zips a directory tree on disk, logging each operation and indenting the log
 * while it runs. MoveTo and CopyContentTo both recurse depth first. Each handles every
 * subdirectory before the files of the current level, and MoveTo then deletes the emptied source.
 * ZipTo instead writes one timestamped archive into the destination. Each method turns an
 * exception into a logged false return, though MoveTo rethrows when RethrowException is set. The
 * finally blocks pair every Logger.Indent with an Unindent.
 */
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using SBArcZip;
using System;
using System.Globalization;
using System.IO;

namespace QuameLor.Core.ClassExtensions
{
    public static class DirectoryInfoExtension
    {
        #region Public methods

        /// <summary>
        /// Returns true only when the whole tree was moved; options is a flag set tested bit by
        /// bit. onTargetFileExists is consulted only for files whose target already exists.
        /// Returning false skips that file, which then disappears when the source directory is
        /// deleted with its contents.
        /// </summary>
        public static bool MoveTo(this DirectoryInfo di, string destDir, MoveOptions options, Func<string, string, bool> onTargetFileExists = null)
        {
            Logger.Log($"{di.FullName} -> {destDir} ({options})");

            Logger.Indent();
            try
            {
                string targetDir;
                // An existing destination is merged into rather than replaced, unless
                // FailIfTargetExists is set.
                if (Directory.Exists(destDir))
                {
                    // This throw lands in the outer catch, so the caller sees false unless
                    // RethrowException is also set.
                    if ((options & MoveOptions.FailIfTargetExists) != 0)
                        throw new IOException(string.Format(Resources.Error_TargetDirectoryExists, destDir));

                    targetDir = destDir;
                }
                else
                    targetDir = Directory.CreateDirectory(destDir).FullName;

                var subDirs = di.GetDirectories();
                foreach (DirectoryInfo subdirInfo in subDirs)
                {
                    var subDestDir = Path.Combine(targetDir, subdirInfo.Name);
                    // A failed subdirectory stops this level too, so the source tree is not
                    // deleted with the subdirectory's unmoved files.
                    if (!subdirInfo.MoveTo(subDestDir, options, onTargetFileExists))
                        return false;
                }

                var files = di.GetFiles();
                foreach (var fileInfo in files)
                {
                    var targetFilePath = Path.Combine(targetDir, fileInfo.Name);
                    // Short-circuit order: with no existing target or no callback the move is
                    // attempted at once, so the callback runs only on a name clash.
                    if (!File.Exists(targetFilePath) || onTargetFileExists == null || onTargetFileExists(fileInfo.FullName, targetFilePath))
                    {
                        // A newer target kept under KeepNewerFiles also gives false; that file is
                        // meant to be dropped with the source.
                        if (!Util.Move(fileInfo.FullName, targetFilePath, options) && ((options & MoveOptions.KeepNewerFiles) == 0 || !File.Exists(targetFilePath)))
                            throw new IOException("Failed to move file " + fileInfo.FullName + " to " + targetFilePath);
                    }
                }

                // Deletion comes last, after every subdirectory and file was handled; with
                // recursive true it also removes any files the callback skipped.
                try
                {
                    di.Delete(true);
                }
                catch (Exception e)
                {
                    // FailIfCannotDelete sends the error on to the outer catch; otherwise the move
                    // still counts as done and the leftover source is only logged.
                    if ((options & MoveOptions.FailIfCannotDelete) != 0)
                        throw;

                    Logger.Log($"Cannot delete: {di.FullName} -> {e.Message}");
                }
            }
            catch (Exception e)
            {
                if ((options & MoveOptions.RethrowException) != 0)
                    throw;

                Logger.Log("Directory operation failed: " + e);
                return false;
            }
            finally
            {
                // Also runs for the early return on a failed subdirectory, keeping the log
                // indentation balanced across recursion levels.
                Logger.Unindent();
                Logger.Log($"Done moving directory");
            }

            return true;
        }

        /// <summary>
        /// Copies the tree into destDir, creating folders as needed; CreateDirectory also succeeds
        /// when the folder exists, so copying into an existing tree merges with it.
        /// </summary>
        public static bool CopyContentTo(this DirectoryInfo di, string destDir, bool overwriteExisting)
        {
            Logger.Log($"{di.FullName} -> {destDir} ({overwriteExisting})");

            Logger.Indent();
            try
            {
                var targetDir = Directory.CreateDirectory(destDir).FullName;

                var subDirs = di.GetDirectories();
                foreach (DirectoryInfo subdirInfo in subDirs)
                {
                    var subDestDir = Path.Combine(targetDir, subdirInfo.Name);
                    subdirInfo.CopyContentTo(subDestDir, overwriteExisting);
                }

                var files = di.GetFiles();
                foreach (var fileInfo in files)
                {
                    var targetFilePath = Path.Combine(targetDir, fileInfo.Name);
                    // With overwriteExisting false, an existing target makes File.Copy throw. That
                    // ends this level with false and leaves the files copied so far in place.
                    File.Copy(fileInfo.FullName, targetFilePath, overwriteExisting);
                }
            }
            catch (Exception e)
            {
                Logger.Log("Directory operation failed: " + e);
                return false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log($"Done copy directory");
            }

            return true;
        }

        /// <summary>
        /// Names the archive &lt;app&gt;-yyyyMMdd-HHmmss.zip from Util.GetCallingApp and local
        /// time, using invariant culture so the digits do not depend on locale. With contentOnly,
        /// each child folder and file sits at the archive root; otherwise everything goes under one
        /// folder named after the directory.
        /// </summary>
        public static bool ZipTo(this DirectoryInfo di, string destDir, bool contentOnly)
        {
            Logger.Log($"{di.FullName} -> {destDir} ({contentOnly})");

            Logger.Indent();
            try
            {
                var targetFilePath = Path.Combine(Directory.CreateDirectory(destDir).FullName, $"{Util.GetCallingApp()}-{DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture)}.zip");

                // SBB init
                Util.InitSBB();

                using (var zipWriter = new TElZipWriter())
                {
                    // make a zip archive file first
                    Logger.Log($"Creating archive file: {targetFilePath}");
                    // Calls follow the order CreateArchive, BeginCompression on the target path,
                    // UpdateCompression after each addition, then EndCompression. The using block
                    // disposes the writer even when a step throws.
                    zipWriter.CreateArchive();
                    zipWriter.BeginCompression(targetFilePath);

                    if (contentOnly)
                    {
                        var subDirs = di.GetDirectories();
                        foreach (var subdirInfo in subDirs)
                        {
                            Logger.Log($"Compressing content of subdir: {subdirInfo.Name}");

                            zipWriter.AddDirContents(zipWriter.MakeDir(subdirInfo.Name), subdirInfo.FullName);
                            zipWriter.UpdateCompression();
                        }

                        var files = di.GetFiles();
                        foreach (var fileInfo in files)
                        {
                            Logger.Log($"Compressing file: {fileInfo.Name}");
                            TElZipArchiveDirectoryEntry entry = zipWriter.Add(fileInfo.FullName);
                            zipWriter.UpdateCompression();
                        }
                    }
                    else
                    {
                        zipWriter.AddDirContents(zipWriter.MakeDir(di.Name), di.FullName);
                        zipWriter.UpdateCompression();
                    }
                    Logger.Log("Finishing compression");
                    zipWriter.EndCompression();
                }
            }
            catch (Exception e)
            {
                Logger.Log($"Failed to export delivery package: {e}");
                return false;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Done zipping directory");
            }

            return true;
        }
        #endregion
    }
}
