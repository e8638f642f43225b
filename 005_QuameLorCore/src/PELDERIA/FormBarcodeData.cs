/*
 * Holds barcode form data; Reset, run from the base constructors, sets data to null and the type
 * and result strings to empty.
 */
using System;

namespace QuameLor.Core.PELDERIA
{
  public class FormBarcodeData : FormData
  {
    public string data;
    public string sType;
    public string sResult;

    public FormBarcodeData()
    {
    }

    public FormBarcodeData(FormData commonData, Uri uri)
      : base(commonData, uri)
    {
    }

    protected override void Reset()
    {
      data = null;
      sType = sResult = "";
    }
  }
}
