// Stand-in for SecureBlackbox unit SBCertValidator (not served): certificate chain validation.
// The chain is built from the storages given and (with UseSystemStorages) the user's system
// stores (X509Store "CA", "ROOT"); signatures and validity periods are checked with BouncyCastle;
// revocation is checked online with OCSP (SBHTTPOCSPClient) and CRLs (SBHTTPCRL / SBLDAPCRL,
// cached in the SBCRLStorage manager), each retriever handed to the caller's events first.
using System;
using System.Collections.Generic;
using System.IO;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Ocsp;
using SBCRL;
using SBCRLStorage;
using SBCustomCertStorage;
using SBOCSPClient;
using SBX509;
using SBX509Ext;

namespace SBCertValidator
{
    // Reasons a certificate is not valid (bits of the Validate reason).
    [Flags]
    public enum TSBCertificateValidityReason
    {
        vrBadData = 1, vrRevoked = 2, vrNotYetValid = 4, vrExpired = 8, vrInvalidSignature = 16,
        vrUnknownCA = 32, vrCAUnauthorized = 64, vrCRLNotVerified = 128, vrOCSPNotVerified = 256, vrNoKeyUsage = 1024,
    }

    public delegate void TSBBeforeCRLRetrieverUseEvent(object Sender, TElX509Certificate X509Certificate, TElX509Certificate IssuerCertificate, TSBGeneralName CRLLocation, string CertContext, ref TElCustomCRLRetriever Retriever);
    public delegate void TSBCRLRetrievedEvent(object Sender, TElX509Certificate X509Certificate, TElX509Certificate IssuerCertificate, TSBGeneralName CRLLocation, string CertContext, TElAbstractCRL Result);
    public delegate void TSBCRLErrorEvent(object Sender, TElX509Certificate X509Certificate, string CertContext, TElCustomCRLRetriever Retriever, int ErrorOrdinal);
    public delegate void TSBBeforeOCSPClientUseEvent(object Sender, TElX509Certificate X509Certificate, TElX509Certificate InvolvedCACertificate, string CertContext, ref TElOCSPClient OCSPClient);
    public delegate void TSBAfterOCSPResponseUseEvent(object Sender, TElX509Certificate X509Certificate, TElX509Certificate OCSPResponderCertificate, TElOCSPResponse ReceivedResponse);
    public delegate void TSBOCSPErrorEvent(object Sender, TElX509Certificate X509Certificate, string CertContext, TElOCSPClient Client, int ErrorOrdinal);

    // The validator's log of one run.
    public class TElCertificateValidatorLogger
    {
        public SBStringList.TElStringList Log { get; } = new SBStringList.TElStringList();
    }

    public class TElX509CertificateValidator : IDisposable
    {
        readonly List<TElCustomCertStorage> trusted = new List<TElCustomCertStorage>();
        readonly List<TElCustomCertStorage> known = new List<TElCustomCertStorage>();

        public TElX509CertificateValidator() { }

        public TElX509CertificateValidator(object Owner) { }

        public object Tag { get; set; }

        public bool CheckCRL { get; set; } = true;
        public bool CheckOCSP { get; set; } = true;
        public bool CheckValidityPeriodForTrusted { get; set; } = true;
        public bool ForceCompleteChainValidationForTrusted { get; set; } = true;
        public bool IgnoreCAKeyUsage { get; set; }
        public bool IgnoreSystemTrust { get; set; }
        public bool ImplicitlyTrustSelfSignedCertificates { get; set; }
        public bool MandatoryCRLCheck { get; set; } = true;
        public bool MandatoryOCSPCheck { get; set; } = true;
        public bool MandatoryRevocationCheck { get; set; } = true;
        public bool OfflineMode { get; set; }
        public bool UseSystemStorages { get; set; } = true;
        public bool ValidateInvalidCertificates { get; set; }

        public TElCertificateValidatorLogger InternalLogger { get; } = new TElCertificateValidatorLogger();

        public event TSBBeforeCRLRetrieverUseEvent OnBeforeCRLRetrieverUse;
        public event TSBCRLRetrievedEvent OnCRLRetrieved;
        public event TSBCRLErrorEvent OnCRLError;
        public event TSBBeforeOCSPClientUseEvent OnBeforeOCSPClientUse;
        public event TSBAfterOCSPResponseUseEvent OnAfterOCSPResponseUse;
        public event TSBOCSPErrorEvent OnOCSPError;

        public void AddTrustedCertificates(TElCustomCertStorage Storage) { if (Storage != null) trusted.Add(Storage); }

        public void AddKnownCertificates(TElCustomCertStorage Storage) { if (Storage != null) known.Add(Storage); }

        void Log(string line) { lock (InternalLogger.Log) InternalLogger.Log.Add(DateTime.UtcNow.ToString("HH:mm:ss.fff ") + line); }

        static string Describe(TElX509Certificate cert) => cert.Bc.SubjectDN.ToString();

        // --- certificate sources ---

        readonly Dictionary<string, List<TElX509Certificate>> systemCertificates = new Dictionary<string, List<TElX509Certificate>>();

        // The certificates of a system store, read once per validator.
        List<TElX509Certificate> SystemCertificates(string storeName)
        {
            if (!UseSystemStorages) return new List<TElX509Certificate>();
            lock (systemCertificates)
            {
                if (!systemCertificates.TryGetValue(storeName, out var result))
                {
                    result = new List<TElX509Certificate>();
                    var storage = new SBWinCertStorage.TElWinCertStorage();
                    storage.SystemStores.Add(storeName);
                    for (int i = 0; i < storage.Count; i++) result.Add(storage.get_Certificates(i));
                    systemCertificates[storeName] = result;
                }
                return result;
            }
        }

        List<TElX509Certificate> trustedList, candidateList;

        void Collect()
        {
            trustedList = new List<TElX509Certificate>();
            foreach (var storage in trusted)
                for (int i = 0; i < storage.Count; i++) trustedList.Add(storage.get_Certificates(i));
            List<TElX509Certificate> roots = SystemCertificates("ROOT");
            if (!IgnoreSystemTrust) trustedList.AddRange(roots);
            candidateList = new List<TElX509Certificate>(trustedList);
            foreach (var storage in known)
                for (int i = 0; i < storage.Count; i++) candidateList.Add(storage.get_Certificates(i));
            candidateList.AddRange(SystemCertificates("CA"));
            if (IgnoreSystemTrust) candidateList.AddRange(roots);
        }

        bool IsTrusted(TElX509Certificate cert)
        {
            foreach (var t in trustedList) if (t.Equals(cert)) return true;
            return false;
        }

        static bool Issued(TElX509Certificate issuer, TElX509Certificate cert)
        {
            if (!issuer.Bc.SubjectDN.Equivalent(cert.Bc.IssuerDN)) return false;
            try
            {
                cert.Bc.Verify(issuer.Bc.GetPublicKey());
                return true;
            }
            catch (Exception) { return false; }
        }

        TElX509Certificate FindIssuer(TElX509Certificate cert)
        {
            foreach (var candidate in candidateList)
                if (!candidate.Equals(cert) && Issued(candidate, cert)) return candidate;
            if (OfflineMode) return null;
            // The Authority Information Access caIssuers locations.
            foreach (string url in AccessLocations(cert, X509ObjectIdentifiers.IdADCAIssuers))
            {
                if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase)) continue;
                try
                {
                    var client = new SBHTTPSClient.TElHTTPSClient();
                    var output = new MemoryStream();
                    client.OutputStream = output;
                    client.Get(url);
                    if (client.ServerStatusCode != 200) continue;
                    var parsed = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(output.ToArray());
                    if (parsed == null) continue;
                    var issuer = new TElX509Certificate();
                    issuer.LoadFromBuffer(parsed.GetEncoded());
                    Log("Issuer downloaded from " + url);
                    if (Issued(issuer, cert))
                    {
                        candidateList.Add(issuer);
                        return issuer;
                    }
                }
                catch (Exception ex) { Log("Issuer download from " + url + " failed: " + ex.Message); }
            }
            return null;
        }

        static IEnumerable<string> AccessLocations(TElX509Certificate cert, DerObjectIdentifier method)
        {
            var value = cert.Bc.GetExtensionValue(X509Extensions.AuthorityInfoAccess);
            if (value == null) yield break;
            var aia = AuthorityInformationAccess.GetInstance(Org.BouncyCastle.X509.Extension.X509ExtensionUtilities.FromExtensionValue(value));
            foreach (AccessDescription description in aia.GetAccessDescriptions())
            {
                if (!description.AccessMethod.Equals(method)) continue;
                if (description.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
                    yield return DerIA5String.GetInstance(description.AccessLocation.Name).GetString();
            }
        }

        // --- validation ---

        // Validity is cvOk, cvSelfSigned (not trusted, issued by itself), cvChainUnvalidated (no
        // trusted root reached) or cvInvalid; Reason holds TSBCertificateValidityReason bits.
        public void Validate(TElX509Certificate Certificate, ref TSBCertificateValidity Validity, ref int Reason)
        {
            Validity = TSBCertificateValidity.cvInvalid;
            Reason = 0;
            if (Certificate == null || !Certificate.Loaded)
            {
                Reason = (int)TSBCertificateValidityReason.vrBadData;
                return;
            }
            Log("Validating " + Describe(Certificate));
            Collect();
            DateTime now = DateTime.UtcNow;
            var reasons = (TSBCertificateValidityReason)0;
            bool chainComplete = false;
            bool selfSignedUntrusted = false;

            var current = Certificate;
            var seen = new HashSet<string>();
            while (seen.Add(Convert.ToBase64String(current.GetHashSHA1())))
            {
                bool isTrusted = IsTrusted(current);
                bool checkPeriod = !isTrusted || CheckValidityPeriodForTrusted;
                if (checkPeriod)
                {
                    if (current.ValidFrom > now) reasons |= TSBCertificateValidityReason.vrNotYetValid;
                    if (current.ValidTo < now) reasons |= TSBCertificateValidityReason.vrExpired;
                }
                if (current != Certificate && !IgnoreCAKeyUsage)
                {
                    var ku = current.Extensions?.KeyUsage;
                    if (ku != null && !ku.KeyCertSign) reasons |= TSBCertificateValidityReason.vrCAUnauthorized;
                }
                if (isTrusted && !ForceCompleteChainValidationForTrusted)
                {
                    chainComplete = true;
                    break;
                }
                if (current.SelfSigned)
                {
                    if (isTrusted || (current == Certificate && ImplicitlyTrustSelfSignedCertificates)) chainComplete = true;
                    else if (current == Certificate) selfSignedUntrusted = true;
                    break;
                }
                TElX509Certificate issuer = FindIssuer(current);
                if (issuer == null)
                {
                    Log("Issuer not found for " + Describe(current));
                    reasons |= TSBCertificateValidityReason.vrUnknownCA;
                    break;
                }
                if ((reasons == 0 || ValidateInvalidCertificates) && !OfflineMode && (CheckCRL || CheckOCSP))
                    reasons |= CheckRevocation(current, issuer);
                current = issuer;
            }

            Reason = (int)reasons;
            if (selfSignedUntrusted)
                Validity = TSBCertificateValidity.cvSelfSigned;
            else if ((reasons & ~(TSBCertificateValidityReason.vrUnknownCA | TSBCertificateValidityReason.vrCRLNotVerified | TSBCertificateValidityReason.vrOCSPNotVerified)) != 0)
                Validity = TSBCertificateValidity.cvInvalid;
            else if (!chainComplete)
                Validity = TSBCertificateValidity.cvChainUnvalidated;
            else if ((reasons & (TSBCertificateValidityReason.vrCRLNotVerified | TSBCertificateValidityReason.vrOCSPNotVerified)) != 0)
                Validity = TSBCertificateValidity.cvInvalid;
            else
                Validity = TSBCertificateValidity.cvOk;
            Log("Result " + Validity + ", reasons " + reasons);
        }

        // OCSP first, then CRLs; the result bits: vrRevoked, or the "not verified" bits the
        // mandatory settings ask for when no source answered.
        TSBCertificateValidityReason CheckRevocation(TElX509Certificate cert, TElX509Certificate issuer)
        {
            bool ocspDone = false, crlDone = false;
            if (CheckOCSP)
            {
                bool? revoked = CheckByOcsp(cert, issuer);
                if (revoked == true) return TSBCertificateValidityReason.vrRevoked;
                ocspDone = revoked.HasValue;
            }
            if (CheckCRL && !ocspDone)
            {
                bool? revoked = CheckByCrl(cert, issuer);
                if (revoked == true) return TSBCertificateValidityReason.vrRevoked;
                crlDone = revoked.HasValue;
            }
            var result = (TSBCertificateValidityReason)0;
            if (ocspDone || crlDone) return result;
            if (MandatoryRevocationCheck) result |= CheckCRL ? TSBCertificateValidityReason.vrCRLNotVerified : TSBCertificateValidityReason.vrOCSPNotVerified;
            if (MandatoryCRLCheck && CheckCRL) result |= TSBCertificateValidityReason.vrCRLNotVerified;
            if (MandatoryOCSPCheck && CheckOCSP) result |= TSBCertificateValidityReason.vrOCSPNotVerified;
            return result;
        }

        // True revoked, false good, null no answer.
        bool? CheckByOcsp(TElX509Certificate cert, TElX509Certificate issuer)
        {
            int ordinal = 0;
            foreach (string url in AccessLocations(cert, X509ObjectIdentifiers.IdADOcsp))
            {
                ordinal++;
                TElOCSPClient client = new SBHTTPOCSPClient.TElHTTPOCSPClient();
                try
                {
                    OnBeforeOCSPClientUse?.Invoke(this, cert, issuer, url, ref client);
                    if (!(client is SBHTTPOCSPClient.TElHTTPOCSPClient httpClient)) continue;
                    httpClient.URL = url;
                    TElOCSPResponse response = httpClient.PerformRequest(cert, issuer, out TElOCSPCertificateStatus status);
                    TElX509Certificate responder = response.Signer() ?? issuer;
                    if (!response.Response.Verify(responder.Bc.GetPublicKey()))
                        throw new SBUtils.ESecureBlackboxError("OCSP response signature does not verify");
                    OnAfterOCSPResponseUse?.Invoke(this, cert, responder, response);
                    Log("OCSP " + url + ": " + status);
                    if (status == TElOCSPCertificateStatus.csRevoked) return true;
                    if (status == TElOCSPCertificateStatus.csGood) return false;
                }
                catch (Exception ex)
                {
                    Log("OCSP " + url + " failed: " + ex.Message);
                    OnOCSPError?.Invoke(this, cert, url, client, ordinal);
                }
            }
            return null;
        }

        bool? CheckByCrl(TElX509Certificate cert, TElX509Certificate issuer)
        {
            DateTime now = DateTime.UtcNow;
            TElCRLManager manager = SBCRLStorage.__Global.Manager;
            if (manager.UseCache)
            {
                TElCertificateRevocationList cached = manager.CRLCache.Find(issuer, now);
                if (cached != null)
                {
                    Log("CRL from cache for " + Describe(issuer));
                    return cached.IsPresent(cert);
                }
            }
            var points = cert.Extensions?.CRLDistributionPoints;
            if (points == null) return null;
            int ordinal = 0;
            for (int p = 0; p < points.Count; p++)
            {
                var names = points.get_DistributionPoints(p).Name;
                for (int n = 0; n < names.Count; n++)
                {
                    string url = names.get_Names(n).UniformResourceIdentifier;
                    if (string.IsNullOrEmpty(url)) continue;
                    ordinal++;
                    string scheme = url.Split(':')[0];
                    bool registered;
                    lock (SBCRLStorage.__Global.Schemes) registered = SBCRLStorage.__Global.Schemes.Contains(scheme);
                    if (!registered) continue;
                    TElCustomCRLRetriever retriever = scheme.StartsWith("ldap", StringComparison.OrdinalIgnoreCase)
                        ? new SBLDAPCRL.TElLDAPCRLRetriever()
                        : new SBHTTPCRL.TElHTTPCRLRetriever();
                    try
                    {
                        OnBeforeCRLRetrieverUse?.Invoke(this, cert, issuer, TSBGeneralName.gnUniformResourceIdentifier, url, ref retriever);
                        if (retriever == null) continue;
                        TElCertificateRevocationList crl = retriever.Retrieve(url);
                        if (!crl.Validate(issuer)) throw new SBUtils.ESecureBlackboxError("The CRL is not signed by the issuer");
                        OnCRLRetrieved?.Invoke(this, cert, issuer, TSBGeneralName.gnUniformResourceIdentifier, url, crl);
                        if (manager.UseCache) manager.CRLCache.Add(crl);
                        bool revoked = crl.IsPresent(cert);
                        Log("CRL " + url + ": " + (revoked ? "revoked" : "not listed"));
                        return revoked;
                    }
                    catch (Exception ex)
                    {
                        Log("CRL " + url + " failed: " + ex.Message);
                        OnCRLError?.Invoke(this, cert, url, retriever, ordinal);
                    }
                }
            }
            return null;
        }

        public void Dispose() { }
    }

    // A storage of certificates kept by validations; Chains are the indices of the chain ends
    // (certificates that issued none of the others).
    public class TElCacheCertStorage : TElMemoryCertStorage
    {
        public TElCacheCertStorage() { }

        public TElCacheCertStorage(object Owner) : base(Owner) { }

        public IReadOnlyList<int> Chains
        {
            get
            {
                var ends = new List<int>();
                for (int i = 0; i < Count; i++)
                {
                    bool issuesAnother = false;
                    for (int j = 0; j < Count && !issuesAnother; j++)
                        if (i != j && GetIssuerCertificate(get_Certificates(j)) == i) issuesAnother = true;
                    if (!issuesAnother) ends.Add(i);
                }
                return ends;
            }
        }

        public int ChainCount => Chains.Count;
    }
}
