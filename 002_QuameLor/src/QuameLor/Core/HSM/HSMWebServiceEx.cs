/*
 * Wraps a SOAP signing web service client for a remote HSM. It picks the service URL from the
 * current user's data and gives each outgoing request a three-minute timeout and any pending
 * headers. It exposes sealing, hash signing, certificate listing, new and renewal certificate
 * requests, import, deletion and property calls, most of which log their steps and turn exceptions
 * into a status message with a -1 result. Two flags are kept apart: Available follows whether
 * SetUserData could set a URL and gates SealEx and ListCertsEx, while hsmAvailable follows the
 * version probe in GetVersionInfo and is what IsAvailable reports. Listed certificates are matched
 * against the Windows personal store, either one at a time while listing or for a whole list in
 * ResolveImported, to mark which are imported and which crypto provider holds them.
 */
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.FormFlow;
using QuameLor.Core.HSMService;
using QuameLor.Core.Localization;
using QuameLor.Core.Logging;
using Logger = QuameLor.Core.Logging.Logger;
using QuameLor.Core.PS;
using Newtonsoft.Json;
using SBCustomCertStorage;
using SBWinCertStorage;
using SBX509;
using Dalvavia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using System.Windows.Forms;

namespace QuameLor.Core.HSM
{
	/// <summary>
	/// Extends the service proxy; each public wrapper calls a proxy method for the same task and
	/// keeps the proxy's int result, where the code treats 0 as success (lists and response data
	/// are only handed out on 0).
	/// </summary>
	public class HSMWebServiceEx : HSMService.TSPWebService
	{
        /// <summary>
        /// Prefixes of a signing profile's certificate hash that mark a certificate from the USB
        /// HSM token and from the Bluetooth signing token: the hash is the certificate's ID
        /// (CreateCertificateID), which keeps the certificate's HSM or SBT label prefix.
        /// </summary>
        public const string USBHSM_CERTIFICATE_PREFIX = TElX509CertificateExtension.HSM_PREFIX;
        public const string SIGNATURE_CERTIFICATE_PREFIX_SBT = TElX509CertificateExtension.SBT_PREFIX;

        /**********************************************************************/
        /* prvni inicializace
         */

		internal readonly string originalUrl;
		private bool isDomainResolvingPerformed = false;
		/// <summary>
		/// User whose URLs, FFAuth login and selected organization shape the service URL, the seal
		/// certificate ID and the listing query; it is also passed to WebServiceUtils for every
		/// request.
		/// </summary>
		private CurrentUserData userData;

        /// <summary>
        /// Url is captured before SetUserData overwrites it, so a later SetUserData(null) can
        /// restore the constructor-time address.
        /// </summary>
        public HSMWebServiceEx(CurrentUserData userData)
		{
			this.originalUrl = this.Url;
			this.SetUserData(userData);
		}

        /**********************************************************************/
        /* konfigurace servisy
         */

		private bool available = false;
		/// <summary>
		/// True once SetUserData has assigned a URL without throwing; false for null user data or a
		/// failure. While false, SealEx and ListCertsEx return 0 with null outputs instead of
		/// calling the service.
		/// </summary>
		public bool Available
		{
			get
			{
				return available;
			}
			private set
			{
				available = value;
			}
		}

		private bool hasListCerts2 = false;
		/// <summary>
		/// Set by ListCertsEx: true after listCerts2 returned normally, false after it threw a
		/// SoapException and the older listCerts call was used instead.
		/// </summary>
		public bool HasListCerts2
		{
			get
			{
				return hasListCerts2;
			}
			private set
			{
				hasListCerts2 = value;
			}
		}

		private SDKInfo m_sdkInfo;
		/// <summary>
		/// Setting it recomputes hsmAvailable, so an SDKInfo with an empty ProductName or Version
		/// turns IsAvailable false until SetAvailable says otherwise.
		/// </summary>
		public SDKInfo sdkInfo
		{
			get
			{
				return m_sdkInfo;
			}
            set
            {
                this.m_sdkInfo = value;
                this.UpdateHsmAvailability();
            }
		}

        /// <summary>
        /// hsmAvailable needs a non-null SDKInfo with both ProductName and Version non-empty; for
        /// example, a ProductName with an empty Version gives false.
        /// </summary>
        private void UpdateHsmAvailability()
        {
            hsmAvailable = m_sdkInfo != null &&
                !string.IsNullOrEmpty(m_sdkInfo.ProductName) &&
                !string.IsNullOrEmpty(m_sdkInfo.Version);
        }

        private bool hsmAvailable = false; // zda jsme WS, ktery implementuje QWS a umime podepisovat a sifrovat
        /// <summary>
        /// Kept only while unavailable; SetAvailable(true) resets it to null.
        /// </summary>
        private string unavailableReason;
        /// <summary>
        /// Extra headers for the next request only: filled by SetAdditionalHeaders, handed to
        /// WebServiceUtils in GetWebRequest and cleared right after.
        /// </summary>
        private WebHeaderCollection webHeaders;

        /// <summary>
        /// Overrides the hsmAvailable value derived from sdkInfo; GetVersionInfo calls it with true
        /// after a reply and with false plus the status message after a failure.
        /// </summary>
        public void SetAvailable(bool available, string reason = null)
        {
            hsmAvailable = available;
            unavailableReason = !available ? reason : null;
        }
        public bool IsAvailable()
        {
			return hsmAvailable;
        }

        /// <summary>
        /// Chooses and normalizes the service URL for the given user; any exception on the way is
        /// logged and leaves Available false.
        /// </summary>
        public void SetUserData(CurrentUserData userData)
		{
			this.userData = userData;
			if (this.userData != null)
			{
				try
				{
					string url;
					// The address is taken in order of priority: RemoteSigningURL, then the FFAuth
					// LansaTro URL, then the plain URL. The first non-empty one wins.
					if (!string.IsNullOrEmpty(this.userData.RemoteSigningURL))
						url = this.userData.RemoteSigningURL;
					else if (!string.IsNullOrEmpty(this.userData.FFAuth?.LansaTroUrl))
						url = this.userData.FFAuth.LansaTroUrl;
					else
						url = this.userData.URL;

					// A blank result is only logged here: it is still assigned to Url below, and
					// Available still becomes true.
					if (string.IsNullOrWhiteSpace(url))
					{
						Logger.Log("Error_Login_FailedToGetURLLansatroEmpty", Logger.Verbosity.DEFAULT);
					}
                    else
                    {
                        bool endWithQWS;
                        // When CheckUrlEnding_LTD returns true, the address is rewritten by
                        // TranslateWSToQWS before it is stored.
                        if (Util.CheckUrlEnding_LTD(url, out endWithQWS) != false)
                        {
                            Logger.Log("Passed url address '" + url + "' is not valid HSM LansaTro url => it will be automatically translated to the valid url", Logger.Verbosity.DEFAULT);
                            url = Util.TranslateWSToQWS(url);
                        }
                    }

                    this.Url = url;
					Logger.Log("URL set to " + url, Logger.Verbosity.DEFAULT);
					Available = true;
				}
				catch (Exception exc)
				{
					Logger.Log("Error setting URL: " + exc.Message, Logger.Verbosity.DEFAULT);
					Available = false;
				}
			}
			else
			{
				// Without a user, the client goes back to the URL it was built with and drops any
				// credentials set earlier.
				this.Url = this.originalUrl;
				this.Credentials = null;
				Available = false;
			}
		}
		/// <summary>
		/// Every proxy call builds its request here. The request gets a 180000 ms timeout (3 × 60 ×
		/// 1000). WebServiceUtils then configures it from userData and the pending headers, which
		/// are cleared at once so they apply to this one request only, and WSRequestAgent is told
		/// it is about to run. The log indent is closed in finally even when a step throws.
		/// </summary>
		protected override WebRequest GetWebRequest(Uri uri)
		{
			try
			{
				Logger.Indent();

				WebRequest request = base.GetWebRequest(uri);
				request.Timeout = 3 * 60 * 1000;
				WebServiceUtils.ConfigureWebRequest(request, userData, webHeaders);
                ClearWebHeaders();
                WSRequestAgent.WsRequestExecuting(request);
                return request;
			}
            finally
            {
		        Logger.Unindent();
            }
		}

		protected override WebResponse GetWebResponse(WebRequest request)
        {
            // WSRequestAgent hears of the response before the base call fetches it, with null as
            // the second argument.
            WSRequestAgent.WsResponseReceived(request, null);
            return base.GetWebResponse(request);
		}

        /**********************************************************************/
        /* funkce webove sluzby
         */
			
		/// <summary>
		/// Vraci typ zpravy.
		/// </summary>
		/// <param name="filename">Nazev dokumentu k identifikaci typu.</param>
		public static HSMService.DocType GetDocType_Detailed(string filename)
		{
            // Every branch below overwrites this start value, so an unrecognized extension gives
            // UNKNOWN, not PDF.
            HSMService.DocType res = HSMService.DocType.PDF;
			// The extension is lower-cased first, so "Report.DOCX" maps to MS_WORD. A name without
			// an extension gives an empty string and falls to UNKNOWN. A null name yields a null
			// extension, and ToLower then throws NullReferenceException.
			switch (Path.GetExtension(filename).ToLower())
			{
				case ".docx":
					res = HSMService.DocType.MS_WORD;
					break;
				case ".pptx":
					res = HSMService.DocType.MS_PWR_PNT;
					break;
				case ".xlsx":
					res = HSMService.DocType.MS_EXCEL;
					break;
				case ".ods":
				case ".odt":
				case ".odp":
					res = HSMService.DocType.ODF;
					break;
				case ".xml":
					res = HSMService.DocType.XML;
					break;
				case ".zfo":
					// rozlisime, o co se jedna (CMS_PKCS_7 nebo XML_602_FORM)
					using (var fileInStream = File.OpenRead(filename))
					{
						// This is the one case that reads the file, so the path must exist and be
						// readable; a compressed form counts as CMSPKCS7 and anything else as
						// XML602FORM.
						if (Util.CheckZFOStreamIsCompressedForm(fileInStream))
						{
							res = HSMService.DocType.CMSPKCS7;
						}
						else
						{
							res = HSMService.DocType.XML602FORM;
						}
					}
					break;
				case ".pdf":
					res = HSMService.DocType.PDF;
					break;
				default:
					res = HSMService.DocType.UNKNOWN;
					break;
            }
            return res;
        }

        /// <summary>
        /// Builds an SBX509 certificate from the entry's X509CertData bytes and tags it with the
        /// entry's alias; a null entry gives null.
        /// </summary>
        public static SBX509.TElX509Certificate GetTElX509Certificate(HSMService.PKCS11CertInfo2 certInfo)
        {
            if (certInfo == null)
                return null;

            var tCert = new SBX509.TElX509Certificate();
            tCert.LoadFromBuffer(certInfo.X509CertData);
            tCert.SetNativeHSMAlias(certInfo.Alias);
            return tCert;
        }

		/// <summary>
		/// Seals a document through the service. It returns 0 with null outputs while Available is
		/// false, and asks for the PIN when none is given. It then adds the no-timestamp flag and
		/// the organization prefix and calls the shorter SealEx overload. An exception is logged
		/// with its inner exceptions and its message becomes StatusMessage, while the result stays
		/// whatever result_0 held.
		/// </summary>
		public int SealEx(string FileName, byte[] Input, HSMService.DocType FileType, string CertificateID, string PrivateKeyPIN, IWin32Window Parent, HSMService.SignatureType SigType, bool addTS, string Params, HSMService.Param[] paramsEx, out byte[] Output, out string StatusMessage)
		{
			// Stays -1 when the PIN dialog is cancelled or when an exception occurs before the
			// service call returns.
			int result_0 = -1;
			Logger.Log("Seal optic stamp - Start", Logger.Verbosity.DEFAULT);
			Logger.Indent();
			try
			{
                if (!Available)
                {
                    Output = null;
                    Logger.Log("queue ws url not available for seal (address refused to return qws service)", Logger.Verbosity.DEFAULT);
                    StatusMessage = null;
                    return 0;
                }


				string sealPrivateKeyPin;
				// Only a null PIN opens the dialog, which is created with AllowEmptyPIN; an empty
				// string is passed on as the PIN. Cancel returns -1 with a localized message.
				if (PrivateKeyPIN == null)
				{
					var sealDlg = new SealDlg(SealDlg.Options.AllowEmptyPIN, Properties.Resources.Seal_Title_HSM)
					{
						ShowInTaskbar = true
					};
					sealDlg.Text = Util.CreateMsgBoxTitle(sealDlg.Text);
					if (sealDlg.ShowDialog(Parent) == DialogResult.Cancel)
					{
						Output = null;
						StatusMessage = Properties.Resources.Error_Seal_PINDialogCancelled;
						return result_0;
					}
					sealPrivateKeyPin = sealDlg.PIN;
				}
				else
				{
					sealPrivateKeyPin = PrivateKeyPIN;
				}

				string paramsSeal;
				paramsSeal = Util.StringOrEmpty(Params);
				// Without a timestamp, the flag is appended, joined by & only if Params already
				// had content: null Params gives "AddTimestamp=No", and "a=1" gives
				// "a=1&AddTimestamp=No".
				if (!addTS)
				{
					if (paramsSeal.Length > 0)
						paramsSeal += "&";
					paramsSeal += "AddTimestamp=No";
				}

                string certificateId = CertificateID;
                // With a selected FFAuth organization, the ID sent is the organization ID, then
                // ID_CERT_SEPARATOR, then the caller's ID; otherwise CertificateID is sent
                // unchanged.
                if (this.userData != null && this.userData.FFAuth != null)
                {
                    FFOrganization organization = this.userData.FFAuth.SelectedFFOrganization;
                    if (organization != null)
                    {
                        Logger.Log("Seal with organization " + organization.Name + " (" + organization.ID + ")", Logger.Verbosity.DEFAULT);
                        certificateId = organization.ID + CrossConsts.ID_CERT_SEPARATOR + certificateId;
                    }
                }

                string logMessage = "Seal file with parameters: FileName=[{0}], Lenght([{1}]), CertificateID=[{2}], SigType=[{3}], Params=[{4}]";
                // A null Input logs length 0; the PIN is left out of the log line.
                Logger.Log(string.Format(logMessage, FileName, Input == null ? 0 : Input.Length, certificateId, SigType, paramsSeal), Logger.Verbosity.DEFAULT);

                this.ConfigureQWSRequestContentEncoding("gzip");
                // Calls the overload without Parent and addTS; its result and outputs are returned
                // unchanged.
                result_0 = SealEx(FileName, Input, FileType, certificateId, sealPrivateKeyPin, SigType, paramsSeal, paramsEx, out Output, out StatusMessage);

				logMessage = "Seal SealEx: result_0 [{0}], result Length [{1}], StatusMessage [{2}]";
				Logger.Log(string.Format(logMessage, result_0, Output == null ? 0 : Output.Length, StatusMessage), Logger.Verbosity.DEFAULT);
            }
            catch (Exception exc)
            {
                Logger.Log("Exception: " + exc.ToString(), Logger.Verbosity.DEFAULT);
                Util.LogInnerException(exc);
                Output = null;
                StatusMessage = exc.Message;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("Seal optic stamp - End", Logger.Verbosity.DEFAULT);
            }
            return result_0;
        }

        /// <summary>
        /// Replaces rather than merges the pending headers. The collection is created on first use
        /// or emptied, then each key's values are added one by one, so a key with two values gives
        /// two Add calls. Null leaves an empty set.
        /// </summary>
        private void SetAdditionalHeaders(WebHeaderCollection additionalHeaders)
        {
            if (webHeaders == null)
            {
                webHeaders = new WebHeaderCollection();
            }
            else
            {
                ClearWebHeaders();
            }
            if (additionalHeaders == null)
            {
                return;
            }
            for (int i = 0; i < additionalHeaders.Count; i++)
            {
                string key = additionalHeaders.GetKey(i);
                string[] values = additionalHeaders.GetValues(key);
                for (int j = 0; j < values.Length; j++)
                {
                    webHeaders.Add(key, values[j]);
                }
            }
        }

        private void ClearWebHeaders()
        {
            if (webHeaders != null)
            {
                webHeaders.Clear();
            }
        }
		/// <summary>
		/// Lists the user's PKCS#11 certificates, trying listCerts2 and falling back to listCerts
		/// on a SoapException. It returns 0 with a null CertList while Available is false. Any
		/// other exception is logged and either rethrown or turned into StatusMessage, with a null
		/// list and -1.
		/// </summary>
		public int ListCertsEx(string Params, WebHeaderCollection additionalHeaders, out HSMService.PKCS11CertInfo[] CertList, bool rethrow, out string StatusMessage)
		{
			Logger.Indent();
			int result_0 = -1;
			try
			{
				if (!Available)
				{
					CertList = null;
					Logger.Log("Service is not available, because address refused to return qws service (list cert of certificates on URL " + Url + ")", Logger.Verbosity.DEFAULT);
					StatusMessage = null;
					return 0;
				}

				string stringParams = string.Empty;
				// With FFAuth, the query starts with the login. For a selected organization it
				// adds the organization ID as SoftCardId when UseMultiCompanySoftCardId is set,
				// and as certificateId in every case, then an & if caller Params follow. Example:
				// user u1, organization 42, multi-company on and Params "x=1" give
				// "FormflowLogin=u1&SoftCardId=42&certificateId=42&x=1". Without FFAuth, only
				// Params is sent.
				if (userData != null && userData.FFAuth != null)
				{
					stringParams = string.Format("FormflowLogin={0}", userData.FFAuth.FFUserID);
					var organization = userData.FFAuth.SelectedFFOrganization;
					if (organization != null)
					{
						Logger.Log("List certificates for organization " + Util.StringValueOrNullStr(organization.Name) + " (" + organization.ID + ")", Logger.Verbosity.DEFAULT);
						if (userData.FFAuth.UseMultiCompanySoftCardId)
						{
							Logger.Log("Using company credentials to list certificates", Logger.Verbosity.DEFAULT);
							stringParams = stringParams + "&SoftCardId=" + organization.ID;
						}
						stringParams = stringParams + "&certificateId=" + organization.ID;
                    }
                    if (!string.IsNullOrWhiteSpace(Params))
                    {
                        stringParams = stringParams + "&";
                    }
                }

                try
                {
					Logger.Log("Webservice method listCerts2 used", Logger.Verbosity.DEFAULT);
                    // Headers are set again before each attempt because GetWebRequest clears them
                    // once a request is built.
                    SetAdditionalHeaders(additionalHeaders);
                    ConfigureQWSRequestContentEncoding("gzip");
					result_0 = ListCerts2(stringParams + Util.StringOrEmpty(Params), CrossConsts.URN_PKCS_11, out HSMService.PKCS11CertInfo2[] certList2, out StatusMessage);
					Logger.Log(string.Format("ListCerts2: result_0=[{0}], StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
					if (result_0 == 0)
					{
						CheckAndPrintCertificatesStatus(certList2);
					}
					// Reached only when listCerts2 returned normally, whatever its result code.
					HasListCerts2 = true;
					if (result_0 == 0)
					{
						// The PKCS11CertInfo2 entries are copied into a base-typed array one by
						// one; each keeps its runtime type.
						CertList = new PKCS11CertInfo[certList2.Length];
						for (int i = 0; i < certList2.Length; i++)
						{
							CertList[i] = certList2[i];
						}
					}
					else
					{
						CertList = null;
					}
					return result_0;
				}
				catch (SoapException soapException)
				{
					HasListCerts2 = false;
					Logger.Log("Exception " + soapException.Message, Logger.Verbosity.DEFAULT);
					Logger.Log("Try execute fallback metoda listCerts", Logger.Verbosity.DEFAULT);
                    SetAdditionalHeaders(additionalHeaders);
                    this.ConfigureQWSRequestContentEncoding("gzip");
					result_0 = ListCerts(stringParams + Util.StringOrEmpty(Params), CrossConsts.URN_PKCS_11, out CertList, out StatusMessage);
					Logger.Log(string.Format("ListCerts: result_0=[{0}], StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
					if (result_0 == 0)
					{
						CheckAndPrintCertificatesStatus(CertList);
					}
					return result_0;
				}
			}
			catch (Exception exc)
            {
                Logger.Log("Exception: " + exc.ToString(), Logger.Verbosity.DEFAULT);
                Util.LogInnerException(exc);
                if (rethrow)
                {
                    throw;
                }
                StatusMessage = exc.Message;
                CertList = null;
                return result_0;
            }
            finally
            {
		        Logger.Unindent();
            }
        }

		/// <summary>
		/// Wraps the raw listing into HSMCertificate objects, checking each one against the Windows
		/// store. Certificates is an empty list, not null, when the listing gave nothing. An entry
		/// whose check or wrapping throws is logged and left out.
		/// </summary>
		public int ListCertsEx(string Params, WebHeaderCollection additionalHeaders, out List<HSMCertificate> Certificates, bool rethrow, out string StatusMessage)
		{
			int result_0 = ListCertsEx(Params, additionalHeaders, out HSMService.PKCS11CertInfo[] CertList, rethrow, out StatusMessage);

			Certificates = new List<HSMCertificate>();
			if (CertList != null)
			{
				foreach (var cert in CertList)
				{
					try
					{
						bool isImported = IsThisCertificateImported(cert, out string csp);
						Certificates.Add(new HSMCertificate(cert, isImported, csp));
					}
					catch (Exception e)
					{
						Logger.Log("[ERR] Unexpected exception, skipping the certi: " + e.ToString(), Logger.Verbosity.DEFAULT);
						continue;
					}
				}
				// Runs after every HSMCertificate has been built and drops the raw certificate
				// bytes from each listed entry.
				foreach (var cert in CertList)
				{
					cert.X509CertData = null;
				}
			}

			return result_0;
		}

        /// <summary>
        /// Logs one numbered line per non-null entry, adding AuthMode only for PKCS11CertInfo2
        /// entries; null entries are skipped and not counted. Example: [info2, null, info] logs
        /// entries 1 and 2 and a count of 2. A null list logs nothing, and an empty one logs that
        /// the HSM has no certificates.
        /// </summary>
        private void CheckAndPrintCertificatesStatus(PKCS11CertInfo[] certList)
        {
            if (certList == null)
            {
                return;
            }
            if (certList.Length == 0)
            {
                Logger.Log("No certificates in HSM", Logger.Verbosity.DEFAULT);
            }
            else
            {
                int i = 1;
                StringBuilder sb = new StringBuilder();
                foreach (PKCS11CertInfo certInfo in certList)
                {
                    PKCS11CertInfo2 certInfo2 = certInfo as PKCS11CertInfo2;
                    if (certInfo2 != null)
                        sb.AppendLine(string.Format("{0}. [Alias='{1}'] [Status='{2}'] [AuthMode='{3}']", i++, certInfo2.Alias, certInfo2.Status, certInfo2.AuthMode));
                    else
                    {
                        if (certInfo != null)
                            sb.AppendLine(string.Format("{0}. [Alias='{1}'] [Status='{2}'] ", i++, certInfo.Alias, certInfo.Status));
                    }
                }
                Logger.Log(string.Format("Number of certificates at HSM = {0}, Certificates={1}", i - 1, sb), Logger.Verbosity.DEFAULT);
            }
        }
    
        /// <summary>
        /// Signs a precomputed hash with a PKCS#11 certificate, using the same PIN prompt as
        /// SealEx, where Cancel gives -1. It does not check Available or catch exceptions, and the
        /// attribute values SignHash returns are discarded.
        /// </summary>
        public int SignHashEx(byte[] Hash, string HashAlgOID, string CertificateID, string PrivateKeyPIN, IWin32Window Parent, string Params, out byte[] Output, out string StatusMessage)
        {
            string privateKeyPin;
            if (PrivateKeyPIN == null)
            {
                var sealDlg = new SealDlg(SealDlg.Options.AllowEmptyPIN, Properties.Resources.Seal_Title_HSM)
                {
                    ShowInTaskbar = true
                };
                sealDlg.Text = Util.CreateMsgBoxTitle(sealDlg.Text);
                if (sealDlg.ShowDialog(Parent) == DialogResult.Cancel)
                {
                    Output = null;
                    StatusMessage = Properties.Resources.Error_Seal_PINDialogCancelled;
                    return -1;
                }
                privateKeyPin = sealDlg.PIN;
            }
            else
            {
                privateKeyPin = PrivateKeyPIN;
            }
            this.ConfigureQWSRequestContentEncoding("gzip");
            return SignHash(Hash, HashAlgOID, CertificateID, privateKeyPin, CrossConsts.URN_PKCS_11, Params, out Output, out byte[] attrValues, out StatusMessage);
        }

		/// <summary>
		/// Queries the native HSM with "alias=" plus the alias and returns the first entry
		/// converted by GetTElX509Certificate, or null with a log line. The call's result code is
		/// not checked, error carries the service's status message, and exceptions reach the
		/// caller.
		/// </summary>
		public SBX509.TElX509Certificate GetCertWithAlias(string alias, out string error)
		{
            ListCerts2("alias=" + alias, CrossConsts.URN_NATIVE_HSM, out PKCS11CertInfo2[] certInfo, out error);
            if (certInfo != null && certInfo.Length != 0)
            {
                return GetTElX509Certificate(certInfo[0]);
            }
            else
            {
				if (string.IsNullOrEmpty(error))
				{
					Logger.Log("Certificate with alias=" + alias + " NOT found in Native HSM", Logger.Verbosity.DEFAULT);
				}
				else
				{
					Logger.Log("Certificate with alias=" + alias + " NOT found in Native HSM, error=" + error, Logger.Verbosity.DEFAULT);
				}
			}
            return null;
		}

        /// <summary>
        /// Zda je certifikát importován do Windows úložiště certifikátů (Windows certStore).
        /// </summary>
        bool IsThisCertificateImported(HSMService.PKCS11CertInfo cert, out string csp)
        {
            bool isImported = false;
            string cryptoProviderName = string.Empty;

            string v = "Check whether certificate is IMPORTED in Windows store (alias " + Util.StringValueOrNullStr(cert.Alias) + ")";
            Logger.Log(v, Logger.Verbosity.DEFAULT);

            Logger.Indent();
            try
            {
                using (var store = new TElWinCertStorage() { ReadOnly = false })
                {
                    try
                    {
                        // A failure to attach the store is only logged; the count check below then
                        // decides whether anything is scanned.
                        var index = store.SystemStores.Add(CrossConsts.MY_CERT_STORE);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(string.Format("Exception during SystemStores.Add: {0}", e), Logger.Verbosity.DEFAULT);
                    }

                    if (store.Count > 0)
                    {
                        // prochaze se od nejnovejsich v wincert store
                        for (int i = store.Count - 1; i >= 0; i--)
                        {
                            using (var winCert = store.Certificates[i])
                            {
                                // Only store certificates whose issuer common name contains
                                // SIGNER_CA_ISSUER_NAME are compared; each one is disposed at the
                                // end of its iteration.
                                if (winCert == null || !winCert.IssuerName.CommonName.Contains(CrossConsts.SIGNER_CA_ISSUER_NAME))
                                {
                                    continue;
                                }

                                if (cert.CompareBinary(winCert))
                                {
                                    winCert.Debug_BreakpointCondition();
                                    try
                                    {
                                        // A binary match is still rejected when the key container
                                        // has a name that differs from the alias, ignoring case,
                                        // and is not in GUID form. A null name, a GUID-form name
                                        // or any exception while reading the name counts as a
                                        // match.
                                        string containerName = winCert.GetContainerName2(true);
                                        if (containerName != null)
                                        {
                                            if (!cert.Alias.EqualsIgnoreCase(containerName))
                                            {
                                                System.Guid sha1;
                                                if (!Guid.TryParse(containerName, out sha1))
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception) {}

                                    var logMessage = string.Format("Found Certificate in Store:\r\n  Alias: {0}\r\n  Subject: {1}\r\n cKaAlias: {2}\r\n SerialNumber: {3}", Util.StringValueOrNullStr(cert.Alias), Util.StringValueOrNullStr(winCert.SubjectName.CommonName), Util.StringValueOrNullStr(winCert.GetContainerName2(true)), Util.StringValueOrNullStr(BitConverter.ToString(winCert.SerialNumber)));
                                    Logger.Log(logMessage, Logger.Verbosity.DEFAULT);
                                    isImported = true;
                                    cryptoProviderName = winCert.GetCryptoProviderName();
                                    // A disabled or revoked certificate is still reported imported
                                    // when it sits on an eToken. Otherwise it is removed from the
                                    // store and reported not imported, with an empty provider; if
                                    // removal throws, it stays reported as imported.
                                    if (cert.IsDisabled() || cert.IsRevoked())
                                    {
                                        if (winCert.IsFromEToken())
                                        {
                                            var logMessage1 = string.Format("Platný certifikát nalezen ve WinCert ale jak HSM tak HSM.Store tento má stav {0}. ([Alias= {1}] [Subject= {2}] [SerialNumber= {3}] [Provider= {4}])", cert.Status, Util.StringValueOrNullStr(cert.Alias), Util.StringValueOrNullStr(winCert.SubjectName.CommonName), Util.StringValueOrNullStr(BitConverter.ToString(winCert.SerialNumber)), Util.StringValueOrNullStr(cryptoProviderName));
                                            Logger.Log(logMessage1, Logger.Verbosity.DEFAULT);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                var logMessage4 = string.Format("Certificate removed from WinCert [Alias= {0}] [Subject= {1}] [Status= {2}]", Util.StringValueOrNullStr(cert.Alias), winCert?.SubjectName?.CommonName ?? "null", Util.StringValueOrNullStr(cert.Status));
                                                Logger.Log(logMessage4, Logger.Verbosity.DEFAULT);
                                                store.Remove(i);
                                                var logMessage2 = string.Format("Platný certifikát nalezen ve WinCert, ale stav je {0}, Alias={1}, vracime statusB=FREE", cert.Status, Util.StringValueOrNullStr(cert.Alias));
                                                Logger.Log(logMessage2, Logger.Verbosity.DEFAULT);
                                                isImported = false;
                                                cryptoProviderName = String.Empty;
                                            }
                                            catch (Exception exc)
                                            {
                                                Logger.Log(string.Format("Stav v HSM Store je {0}", cert.Status), Logger.Verbosity.DEFAULT);
                                                Logger.Log(string.Format("Exception {0}", exc), Logger.Verbosity.DEFAULT);
                                            }
                                        }
                                    }
                                    break;//pokud nalezen certifikat
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Log(string.Format("Exception during resolving Imported certificates {0}.", exc), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(string.Format("isImported={0}", isImported), Logger.Verbosity.DEFAULT);
            }

            csp = cryptoProviderName;
            return isImported;
        }

        /// <summary>
        /// Marks each certificate in the list that has a Windows store counterpart, recording its
        /// store index and provider name. For each certificate the store is scanned in parallel,
        /// and a matching iteration calls Stop, although iterations already running may still
        /// finish. Exceptions are logged, and the store is disposed in finally.
        /// </summary>
        public static void ResolveImported(List<HSMCertificate> list)
        {
            Logger.Log("Updating HSM certificate statuses with matching certificates in Win Store in background", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            TElWinCertStorage store = null;
            try
            {
                store = new TElWinCertStorage() { ReadOnly = false };
                try
                {
                    var index = store.SystemStores.Add(CrossConsts.MY_CERT_STORE);
                }
                catch (Exception e)
                {
                    Logger.Log(string.Format("Exception during SystemStores.Add: {0}", e), Logger.Verbosity.DEFAULT);
                }
                if (store.Count > 0)
                {
                    foreach (var cert in list)
                    {
                        Parallel.For(0, store.Count, (i, state) =>
                        {
                            using (var winCert = store.Certificates[i])
                            {
                                if (winCert == null || !winCert.IssuerName.CommonName.Contains(CrossConsts.SIGNER_CA_ISSUER_NAME))
                                {
                                    return;
                                }

                                // Here the match is by SHA-1, and the container name must equal
                                // the alias, ignoring case, when present. Unlike
                                // IsThisCertificateImported, a GUID-form name is not accepted and
                                // nothing is removed from the store.
                                if (cert.CompareSHA1(winCert))
                                {
                                    winCert.Debug_BreakpointCondition();
                                    string containerName = winCert.GetContainerName2(true);
                                    if (containerName != null)
                                    {
                                        if (!containerName.EqualsIgnoreCase(cert.Alias))
                                        {
                                            return;
                                        }
                                    }
                                    cert.SetInCertStore(true, i);
                                    cert.UpdateProviderName(winCert.GetCryptoProviderName());
                                    state.Stop();
                                }
                            }
                        }
                        );
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Log(string.Format("Exception during resolving Imported certificates {0}", exc), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                if (store != null)
                {
                    store.Dispose();
                }
                Logger.Unindent();
                Logger.Log("Updating HSM certificate statuses with matching certificates in Win Store in background END", Logger.Verbosity.DEFAULT);
            }
        }

		public void ClearDomainResolvingPerformedFlag()
		{
			Logger.Log("Clear flag for domain resolving", Logger.Verbosity.DEFAULT);
			isDomainResolvingPerformed = false;
		}

		/// <summary>
		/// Sets one named property on a certificate, passing null for the first two service
		/// arguments. An exception leaves -1 and puts its message in StatusMessage; the logs show
		/// the ID, name, value and result but not the PIN.
		/// </summary>
		public int SetCertificateProperty(string CertificateID, string CertificatePIN, string PropertyName, string PropertyValue, out string StatusMessage)
		{
			string setCertificatePropertyTrace = string.Format("SetCertificateProperty Start Input: CertificateID=[{0}], PropertyName=[{1}], PropertyValue=[{2}]", Util.StringValueOrNullStr(CertificateID), Util.StringValueOrNullStr(PropertyName), Util.StringValueOrNullStr(PropertyValue));
			Logger.Log(setCertificatePropertyTrace, Logger.Verbosity.DEFAULT);
			Logger.Indent();
			int result_0 = -1;
			StatusMessage = null;
            try
            {
                this.ConfigureQWSRequestContentEncoding("gzip");
                result_0 = SetCertProperty(null, null, CertificateID, CertificatePIN, PropertyName, PropertyValue, out StatusMessage);
            }
            catch (Exception exc)
            {
                Logger.Log("Exception: " + exc, Logger.Verbosity.DEFAULT);
                StatusMessage = exc.Message;
            }
            finally
            {
                Logger.Unindent();
                String setCertificateProperty = string.Format("SetCertificateProperty Ended (SetCertProperty): result_0=[{0}] , StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage));
			    Logger.Log(setCertificateProperty, Logger.Verbosity.DEFAULT);
            }
            return result_0;
		}

		/// <summary>
		/// Asks the service for a new key and certificate request. responseData is handed out only
		/// when the result is 0; otherwise it stays null even if the out fields were filled.
		/// </summary>
		public int CreateCertificateRequest(string UserName, string UserMail, string OrgCountry, string PIN, string PUK, HsmCertType CertType, string Params, bool TestCert, out HSMNewCertRequestResponseData responseData, out string StatusMessage)
		{
		    string createCertificateRequest = string.Format("CreateCertificateRequest Start Input: UserName=[{0}], UserMail=[{1}]", Util.StringValueOrNullStr(UserName), Util.StringValueOrNullStr(UserMail));
			Logger.Log(createCertificateRequest, Logger.Verbosity.DEFAULT);
			Logger.Indent();
            int result_0 = -1;
            responseData = null;
            StatusMessage = null;
			try
			{
                string sBattr1;
                // The attributes form an &-joined string. CN is the fixed test CA name when
                // TestCert is set and the user name otherwise; it and email go through EscapeDN,
                // while OrgCountry goes as given, and null inputs become empty strings. Example:
                // name N, mail M and country CZ give "CN=" + EscapeDN(N) + "&email=" + EscapeDN(M)
                // + "&OrgCountry=CZ".
                if (TestCert)
                {
				    sBattr1 = "CN=" + Dalvavia.Utils.EscapeDN("Example HSM Client Test CA") + "&";
			    }
			    else
			    {
				    sBattr1 = "CN=" + Dalvavia.Utils.EscapeDN(Util.StringOrEmpty(UserName)) + "&";
			    }
                sBattr1 = sBattr1 + "email=" + Dalvavia.Utils.EscapeDN(Util.StringOrEmpty(UserMail)) + "&OrgCountry=" + Util.StringOrEmpty(OrgCountry);

                var responseData1 = new HSMNewCertRequestResponseData();
                ConfigureQWSRequestContentEncoding("gzip");
                // CertType is sent as its number, 1 for QualifiedSigning and 2 for Seal; each out
                // value is written straight into the fresh response object.
                result_0 = CreateCertRequest2(null, null, sBattr1, PIN, PUK, (int)CertType, Params, out responseData1.PKCS10Request, out responseData1.ModuleSerial, out responseData1.CardSerial, out responseData1.CertificateID, out responseData1.SKID, out responseData1.SignedCSR, out responseData1.KeyParams, out StatusMessage);
                if (result_0 == 0)
                {
                    responseData = responseData1;
                }
            }
            catch (Exception exc)
            {
                Logger.Log("Exception: " + exc, Logger.Verbosity.DEFAULT);
                StatusMessage = exc.Message;
            }
            finally
			{


				Logger.Unindent();

				String createCertificateRequestEnd = string.Format("CreateCertificateRequest End (CreateCertRequest2): result_0=[{0}] , StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage));
				Logger.Log(createCertificateRequestEnd, Logger.Verbosity.DEFAULT);
			}
			return result_0;
		}

		/// <summary>
		/// Requests a renewal of an existing certificate with a new PIN and PUK; as in
		/// CreateCertificateRequest, responseData is set only on result 0. A null renewalData
		/// throws inside the try and ends as -1 with the exception message.
		/// </summary>
		public int CreateRenewalCertificateRequest(string CertID, string PIN, string NewCertPIN, string NewCertPUK, PSRenewalData renewalData, string Params, out HSMCertRenewalRequestResponseData responseData, out string StatusMessage)
		{
			Logger.Log(string.Format("CreateRenewalCertificateRequest Start Input: CertID=[{0}]", Util.StringValueOrNullStr(CertID)), Logger.Verbosity.DEFAULT);
			Logger.Indent();
			StatusMessage = null;
            responseData = null;
            int result_0 = -1;
            try
            {
                // Renewal attributes are joined with & and are not escaped, unlike the new-request
                // attributes: for example "SerialNo=01&IssuingCA=X&SubjectCN=Y&email=Z".
                string LtdCertReqAttrs = string.Format("SerialNo={0}", renewalData.SerialNo)
                    + "&IssuingCA=" + renewalData.IssuingCA
                    + "&SubjectCN=" + renewalData.SubjectCN
                    + "&email=" + renewalData.Email;

                var responseData1 = new HSMCertRenewalRequestResponseData();
                this.ConfigureQWSRequestContentEncoding("gzip");
                result_0 = CreateRenewRequest(null, null, CertID, PIN, NewCertPIN, NewCertPUK, LtdCertReqAttrs, Params, out responseData1.RequestText, out responseData1.PKCS10Request, out responseData1.ModuleSerial, out responseData1.CardSerial, out responseData1.NewCertificateID, out responseData1.SKID, out responseData1.SignedCSR, out responseData1.SignedRenewRequest, out StatusMessage);
                if (result_0 == 0)
                {
                    responseData = responseData1;
                }
            }
            catch (Exception exc)
            {
                Logger.Log("Exception: " + exc, Logger.Verbosity.DEFAULT);
                StatusMessage = exc.Message;
            }
            finally
            {
				Logger.Unindent();
				Logger.Log(string.Format("CreateRenewalCertificateRequest End (CreateRenewRequest): result_0=[{0}] , StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
            }
            return result_0;
		}

		/// <summary>
		/// Imports certificate bytes through the service and returns the new CertificateID;
		/// non-zero results are logged here, and the end log repeats them with the ID.
		/// </summary>
		public int ImportCertificate(byte[] certData, out string CertificateID, out string StatusMessage)
        {
            Logger.Log("ImportCertificate Start", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            CertificateID = null;
            StatusMessage = null;
            int result_0 = -1;
            try
            {
                this.ConfigureQWSRequestContentEncoding("gzip");
                result_0 = ImportCert(null, null, certData, out CertificateID, out StatusMessage);
                if (result_0 != 0)
                {
                    Logger.Log(string.Format("ImportCert: result_0=[{0}], StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception exc)
            {
                Logger.Log("Exception: " + exc, Logger.Verbosity.DEFAULT);
                // A SOAP fault is reported with a localized message that includes the current Url
                // instead of the fault text; other exceptions keep their own message.
                if ((exc as SoapException) != null)
                {
                    StatusMessage = string.Format(Properties.Resources.Error_WS_ImportCertificate_NotFound, Url);
                }
                else
                {
                    StatusMessage = exc.Message;
                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(string.Format("ImportCert: result_0=[{0}], StatusMessage=[{1}], CertificateID=[{2}]", result_0, Util.StringValueOrNullStr(StatusMessage), Util.StringValueOrNullStr(CertificateID)), Logger.Verbosity.DEFAULT);
            }
            return result_0;
        }

        /// <summary>
        /// Deletes a certificate by ID and PIN, with the same logging and error mapping as
        /// ImportCertificate.
        /// </summary>
        public int DeleteCertificate(string CertificateID, string Pin, out string StatusMessage)
        {
            Logger.Log(string.Format("DeleteCertificate Start Input: CertificateID=[{0}]", Util.StringValueOrNullStr(CertificateID)), Logger.Verbosity.DEFAULT);
            Logger.Indent();
            StatusMessage = null;
            int result_0 = -1;
            try
            {
                this.ConfigureQWSRequestContentEncoding("gzip");
                result_0 = DeleteCert(null, null, CertificateID, Pin, out StatusMessage);
                if (result_0 != 0)
                {
                    Logger.Log(string.Format("DeleteCert: result_0=[{0}], StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
                }
            }
            catch (Exception exc)
            {
                Logger.Log("Exception: " + exc, Logger.Verbosity.DEFAULT);
                if ((exc as SoapException) != null)
                {
                    StatusMessage = string.Format(Properties.Resources.Error_WS_DeleteCertificate_NotFound, Url);
                }
                else
                {
                    StatusMessage = exc.Message;
                }
            }
            finally
            {
                Logger.Unindent();
                Logger.Log(string.Format("DeleteCertificate End (DeleteCert):result_0=[{0}] , StatusMessage=[{1}]", result_0, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
            }
			return result_0;
        }

        /// <summary>
        /// Prepoji webovou funkci getVersionInfo a funkci nastavujici dostupnost HSM.
        /// </summary>
        public string GetVersionInfo(bool log, bool rethrow)
        {
            // Probes the service. A non-null reply is parsed into sdkInfo and marks the HSM
            // available. A null reply or a swallowed exception marks it unavailable with the
            // status message and returns null. When rethrow lets the exception escape,
            // availability is left as it was.
            string statusMessage = null;
            Logger.Log("HSM.GetVersionInfo() ...", Logger.Verbosity.DEFAULT);
            Logger.Indent();

            try
            {
                // Sluzba QueueWS musi vratit informaci o verzi, ktera musi obsahovat
                // retezec ProductName a Version.
                string version_info = GetVersionInfo();

                if (version_info != null)
                {
                    if (log)
                        Logger.Log("Obdrzena odpoved: '" + version_info + "'", Logger.Verbosity.DEFAULT);

                    // The sdkInfo setter derives hsmAvailable from ProductName and Version; the
                    // SetAvailable(true) after it then forces true whatever SDKInfo parsed.
                    sdkInfo = new SDKInfo(version_info);

                    if (log)
                        Logger.Log(string.Format("SDK is available; MaxRequestLength: {0}", sdkInfo.MaxRequestLength), Logger.Verbosity.DEFAULT);
                    //Pokud je obdrzena verze, je s jistotou sluzba dostupna.
                    SetAvailable(true);
                    return version_info;
                }
                else
                {
                    if (log)
                        Logger.Log("Odpoved je null", Logger.Verbosity.DEFAULT);

                    statusMessage = Properties.Resources.Error_Login_NullResponse;
                }
            }
            catch (WebException exc)
            {
                // A WebException without an HTTP response is logged with status code -1.
                var resp = exc.Response as HttpWebResponse;
                int statusCode = resp == null ? -1 : (int)resp.StatusCode;
                Logger.Log("WebException: Status Code : " + statusCode + ", " + exc.Message, Logger.Verbosity.DEFAULT);
                if (statusCode == 301 || statusCode == 302 || statusCode == 307)
                {
                    string newUrl = exc.Response.Headers["Location"];
                    if (!string.IsNullOrEmpty(newUrl))
                    {
                        if (newUrl.StartsWith("/"))
                        {
                            try
                            {
                                Uri prevUri = new Uri(this.Url);
                                newUrl = string.Concat(prevUri.Scheme, "://", prevUri.Authority, newUrl);
                                Logger.Log("Relative Url redirection: " + newUrl, Logger.Verbosity.DEFAULT);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log("Converting to absolute redirection: " + ex.Message, Logger.Verbosity.DEFAULT);
                            }
                        }
                        Url = newUrl;
                        return GetVersionInfo(log, rethrow);
                    }
                }
                statusMessage = exc.Message;

                // rethrow applies only once a redirect has been ruled out; the finally block still
                // closes the log indent.
                if (rethrow)
                    throw;
            }
            catch (Exception exc)
            {
                Logger.Log("Exception: " + exc.ToString(), Logger.Verbosity.DEFAULT);
                statusMessage = exc.Message;

                if (rethrow)
                    throw;
            }
            finally
            {
                Logger.Unindent();
                Logger.Log("HSM.GetVersionInfo() End", Logger.Verbosity.DEFAULT);
            }
            // Reached after a null reply or a swallowed exception.
            SetAvailable(false, statusMessage);
            return null;
        }

        private void ConfigureQWSRequestContentEncoding(string encoding)
        {
        }

        /// <summary>
        /// Listing entry with an imported flag that starts false and can only be switched on,
        /// through SetImported.
        /// </summary>
        public class PKCS11CertInfoEx : HSMService.PKCS11CertInfo2
        {
            public PKCS11CertInfoEx() : base()
            {
            }

            bool m_imported = false;
            /// <summary>
            /// The certificate is installed locally in Windows certStore.
            /// Returns true only if the certificate is installed in CurrentUser/MyCert.
            /// </summary>
            public bool Imported
            {
                get
                {
                    return m_imported;
                }
                private set { m_imported = value; }
            }

            public void SetImported() { Imported = true; }
        }

        /// <summary>
        /// Result code, message and optional payload, fixed at construction.
        /// </summary>
        public class HSMError
        {
            public HSMError(int result, string message, object data = null)
            {
                Result = result;
                StatusMessage = message;
                Data = data;
            }
            public int Result { get; private set; }
            public string StatusMessage { get; private set; }
            public object Data { get; private set; }
        }

        /// <summary>
        /// Plain holder for a listing outcome: result code, wrapped certificates and status
        /// message.
        /// </summary>
        public class ListCertsResponse
        {
            public int Result;
            public List<HSMCertificate> Certificates;
            public string StatusMessage;
        }

        /// <summary>
        /// CreateCertificateRequest sends these numeric values to the service.
        /// </summary>
        public enum HsmCertType
        {
            QualifiedSigning = 1,
            Seal = 2
        };

        public delegate CertStorageUpdateStrategy PreStorageUpdateCallback(List<HSMCertificate> otherCerts);
    }
}
