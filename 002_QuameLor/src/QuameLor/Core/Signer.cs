using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using System.Linq;

using Dalvavia;
using System.Management;
using Newtonsoft.Json;

using QuameLor.Core.Logging;
using Logger = QuameLor.Core.Logging.Logger;
using SBHTTPSClient;
using QuameLor.Core.Exceptions;
using System.Security.Cryptography.X509Certificates;
using SBPKCS10;
using System.Linq.Expressions;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using System.CodeDom;
using Microsoft.CSharp.RuntimeBinder;
using System.CodeDom.Compiler;
using QuameLor.Core.Interfaces;
using System.Web;

namespace QuameLor.Core
{
    /// <summary>
    /// Main class for PDFSigner performing all actual signing.
    /// </summary>
    public partial class Signer
    {
        public TimeStampResponse LastTSResponseAttributes = null;

        private const string StoredValue = "CHANGE_ME";

        /// <summary>
        /// Static, so one error code is shared by every Signer instance and the last call to
        /// SetError wins. It stays 0 until something sets it.
        /// </summary>
        private static int LastErrorCode = 0;

        private static void SetError(RetCodes value)
        {
            LastErrorCode = (int)value;
        }

        private static void SetError(int value)
        {
            LastErrorCode = value;
        }

        /// <summary>
        /// Shared across instances like LastErrorCode, and not reset when LastErrorCode changes.
        /// </summary>
        private static string LastErrorText = "";

        private static Dictionary<string, PELDERIA.FormCertRequest> FormCertRequests = new Dictionary<string, PELDERIA.FormCertRequest>();

        private static bool IsInitialized = false;

        public static void SetErrorText(string err)
        {
            LastErrorText = err;
        }

        /// <summary>
        /// Returns the most recent Signer error.
        /// </summary>
        /// <returns></returns>
        public static int GetError()
        {
            return LastErrorCode;
        }

        /// <summary>
        /// Returns last error in textual form.
        /// </summary>
        public static string GetErrorText()
        {
            return LastErrorText;
        }

        /// <summary>
        /// Password to the currently selected document.
        /// </summary>
        private string DocumentPassword;

        public void ClearDocumentPassword()
        {
            // Cleared to an empty string rather than null.
            DocumentPassword = "";
        }

        public const string FIXED_SUFFIX = " [fixed]";

        private int RetryCount;

        private SBPKCS10.TElCertificateRequest CertificateRequest;

        private MemoryStream TimeStampRequestStream;
        private MemoryStream TimeStampResponseStream;

        private TSALoginDlg LoginDialog;

        private SBHTTPSClient.TElHTTPSClient HttpsClient;
        private SBHTTPTSPClient.TElHTTPTSPClient TspClient;
        private SignPDF PdfSigner;
        private PDF_SIGNATURE_INFO PdfSignatureInfo;
        private TSA_INFO TsaInfo;
        private bool IsSigningInProgress;
        private ByteArrayBuffer SignatureBuffer;

        public UpdateWaitingMessageDelegate UpdateWaitMessageCallback = null;

        /// <summary>
        /// Adjusts text font size to to area while given measured text size and font to do that.
        /// </summary>
        /// <param name="text">text to be measured and adjusted</param>
        /// <param name="fontName">name of font (Arial etc.)</param>
        /// <param name="area">area for given text</param>
        /// <param name="dTextLineHeight">line of text height (used only for measuring)</param>
        /// <param name="minFontSize">minimal font size</param>
        /// <returns>If possible returns adjusted text size and font, otherwise measured text size and font as large as needed</returns>
        public static AdjustedText AdjustOneLineTextToArea(string text, string fontName, Size area, double dTextLineHeight, float minFontSize)
        {
            // Every search starts at 6pt whatever minFontSize is. If minFontSize is 6 or more,
            // neither shrinking loop runs, so text too big at 6pt comes back at 6pt.
            float fontSize = 6; //smallest font size which we try to use

            // The trailing space is measured too, so the fit keeps one space of slack past the
            // text.
            string measured = text + " ";
            Font font = new Font(Util.StringOrDefault(fontName, "Dialog"), fontSize);
            Size measuredTextSize = TextRenderer.MeasureText(measured, font);

            // text fits smallest font size, try larger
            if (measuredTextSize.Width < area.Width && measuredTextSize.Height < dTextLineHeight)
            {
                Font lastFitFont;
                Size lastFitSize;
                do
                {
                    lastFitFont = font;
                    lastFitSize = measuredTextSize;
                    // Surplus is in pixels from TextRenderer. Larger gaps take bigger steps: an
                    // area 200 wide holding text 140 wide leaves 60, so the font grows by 3pt.
                    double surplus = area.Width - measuredTextSize.Width;

                    if (surplus > 50)
                        fontSize += 3;
                    else if (surplus > 20)
                        fontSize += 2;
                    else
                        fontSize += 1;

                    font = new Font(Util.StringOrDefault(fontName, "Dialog"), fontSize);
                    measuredTextSize = TextRenderer.MeasureText(measured, font);
                } while (measuredTextSize.Width < area.Width && measuredTextSize.Height < dTextLineHeight);
                font = lastFitFont;
                measuredTextSize = lastFitSize;
            }
            else if (measuredTextSize.Width < area.Width)
            {
                // text is too high, try smaller font sizes

                while (measuredTextSize.Height > dTextLineHeight && font.SizeInPoints > minFontSize)
                {
                    // Reached only when the width already fits, so only the height drives this
                    // loop.
                    double surplus = measuredTextSize.Height - dTextLineHeight;

                    // The step is clamped to what is left above minFontSize. For example, at 6pt
                    // with a minimum of 4.5, Math.Min(3, 1.5) gives 4.5, and the loop stops. Font
                    // defaults to points, so SizeInPoints follows fontSize.
                    if (surplus > 50)
                        fontSize -= Math.Min(3, font.SizeInPoints - minFontSize);
                    else if (surplus > 20)
                        fontSize -= Math.Min(2, font.SizeInPoints - minFontSize);
                    else
                        fontSize -= Math.Min(1, font.SizeInPoints - minFontSize);

                    font = new Font(Util.StringOrDefault(fontName, "Dialog"), fontSize);
                    measuredTextSize = TextRenderer.MeasureText(measured, font);
                }
            }
            else
            {
                // text is too wide, try smaller font sizes

                while (measuredTextSize.Width > area.Width && font.SizeInPoints > minFontSize)
                {
                    // This branch also takes text that is both too wide and too tall, but only the
                    // width is checked here.
                    double surplus = measuredTextSize.Width - area.Width;

                    if (surplus > 50)
                        fontSize -= Math.Min(3, font.SizeInPoints - minFontSize);
                    else if (surplus > 20)
                        fontSize -= Math.Min(2, font.SizeInPoints - minFontSize);
                    else
                        fontSize -= Math.Min(1, font.SizeInPoints - minFontSize);

                    font = new Font(Util.StringOrDefault(fontName, "Dialog"), fontSize);
                    measuredTextSize = TextRenderer.MeasureText(measured, font);
                }
            }

            // Growing returns the last size that fitted; shrinking returns the last size measured,
            // which once minFontSize is reached may still exceed the area.
            return new AdjustedText(measuredTextSize, font);
        }

        /// <summary>
        /// Adjusts multi line text font size to to area while given measured text size and font to do that. Adjust just until it fits area.
        /// </summary>
        /// <param name="text">text to be measured and adjusted</param>
        /// <param name="area">area for given text</param>
        /// <param name="minFontSize">minimal font size</param>
        /// <returns>If possible returns adjusted text size and font, otherwise measured text size and font als large as needed</returns>
        public static AdjustedMultilineText AdjustMultiLineTextToArea(string text, Size area, float initialFontSize, float minFontSize)
        {
            // Empty input gives null, the same result as text that cannot fit at any size.
            if (string.IsNullOrEmpty(text))
                return null;

            float fontSize = initialFontSize;

            // Only spaces separate words. Runs of spaces collapse, while tabs and line breaks stay
            // inside a word.
            string[] allWords = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> arrLines = new List<string>();

            // Sizes are tried from initialFontSize down in steps of 1. For example, 12 down to 8
            // allows at most five attempts.
            while (fontSize >= minFontSize)
            {
                arrLines.Clear();

                // The size is in pixels here, unlike the one-line method, which uses points.
                using (Font font = new Font("Dialog", fontSize, FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    bool wrapExists = false;
                    string curLine = "";

                    string testLine;
                    for (int i = 0; i < allWords.Length; i++)
                    {
                        Size size = TextRenderer.MeasureText(allWords[i], font);

                        // A single word cannot be broken, so one word wider than the box rejects
                        // this whole size.
                        if (size.Width > area.Width)  //word widther than whole box
                        {
                            wrapExists = true;
                            break;
                        }

                        if (String.IsNullOrEmpty(curLine))
                            testLine = allWords[i];
                        else
                            testLine = curLine + " " + allWords[i];

#pragma warning disable 618
                        // The test is strict, so a line exactly as wide as the area moves its last
                        // word to the next line.
                        if (TextRenderer.MeasureText(testLine, font).Width < area.Width)  //testLine is surely filling only one line
#pragma warning restore 618
                        {
                            curLine = testLine;
                            continue;
                        }
                        else  //substring is already filling two lines
                        {
                            // Greedy wrap: the line is closed just before the word that overflows
                            // it, and that word starts the next line.
                            arrLines.Add(curLine);
                            curLine = allWords[i];
                        }
                    }

                    if (wrapExists)
                    {
                        fontSize -= 1;
                        continue;  //someone will need to wrap it manually
                    }

                    // The last line is still pending when the loop ends and must be added here.
                    if (!String.IsNullOrEmpty(curLine))
                        arrLines.Add(curLine);

                    string linesMerged = string.Join("\n", arrLines);

                    Size textSize = TextRenderer.MeasureText(linesMerged, font);
                    // The height check is strict too. A block exactly as tall as the area is
                    // rejected.
                    if (textSize.Height < area.Height)
                        return new AdjustedMultilineText(textSize, font, linesMerged);
                    else
                        fontSize -= 1;
                }
            }
            return null;  //even with minimal font size not enough space
        }

        #region Interactive signing

        /// <summary>
        /// Signs a file of a batch job.
        /// </summary>
        /// <param name="path">path to original input file</param>
        /// <param name="sigProps"></param>
        /// <param name="inline">true to sign the input file directly, false to sign a temporary copy</param>
        /// <returns>path to the signed file on success, null otherwise</returns>
        public string SignPDFFileFromBatch(string path, SignatureProperties sigProps, bool inline)
        {
            string outputPath;

            FileInfo input = new FileInfo(path);
            if (inline)
            {
                // Inline signing writes to the user's own file, so a read-only input is refused
                // before anything is copied.
                if (input.IsReadOnly)
                {
                    Logger.Log($"Micro batch cannot sign read-only file {path}. File is from opened job.");
                    throw new FileReadOnlyException();
                }

                outputPath = path;  //we're working with this file directly, no copy is made (it's not in tmp folder, it's originall file from user)
            }
            else
            {
                outputPath = Util.GetTempFile_ToSign(false, true, sigProps.JobID);  // not in readOnlyCase is in input with sigProps.JobID created microbatch directory, else a place for readOnly file without JobID
                if (input.IsReadOnly)
                {
                    // when opening file from CD, there's no way to get write permission for
                    // our (unsigned and unmodified) input copy, so we must do a copy of the copy
                    Logger.Log($"Input file {path} is readonly, making temp file that is not");
                    // The dashless GUID gives each call its own intermediate file name.
                    String tempfile = Util.GetTempFile(Guid.NewGuid().ToString().Replace("-", string.Empty));
                    Util.CopyFile(path, tempfile, true);
                    if (!Util.SetReadOnly_Safe(tempfile, false))   // no Signer.RetCodes.ERROR_FILE_READONLY
                    {
                        Logger.Log("Temporary file cannot be set writable => leaving");
                        throw new FileReadOnlyException();
                    }

                    // The copy is moved to outputPath only after it has been made writable.
                    Util.Move(tempfile, outputPath, MoveOptions.RethrowException);
                }
                else
                {
                    Util.CopyFile(path, outputPath, true);
                }
            }

            if (RegistrySettings.GetForceSignPDF())
            {
                bool ignoreErrors = false;
                if (RegistrySettings.SignPDFIsolationSettings != null)
                {
                    if (RegistrySettings.SignPDFIsolationSettings.LoadFromRegistry(out _))
                    {
                        ignoreErrors = RegistrySettings.SignPDFIsolationSettings.Enabled;
                    }
                }

                // Only the first certificate is used, so CertStorage must hold at least one. A
                // result of 0 means success, and the signed file is outputPath itself.
                if (SignPDF_DLL(outputPath, "", sigProps.CertStorage.Certificates[0], sigProps, ignoreErrors, outputPath) == 0)
                    return outputPath;
            }
            else
            {
                // inline works directly with input file, reopening due to closing at micro batch logic process
                string fileStreamPath = inline ? path : outputPath;
                using (FileStream fs = new FileStream(fileStreamPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    // A result of 0 means success. Anything else falls through to cleanup with the
                    // stream already closed.
                    if (SignPDFStream(fs, null, sigProps) == SignerErrorCode.OK)
                    {
                        return outputPath;
                    }
                }
            }

            // The cleanup runs only when signing returned non-zero. An exception thrown during
            // signing skips it. Inline mode never deletes, because outputPath is then the user's
            // original.
            if (!inline)
            {
                try
                {
                    // A failed delete is logged and swallowed, so the caller still gets null.
                    File.Delete(outputPath);
                }
                catch (Exception e)
                {
                    Logger.Log($"Removal of a temp file on signing error {outputPath}, errorMsg {e.Message}");
                }
            }
                

            return null;
        }

#endregion

        /// <summary>
        /// Prepares the file the same way as SignPDFFileFromBatch. On success it returns the path
        /// from GetTempFile_ToSign(false, false, null) rather than outputPath, and it deletes
        /// nothing on failure.
        /// </summary>
        public string TimestampPDFFileFromBatch(string path, SignatureProperties sigProps, bool inline)
        {
            string outputPath;

            FileInfo input = new FileInfo(path);
            if (inline)
            {
                if (input.IsReadOnly)
                {
                    Logger.Log($"Micro batch cannot sign read-only file {path}. File is from opened job.");
                    throw new FileReadOnlyException();
                }

                outputPath = path;  //we're working with this file directly, no copy is made (it's not in tmp folder, it's originall file from user)
            }
            else
            {
                outputPath = Util.GetTempFile_ToSign(false, true, sigProps.JobID);  // not in readOnlyCase is in input with sigProps.JobID created microbatch directory, else a place for readOnly file without JobID
                if (input.IsReadOnly)
                {
                    // when opening file from CD, there's no way to get write permission for
                    // our (unsigned and unmodified) input copy, so we must do a copy of the copy
                    Logger.Log($"Input file {path} is readonly, making temp file that is not");
                    String tempfile = Util.GetTempFile(Guid.NewGuid().ToString().Replace("-", string.Empty));
                    Util.CopyFile(path, tempfile, true);
                    if (!Util.SetReadOnly_Safe(tempfile, false))   // no Signer.RetCodes.ERROR_FILE_READONLY
                    {
                        Logger.Log("Temporary file cannot be set writable => leaving");
                        throw new FileReadOnlyException();
                    }

                    Util.Move(tempfile, outputPath, MoveOptions.RethrowException);
                }
                else
                {
                    Util.CopyFile(path, outputPath, true);
                }
            }

            if (RegistrySettings.GetForceSignPDF())
            {
                bool ignoreErrors = false;
                if (RegistrySettings.SignPDFIsolationSettings != null)
                {
                    if (RegistrySettings.SignPDFIsolationSettings.LoadFromRegistry(out _))
                    {
                        ignoreErrors = RegistrySettings.SignPDFIsolationSettings.Enabled;
                    }
                }

                if (SignPDF_DLL_DocTimeStamp(outputPath, "", sigProps, ignoreErrors, ""))
                    return Util.GetTempFile_ToSign(false, false, null);
            }
            else
            {
                // inline works directly with input file, reopening due to closing at micro batch logic process
                string fileStreamPath = inline ? path : outputPath;
                using (FileStream fs = new FileStream(fileStreamPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    // With no sigProps, the URL and user name are passed as null and the password
                    // as an empty string.
                    if (TimestampPDFstream(fs, "", sigProps == null ? null : sigProps.TSAURL, sigProps == null ? null : sigProps.TSAUsername, sigProps == null ? "" : sigProps.TSAPassword))
                        return Util.GetTempFile_ToSign(false, false, null);
                }
            }

            return null;
        }
    }
}
