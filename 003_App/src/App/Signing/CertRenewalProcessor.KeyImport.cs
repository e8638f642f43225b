/*
 * Loads pending certificate requests from a password-protected zip store and turns a chosen
 * request into the signer certificate with its private key. LoadPendingRequests reads each archive
 * entry as a JSON PSPendingRequest. ProcessPendingRequest rebuilds the request and its key into
 * the shared certRequest field. ImportKeyCertificate hashes the public key through ExtractKeyBits
 * and looks up the matching certificate into the shared certificate field, and
 * LoadSignerCertificate then attaches the request's private key to it. ImportKeyFromStorage does
 * the same lookup with a key taken from a PKCS#11 storage; failures are logged, recorded with
 * SetLastError and reported as false, null or a partial list rather than thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using QuameLor.Core;
using System.Text;

using SBPublicKeyCrypto;
using SBPKCS11CertStorage;
using SBArcZip;

using SBX509;
using SBPKCS10;
using SBHashFunction;

using QuameLor.Core.Logging;
using QuameLor.Core.ASN1;
using QuameLor.Core.ASN1.Model;
using static SBCryptoProvBuiltIn.__Global;

using QuameLor.Core.PS;
using Newtonsoft.Json;

namespace App.Signing
{
	public static partial class CertRenewalProcessor
	{
		/// <summary>
		/// Returns the pending requests filtered by ptype. On a missing store, an open failure or
		/// an exception it returns the list gathered so far, possibly empty, and except for the
		/// missing-store case it also sets the last error.
		/// </summary>
		private static List<PSPendingRequest> LoadPendingRequests(PSPendingRequestType ptype)
		{
            Logger.Log(nameof(LoadPendingRequests) + "(" + ptype + ")" + "...", Logger.Verbosity.L3_Output);
            Logger.Indent(1);

            TElZipReader reader = null;
            CertificateStoreStream storage = null;

            List<PSPendingRequest> ret = new List<PSPendingRequest>();

            try
            {
                if (!StoreExists())
                {
                    Logger.Log(" !!!PS_PENDING_REPORT_DIR is missing in Local storage => PS:P missing!!!", Logger.Verbosity.L3_Output);
                    return ret;
                }
                storage = OpenStore(null);

                if (storage == null)
                {
                    Logger.Log("InitFreshLocalStorageStream failed", Logger.Verbosity.L3_Output);
                    SetLastError(new OperationResult((RetCodes)TransactionRetCodes.StoreOpen, ErrorMessages.Error_StoreOpenError));
                    return ret;
                }


                reader = new TElZipReader();
                if (!reader.Opened)
                {
                    Logger.Log("!! PS_PENDING file missing !!", Logger.Verbosity.L3_Output);
                    // The archive password depends on the store format version, so it is set
                    // before Open reads the store.
                    reader.Password = GetStorePassword(storage.Version);
                    reader.Open(storage);
                }

                
                // Stores below version 6 are not read as JSON entries here; the reader and store
                // are released first and parsing is handed to ParsePendingRequests, whose result
                // is returned as is.
                if (storage.Version < 6)
                {
                    Logger.Log(string.Format("Load pending60(v{0})...", storage.Version), Logger.Verbosity.L3_Output);
                    //old server with old format of PS:P files!
                    reader.Close();
                    reader.Dispose();
                    storage.ReleaseRef();
                    storage.Dispose();
                    return ParsePendingRequests(ptype);
                }

                TElZipArchiveDirectoryEntry file = null;
                // Each archive entry is expected to hold one JSON-serialized request; a null,
                // unreadable or non-deserializable entry is logged and skipped, so one bad entry
                // does not stop the others.
                for (int i = 0; i < reader.Directory.EntriesCount; ++i)
                {
                    file = reader.Directory.get_Entries(i);
                    if (file == null)
                    {
                        Logger.Log("Nothing to extract!", Logger.Verbosity.L3_Output);

                        continue;
                    }

                    Logger.Log(string.Format("Extracting file: {0} len: {1}", Util.StringValueOrNullStr(file.FileName), file.FileSize), Logger.Verbosity.L3_Output);

                    try
                    {
                        using (MemoryStream mem = new MemoryStream())
                        {
                            file.ExtractionStream = mem;
                            reader.Extract(file, "");
                            // Rewind after extraction so the JSON reader starts at the first byte
                            // written.
                            mem.Position = 0;

                            PSPendingRequest rq = null;
                            using (StreamReader sr = new StreamReader(mem))
                            {
                                using (JsonTextReader jtr = new JsonTextReader(sr))
                                {
                                    try
                                    {
                                        rq = new JsonSerializer().Deserialize<PSPendingRequest>(jtr);
                                    }catch (Exception ex) {
                                        Logger.Log("!Exception: " + ex.Message, Logger.Verbosity.L3_Output);
                                    }
                                    
                                }
                            }

                            if (rq == null)
                            {
                                continue;
                            }


                            // Created is converted to local time before it is logged and before
                            // callers see it.
                            rq.Created = rq.Created.ToLocalTime();
                            Logger.Log(string.Format("pending added: type: {0} created: {1} storage name: {2} storage type: {3}",
                                rq.PendingType,
                                rq.Created,
                                rq.StorageName,
                                rq.StorageType), Logger.Verbosity.L3_Output);


                            // New requests are dropped when only renewals are wanted, and Renewal
                            // requests when only new ones are wanted; every other combination,
                            // including other pending types, is kept.
                            if ((rq.PendingType == PSPendingRequest.PendingRequestType.New && ptype == PSPendingRequestType.RenewalRequestsOnly) ||
                                 (rq.PendingType == PSPendingRequest.PendingRequestType.Renewal && ptype == PSPendingRequestType.NewRequestsOnly))
                            {
                                continue;
                            }

                            ret.Add(rq);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(string.Format("File extraction error: {0}", ex), Logger.Verbosity.L3_Output);
                    }
                }

                Logger.Log("pending loaded!", Logger.Verbosity.L3_Output);
                reader.Close();
                storage.Dispose();
                return ret;
            }
            catch (Exception ex)
            {
                // Reader and store are closed here as well because the finally block only logs.
                Logger.Log("EXCEPTION ex: " + ex.ToString(), Logger.Verbosity.L3_Output);
                SetLastError(new OperationResult((RetCodes)TransactionRetCodes.Exception, ex.Message));
                if (reader != null)
                {
                    reader.Close();
                }
                if (storage != null)
                {
                    storage.Dispose();
                }
                return ret;
            }
            finally
            {
                Logger.Log("Pendings loaded: " + ret.Count + "\r\n(end of " + nameof(LoadPendingRequests) + ")\r\n", Logger.Verbosity.L3_Output);
                Logger.Unindent(1);
                Logger.Log("\r\n", Logger.Verbosity.L3_Output);
            }
        }
        /// <summary>
        /// Hashes the whole buffer with digest id 28929; if the hash provider throws, it returns
        /// null and sets the last error.
        /// </summary>
        public static byte[] ComputeHash(byte[] bin)
        {
            try
            {
                var hash_calculator = new TElHashFunction(28929 /* SB_ALGORITHM_DGST_SHA1*/, BuiltInCryptoProvider());

                hash_calculator.Update(bin);
                byte[] thumbprint_bin = hash_calculator.Finish();


                return thumbprint_bin;
            }
            catch (Exception ex)
            {
                Logger.Log($"!!EXCEPTION sign_finish: {ex.ToString()}", Logger.Verbosity.L3_Output);
                SetLastError(new OperationResult((RetCodes)TransactionRetCodes.Exception, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Returns a hash, or the raw bytes, of the key part of a DER public-key blob. It first
        /// tries a structured parse, then falls back to walking byte offsets.
        /// </summary>
        internal static byte[] ExtractKeyBits(byte[] bin, bool counthash)
        {
            int x;
            try
            {
                ASN1Sequence oCert;
                // If the top object is a sequence starting with two integers, the whole buffer is
                // hashed and returned at once, and counthash is not consulted on this path. A
                // parse exception is only logged and falls through to the offset walk.
                if ((oCert = ASN1Parser.GetObject(ref bin, 0, 1) as ASN1Sequence) != null)
                {
                    if (oCert.ObjectCount > 1)
                    {
                        if (oCert.objects[0] is ASN1Integer && oCert.objects[1] is ASN1Integer)
                        {
                            
                            Logger.Log($"Returning all sequence of DER encoded certificate", Logger.Verbosity.L3_Output);
                            var hash_calculator = new TElHashFunction(28929 /* SB_ALGORITHM_DGST_SHA1*/, BuiltInCryptoProvider());

                            hash_calculator.Update(bin);
                            byte[] data_hash = hash_calculator.Finish();
                            return data_hash;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"Getting data hash (tbscert) failed with {ex}", Logger.Verbosity.L3_Output);
            }

            #region Old
            // Offset 4 assumes a four-byte outer header (30 82 HH LL) ahead of the inner sequence.
            x = 4;
            try
            {
                // Skips the inner sequence. Example: bytes 30 0D at offsets 4 and 5 give x = 5 +
                // 13 + 1 = 19, the tag right after a 13-byte body. With a 30 82 HH LL header the
                // walk ends at 8 + length.
                if (bin[x] == 0x30)
                {
                    if (bin[++x] != 0x82) //determine how the length is coded 0-127 | 128-255
                        x += bin[x] + 1; //adjust X to the length of TBS certificate + flag
                    else
                    {
                        int high = bin[++x];
                        int low = bin[++x];
                        int length = high * 256 + low;
                        x += length + 1; //adjust x to the length of TbsCertificate + flag
                    }
                }

                // For a bit string with a two-byte length (03 82 HH LL), x moves two places past
                // the low length byte, which also skips the unused-bits byte. Continuing the
                // example, 03 at 19 and 82 at 20 put the length bytes at 21 and 22, and x ends at
                // 24.
                if (bin[x] == 0x03)//BitString
                {
                    if (bin[++x] == 0x82)// help with length (pg 20)
                        
                    {
                        int high = bin[++x];
                        int low = bin[++x];
                        int length = high * 256 + low;
                        x += 2;

                    }
                }

                // Everything from x to the end of the buffer is taken. An offset beyond the buffer
                // throws, which is reported as null with the last error set.
                byte[] x509_bin = new byte[bin.Length - x];
                Array.Copy(bin, x, x509_bin, 0, bin.Length - x);

                if (counthash)
                {
                    var hash_calculator = new TElHashFunction(28929 /* SB_ALGORITHM_DGST_SHA1*/, BuiltInCryptoProvider());

                    hash_calculator.Update(x509_bin);
                    byte[] data_hash = hash_calculator.Finish();


                    return data_hash;
                }
                else
                {
                    return x509_bin;
                }
            }
            catch (Exception ex)
            {
                Logger.Log($"!!EXCEPTION sign_finish: {ex.ToString()}", Logger.Verbosity.L3_Output);
                SetLastError(new OperationResult((RetCodes)TransactionRetCodes.Exception, ex.Message));
                return null;
            }

            #endregion


        }

        /// <summary>
        /// Looks up the certificate that matches rsa_key's public key by its key hash and stores it
        /// in the shared certificate field. It returns false if nothing is found or anything
        /// throws; a null key throws inside the try and so also yields false.
        /// </summary>
        private static bool ImportKeyCertificate(TElRSAKeyMaterial rsa_key, string cert_id, bool secret_key_needed, bool is_for_HSM)
        {
            Logger.Log("Checking key-certificate pair from buffers: " + cert_id + " ...", Logger.Verbosity.L3_Output);
            Logger.Indent(1);

            try
            {
                if (rsa_key == null ) { throw new ArgumentNullException("B0271"); }

                MemoryStream mem = new MemoryStream();
                rsa_key.SavePublic(mem);

                Logger.Log("Storage version: ", Logger.Verbosity.L3_Output);

                // counthash is true, so data_hash is a digest of the public key rather than DER,
                // which is what the true flag passed next declares.
                byte[] data_hash = ExtractKeyBits(mem.ToArray(), true);

                Logger.Log("Getting signature certificate as byte[]...DONE", Logger.Verbosity.L3_Output);

                certificate = LoadCertificateFromBuf(data_hash, 
                    true /* byte[] is hash, not der */, 
                    true, /* search in storage*/ 
                    null /* no custom storage*/, 
                    secret_key_needed /* false for hashing, true for searching */, 
                    false /*not needed when passing hash*/, is_for_HSM);

                if (certificate == null)
                {
                    Logger.Log("Was not able to find certificate in storage! ", Logger.Verbosity.L3_Output);

                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("EXCEPTION ex: " + ex, Logger.Verbosity.L3_Output);
                SetLastError(new OperationResult((RetCodes)TransactionRetCodes.Exception, ex.Message));
                return false;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log("End of " + nameof(ImportKeyCertificate) + " " + "\r\n", Logger.Verbosity.L3_Output);
            }
        }

        /// <summary>
        /// Rebuilds the request and its private key into certRequest, finds the matching
        /// certificate, then couples the key to it. certRequest must be set before
        /// LoadSignerCertificate runs, because that method reads its private key.
        /// </summary>
        public static bool ProcessPendingRequest(PSPendingRequest req, bool is_for_HSM)
        {
            Logger.Log($"{nameof(ProcessPendingRequest)}... id:{req.ID} pending type: {req.PendingType}", Logger.Verbosity.L3_Output);
            Logger.Indent(1);

            try
            {
                
                // HSM requests are refused unless the user data reports HSM certificate
                // management; the thrown exception becomes false with the last error set.
                if (req.IsForHSM)
                {
                    if (Common.UserData == null || !Common.UserData.HasHSMCertManagementAvailable)
                    {
                        Logger.Log($"PENDING FOR HSM with pending type {req.PendingType} or { req.ID } skipped: was not able to setup HSM roles", Logger.Verbosity.L3_Output);
                        throw new Exception(ErrorMessages.Error_RequestSkipped_HSM_RoleNotSet);
                    }
                }
                // A storage version of 0, or of 6 and above, takes the request and key from the
                // decrypted fields of req. Older versions read both from a file extracted out of
                // the store.
                if (StorageVersion == 0 || StorageVersion >= 6)
                {
                    certRequest = new TElCertificateRequest();
                    certRequest.PreserveKeyMaterial = true;
                    certRequest.LoadFromBuffer(req.GetDecryptedPKCS10());

                    byte[] actual_private_key = req.GetDecryptedPrivateKey();
                    // A missing or empty private key leaves certRequest without a loaded key.
                    if (actual_private_key != null && actual_private_key.Length > 0)
                    {
                        certRequest.LoadKeyFromBufferPEM(actual_private_key, 0, actual_private_key.Length, StringTable.GetString2(276906));
                    }
                }
                else
                {
                    string cert_id = ExtractKeyCertIdFromPSPendingName(req);
                    Logger.Log("Loading keycert pair for selected request from pending " + cert_id + "...", Logger.Verbosity.L3_Output);

                    Stream pendingstream = ExtractFileFromStore(cert_id);
                    if (pendingstream == null)
                    {
                        Logger.Log("ERROR: CORRUPTED PENDING.ZIP?", Logger.Verbosity.L3_Output);
                        return false;
                    }
                    certRequest = new TElCertificateRequest();
                    certRequest.PreserveKeyMaterial = true;
                    // The request and then the key are read from the same stream, so it is rewound
                    // once and the key is read after the request.
                    pendingstream.Position = 0;
                    Logger.Log("Loading _selected_cert_request PKCS10...", Logger.Verbosity.L3_Output);

                    certRequest.LoadFromStreamPEM(pendingstream, 2000);

                    Logger.Log("Loading  _selected_cert_request PEM...", Logger.Verbosity.L3_Output);

                    int key_length = certRequest.LoadKeyFromStreamPEM(pendingstream, StringTable.GetString2(276906), 0);
                    pendingstream.Dispose();
                }

                Logger.Log("pending loading... DONE", Logger.Verbosity.L3_Output);
                // secret_key_needed is false here because the private key comes from the request,
                // not from the certificate that is found.
                if (ImportKeyCertificate((TElRSAKeyMaterial)certRequest.KeyMaterial, req.ID, false, is_for_HSM))
                {
                    // Passing null keeps the certificate just found by ImportKeyCertificate and
                    // only attaches the request's private key.
                    LoadSignerCertificate(null);
                    Logger.Log("Pending request processed.", Logger.Verbosity.L3_Output);
                    return true; /* Success*/
                }
                return false;
            }
            catch (Exception ex)
            {
                Logger.Log($"{ex}", Logger.Verbosity.L3_Output);
                SetLastError(new OperationResult((RetCodes)TransactionRetCodes.Exception, ex.Message));
                return false;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log($"End of {nameof(ProcessPendingRequest)}...\r\n", Logger.Verbosity.L3_Output);
            }
        }

        /// <summary>
        /// Compares the public key of the current certRequest with that of the certificate file by
        /// hashing both blobs. certRequest must already be loaded.
        /// </summary>
        internal static bool IsCertificateMatch(string cert_path)
        {
            byte[] request_key_hash = ComputeHash(certRequest.PublicKeyBlob);
            TElX509Certificate cert = new TElX509Certificate();
            cert.LoadFromFileAuto(cert_path, "");
            byte[] cert_key_hash = ComputeHash(cert.GetPublicKeyBlob());
            return Util.Equals<byte>(request_key_hash, cert_key_hash);
        }

        /// <summary>
        /// With a path, the certificate is replaced from a PEM file and must pass
        /// VerifyCertificate, or CertificateSideloadException is thrown and CertificateSideloaded
        /// is not set. With null, the certificate already held in the field is used.
        /// </summary>
        internal static void LoadSignerCertificate(string cert_path = null)
        {
            if(cert_path != null)
            {
                certificate = new TElX509Certificate();
                certificate.LoadFromBufferPEM(File.ReadAllBytes(cert_path), "");

            }

            // GetPrivateKey supplies the buffer through its out parameter, and that buffer's full
            // length is passed to LoadKeyFromBufferAuto.
            byte[] keymaterial = new byte[1024];
            certRequest.GetPrivateKey(out keymaterial);
            certificate.LoadKeyFromBufferAuto(keymaterial, 0, keymaterial.Length, ""); //couple private key to cert
            if (cert_path != null)
            {
                if (!VerifyCertificate())
                {
                    throw new CertificateSideloadException();
                }
                CertificateSideloaded = true;
            }

        }

        /// <summary>
        /// Picks a key from an opened PKCS#11 storage by key ID, finds its certificate through
        /// ImportKeyCertificate, and sets that key as the certificate's key material.
        /// </summary>
        public static bool ImportKeyFromStorage(PSPendingRequest actual_pending, TElPKCS11CertStorage storage, string cert_id, string keyid, bool is_for_HSM)
        {
            Logger.Log("Searching certificate on given storage by cert_id=" + Util.StringValueOrNullStr(cert_id) + " and keyid=" + Util.StringValueOrNullStr(keyid) + "...", Logger.Verbosity.L3_Output);
            Logger.Indent(1);
            try
            {
                if (storage is null || storage.Opened == false) { Logger.Log("Bad pkcs11 storage or storage is not opened.", Logger.Verbosity.L3_Output); return false; }

                Logger.Log("Searching for suitable certificate in storage for cert_id: " + Util.StringValueOrNullStr(cert_id) + "...", Logger.Verbosity.L3_Output);


                TElRSAKeyMaterial key_selected = null;

                // Keys are scanned from last to first, comparing the UTF-8 ID case-insensitively;
                // the first secret key met ends the scan, otherwise the lowest-index match
                // remains. Example: matches at 5 (secret) and 2 select 5, while matches at 5 and 2
                // that are both public select 2.
                for (int i = storage.KeyCount - 1; i >= 0; i--)
                {
                    byte[] id = storage.get_KeyIDs(i);
                    if (System.Text.Encoding.UTF8.GetString(id).Equals(Util.StringValueOrNullStr(keyid), StringComparison.OrdinalIgnoreCase))
                    {
                        key_selected = (TElRSAKeyMaterial)storage.get_Keys(i);
                        if (key_selected.SecretKey) { break; }                    }
                }
                // Without a match key_selected stays null, which ImportKeyCertificate turns into
                // false. A key that is not RSA fails the cast above and is caught below.
                bool secret_key_requested = true;
                if (ImportKeyCertificate(key_selected, cert_id, secret_key_requested, is_for_HSM))
                {
                    // The found certificate is given the storage's key object itself as its key
                    // material.
                    certificate.SetKeyMaterial(key_selected);

                    Logger.Log("Loading keycert from storage... DONE", Logger.Verbosity.L3_Output);
                    return true;
                }


                return false;

            }
            catch (Exception ex)
            {
                Logger.Log("Exception ex: " + ex.ToString(), Logger.Verbosity.L3_Output);
                SetLastError(new OperationResult((RetCodes)TransactionRetCodes.Exception, ex.Message));
                return false;
            }
            finally
            {
                Logger.Log("Searching certificate... done.", Logger.Verbosity.L3_Output);
                Logger.Unindent(1);
            }
        }
	}
}
