using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Dalvavia
{
	/// <summary>
	/// Wraps Process information related to executing worker process instance
	/// </summary>
	public class WorkerProcessInfo
	{
		/// <summary>
		/// Chunk size for WriteStream. Chunks go out back to back with no per-chunk header, so only
		/// the length line sent first frames the data.
		/// </summary>
		private static int BuffSize=32767;  // 32kB exactly might confuse the signature parsing algorithm

		public int UsageCount=0;   // not currently used by Signer (no need)

		public bool IgnoreUnexpectedLines=false;

		private const string LOG_BEGIN = "WorkerProcessInfo::";

		/// <summary>
		/// ReadLine will return null on EOF (otherwise an empty string is returned)
		/// </summary>
		public bool ReadNullOnEOF=false;

		/// <summary>
		/// Gets or sets the process on sign-602.exe
		/// </summary>
		public Process Process = null;
		/// <summary>
		/// A null field makes the matching property fall back to the process's redirected stream.
		/// Setting a stream overrides that.
		/// </summary>
		protected Stream _stdIn=null;
		protected Stream _stdOut=null;
		protected Stream _stdErr=null;

		/// <summary>
		/// If 'true' it causes lots of debug logging information
		/// </summary>
		public bool ExtLogging;

		/// <summary>
		/// Gets or sets the process input stream
		/// </summary>
		public virtual Stream stdIn
		{
			// The fallback needs Process set and started with the stream redirected, or it throws.
			get { return _stdIn!=null ? _stdIn : this.Process.StandardInput.BaseStream; }
			set { _stdIn=value; }
		}

		/// <summary>
		/// Gets or sets the process output stream
		/// </summary>
		public virtual Stream stdOut {
			get { return _stdOut!=null ? _stdOut : this.Process.StandardOutput.BaseStream; }
			set { _stdOut=value; }
		}

		/// <summary>
		/// Gets or sets the process error stream
		/// </summary>
		public virtual Stream stdErr {
			get { return _stdErr!=null ? _stdErr : this.Process.StandardError.BaseStream; }
			set { _stdErr=value; }
		}

		/// <summary>
		/// Extended log (if ExtLogging)
		/// </summary>
		protected void LogEx(string format, params object[] args)
		{
			if(this.ExtLogging)
				Utils.Log(format, args);
		}

		/// <summary>
		/// Set to WaitingForCommand after a watchdog kill and to WaitingForExit by KillProcess.
		/// </summary>
		public WorkerProcessStatus Status = WorkerProcessStatus.WaitingForCommand;

		private string DumpFile="";   // allows logging the exact inputs to CAdE RT library (eID sign) 

		/// <summary>
		/// With DumpWPInput on and a log directory set, everything written to stdin is also copied
		/// to WP_input.bin. The old file is deleted first. An empty DumpFile means no dumping.
		/// </summary>
		public WorkerProcessInfo()
		{
			if(Configuration.GetBool("DumpWPInput", false, true))
			{
				this.DumpFile=(Utils.LogDir=="" ? "" : Utils.LogDir+"WP_input.bin");
				Utils.Log("WorkerProcessInfo::WorkerProcessInfo - dumping input to {0}", this.DumpFile);
				try { if(this.DumpFile!="") File.Delete(this.DumpFile); } catch {}
				return;
			}
			
			Utils.Log("WorkerProcessInfo::WorkerProcessInfo - input dumping disabled");
		}

		/// <summary>
		/// Sends command to the worker process and ensures each line is sent as a single packet
		/// (see comments concerning -proxy param usage in the worker process source code)
		/// </summary>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void WriteCommand(string format, params object[] args)
		{
			// CR and LF are stripped so the command stays one line. It is passed as an argument so
			// braces in it are not read as format items.
			string line=string.Format(format, args).Replace("\r","").Replace("\n","");
			this.WriteString("{0}", line);
		}

		/// <summary>
		/// Sends command to the worker process
		/// </summary>
		public void WriteString(string format, params object[] args)
		{

			// The second |-separated field of sign commands is logged as ***. Only the log is
			// masked, not the data sent.
			string text=string.Format(format, args);
			if(text.Contains("sign|"))
			{
				string[] args0=text.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
				string masked="";
				for (int i=0; i<args0.Length; i++)
					masked+= (i==1 ? "***|" : args0[i]+"|");

				LogEx("{0}", "WorkerProcessInfo::>>> "+masked);
			}
			else if(text.Contains("pfxpass="))
			{
				// Everything from pfxpass= onward is left out of the log.
				LogEx("{0}", "WorkerProcessInfo::>>> "+text.Substring(0, text.IndexOf("pfxpass="))+"' + hidden password");
			}
			else
			{
				LogEx("WorkerProcessInfo::>>> "+format, args);
			}

			// Each command is UTF-8 ending in a single LF. With dumping it goes through
			// CopyStream, which is given both stdin and the dump path.
			if(DumpFile=="")
			{
				byte[] data=Encoding.UTF8.GetBytes(string.Format(format,args)+"\n");
				this.stdIn.Write(data, 0, data.Length);
				this.stdIn.Flush();
				return;
			}

			CopyStream cp=new CopyStream(this.stdIn, this.DumpFile);
			cp.WriteLine(format, args);
			cp.Flush();
		}

		/// <summary>
		/// Sends a buffer to the worker process' stdin (preceded by buffer size)
		/// Returns the number of bytes written
		/// </summary>
		public long WriteStream(Stream src)
		{
			// Framing is a decimal length line, then exactly that many raw bytes with no
			// terminator. A null or empty source sends just "0". A 70000-byte source sends "70000"
			// and then chunks of 32767, 32767 and 4466 bytes.
			Stream wr=(this.DumpFile=="" ? this.stdIn : new CopyStream(this.stdIn, this.DumpFile));

			long size=0;
			if(src==null||src.Length==0)
				WriteString("{0}", 0);
			else
			{
				WriteString("{0}", src.Length);

				byte[] buf=new byte[BuffSize];
				// Rewinds, so the whole stream is sent whatever its position. The source must be
				// seekable and report Length.
				src.Seek(0, SeekOrigin.Begin);
				int actual;
				while((actual=src.Read(buf, 0, BuffSize))>0)
				{
					LogEx("WorkerProcessInfo::>>> {0} Bytes", actual);
					if(this.DumpFile=="")
						wr.Write(buf, 0, actual);
					else
						((CopyStream)wr).Write(buf, 0, actual);
					// Counts payload bytes only, not the length line.
					size+=actual;
				}

				if(this.DumpFile=="")
					wr.Flush();
				else 
					((CopyStream)wr).Flush();
			}
			return size;
		}

		/// <summary>
		/// Sends a buffer to the worker process' stdin (preceded by buffer size)
		/// Returns the number of bytes written
		/// </summary>
		public long WriteByteArray(byte[] Data)
		{
			// A null array stays null so WriteStream sends "0".
			MemoryStream src=(Data==null ? null : new MemoryStream(Data));
			long size=WriteStream(src);
			if(src!=null) src.Close();
			return size;
		}

		/// <summary>
		/// Checks if the worker process responded with a valid header (else, it returns an error message)
		/// </summary>
		/// <param name="header"></param>
		/// <returns></returns>
		public virtual void CheckResponseError(string header)
		{
			Utils.Log("WorkerProcessInfo::CheckResponseError({0}) - START", header);
	
			// get group name:
			int gp=header.Trim().IndexOf(' ');
			string resp=(gp>0 ? header.Substring(0,gp) : header);
			int timeoutSec=Configuration.GetInt(resp+"_Timeout", 0);

			CheckResponseErrorParam p = new CheckResponseErrorParam();
			p.Header=header;

			if(timeoutSec==0)
			{
				CheckResponseError_internal(p);

				Utils.Log(Utils.LogLevels.Info, "WorkerProcessInfo::CheckResponseError_internal finished, Error = {0}, InternalError = {1}, ErrorMessage = '{2}'", p.Error, p.InternalError, p.ErrorMessage);
				if (p.Error!=0)
				{
					Utils.Log(Utils.LogLevels.Warning, "WorkerProcessInfo::Throwing WorkerProcessException...");
					throw new WorkerProcessException(p.ErrorMessage.Trim(), p.Error, p.InternalError);
				}

				Utils.Log("WorkerProcessInfo::CheckResponseError - END");
				return;
			}

			// With a timeout the read runs on its own thread, so a worker that never answers can
			// be killed.
			bool completed=false;
			try
			{
				Thread t=new Thread(new ParameterizedThreadStart(CheckResponseError_internal));
				Utils.Log("WorkerProcessInfo::Running CheckResponseError_internal in thread...");
				t.Start(p);
				completed = t.Join(timeoutSec*1000);
				Utils.Log("WorkerProcessInfo::Join({0}) returned {1}", timeoutSec*1000, completed);
				if(!completed)
				{
					Utils.Log("WorkerProcessInfo::Killing worker process #{0}", Process.Id);
					Process.Kill();
					this.Status=WorkerProcessStatus.WaitingForCommand;

					Utils.Log("WorkerProcessInfo::Aborting CheckResponseError_internal thread #{0}", t.ManagedThreadId);
					t.Abort();
					t.Join(1);

					Utils.Log("WorkerProcessInfo::Worker process cleaned up");
				}

				Utils.Log("WorkerProcessInfo::CheckResponseError_internal thread finished, Error = {0}, InternalError = {1}, ErrorMessage = '{2}'", p.Error, p.InternalError, p.ErrorMessage);
			}
			catch (Exception e)
			{
				Utils.Log(Utils.LogLevels.Error, "WorkerProcessInfo::Worker process watchdog exception: {0}", e.ToString());
				throw;
			}

			// A timeout surfaces as TimeoutException, not WorkerProcessException, so callers can
			// tell the two apart.
			if(!completed)
			{
				Utils.Log(Utils.LogLevels.Warning, "WorkerProcessInfo::Throwing TimeoutException...");
				throw new TimeoutException("Worker process timeout of "+timeoutSec+"s exceeded");
			}

			if (p.Error!=0)
			{
				Utils.Log(Utils.LogLevels.Warning, "WorkerProcessInfo::Throwing WorkerProcessException...");
				throw new WorkerProcessException(p.ErrorMessage.Trim(), p.Error, p.InternalError);
			}

			Utils.Log("WorkerProcessInfo::CheckResponseError - END");
		}

		/// <summary>
		/// Carries the header in and the parsed result out, possibly across threads. Error 0 is
		/// success, 1 marks any exception while reading or parsing, and -1 means the reply had no
		/// code field.
		/// </summary>
		internal class CheckResponseErrorParam {
			public string Header="";
			public int Error=0;
			public int InternalError=0;
			public string ErrorMessage="";
		}
		/// <summary>
		/// Never throws; failures are stored in the parameter instead. Replies are
		/// header|code|internal|message or header|code|message.
		/// </summary>
		protected virtual void CheckResponseError_internal(object param)
		{
			CheckResponseErrorParam p=(param!=null ? (CheckResponseErrorParam) param : new CheckResponseErrorParam());

			try
			{
				string resp="";
				while(true)
				{

					resp=this.ReadLine();
					
					 // Process.WaitForExit didn't seem to work in some situations so we added additional check here
					if(string.IsNullOrEmpty(resp) && this.Process.HasExited)
					{
						// The worker process abruptly terminated
						string err="Worker process exited unexpectedly";
						Utils.Log(Utils.LogLevels.Warning, "WorkerProcessInfo::CheckResponseError_internal: "+err);
						throw new Exception(err);
					}

					// Non-matching lines are skipped only with IgnoreUnexpectedLines. An empty
					// line from a still-running worker also lands here.
					if(!resp.StartsWith(p.Header))
					{
						if(this.IgnoreUnexpectedLines)
							continue;

						// we should not have received this response and it indicates a bug in our implementation
						string err="Unexpected response from worker process: "+resp;
						Utils.Log(Utils.LogLevels.Warning, "WorkerProcessInfo::CheckResponseError_internal: "+err);
						throw new Exception(err);
					}

					break;
				}

				Utils.Log("WorkerProcessInfo::CheckResponseError_internal: {0}", resp);

				// "sign|0" gives Error 0. "sign|5|12|code 42: bad pin" gives 5, 12 and "bad pin".
				// "sign|3|failed" gives 3 and "failed". A message containing '|' is cut at the
				// first one, and a non-numeric code ends as Error 1.
				string[] errInfo=resp.Split(new char[] {'|'});
				p.Error=(errInfo.Length>1 ? Convert.ToInt32(errInfo[1]) : -1);
				if(errInfo.Length>3)
				{
					p.InternalError=Convert.ToInt32(errInfo[2]);
					p.ErrorMessage=errInfo[3];

					// A leading "code <digits>:" is dropped. Without the colon after the digits,
					// the message is kept whole.
					if(p.ErrorMessage.StartsWith("code "))
					{
						int i;
						for(i=5; i<p.ErrorMessage.Length && p.ErrorMessage[i]>='0' && p.ErrorMessage[i]<='9'; i++);
						if(i<p.ErrorMessage.Length && p.ErrorMessage[i]==':')
							p.ErrorMessage=p.ErrorMessage.Substring(i+1).Trim();
					}
				}
				else
				{
					if(errInfo.Length>2)
					{
						p.ErrorMessage=errInfo[2];
					}
				}

				Utils.Log("WorkerProcessInfo::CheckResponseError_internal: ErrCode = {0}, InternalError = {1}, Message = '{2}'", p.Error, p.InternalError, p.ErrorMessage);
			}
			catch (Exception e)
			{
				p.Error=1;
				p.ErrorMessage=e.Message;
			}
		}

		/// <summary>
		/// Reads a line from the worker process output
		/// </summary>
		/// <returns></returns>
		public string ReadLine()
		{
			bool dummy;
			return ReadLine(out dummy);
		}

		/// <summary>
		/// Reads bytes up to CR, LF or end of stream, excluding the terminator, and decodes them as
		/// UTF-8 only at the end so multi-byte characters stay intact. WPFailed is true only when
		/// reading stopped and the process had exited.
		/// </summary>
		public virtual string ReadLine(out bool WPFailed)
		{
			this.LogEx("WorkerProcessInfo::ReadLine - START");

			WPFailed=false;

			int x=1000; // initial buffer capacity (is doubled if necessary)
			int n=0;	// nr of bytes read
			byte[] rb=new byte[x];

			int result;
			while(true)
			{
				result=this.stdOut.ReadByte();

				if (result==-1 || result==13 || result==10)
				{
					LogEx("WorkerProcessInfo::ReadByte returned {0} -> stop reading", result);

					if (this.Process.HasExited)
					{
						WPFailed=true;
						break;
					}

					break;
				}

				// double the return buffer capacity if needed
				if(n>=x)
				{
					// Capacity grows 1000, 2000, 4000 and so on.
					Array.Resize(ref rb, x*2);
					x=x*2;
				}

				rb[n]=(byte)result;
				n++;
			}

			// the return buffer is probably larger than the response read, resize it
			Array.Resize(ref rb, n);

			// sing-602.exe is now using WriteLine and two characters are then emited i. e. CRLF
			if(result==13) // -1 = EOF, '\n' = 10, '\r' = 13
			{
				LogEx("WorkerProcessInfo::Reading final newline...");
				result=this.stdOut.ReadByte();
			}

			string input=Encoding.UTF8.GetString(rb);

			LogEx("WorkerProcessInfo::<<< {0}", input.Length>128 ? input.Substring(0,128)+"..." : input);

			// Returns null only when enabled, nothing was read and the stream ended. Otherwise EOF
			// and a blank line both give "".
			if(this.ReadNullOnEOF && input=="" && result==-1)
			{
				this.LogEx("WorkerProcessInfo::ReadLine - END (null)");
				return null;
			}

			this.LogEx("WorkerProcessInfo::ReadLine - END");
			return input;
		}

		private class ReadLineParams {
			public string Text;
			public bool failed=true;
		}

		private void ReadLineProc(object obj)
		{
			ReadLineParams pars=(ReadLineParams)obj;
			pars.Text=ReadLine(out pars.failed); 
		}

		/// <summary>
		/// On timeout returns "Timeout" with failed set, and the reader thread is left running. On
		/// an exception it returns null. A timeout of 0 expires almost at once.
		/// </summary>
		public string ReadLineWithTimeout(int TimeoutSeconds, out bool failed)
		{
			try
			{
				ReadLineParams pars = new ReadLineParams(); 
				Thread t=new Thread(new ParameterizedThreadStart(ReadLineProc));
				t.Start(pars);
				if(!t.Join(TimeoutSeconds * 1000))
				{
					Utils.Log(Utils.LogLevels.Debug, "WorkerProcessInfo::Console.ReadLine timeout of {0}s exceeded", TimeoutSeconds); 
					failed=true;
					return "Timeout";
				}

				failed=pars.failed;
				return pars.Text;
			}
			catch (Exception e)
			{
				Utils.Log(Utils.LogLevels.Error, "WorkerProcessInfo::ReadLineWithTimeout exception raised: {0}", e.ToString());
				failed=true;
				return null;
			}
		}

		/// <summary>
		/// returns a copy of buffer from worker process
		/// </summary>
		/// <returns></returns>
		private byte[] ReadBuffer()
		{
			// <RESP:Xadesdeta>|<stream-size>|<stream-bytes>
			// <RESP:Getdata>|<stream-size>|<stream-bytes>

			// expecting size:
			string size=ReadLine();
			LogEx("WorkerProcessInfo::Data length: {0}", size);
			
			// 0 can be returned from xadesdetadone (no perienc certificate)
			// "" might be returned from getdata (e.g. no data extracted/found) - while Worker Process has a bug and still returns the size prefix...
			if(size!="")
			{
				int pos=0, inputsz=Convert.ToInt32(size), n;

				byte[] buff=new byte[inputsz];

				LogEx("WorkerProcessInfo::Reading {0}B of data...", inputsz);

				while(inputsz>0)
				{
					// Read may return fewer bytes than asked, hence the loop. A return of 0 means
					// the stream ended.
					n=this.stdOut.Read(buff, pos, inputsz);
					LogEx("WorkerProcessInfo::<<< {0} Bytes", n);
					if(n==0)
						break;
					pos+=n;
					inputsz-=n;
				}

				LogEx("WorkerProcessInfo::{0}B total read", pos);
				return buff;
			}

			return null;
		}

		/// <summary>
		/// Reads data returned by the worker process as a string ignoring the length info
		/// </summary>
		/// <returns></returns>
		public string ReadString()
		{
			LogEx("WorkerProcessInfo::ReadStream - START");

			byte[] buff=ReadBuffer();
			// A missing buffer is returned as "".
			string result=(buff!=null ? Encoding.UTF8.GetString(buff) : "");

            LogEx("WorkerProcessInfo::<<< {0}", result.Length > 128 ? result.Substring(0, 128) + "..." : result);

			return result;
		}

		/// <summary>
		/// Copies the context of the buffer returned by worker process to specified stream 
		/// (used for both xades-det-* as well as getdata* commands)
		/// </summary>
		public void ReadStream(Stream dest)
		{
			LogEx("WorkerProcessInfo::ReadStream - START");

			// Clears dest so it holds only this reply, and rewinds it afterwards for reading. dest
			// must be seekable and writable.
			dest.Seek(0, SeekOrigin.Begin);
			dest.SetLength(0);

			LogEx("WorkerProcessInfo::Destination stream cleaned");

			byte[] buff=ReadBuffer();
			if(buff!=null)
				dest.Write(buff, 0, buff.Length);

			dest.Seek(0, SeekOrigin.Begin);

			LogEx("WorkerProcessInfo::ReadStream - END");
		}

		public byte[] ReadByteArray()
		{
			LogEx("WorkerProcessInfo::ReadStream - START");

			// Null when the length line was empty, and an empty array for "0".
			byte[] result=ReadBuffer();

			LogEx("WorkerProcessInfo::ReadStream - END ({0}B", result!=null ? result.Length : 0);

			return result;
		}



		/// <summary>
		/// Reads and returns error output from worker process after the worker process has closed its stdout
		/// </summary>
		public string ReadError()
		{
			int buffSize=1024; // initial buffer size
			int n=0;	// nr of bytes read
			byte[] rb=new byte[buffSize];

			int result;
			while((result=stdErr.ReadByte())!=-1)
			{
				// double the return buffer capacity if needed
				if(n>=buffSize-1)	// -1 for '\0'
				{
					Array.Resize(ref rb, rb.Length+1024);
				}

				rb[n]=(byte)result;
				n++;
			}

			return Encoding.UTF8.GetString(rb, 0, n);
		}

		/// <summary>
		/// Send an input to the worker process and returns its response
		/// If timeout in seconds elapses, process is killed
		/// </summary>
		/// <param name="Input"></param>
		/// <param name="timeout"></param>
		public string GetResponse(string Input, int timeout, out bool failed)
		{
			Utils.Log(Utils.LogLevels.Trace, "WorkerProcessInfo::Sending command...");
	
			byte[] outputData = Encoding.UTF8.GetBytes(Input + "\r\n"); 

			Stream wpIn = Process.StandardInput.BaseStream; // process redirected via -p switch

			wpIn.Write(outputData, 0, outputData.Length);
			wpIn.Flush(); 
 
			Utils.Log(Utils.LogLevels.Trace, "WorkerProcessInfo::Waiting for response...");

			return ReadLineWithTimeout(timeout, out failed) ?? "";
		}

		/// <summary>
		/// Returns true, if Process of this instance has been terminated or if it cannot be determined (due to security constraints etc.)
		/// </summary>
		public bool HasExited
		{
			get
			{
				try
				{
					this.Process.Refresh();
					return this.Process.HasExited;
				}
				catch(Exception ex)
				{
					Utils.Log(Utils.LogLevels.Error, LOG_BEGIN + string.Format("WorkerProcessInfo.get_HasExited caught an exception:\r\n{0}", ex));
					return true; // either if it has exited or we are unable to determine its status
				}
			}
		} // HasExited

		/// <summary>
		/// Kills Worked Process' process
		/// </summary>
		public void KillProcess()
		{
			try
			{
				this.Process.Refresh();

				Utils.Log(LOG_BEGIN + string.Format("Killing process id {0}.", this.Process.Id));

				Process.Kill();

				Utils.Log("WorkerProcessInfo::Successfully killed process.");

				this.Status=WorkerProcessStatus.WaitingForExit;
			}
			catch(Exception ex)
			{
				Utils.Log(Utils.LogLevels.Error, LOG_BEGIN + string.Format("Killing process exception: {0}.", ex));
			}
		} // KillProcess

	}
}
