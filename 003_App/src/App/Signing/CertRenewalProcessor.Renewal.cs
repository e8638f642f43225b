/*
 * Builds, signs and posts a certificate renewal request, then reads the CA's XML reply. The
 * PKCS#10 request comes from one of three targets: a new key pair on a PKCS#11 token, a request an
 * HSM already prepared, or local generation. Each branch relies on the class-level
 * cachedCertRequest being set, and its serialized bytes go into data.CertRequestBytes so that a
 * repeated call can skip creating it. The request text and PEM are signed with the expiring
 * certificate, wrapped with certificate metadata in XML, digested and sent over HTTP. A status of
 * 1 saves a pending record to the store; other outcomes set data.StatusCode, report an error and
 * return false.
 */
using System;
using System.Net;
using System.Xml;
using SBX509;
using SBPKCS10;
using System.IO;
using QuameLor.Core;
using QuameLor.Core.ASN1;
using QuameLor.PKCS11.Tokens;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.PS;
using QuameLor.Core.HSM;
using QuameLor.Core.PS.Targets;
using QuameLor.Core.Logging;
using System.Text;

namespace App.Signing
{
	public static partial class CertRenewalProcessor
	{
		/// <summary>
		/// The method creates and sends a certificate renewal request.
		/// </summary>
		/// <param name="data">The renewal request data.</param>
		/// <returns>True, if the request is successful or pending; otherwise, false.</returns>
		public static bool ProcessRenewal(PSRenewalData data)
		{
			// The indent opened here is closed in the finally block, so every return path restores
			// the log indentation.
			Logger.Log(string.Format(StringTable.GetString2(284921), data.Repeat));
			Logger.Indent();
			CleanupTempFolder();

			// Stays null outside the token branch; for tokens it is later written into the pending
			// record so the new key can be found again.
			string newKeyId = null;
			try
			{
				HSMTarget hsmTarget = data.Target as HSMTarget;

				// A repeated request reuses the previously created request bytes
				bool reuseRequest = data.Repeat && data.CertRequestBytes != null && data.CertRequestBytes.Length != 0;
				// When reuse applies, creation is skipped and cachedCertRequest is whatever the
				// previous call left, which the pending path later serializes and encrypts.
				if (!reuseRequest)
				{
					TokenCertTarget tokenTarget = data.Target as TokenCertTarget;
					/* Token renewal request */
					if (tokenTarget != null && tokenTarget.Token != null)
					{
						Logger.Log(StringTable.GetString2(285022));

						// Generate the new key pair
						newKeyId = CreateRenewalKeyPair(data);
						// A null key id means the token could not produce a key pair, and status
						// -2 is reported before any network traffic.
						if (newKeyId == null)
						{
							Logger.Log(StringTable.GetString2(285127));
							data.StatusCode = -2;
							ReportError(new ResultError(RetCodes.InvalidParameter, ResourceStrings.Error_InvalidParameter));
							return false;
						}
					}
					/* HSM renewal request */
					else if (hsmTarget != null && hsmTarget.ResponseData != null)
					{
						Logger.Log(StringTable.GetString2(285277));
						// The HSM's PEM request is loaded into the shared cachedCertRequest so the
						// steps below treat it like a locally generated request.
						cachedCertRequest = new TElCertificateRequest();
						cachedCertRequest.LoadFromBufferPEM(hsmTarget.ResponseData.PKCS10Request);
					}
					/* Local renewal request */
					else
					{
						Logger.Log(StringTable.GetString2(285372));
						// Only the boolean result is checked here; whether a request object exists
						// is checked just below.
						if (!GenerateCertificateRequest(null, null))
						{
							Logger.Log(StringTable.GetString2(285477));
							data.StatusCode = -2;
							ReportError(new ResultError(RetCodes.InvalidParameter, ResourceStrings.Error_InvalidParameter));
							return false;
						}
					}

					// No request was successfully created
					if (cachedCertRequest == null)
					{
						// Catches any branch that finished without leaving a request object, for
						// example a token branch whose key creation did not populate
						// cachedCertRequest.
						Logger.Log(StringTable.GetString2(285582));
						data.StatusCode = -2;
						ReportError(new ResultError(RetCodes.InvalidParameter, ResourceStrings.Error_InvalidParameter));
						return false;
					}

					Logger.Log(StringTable.GetString2(285641));
					// The stored bytes make a later call with Repeat set skip request creation
					// entirely.
					using (var memoryStream = new MemoryStream())
					{
						cachedCertRequest.SaveToStream(memoryStream);
						memoryStream.Position = 0;
						data.CertRequestBytes = memoryStream.ToArray();
					}
				}

				// Prepare the signed renewal request text
				string pkcs10Pem;
				string requestText;
				byte[] signedRenewRequest;
				// Only the renewal-specific HSM response type carries a ready PKCS#10, text and
				// signature; any other target signs locally in the else branch.
				HSMCertRenewalRequestResponseData renewalData = (hsmTarget != null ? hsmTarget.ResponseData : null) as HSMCertRenewalRequestResponseData;
				if (renewalData != null)
				{
					pkcs10Pem = Encoding.ASCII.GetString(renewalData.PKCS10Request);
					requestText = renewalData.RequestText;
					signedRenewRequest = renewalData.SignedRenewRequest;
				}
				else
				{
					// The PEM here is rebuilt from data.CertRequestBytes rather than from
					// cachedCertRequest, so a reused request yields the same PEM as the first
					// attempt.
					string requestBase64 = WrapBase64(Convert.ToBase64String(data.CertRequestBytes), 64, true, true);
					pkcs10Pem = StringTable.GetString2(285688) + requestBase64 + StringTable.GetString2(285763);
					requestText = string.Format(StringTable.GetString2(285830), data.SerialNo, data.IssuingCA, data.SubjectCN, data.Email);
					// The text and PEM are concatenated and encoded as UTF-16, and these are the
					// exact bytes the signature covers, so changing the order or the encoding
					// changes what is signed.
					byte[] textToSign = Encoding.Unicode.GetBytes(requestText + pkcs10Pem);
					Logger.Log(StringTable.GetString2(286398));
					// A null signature ends the call with status -3 before the XML is built.
					signedRenewRequest = Signer.SignPKCS7(data.ExpiringCertificate, textToSign, 28929, false);
					if (signedRenewRequest == null)
					{
						Logger.Log(StringTable.GetString2(286473));
						data.StatusCode = -3;
						ReportError(new ResultError(RetCodes.SigningFailed, ResourceStrings.Error_SigningFailed));
						return false;
					}
				}

				// Stage notifications go out in order: generating, then signing (token only), then
				// sending.
				data.StageListener?.Invoke(PSCertRequestStage.GeneratingCertRequest);

				// Build the XML request
				Logger.Log(StringTable.GetString2(280562));
				XmlDocument doc = new XmlDocument();
				doc.AppendChild(doc.CreateXmlDeclaration(StringTable.GetString2(36546), StringTable.GetString2(111943), StringTable.GetString2(280609)));
				XmlElement root = doc.CreateElement(StringTable.GetString2(280616));
				root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(280635), StringTable.GetString2(286530)));
				root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(286569), data.IssuingCA));
				root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(286574), data.SerialNo.ToString()));
				// Voucher, longer-validity and repeat elements are added only when they apply, so
				// their absence carries meaning in the request.
				if (!string.IsNullOrEmpty(data.Voucher))
				{
					root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(286579), data.Voucher));
				}
				if (data.LongerValidity)
				{
					root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(286596), StringTable.GetString2(38630)));
				}
				// The subject DN is sent with OIDs converted to aliases by OID.OIDsToAliases.
				root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(286613), OID.OIDsToAliases(data.SubjectDN)));
				root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(286618), data.Email));
				root.AppendChild(doc.CreateElementWithChild(StringTable.GetString2(286633), doc.CreateCDataSection(requestText)));
				root.AppendChild(doc.CreateElementWithChild(StringTable.GetString2(280730), doc.CreateCDataSection(pkcs10Pem)));
				// The signature element is wrapped with different WrapBase64 flags from the PEM
				// blocks, which are built with true, true.
				root.AppendChild(doc.CreateElementWithChild(StringTable.GetString2(286658), doc.CreateCDataSection(WrapBase64(Convert.ToBase64String(signedRenewRequest), 64, true, false))));
				if (data.Repeat)
				{
					root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(286669), StringTable.GetString2(38630)));
				}

				// Add the device data and the device-signed request
				TokenCertTarget certTarget = data.Target as TokenCertTarget;
				if (certTarget != null && certTarget.Token != null)
				{
					PKCS11Token token = certTarget.Token;
					Logger.Log(StringTable.GetString2(286706));
					root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(280745), token.GetSerialNumber()));
					data.StageListener?.Invoke(PSCertRequestStage.SigningCertRequest);
					TElX509Certificate signingCertificate = token.GetSigningCertificate();
					if (signingCertificate != null)
					{
						Logger.Log(StringTable.GetString2(280750));
						// This CSR signature covers the UTF-8 bytes of the PEM, unlike the UTF-16
						// bytes signed for the renewal text. If the token has no signing
						// certificate, the element is omitted without error.
						byte[] signedCsr = Signer.SignPKCS7(signingCertificate, Encoding.UTF8.GetBytes(pkcs10Pem), 28929, false);
						string signedCsrPem = StringTable.GetString2(280861) + WrapBase64(Convert.ToBase64String(signedCsr), 64, true, true) + StringTable.GetString2(280906);
						root.AppendChild(doc.CreateElementWithChild(StringTable.GetString2(280947), doc.CreateCDataSection(signedCsrPem)));
					}
				}
				else if (hsmTarget != null && hsmTarget.ResponseData != null)
				{
					HSMCertRequestResponseData hsmData = hsmTarget.ResponseData;
					Logger.Log(StringTable.GetString2(286823));
					root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(280745), hsmData.CardSerial));
					root.AppendChild(doc.CreateElementWithValue(StringTable.GetString2(280986), hsmData.ModuleSerial));
					// The HSM supplies its own signed CSR, so nothing is signed here; it is only
					// PEM-wrapped like the token case.
					string signedCsrPem = StringTable.GetString2(280861) + WrapBase64(Convert.ToBase64String(hsmData.SignedCSR), 64, true, true) + StringTable.GetString2(280906);
					root.AppendChild(doc.CreateElementWithChild(StringTable.GetString2(280947), doc.CreateCDataSection(signedCsrPem)));
				}
				doc.AppendChild(root);

				byte[] requestBytes;
				using (var memoryStream = new MemoryStream())
				{
					doc.Save(memoryStream);
					requestBytes = memoryStream.ToArray();
				}
				// The digest is taken over the exact serialized bytes that are then written to the
				// request stream, so the document must not change after this point.
				string requestDigest = ComputeRequestDigest(requestBytes);
				data.StageListener?.Invoke(PSCertRequestStage.SendingCertRequest);

				// Send the request to the remote CA
				HttpWebRequest webRequest = CreateWebRequest(StringTable.GetString2(286906), requestDigest);
				Stream requestStream = webRequest.GetRequestStream();
				requestStream.Write(requestBytes, 0, requestBytes.Length);
				requestStream.Flush();
				requestStream.Close();
				Logger.Log(string.Format(StringTable.GetString2(281117), requestBytes.Length));

				HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
				Logger.Log(StringTable.GetString2(281170));
				// Error HTTP statuses usually raise a WebException from GetResponse, which the
				// catch turns into status -5. This check handles any other non-OK response with
				// status -2.
				if (response == null || response.StatusCode != HttpStatusCode.OK)
				{
					if (response == null)
					{
						Logger.Log(StringTable.GetString2(281209));
					}
					else
					{
						Logger.Log(string.Format(StringTable.GetString2(281284), response.StatusCode));
					}
					data.StatusCode = -2;
					ReportError(new ResultError(RetCodes.ConnectionError, ResourceStrings.Error_ConnectionError));
					return false;
				}

				// Keep a copy of the request when the server asks for it
				if (response.Headers[StringTable.GetString2(286921)] == StringTable.GetString2(286946))
				{
					// The copy is best-effort: CreateNew fails if the timestamped file already
					// exists, and any failure is only logged, so the renewal continues.
					DirectoryInfo folder = new DirectoryInfo(Util.GetHomeFolder(StringTable.GetString2(286955), null));
					if (!folder.Exists)
					{
						folder.Create();
					}
					string requestPath = Path.Combine(folder.FullName, DateTime.Now.ToString(StringTable.GetString2(286964)) + StringTable.GetString2(286995));
					try
					{
						using (FileStream fileStream = File.Open(requestPath, FileMode.CreateNew, FileAccess.Write))
						{
							cachedCertRequest.SaveToStreamPEM(fileStream);
							Logger.Log(StringTable.GetString2(287010) + requestPath + StringTable.GetString2(3478));
						}
					}
					catch (Exception ex)
					{
						Logger.Log(string.Format(StringTable.GetString2(287055), requestPath, ex));
					}
				}

				// Read the response
				string responseText = Util.StreamToString(response.GetResponseStream());
				Logger.Log(string.Format(StringTable.GetString2(287138), responseText.Length));
				// Disabling the resolver keeps external DTDs and entities from being fetched while
				// the reply is parsed. LoadXml replaces the request content held in doc.
				doc.XmlResolver = null;
				doc.LoadXml(responseText);
				XmlNodeList nodes = doc.GetElementsByTagName(StringTable.GetString2(287193));
				XmlElement statusElement = (nodes != null && nodes.Count != 0) ? nodes[0] as XmlElement : null;
				if (statusElement == null)
				{
					Logger.Log(StringTable.GetString2(287202));
					data.StatusCode = -4;
					ReportError(new ResultError(RetCodes.InvalidParameter, ResourceStrings.Error_InvalidParameter));
					return false;
				}

				// A non-numeric status leaves data.StatusCode at 0. For example, a status of "abc"
				// gives 0, which is not 1, so the rejection path runs.
				int.TryParse(statusElement.InnerText, out data.StatusCode);
				if (data.StatusCode == 1)
				{
					// The request is pending at the CA
					Logger.Log(StringTable.GetString2(287301));
					TokenCertTarget pendingTarget = data.Target as TokenCertTarget;
					if (pendingTarget != null)
					{
						// For tokens the key stays on the device, so the record holds slot details
						// and newKeyId rather than encrypted key material, and the call returns
						// true.
						PSPendingRequest tokenPending = new PSPendingRequest { PendingType = PSPendingRequest.PendingRequestType.Renewal };
						tokenPending.Username = Common.UserData?.UserName;
						tokenPending.Created = DateTime.Now.ToUniversalTime();
						tokenPending.Status = PSPendingRequest.PendingRequestStatus.Pending;
						if (pendingTarget.Token != null)
						{
							// Storage is marked as QSCD or non-QSCD from the token's flag, and the
							// serial and name are recorded so the pending request can be matched
							// to the same device later.
							tokenPending.SetStorage(pendingTarget.Token.QSCD ? PSPendingRequest.TargetStorage.QSCD : PSPendingRequest.TargetStorage.NonQSCD,
								pendingTarget.Token.GetSerialNumber(), pendingTarget.Token.GetTokenName(true), newKeyId);
						}
						tokenPending.CertInfo.SerialHEX = data.SerialNoHex;
						tokenPending.CertInfo.CommonName = data.SubjectCN;
						tokenPending.CertInfo.MultiYear = data.LongerValidity;
						SaveRequestToStore(tokenPending);
						return true;
					}

					PSPendingRequest pendingRequest = new PSPendingRequest { PendingType = PSPendingRequest.PendingRequestType.Renewal };
					pendingRequest.Username = Common.UserData?.UserName;
					pendingRequest.Created = DateTime.Now.ToUniversalTime();
					pendingRequest.Status = PSPendingRequest.PendingRequestStatus.Pending;
					pendingRequest.CertInfo.SerialHEX = data.SerialNoHex;
					pendingRequest.CertInfo.CommonName = data.SubjectCN;
					pendingRequest.CertInfo.MultiYear = data.LongerValidity;

					// Store the request and its private key encrypted
					byte[] requestBuffer;
					cachedCertRequest.SaveToBuffer(out requestBuffer);
					// The key depends on pendingRequest.EncryptionVersion, so the stored fields
					// can only be decrypted with the key for that same version.
					byte[] encryptionKey = Util.GetKeyForVersion(pendingRequest.EncryptionVersion);
					RetCodes encryptResult;
					pendingRequest.EncryptedPKCS10 = Util.EncryptAESToCompoundString(requestBuffer, encryptionKey, out encryptResult);
					// The private key is exported only when the request holds secret key material
					// in memory; HSM requests keep theirs in the module and store HSMPendingData
					// instead.
					if (cachedCertRequest.KeyMaterial != null && cachedCertRequest.KeyMaterial.SecretKey)
					{
						byte[] keyBuffer;
						cachedCertRequest.SaveKeyToBufferPEM(out keyBuffer, StringTable.GetString2(276906));
						pendingRequest.EncryptedPrivateKey = Util.EncryptAESToCompoundString(keyBuffer, encryptionKey, out encryptResult);
					}
					if (hsmTarget != null)
					{
						pendingRequest.StorageType = PSPendingRequest.TargetStorage.HSM;
						pendingRequest.StorageName = StringTable.GetString2(281629);
						pendingRequest.HSMPendingData = hsmTarget.PendingData;
					}

					// A store result of 0 counts as success and clears the temp folder. Any other
					// value returns false with status -8 and no ReportError call.
					if (SaveRequestToStore(pendingRequest) == 0)
					{
						Logger.Log(StringTable.GetString2(274706));
						CleanupTempFolder();
						return true;
					}

					Logger.Log(StringTable.GetString2(287378));
					data.StatusCode = -8;
					return false;
				}

				// The CA rejected the request
				Logger.Log(StringTable.GetString2(287459));
				// On rejection the CA's own status code is kept, and the CA's error text, if
				// present, is reported as a critical error.
				nodes = doc.GetElementsByTagName(StringTable.GetString2(287502));
				if (nodes != null && nodes.Count > 0)
				{
					XmlElement errorElement = (XmlElement)nodes[0];
					Logger.Log(StringTable.GetString2(287523) + errorElement.InnerText);
					ReportError(new CriticalResultError(data.StatusCode, errorElement.InnerText));
				}
				else
				{
					ReportError(new ResultError(RetCodes.InvalidParameter, ResourceStrings.Error_InvalidParameter));
				}
				return false;
			}
			catch (Exception ex)
			{
				// Any exception, including network and XML parse failures, becomes status -5 with
				// the exception message reported.
				Logger.Log(StringTable.GetString2(9841) + ex.ToString());
				data.StatusCode = -5;
				ReportError(new ResultError(RetCodes.Exception, ex.Message));
				return false;
			}
			finally
			{
				// Repeat is cleared on every exit, so the next call reuses the stored request
				// bytes only if the caller sets Repeat again.
				if (data != null) data.Repeat = false;
				Logger.Unindent();
				Logger.Log(StringTable.GetString2(287562));
			}
		}
	}
}
