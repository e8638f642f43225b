/*
 * Runs PDF signing, timestamping and verification in a separate process and talks to it over a
 * named pipe with Encrypt set on both ends. On the caller side, SignPDFIsolation launches the
 * service executable with a random 8-character connection id and opens an IsolationPipeClient on a
 * pipe name built from that id. The client sends a command word followed by JSON parameters and
 * reads back a JSON Response. In the service, IsolationPipeServer builds the same pipe name,
 * matches the command prefix, deserializes the parameters and calls whichever handler delegate the
 * host assigned. The ResultCode returned to callers describes the round trip; the outcome of the
 * operation itself is in Response.Result.
 */
using QuameLor.Core.Pipes;
using QuameLor.Core.Logging;
using QuameLor.Core.ClassExtensions;
using Newtonsoft.Json;
using Dalvavia.Generators;
using SBX509;
using System.Diagnostics;
using System.Reflection;
using System;
using SBUtils;
using System.IO;
using System.Threading.Tasks;

namespace QuameLor.Core.Isolation
{
	public static partial class SignPDFIsolation
	{
		/// <summary>
		/// Finished means a response arrived; it says nothing about whether signing, timestamping
		/// or verification succeeded.
		/// </summary>
		public enum ResultCode
		{
			Finished = 0,
			ProcessStartFailure,
			PipeCheckFailure,
			CommandFailure,
			ResponseNotReturned
		}

		/// <summary>
		/// Returns Finished with a client, or a failure code with pipeClient left null; the callers
		/// below test pipeClient rather than the code.
		/// </summary>
		static ResultCode StartIsolation(out IsolationPipeClient pipeClient)
		{
			Logger.Log("SignPDFIsolation.StartIsolation()", Logger.Verbosity.DEFAULT);

			pipeClient = null;

			//prepare service
			string connectionId = AlphaNumericString.Generate(8, false);
			try
			{
				ProcessStartInfo psIsolation = new ProcessStartInfo
				{
					WorkingDirectory = Util.ExtractPath(Assembly.GetExecutingAssembly().Location),
					FileName = DesktopPlugin.IsolatedServicePath,
					Arguments = IsolationPipeClient.Argument + " " + connectionId
				};

				// Process.Start does not wait for the service to finish; the pipe client built
				// below is what connects to it.
				Process.Start(psIsolation);
			}
			catch (Exception ex)
			{
				Logger.Log($"Unable to start isolated process: {ex}", Logger.Verbosity.DEFAULT);
				return ResultCode.ProcessStartFailure;
			}

			Logger.Log("SignPDFIsolation.StartIsolation: opening pipe", Logger.Verbosity.DEFAULT);

			//create connection
			try
			{
				IsolationPipeClient client = new IsolationPipeClient(connectionId);
				pipeClient = client;
				return ResultCode.Finished;
			}
			catch (Exception)
			{
				// Any exception from the client constructor is reported as PipeCheckFailure.
				return ResultCode.PipeCheckFailure;
			}
		}

		public static ResultCode TrySign(SigningParams par, out Response response)
		{
			response = null;

			// On a start failure, the code from StartIsolation is passed straight back.
			ResultCode code = StartIsolation(out IsolationPipeClient pipeClient);
			if (null == pipeClient)
				return code;

			//invoke command
			try
			{
				// ConnectTimeout from the registry settings is in seconds; SendSignCommand turns
				// it into milliseconds, so 5 becomes 5000.
				response = pipeClient.SendSignCommand(par, RegistrySettings.SignPDFIsolationSettings.ConnectTimeout);
				// An empty reply from the service, such as when it has no handler for the command,
				// arrives here as null.
				if (null == response)
					return ResultCode.ResponseNotReturned;
				return ResultCode.Finished;
			}
			catch (Exception ex)
			{
				Logger.Log($"SignPDFIsolation.Sign: {ex.Message}", Logger.Verbosity.DEFAULT);
				return ResultCode.CommandFailure;
			}
		}

		//returns ResultCode - result code relates to running service, not success of sign
		public static ResultCode TrySign(string InputFile, string DocPass, TElX509Certificate Cert, SignatureProperties SigProps, DocumentSigningParams SigParams, string saveAs, out Response response)
		{
			response = null;

			// A null certificate is sent as an empty byte array, and a null saveAs is replaced
			// with a new temp file path. The caller's user data travels with the request so the
			// service can restore it.
			SigningParams par = new SigningParams
			{
				File = InputFile,
				Password = DocPass,
				Certificate = Cert == null ? new byte[] { } : Cert.CertificateBinary,
				SigProps = SigProps,
				SigParams = SigParams,
				SaveAs = saveAs ?? Util.GetTempFile_ToSign(false, true, null, "signing"),
				UserData = Common.UserData
			};

			ResultCode code = TrySign(par, out response);
			if (ResultCode.Finished == code)
			{
				// Only when the service reports Result 0 is TimeStampAdded copied from
				// AddTimestamp. On any other result, including -1 from a handler exception, it
				// stays untouched.
				if (0 == response.Result)
				{
					if (SigProps != null)
						SigProps.TimeStampAdded = SigProps.AddTimestamp; //mark in args for outside usage
				}
			}

			return code;
		}

		//runs the 'timestamp only' command, which is not much different from the regular sign - result code relates to running service, not success of timestamp
		public static ResultCode TryTimestamp(string InputFile, string DocPass, SignatureProperties SigProps, string saveAs, out Response response)
		{
			response = null;

			// Same request shape as signing, but with no certificate or document-signing
			// parameters.
			SigningParams par = new SigningParams
			{
				File = InputFile,
				Password = DocPass,
				SigProps = SigProps,
				SaveAs = saveAs ?? Util.GetTempFile_ToSign(false, true, null, "signing"),
				UserData = Common.UserData
			};

			ResultCode code = StartIsolation(out IsolationPipeClient pipeClient);
			if (null == pipeClient)
				return code;

			//invoke command
			try
			{
				response = pipeClient.SendTimestampCommand(par, RegistrySettings.SignPDFIsolationSettings.ConnectTimeout);
				if (null == response)
					return ResultCode.ResponseNotReturned;
				return ResultCode.Finished;
			} catch (Exception ex)
			{
				Logger.Log($"SignPDFIsolation.Sign: {ex.Message}", Logger.Verbosity.DEFAULT);
				return ResultCode.CommandFailure;
			}
		}

		public static ResultCode TryVerify(string filePath, string openPassword, bool validityOnly, out VerifyResponse response)
		{
			response = null;

			VerificationParams par = new VerificationParams
			{
				File = filePath,
				OpenPassword = openPassword,
				CheckValidityOnly = validityOnly
			};

			ResultCode code = StartIsolation(out IsolationPipeClient pipeClient);
			if (null == pipeClient)
				return code;

			//invoke command
			try
			{
				// SendCommand deserializes a VerifyResponse whenever the parameters are
				// VerificationParams, so this cast normally succeeds; a null result maps to
				// ResponseNotReturned.
				response = pipeClient.SendVerifyCommand(par, RegistrySettings.SignPDFIsolationSettings.ConnectTimeout) as VerifyResponse;
				if (null == response)
					return ResultCode.ResponseNotReturned;
				return ResultCode.Finished;
			}
			catch (Exception ex)
			{
				Logger.Log($"SignPDFIsolation.Sign: {ex.Message}", Logger.Verbosity.DEFAULT);
				return ResultCode.CommandFailure;
			}
		}
	}

	/// <summary>
	/// The client serializes these to JSON and the service deserializes them back, so the property
	/// names form the wire format.
	/// </summary>
	public class SigningParams : _RequestParams
	{
		public SigningParams() { }

		// command names the isolated service recognises (Constants.SignPDFIsolation.PipeCommands)
		public const string Name = Constants.SignPDFIsolation.PipeCommands.SignCommand;
		public const string NameTimestamp = Constants.SignPDFIsolation.PipeCommands.TimestampCommand;

		//sign params
		public string File { get; set; }
		public string Password { get; set; }
		public byte[] Certificate { get; set; }
		public SignatureProperties SigProps { get; set; }
		public DocumentSigningParams SigParams { get; set; }
		public string SaveAs { get; set; }

		public CurrentUserData UserData { get; set; }
	}

	public class IsolationPipeClient : PipeClient
	{
		// command-line switch of the isolated service; the connection id follows it
		public const string Argument = "/" + Constants.SignPDFIsolation.IsolationPipeName;

		/// <summary>
		/// This pipe name prefix must match the one IsolationPipeServer builds, or the two ends
		/// would open different pipes.
		/// </summary>
		public IsolationPipeClient(string id) : base("CLIAZUREMS\\Isolation" + id)
		{
			LogSendCommandParameters = false;
			Encrypt = true;
		}

		Response SendCommand(string cmd, _RequestParams par, bool logOutput, int connectionTimeoutSeconds)
		{
			string json = JsonConvert.SerializeObject(par);
			// The wire format is the command word, one space, then the JSON; the server strips
			// exactly Name.Length + 1 characters to recover the JSON.
			string response = Send($"{cmd} {json}", logOutput, connectionTimeoutSeconds);
			if (string.IsNullOrEmpty(response))
				return null;

			// Verification replies are deserialized as VerifyResponse so its extra data is kept;
			// every other command uses plain Response.
			if (par is VerificationParams)
				return JsonConvert.DeserializeObject<VerifyResponse>(response);

			return JsonConvert.DeserializeObject<Response>(response);
		}

		public Response SendPipeCheckCommand(int connectionTimeoutSeconds)
		{
			string response = Send(IsolationPipeServer.PipeCheckCommand, true, connectionTimeoutSeconds);
			if (string.IsNullOrEmpty(response))
				return null;

			return JsonConvert.DeserializeObject<Response>(response);
		}

		public Response SendSignCommand(SigningParams par, double connectionTimeoutSeconds)
		{
			Logger.Log(string.Format("IsolationPipeClient.SendSignCommand: {0}s", connectionTimeoutSeconds), Logger.Verbosity.DEFAULT);
			// Seconds become milliseconds with truncation toward zero: 2.5 becomes 2500, and
			// 0.0004 becomes 0.
			return SendCommand(SigningParams.Name, par, true, (int)(connectionTimeoutSeconds * 1000.0));
		}

		public Response SendTimestampCommand(SigningParams par, double connectionTimeoutSeconds)
		{
			Logger.Log(string.Format("IsolationPipeClient.SendTimestampCommand: {0}s", connectionTimeoutSeconds), Logger.Verbosity.DEFAULT);
			return SendCommand(SigningParams.NameTimestamp, par, true, (int)(connectionTimeoutSeconds * 1000.0));
		}

		public Response SendVerifyCommand(VerificationParams par, double connectionTimeoutSeconds)
		{
			Logger.Log(string.Format("IsolationPipeClient.SendVerifyCommand: {0}s", connectionTimeoutSeconds), Logger.Verbosity.DEFAULT);
			return SendCommand(VerificationParams.Name, par, true, (int)(connectionTimeoutSeconds * 1000.0));
		}
	}

	//service
	public partial class IsolationPipeServer : PipeServer
	{
		public const string PipeCheckCommand = Constants.SignPDFIsolation.PipeCommands.PipeCheckCommand;

		//Command handler and delegate
		public delegate Response SignatureCommandHandler(SigningParams par);
		/// <summary>
		/// Handlers are assigned from outside after construction; a sign, timestamp or verify
		/// command whose handler is null gets an empty reply.
		/// </summary>
		public SignatureCommandHandler SignHandler = null;
		public SignatureCommandHandler TimestampHandler = null;
		public SignatureCommandHandler PipeCheckHandler = null;
		public delegate VerifyResponse VerifyCommandHandler(VerificationParams par);
		public VerifyCommandHandler VerifyHandler = null;

		public IsolationPipeServer(string id) : base("CLIAZUREMS\\Isolation" + id, "SignPDF.IsolatedService")
		{
			// Every incoming command is routed through Srv_OnCommandReceived.
			OnCommandReceived += Srv_OnCommandReceived;
			Encrypt = true;
		}

		//process the commands
		async Task<string> Srv_OnCommandReceived(string command, uint timeoutMSec)
		{
			if (string.IsNullOrEmpty(command))
				return string.Empty;

			// The pipe check is answered directly with Result 1 and no handler call, and it does
			// not request disposal.
			if (command.EqualsIgnoreCase(PipeCheckCommand))
				return (new Response(1, "Ok")).ToString();

			if (command.StartsWith(SigningParams.Name, StringComparison.OrdinalIgnoreCase))
			{
				// Disposal is requested before the handler check. This way the server is marked
				// for disposal after this reply whether the handler is missing, succeeds or
				// throws.
				DisposeAfterResponse();

				if (SignHandler == null)
					return string.Empty;

				try
				{
					SigningParams par = JsonConvert.DeserializeObject<SigningParams>(command.Substring(SigningParams.Name.Length + 1));
					// Copies the caller's user data into the shared Common.UserData before the
					// handler runs, so the handler sees the client's values.
					Common.UserData = par.UserData;
					return SignHandler(par).ToString();
				}
				catch (Exception ex)
				{
					Logger.Log(ex.ToString(), Logger.Verbosity.DEFAULT);
					// Deserialization or handler failures become Result -1 with the exception
					// message, which the client still reports as Finished.
					return new Response(-1, ex.Message).ToString();
				}
			}

			if (command.StartsWith(SigningParams.NameTimestamp, StringComparison.OrdinalIgnoreCase))
			{
				// Same flow as signing, routed to TimestampHandler.
				DisposeAfterResponse();

				if (TimestampHandler == null)
					return string.Empty;

				try
				{
					SigningParams par = JsonConvert.DeserializeObject<SigningParams>(command.Substring(SigningParams.NameTimestamp.Length + 1));
					Common.UserData = par.UserData;
					return TimestampHandler(par).ToString();
				}
				catch (Exception ex)
				{
					Logger.Log(ex.ToString(), Logger.Verbosity.DEFAULT);
					return new Response(-1, ex.Message).ToString();
				}
			}

			if (command.StartsWith(VerificationParams.Name, StringComparison.OrdinalIgnoreCase))
			{
				DisposeAfterResponse();

				if (VerifyHandler == null)
					return string.Empty;

				try
				{
					VerificationParams par = JsonConvert.DeserializeObject<VerificationParams>(command.Substring(VerificationParams.Name.Length + 1));
					return VerifyHandler(par).ToString();
				}
				catch (Exception ex)
				{
					Logger.Log(ex.ToString(), Logger.Verbosity.DEFAULT);
					// The failure reply is a VerifyResponse, matching the type the client
					// deserializes verify replies into.
					return new VerifyResponse(null, -1, ex.Message).ToString();
				}
			}

			// Unknown commands get an empty reply, which the client's SendCommand turns into null.
			return string.Empty;
		}
	}
}
