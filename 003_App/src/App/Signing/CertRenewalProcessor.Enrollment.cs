/*
 * Enrolls a pending certificate request by getting its RSA key pair from one of three sources: the
 * request's own decrypted PKCS#10 and private key, a PEM entry extracted from a local store, or a
 * key on an opened PKCS#11 token. Both public entry points then hand that key to SubmitPublicKey,
 * which serializes the public key, extracts its key bits and asks IssueCertificate for a
 * certificate, keeping the result in the shared certificate field. The certRequest, certificate
 * and Error state is shared across the class, so RefreshState runs before and after enrollment.
 * The HTTP helpers post an XML document with a digest of its bytes, accept only status 200, and
 * read error code and message elements from a reply.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using QuameLor.Core.ClassExtensions;
using SBPKCS10;
using SBPKCS11CertStorage;
using SBPublicKeyCrypto;
using SBX509;

namespace App.Signing
{
    public static partial class CertRenewalProcessor
    {
        /// <summary>
        /// Returns true only when SubmitPublicKey succeeds. Early exits and caught exceptions leave
        /// a ResultError through SetError and return false, and the finally block always balances
        /// the Indent call.
        /// </summary>
        public static bool EnrollPendingRequest(QuameLor.Core.PS.PSPendingRequest request, bool renew, bool qualified, bool silent)
        {
            string format = StringTable.GetString2(287647);
            object[] args = new object[3]
            {
                QuameLor.Core.Util.StringOrEmpty(request.CertInfo?.CommonName),
                renew,
                qualified
            };
            QuameLor.Core.Logging.Logger.Log(string.Format(format, args));
            QuameLor.Core.Logging.Logger.Indent();
            RefreshState();
            try
            {
                // Throwing here lands in the catch below, so a skipped HSM request is reported as
                // InvalidParameter with the resource message rather than escaping to the caller.
                if (request.IsForHSM && (QuameLor.Core.Common.UserData == null || !QuameLor.Core.Common.UserData.HasHSMCertManagementAvailable))
                {
                    QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(283396), request.PendingType, request.ID));
                    throw new Exception(ResourceStrings.Error_RequestSkipped_HSM_RoleNotSet);
                }
                // A StorageVersion of 0 or at least 6 reads the key pair from the request's own
                // decrypted data. Versions 1 to 5 take the else branch and read PEM from a store
                // file; for example, version 3 takes the store path.
                if (StorageVersion == 0 || StorageVersion >= 6U)
                {
                    certRequest = new TElCertificateRequest();
                    // PreserveKeyMaterial keeps the loaded key on certRequest, and the cast to
                    // TElRSAKeyMaterial after both branches reads it from there.
                    certRequest.PreserveKeyMaterial = true;
                    certRequest.LoadFromBuffer(request.GetDecryptedPKCS10());
                    byte[] decryptedPrivateKey = request.GetDecryptedPrivateKey();
                    // The private key is optional. When it is null or empty, only what
                    // LoadFromBuffer produced is available as KeyMaterial.
                    if (decryptedPrivateKey != null && decryptedPrivateKey.Length != 0)
                        certRequest.LoadKeyFromBufferPEM(decryptedPrivateKey, 0, decryptedPrivateKey.Length, StringTable.GetString2(276906));
                }
                else
                {
                    if (string.IsNullOrEmpty(request.CertInfo?.CommonName))
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(287744));
                        SetError(new ResultError(QuameLor.Core.RetCodes.InternalError, ResourceStrings.Error_InvalidParameter));
                        return false;
                    }
                    string storeFileName;
                    // Without a serial, the store entry name is a fixed prefix followed by the
                    // common name; with a serial, GetStoreFileName chooses it.
                    if (string.IsNullOrEmpty(request.CertInfo.SerialHEX))
                    {
                        storeFileName = StringTable.GetString2(276576) + request.CertInfo.CommonName;
                    }
                    else
                    {
                        storeFileName = GetStoreFileName(request);
                    }
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(287833));
                    Stream stream = ExtractFileFromStore(storeFileName);
                    if (stream == null)
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(287870));
                        SetError(new ResultError(QuameLor.Core.RetCodes.InternalError, ResourceStrings.Error_InvalidParameter));
                        return false;
                    }
                    // Rewinding makes the request PEM read start at the beginning. The key is then
                    // loaded from the same stream, so the two loads must stay in this order.
                    stream.Position = 0L;
                    certRequest = new TElCertificateRequest();
                    certRequest.PreserveKeyMaterial = true;
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(287941));
                    certRequest.LoadFromStreamPEM(stream, 2000);
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(287980));
                    certRequest.LoadKeyFromStreamPEM(stream, StringTable.GetString2(276906), 0);
                    stream.Dispose();
                }
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288035));
                // If the key is not RSA, this cast throws, and the catch turns that into a false
                // result with an InvalidParameter error.
                TElRSAKeyMaterial keyMaterial = (TElRSAKeyMaterial)certRequest.KeyMaterial;
                if (!SubmitPublicKey(request, keyMaterial, renew, qualified, request.CertInfo.SerialHEX, false, silent))
                    return false;
                LoadSignerCertificate(null);
                RefreshState();
                return true;
            }
            catch (Exception ex)
            {
                // Failures of SubmitPublicKey that throw outside its own try, such as a null key,
                // are also caught here.
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(9841) + ex.ToString());
                SetError(new ResultError(QuameLor.Core.RetCodes.InvalidParameter, ex.Message));
                return false;
            }
            finally
            {
                QuameLor.Core.Logging.Logger.Unindent();
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288080));
            }
        }

        public static bool EnrollFromTokenKey(QuameLor.Core.PS.PSPendingRequest request, TElPKCS11CertStorage storage, string keyId, bool renew, bool qualified, string serialHex, bool silent)
        {
            QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(288141), renew));
            QuameLor.Core.Logging.Logger.Indent();
            RefreshState();
            try
            {
                if (storage == null || !storage.Opened)
                {
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288218));
                    return false;
                }
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288295) + keyId + StringTable.GetString2(47036));
                TElRSAKeyMaterial tokenKey = null;
                // Walks the keys from the last index down, comparing each UTF-8 decoded ID to
                // keyId case-insensitively. Each match overwrites tokenKey, and the loop stops at
                // the first match whose SecretKey is set. For example, if keys 0 and 2 match and
                // only key 0 has SecretKey, key 2 is taken first and key 0 replaces it before the
                // break. If no key has SecretKey, the lowest-index match wins. If nothing matches,
                // tokenKey stays null.
                for (int index = storage.KeyCount - 1; index >= 0; --index)
                {
                    if (Encoding.UTF8.GetString(storage.get_KeyIDs(index)).Equals(keyId, StringComparison.OrdinalIgnoreCase))
                    {
                        tokenKey = (TElRSAKeyMaterial)storage.get_Keys(index);
                        if (tokenKey.SecretKey)
                            break;
                    }
                }
                bool isTokenKey = true;
                // A null tokenKey makes SubmitPublicKey throw ArgumentNullException before its try
                // block, so the catch here reports the failure.
                if (!SubmitPublicKey(request, tokenKey, renew, qualified, serialHex, isTokenKey, silent))
                    return false;
                // Attaches the token key to the certificate that SubmitPublicKey just stored in
                // the shared field, so later use of that certificate has its private key.
                certificate.SetKeyMaterial(tokenKey);
                RefreshState();
                return true;
            }
            catch (Exception ex)
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(9841) + ex.ToString());
                SetError(new ResultError(QuameLor.Core.RetCodes.InvalidParameter, ex.Message));
                return false;
            }
            finally
            {
                QuameLor.Core.Logging.Logger.Unindent();
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288362));
            }
        }

        /// <summary>
        /// Returns false and records an error when issuance yields no certificate or the key cannot
        /// be serialized. It throws only for a null key, because that check runs before the try.
        /// </summary>
        private static bool SubmitPublicKey(QuameLor.Core.PS.PSPendingRequest request, TElRSAKeyMaterial keyMaterial, bool renew, bool qualified, string serialHex, bool isTokenKey, bool silent)
        {
            string format = StringTable.GetString2(288423);
            object[] args = new object[5]
            {
                renew,
                qualified,
                serialHex,
                isTokenKey,
                silent
            };
            QuameLor.Core.Logging.Logger.Log(string.Format(format, args));
            QuameLor.Core.Logging.Logger.Indent();
            if (keyMaterial == null)
                throw new ArgumentNullException(StringTable.GetString2(283088));
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                keyMaterial.SavePublic(memoryStream);
                // The public key is serialized to memory first, and only the extracted key bits
                // are sent for issuance and kept for sideloading.
                byte[] keyBits = ExtractKeyBits(memoryStream.ToArray(), true);
                // The shared certificate field is overwritten even when issuance fails, leaving it
                // null after a failed attempt.
                certificate = IssueCertificate(keyBits, renew, qualified, serialHex, isTokenKey, true, silent);
                if (certificate == null)
                {
                    // Sideloading data is saved only when a request is present, supports
                    // sideloading, and the recorded Error is a CriticalResultError that reports
                    // itself fatal. In every other failure case a different message is logged and
                    // nothing is stored.
                    if (request != null && request.IsSideloadingSupported() && Error is CriticalResultError criticalError && criticalError.IsFatal())
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288623));
                        request.SetCertificateSideloadingData(new QuameLor.Core.PS.PSPendingRequest.CertificateSideLoadingData(keyBits));
                    }
                    else
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(283195));
                    return false;
                }
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(274706));
                RefreshState();
                return true;
            }
            catch (Exception ex)
            {
                // Unlike its callers, this catch logs nothing before recording the error. It
                // returns false so the caller continues without an exception.
                SetError(new ResultError(QuameLor.Core.RetCodes.InvalidParameter, ex.Message));
                return false;
            }
            finally
            {
                QuameLor.Core.Logging.Logger.Unindent();
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288787));
            }
        }

        /// <summary>
        /// The digest is computed over the exact serialized bytes that are then written as the
        /// body, so the value passed to CreateWebRequest matches what the server receives.
        /// GetResponse throws WebException for HTTP error statuses, so callers get an exception
        /// instead of a response in that case.
        /// </summary>
        private static HttpWebResponse PostXmlRequest(XmlDocument document, string endpoint)
        {
            byte[] content;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                document.Save(memoryStream);
                content = memoryStream.ToArray();
            }
            HttpWebRequest request = CreateWebRequest(endpoint, ComputeRequestDigest(content));
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(content, 0, content.Length);
                requestStream.Flush();
            }
            QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(281117), content.Length));
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// Only status 200 counts as success. Any other status, such as 204, or a null response,
        /// records a ConnectionError and returns false.
        /// </summary>
        private static bool IsResponseOk(HttpWebResponse response)
        {
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288838));
                return true;
            }
            if (response == null)
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(281209));
            else
                QuameLor.Core.Logging.Logger.Log(string.Format(StringTable.GetString2(281284), response.StatusCode));
            SetError(new ResultError(QuameLor.Core.RetCodes.ConnectionError, ResourceStrings.Error_ConnectionError));
            return false;
        }

        /// <summary>
        /// Returns true only when the reply has no error code element. When the element exists the
        /// result is always false, even when no error ends up recorded.
        /// </summary>
        private static bool CheckResponseForError(XmlDocument document)
        {
            int errorCode = -1;
            string message = null;
            XmlNodeList codeElements = document.GetElementsByTagName(StringTable.GetString2(288877));
            if (codeElements != null && codeElements.Count > 0)
            {
                string innerText = ((XmlElement)codeElements[0]).InnerText;
                if (!string.IsNullOrEmpty(innerText))
                {
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288888) + innerText);
                    // A failed TryParse sets errorCode to 0, so text "abc" yields CriticalResultError(0,
                    // "abc"); an empty code element keeps errorCode at -1.
                    if (!int.TryParse(innerText, out errorCode))
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(288953));
                        message = innerText;
                    }
                }
                // A message element replaces any non-numeric code text that was kept as the
                // message.
                XmlNodeList messageElements = document.GetElementsByTagName(StringTable.GetString2(287502));
                if (messageElements != null && messageElements.Count > 0)
                {
                    XmlElement xmlElement = (XmlElement)messageElements[0];
                    QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(289048) + QuameLor.Core.Util.StringValueOrNullStr(xmlElement.InnerText));
                    message = xmlElement.InnerText;
                }
                // An error is recorded unless the code parsed to 0 and no message text exists. For
                // example, code "0" alone returns false with no SetError call, while code "5"
                // records CriticalResultError(5, null).
                if (errorCode != 0 || !string.IsNullOrWhiteSpace(message))
                    SetError(new CriticalResultError(errorCode, message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a root element with one fixed child plus up to three optional fields, leaving out
        /// any field that is null or whitespace. It returns null when the status is not 200.
        /// Exceptions from posting propagate to the caller, while the finally block still unindents
        /// the log.
        /// </summary>
        private static ErrorListResponse RequestCertificate(string firstField, string secondField, string thirdField)
        {
            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(289113));
            QuameLor.Core.Logging.Logger.Indent();
            try
            {
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(280562));
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration(StringTable.GetString2(36546), StringTable.GetString2(111943), StringTable.GetString2(280609)));
                XmlElement rootElement = xmlDocument.CreateElement(StringTable.GetString2(280616));
                rootElement.AppendChild(xmlDocument.CreateElementWithValue(StringTable.GetString2(280635), StringTable.GetString2(289160)));
                if (!string.IsNullOrWhiteSpace(firstField))
                    rootElement.AppendChild(xmlDocument.CreateElementWithValue(StringTable.GetString2(289183), firstField));
                if (!string.IsNullOrWhiteSpace(secondField))
                    rootElement.AppendChild(xmlDocument.CreateElementWithValue(StringTable.GetString2(289226), secondField));
                if (!string.IsNullOrWhiteSpace(thirdField))
                    rootElement.AppendChild(xmlDocument.CreateElementWithValue(StringTable.GetString2(289283), thirdField));
                xmlDocument.AppendChild(rootElement);
                HttpWebResponse httpWebResponse = PostXmlRequest(xmlDocument, StringTable.GetString2(289326));
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(281170));
                return !IsResponseOk(httpWebResponse) ? null : new ErrorListResponse(QuameLor.Core.Util.StreamToString(httpWebResponse.GetResponseStream()));
            }
            finally
            {
                QuameLor.Core.Logging.Logger.Unindent();
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(289361));
            }
        }
    }
}
