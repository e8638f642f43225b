/*
 * Builds a certificate request submission for one pending request, posts it as XML to a server
 * and, when the reply carries a request id, saves a pending-request record to the store; it also
 * turns pending-request file entries back into records. SubmitCertRequest first makes sure the
 * shared cachedCertRequest field holds a PKCS#10 request, choosing the source by target type:
 * token, HSM, or an exported request stream. It then places that request as PEM text in an XML
 * document, adds a signed copy for QSCD tokens or HSM responses, uploads the bytes with a digest
 * of them and reads the id from the reply. Every failure path returns null, several of them after
 * SetLastError, and exceptions are logged and stored as an Exception result. ParsePendingRequests
 * splits each file entry and builds New or Renewal records according to the name's prefix.
 */
namespace App.Signing;

public static partial class CertRenewalProcessor
{
    /// <summary>
    /// Returns the server-assigned request id, or null on any failure; the logging Indent here is
    /// balanced by the Unindent in the finally block, so every return path restores the log depth.
    /// </summary>
    public static string SubmitCertRequest(PendingCertRequest request)
    {
        var logFormat = StringLookup.GetString(279914);
        QuameLor.Core.Logging.Logger.Log(
            string.Format(logFormat, QuameLor.Core.Util.StringValueOrNullStr(request?.PersonName), QuameLor.Core.Util.StringValueOrNullStr(request?.Email), request?.CertType, QuameLor.Core.Util.StringOrNullStr(request?.Target?.GetType().ToString())), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
        QuameLor.Core.Logging.Logger.Indent();

        try
        {
            System.IO.MemoryStream exportedStream = null;

            // A null request returns without calling SetLastError, unlike the later parameter
            // checks.
            if (request == null)
            {
                QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(280019), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

                return null;
            }

            // Each branch must leave cachedCertRequest filled before the shared null check below.
            // Only the HSM branch assigns the field in this method, so the token and export paths
            // depend on CreateTokenKeyPair, ExportRequestStream or an earlier call having set it.
            if (request?.Target is TokenCertTarget)
            {
                if (CreateTokenKeyPair(request) == null)
                {
                    QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(280062), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

                    return null;
                }
            }
            else if (request?.Target is QuameLor.Core.PS.Targets.HSMTarget hsmTarg)
            {
                // The HSM path replaces the cached request with a new object loaded from the PEM
                // request text held in the target's response data.
                cachedCertRequest = new SBPKCS10.TElCertificateRequest();
                cachedCertRequest.LoadFromBufferPEM(hsmTarg.ResponseData?.PKCS10Request);
            }
            else
            {
                exportedStream = ExportRequestStream();
                if (exportedStream == null)
                {
                    QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(280185), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                    SetLastError(new OperationResult(QuameLor.Core.RetCodes.InvalidParameter, ErrorMessages.Error_InvalidParameter));

                    return null;
                }

                exportedStream.Position = 0;
            }

            // This single check covers all three target branches, so a stale or missing cached
            // request from any source is reported as InvalidParameter.
            if (cachedCertRequest == null)
            {
                QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(280290), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                SetLastError(new OperationResult(QuameLor.Core.RetCodes.InvalidParameter, ErrorMessages.Error_InvalidParameter));

                return null;
            }

            var requestStream = new System.IO.MemoryStream();
            cachedCertRequest.SaveToStream(requestStream);
            requestStream.Position = 0;

            // requestBytes are the serialized PKCS#10 request; they become the base64 body of the
            // PEM text placed in the XML.
            var requestBytes = requestStream.ToArray();
            // When CertType is none of the three listed values, certTypeName stays empty and the
            // type element is still written with an empty value.
            var certTypeName = "";
            if (request.CertType == QuameLor.Core.PS.PSPendingRequest.CertificateType.QCAP)
            {
                certTypeName = StringLookup.GetString(280357);
            }
            else if (request.CertType == QuameLor.Core.PS.PSPendingRequest.CertificateType.QCAS)
            {
                certTypeName = StringLookup.GetString(280378);
            }
            else if (request.CertType == QuameLor.Core.PS.PSPendingRequest.CertificateType.VCAP)
            {
                certTypeName = StringLookup.GetString(280399);
            }

            // The base64 text is wrapped through WrapBase64 with 64 and enclosed between two
            // lookup strings, giving the PEM form that is later stored in a CDATA section so its
            // line breaks and markers are kept as literal text.
            var base64Text = WrapBase64(System.Convert.ToBase64String(requestBytes), 64, false, true);
            var pkcs10Pem = StringLookup.GetString(280420) + base64Text + StringLookup.GetString(280493);
            QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(280562), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

            var document = new System.Xml.XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration(StringLookup.GetString(36546), StringLookup.GetString(111943), StringLookup.GetString(280609)));

            // The root element collects every child first and is attached to the document only
            // after the target-specific elements are added.
            var rootElement = document.CreateElement(StringLookup.GetString(280616));

            rootElement.AppendChild(
                   QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithValue(document, StringLookup.GetString(280635), StringLookup.GetString(280662)));

            rootElement.AppendChild(
                QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithValue(document, StringLookup.GetString(280689), certTypeName));

            rootElement.AppendChild(
                QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithValue(document, StringLookup.GetString(280706), QuameLor.Core.Util.StringOrEmpty(request.PersonName)));

            rootElement.AppendChild(
                QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithValue(document, StringLookup.GetString(280717), QuameLor.Core.Util.StringOrEmpty(request.Email)));

            rootElement.AppendChild(
                QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithChild(document, StringLookup.GetString(280730), document.CreateCDataSection(pkcs10Pem)));

            // Only tokens whose QSCD flag is true get the serial element and a signed copy; a
            // non-QSCD token matches neither this branch nor the HSM branch and reaches the final
            // else, which only logs.
            if (request.Target is TokenCertTarget tokenTarget && tokenTarget.Token is { QSCD: true })
            {
                rootElement.AppendChild(
                        QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithValue(document, StringLookup.GetString(280745), tokenTarget.Token.GetSerialNumber()));
                // StageChanged lets the caller follow progress; it fires only on this QSCD path
                // before signing, while SendingCertRequest fires for every target just before
                // upload.
                request.StageChanged?.Invoke(QuameLor.Core.PS.PSCertRequestStage.SigningCertRequest);

                var signingCert = tokenTarget.Token.GetSigningCertificate();
                // Without a signing certificate the serial element is still sent but no signed
                // element is added.
                if (signingCert != null)
                {
                    QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(280750), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

                    var pemBytes = System.Text.Encoding.UTF8.GetBytes(pkcs10Pem);
                    // The PKCS#7 signature covers the UTF-8 bytes of the exact PEM text placed in
                    // the XML, so that text must not change after this point.
                    base64Text = WrapBase64(System.Convert.ToBase64String(QuameLor.Core.Signer.SignPKCS7(signingCert, pemBytes, 28929, false)), 64, true, true);
                    var signedPem =
                        StringLookup.GetString(280861) + base64Text + StringLookup.GetString(280906);

                    rootElement.AppendChild(
                           QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithChild(document, StringLookup.GetString(280947), document.CreateCDataSection(signedPem)));
                }
            }
            else if (request.Target is QuameLor.Core.PS.Targets.HSMTarget hsmTarg && hsmTarg.ResponseData is QuameLor.Core.HSM.HSMNewCertRequestResponseData hsmRData)
            {
                rootElement.AppendChild(
                       QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithValue(document, StringLookup.GetString(280745), hsmRData.CardSerial));

                rootElement.AppendChild(
                       QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithValue(document, StringLookup.GetString(280986), hsmRData.ModuleSerial));

                // The HSM's signed CSR bytes get the same base64 wrapping, PEM markers and element
                // name as the token's signature, so both targets produce the same XML layout.
                base64Text = WrapBase64(System.Convert.ToBase64String(hsmRData.SignedCSR), 64, true, true);
                var signedCsrPem =
                    StringLookup.GetString(280861) + base64Text + StringLookup.GetString(280906);

                rootElement.AppendChild(
                       QuameLor.Core.ClassExtensions.XmlDocumentExtension.CreateElementWithChild(document, StringLookup.GetString(280947), document.CreateCDataSection(signedCsrPem)));
            }
            else
            {
                QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(280993), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
            }

            document.AppendChild(rootElement);
            QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281060), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

            var xmlStream = new System.IO.MemoryStream();

            // The document is saved once to bytes; the digest and the upload both use this same
            // array, so any change to the body after this line would also require a new digest.
            document.Save(xmlStream);
            var xmlBytes = xmlStream.ToArray();
            var digest = ComputeRequestDigest(xmlBytes);
            request.StageChanged?.Invoke(QuameLor.Core.PS.PSCertRequestStage.SendingCertRequest);

            // The digest of the body travels with the web request built by CreateWebRequest.
            var webRequest = CreateWebRequest(StringLookup.GetString(131589), digest);

            using (var uploadStream = webRequest.GetRequestStream())
            {
                uploadStream.Write(xmlBytes, 0, xmlBytes.Length);
                uploadStream.Flush();
            }

            // Exceptions from the upload or from GetResponse are not handled here; they go to the
            // catch block and are reported with the Exception code rather than ConnectionError.
            QuameLor.Core.Logging.Logger.Log(string.Format(StringLookup.GetString(281117), xmlBytes.Length), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
            var webResponse = (System.Net.HttpWebResponse)webRequest.GetResponse();
            QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281170), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

            // Any non-OK status, including other success codes, is treated as a connection error.
            if (webResponse == null || webResponse.StatusCode != System.Net.HttpStatusCode.OK)
            {
                if (webResponse == null)
                {
                    QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281209), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                }
                else
                {
                    QuameLor.Core.Logging.Logger.Log(string.Format(StringLookup.GetString(281284), webResponse.StatusCode), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                }

                SetLastError(new OperationResult(QuameLor.Core.RetCodes.ConnectionError, ErrorMessages.Error_ConnectionError));

                return null;
            }

            var responseText = QuameLor.Core.Util.StreamToString(webResponse.GetResponseStream());
            QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281351) + responseText, QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

            if (string.IsNullOrEmpty(responseText))
            {
                QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281372), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                SetLastError(new OperationResult(QuameLor.Core.RetCodes.InvalidFormat, ErrorMessages.Error_InvalidFormat));

                return null;
            }

            // Leading whitespace is removed because LoadXml rejects text before an XML
            // declaration.
            responseText = responseText.TrimStart();
            QuameLor.Core.Logging.Logger.Log(string.Format(StringLookup.GetString(281449), responseText.Length), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
            var responseDoc = new System.Xml.XmlDocument();
            responseDoc.LoadXml(responseText);

            // A reply that CheckResponseForError rejects returns null here without a further
            // SetLastError call in this method.
            if (!CheckResponseForError(responseDoc))
            {
                return null;
            }

            var idNodes = responseDoc.GetElementsByTagName(StringLookup.GetString(281504));
            // Only the first element with the id tag is used; if none exists, or its text is
            // empty, control falls through to the final log and null.
            var idElement = idNodes.Count > 0 ? (System.Xml.XmlElement)idNodes[0] : null;

            if (!string.IsNullOrEmpty(idElement?.InnerText))
            {
                QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281525) + idElement.InnerText, QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

                // For token targets the request's Tag is mapped to the new id, and the record
                // stores only token storage details, not the request or key. The save result is
                // not checked on this path, so the id is returned whatever SaveRequestToStore
                // reports.
                if (request.Target is TokenCertTarget storedTokenTarget)
                {
                    RequestIdCache.AddMapping(request.Tag, idElement.InnerText);

                    var tokenRequest = new QuameLor.Core.PS.PSPendingRequest
                    {
                        PendingType = QuameLor.Core.PS.PSPendingRequest.PendingRequestType.New,
                        Username = QuameLor.Core.Common.UserData?.UserName,
                        ID = idElement.InnerText,
                        Created = System.DateTime.Now.ToUniversalTime()
                    };

                    tokenRequest.CertInfo.CertType = request.CertType;

                    // A null Token leaves the record without storage information; it is still
                    // marked Pending and saved.
                    if (storedTokenTarget.Token != null)
                    {
                        tokenRequest.SetStorage(storedTokenTarget.Token.QSCD ? QuameLor.Core.PS.PSPendingRequest.TargetStorage.QSCD : QuameLor.Core.PS.PSPendingRequest.TargetStorage.NonQSCD, storedTokenTarget.Token.GetSerialNumber(), storedTokenTarget.Token.GetTokenLabel(true), request.Tag);
                    }

                    tokenRequest.Status = QuameLor.Core.PS.PSPendingRequest.PendingRequestStatus.Pending;
                    SaveRequestToStore(tokenRequest);

                    QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(274706), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                    NotifyArchiveUpdateStatus();

                    return idElement.InnerText;
                }
                else
                {
                    QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281566), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

                    // Non-token targets keep the request itself in the record, encrypted, so it
                    // can be used later without the original source.
                    var pendingRequest = new QuameLor.Core.PS.PSPendingRequest
                    {
                        PendingType = QuameLor.Core.PS.PSPendingRequest.PendingRequestType.New,
                        Username = QuameLor.Core.Common.UserData?.UserName,
                        ID = idElement.InnerText,
                        Created = System.DateTime.Now.ToUniversalTime()
                    };

                    pendingRequest.CertInfo.CertType = request.CertType;

                    cachedCertRequest.SaveToBuffer(out var pkcs10Bytes);
                    // The key comes from the record's own EncryptionVersion, so the encrypted
                    // fields match the version the record carries.
                    var encryptionKey = QuameLor.Core.Util.GetKeyForVersion(pendingRequest.EncryptionVersion);
                    QuameLor.Core.RetCodes encryptResult;
                    pendingRequest.EncryptedPKCS10 = QuameLor.Core.Util.EncryptAESToCompoundString(pkcs10Bytes, encryptionKey, out encryptResult);

                    // The private key is exported and encrypted only when the key material reports
                    // a secret key; otherwise the record holds no private key.
                    if (cachedCertRequest.KeyMaterial?.SecretKey == true)
                    {
                        cachedCertRequest.SaveKeyToBufferPEM(out var privateKeyBytes, StringLookup.GetString(276906));
                        pendingRequest.EncryptedPrivateKey = QuameLor.Core.Util.EncryptAESToCompoundString(privateKeyBytes, encryptionKey, out encryptResult);
                    }

                    // HSM records are marked with HSM storage and carry the target's PendingData
                    // alongside the encrypted request.
                    if (request.Target is QuameLor.Core.PS.Targets.HSMTarget hsm)
                    {
                        pendingRequest.StorageType = QuameLor.Core.PS.PSPendingRequest.TargetStorage.HSM;
                        pendingRequest.StorageName = StringLookup.GetString(281629);
                        pendingRequest.HSMPendingData = hsm.PendingData;
                    }

                    pendingRequest.Status = QuameLor.Core.PS.PSPendingRequest.PendingRequestStatus.Pending;

                    // On this path the id is returned only when SaveRequestToStore returns 0; any
                    // other value yields null without SetLastError.
                    if (SaveRequestToStore(pendingRequest) == 0)
                    {
                        QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(274706), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                        NotifyArchiveUpdateStatus();

                        return idElement.InnerText;
                    }
                    else
                    {
                        QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281636), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                        return null;
                    }
                }
            }

            QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281725), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

            return null;
        }
        catch (System.Exception ex)
        {
            QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(9841) + ex, QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
            SetLastError(new OperationResult(QuameLor.Core.RetCodes.Exception, ex.Message));

            return null;
        }
        finally
        {
            QuameLor.Core.Logging.Logger.Unindent();
            QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281784), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
        }
    }
    /// <summary>
    /// Public entry for pending requests; it returns whatever LoadPendingRequests produces for the
    /// given type.
    /// </summary>
    public static System.Collections.Generic.List<QuameLor.Core.PS.PSPendingRequest> GetPendingRequests(PSPendingRequestType requestType)
    {
        return LoadPendingRequests(requestType);
    }

    /// <summary>
    /// Each entry must split into at least a file name and a creation-time text. Names with neither
    /// known prefix are skipped without logging, and entries too short for the fixed-position reads
    /// throw out of this method.
    /// </summary>
    private static System.Collections.Generic.List<QuameLor.Core.PS.PSPendingRequest> ParsePendingRequests(PSPendingRequestType requestType)
    {
        QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281843) + requestType + StringLookup.GetString(2623), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
        QuameLor.Core.Logging.Logger.Indent();

        var separators = new[] { StringLookup.GetString(278548) };
        var entries = ListPendingRequestFiles(requestType, true);
        var requests = new System.Collections.Generic.List<QuameLor.Core.PS.PSPendingRequest>();

        QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(281908) + entries.Count + StringLookup.GetString(281921), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

        for (var index = 0; index < entries.Count; index++)
        {
            // RemoveEmptyEntries means consecutive separators do not create empty parts, so
            // parts[1] is the first non-empty piece after the name.
            var parts = entries[index].Split(separators, System.StringSplitOptions.RemoveEmptyEntries);

            if (parts == null || parts.Length < 2)
            {
                QuameLor.Core.Logging.Logger.Log(string.Format(StringLookup.GetString(281958), index, entries[index]), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                continue;
            }

            var pendingRequest = new QuameLor.Core.PS.PSPendingRequest();
            pendingRequest.LegacyRequestFileName = parts[0];

            if (parts[0].StartsWith(StringLookup.GetString(276438)))
            {
                QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(282045) + entries[index] + StringLookup.GetString(2623), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

                // For New requests the ID and the cert-type text are read from fixed offsets in
                // the name, so such a name must have at least 3 plus IdLength characters and at
                // least 18 characters, or Substring throws.
                pendingRequest.ID = parts[0].Substring(3, IdLength);
                pendingRequest.CertInfo.CertType = GetCertTypeFromString(parts[0].Substring(14, 4));
                pendingRequest.PendingType = QuameLor.Core.PS.PSPendingRequest.PendingRequestType.New;
            }
            else if (parts[0].StartsWith(StringLookup.GetString(276510)))
            {
                QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(282108) + entries[index] + StringLookup.GetString(2623), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);

                var openIndex = parts[0].IndexOf('[');

                // A renewal name without '[' has no serial; the ID is set empty and the common
                // name is the name with every occurrence of the prefix string removed.
                if (openIndex < 0)
                {
                    pendingRequest.ID = "";
                    pendingRequest.CertInfo.CommonName = parts[0].Replace(StringLookup.GetString(276576), "");
                }
                else
                {
                    var prefixLength = StringLookup.GetString(276576).Length;
                    // The common name is the text between the prefix and '['. With a prefix of
                    // length 4 and the name "PPPPxyz[0A1B]", openIndex is 7 and the common name is
                    // "xyz".
                    var commonName = parts[0].Substring(prefixLength, openIndex - prefixLength);

                    try
                    {
                        // The common name is first read as z-base-32 encoded UTF-8; if decoding
                        // throws, the raw text is kept and CommonNameUsesB32Encoding stays unset.
                        commonName = System.Text.Encoding.UTF8.GetString(new QuameLor.Core.ZBase32Encoder().Decode(commonName));
                        pendingRequest.CertInfo.CommonNameUsesB32Encoding = true;
                    }
                    catch (System.Exception)
                    {
                        QuameLor.Core.Logging.Logger.Log(StringLookup.GetString(276599), QuameLor.Core.Logging.Logger.Verbosity.DEBUGGING_INFO);
                    }

                    pendingRequest.CertInfo.CommonName = commonName;

                    var closeIndex = parts[0].IndexOf(']');
                    int serialLength;

                    // With "PPPPxyz[0A1B]", closeIndex is 12, so serialLength = 12 - 8 = 4 and the
                    // serial is "0A1B". Without ']', as in "PPPPxyz[0A1B", the length is 12 - 8 -
                    // 1 = 3, so the final character of the name is left out.
                    if (closeIndex > 0)
                    {
                        serialLength = closeIndex - (openIndex + 1);
                    }
                    else
                    {
                        serialLength = parts[0].Length - (openIndex + 1) - 1;
                    }

                    pendingRequest.CertInfo.SerialHEX = parts[0].Substring(openIndex + 1, serialLength);
                }

                pendingRequest.PendingType = QuameLor.Core.PS.PSPendingRequest.PendingRequestType.Renewal;
            }
            else
            {
                continue;
            }

            // A creation text that does not parse leaves Created at its default value, and the
            // record is still added.
            if (System.DateTime.TryParse(parts[1], out var created))
            {
                pendingRequest.Created = created;
            }

            requests.Add(pendingRequest);
        }

        return requests;
    }
}
