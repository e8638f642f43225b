using System;
using System.IO;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.LTDService;

namespace App.Signing
{
    /// <summary>
    /// The program's client of the LTD conversion service (AppSettings.WebPdfConverter): the
    /// service's operations plus file-based forms of its conversions.
    /// </summary>
    public class LtdConverter : LTDWebService
    {
        /// <summary>
        /// Largest input the service takes, in bytes.
        /// </summary>
        public const long MaxInputFileSize = 100L * 1024 * 1024;

        /// <summary>
        /// Converts the file at inputFile and writes the result to a temporary file, whose path is
        /// returned in convertedFile (null on failure). Returns the service's code, 0 on success.
        /// </summary>
        public int ConvertFile(string inputFile, string fileName, ConvertOptions options, out string convertedFile, out string messages, out string errors)
        {
            convertedFile = null;
            byte[] output;
            int result = ConvertFileEx(File.ReadAllBytes(inputFile), fileName, options, null, out output, out messages, out errors);
            if (result == 0 && output != null)
            {
                convertedFile = Path.Combine(Util.GetTempFolder(true), Path.GetFileNameWithoutExtension(fileName ?? inputFile) + ".pdf");
                File.WriteAllBytes(convertedFile, output);
            }
            Logger.Log(string.Format("LtdConverter.ConvertFile({0}): {1}", fileName, result), Logger.Verbosity.Verbose);
            return result;
        }

        /// <summary>
        /// Converts the document at path; on success outputPath is the converted copy, otherwise
        /// it is path unchanged. conversionMessage holds the service's error text.
        /// </summary>
        public int ConvertDocument(string path, string displayName, ConvertOptions options, out string outputPath, out string processOutput, out string conversionMessage)
        {
            string converted;
            int result = ConvertFile(path, displayName ?? Path.GetFileName(path), options, out converted, out processOutput, out conversionMessage);
            outputPath = result == 0 && converted != null ? converted : path;
            return result;
        }

        /// <summary>
        /// True when the file is small enough for the service; fileSize is its length.
        /// </summary>
        public bool CheckFileSize(string path, out long fileSize)
        {
            fileSize = new FileInfo(path).Length;
            return fileSize <= MaxInputFileSize;
        }

        /// <summary>
        /// The licence text the service reports, shown with the login prompt; null when the
        /// service does not answer.
        /// </summary>
        public string GetLoginMessage()
        {
            try
            {
                return TestLicence();
            }
            catch (Exception ex)
            {
                Logger.Log("LtdConverter.GetLoginMessage: " + ex.Message, Logger.Verbosity.Normal);
                return null;
            }
        }

        /// <summary>
        /// True when the service answers its test call.
        /// </summary>
        public bool IsReachable()
        {
            try
            {
                TestWebService();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("LtdConverter.IsReachable: " + ex.Message, Logger.Verbosity.Normal);
                return false;
            }
        }
    }
}
