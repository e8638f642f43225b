/*
 * Reads certificate-selection settings from an XML element: a certificate filter, a filename and
 * three true/false flags from the first file element, then a preview URL from the first preview
 * element. When that URL is non-empty, the constructor downloads it synchronously with an HTTP GET
 * and keeps the bytes in PreviewData. Failures are logged only. The base constructor's call to the
 * overridden Reset runs first, so all values start null or false.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
  public class FormChooseCertData : FormData
  {
    private string mCertFilterStr;
    private string mFilename;
    private string mPreviewUrl;
    private byte[] mPreviewData;
    private bool mGetReason;
    private bool mGetLocation;
    private bool mGetImage;

    public FormChooseCertData(FormData commonData, Uri uri, XmlElement root)
      : base(commonData, uri)
    {
      if (root == null)
        return;
      XmlNodeList elementsByTagName1 = root.GetElementsByTagName("file");
      // Without a file element nothing more is read, including the preview.
      if (elementsByTagName1 == null || elementsByTagName1.Count == 0)
        return;
      XmlElement e = elementsByTagName1[0] as XmlElement;
      if (e == null)
        return;
      CertFilterStr = e.GetAttribute("cert_filter");
      mFilename = e.GetAttribute("filename");
      string attribute1 = e.GetAttribute("reason");
      // A flag is true only for "true" in any letter case: "TRUE" counts, while "1" or a missing
      // attribute gives false.
      mGetReason = attribute1 != null && attribute1.Equals("true", StringComparison.OrdinalIgnoreCase);
      string attribute2 = e.GetAttribute("location");
      mGetLocation = attribute2 != null && attribute2.Equals("true", StringComparison.OrdinalIgnoreCase);
      string attribute3 = e.GetAttribute("image");
      mGetImage = attribute3 != null && attribute3.Equals("true", StringComparison.OrdinalIgnoreCase);
      XmlNodeList elementsByTagName2 = root.GetElementsByTagName("preview");
      // Stops here when there is no preview element; the file settings above are kept.
      if (elementsByTagName2 == null || elementsByTagName2.Count <= 0 || elementsByTagName2[0] == null)
        return;
      XmlElement e1 = (XmlElement) elementsByTagName2[0];
      mPreviewUrl = e1.GetAttribute("url");
      Logger.DebugLog("PreviewUrl=" + Util.StringValueOrNullStr(mPreviewUrl));
      if (string.IsNullOrEmpty(mPreviewUrl))
        return;
      try
      {
        // WebRequest.Create chooses the request type by URL scheme, so a non-HTTP URL makes this
        // cast throw, which lands in the catch.
        HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(mPreviewUrl);
        webRequest.Method = "GET";
        using (Stream responseStream = webRequest.GetResponse().GetResponseStream())
        {
          using (MemoryStream memoryStream = new MemoryStream())
          {
            // Copies the response in 4096-byte chunks until Read returns 0, so a body of any
            // length is collected in full.
            byte[] buffer = new byte[4096];
            int count;
            while ((count = responseStream.Read(buffer, 0, buffer.Length)) > 0)
              memoryStream.Write(buffer, 0, count);
            mPreviewData = memoryStream.ToArray();
            Logger.Log("_mPreviewData.Length=" + PreviewData.Length, Logger.Verbosity.DEFAULT);
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception from the request or the read is logged and swallowed, so the constructor
        // still returns.
        Logger.Log("Error reading preview response" + ex.ToString(), Logger.Verbosity.DEFAULT);
      }
    }

    public string CertFilterStr
    {
      get
      {
        return mCertFilterStr;
      }
      private set
      {
        mCertFilterStr = value;
      }
    }

    public byte[] PreviewData
    {
      get
      {
        return mPreviewData;
      }
    }

    public bool GetReason
    {
      get
      {
        return mGetReason;
      }
      private set
      {
        mGetReason = value;
      }
    }

    public bool GetLocation
    {
      get
      {
        return mGetLocation;
      }
      private set
      {
        mGetLocation = value;
      }
    }

    public bool GetImage
    {
      get
      {
        return mGetImage;
      }
      private set
      {
        mGetImage = value;
      }
    }

    protected override void Reset()
    {
      base.Reset();
      CertFilterStr = mFilename = null;
      mPreviewUrl = null;
      mPreviewData = null;
      GetReason = GetLocation = false;
      GetImage = false;
    }
  }
}
