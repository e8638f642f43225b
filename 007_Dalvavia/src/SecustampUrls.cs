/*
 * Builds service URLs for a chosen environment and checks users against the account services. A
 * constructor stores the environment, the cert-authentication flag and an optional log level
 * through Init. Each URL property then rewrites a production template through ModifyUrl,
 * Modify602IDUrl or ModifyQSUrl, or returns an override read from Configuration. The verification
 * methods post escaped XML templates, or query with a certificate or with user name and password
 * through Utils.QueryUrl. They parse the answer as XML, as name=value lines or as JSON into a
 * caller's UserInfo passed by ref. VerifyUserToken hands its result on to VerifyUser, so a token
 * lookup is always followed by a full account query.
 */
using System;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace Dalvavia
{
  public class SecustampUrls
  {
    /// <summary>
    /// Selects the host set that the Modify methods and the switch-based properties use; values
    /// without their own case fall back to the production hosts or keep the template unchanged.
    /// </summary>
    public enum Environment
    {
      Development,
      Preproduction,
      Production,
      QTSP,
      QSPROD,
      QSPRE,
      QSTEST,
      QSDEV
    }

    private Environment _Environment = Environment.Production;

    /// <summary>
    /// Placeholders: {0} language, {1} client IP, {2} token id; callers pass every value through
    /// XmlText before formatting.
    /// </summary>
    private string SSORequestTemplate = @"<?xml version=""1.0"" ?>
      <atoken_query_request>
        <client_info>
          <language>{0}</language>
          <client_ip>{1}</client_ip>
        </client_info>
        <atoken>
          <id>{2}</id>
        </atoken>
      </atoken_query_request>";

    private string AuthRequestTemplate = @"<?xml version=""1.0"" ?>
      <authenticate_request>
        <client_info>
          <language>{0}</language>
          <client_ip>{1}</client_ip>
        </client_info>
        <user>
          <LOGIN>{2}</LOGIN>
          <PASS>{3}</PASS>
        </user>
      </authenticate_request>";

    /// <summary>
    /// {0} fills the with_account_info attribute; GetUserInfo passes the bool true, which
    /// String.Format writes as "True".
    /// </summary>
    private string GetUserInfoRequestTemplate = @"<?xml version=""1.0"" ?>
      <get_request with_account_info=""{0}"">
        <client_info>
          <language>{1}</language>
          <client_ip>{2}</client_ip>
        </client_info>
        <user>
          <LOGIN>{3}</LOGIN>
          <CLICERT_DER>{4}</CLICERT_DER>
        </user>
      </get_request>";

    /// <summary>
    /// Same layout as GetUserInfoRequestTemplate, but the fourth value is sent as ID_USER;
    /// GetUserInfo picks it when VerifyUserID is set.
    /// </summary>
    private string GetUserIDInfoRequestTemplate = @"<?xml version=""1.0"" ?>
      <get_request with_account_info=""{0}"">
        <client_info>
          <language>{1}</language>
          <client_ip>{2}</client_ip>
        </client_info>
        <user>
          <ID_USER>{3}</ID_USER>
          <CLICERT_DER>{4}</CLICERT_DER>
        </user>
      </get_request>";

    /// <summary>
    /// All three constructors funnel into Init; the first two pass a null log level, so Log falls
    /// back to Info.
    /// </summary>
    public SecustampUrls(Environment Environment)
    {
      Init(Environment, false, null);
    }

    public SecustampUrls(Environment Environment, bool CertAuthentication)
    {
      Init(Environment, CertAuthentication, null);
    }

    public SecustampUrls(Environment Environment, bool CertAuthentication, Utils.LogLevels LogLevel)
    {
      Init(Environment, CertAuthentication, LogLevel);
    }

    #region SecustampUrls - set in initialization

    private bool _CertAuthentication;
    public bool CertAuthentication
    {
      get { return _CertAuthentication; }
    }

    private Utils.LogLevels? LogLevel = null;
    /// <summary>
    /// Logs at the instance level when one was given, otherwise at Info.
    /// </summary>
    private string Log(string format, params object[] args)
    {
      //Default Log level = Info
      return Utils.Log(LogLevel ?? Utils.LogLevels.Info, format, args);
    }
    /// <summary>
    /// When an instance level is set, any requested level that compares at or above Info in the
    /// LogLevels ordering is replaced by it; lower levels, and every request made without an
    /// instance level, are used as given.
    /// </summary>
    private string Log(Utils.LogLevels LogLevel, string format, params object[] args)
    {
      //Min Log level = Info
      return Utils.Log(this.LogLevel != null && LogLevel >= Utils.LogLevels.Info ? this.LogLevel.Value : LogLevel, format, args);
    }

    private void Init(Environment Environment,
      bool CertAuthentication,
      Utils.LogLevels? LogLevel)
    {
      _Environment = Environment;
      this._CertAuthentication = CertAuthentication;
      this.LogLevel = LogLevel;
      Log(LogLevel ?? Utils.LogLevels.Info, "SecustampUrls created, Environment = {0}, CertAuthentication = {1})", Configuration.GetEnvironmentCode(Environment), CertAuthentication);
    }

    /// <summary>
    /// Placeholder host present in every template URL; ModifyUrl swaps it for the host of the
    /// current environment.
    /// </summary>
    private const string www_secustamp_com = "www.tsaportal.example";
    private const string localhost = "http://localhost";

    private string ModifyUrl(string url, bool bUseScustamp)
    {
      string original = url;
      switch (_Environment)
      {
        case Environment.QTSP:
          // no change needed
          break;
        case Environment.Production:
        case Environment.QSPROD:
          url = url.Replace(www_secustamp_com, bUseScustamp ? www_secustamp_com : "aws.signcloud.example");
          break;
        case Environment.Preproduction:
        case Environment.QSPRE:
          url = url.Replace(www_secustamp_com, bUseScustamp ? "www.pre.tsaportal.example" : "awspre.signcloud.example");
          break;
        case Environment.QSTEST:
          url = url.Replace(www_secustamp_com, bUseScustamp ? "www.pre.tsaportal.example" : "awstest.signcloud.example");
          break;
        case Environment.Development:
        case Environment.QSDEV:
          url = url.Replace(www_secustamp_com, bUseScustamp ? "www.dev.tsaportal.example" : "awsdev2.signcloud.example");
          break;
      }

      if (_CertAuthentication)
      {
        url = url.Replace("www.", "wsc.");
        url = url.Replace("aws", "awsc");
      }
      Log("ModifyUrl('{0}', {1}) -> '{2}'", original, bUseScustamp, url);
      return url;
    }

    /// <summary>
    /// The one-argument overload always uses the cloud host family.
    /// </summary>
    private string ModifyUrl(string url)
    {
      return ModifyUrl(url, false);
    }

    /// <summary>
    /// Production and QTSP have no case, so the URL is returned unchanged; CertAuthentication is
    /// never applied here. Development replaces the whole scheme-and-host prefix, so only URLs that
    /// start with exactly that prefix change.
    /// </summary>
    private string Modify602IDUrl(string url)
    {
      string original = url;
      switch (_Environment)
      {
        case Environment.Development:
          url = url.Replace("https://login.idportal.example/", "http://identbal.cloudhost.example/Ident/");
          break;
        case Environment.Preproduction:
          url = url.Replace("login.", "loginpre.");
          break;
        case Environment.QSPROD:
          url = url.Replace("login.idportal.example/", "id.qsportal.example/");
          break;
        case Environment.QSPRE:
          url = url.Replace("login.idportal.example/", "idpre.qsportal.example/");
          break;
        case Environment.QSTEST:
          url = url.Replace("login.idportal.example/", "idtest.qsportal.example/");
          break;
        case Environment.QSDEV:
          url = url.Replace("login.idportal.example/", "iddev2.qsportal.example/");
          break;
      }
      Log("Modify602IDUrl({0}) -> {1}", original, url);
      return url;
    }

    /// <summary>
    /// Replaces the first "ws." substring match, even inside a longer host name. Example:
    /// QWSInternal in Preproduction turns the "qws." host into "qwspre.". Production and QTSP stay
    /// unchanged, and cert authentication is ignored.
    /// </summary>
    private string ModifyQSUrl(string url)
    {
      string original = url;
      switch (_Environment)
      {
        case Environment.Preproduction:
        case Environment.QSPRE:
          url = url.Replace("ws.", "wspre.");
          break;
        case Environment.QSTEST:
          url = url.Replace("ws.", "wstest.");
          break;
        case Environment.Development:
        case Environment.QSDEV:
          url = url.Replace("ws.", "wsdev2.");
          break;
      }
      Log("ModifyQSUrl({0}) -> {1}", original, url);
      return url;
    }

    #endregion

    #region Base adresses

    public string BaseUrl
    {
      get
      {
        return ModifyUrl("https://www.tsaportal.example");
      }
    }

    public string SdarWS
    {
      get
      {
        return ModifyUrl("https://www.tsaportal.example/sdar-ws41/SdarWs");
      }
    }

    public string SdarOps
    {
      get
      {
        return ModifyUrl("https://www.tsaportal.example/sdar-ws41/SdarOps");
      }
    }

    /// <summary>
    /// A non-empty HSM_WS_URL setting is returned verbatim. Otherwise the host comes from the
    /// environment switch, where Production and QTSP fall to the default; no Modify method or cert
    /// rewrite is involved.
    /// </summary>
    public string RSWS
    {
      get
      {
        string result = Configuration.GetString("HSM_WS_URL", "", true);
        if (result != "")
        {
          Log(Utils.LogLevels.Info, "RSWS URL (set in configuration): {0}", result);
          return result;
        }

        switch (_Environment)
        {
          case Environment.Preproduction:
          case Environment.QSPRE:
            result = "https://rsmpre.signcloud.example/default.asmx";
            break;
          case Environment.QSTEST:
            result = "https://rsminttest.signcloud.example/default.asmx";
            break;
          case Environment.Development:
          case Environment.QSDEV:
            result = "https://rsmdev2.signcloud.example/default.asmx";
            break;
          default:
            result = "https://rsmint.signcloud.example/default.asmx";
            break;
        }
        Log(Utils.LogLevels.Info, "RSWS URL: {0}", result);
        return result;
      }
    }
    public string QWSInternal
    {
      get
      {
        return ModifyQSUrl("https://qws.signcloud.example/internal/Internal.asmx");
      }
    }

    /// <summary>
    /// A setting starting with "http" (which includes "https") is returned as is, bypassing the
    /// environment and cert rewrites. Anything else is treated as a path on the template host and
    /// routed to the portal family (bUseScustamp true). Example: the default "/tsa/ltd_get_elc_key"
    /// in Preproduction lands on the pre portal host.
    /// </summary>
    public string GetCertificate
    {
      get
      {
        string tmp = Configuration.GetString("GetELCKey", "/tsa/ltd_get_elc_key");
        return tmp.StartsWith("http") ? tmp : ModifyUrl("https://www.tsaportal.example" + tmp, true);
      }
    }

    /// <summary>
    /// Same override rule as GetCertificate, but relative paths go to the cloud host family.
    /// </summary>
    public string AccountInfo
    {
      get
      {
        string tmp = Configuration.GetString("GetInfoAcc", "/tsa/info_acc");
        return tmp.StartsWith("http") ? tmp : ModifyUrl("https://www.tsaportal.example" + tmp);
      }
    }

    /// <summary>
    /// Like RSWS: a configured value wins, otherwise an environment switch with Production and QTSP
    /// in the default; never rewritten for cert authentication.
    /// </summary>
    public string SofaLogin
    {
      get
      {
        string result = Configuration.GetString("SofaLogin", "");
        if (result != "")
        {
          Log(Utils.LogLevels.Info, "SofaLogin URL (set in configuration): {0}", result);
          return result;
        }

        switch (_Environment)
        {
          case Environment.Preproduction:
          case Environment.QSPRE:
            result = "https://presofalogin.qsportal.example";
            break;
          case Environment.QSTEST:
            result = "https://testsofalogin.qsportal.example";
            break;
          case Environment.Development:
          case Environment.QSDEV:
            result = "https://devsofalogin.qsportal.example";
            break;
          default:
            result = "https://sofalogin.qsportal.example";
            break;
        }
        Log(Utils.LogLevels.Info, "SofaLogin URL: {0}", result);
        return result;
      }
    }
    /// <summary>
    /// The timestamp URLs share the override rule of GetCertificate; the plain and
    /// ForConversion/ForSigner variants use the cloud family.
    /// </summary>
    public string GetTimeStamp
    {
      get
      {
        string tmp = Configuration.GetString("GetTimeStamp", "/tsa/req");
        return tmp.StartsWith("http") ? tmp : ModifyUrl("https://www.tsaportal.example" + tmp);
      }
    }

    public string GetTimeStampForConversion
    {
      get
      {
        string tmp = Configuration.GetString("GetTimeStampForConversion", "/tsa/qsreq_timestamp");
        return tmp.StartsWith("http") ? tmp : ModifyUrl("https://www.tsaportal.example" + tmp);
      }
    }

    /// <summary>
    /// The FromSecustamp variants pass true and so target the portal family; both default to the
    /// same "/tsa/req_signer_timestamp" path.
    /// </summary>
    public string GetTimeStampForConversionFromSecustamp
    {
      get
      {
        string tmp = Configuration.GetString("GetTimeStampForConversionFromSecustamp", "/tsa/req_signer_timestamp");
        return tmp.StartsWith("http") ? tmp : ModifyUrl("https://www.tsaportal.example" + tmp, true);
      }
    }

    public string GetTimeStampForSigner
    {
      get
      {
        string tmp = Configuration.GetString("GetTimeStampForSigner", "/tsa/qsreq_signer_timestamp");
        return tmp.StartsWith("http") ? tmp : ModifyUrl("https://www.tsaportal.example" + tmp);
      }
    }

    public string GetTimeStampForSignerFromSecustamp
    {
      get
      {
        string tmp = Configuration.GetString("GetTimeStampForSignerFromSecustamp", "/tsa/req_signer_timestamp");
        return tmp.StartsWith("http") ? tmp : ModifyUrl("https://www.tsaportal.example" + tmp, true);
      }
    }

    /// <summary>
    /// Identity-portal URLs go only through Modify602IDUrl, so CertAuthentication never changes
    /// them.
    /// </summary>
    public string Id602
    {
      get
      {
        return Modify602IDUrl("https://login.idportal.example/");
      }
    }

    public string Login602
    {
      get
      {
        return Modify602IDUrl("https://login.idportal.example/External602Login");
      }
    }

    public string Login602Admin
    {
      get
      {
        return Modify602IDUrl("https://login.idportal.example/UserSettings/Manage");
      }
    }

    #endregion

    #region Verify user

    /// <summary>
    /// A missing element reads as "", which lets the status checks treat an absent status as a
    /// failure.
    /// </summary>
    private string GetXmlString(XmlNode node)
    {
      return node == null ? "" : node.InnerText;
    }

    /// <summary>
    /// SecurityElement.Escape replaces &amp;, &lt;, &gt;, quotes and apostrophes, so caller text
    /// cannot break the XML template; null becomes "".
    /// </summary>
    private static string XmlText(string value)
    {
      return value == null ? "" : System.Security.SecurityElement.Escape(value);
    }

    /// <summary>
    /// Posts the token query with the login certificate, then requires the root to carry a status
    /// of "OK" and a user element. After that it calls VerifyUser for the returned LOGIN. That call
    /// runs Info.Clear() on result and refills it from the account lookup, so the returned fields
    /// come from the second query. A malformed response makes LoadXml throw before any check.
    /// </summary>
    public UserInfo VerifyUserToken(X509Certificate2 SecustampLoginCert, string AToken, string Language, string ClientIPAddress)
    {
      Log(Utils.LogLevels.Info, "Veryfying AuthToken...");
      string url = ModifyUrl("https://www.tsaportal.example/tsa/ps?action=atoken_query");
      string request = string.Format(SSORequestTemplate, XmlText(Language), XmlText(ClientIPAddress), XmlText(AToken));
      string responseStr = Utils.QueryUrl(url, SecustampLoginCert, "POST", request, null);

      Logger.Trace("Response: {0}", responseStr.Replace('\r', ' ').Replace('\n', ' '));
      Log(Utils.LogLevels.Trace, "Parsing response...");
      UserInfo result = new UserInfo();
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(responseStr);
      XmlNode root = doc.DocumentElement;
      if (root != null)
      {
        Log("Root element found: {0}", root.Name);
        string status = GetXmlString(root["status"]);
        string statusMessage = GetXmlString(root["statusMessage"]);
        // A missing status element yields "", so it fails here and the exception carries the
        // (possibly empty) statusMessage.
        if (status != "OK")
        {
          string msg = "Unexpected token verify response: " + statusMessage;
          Log(Utils.LogLevels.Warning, msg);
          throw new Exception(msg);
        }
        else
        {
          XmlNode user = root["user"];
          if (user != null)
          {
            Log(Utils.LogLevels.Info, "User element found: {0}", user.Name);
            result.login = GetXmlString(user["LOGIN"]);
            result.email = GetXmlString(user["EMAIL"]);
            result.id = GetXmlString(user["ID_USER"]);

            VerifyUser(SecustampLoginCert, result.login, false, Language, ClientIPAddress, ref result);
          }
          else
          {
            Log(Utils.LogLevels.Warning, "Unexpected token verify response!");
            throw new Exception("Unexpected token verify response");
          }
        }
      }
      else
      {
        Log(Utils.LogLevels.Warning, "Unexpected token verify response!");
        throw new Exception("Unexpected token verify response");
      }
      Log(Utils.LogLevels.Info, "UserInfo: id = '{0}', login = '{1}', email = '{2}', roles = '{3}'", result.id, result.login, result.email, result.UserRoles);
      return result;
    }

    /// <summary>
    /// Newtonsoft serializes public fields by name, so the body is sent as {"oid":...,"tid":...}.
    /// </summary>
    protected class OAuthAccountInfoModel
    {
      public string oid;
      public string tid;
    }

    /// <summary>
    /// Posts the object and tenant ids as JSON to SofaLogin + "/info_oauth", using credentials from
    /// configuration. userInfo is not cleared first, so roles added by FillUserInfoJson join any
    /// already present. An empty response throws UnauthorizedAccessException.
    /// </summary>
    public void VerifyUserOAuth2(string objectId, string tenantId, ref UserInfo userInfo)
    {
      Log(Utils.LogLevels.Info, "VerifyUserOAuth2() - Veryfying OAuth2 claims...");

      string SofaLoginUser = Configuration.GetString("SOFALoginUser", "", true, true);
      string SofaLoginPass = Configuration.GetString("SOFALoginPass", "", true, true);
      string body = Newtonsoft.Json.JsonConvert.SerializeObject(new OAuthAccountInfoModel() { oid = objectId, tid = tenantId });
      Utils.HttpWebRequestParams requestParams = new Utils.HttpWebRequestParams();
      requestParams.ContentType = "application/json";
      string response = Utils.QueryUrl(SofaLogin + "/info_oauth", SofaLoginUser, SofaLoginPass, "POST", body, requestParams);
      FillUserInfoJson(response, ref userInfo);

      Log(Utils.LogLevels.Info, "VerifyUserOAuth2() - UserInfo: id = '{0}', login = '{1}', email = '{2}', roles = '{3}'", userInfo.id, userInfo.login, userInfo.email, userInfo.UserRoles);
    }

    /// <summary>
    /// Returns the root element only when its status is "OK"; otherwise it throws. Callers then
    /// read the user and account_info children from the returned root.
    /// </summary>
    private XmlNode VerifyGetUserInfoResponse(string Response)
    {
      Log("Verifying GetUserInfo response...");
      XmlDocument doc = new XmlDocument();
      doc.LoadXml(Response);
      XmlNode root = doc.DocumentElement;
      if (root != null)
      {
        Log("Root element found: {0}", root.Name);
        string status = GetXmlString(root["status"]);
        string statusMessage = GetXmlString(root["statusMessage"]);
        if (status != "OK")
        {
          string msg = "Unexpected GetUserInfo response: " + statusMessage;
          Log(Utils.LogLevels.Warning, msg);
          throw new Exception(msg);
        }
      }
      else
      {
        Log(Utils.LogLevels.Warning, "Unexpected GetUserInfo response!");
        throw new Exception("Unexpected GetUserInfo response");
      }
      // Guards against a missing user element so the log line cannot throw.
      Log(Utils.LogLevels.Info, "Returning GetUserInfo response for '{0}'", XmlUtils.GetStringValue(root["user"] != null ? root["user"]["LOGIN"] : null, ""));
      return root;
    }

    /// <summary>
    /// Arguments map to {0} true, {1} language, {2} IP, {3} login or user id, and {4} an empty
    /// certificate.
    /// </summary>
    public XmlNode GetUserInfo(X509Certificate2 SecustampLoginCert, string Login, bool VerifyUserID, string Language, string ClientIPAddress)
    {
      Log(Utils.LogLevels.Info, "Get user/account info for {0}...", Login);
      string url = ModifyUrl("https://www.tsaportal.example/tsa/ps?action=get");
      string request = string.Format(VerifyUserID ? GetUserIDInfoRequestTemplate : GetUserInfoRequestTemplate, true, XmlText(Language), XmlText(ClientIPAddress), XmlText(Login), "");
      string response = Utils.QueryUrl(url, SecustampLoginCert, "POST", request, null);
      return VerifyGetUserInfoResponse(response);

    }

    public XmlNode GetUserInfo(X509Certificate2 SecustampLoginCert, byte[] ClientCertData, string Language, string ClientIPAddress)
    {
      Log(Utils.LogLevels.Info, "Get user/account info for X509 cert '{0}'...", Utils.LogCert(ClientCertData));
      string url = ModifyUrl("https://www.tsaportal.example/tsa/ps?action=get");
      // Here LOGIN is left empty and the certificate is sent as Base64, whose characters need no
      // XML escaping.
      string request = string.Format(GetUserInfoRequestTemplate, true, XmlText(Language), XmlText(ClientIPAddress), "", Convert.ToBase64String(ClientCertData));
      string response = Utils.QueryUrl(url, SecustampLoginCert, "POST", request, null);
      return VerifyGetUserInfoResponse(response);
    }

    /// <summary>
    /// Marks the user as a Secustamp user and copies the user fields. A non-empty GUID_USER also
    /// marks a Sofa user. Each child of account_info/roles adds a role with an optional valid_to
    /// date. The description joins first and last name and then trims it: a missing first name
    /// turns " Smith" into "Smith", and both missing give "". A null node only logs and changes
    /// nothing.
    /// </summary>
    private void FillUserInfo(XmlNode node, ref UserInfo Info)
    {
      if (node != null)
      {
        Log("GetUserInfo OK");

        Info.IsSecustampUser = true;

        Info.AccInfo_user = node["user"];
        if (Info.AccInfo_user != null)
        {
          Log("user node found");

          Info.login = XmlUtils.GetStringValue(Info.AccInfo_user["LOGIN"], "");
          Info.email = XmlUtils.GetStringValue(Info.AccInfo_user["EMAIL"], "");
          Info.id = XmlUtils.GetStringValue(Info.AccInfo_user["ID_USER"], "");
          Info.description = XmlUtils.GetStringValue(Info.AccInfo_user["FIRST_NAME"], "") + " " + XmlUtils.GetStringValue(Info.AccInfo_user["LAST_NAME"], "");
          Info.description = Info.description.Trim();
          Info.id_master_user = XmlUtils.GetStringValue(Info.AccInfo_user["ID_MASTER_USER"], "");

          Info.SofaGUID = XmlUtils.GetStringValue(Info.AccInfo_user["GUID_USER"], "");
          if (Info.SofaGUID != "")
          {
            Info.IsSofaUser = true;
          }
        }
        else
        {
          Log("user node NOT found");
        }

        Info.AccInfo_account = node["account_info"];
        if (Info.AccInfo_account != null)
        {
          Log("account_info node found");

          XmlNode roles = Info.AccInfo_account["roles"];
          if (roles != null)
          {
            foreach (XmlNode role in roles.ChildNodes)
            {
              string name = XmlUtils.GetStringValue(role["role_name"], "");
              DateTime? validTo = XmlUtils.GetDateTime2(role["valid_to"], null);
              Info.AddRole(name, validTo);
            }
          }
          else
          {
            Log(Utils.LogLevels.Warning, "roles node NOT found");
          }
        }
        else
        {
          Log(Utils.LogLevels.Warning, "account_info node NOT found");
        }
      }
      else
      {
        Log(Utils.LogLevels.Warning, "GetUserInfo failed -> AccInfo_user and AccInfo_account set to null");
      }
    }

    /// <summary>
    /// Parses newline-separated name=value lines through ParseParam; unknown names are skipped.
    /// Roles are lowercased, and id_user goes to SecuStampID rather than id. Example: a line
    /// role="Admin" followed by \r adds the role "admin". Null or empty input leaves info
    /// untouched, even IsSecustampUser.
    /// </summary>
    public static void FillUserInfo(string info_acc, ref UserInfo info)
    {
      if (!String.IsNullOrEmpty(info_acc))
      {
        Utils.Log(Utils.LogLevels.Trace, "FillUserInfo - START");
        info.IsSecustampUser = true;
        foreach (string line in info_acc.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
          string name, value;
          ParseParam(line, out name, out value);

          switch (name)
          {
            case "email": info.email = value; break;
            case "login": info.login = value; break;
            case "id_user":
              info.SecuStampID = value;
              break;
            case "role":
              info.AddRole(value.ToLower());
              break;
            case "id_master_user":
              info.id_master_user = value;
              break;
            case "guid_user":
              info.SofaGUID = value;
              info.IsSofaUser = !String.IsNullOrEmpty(value);
              break;
          }
        }
        Utils.Log(Utils.LogLevels.Trace, "FillUserInfo - END (login: {0}, IsSofaUser: {1}, SecuStampID: {2}, SofaGUID: {3}, id_master_user: {4}, roles: {5})", info.login, info.IsSofaUser, info.SecuStampID, info.SofaGUID, info.id_master_user, info.UserRoles);
      }
    }

    /// <summary>
    /// JSON keys map to these fields by name; lansaTroSdkUrl and technicalAccountLogin are read but
    /// not copied into UserInfo.
    /// </summary>
    protected class SofaUserInfo
    {
      public string userAccountId;
      public string userAccountEmail;
      public string[] userAccountRoles;
      public string lansaTroSdkUrl;
      public string technicalAccountId;
      public string technicalAccountLogin;
      public string companyIdent;
    }

    /// <summary>
    /// Unlike the line parser, an empty response throws UnauthorizedAccessException. login and
    /// email both take userAccountEmail, and roles are added with their case unchanged.
    /// </summary>
    public static void FillUserInfoJson(string info_acc, ref UserInfo info)
    {
      if (!String.IsNullOrEmpty(info_acc))
      {
        Utils.Log(Utils.LogLevels.Trace, "FillUserInfoJson - START");
        Utils.Log(Utils.LogLevels.Trace, "Parsing JSON: {0}", info_acc);

        SofaUserInfo userInfo = (SofaUserInfo)Newtonsoft.Json.JsonConvert.DeserializeObject(info_acc, typeof(SofaUserInfo));

        info.IsSofaUser = true;
        info.SofaGUID = userInfo.userAccountId;
        info.login = userInfo.userAccountEmail;
        info.email = userInfo.userAccountEmail;
        info.id_master_user = userInfo.technicalAccountId;
        info.id_organisation = userInfo.companyIdent;
        if (userInfo.userAccountRoles != null)
          foreach (string r in userInfo.userAccountRoles)
            info.AddRole(r);

        Utils.Log(Utils.LogLevels.Trace, "UserInfo: {0}", info.ToString());
        Utils.Log(Utils.LogLevels.Trace, "FillUserInfoJson - END (login: {0}, SofaGUID: {1}, id_master_user: {2}, SofaOrganisationGUID: {3}, roles: {4})", info.login, info.id, info.id_master_user, info.id_organisation, info.UserRoles);
      }
      else
      {
        throw new System.UnauthorizedAccessException("Empty UserInfo");
      }
    }

    /// <summary>
    /// Info is cleared before the query, so if GetUserInfo throws, the caller is left with a
    /// cleared UserInfo.
    /// </summary>
    public void VerifyUser(X509Certificate2 SecustampLoginCert, string Login, bool VerifyUserID, string Language, string ClientIPAddress, ref UserInfo Info)
    {
      Info.Clear();

      XmlNode node = GetUserInfo(SecustampLoginCert, Login, VerifyUserID, Language, ClientIPAddress);
      FillUserInfo(node, ref Info);
    }

    public void VerifyUser(X509Certificate2 SecustampLoginCert, byte[] ClientCertData, string Language, string ClientIPAddress, ref UserInfo Info)
    {
      Info.Clear();

      XmlNode node = GetUserInfo(SecustampLoginCert, ClientCertData, Language, ClientIPAddress);
      FillUserInfo(node, ref Info);
    }

    /// <summary>
    /// Splits at the first '='. A line without '=' becomes a name with value "". Only quotes, CR
    /// and LF are trimmed from the ends of the value, not spaces. Example: "a=b=c" gives name "a"
    /// and value "b=c".
    /// </summary>
    private static void ParseParam(string Param, out string Name, out string Value)
    {
      int pos = Param.IndexOf('=');
      Name = pos >= 0 ? Param.Substring(0, pos) : Param;
      Value = pos >= 0 && pos < Param.Length ? Param.Substring(pos + 1).Trim(new char[] { '"', '\r', '\n' }) : "";
    }

    /// <summary>
    /// Queries AccountInfo with the certificate and parses the line format; Info is not cleared
    /// beforehand.
    /// </summary>
    public void VerifyUser(X509Certificate2 SecustampLoginCert, ref UserInfo Info)
    {
      string result;

      string url = AccountInfo;

      result = Utils.QueryUrl(url, SecustampLoginCert, "GET", "", null);

      FillUserInfo(result, ref Info);
    }

    /// <summary>
    /// Caches the VerifyUsersInSofa setting: null means not read yet, and "" means unset, which the
    /// property reports as null.
    /// </summary>
    private string _UseSofaLogin = null;
    public bool? UseSofaLogin
    {
      get
      {
        if (_UseSofaLogin == null)
        {
          _UseSofaLogin = Configuration.GetString("VerifyUsersInSofa", "");
        }

        // Only "true", in any letter case, counts as true. Example: "TRUE" gives true, while "yes"
        // gives false.
        return (_UseSofaLogin == "") ?
          null : _UseSofaLogin.ToLower() == "true";
      }
      set
      {
        // Setting null stores "", so the getter returns null without reading the configuration
        // again.
        _UseSofaLogin = value == null ? "" : value.ToString().ToLower();
      }
    }

    /// <summary>
    /// The idUserSpace query value takes precedence over the X-UserSpace header. A present value
    /// other than "1" becomes "0", for example "2" becomes "0". With neither source, or a null
    /// context, the result is "".
    /// </summary>
    public static string GetUserSpace(System.Web.HttpContext context)
    {
      string userSpace = "";
      string tmp;
      tmp = context?.Request?.QueryString["idUserSpace"];
      if (tmp != null)
      {
        Utils.Log(Utils.LogLevels.Info, "idUserSpace = {0}", Utils.LogStr(tmp));
        userSpace = tmp == "1" ? "1" : "0";
      }
      else
      {
        tmp = context?.Request?.Headers["X-UserSpace"];
        if (tmp != null)
        {
          Utils.Log(Utils.LogLevels.Info, "X-UserSpace = {0}", Utils.LogStr(tmp));
          userSpace = tmp == "1" ? "1" : "0";
        }
      }
      return userSpace;
    }

    /// <summary>
    /// In ProviderMode the request's user space decides, and only "1" selects Sofa. Otherwise
    /// UseSofaLogin decides, and VerifyUsers with no setting throws. In that mode userSpace is
    /// fixed at "0", so the account URL always gets idUserSpace=0. Example: ".../tsa/info_acc"
    /// becomes ".../tsa/info_acc?idUserSpace=0". Info is not cleared here.
    /// </summary>
    public void VerifyUser(System.Web.HttpContext context, string Username, string Password, bool VerifyUsers, ref UserInfo Info)
    {
      bool useSofaLogin = false;
      string userSpace = "";
      if (Configuration.GetBool("ProviderMode", false))
      {
        userSpace = GetUserSpace(context);
        useSofaLogin = userSpace == "1";
      }
      else
      {
        if (VerifyUsers)
        {
          if (UseSofaLogin == null) throw new UnauthorizedAccessException("Identity provider not set, use VerifyUsersInSofa configuration.");
        }
        useSofaLogin = UseSofaLogin?? false;
        userSpace = "0";
      }
      Log("Verifying {0}/{1} on {2}...", Username, Utils.LogPassword(Password, false), useSofaLogin ? SofaLogin : AccountInfo);

      if (useSofaLogin)
      {
        string response = Utils.QueryUrl(SofaLogin + "/info_acc", Username, Password, "GET", "", null);
        FillUserInfoJson(response, ref Info);
      }
      else
      {
        string url = AccountInfo;
        if (userSpace != "")
        {
          // The account branch sees only "0" or "" (a "1" already chose Sofa); "" adds no
          // parameter.
          url = url + (url.Contains("?") ? "&" : "?") + "idUserSpace=" + userSpace;
        }
        string response = Utils.QueryUrl(url, Username, Password, "GET", "", null);
        FillUserInfo(response, ref Info);
      }
    }

    /// <summary>
    /// Returns the raw authenticate response without parsing or a status check; the password is
    /// escaped with XmlText like the other values.
    /// </summary>
    public string VerifyUser(X509Certificate2 SecustampLoginCert, string User, string Password, string Language, string ClientIPAddress)
    {
      string result;

      string url = ModifyUrl("https://www.tsaportal.example/tsa/ps?action=authenticate");
      string request = string.Format(AuthRequestTemplate, XmlText(Language), XmlText(ClientIPAddress), XmlText(User), XmlText(Password));
      result = Utils.QueryUrl(url, SecustampLoginCert, "POST", request, null);
      Log("Response: {0}", result.Replace('\r', ' ').Replace('\n', ' '));
      return result;
    }
    #endregion
  }
}
