/*
 * Reads login results from an XML response element and reports any failure through the public
 * Error field instead of throwing. The constructor resets state with Initialize. If a Result
 * element holds anything other than "OK", it stops with that error. It then requires a CERTIFICATE
 * element, which ParsePortalCert must accept through a Signer role, and finally reads optional
 * CurrentUser details. Any exception in this sequence sets Error to the unauthorized message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using QuameLor.Core.Properties;
using QuameLor.Core.Login.SecuStamp;
using QuameLor.Core.EpodSecuXML;
using QuameLor.Core.Login;
using SecureBlackbox.X509;
using System.Web.Util;
using SecureBlackbox;
using SecureBlackbox.ZIP;
using SecureBlackbox.Compression;
using SecureBlackbox.Base;

namespace QuameLor.Core.Login.SecuStamp
{
  [Obsolete]
  public class SecustampXMLInfoParser : SecustampInfoParser
  {

    /// <summary>
    /// Null means parsing succeeded. Otherwise it holds a message from resources, from the
    /// response, or from an exception.
    /// </summary>
    public string Error;
    public bool Enabled;
    public DateTime RegTS;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="getResponseNode">XMLElement carrying the parsed response</param>
    public SecustampXMLInfoParser(XmlElement getResponseNode)
        : base()
    {
      Logger.Log("SecustampXMLInfoParser - Start of constructor", Logger.Verbosity.DEFAULT);
      Util.CheckInitialized();
      try
      {
        Initialize();
        if (getResponseNode == null)
        {
          Logger.Log("SecustampXMLInfoParser - response null", Logger.Verbosity.DEFAULT);
          Error = Resources.Error_Login_Unauthorized;
          return;
        }

        // GetElementsByTagName searches all descendants, so the first match anywhere below the
        // node is used. A response with no Result element carries on to the certificate check.
        XmlNodeList xmlList = getResponseNode.GetElementsByTagName("Result");
        if (xmlList != null && (xmlList.Count > 0))
        {
          string _str = xmlList[0].InnerText;
          Logger.Log("SecustampXMLInfoParser - result: " + _str, Logger.Verbosity.DEFAULT);
          // The comparison is exact and case-sensitive. A Description element, when present,
          // replaces the Result text as the error.
          if (!_str.Equals("OK"))
          {
            xmlList = getResponseNode.GetElementsByTagName("Description");
            if (xmlList != null)
            {
              if (xmlList.Count > 0)
              {
                Logger.Log("SecustampXMLInfoParser - error: " + xmlList[0].InnerText,
                    Logger.Verbosity.DEFAULT);
                Error = xmlList[0].InnerText;
                return;
              }
            }
            Error = _str;
            return;
          }
        }
        xmlList = getResponseNode.GetElementsByTagName("CERTIFICATE");
        if (xmlList == null || xmlList.Count == 0)
        {
          Logger.Log("SecustampXMLInfoParser - CERTIFICATE tag not found",
              Logger.Verbosity.DEFAULT);
          Error = Resources.Error_Login_Unauthorized;
          return;
        }

        // When ParsePortalCert returns false, it has already set Error (or the role was missing),
        // so the user data is not read.
        if (!ParsePortalCert((XmlElement)xmlList[0]))
          return;

        xmlList = getResponseNode.GetElementsByTagName("CurrentUser");
        if (xmlList != null && xmlList.Count > 0)
        {
          ParseCurrentUserData((XmlElement)xmlList[0]);
        }
        else
        {
          Logger.Log("SecustampXMLInfoParser - no CurrentUserData node",
              Logger.Verbosity.DEFAULT);
        }
      }
      catch (System.Exception _e)
      {
        Logger.Log("SecustampXMLInfoParser - Error parsing \"getResponse\"" + _e.ToString(),
            Logger.Verbosity.DEFAULT);
        Error = Resources.Error_Login_Unauthorized;
      }
      finally
      {
        Logger.Log("SecustampXMLInfoParser - End of constructor", Logger.Verbosity.DEFAULT);
      }
    }

    /// <summary>
    /// Defaults that stay in place for any element missing from the response.
    /// SignerLicenseValidUntil starts at MaxValue, meaning no expiry was given.
    /// </summary>
    private void Initialize()
    {
      Error = null;
      mIDUser = -1L;
      mFirstName = mLastName = mAddress = "";
      Enabled = false;
      RegTS = DateTime.MinValue;
      SignerLicenseValidUntil = DateTime.MaxValue;
      mTSCount = 0;
      mIsMaster = false;
    }

    /// <summary>
    /// Extracts user attributes from the response
    /// </summary>
    /// <param name="portal_cert_node">XML element PortalCert</param>
    /// <returns></returns>
    private bool ParsePortalCert(XmlElement portal_cert_node)
    {
      bool bHasSignerRole = false;
      try
      {
        XmlNodeList xml_list = portal_cert_node.GetElementsByTagName("QTSPLAN");
        if (xml_list != null)
        {
          if (xml_list.Count > 0)
          {
            // A non-numeric QTSPLAN makes TryParse write 0.
            int.TryParse(xml_list[0].InnerText, out mTSCount);
          }
        }

        xml_list = portal_cert_node.GetElementsByTagName("MASTER");
        if (xml_list != null)
        {
          if (xml_list.Count > 0)
          {
            // bool.TryParse accepts only "true" or "false", ignoring case, and leaves false for
            // anything else.
            bool.TryParse(xml_list[0].InnerText, out mIsMaster);
          }
        }

        XmlNodeList _rolesNodeList = portal_cert_node.GetElementsByTagName("EIDAS_ROLE");

        if (_rolesNodeList == null || _rolesNodeList.Count == 0)
        {
          Logger.Log("SecustampXMLInfoParser - No role nodes in certificate",
              Logger.Verbosity.DEFAULT);
          Error = Resources.Error_Login_Denied;
          return false;
        }

        XmlElement _roleNode = null;
        // Stops at the first EIDAS_ROLE whose ROLE text is exactly "Signer". Any later roles,
        // including other Signer entries, are not examined.
        foreach (XmlElement _xmlRole in _rolesNodeList)
        {
          xml_list = _xmlRole.GetElementsByTagName("ROLE");
          if (xml_list != null && xml_list.Count > 0 &&
              (xml_list[0] as XmlElement).InnerText.Equals("Signer"))
          {
            bHasSignerRole = true;

            // Missing or empty valid_until leaves the MaxValue default. A date that fails to parse
            // still overwrites it, because TryParse sets DateTime.MinValue on failure.
            xml_list = _xmlRole.GetElementsByTagName("valid_until");
            if (xml_list == null)
              break;
            if (xml_list.Count <= 0) break;
            _roleNode = (XmlElement)xml_list[0];
            if (string.IsNullOrEmpty(_roleNode.InnerText)) break;

            if (!DateTime.TryParse(_roleNode.InnerText, out SignerLicenseValidUntil))
              break;

            Logger.Log("SecustampXMLInfoParser - Signer license valid until "
              + SignerLicenseValidUntil.ToLocalTime(), Logger.Verbosity.DEFAULT);
            break;
          }
        }

        if (!bHasSignerRole)
        {
          Logger.Log("SecustampXMLInfoParser - No signer role in certificate",
              Logger.Verbosity.DEFAULT);
          Error = Resources.Error_Login_Denied;
          return false;
        }
      }
      catch (System.Exception _e)
      {
        Logger.Log("SecustampXMLInfoParser - " + _e.ToString(), Logger.Verbosity.DEFAULT);
        Error = _e.Message;
      }
      return bHasSignerRole;
    }

    /// <summary>
    /// Extracts user attributes from the response
    /// </summary>
    /// <param name="current_user_data_node">XML element CurrentUserData</param>
    private void ParseCurrentUserData(XmlElement current_user_data_node)
    {
      if (current_user_data_node == null) return;
      try
      {
        XmlNodeList xml_list = current_user_data_node.GetElementsByTagName("UID");
        if (xml_list != null)
        {
          if (xml_list.Count > 0)
          {
            long.TryParse(xml_list[0].InnerText, out mIDUser);
          }
        }

        xml_list = current_user_data_node.GetElementsByTagName("FirstName");
        if (xml_list != null && xml_list.Count > 0)
        {
          mFirstName = xml_list[0].InnerText;
        }

        xml_list = current_user_data_node.GetElementsByTagName("LastName");
        if (xml_list != null)
        {
          if (xml_list.Count > 0)
          {
            mLastName = xml_list[0].InnerText;
          }
        }

        // The tag name is matched exactly as written, "Adress".
        xml_list = current_user_data_node.GetElementsByTagName("Adress");
        if (xml_list != null)
        {
          if (xml_list.Count > 0)
          {
            mAddress = xml_list[0].InnerText;
          }
        }

        xml_list = current_user_data_node.GetElementsByTagName("Enabled");
        // Enabled is true only for the exact text "YES". A missing element counts as false.
        Enabled = (xml_list != null) && (xml_list.Count > 0) && xml_list[0].InnerText.Equals("YES");

        xml_list = current_user_data_node.GetElementsByTagName("RegTS");
        if (xml_list != null)
        {
          if (xml_list.Count > 0)
          {
            // An unparsable date still overwrites RegTS, setting it to DateTime.MinValue, which is
            // the same as the Initialize default.
            DateTime.TryParse(xml_list[0].InnerText, out RegTS);
          }
        }
      }
      catch (System.Exception _e)
      {
        Logger.Log("SecustampXMLInfoParser - Error parsing CurrentUserData" + _e.ToString(),
            Logger.Verbosity.DEFAULT);
      }
    }

    private void ParsePortalCert(string portal_cert, ref CurrentUserData user_data)
    {
      if (string.IsNullOrEmpty(portal_cert))
      {
        Logger.Log("SecustampXMLInfoParser - ParsePortalCert - empty argument",
            Logger.Verbosity.DEFAULT);
        return;
      }
      if (user_data == null)
      {
        Logger.Log("SecustampXMLInfoParser - ParsePortalCert - null arguments provided",
            Logger.Verbosity.DEFAULT);
        return;
      }
      try
      {
        var name = GetPortalCertValuesByRDN(portal_cert, "CN");
        Common.UserData.FirstName = name.Count == 0 ? "" : name[0];
        name = GetPortalCertValuesByRDN(portal_cert, "SN");
        Common.UserData.LastName = name.Count == 0 ? "" : name[0];
        name = GetPortalCertValuesByRDN(portal_cert, SecustampPlainInfo_GetResponse_Keys.TS_COUNT);
        Common.UserData.TSCount = name.Count == 0 ? -999999 : Int32.Parse(name[0]);
        user_data.Roles = GetPortalCertValuesByRDN(portal_cert, "EIDAS_ROLE");
      }
      catch (System.Exception e)
      {
        Logger.Log("SecustampXMLInfoParser - ParsePortalCert" + e.ToString(),
            Logger.Verbosity.DEFAULT);
      }
    }

    /// <summary>
    /// Returns the text after the first '=' of every line that begins with the given name followed
    /// by '='. For example, "CN=A\nSN=B\nCN=C" with "CN" gives ["A", "C"]. The prefix match is
    /// case-sensitive, and an empty input gives an empty list.
    /// </summary>
    private List<string> GetPortalCertValuesByRDN(string portal_cert, string rdn)
    {
      List<string> result = new List<string>();
      if (string.IsNullOrEmpty(portal_cert) || string.IsNullOrEmpty(rdn))
      {
        return result;
      }
      string[] portal_cert_split = portal_cert.Split(new string[] { "\n" },
          StringSplitOptions.RemoveEmptyEntries);
      if (portal_cert_split == null)
      {
        return result;
      }
      for (int i = 0; i < portal_cert_split.Length; ++i)
      {
        if (portal_cert_split[i].StartsWith(rdn + "="))
        {
          result.Add(portal_cert_split[i].Substring(portal_cert_split[i].IndexOf('=') + 1));
        }
      }
      return result;
    }
  }
}
