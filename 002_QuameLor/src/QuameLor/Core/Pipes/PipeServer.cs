/*
 * Serves requests over a named pipe on one background thread, one client at a time.
 * StartOnBackground creates the pipe, then loops: it waits for a client or for the dispose event,
 * reads one message as UTF-8 text and decrypts it if Encrypt is set. It passes the text and the
 * client's process id to the OnCommandReceived handler and writes back the response, encrypted if
 * Encrypt is set, or a single zero byte. After each message, the flags set by DisposeAfterResponse
 * and DisconnectAfterResponse decide whether to keep reading, wait for a new client or dispose.
 * Terminate, the first-request timer and the loop all end through mRetire, mDisposeRequestedEvent
 * and Dispose, which raises OnDisposed.
 */
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace QuameLor.Core.Pipes
{
	using Encoding = System.Text.Encoding; // QuameLor.Core.Encoding is a namespace
	/// <summary>
	/// Named pipe server that serves one client at a time in message mode, on its own background
	/// thread. Where message mode is not supported (Mono on Linux), the pipe is in byte mode and
	/// each message is sent after its length (see WriteMessage).
	/// </summary>
	public class PipeServer
	{
		private const int OUT_BUFFER_SIZE = 256;

		protected readonly string mPipeName;

		/// <summary>
		/// Set by DisposeAfterResponse and Terminate; once set, the loop disposes after the current
		/// message instead of waiting for another client, and the worker's catch block stays
		/// silent.
		/// </summary>
		private bool mRetire = false;

		/// <summary>
		/// One-shot: the loop drops the current client after its next message and clears the flag
		/// again.
		/// </summary>
		private bool mDisconnectAfterResponse = false;

		private Thread mWaitingForConnectionThread;

		private NamedPipeServerStream mNPServer;

		private bool mQuietOnError = false;

		/// <summary>
		/// True after the fallback to byte mode; then both reads and writes use the 4-byte length
		/// prefix.
		/// </summary>
		private bool mFramed = false;

		/// <summary>
		/// Values up to 0.001 seconds mean no first-request timeout.
		/// </summary>
		private double mMaxSecondsToWaitForFirstRequest = 0;

		/// <summary>
		/// Read and increased with Interlocked because the timer's Elapsed handler checks it from
		/// another thread.
		/// </summary>
		private long mRequestCounter = 0;

		private CommandReceivedHandler mCommandReceivedListener = null;

		private PipeServerDisposedListener mDisposedListener = null;

		/// <summary>
		/// When true, requests are decrypted and responses encrypted with the Util AES
		/// compound-string helpers.
		/// </summary>
		public bool Encrypt = false;

		/// <summary>
		/// Signalled by Terminate; it wakes the connection wait so the worker thread returns.
		/// </summary>
		private readonly ManualResetEvent mDisposeRequestedEvent = new ManualResetEvent(false);

		private readonly string mType = string.Empty;

		/// <summary>
		/// The accessors swap the delegate in with a compare-and-swap loop, retrying when another
		/// thread changed the field between the read and the exchange, so concurrent subscriptions
		/// are not lost.
		/// </summary>
		public event CommandReceivedHandler OnCommandReceived
		{
			add
			{
				CommandReceivedHandler snapshot = mCommandReceivedListener;
				CommandReceivedHandler comparand;
				do
				{
					comparand = snapshot;
					CommandReceivedHandler value2 = (CommandReceivedHandler)Delegate.Combine(comparand, value);
					snapshot = Interlocked.CompareExchange(ref mCommandReceivedListener, value2, comparand);
				}
				while ((object)snapshot != comparand);
			}
			remove
			{
				CommandReceivedHandler snapshot = mCommandReceivedListener;
				CommandReceivedHandler comparand;
				do
				{
					comparand = snapshot;
					CommandReceivedHandler value2 = (CommandReceivedHandler)Delegate.Remove(comparand, value);
					snapshot = Interlocked.CompareExchange(ref mCommandReceivedListener, value2, comparand);
				}
				while ((object)snapshot != comparand);
			}
		}

		/// <summary>
		/// Same compare-and-swap accessors as OnCommandReceived; raised by Dispose.
		/// </summary>
		public event PipeServerDisposedListener OnDisposed
		{
			add
			{
				PipeServerDisposedListener snapshot = mDisposedListener;
				PipeServerDisposedListener comparand;
				do
				{
					comparand = snapshot;
					PipeServerDisposedListener value2 = (PipeServerDisposedListener)Delegate.Combine(comparand, value);
					snapshot = Interlocked.CompareExchange(ref mDisposedListener, value2, comparand);
				}
				while ((object)snapshot != comparand);
			}
			remove
			{
				PipeServerDisposedListener snapshot = mDisposedListener;
				PipeServerDisposedListener comparand;
				do
				{
					comparand = snapshot;
					PipeServerDisposedListener value2 = (PipeServerDisposedListener)Delegate.Remove(comparand, value);
					snapshot = Interlocked.CompareExchange(ref mDisposedListener, value2, comparand);
				}
				while ((object)snapshot != comparand);
			}
		}

		public PipeServer(string pipeName, string type)
		{
			Logger.Log(GetType().Name + ".constructor: type = " + type, Logger.Verbosity.DEFAULT);
			Util.CheckInitialized();
			mPipeName = pipeName;
			mType = type;
		}

		public void DisposeAfterResponse()
		{
			Logger.Log(GetType().Name + ".DisposeAfterResponse(): Retiring server " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
			mRetire = true;
		}

		public void DisconnectAfterResponse()
		{
			Logger.Log(GetType().Name + ".DisconnectAfterResponse(): Disconnecting server " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
			mDisconnectAfterResponse = true;
		}

		/// <summary>
		/// Returns at once; all pipe work runs on a new thread. A positive
		/// maxSecondsToWaitForFirstRequest calls Terminate if no request has been counted when the
		/// timer fires, and quietOnError suppresses the error dialog.
		/// </summary>
		public void StartOnBackground(bool quietOnError = false, double maxSecondsToWaitForFirstRequest = 0)
		{
			mQuietOnError = quietOnError;
			mMaxSecondsToWaitForFirstRequest = maxSecondsToWaitForFirstRequest;
			ThreadStart ts = async delegate
			{
				// One decoder serves all chunks, so a UTF-8 character split between two 256-byte
				// reads still decodes whole; it is reset after each message.
				Decoder decoder = Encoding.UTF8.GetDecoder();
				byte[] buffer = new byte[256];
				char[] chars = new char[256];
				int bytesRead = 0;
				StringBuilder sb = new StringBuilder();
				Logger.Log(GetType().Name + ".Run() started for " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
				try
				{
					// Grants read/write to the current user's account and denies all access to
					// network logons.
					PipeSecurity security = new PipeSecurity();
					try
					{
						SecurityIdentifier identity;
						using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent())
						{
							identity = currentIdentity.User;
						}
						PipeAccessRule rule = new PipeAccessRule(identity, PipeAccessRights.ReadWrite, AccessControlType.Allow);
						security.AddAccessRule(rule);
						SecurityIdentifier network = new SecurityIdentifier(WellKnownSidType.NetworkSid, null);
						security.AddAccessRule(new PipeAccessRule(network, PipeAccessRights.FullControl, AccessControlType.Deny));
					}
					catch (NotImplementedException)
					{
						// Mono has no Windows account of the current user, so the pipe is made
						// without a PipeSecurity.
						security = null;
					}
					try
					{
						// One instance at most, hence one client at a time; asynchronous so the
						// connection wait can be combined with the dispose event.
						mNPServer = new NamedPipeServerStream(mPipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous, 2048, 2048, security);
					}
					catch (PlatformNotSupportedException)
					{
						// No message mode here (Mono on Linux, which takes no PipeSecurity either):
						// byte mode, with each message framed by its length.
						mFramed = true;
						mNPServer = new NamedPipeServerStream(mPipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 2048, 2048, null);
					}
					// In byte mode (Mono on Linux) the pipe is no Windows named pipe, so it has no
					// handle state to set.
					if (!mFramed)
					{
						Native.NPSetHandleState(mNPServer.SafePipeHandle);
					}
					// Example: 5 seconds gives a 5000 ms interval.
					if (mMaxSecondsToWaitForFirstRequest > 0.001)
					{
						System.Timers.Timer timer = new System.Timers.Timer(mMaxSecondsToWaitForFirstRequest * 1000.0)
						{
							AutoReset = true
						};
						timer.Elapsed += delegate (object sender, ElapsedEventArgs e)
						{
							// AutoReset keeps the timer firing each interval; once a request was
							// counted, every tick does nothing.
							if (Interlocked.Read(ref mRequestCounter) == 0L)
							{
								Logger.Log("DEBUG: Disposing on first request timeout.", Logger.Verbosity.DEFAULT);
								Terminate();
								timer?.Stop();
							}
						};
						timer.Start();
					}
					while (true)
					{
						IAsyncResult task = mNPServer.BeginWaitForConnection(null, null);
						// WaitAny returns the index of the signalled handle: 0 means a client
						// connected, 1 means Terminate asked to stop.
						if (WaitHandle.WaitAny(new WaitHandle[2] { task.AsyncWaitHandle, mDisposeRequestedEvent }) == 1)
						{
							Logger.Log(GetType().Name + ".Run() exited because mDisposeRequestedEvent was signalled for " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
							return;
						}
						mNPServer.EndWaitForConnection(task);
						// 0 when the native lookup fails or throws.
						uint clientProcessID = GetNamedPipeClientProcID();
						// 0 when the lookup failed; Mono has no process 0 to look up.
						Process clientProc = (clientProcessID != 0) ? Process.GetProcessById((int)clientProcessID) : null;
						Logger.Log(string.Format("DEBUG: Client connected: pid = {0}/{1} for {2} ({3}).", clientProcessID, Util.StringValueOrNullStr(clientProc?.ProcessName), GetType().Name, GetTypeStr()), Logger.Verbosity.DEFAULT);
						while (true)
						{
							// Reads chunks until the message is complete. A zero-byte read means
							// the client closed its end. In byte mode the message's length comes
							// first, and no more than that is read, so the next message stays in
							// the pipe.
							int remaining = mFramed ? ReadMessageLength(mNPServer) : 0;
							do
							{
								bytesRead = mFramed ? ReadFramed(mNPServer, buffer, 0, Math.Min(remaining, 256)) : mNPServer.Read(buffer, 0, 256);
								if (bytesRead > 0)
								{
									int charCount = decoder.GetCharCount(buffer, 0, bytesRead);
									decoder.GetChars(buffer, 0, bytesRead, chars, 0);
									sb.Append(chars, 0, charCount);
								}
								remaining -= bytesRead;
							}
							while (bytesRead > 0 && (mFramed ? remaining > 0 : !mNPServer.IsMessageComplete));
							decoder.Reset();
							// Handled only when the last read returned data and a handler is
							// subscribed; a zero read means the client left and goes straight to
							// the disconnect.
							if (bytesRead > 0 && mCommandReceivedListener != null)
							{
								// Counted before the handler runs, so the first-request timer sees
								// the request even while it is processed.
								Interlocked.Increment(ref mRequestCounter);
								string request = sb.ToString();
								if (Encrypt)
								{
									request = Encoding.UTF8.GetString(Util.DecryptAESCompoundStringWithVersionDetection(request, canReencrypt: true, out var _));
									Logger.DebugLog("Decrypted request: " + request);
								}
								// With several handlers subscribed, invoking the multicast
								// delegate yields only the last handler's task.
								string resp = await mCommandReceivedListener(request, clientProcessID);
								if (!string.IsNullOrEmpty(resp))
								{
									if (Encrypt)
									{
										// Next(150) gives 0 to 149, so 2 to 151 padding blocks,
										// which varies the encrypted length.
										int paddingBlocks = 2 + new Random().Next(150);
										resp = Util.EncryptAESToCompoundString(Encoding.UTF8.GetBytes(resp), paddingBlocks, out var _);
										Logger.DebugLog("Encrypted response: " + resp);
									}
									else
									{
										Logger.DebugLog("response=" + resp);
									}
									byte[] respBytes = Encoding.UTF8.GetBytes(resp);
									try
									{
										WriteMessage(mNPServer, respBytes, mFramed);
									}
									catch (Exception ex2)
									{
										Logger.Log("PipeServer.Run() mNPServer.Write() Error: " + ex2.GetType().Name + ": " + ex2.Message, Logger.Verbosity.DEFAULT);
									}
								}
								else
								{
									try
									{
										// A null or empty response is still answered, with one
										// zero byte; write errors here are ignored.
										WriteMessage(mNPServer, new byte[1], mFramed);
									}
									catch (Exception)
									{
									}
								}
							}
							// Cleared even when the message was not handled, so it cannot leak
							// into the next one.
							sb.Clear();
							// Retire leaves the read loop and later disposes; a disconnect request
							// leaves it once; otherwise reading from the same client goes on
							// unless the last read returned zero.
							if (mRetire)
							{
								Logger.Log(GetType().Name + ".Run() dispose requested for " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
							}
							else if (mDisconnectAfterResponse)
							{
								Logger.Log(GetType().Name + ".Run() disconnect requested for " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
								mDisconnectAfterResponse = false;
							}
							else if (bytesRead != 0)
							{
								continue;
							}
							break;
						}
						mNPServer?.Disconnect();
						if (mNPServer != null)
						{
							Logger.Log($"DEBUG: {GetType().Name}.Run() disconnected for {GetTypeStr()}: clientProcessID={clientProcessID}.", Logger.Verbosity.DEFAULT);
						}
						// Without retirement the outer loop waits for the next client on the same
						// pipe instance.
						if (!mRetire)
						{
							continue;
						}
						Dispose();
						break;
					}
				}
				catch (Exception ex)
				{
					// Errors after retirement, for example from the pipe Terminate disposed, are
					// ignored; others are logged and, unless quietOnError, shown with details
					// open.
					if (!mRetire)
					{
						Logger.Log($"{GetType().Name}.Run() error: {GetTypeStr()}: {ex}", Logger.Verbosity.DEFAULT);
						if (!mQuietOnError)
						{
							new DetailedMessageDlg(Resources.Error_Quadavik_Start, Resources.Error, ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Hand).ShowDialog(null, openDetails: true);
						}
					}
				}
			};
			mWaitingForConnectionThread = new Thread(ts);
			mWaitingForConnectionThread.SetApartmentState(ApartmentState.STA);
			mWaitingForConnectionThread.IsBackground = true;
			mWaitingForConnectionThread.Start();
		}

		/// <summary>
		/// Callable from any thread; drops a connected client, wakes and aborts the worker and
		/// disposes the pipe, logging any exception instead of throwing it.
		/// </summary>
		public void Terminate()
		{
			try
			{
				if (mNPServer != null)
				{
					if (mNPServer.IsConnected)
					{
						Logger.Log(GetType().Name + ".Terminate() disconnect from client pipe for " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
						mNPServer?.Disconnect();
					}
				}
				// Set before signalling and aborting, so the worker's catch block treats the
				// resulting errors as expected.
				mRetire = true;
				Logger.Log(GetType().Name + ".Terminate() signaling mDisposeRequestedEvent for " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
				mDisposeRequestedEvent?.Set();
				mWaitingForConnectionThread?.Abort();
				Dispose();
			}
			catch (Exception ex)
			{
				Logger.Log(string.Format("{0}.Terminate() error: {1}: {2}", GetType().Name, GetTypeStr(), ex), Logger.Verbosity.DEFAULT);
			}
		}

		/// <summary>
		/// Does nothing when no pipe was created yet.
		/// </summary>
		public void Dispose()
		{
			if (mNPServer != null)
			{
				Logger.Log(GetType().Name + ".Dispose() for " + GetTypeStr() + ".", Logger.Verbosity.DEFAULT);
				mNPServer.Dispose();
				mDisposedListener?.Invoke();
			}
		}

		public string GetTypeStr()
		{
			return mType;
		}

		/// <summary>
		/// Asks the OS through Native for the process id of the connected client; 0 when there is
		/// no pipe, the call fails or it throws.
		/// </summary>
		public uint GetNamedPipeClientProcID()
		{
			try
			{
				if (mNPServer != null && Native.GetNamedPipeClientProcessId(mNPServer.SafePipeHandle.DangerousGetHandle(), out var procID))
				{
					return procID;
				}
			}
			catch (Exception)
			{
			}
			return 0u;
		}

		/// <summary>
		/// Writes one message. In byte mode (framed) its length goes first as 4 bytes, so the reader
		/// knows where the message ends.
		/// </summary>
		internal static void WriteMessage(PipeStream pipe, byte[] bytes, bool framed)
		{
			if (framed)
			{
				// Example: a 5-byte message goes out as 4 length bytes in machine byte order, then
				// 5 bytes, 9 in all.
				pipe.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
			}
			pipe.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Reads the 4-byte length that WriteMessage puts before a message in byte mode; 0 when the
		/// other end has closed the pipe.
		/// </summary>
		internal static int ReadMessageLength(PipeStream pipe)
		{
			byte[] length = new byte[4];
			// Loops because a byte-mode read can return fewer than the 4 bytes asked for.
			for (int read = 0; read < 4;)
			{
				int n = ReadFramed(pipe, length, read, 4 - read);
				if (n == 0)
				{
					// A close partway through the length also yields 0, which the read loop treats
					// as a departed client.
					return 0;
				}
				read += n;
			}
			return BitConverter.ToInt32(length, 0);
		}

		/// <summary>
		/// Reads up to count bytes in byte mode; 0 when the other end has closed the pipe, also when
		/// it closed with a reply unread, which resets the connection there (a broken pipe reads 0
		/// on Windows too).
		/// </summary>
		internal static int ReadFramed(PipeStream pipe, byte[] buffer, int offset, int count)
		{
			try
			{
				// A count of 0 reads nothing, so a length of 0 from ReadMessageLength ends the
				// read loop as a closed client.
				return (count > 0) ? pipe.Read(buffer, offset, count) : 0;
			}
			catch (System.IO.IOException)
			{
				return 0;
			}
		}

		/// <summary>
		/// True only for OK, ERROR or UNSUPPORTED; TIMEOUT, any other string and null give false.
		/// </summary>
		public static bool IsFailure(string respStr)
		{
			if (!ResponseStrings.OK.Equals(respStr) && !ResponseStrings.ERROR.Equals(respStr))
			{
				return ResponseStrings.UNSUPPORTED.Equals(respStr);
			}
			return true;
		}

		public static class ResponseStrings
		{
			public const string OK = "OK";

			public const string ERROR = "ERROR";

			public const string TIMEOUT = "TIMEOUT";

			public const string UNSUPPORTED = "UNSUPPORTED";
		}

		/// <summary>
		/// Receives the request text and the client's process id, 0 if unknown, and returns the
		/// response; null or empty makes the server send one zero byte.
		/// </summary>
		public delegate Task<string> CommandReceivedHandler(string command, uint clientProcessId);

		public delegate void PipeServerDisposedListener();
	}
}
