/*
 * Drives the same line-based worker protocol as its base class, but over streams the caller
 * assigns rather than a process's redirected pipes. Reading a response waits for a line that
 * begins with the expected header, silently skips lines that begin with StartupResponse, then
 * splits the line on '|' into an error code, an internal code and a message. Any failure becomes a
 * WorkerProcessException. The streams and StartupResponse must be set before any read or write.
 */
using System;
using System.Text;
using System.IO;

namespace Dalvavia
{
	public class WorkerRequestInfo : WorkerProcessInfo
	{
		private const string LOG_BEGIN = "WorkerRequestInfo::";

		/// <summary>
		/// Returns only the assigned stream, with no fallback to Process as in the base class, so
		/// it stays null until set; stdOut and stdErr below behave the same way.
		/// </summary>
		public override Stream stdIn
		{
			get { return this._stdIn; }
			set { this._stdIn=value; }
		}

		public override Stream stdOut
		{
			get { return this._stdOut; }
			set { this._stdOut=value; }
		}

		public override Stream stdErr
		{
			get { return this._stdErr; }
			set { this._stdErr=value; }
		}

		public override void CheckResponseError(string header)
		{
			Utils.Log("WorkerRequestInfo::CheckResponseError({0}) - START", header);
	
			// get group name:
			int gp=header.Trim().IndexOf(' ');
			string resp=(gp>0 ? header.Substring(0,gp) : header);
			// The timeout only chooses a branch: both branches read the response on the calling
			// thread, with no watchdog thread and no process kill.
			int timeoutSec=Configuration.GetInt(resp+"_Timeout", 0);

			CheckResponseErrorParam p = new CheckResponseErrorParam();
			p.Header=header;

			if(timeoutSec==0)
			{
				CheckResponseError_internal(p);

				Utils.Log("WorkerRequestInfo::CheckResponseError_internal finished, Error = {0}, InternalError = {1}, ErrorMessage = '{2}'", p.Error, p.InternalError, p.ErrorMessage);
				if (p.Error!=0)
				{
					Utils.Log(Utils.LogLevels.Warning, "WorkerRequestInfo::Throwing WorkerProcessException...");
					throw new WorkerProcessException(p.ErrorMessage.Trim(), p.Error, p.InternalError);
				}

				Utils.Log("WorkerRequestInfo::CheckResponseError - END");
				return;
			}

			CheckResponseError_internal(p);

			if (p.Error!=0)
			{
				Utils.Log(Utils.LogLevels.Warning, "WorkerRequestInfo::Throwing WorkerProcessException...");
				throw new WorkerProcessException(p.ErrorMessage.Trim(), p.Error, p.InternalError);
			}

			Utils.Log("WorkerRequestInfo::CheckResponseError - END");
		}

		/// <summary>
		/// Prefix of lines that are skipped while waiting for a response. If it is null, StartsWith
		/// throws and the read reports error 1 with that exception's message.
		/// </summary>
		public string StartupResponse {get; set;}

		protected override void CheckResponseError_internal(object param)
		{
			CheckResponseErrorParam p=(param!=null ? (CheckResponseErrorParam) param : new CheckResponseErrorParam());

			try
			{
				string resp="";
				while(true)
				{

					resp=this.ReadLine();
					
					// An empty line is taken as the worker ending, without the base class's check
					// of Process; ReadLine returns "" at EOF unless ReadNullOnEOF is set.
					if(resp==null || resp=="")
					{
						// The worker process abruptly terminated
						string err="Worker process exited unexpectedly";
						Utils.Log(Utils.LogLevels.Warning, "WorkerRequestInfo::CheckResponseError_internal: "+err);
						throw new Exception(err);
					}

					// A line that starts with StartupResponse is skipped even when it also starts
					// with the header, so the header must not begin with that prefix.
					if(!resp.StartsWith(this.StartupResponse))
					{
						if(resp.StartsWith(p.Header))
							break;

						if(this.IgnoreUnexpectedLines)
							continue;

						// we should not have received this response and it indicates a bug in our implementation
						string err="Unexpected response from worker process: "+resp;
						Utils.Log(Utils.LogLevels.Warning, "WorkerRequestInfo::CheckResponseError_internal: "+err);
						throw new Exception(err);
					}
				}

				Utils.Log("WorkerRequestInfo::CheckResponseError_internal: {0}", resp);

				string[] errInfo=resp.Split(new char[] {'|'});
				// For "H|5|12|code 42: bad", Error is 5, InternalError is 12 and the message is
				// "bad"; a bare "H" gives -1. A non-numeric field throws and is caught as error 1.
				p.Error=(errInfo.Length>1 ? Convert.ToInt32(errInfo[1]) : -1);
				if(errInfo.Length>3)
				{
					p.InternalError=Convert.ToInt32(errInfo[2]);
					p.ErrorMessage=errInfo[3];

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

				Utils.Log("WorkerRequestInfo::CheckResponseError_internal: ErrCode = {0}, InternalError = {1}, Message = '{2}'", p.Error, p.InternalError, p.ErrorMessage);
			}
			catch (Exception e)
			{
				p.Error=1;
				p.ErrorMessage=e.Message;
			}
		}

		/// <summary>
		/// Reads byte by byte like the base class but without its HasExited check, so WPFailed is
		/// always false here. A CR ends the line, and one more byte is then consumed as its LF.
		/// </summary>
		public override string ReadLine(out bool WPFailed)
		{
			this.LogEx("WorkerRequestInfo::ReadLine - START");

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
					LogEx("WorkerRequestInfo::ReadByte returned {0} -> stop reading", result);
					break;
				}

				// double the return buffer capacity if needed
				if(n>=x)
				{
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
				LogEx("WorkerRequestInfo::Reading final newline...");
				result=this.stdOut.ReadByte();
			}

			string input=Encoding.UTF8.GetString(rb);

			LogEx("WorkerRequestInfo::<<< {0}", input.Length>128 ? input.Substring(0,128)+"..." : input);

			if(this.ReadNullOnEOF && input=="" && result==-1)
			{
				this.LogEx("WorkerRequestInfo::ReadLine - END (null)");
				return null;
			}

			this.LogEx("WorkerRequestInfo::ReadLine - END");
			return input;
		}
	}
}
