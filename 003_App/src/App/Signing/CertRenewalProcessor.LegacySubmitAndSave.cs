/*
 * Wraps a hex-encoded certificate request in a small XML document, posts it over HTTP with a
 * digest header computed from the exact body bytes, and returns the text of the first result
 * element in the XML reply. It also writes the class-level certificate to a file in the output
 * folder under a name built from a pending request, and exposes that certificate. The methods
 * share the class error state: each failure path records a ResultError through SetError and
 * returns null. Callers should therefore test for null and then read the stored error.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Net.NetworkInformation;
using QuameLor.Core.PS;
using QuameLor.Core;
using QuameLor.Core.Logging;
using System.Net;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using System.Linq;

namespace App.Signing
{
    public static partial class CertRenewalProcessor
    {
        /// <summary>
        /// Returns the result text on success, or null with the error set. A null requestData is
        /// sent as an empty data element rather than rejected.
        /// </summary>
        [Obsolete]
        private static string SubmitRequest(byte[] requestData)
        {
            Logger.Log(StringTable.GetString2(284050));
            try
            {
                ClearError();
                // Mapping null to an empty string lets the XML still build, so a missing payload
                // is reported by the server instead of throwing here.
                string requestHex = requestData == null ? "" : QuameLor.Core.Util.BytesToHex(requestData, false, false);
                Logger.Log(StringTable.GetString2(284107));
                XmlDocument doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration(StringTable.GetString2(36546), StringTable.GetString2(111943), StringTable.GetString2(280609)));
                XmlElement root = doc.CreateElement(StringTable.GetString2(280616));
                XmlElement typeElement = doc.CreateElement(StringTable.GetString2(280635));
                typeElement.InnerText = StringTable.GetString2(284156);
                XmlElement dataElement = doc.CreateElement(StringTable.GetString2(284195));
                dataElement.InnerText = requestHex;
                root.AppendChild(typeElement);
                root.AppendChild(dataElement);
                doc.AppendChild(root);
                // The document is serialized into a byte array once, so the same bytes are both
                // hashed and sent.
                MemoryStream stream = new MemoryStream();
                doc.Save(stream);
                byte[] body = stream.ToArray();
                stream.Dispose();
                // Any change to the document after this point would make the digest header
                // disagree with the posted body.
                string token = ComputeRequestDigest(body);
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                request = (HttpWebRequest)WebRequest.Create(StringTable.GetString2(284218));
                // The timeout is 180000 ms, which is three minutes.
                request.Timeout = 180000;
                request.Method = StringTable.GetString2(36812);
                request.ContentType = StringTable.GetString2(36821);
                request.Headers.Add(StringTable.GetString2(284305) + token);
                request.Headers.Add(StringTable.GetString2(163802), Common.AppUserAgent);
                // The proxy is applied before GetRequestStream, because the connection settings
                // must be fixed before the request starts.
                QuameLor.Core.Util.ApplyProxy(request);
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                    requestStream.Flush();
                }
                Logger.Log(string.Format(StringTable.GetString2(284330), body.Length));
                // For error status codes, GetResponse throws a WebException, which the catch block
                // records as RetCodes.Exception. The check below covers a null response or any
                // other non-OK status.
                response = (HttpWebResponse)request.GetResponse();
                Logger.Log(StringTable.GetString2(36931));
                if (response == null || response.StatusCode != HttpStatusCode.OK)
                {
                    if (response == null)
                    {
                        Logger.Log(StringTable.GetString2(36972));
                    }
                    else
                    {
                        Logger.Log(string.Format(StringTable.GetString2(284385), response.StatusCode));
                    }
                    SetError(new ResultError(RetCodes.ConnectionError, ResourceStrings.Error_ConnectionError));
                    return null;
                }
                string responseText = QuameLor.Core.Util.StreamToString(response.GetResponseStream()).Replace(StringTable.GetString2(284454), "").Replace(StringTable.GetString2(284473), "");
                // Two markers are removed first, then the span from the start marker is cut out.
                // For example, a start at index 10 and an end marker at 40 give endIndex 46, so
                // characters 10 through 45 are dropped.
                int startIndex = responseText.IndexOf(StringTable.GetString2(284478));
                int endIndex = responseText.IndexOf(StringTable.GetString2(284489)) + 6;
                if (startIndex > -1 && endIndex > -1)
                {
                    responseText = responseText.Substring(0, startIndex) + responseText.Substring(endIndex);
                }
                Logger.Log(StringTable.GetString2(284502) + responseText.Length + StringTable.GetString2(36918));
                // LoadXml replaces the request content held in the reused document with the reply.
                doc.LoadXml(responseText);
                // This path returns null without calling SetError here, so any error state comes
                // from CheckResponseForError.
                if (!CheckResponseForError(doc))
                {
                    return null;
                }
                XmlNodeList nodes = doc.GetElementsByTagName(StringTable.GetString2(284541));
                if (nodes != null && nodes.Count > 0)
                {
                    XmlElement resultElement = (XmlElement)nodes[0];
                    Logger.Log(StringTable.GetString2(284554));
                    // The error is cleared again so a successful call leaves no stale error.
                    ClearError();
                    return resultElement.InnerText;
                }
                Logger.Log(StringTable.GetString2(284603));
                // A reply that parsed but holds no result element is reported as an invalid
                // parameter.
                SetError(new ResultError(RetCodes.InvalidParameter, ResourceStrings.Error_InvalidParameter));
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(16818) + ex.ToString());
                SetError(new ResultError(RetCodes.Exception, ex.Message));
                return null;
            }
            finally
            {
                Logger.Log(StringTable.GetString2(284656));
            }
        }

        /// <summary>
        /// Writes the shared certificate field, not anything taken from pendingRequest, and returns
        /// the file path or null. The renewal type uses a formatted name of ID and CertType. Other
        /// types combine common name, serial, the renewal suffix and the renewal serial. A missing
        /// RenewalCertInfo leaves that last part empty through the null-conditional.
        /// </summary>
        public static string SavePendingRequest(QuameLor.Core.PS.PSPendingRequest pendingRequest, string password)
        {
            Logger.Log(StringTable.GetString2(284709));
            Logger.Indent();
            ClearError();
            try
            {
                string name = ((pendingRequest.PendingType != PSPendingRequest.PendingRequestType.Renewal) ? (pendingRequest.CertInfo.CommonName + StringTable.GetString2(12228) + pendingRequest.CertInfo.SerialHEX + ResourceStrings.Renewal_Suffix + StringTable.GetString2(12228) + pendingRequest.RenewalCertInfo?.SerialHEX) : string.Format(StringTable.GetString2(284770), pendingRequest.ID, pendingRequest.CertInfo.CertType));
                // Invalid file-name characters become '-' before the name is joined to
                // outputFolder.
                string filePath = Path.Combine(outputFolder, StringTable.GetString2(284785) + QuameLor.Core.Util.ReplaceInvalidFileNameCharacters(name, '-') + StringTable.GetString2(284808));
                Logger.Log(StringTable.GetString2(284817) + filePath);
                certificate.SaveToFile(filePath, password, 3);
                return filePath;
            }
            catch (Exception ex)
            {
                Logger.Log(StringTable.GetString2(16818) + ex.ToString());
                SetError(new ResultError(RetCodes.Exception, ex.Message));
                return null;
            }
            finally
            {
                // This Unindent pairs with the Indent above, so log depth is restored on both
                // success and exception.
                Logger.Unindent();
                Logger.Log(StringTable.GetString2(284864));
            }
        }

        /// <summary>
        /// Returns a reference to the same class-level certificate that SavePendingRequest writes
        /// out, without copying it.
        /// </summary>
        public static SBX509.TElX509Certificate GetCertificate()
        {
            return certificate;
        }
    }
}
