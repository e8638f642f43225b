using System;

namespace QuameLor.Core.eToken
{
    public partial class eTokenStatus
    {
        /// <summary>
        /// Marks the status as derived from a valid PKCS#11 library of the token rather than
        /// reported by the eToken application: the token counts as installed, and the status is
        /// fresh from now.
        /// </summary>
        public void SetAsDescendant()
        {
            Installed = true;
            TimeStamp = DateTime.Now;
        }
    }
}
