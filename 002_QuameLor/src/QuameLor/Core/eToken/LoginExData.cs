using System;
using System.Linq;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Extended login data
    /// </summary>
    public class LoginExData
    {
        /// <summary>
        /// Creates LoginExData instance from string and startingIndex
        /// </summary>
        public LoginExData(string[] strData, int startingIndex)
        {
            // A null array or a negative index leaves CertAlias null.
            if (strData == null || startingIndex < 0)
            {
                return;
            }
            // If several entries carry the prefix, the last one wins. Replace removes every
            // occurrence of the prefix, not only the leading one.
            for (int i = startingIndex; i < strData.Length; i++)
            {
                if (strData[i].StartsWith(LoginCommandBuilder.USERCERT_ALIAS_PREFIX))
                {
                    CertAlias = strData[i].Replace(LoginCommandBuilder.USERCERT_ALIAS_PREFIX, string.Empty);
                }
            }
        }

        /// <summary>
        /// Certificate alias for signing
        /// </summary>
        public string CertAlias { get; private set; }
    }
}
