/*
 * Runs one side of a Diffie-Hellman exchange: getPubKey makes a new key pair in the dh field and
 * returns its public value, with the prime and generator as out values. getSharedKey then uses
 * that same pair, and returns null if getPubKey never ran.
 */
using Org.Mentalis.Security.Cryptography;
using System;

namespace QuameLor.Core.DH
{
  public class DHExchange
  {
    private DHType type;
    private DiffieHellman dh;
    private const int A_B = 25;
    private const int A_B_INV = 117;

    public DHExchange(DHType type)
    {
      Util.CheckInitialized();
      this.type = type;
    }

    public byte[] getPubKey(out byte[] p, out byte[] g)
    {
      dh = new DiffieHellmanManaged();
      DHParameters dhParameters = dh.ExportParameters(false);
      p = dhParameters.P;
      g = dhParameters.G;
      if (type.Equals((object) DHType.BYTESWAP))
        return swapBytes(dh.CreateKeyExchange());
      return dh.CreateKeyExchange();
    }

    public byte[] getSharedKey(byte[] pubKey)
    {
      return dh?.DecryptKeyExchange(pubKey);
    }

    public void clear()
    {
      if (dh == null)
        return;
      dh.Clear();
    }

    /// <summary>
    /// Exchanges the bytes at positions 25 and 117 in place; arrays shorter than 118 bytes come
    /// back unchanged.
    /// </summary>
    public byte[] swapBytes(byte[] array)
    {
      if (array != null && array.Length > A_B && array.Length > A_B_INV)
      {
        byte num = array[A_B];
        array[A_B] = array[A_B_INV];
        array[A_B_INV] = num;
      }
      return array;
    }

    public enum DHType
    {
      PLAIN,
      BYTESWAP,
    }
  }
}
