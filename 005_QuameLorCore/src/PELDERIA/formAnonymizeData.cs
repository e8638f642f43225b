/*
 * Decodes a Base64 PDF from the first PDFFile element into PDFData, which only this class can set.
 * Public Output and Result fields hold the outcome, and Reset clears Output and sets Result to
 * ERROR.
 */
using QuameLor.Core.CustomUrlScheme;
using System;
using System.Xml;

namespace QuameLor.Core.PELDERIA
{
  public class FormAnonymizeData : FormData
  {
    private byte[] mPDFData;
    public CUSResult Result;
    public byte[] Output;

    public FormAnonymizeData(FormData commonData, Uri uri, XmlElement root)
      : base(commonData, uri)
    {
      if (root == null)
        return;
      XmlNodeList elementsByTagName = root.GetElementsByTagName("PDFFile");
      if (elementsByTagName == null || elementsByTagName.Count <= 0 || elementsByTagName[0] == null)
        return;
      // Invalid Base64 throws out of the constructor.
      PDFData = Convert.FromBase64String(((XmlElement) elementsByTagName[0]).InnerText);
    }

    public byte[] PDFData
    {
      get
      {
        return mPDFData;
      }
      private set
      {
        mPDFData = value;
      }
    }

    protected override void Reset()
    {
      base.Reset();
      PDFData = null;
      Output = null;
      Result = CUSResult.ERROR;
    }
  }
}
