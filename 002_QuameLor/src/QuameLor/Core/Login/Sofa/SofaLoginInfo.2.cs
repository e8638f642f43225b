/*
 * Carries login details as public settable properties, with no validation or behavior of its own.
 */
using System.Collections.Generic;

namespace QuameLor.Core.Login.Sofa
{
    public class SofaLoginInfo
    {
        public SofaLoginInfo() { }

        public string LansaTroSDKUrl { get; set; }

        public long TechnicalAccountId { get; set; }

        public string TechnicalAccountLogin { get; set; }

        public string UserAccountEmail { get; set; }

        public string UserAccountId { get; set; }

        /// <summary>
        /// Null until a caller assigns it, because the empty constructor creates no list.
        /// </summary>
        public List<string> UserAccountRoles { get; set; }
    }
}
