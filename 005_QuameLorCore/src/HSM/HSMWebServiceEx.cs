using System;
using QuameLor.Core;
using QuameLor.Core.HSMService;
using QuameLor.Core.SigningService;
using QuameLor.Core.TimestampService;
#if !NETSTANDARD
using SBCustomCertStorage;
using SBWinCertStorage;
#else
using SBStandardCertStorage;
#endif
using SBUtils;
using SBX509;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SBEnums;
using System.Collections.Generic;
using System.Windows.Forms;
using SBDFEnums;
using SBPDF;
using SBXMLSec;
using System.Linq;
using Newtonsoft.Json;
using SBXMLDefs;
using QuameLor.UI;
using QuameLor.Core.ApplicationSettings;
using SBBRCommon;
using Newtonsoft.Json.Linq;
using System.Threading;
using Newtonsoft.Json.Converters;
using QuameLor.Core.ClassExtensions;
using System.Collections.Concurrent;
using QuameLor.Core.FormFlow;
using System.Threading.Tasks;
using QuameLor.Core.GenericDataDictionary;
using QuameLor.Core.Properties;
using SBSSLClient;
using SBSSLCommon;
using SBConstants;
using SBWinUtils;
using System.Net;
using System.Text;
using A = QuameLor.Core.Assets.Strings;

namespace QuameLor.Core.HSM
{
    public class HSMWebServiceEx : TSPWebService
    {
        private bool _performedDomainResolving = false;

        readonly string _origUrl;

        public HSMWebServiceEx(CurrentUserData userData)
        {
            _origUrl = Url;
            SetUserData(userData);
        }

        public enum HsmCertType
        {
            QualifiedSigning = 1,
            Seal = 2
        }

        private CurrentUserData _userData;

        private bool _available;
        public bool Available
        {
            get { return _available; }
            private set { _available = value; }
        }


        private bool _hasListCerts2;
        public bool HasListCerts2
        {
            get { return _hasListCerts2; }
            private set { _hasListCerts2 = value; }
        }


        private SDKInfo _sdkInfo;
        public SDKInfo sdkInfo
        {
            get { return _sdkInfo; }
            set
            {
                _sdkInfo = value;
                UpdateAvailability();
            }
        }
        private void UpdateAvailability()
        {
            _available2 = _sdkInfo != null && !string.IsNullOrEmpty(_sdkInfo.ProductName) && !string.IsNullOrEmpty(_sdkInfo.Version);
        }
        private bool _available2;
        public void SetAvailable(bool available, string reason = null)
        {
            _available2 = available;
            _availabilityUnavailabilityReason = available ? null : reason;
        }
        public bool IsAvailable()
        {
            return _available2;
        }
        private string _availabilityUnavailabilityReason;

        #region SETTINGS

        public void SetUserData(CurrentUserData userData)
        {
            _userData = userData;
            if (_userData != null)
            {
                try
                {
                    string url = null;

                    if (!string.IsNullOrEmpty(_userData.RemoteSigningURL))
                        url = _userData.RemoteSigningURL;
                    else if (!string.IsNullOrEmpty(_userData.FFAuth?.LansaTroUrl))
                        url = _userData.FFAuth.LansaTroUrl;
                    else
                        url = _userData.URL;

                    if (string.IsNullOrWhiteSpace(url))
                        Logger.Log(A.SigningService_LansaTroUrlIsNotSet, Logger.Verbosity.DEFAULT);
                    else
                    {
                        bool isQualifiedService;
                        if (Util.CheckUrlEnding_LTD(url, out isQualifiedService))
                        {
                            Logger.Log(A.SigningService_ConvertingURLtoQualifiedService, Logger.Verbosity.DEFAULT);
                            url = Util.TranslateWSToQWS(url);
                        }
                    }

                    Url = url;
                    Logger.Log(A.SigningService_SigningURLis + url, Logger.Verbosity.DEFAULT);
                    Available = true;
                }
                catch (Exception ex)
                {
                    Logger.Log(A.SigningService_ExceptionOccured + ex.Message, Logger.Verbosity.DEFAULT);
                    Available = false;
                }
            }
            else
            {
                Url = _origUrl;
                Credentials = null;
                Available = false;
            }
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            try
            {
                Logger.Indent(1);

                WebRequest request = base.GetWebRequest(uri);
                request.Timeout = 180000;
                WebServiceUtils.ConfigureWebRequest(request, _userData, null);
                return request;
            }
            finally
            {
                Logger.Unindent(1);
            }
        }
        #endregion

        #region HSM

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

        #endregion

        #region cert
		public static TElX509Certificate GetTElX509Certificate(PKCS11CertInfo2 certInfo)
		{
			if (certInfo == null) return null;
			var tempCert = new TElX509Certificate();
			tempCert.LoadFromBuffer(certInfo.X509CertData);
			tempCert.SetNativeHSMAlias(certInfo.Alias);
			return tempCert;
		}
        
        public class PKCS11CertInfoEx : PKCS11CertInfo2
        {
            public bool Imported { get; private set; }
            public void SetImported() { Imported = true; }
        }

        /// <summary>
        /// The TSP signing service only uses one specific request for listing certificates, Which what we also
        /// should use in case there are multiple clients running on the same machine. Some further details:
        /// we have (since version X), added new functionality to the HSM signing service, which allows to append a domain
        /// name behind the softcard ID. Based on this, the service will load multiple SoftTokens, one for each domain.
        /// By not appending the domain name behind the softcardID, we explicitly get just the token whose name is solely that
        /// If several domains use the same userid, a token will be loaded for each domain.
        /// For SSO, things get a bit different. The authentication may provide list of domains, which the user has the right to use.
        /// In this case, the user will be asked to select the belonging domain. In this case, the domain will automatically appended behind the
        /// SoftcardID. In case the user only belongs to one domain, the domain name is also appended to make things work correctly.
        /// In this way, all provided certificates will belong to the right domain, and signing will only be possible with certificates which
        /// belongs to the right domain
        /// </summary>
        /// <param name="Params"></param>
        /// <param name="CertList"></param>
        /// <param name="rethrow"> use this if really u need to throw same exception again.</param>
        /// <param name="StatusMessage"></param>
        /// <returns></returns>
        public int ListCertsEx(string Params, out PKCS11CertInfo[] CertList, bool rethrow, out string StatusMessage)
        {
            Logger.Indent(1);

            int result = -1;
            try
            {
                if (!Available)
                {
                    Logger.Log(A.SigningService_ImpossibleToListCertificatesFromURL + Url +
                               A.SigningService_SigningIsPresetDisabled, Logger.Verbosity.DEFAULT);
                    CertList = null;
                    StatusMessage = null;
                    return 0;
                }

                string certInfoParams = string.Empty;
                if (_userData != null && _userData.FFAuth != null)
                {
                    certInfoParams = A.SigningService_Parameters_UserID + _userData.FFAuth.FFUserID;

                    FFOrganization org = _userData.FFAuth.SelectedFFOrganization;
                    if (org != null)
                    {
                        Logger.Log(A.SigningService_ListcertificatesForOrganisation +
                                   Util.StringValueOrNullStr(org.Name) + A.SigningService_ParametersWithOrgId + org.ID + A.SigningService_ParametersCloseBracket, Logger.Verbosity.DEFAULT);
                        if (_userData.FFAuth.UseMultiCompanySoftCardId)
                        {
                            Logger.Log(A.SigningService_UsingMultiCompanySoftcardid, Logger.Verbosity.DEFAULT);
                            certInfoParams += Constants.PKCS11CERTINFO_PARAMS_SEPARATOR_SINGLECHAR + org.ID;
                        }

                        certInfoParams += Constants.HSM_COMMANDS_PARAMS_SEPARATOR + org.ID;
                    }

                    //In case other info should be appended behind soft token id (f.x. companyID)
                    if (!string.IsNullOrWhiteSpace(Params))
                        certInfoParams += Constants.HSM_COMMANDS_PARAMS_SEPARATOR;
                }

                try
                {
                    PKCS11CertInfo2[] certsInfo2;
                    Logger.Log(A.SigningService_ListcertificatesExercutng, Logger.Verbosity.DEFAULT);
                    result = ListCerts2(certInfoParams + Util.StringOrEmpty(Params), Constants.SIGNING_CERT_SEARCHPATTERN,
                                out certsInfo2, out StatusMessage);
                    Logger.Log(string.Format(A.SigningService_ListCertificatesResultMessage, result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
                    if (result == 0)
                    {
                        PKCS11CertInfo[] c = certsInfo2;
                        WriteCertListStatisticsToLog(c);
                    }
                    HasListCerts2 = true;
                    if (result == 0)
                    {
                        CertList = new PKCS11CertInfo[certsInfo2.Length];
                        for (int i = 0; i < certsInfo2.Length; i++)
                        {
                            CertList[i] = certsInfo2[i];
                        }
                    }
                    else
                        CertList = null;
                }
                catch (System.Web.Services.Protocols.SoapException ex)
                {
                    HasListCerts2 = false;
                    Logger.Log(A.SigningService_Exception2 + ex.Message, Logger.Verbosity.DEFAULT);
                    Logger.Log(A.SigningService_ListCertsV1, Logger.Verbosity.DEFAULT);
                    result = ListCerts(certInfoParams + Util.StringOrEmpty(Params), Constants.SIGNING_CERT_SEARCHPATTERN, out CertList, out StatusMessage);
                    Logger.Log(string.Format(A.SigningService_ListCertificatesResultMessage, result, Util.StringValueOrNullStr(StatusMessage)), Logger.Verbosity.DEFAULT);
                    if (result == 0)
                    {
                        WriteCertListStatisticsToLog(CertList);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(A.SigningService_Exception + ex.ToString(), Logger.Verbosity.DEFAULT);
                Util.LogInnerException(ex);

                if (rethrow)
                    throw;

                StatusMessage = ex.Message;
                CertList = null;
            }
            finally
            {
                Logger.Unindent(1);
            }

            return result;
        }

        public int ListCertsEx(string Params, out List<HSMCertificate> Certificates, bool rethrow, out string StatusMessage)
        {
            int res = ListCertsEx(Params, out PKCS11CertInfo[] certs, rethrow, out StatusMessage);
            Certificates = new List<HSMCertificate>();
            if (certs != null)
            {
                foreach (var cert in certs)
                {
                    try
                    {
                        string error;
                        bool canBeImported = CanBeImported(cert, out error);
                        Certificates.Add(new HSMCertificate(cert, canBeImported, error));
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(A.SigningService_ExceptionCreatingHsmCert + ex.ToString(), Logger.Verbosity.DEFAULT);
                    }
                }
            }
            return res;
        }

        public class ListCertsResponse
        {
            public int Result;
            public List<HSMCertificate> Certificates;
            public string StatusMessage;
        }

        /// <summary>
        /// In some (very rare) situations the operation ListCertsEx made the app. non-responsive for a long period of time.
        /// The ListCertsExAsync operation wraps the sync. methot in an Async await.
        /// </summary>
        /// <param name="Params"></param>
        /// <param name="rethrow"> use this if really u need to throw same exception again.</param>
        /// <returns></returns>
        public async Task<ListCertsResponse> ListCertsExAsync(string Params, bool rethrow)
        {
            await Task.Delay(1).ConfigureAwait(false);
            var res = new ListCertsResponse
            {
                Certificates = new List<HSMCertificate>(),
                Result = ListCertsEx(Params, out PKCS11CertInfo[] certs, rethrow, out string statusMessage)
            };
            if (certs != null)
            {
                foreach (var cert in certs)
                {
                    try
                    {
                        string error;
                        bool canBeImported = CanBeImported(cert, out error);
                        res.Certificates.Add(new HSMCertificate(cert, canBeImported, error));
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(A.SigningService_ExceptionCreatingHsmCert + ex.ToString(), Logger.Verbosity.DEFAULT);
                    }
                }
            }
            res.StatusMessage = statusMessage;
            return res;
        }

        private void WriteCertListStatisticsToLog(PKCS11CertInfo[] certList)
        {
            if (certList == null)
                return;

            if (certList.Length == 0)
            {
                Logger.Log(A.SigningService_CertificateListIsEmpty, Logger.Verbosity.DEFAULT);
                return;
            }

            StringBuilder stringBuilder = new StringBuilder();
            foreach (var c in certList)
            {
                if (c is PKCS11CertInfo2 cert2)
                {
                    stringBuilder.AppendLine(A.SigningService_Certificate + cert2.Alias + A.SigningService_Status + cert2.Status + A.SigningService_Failures + cert2.AuthMode);
                }
                else if (c is PKCS11CertInfo cert1)
                {
                    stringBuilder.AppendLine(A.SigningService_Certificate + cert1.Alias + A.SigningService_Status + cert1.Status);
                }
            }
            Logger.Log(A.SigningService_Certificates_ + stringBuilder.ToString(), Logger.Verbosity.DEFAULT);
        }

        public TElX509Certificate GetCertWithAlias(string alias, out string error)
        {
            PKCS11CertInfo2[] certs;
            int res = ListCerts2(Constants.PKCS11CERTINFO_PARAMS_FILTERBYALIAS + alias, Constants.SIGNING_CERT_SEARCHPATTERN, out certs, out error);
            if (certs != null && certs.Length > 0)
                return GetTElX509Certificate(certs[0]);
            if (string.IsNullOrEmpty(error))
                Logger.Log(A.SigningService_NoCertificateWithAliasFoo + alias + A.SigningService_InTheCertificateList, Logger.Verbosity.DEFAULT);
            else
                Logger.Log(A.SigningService_NoCertificateWithAliasFoo2 + alias + A.SigningService_InTheCertificateList2 + error, Logger.Verbosity.DEFAULT);
            return null;
        }

        #endregion

        public delegate CertStorageUpdateStrategy PreStorageUpdateCallback(List<HSMCertificate> otherCerts);

        public static List<HSMCertificate> FilterAlreadyImportedHSMCertificates(List<HSMCertificate> hsmCerts, CertStorageUpdateStrategy strategy,
                                                                                ExpiredImportRule expiredImportRule, ExpiredRemovalRule expiredRemovalRule, PreStorageUpdateCallback preStorageUpdateCallback,
                                                                                out int hsmCertsCurrentlyInStore)
        {
            Logger.Indent(1);
            Logger.Log(string.Format(A.SigningService_Parameters_CertStorageUpdateStrategy_expiredImportRule_expiredRemovalRule, strategy, expiredImportRule, expiredRemovalRule), Logger.Verbosity.DEFAULT);

            hsmCertsCurrentlyInStore = 0;
            try
            {


                TElWinCertStorage st = new TElWinCertStorage { ReadOnly = false };
                //Only use Personal store
                try
                {
                    st.SystemStores.Add(A.Common_Win32_CryptoServiceStore);

                }
                catch (Exception ex2)
                {
                    Logger.Log(A.SigningService_ExceptionOccured_2 + ex2.Message, Logger.Verbosity.DEFAULT);
                }

                int numberOfCertsInWinStore = 0;
                if (st.Count > 0)
                {
                    Parallel.For(0, st.Count, (i, state) =>
                    {
                        TElX509Certificate c = st.get_Certificates(i);
                        if (c != null)
                        {
                            //Traffik certifikata
                            if (c.IssuerName.CommonName.Contains(A.SigningService_CN_TrafikCertifikat__inIssuerNameDoNotUse))
                                return;
                        }
                        else
                        {
                            return;
                        }
                        if (c.IsFromEToken())
                        {
                            Interlocked.Increment(ref numberOfCertsInWinStore);
                        }
                    });
                }

                hsmCertsCurrentlyInStore = numberOfCertsInWinStore;
                
                Logger.Log(string.Format(A.SigningService_CertificateListIsEmpty_NumberOfCurrentlyCerts, hsmCertsCurrentlyInStore), Logger.Verbosity.DEFAULT);

                if (hsmCerts == null || hsmCerts.Count == 0)
                {
                    if (strategy == CertStorageUpdateStrategy.KeepAll)
                    {
                       return hsmCerts;
                    }
                }
                int count = hsmCerts == null ? 0 : hsmCerts.Count;


                ConcurrentBag<HSMCertificate> otherCerts = new ConcurrentBag<HSMCertificate>();
                if (st.Count > 0)
                {
                    Parallel.For(0, st.Count, (i, state) =>
                    {
                        TElX509Certificate c = st.get_Certificates(i);
                        if (c != null)
                        {
                            //Traffik certifikata
                            if (c.IssuerName.CommonName.Contains(A.SigningService_CN_TrafikCertifikat__inIssuerNameDoNotUse))
                                return;
                        }
                        else
                            return;
                        if (!c.IsFromEToken())
                            return;

                        bool found = false;
                        for (int j = 0; j < count; j++)
                        {
                            //Find certificate
                            if (Util.Equals(c.CertificateBinary, hsmCerts[j].RawData))
                            {
                                Logger.Log(A.SigningService_CN_  + Util.StringValueOrNullStr(c.SubjectName.CommonName) + A.SigningService_from + Util.StringValueOrNullStr(hsmCerts[j].Alias)
                                   + A.SigningService_with + A.SigningService_SerialNumber_ + Util.StringValueOrNullStr(BitConverter.ToString(c.SerialNumber)) + A.SigningService_IsAlreadyImported, Logger.Verbosity.DEFAULT);

                                hsmCerts[j].SetInCertStore(true, i);
                                found |= true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            var hsmCert = new HSMCertificate(c, HSMCertificate.CertStatus.NOTONLIST);
                            hsmCert.SetInCertStore(true, i);
                            otherCerts.Add(hsmCert);
                        }
                    });
                }

                List<HSMCertificate> resultCerts = new List<HSMCertificate>();
                resultCerts.AddRange(hsmCerts);
                var en = otherCerts.GetEnumerator();
                while (en.MoveNext()) { if (en.Current != null) resultCerts.Add(en.Current); }

                CertStorageUpdateStrategy realStrategy = strategy;
                if (strategy == CertStorageUpdateStrategy.Ask && preStorageUpdateCallback != null)
                    realStrategy = preStorageUpdateCallback(resultCerts);

                if (resultCerts.Count > 0)
                {
                    if (resultCerts.Count > 1)
                        resultCerts.Sort((x, y) => { return x.CertStoreIndex == y.CertStoreIndex ? 0 : (x.CertStoreIndex < y.CertStoreIndex ? -1 : 1); });
                    
                    Logger.Log(A.SigningService_FoundACertificates + resultCerts.Count, Logger.Verbosity.DEFAULT);
                    Logger.Log(A.SigningService_CleanCertificateStorageStrategy + realStrategy, Logger.Verbosity.DEFAULT);
                    Logger.Log(A.SigningService_ExpiredCertificateImportRule + expiredImportRule, Logger.Verbosity.DEFAULT);
                    Logger.Log(A.SigningService_ExpiredCertificateImportRuleRemovalRule + expiredRemovalRule, Logger.Verbosity.DEFAULT);


                    int removed = 0;

                    for (int i = resultCerts.Count - 1; i >= 0; i--)
                    {
                        HSMCertificate cert = resultCerts[i];
                        try
                        {
                            if (cert.InCertStore == true)
                            {
                               
                                //Current check decides whether user is allowed an item in the store
                                bool remove = false;
                                if (realStrategy == CertStorageUpdateStrategy.RemoveForeignAndInvalid)
                                {
                                    if (cert.Status == HSMCertificate.CertStatus.NOTONLIST || cert.Status != HSMCertificate.CertStatus.OK)
                                        remove = true;
                                }
                                else if (realStrategy == CertStorageUpdateStrategy.RemoveOnlyMyInvalidOnes)
                                {
                                    if (cert.Status != HSMCertificate.CertStatus.NOTONLIST && cert.Status != HSMCertificate.CertStatus.OK)
                                        remove = true;
                                }

                                if (!remove)
                                {
                                    //Expiry date check decides whether change should on one be accepted if cert is no longer valid
                                    if (cert.Status != HSMCertificate.CertStatus.NOTONLIST && !cert.IsValid)
                                    {
                                        if (expiredRemovalRule == ExpiredRemovalRule.KeepAllExpiredCertificates)
                                        {
                                            Logger.Log(string.Format(A.SigningService_Certificateis_NotValidButExpiredRuleIsSetToKeepAll, cert.SubjectName.Name), Logger.Verbosity.DEFAULT);
                                            remove = false;
                                        }
                                        else if (expiredRemovalRule == ExpiredRemovalRule.RemoveAllExpiredCertificates)
                                        {
                                            remove = true;
                                        }
                                        else if (expiredRemovalRule == ExpiredRemovalRule.KeepExpiredCipheringCertificates)
                                        {
                                            //Don't delete it if can be used to decipher signed documents - all encrypted certificates are kept only
                                            remove = !cert.IsForCiphering;
                                            if (!remove)
                                                Logger.Log(string.Format(A.SigningService_Certificateis_NotValidButIsForDecrypting, cert.SubjectName.Name), Logger.Verbosity.DEFAULT);
                                        }
                                    }
                                }

                                if (remove)
                                {
                                    Logger.Log(string.Format(A.SigningService_CertificatehasHysteresisInListSoItShouldBeRemoved, cert.SubjectName.Name, cert.CertStoreIndex), Logger.Verbosity.DEFAULT);
                                    st.Remove(cert.CertStoreIndex);
                                    removed++;
                                    hsmCertsCurrentlyInStore--;
                                }

                                resultCerts.RemoveAt(i);
                            }
                            else
                            {
                                //If not in cert store and not valid: remove from list so will not be offered for import
                                if (!cert.IsValid)
                                {
                                    bool allowExpired;
                                    if (expiredImportRule == ExpiredImportRule.AllowOnlyValidCertificates)
                                    {
                                        allowExpired = false;
                                    }
                                    else if (expiredImportRule == ExpiredImportRule.AllowExpiredCipheringCertificates)
                                    {
                                        allowExpired = cert.IsForCiphering;
                                    }
                                    else if (expiredImportRule == ExpiredImportRule.AllowExpiredCertificates)
                                    {
                                        allowExpired = true;
                                    }
                                    else
                                    {
                                        //Should not happen, default is to allow
                                        allowExpired = true;
                                    }

                                    if (!allowExpired)
                                    {
                                        //Here we should remove the item from the displayed list
                                        resultCerts.RemoveAt(i);
                                        Logger.Log(A.QualifiedCert_Foo + cert.SubjectName.Name + A.QualifiedCert_SerialNoFoo + cert.SerialNumber + A.QualifiedCert_SerialNo, Logger.Verbosity.DEFAULT);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            TElX509Certificate c = st.get_Certificates(cert.CertStoreIndex);
                            Logger.Log(string.Format(A.QualifiedCert_Foo2, c.SubjectName.CommonName, ex), Logger.Verbosity.DEFAULT);
                        }
                    }
                    Logger.Log(string.Format(A.QualifiedCert_HysteresisCorrectionschangesmade, removed), Logger.Verbosity.DEFAULT);
                }

                return resultCerts;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(A.QualifiedCert_Foo3, ex), Logger.Verbosity.DEFAULT);
                return hsmCerts;
            }
            finally
            {
                //As a result of this function, ALL certs should be set with InCertStore flag!
                Logger.Log(A.QualifiedCert_TeminatedListIsResolved, Logger.Verbosity.DEFAULT);
                Logger.Unindent(1);
            }
        }

        /// <summary>
        /// Looks for the given certificate in the personal Windows certificate store.
        /// A matching token certificate whose status is OK or NOTONLIST is removed from the store so that it can be imported again.
        /// Out variable error returns the crypto provider name of a found certificate that is kept in the store.
        /// </summary>
        /// <param name="cert"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private bool CanBeImported(PKCS11CertInfo cert, out string error)
        {
            bool foundSingleMatchingCert = false;
            int certStoreIndexOfFound = -1;
            string encryptionProviderIfFoundSingleMatchingCert = null;
            TElX509Certificate foundCertToImport = null;
            Logger.Log(A.QualifiedCert_LookForCertWithAliasFoo + cert.Alias + A.QualifiedCert_InTheDefaultWinCertStore, Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            try
            {
                TElWinCertStorage st = new TElWinCertStorage { ReadOnly = false };
                //Only use Personal store
                try
                {
					st.SystemStores.Add(A.Common_Win32_CryptoServiceStore);

				}
                catch (Exception ex2)
                {
                    Logger.Log(string.Format(A.QualifiedCert_Foo4, ex2), Logger.Verbosity.DEFAULT);
                }

                if (st.Count > 0)
                {
                    int count = 0;
                    Parallel.For(0, st.Count, (i, state) =>
                    {
                        if (count > 0)
                        {
                            state.Stop();
                            return;
                        }
                        TElX509Certificate c = st.get_Certificates(i);
                        if (c != null)
                        {
                            //Traffik certifikata
                            if (c.IssuerName.CommonName.Contains(A.QualifiedCert_Traffikcertifikat))
                                return;
                        }
                        else
                            return;

                        if (Util.Equals(c.CertificateBinary, cert.X509CertData))
                        {
                            try
                            {
                                foundCertToImport = new TElX509Certificate();
                                foundCertToImport.LoadFromBuffer(cert.X509CertData);
                            }
                            catch (Exception)
                            {
                                // ignored
                            }

                            certStoreIndexOfFound = i;
                            Logger.Log(string.Format(A.QualifiedCert_FooFoundCertWithAliasBarInWinStore, cert.Alias, Util.StringValueOrNullStr(c.SubjectName.CommonName)), Logger.Verbosity.DEFAULT);
                            Interlocked.Increment(ref count);
                            encryptionProviderIfFoundSingleMatchingCert = c.GetCryptoProviderName();
                            return;
                        }
                    });
                    foundSingleMatchingCert = count > 0;
                    //===================
                    if (foundSingleMatchingCert && certStoreIndexOfFound >= 0) //In this case, we should check if existing cert is from eToken and valid, and thus can not be removed
                    {
                        if (A.QualifiedCert__OK.Equals(cert.Status) || A.QualifiedCert__NOTONLIST_.Equals(cert.Status))
                        {
                            TElX509Certificate c = st.get_Certificates(certStoreIndexOfFound);
                            if (c.IsFromEToken() == false)
                            {
                                Logger.Log(string.Concat(cert.Status , A.QualifiedCert_FoundACertificateWithAliasFoo + Util.StringValueOrNullStr(c.SubjectName.CommonName)
                                   + A.QualifiedCert_SerialNo + Util.StringValueOrNullStr(BitConverter.ToString(c.SerialNumber)) 
                                   + A.QualifiedCert_TheWinCertStoreCertificateIsNotSetAsFromAToken + Util.StringValueOrNullStr(encryptionProviderIfFoundSingleMatchingCert)), Logger.Verbosity.DEFAULT);
                                foundSingleMatchingCert = false;
                            }
                            else
                            {
                                try
                                {
                                    Logger.Log(A.QualifiedCert__CertificateWithAliasFoo1 + cert.Alias + A.QualifiedCert_SubjectName2 + (foundCertToImport == null ? A.QualifiedCert_A : foundCertToImport.SubjectName.CommonName) +
                                               A.QualifiedCert_Status + cert.Status + A.QualifiedCert__foundfromStoreRemovingItBeforeTryingToInstallIt, Logger.Verbosity.DEFAULT);
                                    st.Remove(certStoreIndexOfFound);
                                    Logger.Log(A.QualifiedCert__CertificateWithAliasFoo1 + cert.Alias + A.QualifiedCert__RemovedFromStore, Logger.Verbosity.DEFAULT);
                                    foundSingleMatchingCert = false;
                                    encryptionProviderIfFoundSingleMatchingCert = null;
                                }
                                catch (Exception ex)
                                {
                                    Logger.Log(string.Format(A.QualifiedCert__Foo6AndStatus_FoundlyFoundCertSHouldBeRemoved, cert.Status, ex), Logger.Verbosity.DEFAULT);
                                }
                            }
                        }
                    }
                    //===================

                }
                error = encryptionProviderIfFoundSingleMatchingCert;
                return foundSingleMatchingCert;
            }
            catch (Exception ex)
            {
                Logger.Log(string.Format(A.QualifiedCert__Foo7, ex), Logger.Verbosity.DEFAULT);
                error = encryptionProviderIfFoundSingleMatchingCert;
                return foundSingleMatchingCert;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(string.Format(A.QualifiedCert__LookforCert_startingWithFoundCertSingleFoo, foundSingleMatchingCert), Logger.Verbosity.DEFAULT);
            }
        }


        public static void ResolveImported(List<HSMCertificate> list)
        {
            Logger.Log(A.QualifiedCert__ResolvingPartsOfListToAvoidUnncessaryCalls, Logger.Verbosity.DEFAULT);
            Logger.Indent(1);
            TElWinCertStorage st = null;
            try
            {
                st = new TElWinCertStorage { ReadOnly = false };
                //Only use Personal store
                try
                {
					st.SystemStores.Add(A.Common_Win32_CryptoServiceStore);

				}
                catch (Exception ex2)
                {
                    Logger.Log(string.Format(A.QualifiedCert_Foo4, ex2), Logger.Verbosity.DEFAULT);
                }

                if (st.Count > 0)
                {
                    foreach (var hsmCert in list)
                    {
                        Parallel.For(0, st.Count, (i, state) =>
                        {
                            TElX509Certificate c = st.get_Certificates(i);
                            if (c != null)
                            {
                                //Traffik certifikata
                                if (c.IssuerName.CommonName.Contains(A.QualifiedCert_Traffikcertifikat))
                                    return;
                            }
                            else
                                return;
                            byte[] certHash = c.GetCertificateHash(28929);
                            byte[] hsmCertHash = hsmCert.GetCertHash();
                            if (Util.Equals(certHash, hsmCertHash))
                            {
                                hsmCert.SetInCertStore(true, i);
                                hsmCert.UpdateProviderName(c.GetCryptoProviderName());
                                state.Stop();
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(A.SigningService_ExceptionOccured + ex.ToString(), Logger.Verbosity.DEFAULT);
            }
            finally
            {
                st?.Dispose();
                Logger.Unindent(1);
                Logger.Log(A.QualifiedCert__ResolvingOfCertsFinished, Logger.Verbosity.DEFAULT);
            }
        }

        public void ClearDomainResolvingPerformedFlag()
        {
            Logger.Log(A.SigningService_ResetDomainResolving_, Logger.Verbosity.DEFAULT);
            _performedDomainResolving = false;
        }

        public string GetVersionInfo(bool log, bool rethrow)
        {
            string availabilityProblem = null;

            Logger.Log(A.SigningService_VerviewCheckOfLansaTroSdk, Logger.Verbosity.DEFAULT);
            Logger.Indent(1);

            try
            {
                string ontimeRes = GetVersionInfo();

                if (ontimeRes != null)
                {
                    if (log)
                        Logger.Log(A.SigningService_SuccessReceivedOk + ontimeRes + A.SigningService_CloseBracket, Logger.Verbosity.DEFAULT);

                    sdkInfo = new SDKInfo(ontimeRes);
                    if (log)
                        Logger.Log(string.Format(A.SigningService_MaxRequestLengthIs, sdkInfo.MaxRequestLength), Logger.Verbosity.DEFAULT);
                    SetAvailable(true);

                    return ontimeRes;
                }
                else
                {
                    if (log)
                    {
                        Logger.Log(A.SigningService_ReceivedEmptyResponse, Logger.Verbosity.DEFAULT);
                        availabilityProblem = Resources.Error_Login_NullResponse;
                    }
                }
            }
            catch (WebException wex)
            {
                HttpWebResponse errResp = wex.Response as HttpWebResponse;
                int resultStatus = errResp == null ? -1 : (int)errResp.StatusCode;
                Logger.Log(string.Format(A.SigningService_Excoption, resultStatus, wex.Message), Logger.Verbosity.DEFAULT);

                if (resultStatus == 301 || resultStatus == 302 || resultStatus == 307)
                {
                    var newLocation = wex.Response.Headers["Location"];
                    if (!string.IsNullOrEmpty(newLocation))
                    {
                        if (newLocation.StartsWith("/"))
                        {
                            try
                            {
                                var uri = new Uri(Url);
                                newLocation = uri.Scheme + "://" + uri.Host + newLocation;
                                Logger.Log(A.SigningService_Redirected + newLocation, Logger.Verbosity.DEFAULT);
                            }
                            catch (Exception ex)
                            {
                                Logger.Log(A.SigningService_Exception3 + ex.Message, Logger.Verbosity.DEFAULT);
                            }
                        }

                        Url = newLocation;
                        return GetVersionInfo(log, rethrow);
                    }
                }

                availabilityProblem = wex.Message;

                if (rethrow)
                    throw;
            }
            catch (Exception ex)
            {
                Logger.Log(A.SigningService_Exception + ex.ToString(), Logger.Verbosity.DEFAULT);
                availabilityProblem = ex.Message;
                if (rethrow)
                    throw;
            }
            finally
            {
                Logger.Unindent(1);
                Logger.Log(A.SigningService_FinalCheck, Logger.Verbosity.DEFAULT);
            }

            SetAvailable(false, availabilityProblem);
            return null;
        }
    }
}
