/*
 * Holds the account credentials and per-connection state for ISDS web-service calls, and builds
 * the URLs and HTTP requests those calls use. The target environment is read from registry debug
 * settings, cached in a static name, and formatted into every base and endpoint address.
 * SetCredentials fills the user name, password and a Base64 token. RequestLoginPage can then take
 * a session id from a response header, and CreateSoapRequest copies the token, session id, cookies
 * and client certificate onto each new request. Reset clears that state, and the finalizer calls
 * it as well.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Dalvavia.Generators;
using System.Xml.Schema;
using QuameLor.Core.Logging;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace App.Signing
{
    public partial class IsdsClient
    {
        public const int RetryLimit = 6;

        private const string LoginsSettingName = "ISDSLogins";
        private const string ServiceName = "ISDS";
        private const string WwwUrlFormat = "https://www.{0}.cz";
        private const string Ws1UrlFormat = "https://ws1.{0}.cz";
        private const string Ws2UrlFormat = "https://ws2.{0}.cz";
        private const string Ws1CertUrlFormat = "https://ws1c.{0}.cz/certds";
        private const string Ws2CertUrlFormat = "https://ws2c.{0}.cz/certds";
        private const string AppsUrlFormat = "https://www.{0}.cz/apps";
        private const string PrimaryDomainLabel = "mojedatovaschranka";
        private const string TestDomain = "datovka-test.gov";
        private const string PreDomain = "pre.czebox";
        private const string VitpDomain = "vitp.czebox";
        public const string NoSessionHeaderValue = "apache.no_session";

        private const string DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss";
        public const string DateFormat = "yyyy-MM-dd";
        public const string NewMarker = "new";
        public const string SoapEnvPrefix = "soapenv";
        public const string SoapPrefix = "soap";
        public const string SoapEnvelopeNs = "http://schemas.xmlsoap.org/soap/envelope/";
        public const string Soap12EnvelopeNs = "http://www.w3.org/2003/05/soap-envelope";
        public const string ProtocolVersionText = "v20";
        public const string IsdsV20Ns = "http://isds.czechpoint.cz/v20";
        public const string IsdsMessageNs = "http://isds.czechpoint.cz/v20/message";
        public const string IsdsSentMessageNs = "http://isds.czechpoint.cz/v20/SentMessage";
        public const string IsdsDeliveryNs = "http://isds.czechpoint.cz/v20/delivery";
        public const string XsiPrefix = "xsi";
        public const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";
        public const string IncludePrefix = "inc";
        public const string XopIncludeNs = "http://www.w3.org/2004/08/xop/include";
        public const string SoapTextContentType = "text/xml; charset=utf-8";
        public const string Soap12ContentType = "application/soap+xml; charset=utf-8";

        public const int ShortRetryCount = 6;

        public const int WorkerCount = 8;

        /// <summary>
        /// Evaluates to 64 (1024 divided by 16).
        /// </summary>
        public const int BufferSize = 1024 / 16;

        public const int PollIntervalMs = 1000;

        public const int DelayMs = 1000;
        /// <summary>
        /// Multiplication runs left to right: 3 * 1024 * 1024 = 3,145,728 still fits in int, and
        /// the final 1024L lifts the last step to long, giving 3,221,225,472 with no int overflow.
        /// </summary>
        public const ulong MaxResponseBytes = 3 * 1024 * 1024 * 1024L;
        private const string DataFileName = "isds.dat";
        private string UserName;
        private string Password;
        /// <summary>
        /// Base64 of the UTF-8 bytes of the user name, a string-table separator and the password,
        /// rebuilt by each SetCredentials call.
        /// </summary>
        private string AuthToken;
        /// <summary>
        /// Set by RequestLoginPage; while non-null, CreateSoapRequest adds it to a header on every
        /// request.
        /// </summary>
        private string SessionId;
        /// <summary>
        /// Only read when building requests; each request gets its own container filled from this
        /// collection.
        /// </summary>
        private System.Net.CookieCollection Cookies;
        /// <summary>
        /// When set, GetEndPointUrl switches to the certificate service URLs and CreateSoapRequest
        /// attaches it to the request.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 ClientCertificate;
        private string CredentialId;
        private static string LastVersionText;
        private bool ShowDialogs;
        public IsdsSession ActiveSession;
        public IsdsOperation PendingOperation;
        private bool IsBusy;
        /// <summary>
        /// Static cache shared by all instances; GetEnvironmentName fills it on first use.
        /// </summary>
        private static string EnvironmentName;
        public static TimeoutProvider Timeouts;
        private System.ComponentModel.BackgroundWorker Worker;
        private static string LastEndPointUrl;
        public bool UseProxy;
        /// <summary>
        /// A positive value here wins over the configured and built-in timeouts in
        /// GetTimeoutMinutes.
        /// </summary>
        public int TimeoutMinutesOverride;

        /// <summary>
        /// Shared by all instances; the parameterless constructor creates it only while it is still
        /// null.
        /// </summary>
        public static CertificateValidator Validator;
        private System.Windows.Forms.Form OwnerForm;
        private ConnectionConfig ActiveConnection;
        /// <summary>
        /// Starts true, but Reset sets it to false, after which GetEndPointUrl builds
        /// version-specific URLs instead of the default one.
        /// </summary>
        private bool UseDefaultUrls = true;

        /// <summary>
        /// Stores the credentials, then installs the static accept-any-certificate callback on
        /// LoginOrdering only if none is set yet, so later instances reuse the same delegate.
        /// </summary>
        [System.Obsolete]
        public IsdsClient(string userName, string password)
        {
            SetCredentials(userName, password);
            System.Net.Security.RemoteCertificateValidationCallback f = LoginOrdering.AcceptAnyCertificateCallback;
            if (f == null)
            {
                f = new System.Net.Security.RemoteCertificateValidationCallback(LoginOrdering.Instance.AcceptAnyCertificate);
                LoginOrdering.AcceptAnyCertificateCallback = f;
            }
        }
        /// <summary>
        /// Sets no credentials; it only makes sure the shared Validator and the chain callback on
        /// LoginOrdering exist, creating each one only while it is null.
        /// </summary>
        public IsdsClient()
        {
            if (Validator == null)
            {
                Validator = new CertificateValidator();
            }
            if (LoginOrdering.AcceptAnyCertificateChainCallback == null)
            {
                LoginOrdering.AcceptAnyCertificateChainCallback = new System.Net.Security.RemoteCertificateValidationCallback(LoginOrdering.Instance.AcceptAnyCertificateChain);
            }
        }

        static IsdsClient()
        {
        }

        /// <summary>
        /// Each environment flag is read from the registry settings on every access, with no
        /// caching here; the lookups below test them in the order PRE, DEV, VITP.
        /// </summary>
        public static bool IsProductionEnv // IsTargetISDSEnvironmentPROD
        {
            get
            {
                return QuameLor.Core.RegistrySettings.Debug.ISDS_IsPROD();
            }
        }

        public static bool IsPreEnv // IsTargetISDSEnvironmentPRE
        {
            get
            {
                return QuameLor.Core.RegistrySettings.Debug.ISDS_IsPRE();
            }
        }

        public static bool IsDevEnv // IsTargetISDSEnvironmentDEV
        {
            get
            {
                return QuameLor.Core.RegistrySettings.Debug.ISDS_IsDEV();
            }
        }

        public static bool IsVitpEnv // IsTargetISDSEnvironmentVITP
        {
            get
            {
                return QuameLor.Core.RegistrySettings.Debug.ISDS_IsVITP();
            }
        }

        /// <summary>
        /// Both the default and the maximum page size return 100.
        /// </summary>
        public static int DefaultPageSize { get { return 100; } }

        public static int MaxPageSize { get { return 100; } }

        public static int MaxDownloadBatch { get { return 10; } }

        public static bool IsEnabled { get { return true; } }

        /// <summary>
        /// Drops credentials, session id, cookies and certificate when the object is collected.
        /// </summary>
        ~IsdsClient()
        {
            Reset();
        }

        // EvaluateTargetISDSEnvironment
        public static string GetEnvironmentHost()
        {
            // The first matching flag wins, so if several are set, PRE beats DEV and DEV beats
            // VITP; with none set the method returns null, and callers must handle that.
            if (IsPreEnv) // PRE
            {
                return StringTable.GetString2(317006);
            }
            else if (IsDevEnv) // DEV
            {
                return StringTable.GetString2(317019);
            }
            else if (IsVitpEnv) // VITP
            {
                return StringTable.GetString2(317040);
            }
            return null;
        }

        //-----------------------------------------
        [System.Obsolete]
        public void SetCredentials // InitWithAccountData
        (
        string userName,
        string password
        )
        {
            UserName = userName;
            Password = password;
            // Same token scheme as the private overload; a later change to either credential needs
            // another call, or the token stays stale.
            string e = UserName + StringTable.GetString2(10363) + Password;
            AuthToken = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(e));
        }
        /// <summary>
        /// A null settings object returns at once and keeps any earlier credentials. Otherwise
        /// CredentialId is also taken from the proxyPassword field, and while it is non-empty
        /// CreateSoapRequest leaves out the token header.
        /// </summary>
        private void SetCredentials(ConnectionSettings settings) // LoadFromDataAccount
        {
            if (settings == null)
            {
                return;
            }
            UserName = settings.userName;
            Password = settings.password.ToString();
            CredentialId = settings.proxyPassword;
            string e = UserName + StringTable.GetString2(10363) + Password;
            AuthToken = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(e));
        }
        /// <summary>
        /// CredentialId and the static environment name are left untouched, so a reused instance
        /// keeps them across a Reset.
        /// </summary>
        public void Reset() // Clear
        {
            IsBusy = false;
            ActiveSession = null;
            PendingOperation = null;
            SessionId = null;
            UserName = Password = AuthToken = null;
            UseDefaultUrls = false;
            Cookies = null;
            ClientCertificate = null;
        }
        //-----------------------------------------
        public string GetUserName()
        {
            return UserName;
        }
        //-----------------------------------------

        private System.Net.HttpWebResponse RequestLoginPage()
        {
            // The base address appears twice in the URL, each time followed by a string-table
            // fragment.
            string serverStr = GetBaseAddress();
            string url = serverStr + StringTable.GetString2(317063) + serverStr + StringTable.GetString2(317126);
            try
            {
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)
                System.Net.WebRequest.Create(url);
                req.Method = StringTable.GetString2(36812);
                req.ContentType = StringTable.GetString2(317163);
                // Unlike CreateSoapRequest, this always sends the token header, whether or not
                // CredentialId is set.
                req.Headers.Add(StringTable.GetString2(317210) + AuthToken);
                req.Headers.Add(StringTable.GetString2(10413), Traceparent.GenerateNew(false).ToString());
                req.UserAgent = QuameLor.Core.Common.AppUserAgent;
                // Redirects are not followed, so the caller gets the first response and its
                // headers, which is where the session id is read.
                req.AllowAutoRedirect = false;
                System.Net.WebRequest r = QuameLor.Core.Util.ApplyProxy(req);
                System.Net.HttpWebResponse res = (System.Net.HttpWebResponse)req.GetResponse();
                string headerValue = res.GetResponseHeader(StringTable.GetString2(317253));
                if (headerValue != null)
                {
                    // A header without the expected prefix leaves SessionId as it was. Otherwise
                    // the value is cut before the first ';': with ';' at index 8 the first 8
                    // characters are kept, and with no ';' the whole value is kept.
                    if (headerValue.StartsWith(StringTable.GetString2(317274)))
                    {
                        int separatorIndex = headerValue.IndexOf(';');
                        SessionId = separatorIndex >= 0 ? headerValue.Substring(0, separatorIndex) : headerValue;
                    }
                }
                return res;
            }
            catch (System.Net.WebException webException)
            {
                // An HTTP error status arrives as WebException; its Response, which is null when
                // no response came back (for example on a connection failure), is returned so the
                // caller can check the status.
                return (System.Net.HttpWebResponse)webException.Response;
            }
            catch (System.Exception ex)
            {
                // Any other failure is logged at verbose level and turns into a null result.
                Logger.Log(StringTable.GetString2(317301) + ex.ToString(), Logger.Verbosity.Verbose);
                return null;
            }
        }
        //-----------------------------------------

        private string GetEnvironmentName()
        {
            // Once the name is cached, this method no longer reads the flags. With no flag set,
            // the fourth string-table entry is used.
            if (string.IsNullOrEmpty(EnvironmentName))
            {
                if (IsPreEnv)
                {
                    EnvironmentName = StringTable.GetString2(317356);
                }
                else if (IsDevEnv)
                {
                    EnvironmentName = StringTable.GetString2(317389);
                }
                else if (IsVitpEnv)
                {
                    EnvironmentName = StringTable.GetString2(317410);
                }
                else
                {
                    EnvironmentName = StringTable.GetString2(317433);
                }
            }
            return EnvironmentName;
        }
        //-----------------------------------------
        private string GetBaseAddress()
        {
            // The root from which the login, primary, secure, legacy, app and message URLs are
            // built.
            return string.Format(StringTable.GetString2(317470), GetEnvironmentName());
        }
        //-----------------------------------------
        private string BuildServiceUrl(ISDSEndPointVersion version)
        {
            // V2 and V1 use different string-table templates, and both are formatted with the
            // environment name.
            if (version == ISDSEndPointVersion.V2)
            {
                return string.Format(StringTable.GetString2(317507), GetEnvironmentName());
            }
            return string.Format(StringTable.GetString2(317544), GetEnvironmentName());
        }
        //-----------------------------------------
        private string BuildSecureServiceUrl(ISDSEndPointVersion version)
        {
            // The certificate variants, chosen by GetEndPointUrl whenever a client certificate is
            // loaded.
            if (version == ISDSEndPointVersion.V2)
            {
                return string.Format(StringTable.GetString2(317581), GetEnvironmentName());
            }
            return string.Format(StringTable.GetString2(317634), GetEnvironmentName());
        }
        //-----------------------------------------
        private string GetDefaultServiceUrl()
        {
            return string.Format(StringTable.GetString2(317687), GetEnvironmentName());
        }
        //-----------------------------------------
        private string GetOperationsUrl()
        {
            // Appends the same suffix that GetEndPointUrl adds for the Operations endpoint.
            return this.GetDefaultServiceUrl() + StringTable.GetString2(317734);
        }
        //-----------------------------------------
        private string BuildPrimaryUrl()
        {
            // This and the next three builders embed the full operations URL after the base
            // address and a builder-specific fragment; the legacy one reuses RequestLoginPage's
            // first fragment.
            return GetBaseAddress() + StringTable.GetString2(317747) + this.GetOperationsUrl();
        }
        //-----------------------------------------
        private string GetSecureUrl()
        {
            return GetBaseAddress() + StringTable.GetString2(317836) + this.GetOperationsUrl();
        }
        //-----------------------------------------
        private string GetLegacyUrl()
        {
            return GetBaseAddress() + StringTable.GetString2(317063) + this.GetOperationsUrl();
        }
        //-----------------------------------------
        private string GetAppUrl()
        {
            // The app's short name sits between two string-table fragments ahead of the operations
            // URL.
            return GetBaseAddress() + StringTable.GetString2(317899) + QuameLor.Core.Common.APP_NAME_SHORT + StringTable.GetString2(317990) + this.GetOperationsUrl();
        }
        //-----------------------------------------
        private string GetMessageUrl(int version)
        {
            string url = GetBaseAddress() + StringTable.GetString2(318001);
            // Only version 2 adds the extra suffix; any other number returns the plain message
            // URL.
            if (version == 2)
            {
                url += StringTable.GetString2(150404);
            }
            return url;
        }
        //-----------------------------------------
        private string GetEndPointUrl(ISDSEndPoint endPoint)
        {
            // Only VoDZ and Arch are served by the V2 services, and all other endpoints by V1. For
            // example, Arch with a client certificate gives BuildSecureServiceUrl(V2) plus the
            // Arch suffix.
            ISDSEndPointVersion version = (endPoint == ISDSEndPoint.VoDZ || endPoint == ISDSEndPoint.Arch) ? ISDSEndPointVersion.V2 : ISDSEndPointVersion.V1;

            string s = null;
            // A client certificate takes precedence over UseDefaultUrls, and the default URL
            // ignores the version.
            if (ClientCertificate != null)
                s = BuildSecureServiceUrl(version);
            else if (UseDefaultUrls)
                s = this.GetDefaultServiceUrl();
            else s = BuildServiceUrl(version);

            switch (endPoint)
            {
                case ISDSEndPoint.Info: s += StringTable.GetString2(318042); break;
                case ISDSEndPoint.Operations: s += StringTable.GetString2(317734); break;
                case ISDSEndPoint.Search: s += StringTable.GetString2(318055); break;
                case ISDSEndPoint.Manage: s += StringTable.GetString2(318068); break;
                case ISDSEndPoint.VoDZ: s += StringTable.GetString2(318093); break;
                case ISDSEndPoint.Arch: s += StringTable.GetString2(318110); break;
                // Any endpoint not listed gives null, discarding the base chosen above.
                default: s = null; break;
            }
            return s;
        }
        //-----------------------------------------
        private System.Net.HttpWebRequest CreateSoapRequest(string url, SoapVersion soapVersion)
        {
            Logger.Log(StringTable.GetString2(318127), Logger.Verbosity.Verbose);
            // Define the HTTP request for ISDS operation:
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)
                System.Net.WebRequest.Create(url);
            request.Method = StringTable.GetString2(36812);
            // SOAP 1.1 gets one content type, and any other SoapVersion gets the other.
            request.ContentType = ((soapVersion == SoapVersion.Soap11) ? StringTable.GetString2(317163) : StringTable.GetString2(318174));
            // When a CredentialId is set, the Base64 token header is left out.
            if (string.IsNullOrEmpty(CredentialId))
            {
                request.Headers.Add(StringTable.GetString2(317210) + AuthToken);
            }

            if (SessionId != null)
            {
                request.Headers.Add(StringTable.GetString2(318245) + SessionId);
            }
            request.Headers.Add(StringTable.GetString2(10413), Traceparent.GenerateNew(false).ToString());

            if (Cookies != null)
            {
                if (Cookies.Count > 0)

                {
                    // A new container per request keeps the stored collection read-only here; a
                    // null or empty collection attaches no container at all.
                    request.CookieContainer = new System.Net.CookieContainer();
                    foreach (System.Net.Cookie cookie in Cookies)
                        request.CookieContainer.Add(cookie);
                }
            }
            if (ClientCertificate != null)
            {
                Logger.Log(StringTable.GetString2(318262), Logger.Verbosity.Verbose);
                request.ClientCertificates = new System.Security.Cryptography.X509Certificates.X509CertificateCollection() { ClientCertificate };
            }
            request.UserAgent = QuameLor.Core.Common.AppUserAgent;
            // Converts minutes to milliseconds; the 15-minute fallback gives 15 * 60 * 1000 =
            // 900,000 ms.
            request.Timeout = GetTimeoutMinutes() * 60 * 1000;
            QuameLor.Core.Util.ApplyProxy(request);
            return request;
        }
        //-----------------------------------------
        private int GetTimeoutMinutes() // HTTPTimeoutForCurrentAttempt
        {
            // Priority is a positive override, then a positive value from TimeoutProvider (logged
            // with whether it is the default), then 15; a zero or negative value at either stage
            // falls through to the next.
            if (TimeoutMinutesOverride > 0)
            {
                Logger.Log(string.Format(StringTable.GetString2(318311), TimeoutMinutesOverride), Logger.Verbosity.Verbose);
                return TimeoutMinutesOverride;
            }
            // get setting
            bool isDefault;
            int configuredTimeout = TimeoutProvider.GetConfiguredTimeout(out isDefault);
            // log setting
            if (configuredTimeout > 0) { Logger.Log(string.Format(StringTable.GetString2(318366), configuredTimeout, isDefault ? StringTable.GetString2(9163) : StringTable.GetString2(9154)), Logger.Verbosity.Verbose); return configuredTimeout; }
            int defTimeout = 15;
            Logger.Log(string.Format(StringTable.GetString2(318441), defTimeout), Logger.Verbosity.Verbose);
            return defTimeout;
        }
        //-----------------------------------------

    }
}
