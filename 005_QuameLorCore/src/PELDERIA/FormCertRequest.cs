/*
 * Holds the output of a certificate request: the request and the private key as memory streams,
 * plus a key password and a certificate, all visible only within the assembly. The getters return
 * the stream contents as bytes or Base64, or null when the stream was never set.
 */
using SBX509;
using System;
using System.IO;

namespace QuameLor.Core.PELDERIA
{
  public sealed class FormCertRequest
  {
    internal MemoryStream reqMS;
    internal MemoryStream privKeyMS;
    internal string privKeyPass;
    internal TElX509Certificate pubKey;

    public FormCertRequest()
    {
      reqMS = null;
      privKeyMS = null;
      privKeyPass = null;
      pubKey = null;
    }

    public byte[] GetRequest()
    {
      if (reqMS == null)
        return null;
      return reqMS.ToArray();
    }

    public string GetRequestInBase64()
    {
      if (reqMS == null)
        return null;
      return Convert.ToBase64String(GetRequest());
    }

    public byte[] GetPrivateKey()
    {
      if (privKeyMS == null)
        return null;
      return privKeyMS.ToArray();
    }

    public string GetPrivateKeyInBase64()
    {
      if (privKeyMS == null)
        return null;
      return Convert.ToBase64String(GetPrivateKey());
    }
  }
}
