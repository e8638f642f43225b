// Member of SignPDFIsolation that the signing engine (Signer.SignPDF_DLL_CreateEmptyField_Async)
// calls and that no copy of SignPDFIsolation has.
using System;
using Newtonsoft.Json;
using QuameLor.Core.Logging;

namespace QuameLor.Core.Isolation
{
	public static partial class SignPDFIsolation
	{
		/// <summary>
		/// Has the isolated service change inputFile by the given properties (SignProps.Create adds
		/// an empty signature field) and write the result to a new temporary file. Finished only
		/// when the service answered with Result 0; outFile is then that file, otherwise null.
		/// </summary>
		public static ResultCode TryModifyUsingSignProps(string inputFile, SignProps.Create.Params props, out string outFile)
		{
			outFile = null;
			if (props == null)
				return ResultCode.CommandFailure;

			props.File = inputFile;
			if (string.IsNullOrEmpty(props.SaveAs))
				props.SaveAs = Util.GetTempFile_ToSign(false, true, null, "signing");

			ResultCode code = StartIsolation(out IsolationPipeClient pipeClient);
			if (null == pipeClient)
				return code;

			try
			{
				double timeout = RegistrySettings.SignPDFIsolationSettings.ConnectTimeout;
				Logger.Log(string.Format("SignPDFIsolation.TryModifyUsingSignProps: {0}s", timeout), Logger.Verbosity.DEFAULT);
				string reply = pipeClient.Send(SignProps.Create.Name + " " + JsonConvert.SerializeObject(props), true, (int)(timeout * 1000.0));
				if (string.IsNullOrEmpty(reply))
					return ResultCode.ResponseNotReturned;

				Response response = JsonConvert.DeserializeObject<Response>(reply);
				if (response == null)
					return ResultCode.ResponseNotReturned;
				if (response.Result != 0)
				{
					Logger.Log("SignPDFIsolation.TryModifyUsingSignProps: " + Util.StringValueOrNullStr(response.ErrorMessage), Logger.Verbosity.DEFAULT);
					return ResultCode.CommandFailure;
				}

				outFile = props.SaveAs;
				return ResultCode.Finished;
			}
			catch (Exception ex)
			{
				Logger.Log($"SignPDFIsolation.TryModifyUsingSignProps: {ex.Message}", Logger.Verbosity.DEFAULT);
				return ResultCode.CommandFailure;
			}
		}
	}
}
