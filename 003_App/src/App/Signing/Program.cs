/*
 * Starts the signing application. It sets up logging, registry settings, the signer and a
 * single-instance mutex, then chooses a startup mode from the command-line arguments and runs the
 * matching Windows Forms window on the main thread. The modes are a card API test start,
 * repeated-task processing, browser native messaging (Chromium, Firefox, Edge), custom link or
 * Outlook task handling, and a plain signing window. For browser and link starts it looks for a
 * browser window to own the dialogs, first through the parent process and then by searching
 * processes by name. A status window can run on its own background STA thread, and the static
 * methods below show, update and close it.
 */
using System;
using System.IO;
using System.Web;
using System.Linq;
using System.Drawing.Imaging;
using System.Threading;
using System.Globalization;
using System.Diagnostics;
using System.Resources;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using QuameLor.Core;
using QuameLor.Core.Login;
using QuameLor.Core.Logging;
using QuameLor.Core.BrowserExtensions;
using QuameLor.Core.SigningProfiles;
using QuameLor.Core.CustomUrlScheme;
namespace App.Signing {
	public class Program {
		internal static AppSettings Guard;
		/// <summary>
		/// When Guard is null, each access to Defaults constructs a new AppSettings(false).
		/// </summary>
		internal static AppSettings Defaults => Guard ?? new AppSettings(false);
		public Program() {
		}
		/// <summary>
		/// Set only by CreateInstanceMutex and stays IntPtr.Zero if that call threw. Together with
		/// mutexFailed, it decides whether the finally block releases the mutex.
		/// </summary>
		private static IntPtr mutexHandle = IntPtr.Zero;
		private static bool mutexFailed = false;
		/// <summary>
		/// Holds the process used to find an owner window. In the Chromium search it can end up
		/// holding a process found by name rather than the parent.
		/// </summary>
		internal static System.Diagnostics.Process BrowserProcess = null;
		/// <summary>
		/// Stays -1 until StartApplication reads the current process id, which is then passed to
		/// InitLogging and used to look up the parent process.
		/// </summary>
		private static int procId = -1;
		/// <summary>
		/// Created on, and owned by, a separate background thread, so every call into it goes
		/// through Invoke. Non-null means a window was created and not yet closed through
		/// CloseStatusWindow.
		/// </summary>
		private static MessageWindow statusWindow = null;
		public static int ProcId {
			get {
				return procId;
			}
			private set {
				procId = value;
			}
		}
		/// <summary>
		/// Windows Forms and the modal dialogs shown on this thread need a single-threaded
		/// apartment.
		/// </summary>
		[STAThread]
		private static void Main(string[] args) {
			StartApplication(args);
		}
		/// <summary>
		/// Lets the catch block below also receive corrupted-state exceptions such as access
		/// violations, so they still reach the error dialog and the finally cleanup.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		private static void StartApplication(string[] args) {
			QuameLor.Core.CustomUrlScheme.WebAPI.ePinCacheMode ed = default(QuameLor.Core.CustomUrlScheme.WebAPI.ePinCacheMode);
			QuameLor.Core.CustomUrlScheme.OutlookTask ee = default(QuameLor.Core.CustomUrlScheme.OutlookTask);
			// Major version 6 or higher means Windows Vista or later. DPI awareness has to be set
			// before any window is created.
			if (Environment.OSVersion.Version.Major >= 6) {
				bool result = Native.SetProcessDPIAware();
			}
			EventLogConfig.SetSource(StringTable.GetString2(169045));
			IWin32Window parent = null;
			bool result2 = Util.Initialize(StringTable.GetString2(169082));
			// Set up before the first Logger.Log call, because the GetHomeFolder callback and all
			// steps up to InitLogging already write log lines.
			Logger.InitPreLogBuffer(Logger.PreLogBufferOutputType.BeforeFirstFileRecord);
			// The callback only logs each folder and file name it is given, then returns false.
			QuameLor.Core.Util.GetHomeFolder(null, (string folder, string filename) => {
				Logger.Log(StringTable.GetString2(401483) + folder + StringTable.GetString2(401510) + filename + StringTable.GetString2(3478), Logger.Verbosity.INFO);
				return false;
			});
			try {
				// The handler only logs the exception. It cannot stop the process from
				// terminating.
				AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
				RegistrySettings.Load();
				QuameLor.Core.Common.Signer = new QuameLor.Core.Signer();
				Defaults.RestoreDefaultTsa();
				QuameLor.Core.Common.LogCertificateExclusionReason = RegistrySettings.GetLogCertificateExclusionReason();
				// Because of the short-circuit &&, the out value is checked only when a mode is
				// set. An unset mode, or any mode other than Persistent, leaves the PIN cache
				// unopened at startup.
				if (RegistrySettings.IsPinCacheModeSet(out ed) && ed == QuameLor.Core.CustomUrlScheme.WebAPI.ePinCacheMode.Persistent) {
					Logger.Log(StringTable.GetString2(169159), Logger.Verbosity.INFO);
					AppSettings.OpenPinCache();
				}
				IsdsClient.Timeouts = new ProcessContext();
				// The Process object is disposed right after its Id is copied into ProcId.
				using (var process = System.Diagnostics.Process.GetCurrentProcess()) {
					if (null != process) {
						ProcId = process.Id;
					}
				}
				Logger.InitLogging(null, ProcId, null);
				Logger.Log(StringTable.GetString2(169268) + Util.StringValueOrNullStr(AppDomain.CurrentDomain?.BaseDirectory), Logger.Verbosity.INFO);
				Logger.Log(StringTable.GetString2(169297), Logger.Verbosity.INFO);
				// EnableVisualStyles and SetCompatibleTextRenderingDefault must both run before
				// the first window is created. SetCompatibleTextRenderingDefault throws if a
				// window already exists.
				Application.EnableVisualStyles();
				Logger.Log(StringTable.GetString2(169340), Logger.Verbosity.INFO);
				Application.SetCompatibleTextRenderingDefault(false);
				// If the mutex cannot be created, the failure is logged and startup continues.
				// mutexFailed then keeps the finally block from trying to release it.
				try {
					Logger.Log(StringTable.GetString2(169413), Logger.Verbosity.INFO);
					mutexHandle = NativeHandles.CreateInstanceMutex();
				} catch (Exception exc) {
					mutexFailed = true;
					Logger.Log(StringTable.GetString2(16818) + exc.ToString(), Logger.Verbosity.INFO);
				}
				// Runs before any form is created, so forms and error texts are loaded with the
				// forced UI culture.
				ApplyForcedUiLanguage();
				StoredLoginManager.WatchForFileChanges();
				SigningProfilesManager.WatchForFileChanges();
				// The anonymize and get-area form operations of a portal (custom link or browser) run in a signing window.
				QuameLor.Core.Callbacks.OnFormAnonymizeData = SigningForm.RunAnonymizeTask;
				QuameLor.Core.Callbacks.OnFormGetAreaData = SigningForm.RunGetAreaTask;
				Logger.Log(StringTable.GetString2(169434), Logger.Verbosity.INFO);
				// Null or empty arguments go straight to a plain signing window.
				if (null != args && args.Length > 0) {
					// Case-insensitive match on the first argument. The StartupForm, given the
					// second argument or null, opens only in CardApiTest mode. Otherwise the
					// application exits without showing a window.
					if (args[0].Equals(StringTable.GetString2(169447), StringComparison.OrdinalIgnoreCase)) {
						if (QuameLor.Core.Common.SpecMode == SpecialMode.CardApiTest) {
							AppSettings.ApplyCommandLine(args);
							new AppSettings(true);
							Application.Run(new StartupForm((args.Length > 1) ? args[1] : null));
						}
						else
							Application.Exit();
					}
					else if (args[0].Equals(StringTable.GetString2(169460))) {
						// Reached only on an exact, case-sensitive match, because this Equals
						// overload compares ordinally, unlike the check above.
						RepeatedTaskProcessor.Process(args);
						Application.Exit();
					}
					else {
						// The checks run in this order: Chromium, Firefox, Edge, custom URL
						// scheme, then a plain signing window. The query from this check is passed
						// on only in Chromium mode.
						if (QuameLor.Core.Util.IsChromiumNativeMessagingExtension(args, out string query)) {
							Logger.Log(StringTable.GetString2(169483), Logger.Verbosity.INFO);
							var mode = NativeMessagingForm.Mode.CHROME_NATIVE_MESSAGING;
							var parentProcessId = Util.GetParentProcessPid(ProcId);
							if (parentProcessId > 0) {
								BrowserProcess = System.Diagnostics.Process.GetProcessById(parentProcessId);
								if (null != BrowserProcess && Native.IsWindow(BrowserProcess.MainWindowHandle)) {
									// Suppose the parent's name equals the first table string or
									// contains the second. Then only a log line is written and no
									// owner is set, so the name-based search below runs. Any other
									// parent with a live main window becomes the owner. A name
									// matching 169910 also switches the mode to Edge.
									if (StringTable.GetString2(169576).Equals(BrowserProcess.ProcessName, StringComparison.OrdinalIgnoreCase))
										Logger.Log(string.Format(StringTable.GetString2(169593), BrowserProcess.Id), Logger.Verbosity.INFO);
									else if (BrowserProcess.ProcessName.Contains(StringTable.GetString2(169700)))
										Logger.Log(string.Format(StringTable.GetString2(169713), BrowserProcess.Id), Logger.Verbosity.INFO);
									else {
										parent = new WindowWrapper(BrowserProcess.MainWindowHandle);
										Logger.Log(string.Format(StringTable.GetString2(169830), BrowserProcess.Id, BrowserProcess.ProcessName), Logger.Verbosity.INFO);
										if (StringTable.GetString2(169897).Equals(BrowserProcess.ProcessName, StringComparison.OrdinalIgnoreCase))
											Util.GetChromeVersion();
										else if (StringTable.GetString2(169910).Equals(BrowserProcess.ProcessName, StringComparison.OrdinalIgnoreCase)) {
											var version = Util.GetMSEdgeVersion();
											mode = NativeMessagingForm.Mode.EDGE_NATIVE_MESSAGING;
										}
									}
								}
							}

							// Fallback search. The first process with the name used for the Chrome
							// version check that has a live main window becomes the owner. Only if
							// none is found are processes with the Edge name tried, and a hit
							// there also switches the mode to Edge.
							if (null == parent) {
								foreach (var pc in System.Diagnostics.Process.GetProcessesByName(StringTable.GetString2(169897))) {
									if (pc.MainWindowHandle != IntPtr.Zero) {
										BrowserProcess = pc;
										if (null != BrowserProcess && Native.IsWindow(BrowserProcess.MainWindowHandle)) {
											Logger.Log(string.Format(StringTable.GetString2(169923), BrowserProcess.Id, BrowserProcess.MainWindowTitle), Logger.Verbosity.INFO);
											parent = new WindowWrapper(BrowserProcess.MainWindowHandle);
											Util.GetChromeVersion();
											break;
										}
									}
								}
								if (null == parent) {
									Logger.Log(StringTable.GetString2(169996), Logger.Verbosity.INFO);
									foreach (var pc in System.Diagnostics.Process.GetProcessesByName(StringTable.GetString2(169910))) {
										if (pc.MainWindowHandle != IntPtr.Zero) {
											BrowserProcess = pc;
											if (null != BrowserProcess && Native.IsWindow(BrowserProcess.MainWindowHandle)) {
												Logger.Log(string.Format(StringTable.GetString2(170158), BrowserProcess.Id, BrowserProcess.MainWindowTitle), Logger.Verbosity.INFO);
												parent = new WindowWrapper(BrowserProcess.MainWindowHandle);
												mode = NativeMessagingForm.Mode.EDGE_NATIVE_MESSAGING;
												break;
											}
										}
									}
								}
							}
							// With no owner found, the form still runs, with a null parent.
							if (null == parent) {
								Logger.Log(StringTable.GetString2(170227), Logger.Verbosity.INFO);
							}

							// Set before Application.Run so that the form and the core code see a
							// browser invocation from the start.
							QuameLor.Core.Common.SetInvokedByBrowser();
							Logger.Log(StringTable.GetString2(170409) + mode + StringTable.GetString2(170432), Logger.Verbosity.INFO);
							Application.Run(new NativeMessagingForm(mode, args, parent, query));
						}
						else {
							// Here the detection call itself returns the browser process. It
							// becomes the owner only if its main window handle is still a window.
							if (QuameLor.Core.Util.IsFirefoxNativeMessagingExtension(args, ProcId, out System.Diagnostics.Process process)) {
								Logger.Log(StringTable.GetString2(170443), Logger.Verbosity.INFO);
								if (null != process && Native.IsWindow(process.MainWindowHandle)) {
									Logger.Log(string.Format(StringTable.GetString2(170534), process.Id, process.MainWindowTitle), Logger.Verbosity.INFO);
									parent = new WindowWrapper(process.MainWindowHandle);
								}
								else
									Logger.Log(StringTable.GetString2(170589), Logger.Verbosity.INFO);
								QuameLor.Core.Common.SetInvokedByBrowser();
								Application.Run(new NativeMessagingForm(NativeMessagingForm.Mode.FIREFOX_NATIVE_MESSAGING, args, parent, null));
							}
							else {
								if (QuameLor.Core.Util.IsEdgeNativeMessagingExtension(args, out System.Diagnostics.Process procEdge)) {
									Logger.Log(StringTable.GetString2(170729), Logger.Verbosity.INFO);
									if (null != procEdge && Native.IsWindow(procEdge.MainWindowHandle)) {
										parent = new WindowWrapper(procEdge.MainWindowHandle);
										Logger.Log(StringTable.GetString2(170820) + procEdge.Id + StringTable.GetString2(2623), Logger.Verbosity.INFO);
									}
									else
										Logger.Log(StringTable.GetString2(170843), Logger.Verbosity.INFO);
									QuameLor.Core.Common.SetInvokedByBrowser();
									Application.Run(new NativeMessagingForm(NativeMessagingForm.Mode.EDGE_NATIVE_MESSAGING, args, parent, null));
								}
								else if (QuameLor.Core.Util.IsCUS(args)) {
									// Unlike the Chromium branch, there is no search by process
									// name. The owner can only come from the parent process.
									Logger.Log(StringTable.GetString2(170960), Logger.Verbosity.INFO);
									var parentProcessId = Util.GetParentProcessPid(ProcId);
									if (parentProcessId > 0) {
										BrowserProcess = System.Diagnostics.Process.GetProcessById(parentProcessId);
										if (null != BrowserProcess && Native.IsWindow(BrowserProcess.MainWindowHandle)) {
											if (StringTable.GetString2(169576).Equals(BrowserProcess.ProcessName, StringComparison.OrdinalIgnoreCase))
												Logger.Log(StringTable.GetString2(171001), Logger.Verbosity.INFO);
											else if (BrowserProcess.ProcessName.Contains(StringTable.GetString2(169700)))
												Logger.Log(StringTable.GetString2(171098), Logger.Verbosity.INFO);
											else
												parent = new WindowWrapper(BrowserProcess.MainWindowHandle);
										}
										else
											Logger.Log(StringTable.GetString2(171205), Logger.Verbosity.INFO);
									}

									// StringOrDefault replaces a missing process or a null or
									// whitespace window title with a table string, so the log line
									// always has a value.
									Logger.Log(string.Format(StringTable.GetString2(171389), parentProcessId, QuameLor.Core.Util.StringOrDefault(BrowserProcess?.MainWindowTitle, StringTable.GetString2(171442), QuameLor.Core.Util.EInputStringEmptiness.NullOrWhiteSpace)), Logger.Verbosity.INFO);
									// If the first argument parses as an Outlook task, a signing
									// window runs with empty arguments and the parsed task.
									// Returning here still runs the finally cleanup.
									if (OutlookTask.TryParse(args[0], out ee)) {
										Logger.Log(StringTable.GetString2(171461), Logger.Verbosity.INFO);
										QuameLor.Core.Common.SetInvokedByOutlookAddIn();
										Run(new string[] { }, ee);
										return;
									}

									// Marked as a browser invocation only on the path that is not
									// an Outlook task.
									QuameLor.Core.Common.SetInvokedByBrowser();
									// A Web API task of the link runs in a signing window.
									QuameLor.Core.Callbacks.OnWebAPITask = SigningForm.RunWebApiTask;
									Application.Run(new NativeMessagingForm(NativeMessagingForm.Mode.CUS, args, parent, null));
								}
								else
									Run(args);
							}
						}
					}
				}
				else {
					Run(args);
				}
				// Returning from inside try still runs the finally block.
				return;
			}
			catch (Exception ex) {
				// The full exception is logged. The dialog shows the message in its text and the
				// full ToString as details.
				Logger.Log(StringTable.GetString2(171504) + ex.ToString(), Logger.Verbosity.INFO);
				var msg = String.Format(ErrorMessages2.Error_Application_Exception, ex.Message);
				QuameLor.Core.DetailedMessageDlg dlg = new QuameLor.Core.DetailedMessageDlg(msg, ErrorMessages2.Error, ex.ToString(), QuameLor.Core.DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error);
				dlg.ShowDialog();
			}
			finally {
				// The mutex is released only if it was created without an exception and a handle
				// was returned.
				if (false == mutexFailed && mutexHandle != System.IntPtr.Zero) {
					try {
						Logger.Log(StringTable.GetString2(171567), Logger.Verbosity.INFO);
						bool result = NativeHandles.ReleaseInstanceMutex(mutexHandle);
					}
					catch (Exception exx) {
						Logger.Log(StringTable.GetString2(171592) + exx.ToString(), Logger.Verbosity.INFO);
					}
				}
				// Runs on every exit from the try, including the Outlook return and exceptions
				// caught above.
				Util.DeleteTempFolder();
				AppSettings.Cleanup();
				Logger.Log(StringTable.GetString2(171619), Logger.Verbosity.INFO);
				Logger.Log(StringTable.GetString2(171656), Logger.Verbosity.INFO);
			}
		}
		[System.Security.SecurityCritical]
		[HandleProcessCorruptedStateExceptions]
		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
			// ExceptionObject need not be an Exception. In that case ex is null,
			// LogUnhandledException receives null, and a fallback table string is logged instead.
			var ex = e.ExceptionObject as Exception;
			EventLogger.LogUnhandledException(ex);
			Logger.Log(StringTable.GetString2(171826) + (ex?.ToString() ?? StringTable.GetString2(171883)), Logger.Verbosity.INFO);
		}
		/// <summary>
		/// If the window already exists, only its text is updated, and only for non-empty text.
		/// Otherwise the window is created on a new background STA thread with its own message
		/// loop. The caller blocks until the window handle exists or the thread has failed.
		/// </summary>
		public static void ShowStatusWindow(string text = null) {
			if (null != statusWindow) {
				if (!string.IsNullOrEmpty(text))
					SetStatusText(text);
				return;
			}
			try {
				var ready = new ManualResetEvent(false);
				var th = new Thread(() => {
					try {
						Logger.Log(StringTable.GetString2(401599), Logger.Verbosity.INFO);
						statusWindow = new MessageWindow();
						// Waiting for the handle ensures that Invoke in SetStatusText and
						// CloseStatusWindow has a handle to marshal to.
						statusWindow.HandleCreated += (s, e) => ready.Set();
						statusWindow.SetMessage(text);
						Application.Run(statusWindow);
					}
					catch (Exception ex) {
						Logger.Log(StringTable.GetString2(171926) + ex.ToString(), Logger.Verbosity.INFO);
					}
					finally {
						// Set here as well, so ready.WaitOne below returns even if window creation
						// throws.
						ready.Set();
					}
				}) {
					// A background thread does not keep the process alive after the main form
					// closes.
					IsBackground = true
				};
				// The apartment state must be set before Start.
				th.SetApartmentState(ApartmentState.STA);
				th.Start();
				ready.WaitOne();
			}
			catch (Exception ex) {
				Logger.Log(StringTable.GetString2(171926) + ex.ToString(), Logger.Verbosity.INFO);
			}
		}
		public static void CloseStatusWindow() {
			try {
				if (null != statusWindow) {
					Logger.Log(StringTable.GetString2(171997), Logger.Verbosity.INFO);
					// Close runs on the window's own thread, which ends Application.Run there and
					// lets that thread finish. Clearing the field afterwards lets the next
					// ShowStatusWindow create a new window.
					var res = statusWindow.Invoke(new MethodInvoker(statusWindow.Close));
					statusWindow = null;
				}
			}
			catch (Exception ex) {
				Logger.Log(StringTable.GetString2(172038) + ex.Message, Logger.Verbosity.INFO);
			}
		}
		public static void SetStatusText(string text) {
			try {
				// Copied to a local so the null check and the Invoke call use the same reference.
				// Invoke blocks until the message has been set on the window's thread.
				var window = statusWindow;
				if (null != window) {
					var res = window.Invoke(new MethodInvoker(() => statusWindow.SetMessage(text)));
				}
			}
			catch (Exception ex) {
				Logger.Log(StringTable.GetString2(172103) + ex.Message, Logger.Verbosity.INFO);
			}
		}
		/// <summary>
		/// Returns false only when the forced name is not a valid culture, and true when nothing is
		/// forced, the language already matches, or the change took effect. Only CurrentUICulture
		/// of this thread is checked and changed, so number and date formatting stay as they were.
		/// </summary>
		private static bool ApplyForcedUiLanguage() {
			Logger.Log(StringTable.GetString2(172166), Logger.Verbosity.INFO);
			// Balanced by Unindent in the finally block, so every return path restores the log
			// indentation.
			Logger.Indent(1);
			try {
				// Null means no language is forced.
				string forceUiLang = RegistrySettings.GetForceUILangValue(eCallingApp.Signer);
				if (forceUiLang == null) {
					return true;
				}

				// Only two-letter names are compared. For example, a forced value "en" matches a
				// current culture of "en-US" and changes nothing, while a forced "en-US" does not
				// match and is applied.
				string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
				if (forceUiLang.Equals(lang, StringComparison.OrdinalIgnoreCase)) {
					Logger.Log(StringTable.GetString2(172237), Logger.Verbosity.INFO);
				}
				else {
					// Change the language...
					try {
						// CultureInfo throws for an unknown name, which ends in the catch below
						// and returns false.
						System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(forceUiLang);
						Logger.Log(StringTable.GetString2(172318) + forceUiLang, Logger.Verbosity.INFO);
						try {
							ResourceManager rm = new ResourceManager(typeof(ErrorMessages2));
							// With tryParents false, a null result means there are no resources
							// for exactly this culture. That case is only logged, and the new
							// culture stays in effect.
							if (rm.GetResourceSet(System.Threading.Thread.CurrentThread.CurrentUICulture, true, false) == null) {
								Logger.Log(StringTable.GetString2(172375), Logger.Verbosity.INFO);
							}
							rm.ReleaseAllResources();
						}
						catch (Exception) {
						}
					}
					catch (Exception ex) {
						Logger.Log(StringTable.GetString2(172517) + ex.ToString(), Logger.Verbosity.INFO);
						return false;
					}
				}
				return true;
			}
			finally {
				Logger.Unindent(1);
				Logger.Log(StringTable.GetString2(172590), Logger.Verbosity.INFO);
			}
		}
		internal static System.IO.Stream GetEmbeddedResource(string name) {
			// The resource name is a fixed table prefix plus name. GetManifestResourceStream
			// returns null when no resource has that name.
			return Assembly.GetExecutingAssembly().GetManifestResourceStream(StringTable.GetString2(172657) + name);
		}
		/// <summary>
		/// task is null for a plain start and holds the parsed OutlookTask on the Outlook path. If
		/// the runtime check fails, no form is shown. The user may open a link from the table, and
		/// either way the method returns.
		/// </summary>
		private static void Run(string[] args, object task = null) {
			if (!RuntimeChecker.IsRuntimeInstalled()) {
				if (Util.ShowMessage(null, ErrorMessages2.Error_MSVCRuntime_Missing, ErrorMessages2.Error, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes) {
					QuameLor.Core.Util.OpenLink(null, StringTable.GetString2(172686));
				}
				return;
			}

			Application.Run(new SigningForm(args, task));
		}
	}
}
