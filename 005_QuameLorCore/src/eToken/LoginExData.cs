using System;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// eToken import extended login parameters (optionally defined by consumers as 'exdata' parameter).
    /// </summary>
    public partial class LoginExData
    {
        private string _certAlias = null;

        /// <summary>
        /// Create function.
        /// </summary>
        /// <param name="strData">String array.</param>
        /// <param name="startingIndex">Start index.</param>
        public LoginExData(string[] strData, int startingIndex)
        {
            // A null array or a negative start leaves CertAlias null rather than throwing.
            if (strData == null || startingIndex < 0)
                return;

            for (int i = startingIndex; i < strData.Length; i++)
            {
                // Later matches overwrite earlier ones, so the last alias entry wins. Replace
                // removes every occurrence of the prefix, not just the leading one. A null entry
                // in the array throws here.
                if (strData[i].StartsWith(Cons_CertAlias))
                    CertAlias = strData[i].Replace(Cons_CertAlias, string.Empty); // actual certificate alias
            }
        }

        /// <summary>
        /// eToken certificate alias.
        /// </summary>
        public string CertAlias
        {
            get { return _certAlias; }
            private set { _certAlias = value; }
        }
    }
}
