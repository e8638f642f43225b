/*
 * Builds PKCS#10 certificate requests for documents and keeps each request and its new private key
 * in memory, keyed by document id. It also turns an issued certificate into password-protected PFX
 * bytes. The usual order is GenerateFormCertRequest, then StoreFormCertRequestPrivateKey, then
 * CompleteCertificate. StoreFormCertRequestPrivateKey writes the key, 3DES-encrypted under the
 * caller's password, to a per-document file named by GetCertificateRequestPath.
 * CompleteCertificate reads that file back with the same password and deletes it once the PFX
 * exists. A second path posts a generated CSR over HTTPS and parks the response body in
 * TimeStampRequestStream, from which the PEM helpers load a certificate (plus a key from
 * TimeStampResponseStream) into the Windows certificate store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SBHTTPSClient;
using SBHTTPSConstants;
using SBPKCS10;
using SBWinCertStorage;
using SBX509;
using QuameLor.Core.Logging;
using QuameLor.Core.PELDERIA;

namespace QuameLor.Core
{
    public partial class Signer
    {
        /// <summary>
        /// Fills the request subject from up to eight known attribute keys and generates a new key
        /// pair of length nPKLen with it. It then caches the result under docId, replacing any
        /// earlier request for that id. Returns null when attributes is null or when generation
        /// throws.
        /// </summary>
        public FormCertRequest GenerateFormCertRequest(int nPKLen, Dictionary<string, string> attributes, string docId)
        {
            Logger.Log(Common.__Global.Getmsg(72006), Logger.Verbosity.DEFAULT);
            FormCertRequest result = null;
            try
            {
                if (attributes == null)
                {
                    Logger.Log(Common.__Global.Getmsg(72067), Logger.Verbosity.DEFAULT);
                    return result;
                }

                result = new FormCertRequest()
                {
                    certRequest = new SBPKCS10.TElCertificateRequest()
                };

                // init and set some required variables
                int nKeyAlgorithm = 0; // sets the algorithm of the keypair
                int nSignAlgorithm = 8; // sets the hashing/signing algorithm

                // The subject gets one slot per dictionary entry, and slots are filled in a fixed
                // order: email, common name, organizational unit, organization, locality, street
                // address, domain component, country. Each slot is filled only when its key is
                // present. For example, attributes holding just an email and a country give Count
                // 2, with email in slot 0 and country in slot 1.
                result.certRequest.Subject.Count = attributes.Count;
                int idx = 0;
                if (attributes.ContainsKey(Common.__Global.Getmsg(72138)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_EMAIL);
                    // Attribute values go into the request as UTF-8 encoded bytes, not as .NET
                    // strings.
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72138)]));
                    idx++;
                }

                if (attributes.ContainsKey(Common.__Global.Getmsg(72141)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_COMMON_NAME);
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72141)]));
                    idx++;
                }

                if (attributes.ContainsKey(Common.__Global.Getmsg(72146)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_ORGANIZATION_UNIT);
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72146)]));
                    idx++;
                }

                if (attributes.ContainsKey(Common.__Global.Getmsg(72151)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_ORGANIZATION);
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72151)]));
                    idx++;
                }

                if (attributes.ContainsKey(Common.__Global.Getmsg(72154)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_LOCALITY);
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72154)]));
                    idx++;
                }

                if (attributes.ContainsKey(Common.__Global.Getmsg(72157)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_STREET_ADDRESS);
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72157)]));
                    idx++;
                }

                if (attributes.ContainsKey(Common.__Global.Getmsg(72162)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_DOMAIN_COMPONENT);
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72162)]));
                    idx++;
                }

                if (attributes.ContainsKey(Common.__Global.Getmsg(72167)))
                {
                    result.certRequest.Subject.set_OIDs(idx, SBConstants.__Global.SB_CERT_OID_COUNTRY);
                    // Country is always the last slot written, so idx is not advanced after it.
                    result.certRequest.Subject.set_Values(idx, SBStrUtils.__Global.StrToUTF8(attributes[Common.__Global.Getmsg(72167)]));
                }

                // These library flag bits have to be set before Generate, because Generate
                // produces the signed request from the settings present at that moment.
                result.certRequest.Extensions.Included |= 2;
                result.certRequest.Options |= 1;

                // Creates the key pair and signs the request; only after this call can the request
                // and its private key be saved to streams.
                result.certRequest.Generate(nKeyAlgorithm, nPKLen, nSignAlgorithm);

                // save the certificate request to a stream in PEM format
                result.requestStream = new MemoryStream();
                // After writing, the MemoryStream position sits at its end, so anyone reading
                // requestStream through GetFormCSR must rewind it first.
                result.certRequest.SaveToStreamPEM(result.requestStream);

                result.privateKeyStream?.Dispose();
                result.privateKeyStream = new MemoryStream();
                // The private key is held unencrypted in memory at this point;
                // StoreFormCertRequestPrivateKey is what later writes it to disk in encrypted
                // form.
                result.certRequest.SaveKeyToStream(result.privateKeyStream);

                // The cache is created lazily on first use. A request for an existing docId
                // replaces the old entry, so Add never meets a duplicate key.
                if (FormCertRequests == null)
                {
                    FormCertRequests = new Dictionary<string, FormCertRequest>();
                }

                if (FormCertRequests.ContainsKey(docId))
                {
                    bool result1 = FormCertRequests.Remove(docId);
                }

                FormCertRequests.Add(docId, result);

                return result;
            }

            catch (Exception e)
            {
                result.certRequest = null;
                Logger.Log(Common.__Global.Getmsg(72170) + e.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
            finally
            {
                // Runs on every exit, including the early return for null attributes and the
                // exception path.
                Logger.Log(Common.__Global.Getmsg(72217), Logger.Verbosity.DEFAULT);
            }
        }

        /// <summary>
        /// Looks up the in-memory request made by GenerateFormCertRequest in this Signer instance;
        /// returns null when none was generated for docID.
        /// </summary>
        public FormCertRequest GetFormCSR(string docID)
        {
            if (FormCertRequests != null)
            {
                if (FormCertRequests.ContainsKey(docID))
                {
                    return FormCertRequests[docID];
                }
            }

            return null;
        }

        /// <summary>
        /// Encrypts the cached request's private key with password and writes it to the
        /// per-document file so that CompleteCertificate can rebuild the key. Returns false with
        /// InvalidParameter for an empty id, NotFound when no request is cached, and Exception when
        /// writing throws.
        /// </summary>
        public bool StoreFormCertRequestPrivateKey(string docID, string password)
        {
            if (string.IsNullOrEmpty(docID))
            {
                Logger.Log(Common.__Global.Getmsg(72274), Logger.Verbosity.DEFAULT);
                SetError(RetCodes.InvalidParameter);
                return false;
            }

            FormCertRequest formCSR = GetFormCSR(docID);

            if (formCSR == null)
            {
                Logger.Log(Common.__Global.Getmsg(72339) + docID + Common.__Global.Getmsg(72378), Logger.Verbosity.DEFAULT);
                SetError(RetCodes.NotFound);
                return false;
            }

            try
            {
                // The password is also kept on the cached request object, not only used for
                // encryption.
                formCSR.stringValue = password;
                // encrypted string with private key
                string encryptedData = Util.Encrypt3DESToCompoundString(formCSR.GetPrivateKeyInBase64(), password, true);

                // A null from the encryption helper makes the method return false without changing
                // the stored error code.
                if (encryptedData == null)
                {
                    Logger.Log(Common.__Global.Getmsg(72425), Logger.Verbosity.DEFAULT);
                    return false;
                }

                // The same docID always maps to the same path, which is how CompleteCertificate
                // and DeleteCertificateRequestFile find this file later.
                string fullPath = GetCertificateRequestPath(docID);

                Logger.DebugLog(Common.__Global.Getmsg(72488) + fullPath);
                // create file
                FileStream fs = new FileStream(fullPath, FileMode.Create);
                if (fs == null)
                {
                    Logger.Log(Common.__Global.Getmsg(72515), Logger.Verbosity.DEFAULT);
                    SetError(RetCodes.Unsuccessful);
                    return false;
                }

                // FileMode.Create truncates any existing file, so storing again for the same docID
                // overwrites the earlier encrypted key; disposing the writer also closes fs.
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(encryptedData);
                }

                Logger.Log(Common.__Global.Getmsg(72574), Logger.Verbosity.DEFAULT);
                SetError(RetCodes.OK);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(Common.__Global.Getmsg(5603) + ex.ToString(), Logger.Verbosity.DEFAULT);
                SetError(RetCodes.Exception);
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the private key saved by StoreFormCertRequestPrivateKey and pairs it with the
        /// issued certificate, which publicKeyInBase64 carries as PEM text. Returns the pair as PFX
        /// bytes protected with storedRequestPassword, which must match the password used when
        /// storing because it also decrypts the file. Returns null on any failure.
        /// </summary>
        public byte[] CompleteCertificate(string docID, string storedRequestPassword, string publicKeyInBase64)
        {
            byte[] pfx = null;

            Logger.Log(Common.__Global.Getmsg(72581) + docID + Common.__Global.Getmsg(4075), Logger.Verbosity.DEFAULT);

            if (string.IsNullOrEmpty(docID))
            {
                Logger.Log(Common.__Global.Getmsg(72274), Logger.Verbosity.DEFAULT);
                SetError(RetCodes.InvalidParameter);
                return null;
            }

            try
            {
                string name = GetCertificateRequestPath(docID);

                if (name == null)
                {
                    Logger.Log(Common.__Global.Getmsg(72636) + docID + Common.__Global.Getmsg(72737), Logger.Verbosity.DEFAULT);
                    SetError(RetCodes.NotFound);
                    return null;
                }

                // OpenOrCreate creates an empty file when none exists. A missing request file
                // therefore shows up later as failed decryption or an exception, not as an open
                // error.
                FileStream fs = new FileStream(name, FileMode.OpenOrCreate);
                if (fs == null)
                {
                    Logger.Log(Common.__Global.Getmsg(72764) + name, Logger.Verbosity.DEFAULT);
                    SetError(RetCodes.Unsuccessful);
                    return null;
                }

                using (StreamReader sr = new StreamReader(fs))
                {
                    string privateKeyProtected = sr.ReadToEnd();

                    // Asterisks stand in the log line in place of any secret value.
                    Logger.DebugLog(Common.__Global.Getmsg(72849) + "***" + Common.__Global.Getmsg(3243));
                    string privateKeyInBase64 = Util.Decrypt3DESCompoundToString(privateKeyProtected, storedRequestPassword, true, false);

                    if (privateKeyInBase64 == null)
                    {
                        Logger.Log(Common.__Global.Getmsg(72930), Logger.Verbosity.DEFAULT);
                        return null;
                    }


                    // The certificate is loaded from PEM with an empty password and the decrypted
                    // key is attached afterwards, so the exported PFX carries both.
                    TElX509Certificate certificate = new TElX509Certificate();
                    // pre-load certificate using public key
                    int ret1 = certificate.LoadFromBufferPEM(System.Text.Encoding.UTF8.GetBytes(publicKeyInBase64), "");
                    certificate.LoadKeyFromBuffer(System.Text.Encoding.UTF8.GetBytes(privateKeyInBase64));

                    int nOutBufferLen = 0;
                    // Called with a null buffer and zero length, this first call is used to obtain
                    // the needed size in nOutBufferLen; its return code is overwritten by the next
                    // call.
                    int stringRetCode = certificate.SaveToBufferPFX(ref pfx, 0, ref nOutBufferLen, storedRequestPassword);



                    pfx = new byte[nOutBufferLen];

                    // The out overload produces the final PFX under storedRequestPassword, with
                    // two library constants passed as numbers; any non-zero code discards the
                    // bytes and sets Unsuccessful.
                    stringRetCode = certificate.SaveToBufferPFX(out pfx, storedRequestPassword, 29187, 29189);
                    if (stringRetCode != 0)
                    {
                        Logger.Log(Common.__Global.Getmsg(73021) + stringRetCode, Logger.Verbosity.DEFAULT);
                        SetError(RetCodes.Unsuccessful);
                        pfx = null;
                    }
                }

                // Deleting the request file is best effort: a failed delete is only logged, and
                // the PFX is still returned with OK.
                if (pfx != null)
                {
                    try
                    {
                        // Remove certificate request copy
                        File.Delete(name);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(Common.__Global.Getmsg(73096) + e.Message, Logger.Verbosity.DEFAULT);
                    }

                    Logger.Log(Common.__Global.Getmsg(72574), Logger.Verbosity.DEFAULT);
                    SetError(RetCodes.OK);
                    return pfx;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(Common.__Global.Getmsg(5603) + ex.ToString(), Logger.Verbosity.DEFAULT);
                SetError(RetCodes.Exception);
            }
            finally
            {
                Logger.Log(Common.__Global.Getmsg(73163), Logger.Verbosity.DEFAULT);
            }

            // Reached after a caught exception or when the PFX export failed and left pfx null.
            return null;
        }

        /// <summary>
        /// Builds the per-document file path. The folder comes from Util.MoveFromInstallPathToUser,
        /// falling back to a fixed Getmsg value when that yields null or empty. The file name joins
        /// a Getmsg prefix, docID and a Getmsg suffix. docID is inserted as is, so it must be valid
        /// inside a file name.
        /// </summary>
        private static string GetCertificateRequestPath(string docID)
        {
            string text = Util.MoveFromInstallPathToUser(Common.__Global.Getmsg(73210), null, Util.GetHomeFolder(Common.__Global.Getmsg(73210))) ?? string.Empty;
            if (string.IsNullOrEmpty(text))
            {
                text = Common.__Global.Getmsg(73217);
            }

            string fullPath = text + Common.__Global.Getmsg(73222) + docID + Common.__Global.Getmsg(73231);
            Logger.DebugLog(Common.__Global.Getmsg(73240) + fullPath);
            return fullPath;
        }

        /// <summary>
        /// Removes the stored encrypted key for docID and returns false only when File.Delete
        /// throws. A file that is merely absent from an existing folder still gives true, because
        /// File.Delete does not throw in that case.
        /// </summary>
        public static bool DeleteCertificateRequestFile(string docID)
        {
            try
            {
                File.Delete(GetCertificateRequestPath(docID));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Posts a CSR from GenerateCsrStream to the remote service with the given credentials. On
        /// HTTP 200 it copies the response body into TimeStampRequestStream, where
        /// AddPEMStreamToStore or GetSecustampGeneratedPEMCertificate can load it. Other statuses
        /// map to error codes: 401 Unauthorized, 402 GenCertsExceeded, 403 Forbidden, anything else
        /// ConnectionError.
        /// </summary>
        [Obsolete]
        public bool Secustamp_SendCertificateRequest(string username, string password)
        {
            try
            {
                Stream streamCertificateRequest = GenerateCsrStream(SigningProvider.Secustamp);

                if (streamCertificateRequest == null)
                {
                    SetError(RetCodes.InvalidParameter);
                    return false;
                }

                streamCertificateRequest.Position = 0;
                // checked makes a stream longer than int.MaxValue throw OverflowException, which
                // the catch below turns into RetCodes.Exception.
                byte[] certificateRequestInByteArray = new byte[checked((int)streamCertificateRequest.Length)];
                int readLen = streamCertificateRequest.Read(certificateRequestInByteArray, 0, (int)streamCertificateRequest.Length);

                //
                // SEND REQUEST TO GET CERTIFICATE
                //
                // Create HTTPS client that will send the request to the Secustamp platform
                TElHTTPSClient client = HTTPSRequest(Common.__Global.Getmsg(73295), true, certificateRequestInByteArray, Common.__Global.Getmsg(73372), username, password);
                // A null client means HTTPSRequest itself caught an exception.
                if (client == null)
                {
                    SetError(RetCodes.Unsuccessful);
                    return false;
                }

                // Check status code of the request
                if (client.ServerStatusCode == 200)
                {
                    // The previous response stream is disposed and replaced, so only the latest
                    // successful response is kept.
                    TimeStampRequestStream?.Dispose();
                    TimeStampRequestStream = new MemoryStream();

                    // WriteTo copies the whole buffer and leaves TimeStampRequestStream positioned
                    // at its end, which is why the loaders below rewind it before reading.
                    client.OutputStream.Position = 0;
                    ((MemoryStream)client.OutputStream).WriteTo(TimeStampRequestStream);

                    SetError(RetCodes.OK);
                    return true;
                }
                else if (client.ServerStatusCode == 401)
                {
                    SetError(RetCodes.Unauthorized);
                }
                else if (client.ServerStatusCode == 402)
                {
                    SetError(RetCodes.GenCertsExceeded);
                }
                else if (client.ServerStatusCode == 403)
                {
                    SetError(RetCodes.Forbidden);
                }
                else
                {
                    SetError(RetCodes.ConnectionError);
                }
                return false;
            }
            catch (Exception)
            {
                SetError(RetCodes.Exception);
                return false;
            }

        }

        /// <summary>
        /// Send HTTPS request to given URL with selected method and data to be sent and options
        /// </summary>
        /// <param name="url">URL of request</param>
        /// <param name="bPost">boolean representing whether request will be sent with POST or GET (False)</param>
        /// <param name="data">data to be sent</param>
        /// <param name="semicolonSeparatedHeaders">request headers - semicolon or new line separated</param>
        /// <param name="username">username to use as authorization</param>
        /// <param name="password">password to use as authorization for request</param>
        public TElHTTPSClient HTTPSRequest(string url, bool bPost, byte[] data, string semicolonSeparatedHeaders, string username, string password)
        {
            // Create HTTPS client to send the request
            TElHTTPSClient client = new TElHTTPSClient();
            // The validation and error events are wired before any request is made, so these
            // handlers see every connection this client opens.
            client.OnCertificateValidate += CheckIssuerCertificate;
            client.OnError += LogSignatureState;
            client.SSLEnabled = true;
            client.UseCompression = false;
            client.HTTPVersion = TSBHTTPVersion.hv11;

            // Set HTTP request headers
            if (semicolonSeparatedHeaders != null)
            {
                if (semicolonSeparatedHeaders.Length > 0)
                {
                    char[] separators = new char[2];
                    separators[0] = ';';
                    separators[1] = '\n';
                    // Headers may be separated by ';' or a newline; for example "A: 1;B: 2" yields
                    // two custom headers, each added as raw text.
                    string[] headers = semicolonSeparatedHeaders.Split(separators);

                    for (int i = 0; i < headers.Length; ++i)
                    {
                        // Add custom header
                        int result = client.RequestParameters.CustomHeaders.Add(headers[i]);
                    }
                }
            }

            // Create stream to get response input
            MemoryStream outputStream = new MemoryStream();
            client.OutputStream = outputStream;

            try
            {
                // Credentials are set before the proxy step. client is passed by ref, so
                // Util.ApplyProxy may replace the instance used for the request from here on.
                client.RequestParameters.Username = username;
                client.RequestParameters.Password = password;

                // Apply proxy to client (if exists)
                TElHTTPSClient newClient = Util.ApplyProxy(ref client, url);

                if (bPost)
                {
                    int result = client.Post(url, data);
                }
                else
                {
                    int result2 = client.Get(url);
                }

                // Log report depending on response status code
                if (client.ServerStatusCode == 200)
                {
                    SetError(RetCodes.OK);
                }
                else
                {
                    // A non-200 status is stored as the error code exactly as the server sent it.
                    SetError(client.ServerStatusCode);
                }

                // The client is returned for any status, so callers can read ServerStatusCode and
                // OutputStream themselves; null comes back only when an exception is thrown.
                return client;
            }
            catch (Exception)
            {
                SetError(RetCodes.Exception);
                return null;
            }
        }


        /// <summary>
        /// Loads a PEM certificate from ssPEMStream or, when that is null, from
        /// TimeStampRequestStream, the body saved after a successful send. Only in that null case
        /// is a key attached from TimeStampResponseStream. The result is then added to a Windows
        /// certificate store. Returns 0 on success, the library load code on failure (with 7955
        /// mapped to 11), and 15 if adding to the store throws.
        /// </summary>
        public int AddPEMStreamToStore(Stream ssPEMStream, string loadPass, string saveWithPass, bool bMarkAsExportable, bool bProtect)
        {
            TElX509Certificate elX509 = new TElX509Certificate();

            if (ssPEMStream == null)
            {
                if (TimeStampRequestStream != null)
                {
                    TimeStampRequestStream.Position = 0;
                }
            }

            // A null loadPass is treated as an empty password.
            int result = elX509.LoadFromStreamPEM(ssPEMStream ?? TimeStampRequestStream, loadPass ?? "", 0);
            if (result != 0)
            {
                if (result == 7955)
                {
                    return 11;
                }
                else
                {
                    return result;
                }
            }

            if (ssPEMStream == null && TimeStampResponseStream != null)
            {
                TimeStampResponseStream.Position = 0;
                elX509.LoadKeyFromStream(TimeStampResponseStream, 0);
            }

            // Once loading succeeds, both streams are disposed before the store step, even when
            // the caller supplied its own stream, so TimeStampRequestStream cannot be loaded again
            // afterwards.
            ssPEMStream?.Dispose();
            TimeStampRequestStream?.Dispose();

            try
            {
                TElWinCertStorage aTElWinCertStorage = new TElWinCertStorage();
                // The store name comes from Getmsg. The key flag follows PrivateKeyExists, so a
                // certificate without a loaded key is added on its own.
                aTElWinCertStorage.Add(elX509, Common.__Global.Getmsg(13916), elX509.PrivateKeyExists, bMarkAsExportable, true);
                return 0;
            }
            catch (Exception)
            {
                return 15;
            }
        }

        /// <summary>
        /// Loads like the null-stream path of AddPEMStreamToStore but returns the certificate
        /// instead of storing it, or null when the stream holds no loadable PEM. On success
        /// TimeStampRequestStream is disposed, so a later load from it will fail.
        /// </summary>
        public TElX509Certificate GetSecustampGeneratedPEMCertificate()
        {
            TElX509Certificate elX509 = new TElX509Certificate();
            if (TimeStampRequestStream != null)
            {
                TimeStampRequestStream.Position = 0;
            }

            int result = elX509.LoadFromStreamPEM(TimeStampRequestStream, "", 0);
            if (result != 0)
            {
                return null;
            }
            if (TimeStampResponseStream != null)
            {
                TimeStampResponseStream.Position = 0;
                elX509.LoadKeyFromStream(TimeStampResponseStream, 0);
            }
            TimeStampRequestStream?.Dispose();
            return elX509;
        }

        /// <summary>
        /// Adds an already loaded certificate, with its key when present, to the same named store
        /// that AddPEMStreamToStore uses, passing bProtect through. Returns 0 on success and 15
        /// when the store throws.
        /// </summary>
        public int AddPEMCertificateToStore(TElX509Certificate pemCertificate, string saveWithPass, bool bMarkAsExportable, bool bProtect)
        {
            try
            {
                TElWinCertStorage cert = new TElWinCertStorage();
                cert.Add(pemCertificate, Common.__Global.Getmsg(13916), pemCertificate.PrivateKeyExists, bMarkAsExportable, bProtect);
                return 0;
            }
            catch (Exception)
            {
                return 15;
            }
        }

    }
}
