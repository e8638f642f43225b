using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.Tuples;
using Microsoft.Win32;
using static QuameLor.Core.Util;
namespace QuameLor.Core
{
    // Miscellaneous utility class. Some methods have no direct relation to each other, it is just a "bag of stuff".
    /// <summary>
    /// Utility class.
    /// </summary>
    public partial class Util
    {
        #region ToolTip

        /// <summary>
        /// Displays a tooltip at a certain point relative to a window. If the window is a form, the tooltip is shown on the form's thread.
        /// </summary>
        /// <param name="owner">Owner window.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="message">Message.</param>
        /// <param name="title">Title.</param>
        /// <param name="duration">Duration.</param>
        /// <returns>tooltip.</returns>
        public static ToolTip DisplayBubbleToolTip(IWin32Window owner, int x, int y, string message, string title, int duration)
        {
            ToolTip toolTip = new ToolTip { BackColor = Color.Yellow, ForeColor = Color.Black };

            // A null or empty title leaves ToolTipTitle unset, so the bubble has no title line.
            if (!string.IsNullOrEmpty(title))
            {
                toolTip.ToolTipTitle = title;
            }
            Logger.Log($"DisplayBubbleToolTip x: {x}, y: {y}, message: '{StringValueOrNullStr(message)}'", Logger.Verbosity.DEFAULT);
            // Only a Form gets marshalled to its own thread. Any other IWin32Window is used on the
            // calling thread, so the caller must already be on that window's thread.
            var form = owner as Form;
            if (form != null)
            {
                if (form.InvokeRequired)
                {
                    // Invoke is synchronous: the calling thread waits until the form's thread has
                    // run both Show calls. If the form's thread is itself waiting on the caller,
                    // neither thread continues.
                    form.Invoke(new MethodInvoker(
                        delegate
                        {
#pragma warning disable CS0618 // Type or member is obsolete
                            // The first call shows empty text for zero milliseconds before the
                            // real message. All three branches repeat this same pair in this
                            // order, so a change to one branch must be copied to the other two.
                            toolTip.Show(string.Empty, owner, 0);
                            toolTip.Show(message, owner, x, y, duration);
#pragma warning restore CS0618 // Type or member is obsolete
                        }));
                }
                else
                {
#pragma warning disable CS0618 // Type or member is obsolete
                    toolTip.Show(string.Empty, owner, 0);
                    toolTip.Show(message, owner, x, y, duration);
#pragma warning restore CS0618 // Type or member is obsolete
                }
            }
            else
            {
#pragma warning disable CS0618 // Type or member is obsolete
                toolTip.Show(string.Empty, owner, 0);
                toolTip.Show(message, owner, x, y, duration);
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // The tooltip is never disposed here. It stays alive after the duration ends, and the
            // caller owns it and is responsible for disposing it.
            return toolTip;
        }
        #endregion ToolTip

        #region debug
        /// <summary>
        /// debug mode
        /// </summary>
        public static class Debug
        {
            /// <summary>
            /// Displays a dialog box with the message. Form may be specified if it exists.
            /// </summary>
            /// <param name="message">Message.</param>
            /// <param name="owner">Owner form (optional).</param>
            public static void Message(string message, IWin32Window owner = null)
            {

            }

            /// <summary>
            /// Throws an exception.
            /// </summary>
            /// <param name="text">Text.</param>
            public static void ThrowException(string text = null)
            {
				Logger.Log("Debug.ThrowException() called", Logger.Verbosity.DEFAULT);
                // The call is logged before the throw, so it is recorded even if a caller catches
                // the exception. A null text falls back to the default message.
                throw new Exception(text ?? "Debug.ThrowException() called");
            }

            /// <summary>
            /// Displays a dialog box with the message "Ready". Form may be specified if it exists. Optionally the message can be replaced by some other message.
            /// Used for debug purposes to determine if execution reached the point in code without needing to attach a debugger (for example when the execution originates in a STA thread).
            /// </summary>
            /// <param name="owner">Owner form.</param>
            /// <param name="overrideMessage">The overriding message.</param>
            /// <param name="overrideTitle">Message box title.</param>
            public static void DisplayReadyMessageBox(IWin32Window owner, string overrideMessage = null, string overrideTitle = null)
            {
            }

            /// <summary>
            /// Creates a result file path within a new timestamped debug directory.
            /// </summary>
            /// <param name="name">Name.</param>
            /// <param name="addTimeStamp">If timestamp is added.</param>
            /// <returns>Full path of the file.</returns>
            private static string CreateTimestampedPath(string name, bool addTimeStamp)
            {
                string filename = name;

                if (addTimeStamp)
                {
                    // The file suffix has only one-second resolution. File names alone are
                    // therefore not unique, and the per-call directory keeps them apart.
                    filename = AddSuffix(filename, $"-{DateTime.Now.ToString("yyyyMMdd-HHmmss")}", false);
                }

                // Each call creates a fresh directory under the current working directory. Its
                // name carries ten-millionths of a second, so two calls in the same second still
                // get separate directories. DateTime.Now is read separately here and in the file
                // suffix, so the two stamps can differ.
                return Path.Combine(Directory.CreateDirectory($"debug_{DateTime.Now.ToString("yyyyMMdd-HHmmss-fffffff")}").FullName, filename);
            }

            /// <summary>
            /// For debug purposes, logs binary data into a file.
            /// </summary>
            /// <param name="name">File name.</param>
            /// <param name="addTimeStamp">If timestamp is part of the file name.</param>
            /// <param name="data">Data to log.</param>
            /// <param name="asBase64">Use Base64 encoding.</param>
            /// <returns>bool.</returns>
            public static bool LogData(string name, bool addTimeStamp, byte[] data, bool asBase64)
            {
                return false;
            }

            /// <summary>
            /// For debug purposes, logs string data into a file.
            /// </summary>
            /// <param name="name">File name.</param>
            /// <param name="addTimeStamp">If timestamp is part of the file name.</param>
            /// <param name="data">Data to log.</param>
            /// <returns>bool.</returns>
            public static bool LogData(string name, bool addTimeStamp, string data)
            {
                return false;
            }
        }
        #endregion debug


        #region Network
        #region HTTP networking

        /// <summary>
        /// Gets a server response stream.
        /// </summary>
        /// <param name="url">Url.</param>
        /// <returns>Stream.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<Stream> GetServerResponseStreamAsync(string url)
        {
			var wr = CreateHttpWebRequest(url, "POST");
            WebResponse response = await wr?.GetResponseAsync();

            // GetResponseAsync throws WebException for an error status, so only a successful
            // response reaches this cast. The caller owns the returned stream, and disposing it
            // releases the response and its connection.
            return ((HttpWebResponse)response).GetResponseStream();
        }
        #endregion HTTP networking
        #endregion Network

        #region types

        /// <summary>
        /// Result of a version comparison.
        /// </summary>
        public enum CompareVersionsResult
        {
            /// <summary>
            /// These values are not CompareTo-style signs, because SecondHigher is 2 rather than
            /// -1. Compare against the named members instead of testing the sign.
            /// </summary>
            Error = -1,
            Equal = 0,
            FirstHigher = 1,
            SecondHigher = 2,
        }

        /// <summary>
        /// Which input strings are considered empty.
        /// </summary>
        [Flags]
        public enum EInputStringEmptiness
        {
            /// <summary>
            /// These are ordered levels, not independent bits. NullOrWhiteSpace (3) equals Null |
            /// NullOrEmpty, so HasFlag(Null) is also true for it. Test with equality instead.
            /// </summary>
            Null = 1,
            NullOrEmpty = 2,
            NullOrWhiteSpace = 3,
        }

        /// <summary>
        /// Where the ellipsis is placed when a text is shortened.
        /// </summary>
        public static class EllipsizeMode
        {
            /// <summary>
            /// These are plain int constants, not an enum, so any int can be passed where a mode is
            /// expected.
            /// </summary>
            public const int START = 0;
            public const int MIDDLE = 1;
            public const int END = 2;
        }

        /// <summary>
        /// Result of an attempt to open the eToken.
        /// </summary>
        public enum OpenETokenResult
        {
            /// <summary>
            /// Failure is 0, so an unassigned OpenETokenResult reads as Failure.
            /// </summary>
            Failure = 0,
            NotInstalled = 1,
            NotStarted = 2,
            OpenRequested = 3,
        }

        /// <summary>
        /// Handler that shows a status message.
        /// </summary>
        /// <param name="data">Message data.</param>
        /// <returns>bool.</returns>
        public delegate bool ShowMessageHandler(StatusMessageData data);

        /// <summary>
        /// Size units.
        /// </summary>
        public enum SizeUnit
        {
            /// <summary>
            /// Numbering starts at 1, so default(SizeUnit) is 0 and matches no named unit.
            /// </summary>
            kB = 1,
            MB = 2,
            GB = 3,
            TB = 4,
        }

        private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, out bool isWow64Process);

        private delegate DialogResult MessageBoxDelegate(IWin32Window parent, string msg, string title, MessageBoxButtons buttons, MessageBoxIcon icon, bool forceShow);

        private delegate DialogResult DetailedMessageBoxDelegate(IWin32Window parent, string msg, string title, string details, DetailedMessageDlg.DMButtons buttons, MessageBoxIcon icon, bool showDetails);

        private delegate string PasswordPromptDelegate(Control uiContext, PasswordDlg.PasswordDlgMode mode, string arg);

        private delegate Pair<DialogResult, string> SealDialogDelegate(IWin32Window parent, SealDlg.Options options, string title);

        #endregion types
    }
}
