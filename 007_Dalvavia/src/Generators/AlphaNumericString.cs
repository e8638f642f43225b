using System;
using System.Security.Cryptography;

namespace Dalvavia.Generators
{
  /// <summary>
  /// Random strings of letters and digits, e.g. for ids of connections and pipes.
  /// </summary>
  public static class AlphaNumericString
  {
    private const string UpperAndDigits = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
    private const string MixedAndDigits = UpperAndDigits + "abcdefghijklmnopqrstuvwxyz";

    /// <summary>
    /// A random string of the given length; with mixedCase false only upper-case letters and
    /// digits are used (for names compared without case).
    /// </summary>
    public static string Generate(int length, bool mixedCase = true)
    {
      string chars = mixedCase ? MixedAndDigits : UpperAndDigits;
      char[] result = new char[length];
      byte[] randomBytes = new byte[length * 4];
      using (var rng = RandomNumberGenerator.Create())
      {
        rng.GetBytes(randomBytes);
      }
      for (int i = 0; i < length; i++)
      {
        result[i] = chars[(int)(BitConverter.ToUInt32(randomBytes, i * 4) % (uint)chars.Length)];
      }
      return new string(result);
    }
  }
}
