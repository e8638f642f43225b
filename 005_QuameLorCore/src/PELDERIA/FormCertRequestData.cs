/*
 * Carries the inputs and outputs of a certificate request form; mode chooses between creating a
 * request and making a PFX.
 */
using System;
using System.Collections.Generic;

namespace QuameLor.Core.PELDERIA
{
  public class FormCertRequestData : FormData
  {
    public int privKeyLen;
    public Dictionary<string, string> attrDict;
    public string sResult;
    public string sReq64;
    public string sPub64;
    public string sPrivKeyPass;
    public FormCertRequestData.RequestMode mode;

    public FormCertRequestData()
    {
    }

    public FormCertRequestData(FormData commonData, Uri uri)
      : base(commonData, uri)
    {
    }

    protected override void Reset()
    {
      base.Reset();
      // This runs from the base constructors, so every instance starts with a 2048 key length and
      // a new empty attribute dictionary.
      privKeyLen = 2048;
      attrDict = new Dictionary<string, string>();
      sPrivKeyPass = null;
      sResult = sReq64 = sPub64 = null;
    }
    public enum RequestMode
    {
      CreateRequest,
      MakePFX,
    }
  }
}
