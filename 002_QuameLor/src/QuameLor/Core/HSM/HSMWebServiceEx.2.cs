/*
 * Wraps the HSM signing web service client (derived from TSPWebService) with logging, PIN
 * prompting and parameter assembly, returning int result codes plus status messages, and checks
 * service certificates against the Windows "MY" certificate store. The constructor saves the base
 * Url as BackupUrl before SetUserData picks the server URL from CurrentUserData and sets
 * Available, which SealEx and ListCertsEx check first. GetVersionInfo probes the service, follows
 * HTTP redirects by rewriting Url, and records availability through sdkInfo and SetAvailable,
 * which IsAvailable reports. ListCertsEx prefers ListCerts2 and falls back to ListCerts on a SOAP
 * fault. Its list-returning forms then pass each certificate to IsCertInStorage, which may remove
 * a revoked or expired one from the store.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Common;
using QuameLor.Core.FormFlow;
using QuameLor.Core.HSMService;
using QuameLor.Core.PS;
using SBCustomCertStorage;
using SBUtils;
using SBWinCertStorage;
using SBX509;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using QuameLor.Core.HSM;
using System.Linq;

namespace QuameLor.Core.HSM
{
	/// <summary>
	/// #ref
	/// </summary>
	public class HSMWebServiceEx : TSPWebService
	{
		/**************** startofnested *************************************************************/

		/// <summary>
		/// #ref
		/// </summary>
		public class PKCS11CertInfoEx : PKCS11CertInfo2
		{
			/// <summary>
			/// #ref
			/// </summary>
			public PKCS11CertInfoEx()
			{

			}
			/// <summary>
			/// #ref
			/// </summary>
			public bool Imported
			{
				// Imported starts false and only SetImported changes it, always to true; nothing
				// in this class sets it back to false.
				get;
				private set;
			}
			/// <summary>
			/// #ref
			/// </summary>
			public void SetImported() { Imported = true; }
		}

		/// <summary>
		/// #ref
		/// </summary>
		public class HSMError
		{
			/// <summary>
			/// #ref
			/// </summary>
			/// <param name="result"> #ref </param>
			/// <param name="message"> #ref </param>
			/// <param name="data"> #ref </param>
			public HSMError(int result, string message, object data = null)
			{
				// Plain holder of a result code, a message and an optional payload; Data stays
				// null when the caller omits it.
				Result = result;
				StatusMessage = message;
				Data = data;
			}
			/// <summary>
			/// #ref
			/// </summary>
			public int Result { get; private set; }
			/// <summary>
			/// #ref
			/// </summary>
			public string StatusMessage { get; private set; }
			/// <summary>
			/// #ref
			/// </summary>
			public object Data { get; private set; }
		}

		/// <summary>
		/// #ref
		/// </summary>
		public class ListCertsResponse
		{
			/// <summary>
			/// #ref
			/// </summary>
			public int Result;
			/// <summary>
			/// #ref
			/// </summary>
			public List<HSMCertificate> Certificates;
			/// <summary>
			/// #ref
			/// </summary>
			public string StatusMessage;
		}
		
		/// <summary>
		/// #ref
		/// </summary>
		public enum HsmCertType
		{
			/// <summary>
			/// #ref
			/// </summary>
			QualifiedSigning = 1,
			/// <summary>
			/// #ref
			/// </summary>
			Seal,
		}
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="otherCerts"> #ref </param>
		public delegate CertStorageUpdateStrategy PreStorageUpdateCallback(List<HSMCertificate> otherCerts);
		
		/**************** aboutthis *************************************************************/

		internal readonly string BackupUrl;

		/// <summary>
		/// Reset to false by ClearDomainResolvingPerformedFlag.
		/// </summary>
		bool domainResolvingPerformed = false;
		/// <summary>
		/// Kept by SetUserData and passed to WebServiceUtils.ConfigureWebRequest for every request;
		/// its FFAuth data also shapes certificate IDs in SealEx and list parameters in
		/// ListCertsEx.
		/// </summary>
		CurrentUserData _userData;
		/// <summary>
		/// Backs Available, which SetUserData sets and SealEx and ListCertsEx check before calling
		/// the service. It is separate from _isAvailable, which GetVersionInfo, SetAvailable and
		/// the sdkInfo setter maintain and IsAvailable reports.
		/// </summary>
		bool _available;
		/// <summary>
		/// Set by ListCertsEx: true once ListCerts2 returns without a SOAP fault (even with a
		/// non-zero result), false once it throws one.
		/// </summary>
		bool _hasListCerts2;
		/// <summary>
		/// Written through the sdkInfo setter so that _isAvailable is recomputed each time.
		/// </summary>
		SDKInfo _sdkInfo;
		bool _isAvailable = false;
		/// <summary>
		/// Holds the reason passed to SetAvailable while availability is false; it is cleared to
		/// null whenever availability becomes true.
		/// </summary>
		string _notAvailableReason = null;
		
		/**************** properties *************************************************************/
		
		/// <summary>
		/// #ref
		/// </summary>
		public bool Available
		{
			get { return _available; }
			private set { _available = value; }
		}

		/// <summary>
		/// #ref
		/// </summary>
		public bool HasListCerts2
		{
			get { return _hasListCerts2; }
			private set { _hasListCerts2 = value; }
		}
		/// <summary>
		/// #ref
		/// </summary>
		public SDKInfo sdkInfo { get { return _sdkInfo; } set { _sdkInfo = value; updateIsAvailable(); } }
		/// <summary>
		/// Derives availability from the SDK info alone; SetAvailable can later override the value
		/// this produces.
		/// </summary>
		private void updateIsAvailable()
		{
            // Both fields must be non-empty, e.g. ProductName "X" with Version "" gives false, as
            // does a null sdkInfo.
            _isAvailable = (this._sdkInfo != null && !string.IsNullOrEmpty(this._sdkInfo.ProductName) && !string.IsNullOrEmpty(this._sdkInfo.Version));
		}
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="available"> #ref </param>
		/// <param name="reason"> #ref </param>
		public void SetAvailable(bool available, string reason = null)
		{
			// Overrides whatever the last sdkInfo assignment computed.
			_isAvailable = available;
			// A reason is kept only for the unavailable case, so SetAvailable(true, "x") still
			// clears it.
			_notAvailableReason = available ? null : reason;
		}
		/// <summary>
		/// #ref
		/// </summary>
		/// <returns> #ref </returns>
		public bool IsAvailable()
		{
			// False until GetVersionInfo, SetAvailable or the sdkInfo setter has run.
			return _isAvailable;
		}
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="userData"> #ref </param>
		public void SetUserData(CurrentUserData userData)
		{
			// A null userData resets the client to BackupUrl with no credentials; any other value
			// makes Available true unless choosing the URL throws.
			this._userData = userData;
			if (_userData != null)
			{
				try
				{
					string u;
					// The server URL is chosen in this order: RemoteSigningURL, then
					// FFAuth.LansaTroUrl, then URL. The first non-empty one wins.
					if (!string.IsNullOrEmpty(_userData.RemoteSigningURL))
					{
						u = _userData.RemoteSigningURL;
					}
					else if (!string.IsNullOrEmpty(_userData.FFAuth?.LansaTroUrl))
					{
						u = _userData.FFAuth.LansaTroUrl;
					}
					else
					{
						u = _userData.URL;
					}
					// The source fields above are tested with IsNullOrEmpty but this test uses
					// IsNullOrWhiteSpace, so a RemoteSigningURL of "  " wins the selection and is
					// then replaced by BackupUrl without trying the other fields.
					if (string.IsNullOrWhiteSpace(u))
					{
						Logger.Log("Signer server URL is null or empty, using default.", Logger.Verbosity.DEFAULT);
						u = this.BackupUrl;
					}
					else
					{
						bool wasAlreadyQws = false;
						// Only URLs that CheckUrlEnding_VALNODEX accepts are rewritten to their
						// QWS form. Others pass through unchanged.
						if (Util.CheckUrlEnding_VALNODEX(u, out wasAlreadyQws))
						{
							Logger.Log("Translating WS url into QWS url.", Logger.Verbosity.DEFAULT);
							u = Util.TranslateWSToQWS(u);
						}
					}
					// Url is assigned before Available, so a throw while choosing the URL leaves
					// the previous Url in place and Available false.
					Url = u;
					Logger.Log("Signer url for route resolution: " + u, Logger.Verbosity.DEFAULT);
					Available = true;
				}
				catch (Exception ex)
				{
					Logger.Log("Exception while setting cerificate provider user data: " + ex.Message, Logger.Verbosity.DEFAULT);
					Available = false;
				}
			}
			else
			{
				// BackupUrl is the Url the base constructor set, so clearing user data returns the
				// client to that default endpoint.
				Url = this.BackupUrl;
				Credentials = null;
				Available = false;
			}
		}
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="uri"> #ref </param>
		/// <returns> #ref </returns>
		protected override WebRequest GetWebRequest(Uri uri)
		{
			try
			{
				// The indent is undone in finally, so the log nesting stays balanced even when the
				// base call or the configuration throws.
				Logger.Indent(1);
				WebRequest wr = base.GetWebRequest(uri);
				// 180000 ms, i.e. three minutes, applies to every request this client sends,
				// including long seal and sign operations.
				wr.Timeout = 180000;
				// Applies settings taken from the current user data; with _userData null it still
				// runs, with null passed through.
				WebServiceUtils.ConfigureWebRequest(wr, _userData, null);
				return wr;
			}
			finally
			{
				Logger.Unindent(1);
			}
		}
		
		/**************** constructor *************************************************************/
		
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="userData"> #ref </param>
		public HSMWebServiceEx(CurrentUserData userData) { 
			// BackupUrl must be read before SetUserData, because SetUserData overwrites Url and
			// uses BackupUrl as its fallback.
			BackupUrl = this.Url;
            SetUserData(userData);
		}
		
		/**************** miscstatic *************************************************************/
		
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="filename"> #ref </param>
		/// <returns> #ref </returns>
		public static DocType GetDocType_Detailed(string filename)
		{
			DocType docType;

			// Lower-casing makes the match case-insensitive, e.g. "Report.PDF" gives ".pdf" and so
			// DocType.PDF; a name with no extension gives "" and falls to UNKNOWN.
			string ext = Path.GetExtension(filename).ToLower();
            switch (ext)
            {
				case ".docx"://HSM WS DocType: "MS_WORD",
					docType = DocType.MS_WORD;
					break;
				case ".pptx"://HSM WS DocType: "MS_PWR_PNT",
					docType = DocType.MS_PWR_PNT;
					break;
				case ".xlsx"://HSM WS DocType: "MS_EXCEL",
					docType = DocType.MS_EXCEL;
					break;
				case ".odt"://HSM WS DocType: "ODF",
				case ".odp"://HSM WS DocType: "ODF",
				case ".ods"://HSM WS DocType: "ODF",
					docType = DocType.ODF;
					break;
				case ".xml"://HSM WS DocType: "XML",
					docType = DocType.XML;
					break;
				case ".zfo":
					// Only the .zfo case reads the file, so for every other extension the file
					// need not exist; here it must be readable, and any I/O exception reaches the
					// caller.
					using (FileStream inS = File.OpenRead(filename))
					{
						//Read 8 bytes for file type identification
						byte[] identityBytes = new byte[8];
						int readBytes = inS.Read(identityBytes, 0, 8);
						// A file shorter than two bytes leaves these buffer bytes at zero, so it
						// is treated as XML602FORM.
						if (identityBytes[0] == 80 && identityBytes[1] == 75)
						{//if zip file signature found
							docType = DocType.CMSPKCS7;
						}
						else
						{
							docType = DocType.XML602FORM;
						}
					}
					break;
				case ".pdf":
					docType = DocType.PDF;
					break;
				default:
                    docType = DocType.UNKNOWN;
                    break;
			}
			return docType;
		}
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="certInfo"> #ref </param>
		/// <returns> #ref </returns>
		public static TElX509Certificate GetTElX509Certificate(PKCS11CertInfo2 certInfo)
		{
			// A null input gives a null certificate rather than an exception.
			if (certInfo == null) return null;
			TElX509Certificate winStoreCert = new TElX509Certificate();
			// The certificate is built from the raw X.509 data returned by the service, then
			// tagged with the service alias so later signing can find the key on the HSM.
			winStoreCert.LoadFromBuffer(certInfo.X509CertData);
			winStoreCert.SetNativeHSMAlias(certInfo.Alias);
			return winStoreCert;
		}
				
		/**************** public methods *************************************************************/
		
		

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="FileName"> #ref </param>
		/// <param name="Input"> #ref </param>
		/// <param name="FileType"> #ref </param>
		/// <param name="CertificateID"> #ref </param>
		/// <param name="PrivateKeyPIN"> #ref </param>
		/// <param name="Parent"> #ref </param>
		/// <param name="SigType"> #ref </param>
		/// <param name="addTS"> #ref </param>
		/// <param name="Params"> #ref </param>
		/// <param name="paramsEx"> #ref </param>
		/// <param name="Output"> #ref </param>
		/// <param name="StatusMessage"> #ref </param>
		/// <returns> #ref </returns>
		public int SealEx(string FileName, byte[] Input, DocType FileType, string CertificateID, string PrivateKeyPIN, IWin32Window Parent, SignatureType SigType, bool addTS, string Params, Param[] paramsEx, out byte[] Output, out string StatusMessage)
		{
			// Stays -1 for a cancelled PIN dialog and for an exception thrown by the service call
			// itself.
			int Result = -1;
			Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.SealEx: Entering method", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			try
			{
				// When SetUserData has not marked the client available, the method returns 0 with
				// null Output and StatusMessage and contacts nothing.
				if (!Available)
				{
					Output = null;
					Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.SealEx: Available is false", Logger.Verbosity.DEFAULT);
					StatusMessage = null;
					return 0;
				}

				string usePIN;
				string useParams;
				string useCertificateID;
				// A null PIN means "ask the user"; an empty string is passed through as given, and
				// the dialog also accepts an empty PIN.
				if (PrivateKeyPIN != null)
				{
					usePIN = PrivateKeyPIN;
				}
				else
				{
					SealDlg dlg = new SealDlg(SealDlg.Options.AllowEmptyPIN, Properties.Resources.Seal_Title_HSM);
					dlg.ShowInTaskbar = true;
					dlg.Text = Util.CreateMsgBoxTitle(dlg.Text);
					// Cancelling stops before any service call, returning -1 with the localized
					// cancellation message.
					if (dlg.ShowDialog(Parent) == DialogResult.Cancel)
					{
                        Output = null;
                        StatusMessage = Properties.Resources.Error_Seal_PINDialogCancelled;
                        return Result;
					}
					usePIN = dlg.PIN;
				}

				useParams = Util.StringOrEmpty(Params);
				// Timestamping is turned off by adding a flag to the parameter list, e.g. "A=1"
				// becomes "A=1, NOTIMESTAMP" and null becomes "NOTIMESTAMP"; with addTS true the
				// parameters pass unchanged.
				if (!addTS)
				{
					if (useParams.Length > 0) { useParams += ", "; }
					useParams += "NOTIMESTAMP";
				}

				useCertificateID = CertificateID;
				// With an organization selected, its ID is put in front of the certificate ID,
				// e.g. organization "42" and ID "seal1" give "42@seal1".
				if (_userData != null && _userData.FFAuth != null)
				{
					FFOrganization ffOrg = _userData.FFAuth.SelectedFFOrganization;
					if (ffOrg != null)
					{
						Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.SealEx: _userData.FFAuth.SelectedFFOrganization: (Name: " + ffOrg.Name + ", ID: " + ffOrg.ID + ")", Logger.Verbosity.DEFAULT);
						useCertificateID = ffOrg.ID + "@" + useCertificateID;
					}
				}

				Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.SealEx: Calling HSMWebServiceEx.SealEx with Input: (value: {0}, Length: {1}), CertificateID: {2}, SigType: {3}, Params: {4}", FileName, (Input == null ? 0 : Input.Length), useCertificateID, SigType, useParams), Logger.Verbosity.DEFAULT);
				// This calls the ten-argument SealEx overload, a different signature without the
				// dialog parent, so it does not recurse into this method.
				Result = this.SealEx(
					FileName,//File name
					Input,//Input data
					FileType,//File type
					useCertificateID,//Seal certificate ID
					usePIN,//Seal certificate PIN
					SigType,//Signature standard
					useParams,//Signature parameters
					paramsEx,//Extended parameters
					out Output,//Output byte[] buffer
					out StatusMessage //Output status message
				);
				Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.SealEx: HSMWebServiceEx.SealEx returned with: Result: {0}, OutputLength: {1}, StatusMessage: {2}", Result, (Output == null ? 0 : Output.Length), StatusMessage), Logger.Verbosity.DEFAULT);
			}
			catch (Exception ex)
			{
				// Any exception, from the dialog or the service, is turned into a null Output and
				// the exception text as StatusMessage instead of being thrown.
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.SealEx: Exception while calling Web Service method: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                Util.LogInnerException(ex);
				Output = null;
                StatusMessage = ex.Message;
				return Result;
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.SealEx: Exiting method", Logger.Verbosity.DEFAULT);
			}
			return Result;
		}

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="Params"> #ref </param>
		/// <param name="CertList"> #ref </param>
		/// <param name="rethrow"> #ref </param>
		/// <param name="StatusMessage"> #ref </param>
		/// <returns> #ref </returns>
		public int ListCertsEx(string Params, out PKCS11CertInfo[] CertList, bool rethrow, out string StatusMessage)
		{
			// Unindented in finally, which also runs on the early return and when an exception is
			// rethrown.
			Logger.Indent(1);
			int Result = -1;
			try
			{
				// Unavailable clients return 0 with a null list and no message, without calling
				// the service.
				if (!Available)
				{
					Logger.Log("CertificateProvider.ListCertsEx - Available is false (URL: " + Url + ")", Logger.Verbosity.DEFAULT);
                    CertList = null;
					StatusMessage = null;
					return 0;
				}

				// Stays empty without FFAuth, so then only the caller's Params are sent.
				string userAndOrgIds = string.Empty;
				if (_userData != null && _userData.FFAuth != null)
				{
					// Worked example: user "u7", organization "9" with multi-company IDs on and
					// Params "-x" give "--org-auth:u7-9--org:9 -x"; with the flag off the "-9" is
					// left out.
					userAndOrgIds = "--org-auth:" + _userData.FFAuth.FFUserID;
					FFOrganization ffOrg = _userData.FFAuth.SelectedFFOrganization;
					if (ffOrg != null)
					{
						Logger.Log("CertificateProvider.ListCertsEx - _userData.FFAuth.SelectedFFOrganization: (Name: " + Util.StringValueOrNullStr(ffOrg.Name) + ", ID: " + ffOrg.ID + ")", Logger.Verbosity.DEFAULT);

						if (_userData.FFAuth.UseMultiCompanySoftCardId)
						{
							Logger.Log("CertificateProvider.ListCertsEx - _userData.FFAuth.UseMultiCompanySoftCardId is TRUE", Logger.Verbosity.DEFAULT);
							userAndOrgIds += "-" + ffOrg.ID;
						}

						userAndOrgIds += "--org:" + ffOrg.ID;
					}

					// The separating space is added only when Params has non-blank content, so no
					// trailing space is sent for empty Params.
					if (!string.IsNullOrWhiteSpace(Params))
					{
						userAndOrgIds += " ";
					}
				}

				try
				{
					Logger.Log("ListCertsEx - Using ListCerts2", Logger.Verbosity.DEFAULT);
					PKCS11CertInfo2[] CertList2;
					Result = this.ListCerts2(
						userAndOrgIds + Util.StringOrEmpty(Params),//Params
						"SIG",//CertUsage
						out CertList2,//CertList
						out StatusMessage //StatusMessage
					);
					Logger.Log(string.Format("CertificateProvider.ListCertsEx - Called ListCerts2, Result is: {0}, StatusMessage is: {1}", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
					// The certificate list is logged only for a zero result.
					if (Result == 0)
					{
						LogCertList(CertList2);
					}
					// Reaching this line means ListCerts2 returned without a SOAP fault, whatever
					// its result code.
					HasListCerts2 = true;
                    if(Result == 0)
                    {
						// The richer PKCS11CertInfo2 entries are copied into a base-type array so
						// both service paths hand back the same shape; a non-zero result gives a
						// null list.
						CertList = new PKCS11CertInfo[CertList2.Length];
						for (int i = 0; i < CertList2.Length; i++)
                        {
							CertList[i] = CertList2[i];
                        }
                    } else
                    {
                        CertList = null;
                    }
				}
				catch (System.Web.Services.Protocols.SoapException ex)
				{
					HasListCerts2 = false;
					Logger.Log("CertificateProvider.ListCertsEx - Exception, message is: " + ex.Message, Logger.Verbosity.DEFAULT);
					Logger.Log("CertificateProvider.ListCertsEx - Using ListCerts", Logger.Verbosity.DEFAULT);

					Result = this.ListCerts(
						userAndOrgIds + Util.StringOrEmpty(Params),//Params
						"SIG",//CertUsage
						out CertList,//CertList
						out StatusMessage //StatusMessage
					);
					Logger.Log(string.Format("CertificateProvider.ListCertsEx - Called ListCerts, Result is: {0}, StatusMessage is: {1}", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
					if (Result == 0)
					{
						LogCertList(CertList);
					}

				}

			}
			catch (Exception ex)
			{
				Logger.Log("CertificateProvider.ListCertsEx - Exception while calling Web Service method: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                Util.LogInnerException(ex);
				// With rethrow set the exception leaves the method after logging, so the out
				// values never reach the caller.
				if (rethrow)
				{//Special case when we are using exceptions to update the certificate provider availability info
					throw;
				}
				// Without rethrow, the result keeps its value at the time of the throw (-1 if no
				// service call completed) with a null list and the exception message.
				StatusMessage = ex.Message;
				CertList = null;
				return Result;
			}
			finally
			{
				Logger.Unindent(1);
			}
			return Result;
		}

        /// <summary>
        /// #ref
        /// </summary>
        /// <param name="Params"> #ref </param>
        /// <param name="Certificates"> #ref </param>
        /// <param name="rethrow"> #ref </param>
        /// <param name="StatusMessage"> #ref </param>
        /// <returns> #ref </returns>
        public int ListCertsEx(string Params, out List<HSMCertificate> Certificates, bool rethrow, out string StatusMessage) {
            int Result;
			PKCS11CertInfo[] tmpCertificates;
            // Availability checks, parameter building and the ListCerts2/ListCerts choice all
            // happen in the array overload; this form adds the certificate-store check.
            Result = this.ListCertsEx(Params, out tmpCertificates, rethrow, out StatusMessage);

            // The list is never null on return: a failed or unavailable call yields an empty list
            // next to the result code.
            Certificates = new List<HSMCertificate>();
            if (tmpCertificates != null)
            {

                foreach (PKCS11CertInfo pkcs11Cert in tmpCertificates)
                {
                    // Each certificate is checked separately, so an exception for one is logged
                    // and that certificate is left out while the rest are still added.
                    try
                    {
                        bool isImported;
                        string hsmType;
                        // This check can also remove a revoked or expired certificate from the
                        // Windows store, so listing has that side effect.
                        isImported = IsCertInStorage(pkcs11Cert, out hsmType);
                        Certificates.Add(new HSMCertificate(pkcs11Cert, isImported, hsmType));
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.ListCertsEx(): " + ex.ToString(), Logger.Verbosity.DEFAULT);
                    }
                }
            }

            return Result;
        }

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="Params"> #ref </param>
		/// <param name="rethrow"> #ref </param>
		/// <returns> #ref </returns>
        public async Task<ListCertsResponse> ListCertsExAsync(string Params, bool rethrow) {
            // The response object is created on the caller's thread and filled inside the task;
            // its list exists even if the call returns nothing.
            ListCertsResponse res = new ListCertsResponse();
            res.Certificates = new List<HSMCertificate>();
            // The blocking service call and store scan run on a thread-pool thread; an exception
            // rethrown by ListCertsEx surfaces when the returned task is awaited.
            return await Task.Run(() =>
            { 
                PKCS11CertInfo[] tmpCertificates;
                // Same path as the synchronous list overload, with results written into the shared
                // response object.
                res.Result = this.ListCertsEx(Params, out tmpCertificates, rethrow, out res.StatusMessage);
                if (tmpCertificates != null)
                {

                    foreach (PKCS11CertInfo pkcs11Cert in tmpCertificates)
                    {
                        try
                        {
                            bool isImported;
                            string hsmType;
                            isImported = IsCertInStorage(pkcs11Cert, out hsmType);
                            res.Certificates.Add(new HSMCertificate(pkcs11Cert, isImported, hsmType));
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.ListCertsEx(): " + ex.ToString(), Logger.Verbosity.DEFAULT);
                        }
                    }
                }
                return res;
            });
        }

		private void LogCertList(PKCS11CertInfo[] CertList)
		{
			// A null list logs nothing, while an empty one logs a line saying no certificates came
			// back.
			if (CertList == null)
			{
				return;
			}
			if (CertList.Length == 0)
			{
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.LogCertList: No certificates returned", Logger.Verbosity.DEFAULT);
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (object item in CertList)
			{
				// The derived PKCS11CertInfo2 is tested first, because an item of that type also
				// passes the base-type test and would then lose its AuthMode in the log.
				if (item is PKCS11CertInfo2)
				{
					PKCS11CertInfo2 certInfo = (PKCS11CertInfo2)item;
					sb.AppendLine("Alias: " + certInfo.Alias + ", Status: " + certInfo.Status + ", AuthMode: " + certInfo.AuthMode);
				}
				else if (item is PKCS11CertInfo)
				{
					PKCS11CertInfo certInfo = (PKCS11CertInfo)item;
					sb.AppendLine("Alias: " + certInfo.Alias + ", Status: " + certInfo.Status);
				}
			}
			Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.LogCertList: " + sb.ToString(), Logger.Verbosity.DEFAULT);
		}

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="HashAlgOID"> #ref </param>
		/// <param name="Params"> #ref </param>
		/// <param name="CertificateID"> #ref </param>
		/// <param name="PrivateKeyPIN"> #ref </param>
		/// <param name="Output"> #ref </param>
		/// <param name="StatusMessage"> #ref </param>
		/// <param name="Hash"> #ref </param>
		/// <param name="Parent"> #ref </param>
		/// <returns> #ref </returns>
		public int SignHashEx(byte[] Hash, string HashAlgOID, string CertificateID, string PrivateKeyPIN, IWin32Window Parent, string Params, out byte[] Output, out string StatusMessage)
		{
			string usePIN;
			// PIN handling matches SealEx: null opens the dialog, cancel returns -1 with the
			// cancellation message, and no Available check or exception handling is done here.
			if (PrivateKeyPIN == null)
			{
                SealDlg dlg = new SealDlg(SealDlg.Options.AllowEmptyPIN, Properties.Resources.Seal_Title_HSM);
				dlg.ShowInTaskbar = true;
                dlg.Text = Util.CreateMsgBoxTitle(dlg.Text);
				if (dlg.ShowDialog(Parent) == DialogResult.Cancel)
				{
					Output = null;
					StatusMessage = Properties.Resources.Error_Seal_PINDialogCancelled;
					return -1;
				}
				usePIN = dlg.PIN;
			}
			else
			{
				usePIN = PrivateKeyPIN;
			}
			byte[] hashSignature;
			// The certificate usage is fixed to "SIG"; the hashSignature out value is discarded
			// and only Output is returned to the caller.
			return SignHash(
				Hash,
				HashAlgOID,
				CertificateID,
				usePIN,
				"SIG",
				Params,
				out Output,
				out hashSignature,
				out StatusMessage);
		}
		
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="alias"> #ref </param>
		/// <param name="error"> #ref </param>
		/// <returns> #ref </returns>
		public TElX509Certificate GetCertWithAlias(string alias, out string error) {
			PKCS11CertInfo2[] CertList2;
			// The result code is not tested; the method relies only on whether a non-empty list
			// came back.
			int Result = this.ListCerts2("-c " + alias, "SIG", out CertList2, out error);
			if ((CertList2 != null) && (CertList2.Length > 0))
			{//we have received certificate - return it
				// Only the first match is used when the service returns several certificates for
				// the alias.
				return GetTElX509Certificate(CertList2[0]);
			}
			// did not receive certificate to return
			if (string.IsNullOrEmpty(error))
			{
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetCertWithAlias: Cannot retrieve certificate with alias: '" + alias + "', no error info received.", Logger.Verbosity.DEFAULT);
			}
			else
			{
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetCertWithAlias: Cannot retrieve certificate with alias: '" + alias + "', error received: " + error, Logger.Verbosity.DEFAULT);
			}
			// Null tells the caller nothing was found; the reason is in the error out value, which
			// may itself be empty.
			return null;
		}
		
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="pkcs"> #ref </param>
		/// <param name="hsmType"> #ref </param>
		/// <returns> #ref </returns>
		private bool IsCertInStorage(PKCS11CertInfo pkcs, out string hsmType) {
			// Result stays false unless a store certificate matches, and any exception while
			// opening or scanning the store leaves the method returning false instead of throwing.
			bool result = false;
			int storeIdx = -1;
			TElX509Certificate userCert = null;
			string cryptoProviderName = null;
			Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: pkcs alias: " + pkcs.Alias + ".", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			try
			{
				// The store is opened writable because revoked or expired certificates may be
				// removed below.
				using (TElWinCertStorage wcs = new TElWinCertStorage { ReadOnly = false })
				{
					try
					{
						// A failure to add the store is only logged; the store then holds nothing
						// and the scan is skipped.
						wcs.SystemStores.Add("MY");
					}
					catch (Exception ex)
					{
						Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: Exception attempted to add MY store: {0}", ex), Logger.Verbosity.DEFAULT);
					}
					if (wcs.Count > 0)
					{
						int foundCount = 0;
						// The store is searched in parallel; once foundCount is set, later
						// iterations stop the loop, although iterations already running may still
						// finish.
						Parallel.For(0, wcs.Count, (ctr, loopState) =>
						{
							if (foundCount > 0)
							{
								loopState.Stop();
								return;
							}
							TElX509Certificate cert = wcs.get_Certificates(ctr);
							if (cert == null)
							{
								return;
							}
							TName issuer = cert.IssuerName;
							// Certificates whose issuer name contains this text are skipped, so
							// those store entries are never treated as matches.
							if (issuer.CommonName.Contains("VALNODEX eSigner for PKCS#11"))
							{
								return;
							}

							//check if online version of cert matches offline version of cert
							if (Util.Equals<byte>(cert.CertificateBinary, pkcs.X509CertData))
							{
								try
								{
									userCert = new TElX509Certificate();
									userCert.LoadFromBuffer(pkcs.X509CertData);
								}
								catch (Exception)
								{
								}
								// storeIdx and cryptoProviderName are written from inside the
								// parallel loop and read after it completes.
								storeIdx = ctr;
								string[] toLog = new string[] { "VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: ",
									Util.StringValueOrNullStr(cert.SubjectName.CommonName),
									", ", Util.StringValueOrNullStr(pkcs.Alias),
									" SerialNumber: ", Util.StringValueOrNullStr(BitConverter.ToString(cert.SerialNumber)),
									" found in store."
								};
								Logger.Log(string.Concat(toLog), Logger.Verbosity.DEFAULT);
								Interlocked.Increment(ref foundCount);
								cryptoProviderName = cert.GetCryptoProviderName();
							}
						});
						result = foundCount > 0;
						if (result && storeIdx >= 0)
						{
							// For a REVOKED or EXPIRED certificate the method reports false either
							// way: an entry not from an eToken is kept in the store, while an
							// eToken entry is removed and loses its provider name.
							if ("REVOKED".Equals(pkcs.Status) || "EXPIRED".Equals(pkcs.Status))
							{
								TElX509Certificate storeCert = wcs.get_Certificates(storeIdx);
								if (!storeCert.IsFromEToken())
								{
									string[] toLog = new string[] { pkcs.Status,
										" certificate kept, subject: ", Util.StringValueOrNullStr(storeCert.SubjectName.CommonName),
										" SerialNumber: ", Util.StringValueOrNullStr(BitConverter.ToString(storeCert.SerialNumber)),
										" cryptoProviderName: ", Util.StringValueOrNullStr(cryptoProviderName)
									};
									Logger.Log(string.Concat(toLog), Logger.Verbosity.DEFAULT);
									result = false;
								}
								else
								{
									try
									{
										string[] toLog = new string[] { "VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: ",
											pkcs.Alias,
											", ", (userCert != null ? userCert.SubjectName.CommonName : "(unknown)"),
											", status: ", pkcs.Status,
											", removing certificate from storage."
										};
										Logger.Log(string.Concat(toLog), Logger.Verbosity.DEFAULT);
										((TElCustomCertStorage)wcs).Remove(storeIdx);
										Logger.Log(string.Concat("VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: ", pkcs.Alias, ": certificate removed from storage."), Logger.Verbosity.DEFAULT);
										result = false;
										cryptoProviderName = null;
									}
									catch (Exception exc)
									{
										Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: Exception while removing certificate with status {0}: {1}", pkcs.Status, exc), Logger.Verbosity.DEFAULT);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception eee)
			{
				Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: general exception: {0}", eee), Logger.Verbosity.DEFAULT);
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.IsCertInStorage: result: {0}", result), Logger.Verbosity.DEFAULT);
			}
			// Assigned after finally so the provider name reaches the caller even after a caught
			// exception; it is null when nothing matched.
			hsmType = cryptoProviderName;
			return result;
		}
							
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="list"> #ref </param>
		public static void ResolveImported(List<HSMCertificate> list)
		{
			Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.ResolveImported: Entering method", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			TElWinCertStorage wcs = null;
			try
			{
				wcs = new TElWinCertStorage { ReadOnly = false };
				try
				{
					// A failure to add the store is only logged, leaving an empty store so no
					// entry is marked.
					int idx = wcs.SystemStores.Add("MY");
				}
				catch (Exception ex)
				{
					Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.ResolveImported: Exception attempted to add MY store: {0}", ex), Logger.Verbosity.DEFAULT);
				}
				
				if (wcs.Count > 0)
				{
					// Each list entry gets its own parallel scan of the whole store, so the work
					// grows with list size times store size.
					foreach (HSMCertificate pkcs in list)
					{
						Parallel.For(0, wcs.Count, (ctr, loopState) =>
						{
							TElX509Certificate cert = wcs.get_Certificates(ctr);
							if (cert == null)
							{
								return;
							}
							TName issuer = cert.IssuerName;
							if (issuer.CommonName.Contains("VALNODEX eSigner for PKCS#11"))
							{
								return;
							}
							
							// Matching is by certificate hash on both sides, unlike
							// IsCertInStorage, which compares raw bytes.
							byte[] pkcs11Thumbprint = cert.GetCertificateHash(28929/*CERT_HASH_THUMBPRINT*/);
							byte[] pkcs11Thumbprint1 = pkcs.GetCertHash();
							if (Util.Equals<byte>(pkcs11Thumbprint, pkcs11Thumbprint1))
							{
								// The store index saved here points into this method's store
								// instance, which is disposed in finally.
								pkcs.SetInCertStore(true, ctr);
								pkcs.UpdateProviderName(cert.GetCryptoProviderName());
								loopState.Stop();
							}
						});
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.ResolveImported(): General exception: " + ex.ToString(), Logger.Verbosity.DEFAULT);
			}
			finally
			{
				// The store is disposed on every path, including when constructing it failed and
				// wcs is still null.
				wcs?.Dispose();
				Logger.Unindent(1);
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.ResolveImported: Exiting method", Logger.Verbosity.DEFAULT);
			}
		}
		
		/// <summary>
		/// #ref
		/// </summary>
		public void ClearDomainResolvingPerformedFlag()
		{
			Logger.Log("ClearDomainResolvingPerformedFlag", Logger.Verbosity.DEFAULT);
			// The flag only goes back to false here.
			domainResolvingPerformed = false;
		}
		
		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="CertificateID"> #ref </param>
		/// <param name="CertificatePIN"> #ref </param>
		/// <param name="PropertyName"> #ref </param>
		/// <param name="PropertyValue"> #ref </param>
		/// <param name="StatusMessage"> #ref </param>
		/// <returns> #ref </returns>
		public int SetCertificateProperty(string CertificateID, string CertificatePIN, string PropertyName, string PropertyValue, out string StatusMessage) {
			Logger.Log("SetCertificateProperty - CertificateID: " + Util.StringValueOrNullStr(CertificateID) + ", " + Util.StringValueOrNullStr(PropertyName) + ", " + Util.StringValueOrNullStr(PropertyValue) + ".", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			int Result = -1;
			// Initialized so the out value is set even when the service call throws before
			// assigning it.
			StatusMessage = null;
            try
            {
                // Params and InputDevice are sent as null; an exception leaves Result at -1 with
                // the exception message.
                Result = this.SetCertProperty(
                    null,//Params
					null,//InputDevice
                    CertificateID,//CertificateID
                    CertificatePIN,//Key PIN
                    PropertyName,//PropertyName
                    PropertyValue,//PropertyValue
                    out StatusMessage//StatusMessage (out param)
                );
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format("SetCertificateProperty - Exception: {0}", ex), Logger.Verbosity.DEFAULT);
                StatusMessage = ex.Message;
            }
            finally
            {
				Logger.Unindent(1);
				Logger.Log(string.Format("SetCertificateProperty - Result: {0}, StatusMessage: {1}.", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
			}
			return Result;
		}

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="UserName"> #ref </param>
		/// <param name="UserMail"> #ref </param>
		/// <param name="OrgCountry"> #ref </param>
		/// <param name="PIN"> #ref </param>
		/// <param name="PUK"> #ref </param>
		/// <param name="CertType"> #ref </param>
		/// <param name="Params"> #ref </param>
		/// <param name="TestCert"> #ref </param>
		/// <param name="responseData"> #ref </param>
		/// <param name="StatusMessage"> #ref </param>
		/// <returns> #ref </returns>
		public int CreateCertificateRequest(string UserName, string UserMail, string OrgCountry, string PIN, string PUK, HsmCertType CertType, string Params, bool TestCert, out HSMNewCertRequestResponseData responseData, out string StatusMessage)
		{
			Logger.Log("CertificateProvider.CreateCertificateRequest - UserName: " + Util.StringValueOrNullStr(UserName) + ", " + Util.StringValueOrNullStr(UserMail) + ".", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			int Result = -1;
			// responseData stays null unless the service returns 0, so callers can test it instead
			// of the code.
			responseData = null;
			StatusMessage = null;
			try
			{
                string FreeParamValue;
				// A test certificate uses a fixed name and organization and ignores UserName;
				// e-mail and country are added in both cases.
				if (TestCert)
				{
					FreeParamValue = "CN=" + Dalvavia.Utils.EscapeDN("Test User") + ", O=Test Organization, ";
				}
				else
				{
                    FreeParamValue = "CN=" + Dalvavia.Utils.EscapeDN(Util.StringOrEmpty(UserName)) + ", ";
                }
                FreeParamValue += "E=" + Dalvavia.Utils.EscapeDN(Util.StringOrEmpty(UserMail)) + ",C=" + Util.StringOrEmpty(OrgCountry);
				HSMNewCertRequestResponseData data = new HSMNewCertRequestResponseData();
				Result = CreateCertRequest2(
                    null,//Params
                    null,//InputDevice
                    FreeParamValue,//FreeParamValue
                    PIN,//PIN
                    PUK,//PUK
                    (int)CertType,//CertType
                    Params,//Params
                    out data.PKCS10Request,//PKCS10Request
					out data.ModuleSerial,//ModuleSerial
					out data.CardSerial,//CardSerial
					out data.CertificateID,//CertificateID
                    out data.SKID,//SKID
                    out data.SignedCSR,//SignedCSR
                    out data.KeyParams,//KeyParams
                    out StatusMessage//StatusMessage
                );
                // On a non-zero result the partly filled data object is dropped and only
                // StatusMessage describes the failure.
                if (Result == 0)
				{
					responseData = data;
				}
            }
			catch (Exception ex)
			{
				Logger.Log("@DiagnosticInfo.CreateCertificateRequest - exception while calling GenerateKeyPair: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				StatusMessage = ex.Message;
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log(string.Format("CertificateProvider.CreateCertificateRequest - Result: {0}, StatusMessage: {1}", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
			}
			return Result;
		}

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="CertID"> #ref </param>
		/// <param name="PIN"> #ref </param>
		/// <param name="NewCertPIN"> #ref </param>
		/// <param name="NewCertPUK"> #ref </param>
		/// <param name="renewalData"> #ref </param>
		/// <param name="Params"> #ref </param>
		/// <param name="responseData"> #ref </param>
		/// <param name="StatusMessage"> #ref </param>
		/// <returns> #ref </returns>
		public int CreateRenewalCertificateRequest(string CertID, string PIN, string NewCertPIN, string NewCertPUK, PSRenewalData renewalData, string Params, out HSMCertRenewalRequestResponseData responseData, out string StatusMessage)
		{
			Logger.Log("CertificateProvider.CreateCertificateRenewal - CertificateID: " + Util.StringValueOrNullStr(CertID) + ".", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			StatusMessage = null;
			responseData = null;
			int Result = -1;
			try
			{
				// The serial uses the X format, which for an integer type is uppercase
				// hexadecimal, e.g. 255 becomes "FF"; GIVEN carries renewalData.Email and SN is
				// sent empty. A null renewalData throws here and is turned into -1 with the
				// exception message.
				string FreeParamValue = "SERIAL=" + string.Format("{0:X}", renewalData.SerialNo) +
					",ISSUER=" + renewalData.IssuingCA +
					",DN=" + renewalData.SubjectCN +
					",GIVEN=" + renewalData.Email +
					",SN=";
				HSMCertRenewalRequestResponseData data = new HSMCertRenewalRequestResponseData();
				// Params and InputDevice go out as null while the caller's Params fill the later
				// Params slot.
				Result = this.CreateRenewRequest(
					null,//Params
					null,//InputDevice
					CertID,//CertificateID
					PIN,//PIN
					NewCertPIN,//NewCertPIN
					NewCertPUK,//NewCertPUK
					FreeParamValue,//FreeParamValue
					Params,//Params
					out data.RequestText,
					out data.PKCS10Request,
					out data.ModuleSerial,
					out data.CardSerial,
					out data.NewCertificateID,
					out data.SKID,
                    out data.SignedCSR,
                    out data.SignedRenewRequest,
                    out StatusMessage
				);
				// As with new requests, responseData is published only on a zero result.
				if (Result == 0)
				{
					responseData = data;
				}
			}
			catch (Exception ex)
			{
				Logger.Log("@DiagnosticInfo.CreateCertificateRequest - exception while calling GenerateKeyPair: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				StatusMessage = ex.Message;
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log(string.Format("CertificateProvider.CreateCertificateRenewal - Result: {0}, StatusMessage: {1}", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
			}
			return Result;
		}

        /// <summary>
        /// #ref
        /// </summary>
        /// <param name="certData"> #ref </param>
        /// <param name="CertificateID"> #ref </param>
        /// <param name="StatusMessage"> #ref </param>
        /// <returns> #ref </returns>
        public int ImportCertificate(byte[] certData, out string CertificateID, out string StatusMessage)
		{
			Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.ImportCertificate: ", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			CertificateID = null;
			StatusMessage = null;
			int Result = -1;
			try
			{
				// Params and InputDevice go out as null; CertificateID is set only by the service
				// and stays null if the call throws.
				Result = this.ImportCert(
					null,//Params
					null,//InputDevice
					certData,//CertData
					out CertificateID,
					out StatusMessage
				);
				// A non-zero result is logged here but still returned to the caller as is.
				if (Result != 0)
				{
					Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.ImportCertificate: Error while importing certificate. Result: {0}, StatusMessage: {1}", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
				}
			}
			catch (Exception ex)
			{
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.ImportCertificate: Exception while calling Web Service method: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				StatusMessage = ex.Message;
			}
			finally
			{
				Logger.Unindent(1);
                Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.ImportCertificate: Result: {0}, StatusMessage: {1}, CertificateID: {2}", Result, Util.StringValueOrNullStr(StatusMessage), Util.StringValueOrNullStr(CertificateID)), Logger.Verbosity.DEFAULT);
			}
			return Result;
		}

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="CertificateID"> #ref </param>
		/// <param name="StatusMessage"> #ref </param>
		/// <returns> #ref </returns>
		public int DeleteCertificate(string CertificateID, out string StatusMessage)
		{
			Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.DeleteCertificate: CertificateID: " + Util.StringValueOrNullStr(CertificateID) + ".", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			StatusMessage = null;
			int Result = -1;
			try
			{
				// Params and InputDevice go out as null; an exception leaves Result at -1 with the
				// exception message as StatusMessage.
				Result = this.DeleteCert(
					null,//Params
					null,//InputDevice
					CertificateID,
					out StatusMessage
				);
				if (Result != 0)
				{
					Logger.Log(string.Format("CertificateProvider.DeleteCertificate - Error while deleting certificate. Result: {0}, StatusMessage: {1}", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
				}
			}
			catch (Exception ex)
			{
				Logger.Log(string.Format("CertificateProvider.DeleteCertificate - Exception while calling Web Service method: {0}", ex), Logger.Verbosity.DEFAULT);
				StatusMessage = ex.Message;
			}
			finally
			{
				Logger.Unindent(1);
                Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.DeleteCertificate - Result: {0}, StatusMessage: {1}", Result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
			}
			return Result;
		}

		/// <summary>
		/// #ref
		/// </summary>
		/// <param name="log"> #ref </param>
		/// <param name="rethrow"> #ref </param>
		/// <returns> #ref </returns>
		public string GetVersionInfo(bool log, bool rethrow)
		{
			string rv = null;
			Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo: Entering method", Logger.Verbosity.DEFAULT);
			Logger.Indent(1);
			try
			{
				// Calls the base service method directly, which bypasses this overload and its
				// redirect handling.
				string versionInfoStr = base.GetVersionInfo();
				if (versionInfoStr != null)
				{
					if (log)
					{
						Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo - version info: " + versionInfoStr + ".", Logger.Verbosity.DEFAULT);
					}
					// The setter recomputes _isAvailable from the parsed info, but
					// SetAvailable(true) below then forces it true whatever the parse gave.
					sdkInfo = new SDKInfo(versionInfoStr);
					if (log)
					{
						Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo: SDK MaxRequestLength = {0}", sdkInfo.MaxRequestLength), Logger.Verbosity.DEFAULT);
					}
					SetAvailable(true);
					return versionInfoStr;
				}

				// A null response records an unavailable state; with log false rv stays null, so
				// the stored reason is null too.
				if (log)
				{
					Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo - ERROR No cert server available", Logger.Verbosity.DEFAULT);
					rv = Properties.Resources.Error_Login_NullResponse;
				}
			}
			catch (WebException ex)
			{
				HttpWebResponse httpRes = ex.Response as HttpWebResponse;
				// -1 stands for an exception with no HTTP response, such as a failed connection.
				int sc = (int?)httpRes?.StatusCode ?? -1;
				Logger.Log(string.Format("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo - Exception: {0}, {1}", sc, ex.Message), Logger.Verbosity.DEFAULT);
				// Only 301, 302 and 307 redirects with a Location header are followed; other codes
				// fall through to the error path.
				if (sc == 301 || sc == 302 || sc == 307)
				{
					string loc = ex.Response.Headers["Location"];
					if (!string.IsNullOrEmpty(loc))
					{
						if (loc.StartsWith("/"))
						{
							try
							{
								Uri u = new Uri(this.Url);
								loc = u.GetLeftPart(UriPartial.Authority) + loc;
								Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo - new location: " + loc, Logger.Verbosity.DEFAULT);
							}
							catch (Exception innerExc)
							{
								Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo - exception while getting url base: " + innerExc.Message, Logger.Verbosity.DEFAULT);
							}
						}
						// Url is replaced before the retry, so the new address stays in use for
						// later calls even if the retry fails.
						Url = loc;
						return GetVersionInfo(log, rethrow);
					}
				}
				rv = ex.Message;
				// With rethrow the exception propagates and SetAvailable(false) below is skipped,
				// leaving availability as it was.
				if (rethrow) throw;
			}
			catch (Exception ex)
			{
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo - exception while getting version info: " + ex.ToString(), Logger.Verbosity.DEFAULT);
				rv = ex.Message;
				if (rethrow) throw;
			}
			finally
			{
				Logger.Unindent(1);
				Logger.Log("VALNODEX.eSigner.FRM.HSMWebServiceEx.GetVersionInfo: Exiting method", Logger.Verbosity.DEFAULT);
			}
			// Reached only on failure without rethrow: availability becomes false with the
			// collected reason and the method returns null.
			SetAvailable(false, rv);
			return null;
		}


	}
}
