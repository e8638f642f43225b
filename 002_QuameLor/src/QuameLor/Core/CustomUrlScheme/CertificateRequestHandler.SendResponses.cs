/*
 * Builds the XML replies for each custom URL scheme operation (signing, client data relay, PDF
 * area selection, anonymization and certificate listing) and posts them back to the requesting
 * page. Each Send method starts from BuildResponseDocument and marks the root element's result
 * through SetResponseResult or SetResponseMessage. It then appends an operation-specific child and
 * posts the document to BaseUrl plus RespUrl with PostXml, returning null without posting when the
 * data is null. The Create methods build similar replies as plain strings and post nothing.
 * SignAndSendResponse wraps GetSignature in an interactive loop that can retry with another
 * certificate before replying.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Xml;
using System.Windows.Forms;

using Newtonsoft.Json;
using SBPublicKeyCrypto;
using SBPKCS11;

using CertificateFilters;
using QuameLor.Core.PELDERIA;
using QuameLor.Core.Logging;
using QuameLor.Core.Properties;
using QuameLor.Core.Exceptions;
using QuameLor.Core.SignLog;
using static QuameLor.Core.ClassExtensions.StringExtension;
using static QuameLor.Core.ClassExtensions.TElX509CertificateExtension;

namespace QuameLor.Core.CustomUrlScheme
{
  public partial class CertificateRequestHandler
  {
    public static System.Net.HttpWebResponse SignAndSendResponse(FormSignData data, SBX509.TElX509Certificate cert, bool bCancelled, CertDlg certDlg, IWin32Window owner)
    {
      var begin = Localization.PluginResponseTemplateRootElem;
      XmlElement docElem;
      BuildResponseDocument(begin, data?.DocID ?? "", out docElem);
      // Early exits hand over to SendSignResponse, which checks the same conditions in the same
      // order: cancelled first, then missing form data, then missing certificate.
      if (bCancelled)
        return SendSignResponse(data, null, cert, null, null, true, null);
      if (data == null)
        return SendSignResponse(null, null, null, null, null, false, null);
      if (cert == null)
        return SendSignResponse(data, null, null, null, null, false, null);

      byte[] signedData = null;
      CertDlg localCertDlg = null;
      string reason, locality;
      // Each pass signs with the current certificate. A verified signature leaves the loop, and
      // any other outcome is settled by the user's answer in res. A Cancel answer, or any
      // exception, ends in a cancelled response.
      while (true)
      {
        // Reason and locality come from the chooser dialog used before this pass, so they stay
        // null unless the user has picked a certificate through it.
        reason = (localCertDlg != null ? localCertDlg.Reason : null);
        locality = (localCertDlg != null ? localCertDlg.Locality : null);
        DialogResult res;

        try
        {
          string sigAlgId;
          SBPublicKeyCrypto.TSBPublicKeyVerificationResult verResult;
          GetSignature(data, cert, out signedData, out sigAlgId, out verResult);
          if (verResult == SBPublicKeyCrypto.TSBPublicKeyVerificationResult.pkvrSuccess)
            break;
          else
            res = Util.ShowMessage(owner, Properties.Resources.Error_SignHash_SignatureVerification, Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error, false);
          //DialogResult.Yes -> Retry, DialogResult.No -> Continue, DialogResult.Cancel -> Cancel
        }
        catch (Exception ex)
        {
          // Every exception path ends with res set to Cancel. The user-cancelled and wrong-PIN
          // cases are only logged, and the other cases are shown to the user first.
          if (Util.IsProviderException_Cancelled(ex))
            Logger.Log(Resources.Error_ProviderException_Cancelled, Logger.Verbosity.DEFAULT);
          else if (Util.IsProviderException_WrongPIN(ex))
            Logger.Log(Resources.Error_ProviderException_WrongPIN, Logger.Verbosity.DEFAULT);
          else if (TryCastToAlgorithmMismatchException.TryCast(ex) != null)
          {
            Util.InvokeMessageBox(owner, ex.Message, Util.CreateMsgBoxTitle(Properties.Resources.Error), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          else
          {
            string e;
            // A key-spec error from the crypto library is replaced by a resource message about
            // acquiring the key context. Any other error keeps its own message.
            if (ex.Message.Contains(SBConstants.__Global.SB_ERROR_CC_INCORRECT_KEYSPEC))
              e = Properties.Resources.Error_FailedToAcquireKeyContext;
            else
              e = ex.Message;

            Util.InvokeDetailedMessage(owner, string.Format(Properties.Resources.Error_SignHash_Exception, e), Util.CreateMsgBoxTitle(Properties.Resources.Error), ex.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error, false);
          }
          res = DialogResult.Cancel;
        }

        // Yes means retry with another certificate. The dialog is created or taken from certDlg
        // only once, and later retries reopen the same instance.
        if (res == DialogResult.Yes)
        {
          if (localCertDlg == null)
          {
            localCertDlg = certDlg ?? new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCert, null);
            localCertDlg.ShowInTaskbar = true;
          }

          // If the dialog is confirmed, signing runs again with the certificate chosen there.
          // Closing it any other way cancels, as Cancel does.
          if (localCertDlg.ShowDialog(owner) == DialogResult.OK)
          {
            cert = localCertDlg.selectedCert;
            continue;
          }
          else return SendSignResponse(data, null, cert, null, null, true, null);
        }
        else if (res != DialogResult.No)
        {
          if (res != DialogResult.Cancel)
            continue;
          return SendSignResponse(data, null, cert, null, null, true, null);
        }
        else break;
      }

      // A history record is written only when signing produced data and signature history logging
      // is enabled in the registry settings.
      if (signedData != null && RegistrySettings.LogSignaturesHistory)
      {
        var signRecord = new SignRecord() { DocumentInput = "Custom URL Scheme", SigningTime = DateTime.Now };
        if (cert != null)
        {
          signRecord.SigningCertSubjectCN = cert.SubjectName.CommonName;
          // BitConverter.ToString renders the serial as hyphen-separated hex, so the bytes {0x01,
          // 0xAB} become "01-AB".
          signRecord.SigningCertSerial = BitConverter.ToString(cert.SerialNumber);
          signRecord.SigningCertID = cert.CreateCertificateID();
        }

        signRecord.Save();
      }

      return SendSignResponse(data, signedData, cert, reason, locality, false, null);
    }

    /// <summary>
    /// Cancellation sets the CANCEL result. Missing data or a missing certificate set ERROR with a
    /// message code, and a missing signature also gives "Error.SignHash". Only a complete set of
    /// inputs produces the signature and certificate elements.
    /// </summary>
    public static HttpWebResponse SendSignResponse(FormSignData data, byte[] signedData, SBX509.TElX509Certificate cert, string reason, string locality, bool bCancelled, string error)
    {
      var begin = Localization.PluginResponseTemplateRootElem;
      XmlElement docElem;
      var doc = BuildResponseDocument(begin, data?.DocID ?? "", out docElem);

      if (bCancelled)
        SetResponseResult(docElem, AppResponseResult.CANCEL);
      else if (data == null)
        SetResponseMessage(docElem, "Error.FormData");
      else if (cert == null)
        SetResponseMessage(docElem, "Error.CertDlgAbort");
      else
      {
        // The certificate is sent as base64 of its binary encoding, and an empty binary yields an
        // empty string, which counts as failure below.
        var result = Convert.ToBase64String(cert.CertificateBinary);

        if (signedData == null || String.IsNullOrEmpty(result))
          SetResponseMessage(docElem, "Error.SignHash");
        else
        {
          SetResponseResult(docElem, AppResponseResult.OK);

          var elemSigValue = doc.CreateElement(Settings.ElementSigValue);
          elemSigValue.InnerText = Convert.ToBase64String(signedData);
          docElem.AppendChild(elemSigValue);

          var elemX509Data = doc.CreateElement(Settings.ElementX509Data);
          elemX509Data.SetAttribute(Settings.AttIgid, cert.CreateCertificateID());
          // Reason and locality attributes are added only when not null, so an empty string still
          // produces an empty attribute.
          if (reason != null)
            elemX509Data.SetAttribute(Settings.AttReason, reason);
          if (locality != null)
            elemX509Data.SetAttribute(Settings.AttLocality, locality);
          elemX509Data.InnerText = result;
          docElem.AppendChild(elemX509Data);
        }
      }

      // Without form data there is no response URL, so nothing is posted and null is returned.
      return data == null ? null : PostXml(data.BaseUrl + data.RespUrl, doc, null);
    }

    /// <summary>
    /// data.auth is read before any null check, so data must not be null. The certificate is passed
    /// only when present, and NTLM is signalled as a flag when that method is selected. The request
    /// body is the base64 input decoded to bytes.
    /// </summary>
    public static WebResponse SendClientData(FormSendData data, string token, bool useWinInet = false)
    {
      if (data.auth == AuthMethod.NONE)
        Logger.Log("Authentication: " + data.auth + " ,no auth info necessary", Logger.Verbosity.DEFAULT);
      else Logger.Log("Authentication: " + data.auth + " with username '" + data.AuthUsername + "'", Logger.Verbosity.DEFAULT);
      return SendRequest(Settings.PelderiaClientDataMethod, data.sUrl, Convert.FromBase64String(data.sBase64in), data.sHeadersIn, data.Cookies, data.AuthUsername, data.AuthPassword, data.auth == AuthMethod.NTLM, data?.AuthCertificate?.ToX509Certificate2(true), token, true, useWinInet, -1);
    }

    /// <summary>
    /// Cancellation and null data both give an empty portal element. Otherwise the headers are
    /// XML-escaped before going into the attribute, and the base64 output is inserted as element
    /// text.
    /// </summary>
    public static string CreateClientResponse(FormSendData data, bool bCanceled = false)
    {
      var portal = bCanceled ? "<portal/>" : (data == null ? "<portal />" : string.Format("<portal ret-code=\"{0}\" output-headers=\"{1}\">{2}</portal>",
        data.nRetCode,
        System.Security.SecurityElement.Escape(data.sHeadersOut),
        data.OutputBase64));

      return portal;
    }

    /// <summary>
    /// The form element always receives the document id, send-result and headers attributes.
    /// Send-result is "OK" whenever not cancelled, even for null data. Headers are empty for
    /// cancellation or null data.
    /// </summary>
    public static HttpWebResponse SendClientResponse(FormSendData data, bool bCanceled = false)
    {
      var begin = Localization.PluginResponseTemplateRootElem;
      XmlElement docElem;
      var doc = BuildResponseDocument(begin, data?.DocID ?? "", out docElem);
      var elem = doc.CreateElement("form");
      // The same result is set on both the response element and the form element.
      if (bCanceled)
      {
        SetResponseResult(docElem, AppResponseResult.CANCEL);
        SetResponseResult(elem, AppResponseResult.CANCEL);
      }
      else if (data == null)
      {
        SetResponseResult(docElem, AppResponseResult.ERROR);
        SetResponseResult(elem, AppResponseResult.ERROR);
      }
      else
      {
        SetResponseResult(docElem, AppResponseResult.OK);
        SetResponseResult(elem, AppResponseResult.OK);

        elem.InnerText = data.OutputBase64;
      }
      elem.SetAttribute(Settings.AttDocId, data?.DocID ?? "");
      elem.SetAttribute(Settings.AttSendResult, bCanceled ? String.Empty : "OK");
      elem.SetAttribute(Settings.AttSignHeadersOut, (bCanceled || data == null) ? "" : data.sHeadersOut);
      docElem.AppendChild(elem);
      return data == null ? null : PostXml(data.BaseUrl + data.RespUrl, doc, null);
    }

    /// <summary>
    /// Null data is treated as ERROR. For OK, a found signature field id takes precedence over
    /// coordinates, and the mode attribute is the lower-cased name of FieldMode.IncludeAddFields.
    /// Any other result value is written by its enum name.
    /// </summary>
    public static string CreatePdfAreaResponse(FormGetAreaData data)
    {
      Logger.Log("CreatePdfAreaResponse", Logger.Verbosity.DEFAULT);

      string resp;
      if(data == null || data.Result == CUSResult.ERROR)
      {
        Logger.Log($"Result: ERROR", Logger.Verbosity.DEFAULT);
        resp = "<pdf status=\"ERROR\"></pdf>";
      }
      else if (data.Result == CUSResult.CANCEL)
      {
        Logger.Log($"Result: CANCEL", Logger.Verbosity.DEFAULT);
        resp = "<pdf status=\"CANCEL\"></pdf>";
      }
      else if(data.Result == CUSResult.OK)
      {
        if (!string.IsNullOrWhiteSpace(data.EmptySignatureFieldId))
          resp = string.Format("<pdf status=\"OK\" field-name=\"{0}\" mode=\"{1}\"></pdf>",
            data.EmptySignatureFieldId,
            FieldMode.IncludeAddFields.ToString().ToLower());
        else
          resp = string.Format("<pdf status=\"OK\" page=\"{0}\" x1=\"{1}\" y1=\"{2}\" x2=\"{3}\" y2=\"{4}\" mode=\"{5}\"></pdf>",
            data.Page,
            data.X1,
            data.Y1,
            data.X2,
            data.Y2,
            FieldMode.IncludeAddFields.ToString().ToLower());
      }
      else
        resp = string.Format("<pdf status=\"{0}\"></pdf>", data.Result);
      Logger.Log(resp, Logger.Verbosity.DEFAULT);
      return resp;
    }

    /// <summary>
    /// The result is set both on the root and on the pdf element. Only OK adds the formdata child,
    /// which carries either the signature field name or the selected area.
    /// </summary>
    public static HttpWebResponse SendGetAreaResponse(FormGetAreaData data)
    {
      Logger.Log("SendGetAreaResponse", Logger.Verbosity.DEFAULT);

      var begin = Localization.PluginResponseTemplateRootElem;
      XmlElement docElem;
      var doc = BuildResponseDocument(begin, data?.DocID ?? "", out docElem);
      var elem = doc.CreateElement("pdf");
      if (data == null || data.Result == CUSResult.ERROR)
      {
        Logger.Log($"Result: ERROR", Logger.Verbosity.DEFAULT);

        SetResponseResult(docElem, AppResponseResult.ERROR);
        SetResponseResult(elem, AppResponseResult.ERROR);
      }
      else if (data.Result == CUSResult.CANCEL)
      {
        Logger.Log($"Result: CANCEL", Logger.Verbosity.DEFAULT);

        SetResponseResult(docElem, AppResponseResult.CANCEL);
        SetResponseResult(elem, AppResponseResult.CANCEL);
      }
      else
      {
        SetResponseResult(docElem, AppResponseResult.OK);
        SetResponseResult(elem, AppResponseResult.OK);

        var formDataElem = doc.CreateElement(Settings.ElementFormData);
        if (!string.IsNullOrWhiteSpace(data.EmptySignatureFieldId))
        {
          Logger.Log($"Result: OK, found Signature field with FieldId: {data.EmptySignatureFieldId}", Logger.Verbosity.DEFAULT);
          formDataElem.SetAttribute(Settings.AttFieldName, data.EmptySignatureFieldId);
        }
        else
        {
          Logger.Log($"Result: OK, empty Signature field with AcroForm UUID not found. Selected coords: [page={data.Page}, x1={data.X1}, y1={data.Y1}, x2={data.X2}, y2={data.Y2}]", Logger.Verbosity.DEFAULT);
          // The area is joined with semicolons in the order page, x1, y1, x2, y2, so page 2 with
          // corners (10,20) and (110,60) gives "2;10;20;110;60".
          formDataElem.SetAttribute("area", string.Format("{0};{1};{2};{3};{4}", data.Page, data.X1, data.Y1, data.X2, data.Y2));
        }
        elem.AppendChild(formDataElem);
      }
      docElem.AppendChild(elem);

      return data == null ? null : PostXml(data.BaseUrl + data.RespUrl, doc, null);
    }

    /// <summary>
    /// The status is the lower-cased result name, with null data counting as ERROR. Base64 output
    /// is appended only for OK with output present, so OK with bytes {1,2,3} gives &lt;pdf
    /// status="ok"&gt;AQID&lt;/pdf&gt;.
    /// </summary>
    public static string CreateAnonymizeResponse(FormAnonymizeData data)
    {
      Logger.Log("CreateAnonymizeResponse", Logger.Verbosity.DEFAULT);

      string resp = string.Format("<pdf status=\"{0}\">", (data?.Result ?? CUSResult.ERROR).ToString().ToLower());
      if (data != null && data.Output != null && data.Result == CUSResult.OK)
        resp += Convert.ToBase64String(data.Output);
      resp += "</pdf>";
      return resp;
    }

    /// <summary>
    /// Missing output counts as an error even when Result is OK. Only the root carries the result
    /// here, and the pdf element stays empty except on success.
    /// </summary>
    public static HttpWebResponse SendAnonymizeResponse(FormAnonymizeData data)
    {
      Logger.Log("SendAnonymizeResponse", Logger.Verbosity.DEFAULT);

      var begin = Localization.PluginResponseTemplateRootElem;
      XmlElement docElem;
      var doc = BuildResponseDocument(begin, data?.DocID ?? "", out docElem);
      var elem = doc.CreateElement("pdf");
      if (data == null || data.Output == null || data.Result == CUSResult.ERROR)
      {
        Logger.Log($"Result: ERROR", Logger.Verbosity.DEFAULT);

        SetResponseResult(docElem, AppResponseResult.ERROR);
      }
      else if (data.Result == CUSResult.CANCEL)
      {
        Logger.Log($"Result: CANCEL", Logger.Verbosity.DEFAULT);

        SetResponseResult(docElem, AppResponseResult.CANCEL);
      }
      else
      {
        SetResponseResult(docElem, AppResponseResult.OK);
        elem.AppendChild(doc.CreateTextNode(Convert.ToBase64String(data.Output)));
      }
      docElem.AppendChild(elem);

      return data == null ? null : PostXml(data.BaseUrl + data.RespUrl, doc, null);
    }

    /// <summary>
    /// Null data returns null before any document is built. Otherwise the result is always OK. The
    /// JSON text is added only when the format equals "JSON" ignoring case, and other formats send
    /// an empty certificates element that still names the format.
    /// </summary>
    public static HttpWebResponse SendListCertsResponse(FormListCertsData data)
    {
      Logger.Log("SendListCertsResponse", Logger.Verbosity.DEFAULT);
      if (data == null)
        return null;

      var begin = Localization.PluginResponseTemplateRootElem;
      XmlElement docElem;
      var doc = BuildResponseDocument(begin, data?.DocID ?? "", out docElem);

      SetResponseResult(docElem, AppResponseResult.OK);
      var elem = doc.CreateElement("certificates");
      elem.SetAttribute(Settings.AttCertChainFormat, data.Format);
      if ("JSON".EqualsIgnoreCase(data.Format))
        elem.AppendChild(doc.CreateTextNode(data.GetJSONString()));
      docElem.AppendChild(elem);

      return PostXml(data.BaseUrl + data.RespUrl, doc, null);
    }

    /// <summary>
    /// Non-JSON formats give an empty string. data is dereferenced without a check, so it must not
    /// be null.
    /// </summary>
    public static string CreateListCertsResponse(FormListCertsData data)
    {
      string resp = "";
      if ("JSON".EqualsIgnoreCase(data.Format))
        resp = string.Format("<certificates chain-format=\"JSON\">{0}</certificates>", data.GetJSONString());
      return resp;
    }

    /// <summary>
    /// A null element is ignored, and any result value other than the three handled leaves the
    /// attribute unchanged.
    /// </summary>
    private static void SetResponseResult(XmlElement docElem, AppResponseResult res)
    {
      if (docElem == null)
        return;
      switch (res)
      {
        case AppResponseResult.OK:
          docElem.SetAttribute(Settings.AttRes, Settings.AttResOK);
          break;
        case AppResponseResult.CANCEL:
          docElem.SetAttribute(Settings.AttRes, Settings.AttResCANCEL);
          break;
        case AppResponseResult.ERROR:
          docElem.SetAttribute(Settings.AttRes, Settings.AttResERROR);
          break;
      }
    }

    /// <summary>
    /// The element is always marked as ERROR. The error attribute is added only for a non-empty
    /// message, so a null or empty message leaves just the result.
    /// </summary>
    private static void SetResponseMessage(XmlElement docElem, String error)
    {
      if (docElem == null)
        return;
      docElem.SetAttribute(Settings.AttRes, Settings.AttResERROR);
      if (!String.IsNullOrEmpty(error))
        docElem.SetAttribute(Settings.AttError, error);
    }
  }
}
