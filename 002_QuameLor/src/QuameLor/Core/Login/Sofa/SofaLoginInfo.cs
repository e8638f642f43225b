/*
 * Holds the fields of a login service's JSON reply as plain get/set properties over private
 * fields, with no validation and no defaults. When the JSON leaves a value out, the strings and
 * the roles list stay null and TechnicalAccountId stays 0.
 */
using System.Collections.Generic;

namespace QuameLor.Core.Login.Sofa
{
    /// <summary>
    /// Target of Newtonsoft.Json deserialization, so it needs the parameterless constructor and
    /// public setters. Keys bind to property names, so the service URL arrives as LansaTroSDKUrl.
    /// </summary>
    public class SofaLoginInfo
    {
        private string _securityServiceUrl;
        private long _technicalAccountId;
        private string _technicalAccountLogin;
        private string _userAccountEmail;
        private string _userAccountId;
        private List<string> _userAccountRoles;

        public SofaLoginInfo()
        {
        }

        /// <summary>
        /// Reads and writes the field named _securityServiceUrl, but JSON binding uses only this
        /// property name.
        /// </summary>
        public string LansaTroSDKUrl
        {
            get => _securityServiceUrl;
            set => _securityServiceUrl = value;
        }

        public long TechnicalAccountId
        {
            get => _technicalAccountId;
            set => _technicalAccountId = value;
        }

        public string TechnicalAccountLogin
        {
            get => _technicalAccountLogin;
            set => _technicalAccountLogin = value;
        }

        public string UserAccountEmail
        {
            get => _userAccountEmail;
            set => _userAccountEmail = value;
        }

        public string UserAccountId
        {
            get => _userAccountId;
            set => _userAccountId = value;
        }

        /// <summary>
        /// The setter stores the list reference it is given, so a caller that changes that list
        /// changes this object too.
        /// </summary>
        public List<string> UserAccountRoles
        {
            get => _userAccountRoles;
            set => _userAccountRoles = value;
        }
    }
}
