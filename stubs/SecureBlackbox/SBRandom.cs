// Stand-in for SecureBlackbox unit SBRandom (not served): random numbers from the system generator.
using System;
using System.Security.Cryptography;

namespace SBRandom
{
    public static class __Global
    {
        // A random number from 0 up to (not including) Max; 0 when Max is 0.
        public static uint SBRndGenerate(uint Max)
        {
            if (Max == 0) return 0;
            byte[] bytes = new byte[8];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return (uint)(BitConverter.ToUInt64(bytes, 0) % Max);
        }
    }
}
