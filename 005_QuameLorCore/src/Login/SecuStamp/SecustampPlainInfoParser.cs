/*
 * Builds user, role, permission and subscription data from a plain-text HTTP response made of
 * newline-separated lines, each holding a key and a value separated by a tab. The constructor does
 * all the parsing in one pass and fills the private fields and the state it shares with the base
 * parser. The query methods then read those fields. GetSignerSubscription works out the
 * subscription mode once from the two stored day strings and caches it for later calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using QuameLor.Core.Properties;
using QuameLor.Core.Login.SecuStamp;
using System.Net;
using QuameLor.Core.EpodSecuXML;
using QuameLor.Core.Login;
using SecureBlackbox.X509;
using System.Web.Util;
using SecureBlackbox;
using SecureBlackbox.ZIP;
using SecureBlackbox.Compression;
using SecureBlackbox.Base;
using QuameLor.Core.Logging;

namespace QuameLor.Core.Login.SecuStamp
{
  /// <summary>
  /// New Secustamp info parser; plain text format
  /// </summary>
  public class SecustampPlainInfoParser : SecustampInfoParser
  {
    public enum SignerSubscriptionMode
    {
      NOTPAID = 0,
      VALID,
      EXPIRING,
      EXPIRED,
      TRIAL,
      EXPIRING_TRIAL,
      EXPIRED_TRIAL,
      UPM_Signer_ADVANCED
    };

    /// <summary>
    /// Day limits used by the subscription calculation. A count at or below the limit counts as
    /// expiring, and a negative count counts as expired.
    /// </summary>
    public const int SUBSCRIPTION_EXPIRING_THRESHOLD = 30;
    public const int SUBSCRIPTION_TRIAL_EXPIRING_THRESHOLD = 7;
    public const int SUBSCRIPTION_UNDEFINED_DAYS = -99999;

    /// <summary>
    /// Raw text kept as received. It is only converted to a number when the subscription is
    /// calculated or the day getters are called.
    /// </summary>
    string SignerSubscriptionDays = null;
    string SignerSubscriptionTrialDays = null;
    Dictionary<string, string> Permissions = null;

    /// <summary>
    /// Cache flag for GetSignerSubscription. The response fields do not change after construction,
    /// so one calculation per instance is enough.
    /// </summary>
    bool IsSignerSubscriptionCalculated = false;
    SignerSubscriptionMode SignerSubscriptionCalculated;

    /// <summary>
    /// URL for download of the LansaTro SDK
    /// </summary>
    private string mLansaTroSDKUrl = null;

    private List<string> mRoles = null;
    public string LansaTroSDKUrl
    {
      get { return mLansaTroSDKUrl; }
      private set { mLansaTroSDKUrl = value; }
    }
    public List<string> Roles
    {
      get { return mRoles; }
      private set { mRoles = value; }
    }

    private int mSignerInaccessibilityReasonCode = 0;
    /// <summary>
    /// Code of the signer inaccessibility reason
    /// </summary>
    public int SignerInaccessibilityReasonCode
    {
      get { return mSignerInaccessibilityReasonCode; }
    }

    private string mSignerInaccessibilityReason = null;
    /// <summary>
    /// Descriptive reason of the signer inaccessibility
    /// </summary>
    public string SignerInaccessibilityReason
    {
      get { return mSignerInaccessibilityReason; }
      private set { mSignerInaccessibilityReason = value; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="response">HttpWebResponse object carrying the response</param>
    public SecustampPlainInfoParser(HttpWebResponse response)
    {
      Logger.Log("SecustampPlainInfoParser - Start of constructor", Logger.Verbosity.DEFAULT);
      Logger.Indent();
      try
      {
        Util.CheckInitialized();
        // Each line is split on a tab. Field 0 is the key and field 1 is the value, and any
        // further fields are ignored.
        string sDelimiterKeyValue = "\t";
        string[] split = new string[] { sDelimiterKeyValue };
        string[] csKeyValue = null;
        string sKey = null;
        string sValue = null;
        // Everything is reset before parsing, so keys missing from the response leave these
        // defaults in place. Permissions stays null unless at least one permission line appears.
        Roles = new List<string>();
        Permissions = null;
        SignerInaccessibilityReason = null;
        mSignerInaccessibilityReasonCode = 0;
        LansaTroSDKUrl = null;
        // A null response or an empty body throws after the finally block has unindented the log.
        // Callers get an exception instead of a half-filled object.
        if (response == null)
        {
          Logger.Log("SecustampPlainInfoParser - response null", Logger.Verbosity.DEFAULT);
          throw new SecustampParserException(Resources.Error_Login_NullResponse);
        }

        string strResponse = Util.GetHttpWebResponseText(response);

        if (string.IsNullOrEmpty(strResponse))
        {
          Logger.Log("SecustampPlainInfoParser - Empty response", Logger.Verbosity.DEFAULT);
          throw new SecustampParserException(Resources.Error_Login_EmptyResponse);
        }
        Logger.DebugLog("SecustampPlainInfoParser - Response follows:");
        Logger.DebugLog(strResponse.Replace("\n", ""));
        // Empty lines are dropped. A line with no tab yields fewer than two fields and is skipped
        // further down.
        string[] response_parts = strResponse.Split(new string[] { "\n" },
          StringSplitOptions.RemoveEmptyEntries);
        if (response_parts == null)
        {
          Logger.Log("SecustampPlainInfoParser - No delimiters found in response",
            Logger.Verbosity.DEFAULT);
          throw new SecustampParserException(Resources.Error_Login_ProcessResponse);
        }
        for (int i = 0; i < response_parts.Length; i++)
        {
          // The try/catch is per line, so an error on one line is logged and parsing goes on with
          // the next.
          try
          {

            csKeyValue = response_parts[i].Split(split, System.StringSplitOptions.None);
            if (csKeyValue == null || csKeyValue.Length < 2)
            {
              continue;
            }
            sKey = csKeyValue[0];
            // Keys are matched case-insensitively. When a key appears more than once, scalar
            // fields keep the last value, while roles accumulate.
            if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.FIRSTNAME,
              StringComparison.OrdinalIgnoreCase))
            {
              mFirstName = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.LASTNAME,
              StringComparison.OrdinalIgnoreCase))
            {
              mLastName = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.ADDRESS,
              StringComparison.OrdinalIgnoreCase))
            {
              mAddress = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.TS_COUNT,
              StringComparison.OrdinalIgnoreCase))
            {
              // On a non-numeric value, TryParse writes 0, and the code then replaces it with
              // -999999 to mark the count as unparsable.
              if (!int.TryParse(csKeyValue[1], out mTSCount))
              {
                mTSCount = -999999;
              }
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.ST_COUNT,
              StringComparison.OrdinalIgnoreCase))
            {
              if (!int.TryParse(csKeyValue[1], out mSTCount))
              {
                mSTCount = -999999;
              }
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.ROLES_ITEM,
              StringComparison.OrdinalIgnoreCase))
            {
              // Every role line is appended, including duplicates. HasRole and GetQSPlan search
              // this list.
              Roles.Add(csKeyValue[1]);
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.PERMISSIONS_ITEM,
              StringComparison.OrdinalIgnoreCase))
            {
              if (Permissions == null)
              {
                Permissions = new Dictionary<string, string>();
              }
              string sPermission = csKeyValue[1];
              if (sPermission != null)
              {
                // The value must contain '=' after at least one character, otherwise it is
                // ignored. For example "A=5" gives key "A" and value "5", while "A=" gives key "A"
                // and value "=". A repeated key makes Dictionary.Add throw, and that line is
                // logged and skipped.
                int iPosEqual = sPermission.IndexOf("=");
                if (iPosEqual > 0)
                {
                  Permissions.Add(
                    sPermission.Substring(0, iPosEqual),
                    sPermission.Substring((iPosEqual == (sPermission.Length - 1)) ? iPosEqual : (iPosEqual + 1)));
                }
              }
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.USER_ID,
              StringComparison.OrdinalIgnoreCase))
            {
              // TryParse writes 0 to the field when the value is not a valid long.
              bool _bParsingSucceeded = long.TryParse(csKeyValue[1], out mIDUser);
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.MASTER_UID,
              StringComparison.OrdinalIgnoreCase))
            {
              mIsMaster = string.IsNullOrEmpty(csKeyValue[1]);
              bool _bParsingSucceeded = int.TryParse(csKeyValue[1], out mMasterUserID);
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.LOGIN,
              StringComparison.OrdinalIgnoreCase))
            {
              mLogin = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.EMAIL,
              StringComparison.OrdinalIgnoreCase))
            {
              mEmail = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.SIGNER_INACC_REASON_ID,
              StringComparison.OrdinalIgnoreCase))
            {
              // A non-numeric reason id leaves the code at 0, the same value as the reset default.
              bool _bParsingSucceeded = int.TryParse(csKeyValue[1], out mSignerInaccessibilityReasonCode);
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.SIGNER_INACC_REASON,
              StringComparison.OrdinalIgnoreCase))
            {
              SignerInaccessibilityReason = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.SIGNER_SUBSCRIPTION_DAYS, StringComparison.OrdinalIgnoreCase))
            {
              Logger.Log("GetSignerUID SIGNER_SUBSCRIPTION_DAYS: " + csKeyValue[1], Logger.Verbosity.DEFAULT);
              SignerSubscriptionDays = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.SIGNER_SUBSCRIPTION_TRIAL_DAYS, StringComparison.OrdinalIgnoreCase))
            {
              Logger.Log("GetSignerUID SIGNER_SUBSCRIPTION_TRIAL_DAYS: " + csKeyValue[1], Logger.Verbosity.DEFAULT);
              SignerSubscriptionTrialDays = csKeyValue[1];
            }
            else if (sKey.Equals(SecustampPlainInfo_GetResponse_Keys.LANSATRO_SDK,
              StringComparison.OrdinalIgnoreCase))
            {
              LansaTroSDKUrl = csKeyValue[1];
            }
          }
          catch (Exception e)
          {
            Logger.Log("GetSignerUID: error parsing " + response_parts[i] + " | "
              + e.Message, Logger.Verbosity.DEFAULT);
          }
        }
      }
      finally
      {
        Logger.Unindent();
        Logger.Log("SecustampPlainInfoParser - End of constructor",
          Logger.Verbosity.DEFAULT);
      }
    }

    /// <summary>
    /// Exact, case-sensitive match against the role lines collected by the constructor.
    /// </summary>
    public bool HasRole(string role)
    {
      if ((Roles != null) && (role != null))
        return Roles.Contains(role);
      else
        return false;
    }
    /// <summary>
    /// Looks up the value part of a permission line by its key. It returns null when the role is
    /// empty, when no permission lines were parsed, or when the key is absent.
    /// </summary>
    public string GetRoleValidityStr(string role)
    {
      string res = null;

      if (!string.IsNullOrEmpty(role))
      {
        if (Permissions != null)
        {
          try
          {
            Permissions.TryGetValue(role, out res);
          }
          catch (Exception) { }
        }
      }
      return res;
    }
    /// <summary>
    /// Takes the number after the last '-' in the first role that starts with the
    /// qualified-timestamp code, so a role ending in "-3" gives 3. If the text after the dash is
    /// not numeric, TryParse sets 0 and the loop still stops. It returns -1 only when no matching
    /// role with a dash is found.
    /// </summary>
    public int GetQSPlan()
    {
      int qsPlan = -1;

      if (Roles != null)
      {
        foreach (string role in Roles)
        {
          try
          {
            if (role.StartsWith(RoleCodes.QUALIFIED_TIMESTAMPS, StringComparison.OrdinalIgnoreCase))
            {
              int nDashPos = role.LastIndexOf('-');
              if (nDashPos > 0)
              {
                int.TryParse(role.Substring(nDashPos + 1), out qsPlan);
                break;
              }
            }
          }
          catch (Exception) { }
        }
      }
      return qsPlan;
    }

    /// <summary>
    /// Trial days take priority. If the trial value parses, the result is EXPIRED_TRIAL when
    /// negative, EXPIRING_TRIAL at 7 or below (for example 5), and TRIAL otherwise (for example
    /// 10). When the trial value is missing or not numeric, int.Parse throws, that is swallowed,
    /// and the regular day count is used instead. If that also fails to parse, the result is
    /// NOTPAID.
    /// </summary>
    private SignerSubscriptionMode CalculateSignerSubscription()
    {
      // Trial days are only looked at when the regular days value is present and is not
      // "Unlimited".
      if (!string.IsNullOrEmpty(SignerSubscriptionDays))
      {
        if (!SignerSubscriptionDays.Equals("Unlimited", StringComparison.OrdinalIgnoreCase))
        {
          try
          {
            try
            {
              int subscriptionTrialDays = GetSignerSubscriptionTrialDays();
              if (subscriptionTrialDays < 0)
              {
                return SignerSubscriptionMode.EXPIRED_TRIAL;
              }
              if (subscriptionTrialDays <= SUBSCRIPTION_TRIAL_EXPIRING_THRESHOLD)
              {
                return SignerSubscriptionMode.EXPIRING_TRIAL;
              }
              else
              {
                return SignerSubscriptionMode.TRIAL;
              }
            }
            catch (Exception) { }
            int subscriptionDays = GetSignerSubscriptionDays();
            return ActualSignerSubscription(subscriptionDays);
          }
          catch (Exception)
          {
            Logger.Log("SecustampPlainInfoParser - invalid SignerSubscriptionDays: " + SignerSubscriptionDays, Logger.Verbosity.DEFAULT);
          }
        }
      }
      return SignerSubscriptionMode.NOTPAID;
    }

    public SignerSubscriptionMode GetSignerSubscription()
    {
      if (!IsSignerSubscriptionCalculated)
      {
        SignerSubscriptionCalculated = CalculateSignerSubscription();
        IsSignerSubscriptionCalculated = true;
      };
      return SignerSubscriptionCalculated;
    }

    /// <summary>
    /// A negative count gives EXPIRED. For example 30 gives EXPIRING and 31 gives VALID.
    /// </summary>
    private SignerSubscriptionMode ActualSignerSubscription(int days)
    {
      if (days < 0)
        return SignerSubscriptionMode.EXPIRED;
      else if (days <= SUBSCRIPTION_EXPIRING_THRESHOLD)
        return SignerSubscriptionMode.EXPIRING;
      else
        return SignerSubscriptionMode.VALID;
    }

    /// <summary>
    /// int.Parse throws on a null or non-numeric stored value, so callers of these public getters
    /// must expect an exception.
    /// </summary>
    public int GetSignerSubscriptionDays()
    {
      return int.Parse(SignerSubscriptionDays);
    }

    public int GetSignerSubscriptionTrialDays()
    {
      return int.Parse(SignerSubscriptionTrialDays);
    }

    /// <summary>
    /// EXPIRED_TRIAL is not counted as in trial.
    /// </summary>
    public bool IsSignerSubscriptionInTrial()
    {
      SignerSubscriptionMode mode = GetSignerSubscription();
      return (mode == SignerSubscriptionMode.TRIAL) || (mode == SignerSubscriptionMode.EXPIRING_TRIAL);
    }

  }
}
