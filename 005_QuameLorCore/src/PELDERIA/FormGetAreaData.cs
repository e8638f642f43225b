/*
 * Holds data for selecting an area in a PDF. The PDF arrives Base64-encoded in the first PDFFile
 * element; the page, coordinates, field id and signed file are public fields not set here, and
 * Result starts as ERROR.
 */
using QuameLor.Core.CustomUrlScheme;
using System;
using System.Xml;
namespace QuameLor.Core.PELDERIA
{
  public class FormGetAreaData : FormData
  {
    public byte[] PDFData;
    public string WebAPI_Path;
    public int Page;
    public double X1;
    public double X2;
    public double Y1;
    public double Y2;
    public string EmptySignatureFieldId;
    public string SignedFile;
    public CUSResult Result = CUSResult.ERROR;

    public FormGetAreaData()
    {
    }

    public FormGetAreaData(FormData commonData, Uri uri, XmlElement root)
      : base(commonData, uri)
    {
      if (root == null)
        return;
      XmlNodeList elementsByTagName = root.GetElementsByTagName("PDFFile");
      if (elementsByTagName == null || elementsByTagName.Count <= 0 || elementsByTagName[0] == null)
        return;
      // Invalid Base64 makes FromBase64String throw out of the constructor.
      PDFData = Convert.FromBase64String(((XmlElement) elementsByTagName[0]).InnerText);
    }
  }
}
