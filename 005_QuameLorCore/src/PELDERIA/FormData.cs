/*
 * Base for the form data classes: holds the response, form and document URLs, the auth value and a
 * base URL built from the request Uri. Each constructor checks initialization and calls the
 * virtual Reset before copying fields from XML or from another FormData, so subclass overrides of
 * Reset run first.
 */
using QuameLor.Core.CustomUrlScheme;
using System;
using System.Net;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
  public class FormData
  {
    public string BaseUrl;
    public string RespUrl;
    public string FormUrl;
    public string DocID;
    public string Auth;
    public ResponseMode ResponseMode;
    /// <summary>
    /// Static, so one cookie collection is shared by all forms.
    /// </summary>
    public static CookieCollection cookies;

    public FormData()
    {
      Util.CheckInitialized();
      Reset();
    }

    public FormData(XmlElement root, Uri uri)
    {
      Util.CheckInitialized();
      Reset();
      parseXmlCommon(root);
      setBaseUrl(uri);
    }

    public FormData(FormData commonData, Uri uri)
    {
      Util.CheckInitialized();
      Reset();
      parseCommon(commonData);
      setBaseUrl(uri);
    }

    protected virtual void Reset()
    {
      Auth = RespUrl = FormUrl = DocID = null;
    }

    private void parseCommon(FormData commonData)
    {
      if (commonData == null)
        return;
      RespUrl = commonData.RespUrl;
      FormUrl = commonData.FormUrl;
      DocID = commonData.DocID;
      Auth = commonData.Auth;
    }

    private void parseXmlCommon(XmlElement root)
    {
      RespUrl = root.GetAttribute("resp_url");
      FormUrl = root.GetAttribute("form_url");
      DocID = root.GetAttribute("doc_id");
      Auth = root.GetAttribute("auth");
    }

    private void setBaseUrl(Uri uri)
    {
      if (uri == null)
        return;
      BaseUrl = uri.Scheme + "://" + uri.Host;
      if (uri.Port > 0)
        BaseUrl += ":" + uri.Port;
    }
  }
}
