using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using QuameLor.Core;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Logging;
using QuameLor.Core.PS;
using SBArcZip;
using SBCustomCertStorage;
using SBPKCS10;
using SBWinCertStorage;
using SBX509;

namespace App.Signing
{
    /// <summary>
    /// Which certificates the expiration check leaves out.
    /// </summary>
    [Flags]
    public enum ExpirationCheckOptions
    {
        None = 0,
        /// <summary>Certificates with a pending renewal request or a newer certificate of the same holder.</summary>
        ExcludeAlreadyRenewedCertificates = 1,
        /// <summary>Certificates whose key is held on an HSM (only local stores are searched then).</summary>
        ExcludeHSMCertificates = 2
    }

    /// <summary>
    /// Thrown when a certificate loaded from a file does not belong to the pending request's key.
    /// </summary>
    public class CertificateSideloadException : Exception
    {
        public CertificateSideloadException() : base(ErrorMessages2.Error_SolraLix_Sideloading_KeysDoNotMatch)
        {
        }
    }

    /// <summary>
    /// The state the other pieces share (the request being worked on, the issued certificate, the
    /// storage version), the local store of pending requests (an encrypted ZIP file in the home
    /// folder whose format version is kept in the registry), and the requests to the CA service.
    /// </summary>
    public static partial class CertRenewalProcessor
    {
        /// <summary>
        /// Store format written by this version: pending requests as JSON entries (older stores
        /// keep PEM request files named after the request).
        /// </summary>
        private const int CurrentStorageVersion = 6;

        private const string StoreFileName = "pending.tzip";

        /// <summary>
        /// Length of the request ID in a pending file name of the older store format (the ID
        /// stands at 3, the certificate type code at 14).
        /// </summary>
        private const int IdLength = 11;

        /// <summary>
        /// The request created or loaded last (PKCS#10 with its key material).
        /// </summary>
        private static TElCertificateRequest cachedCertRequest;

        /// <summary>
        /// The pending request being processed; the same request as cachedCertRequest.
        /// </summary>
        private static TElCertificateRequest certRequest
        {
            get { return cachedCertRequest; }
            set { cachedCertRequest = value; }
        }

        /// <summary>
        /// The certificate found or issued for the request, with its key once coupled.
        /// </summary>
        private static TElX509Certificate certificate;

        /// <summary>
        /// Version of the store as last read (0 when there is no store).
        /// </summary>
        private static int StorageVersion;

        /// <summary>
        /// True once a certificate loaded from a file was coupled with the request's key.
        /// </summary>
        public static bool CertificateSideloaded { get; private set; }

        /// <summary>
        /// Raised when the store of pending requests has been read or changed.
        /// </summary>
        public static event EventHandler PendingRequestsChanged;

        /// <summary>
        /// Raised when the cached certificate request has been created or exported.
        /// </summary>
        public static event EventHandler CertRequestUpdated;

        /// <summary>
        /// Folder the certificate of a pending request is saved to.
        /// </summary>
        private static string outputFolder
        {
            get { return Util.GetHomeFolder(null); }
        }

        private static string RenewalTempFolder
        {
            get { return Path.Combine(Util.GetTempFolder(false), "renewal"); }
        }

        /// <summary>
        /// An open store file. Version is the store format the file was written in.
        /// </summary>
        private sealed class CertificateStoreStream : FileStream
        {
            public int Version { get; private set; }

            public CertificateStoreStream(string path, int version)
                : base(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None)
            {
                Version = version;
            }

            /// <summary>
            /// Writes out what is buffered and closes the file.
            /// </summary>
            public void Zamknij()
            {
                Flush();
                Close();
            }

            /// <summary>
            /// Gives the file up (it is opened again by whoever reads it next).
            /// </summary>
            public void ReleaseRef()
            {
                Close();
            }
        }

        private static string GetStorePath()
        {
            return Path.Combine(Util.GetHomeFolder(null), StoreFileName);
        }

        private static bool StoreExists()
        {
            return File.Exists(GetStorePath());
        }

        /// <summary>
        /// Opens the store file (the default one when path is null), creating it in the current
        /// format when it does not exist yet. Null when it cannot be opened.
        /// </summary>
        private static CertificateStoreStream OpenStore(string path)
        {
            string file = path ?? GetStorePath();
            try
            {
                int version;
                if (File.Exists(file))
                {
                    version = RegistrySettings.SolraLixStorageVersion_Direct;
                }
                else
                {
                    version = CurrentStorageVersion;
                    RegistrySettings.SolraLixStorageVersion_Direct = version;
                }
                var store = new CertificateStoreStream(file, version);
                StorageVersion = version;
                return store;
            }
            catch (Exception ex)
            {
                Logger.Log("OpenStore(" + Util.StringValueOrNullStr(file) + "): " + ex, Logger.Verbosity.DEBUG);
                return null;
            }
        }

        /// <summary>
        /// Password of the store's entries for a store format: the key of that version, or none for
        /// formats without a key.
        /// </summary>
        private static string GetStorePassword(int version)
        {
            byte[] key = Util.GetKeyForVersion(version);
            return key == null ? null : Convert.ToBase64String(key);
        }

        /// <summary>
        /// Sets the store password on the writer before it opens the store: entries added are then
        /// encrypted, existing entries are copied as they are.
        /// </summary>
        private static void SetActiveZipEncryption(ref TElZipWriter writer, int version)
        {
            writer.Password = GetStorePassword(version);
        }

        /// <summary>
        /// Reads the version of the store again.
        /// </summary>
        private static void RefreshState()
        {
            StorageVersion = GetStoreVersion();
        }

        private static void NotifyArchiveUpdateStatus()
        {
            PendingRequestsChanged?.Invoke(null, EventArgs.Empty);
        }

        private static void OnRequestUpdated()
        {
            CertRequestUpdated?.Invoke(null, EventArgs.Empty);
        }

        private static void SetLastResult(ResultError error)
        {
            SetError(error);
        }

        /// <summary>
        /// Removes the files a renewal left in its temporary folder.
        /// </summary>
        private static void CleanupTempFolder()
        {
            try
            {
                if (Directory.Exists(RenewalTempFolder))
                    Directory.Delete(RenewalTempFolder, true);
            }
            catch (Exception ex)
            {
                Logger.Log("CleanupTempFolder: " + ex.Message, Logger.Verbosity.DEBUG);
            }
        }

        /// <summary>
        /// Name of a renewal request's file in the older store format: prefix, the holder's name
        /// (z-base-32 when the parsed name was encoded) and the serial in brackets.
        /// </summary>
        private static string GetStoreFileName(PSPendingRequest request)
        {
            string name = request.CertInfo.CommonName;
            if (request.CertInfo.CommonNameUsesB32Encoding)
                name = new ZBase32Encoder().Encode(Encoding.UTF8.GetBytes(name));
            return StringTable.GetString2(276576) + name + "[" + request.CertInfo.SerialHEX + "]";
        }

        /// <summary>
        /// Name of the store file that holds the request and key of a request listed from the
        /// older store format.
        /// </summary>
        private static string ExtractKeyCertIdFromPSPendingName(PSPendingRequest request)
        {
            if (!string.IsNullOrEmpty(request.LegacyRequestFileName))
                return request.LegacyRequestFileName;
            if (request.PendingType == PSPendingRequest.PendingRequestType.Renewal)
                return GetStoreFileName(request);
            return request.RequestFileName;
        }

        /// <summary>
        /// Certificate type from its four-letter code in a pending file name.
        /// </summary>
        private static PSPendingRequest.CertificateType GetCertTypeFromString(string code)
        {
            PSPendingRequest.CertificateType type;
            return Enum.TryParse(code, true, out type) && Enum.IsDefined(typeof(PSPendingRequest.CertificateType), type)
                ? type : PSPendingRequest.CertificateType.Unknown;
        }

        /// <summary>
        /// Breaks Base64 text into lines of lineLength characters (CRLF or LF); with surround the
        /// text also starts and ends with a line break, ready to stand between PEM armour lines.
        /// </summary>
        private static string WrapBase64(string base64, int lineLength, bool crlf, bool surround)
        {
            string newLine = crlf ? "\r\n" : "\n";
            StringBuilder sb = new StringBuilder();
            if (surround)
                sb.Append(newLine);
            for (int i = 0; i < base64.Length; i += lineLength)
            {
                if (i > 0)
                    sb.Append(newLine);
                sb.Append(base64, i, Math.Min(lineLength, base64.Length - i));
            }
            if (surround)
                sb.Append(newLine);
            return sb.ToString();
        }

        /// <summary>
        /// Digest of a request body sent along with it (SHA-256, Base64).
        /// </summary>
        private static string ComputeRequestDigest(byte[] body)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(body ?? new byte[0]));
        }

        /// <summary>
        /// A POST of XML to the CA service with the body's digest.
        /// </summary>
        private static HttpWebRequest CreateWebRequest(string url, string digest)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 180000;
            request.Method = StringTable.GetString2(36812);
            request.ContentType = StringTable.GetString2(36821);
            request.Headers.Add(StringTable.GetString2(284305) + digest);
            request.Headers.Add(StringTable.GetString2(163802), Common.AppUserAgent);
            Util.ApplyProxy(request);
            return request;
        }

        /// <summary>
        /// The certificate for a key: with isHash the buffer is the key's SHA-1 (as ExtractKeyBits
        /// gives it) and the certificate is searched in customStorage or the user's personal store;
        /// otherwise the buffer is the certificate (DER or PEM). Null when none is found.
        /// </summary>
        private static TElX509Certificate LoadCertificateFromBuf(byte[] buffer, bool isHash, bool searchInStorage, TElCustomCertStorage customStorage, bool secretKeyNeeded, bool isPem, bool isForHSM)
        {
            if (buffer == null)
                return null;
            if (!isHash)
            {
                TElX509Certificate loaded = new TElX509Certificate();
                if (isPem)
                    loaded.LoadFromBufferPEM(buffer, "");
                else
                    loaded.LoadFromBuffer(buffer);
                return loaded;
            }
            if (!searchInStorage)
                return null;
            TElCustomCertStorage storage = customStorage;
            if (storage == null)
            {
                TElWinCertStorage personal = new TElWinCertStorage() { ReadOnly = true };
                personal.SystemStores.Add("MY");
                storage = personal;
            }
            Logger.Log("Searching certificate by key hash (HSM: " + isForHSM + ") in " + storage.Count + " certificates", Logger.Verbosity.DEBUG);
            for (int i = 0; i < storage.Count; i++)
            {
                TElX509Certificate candidate = storage.get_Certificates(i);
                if (candidate == null || (secretKeyNeeded && !candidate.PrivateKeyExists))
                    continue;
                byte[] hash = ExtractKeyBits(candidate.GetPublicKeyBlob(), true);
                if (hash != null && Util.Equals<byte>(hash, buffer))
                    return candidate;
            }
            return null;
        }

        /// <summary>
        /// A sideloaded certificate is accepted when it holds the pending request's public key and
        /// its private key has been coupled to it.
        /// </summary>
        private static bool VerifyCertificate()
        {
            if (certificate == null || certRequest == null)
                return false;
            byte[] requestKey = ComputeHash(certRequest.PublicKeyBlob);
            byte[] certificateKey = ComputeHash(certificate.GetPublicKeyBlob());
            return requestKey != null && Util.Equals<byte>(requestKey, certificateKey) && certificate.PrivateKeyExists;
        }

        /// <summary>
        /// Asks the CA for the certificate issued for the key (its SHA-1 identifier); the previous
        /// certificate's serial goes along for a renewal. Null with the error set when no
        /// certificate came back.
        /// </summary>
        private static TElX509Certificate IssueCertificate(byte[] keyId, bool renew, bool qualified, string serialHex, bool isTokenKey, bool checkKey, bool silent)
        {
            Logger.Log(string.Format("IssueCertificate(renew: {0}, qualified: {1}, token: {2}, silent: {3})", renew, qualified, isTokenKey, silent), Logger.Verbosity.DEBUG);
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration(StringTable.GetString2(36546), StringTable.GetString2(111943), StringTable.GetString2(280609)));
            XmlElement root = document.CreateElement(StringTable.GetString2(280616));
            root.AppendChild(document.CreateElementWithValue("SKID", Util.BytesToHex(keyId, false, false)));
            root.AppendChild(document.CreateElementWithValue("QUALIFIED", qualified ? "1" : "0"));
            root.AppendChild(document.CreateElementWithValue("TOKEN", isTokenKey ? "1" : "0"));
            if (renew && !string.IsNullOrEmpty(serialHex))
                root.AppendChild(document.CreateElementWithValue("SERIAL_PREVIOUS", serialHex));
            document.AppendChild(root);
            HttpWebResponse response = PostXmlRequest(document, StringTable.GetString2(289326));
            if (!IsResponseOk(response))
                return null;
            XmlDocument reply = new XmlDocument { XmlResolver = null };
            reply.LoadXml(Util.StreamToString(response.GetResponseStream()));
            if (!CheckResponseForError(reply))
                return null;
            XmlNodeList nodes = reply.GetElementsByTagName("CERTIFICATE");
            if (nodes.Count == 0 || string.IsNullOrWhiteSpace(nodes[0].InnerText))
            {
                SetError(new ResultError(RetCodes.NoCertificateFound, ResourceStrings.Error_InvalidParameter));
                return null;
            }
            TElX509Certificate issued = new TElX509Certificate();
            issued.LoadFromBuffer(Convert.FromBase64String(nodes[0].InnerText.Trim()));
            if (checkKey && !Util.Equals<byte>(ExtractKeyBits(issued.GetPublicKeyBlob(), true), keyId))
            {
                SetError(new ResultError(RetCodes.NoCertificateFound, ErrorMessages2.Error_SolraLix_Sideloading_KeysDoNotMatch));
                return null;
            }
            return issued;
        }

        /// <summary>
        /// The certificates of the user's personal store (or of storage) that expire within the
        /// warning period (RegistrySettings.GetCertExpDays), oldest expiry first.
        /// </summary>
        public static List<PSRenewalData> RunExpirationCheck(ExpirationCheckOptions options, TElCustomCertStorage storage, List<PSPendingRequest> pendingRequests)
        {
            Logger.Log("RunExpirationCheck(" + options + ")", Logger.Verbosity.DEBUG);
            List<PSRenewalData> result = new List<PSRenewalData>();
            try
            {
                if (storage == null)
                {
                    // The personal store holds local and token certificates; HSM certificates
                    // stand only in the HSM service's list.
                    TElWinCertStorage personal = new TElWinCertStorage() { ReadOnly = true };
                    personal.SystemStores.Add("MY");
                    storage = personal;
                }
                bool excludeRenewed = (options & ExpirationCheckOptions.ExcludeAlreadyRenewedCertificates) != 0;
                if (excludeRenewed && pendingRequests == null)
                    pendingRequests = GetPendingRequests(PSPendingRequestType.RenewalRequestsOnly);
                int warnDays = RegistrySettings.GetCertExpDays();
                DateTime now = DateTime.UtcNow;
                for (int i = 0; i < storage.Count; i++)
                {
                    TElX509Certificate cert = storage.get_Certificates(i);
                    if (cert == null || !cert.PrivateKeyExists || cert.ValidTo < now)
                        continue;
                    long days = (long)(cert.ValidTo - now).TotalDays;
                    if (days > warnDays)
                        continue;
                    string serialHex = Util.BytesToHex(cert.SerialNumber, false, false);
                    bool renewed = IsRenewed(cert, serialHex, storage, pendingRequests);
                    if (renewed && excludeRenewed)
                        continue;
                    result.Add(new PSRenewalData
                    {
                        ExpiringCertificate = cert,
                        SubjectCN = cert.SubjectName.CommonName,
                        IssuedFor = cert.SubjectName.CommonName,
                        IssuerCN = cert.IssuerName.CommonName,
                        IssuingCA = cert.IssuerName.CommonName,
                        SerialNoHex = serialHex,
                        ExpDays = days,
                        ExpDateStr = cert.ValidTo.ToLocalTime().ToShortDateString(),
                        ExpTimeStamp = (long)(cert.ValidTo - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds,
                        AlreadyRenewed = renewed
                    });
                }
                result.Sort((a, b) => a.ExpDays.CompareTo(b.ExpDays));
            }
            catch (Exception ex)
            {
                Logger.Log("RunExpirationCheck: " + ex, Logger.Verbosity.DEBUG);
            }
            Logger.Log("Expiring certificates: " + result.Count, Logger.Verbosity.DEBUG);
            return result;
        }

        /// <summary>
        /// A certificate counts as renewed when a renewal request for its serial is pending or a
        /// later certificate of the same holder and issuer stands in the store.
        /// </summary>
        private static bool IsRenewed(TElX509Certificate cert, string serialHex, TElCustomCertStorage storage, List<PSPendingRequest> pendingRequests)
        {
            if (pendingRequests != null)
            {
                foreach (PSPendingRequest request in pendingRequests)
                {
                    if (request.PendingType == PSPendingRequest.PendingRequestType.Renewal &&
                        string.Equals(request.CertInfo?.SerialHEX, serialHex, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            for (int i = 0; i < storage.Count; i++)
            {
                TElX509Certificate other = storage.get_Certificates(i);
                if (other != null && other.ValidTo > cert.ValidTo &&
                    other.SubjectName.CommonName == cert.SubjectName.CommonName &&
                    other.IssuerName.CommonName == cert.IssuerName.CommonName)
                    return true;
            }
            return false;
        }
    }
}
