using System;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    /// <summary>
    /// @classes SDKInfo
    ///
    /// @summary Describes properties and methods of the "sdkInfo" object.
    /// </summary>
    public class SDKInfo
    {
#region .ctor and private's
        private readonly long maxRequestLength;
        private readonly bool logClientSignature;

        public SDKInfo(string str)
        {
            // The default of 104857600 bytes (100 * 1024 * 1024) is set before the empty-string
            // return, so an empty settings string still gets it.
            maxRequestLength = 104857600; //Default is 100 Mb
            if (string.IsNullOrEmpty(str))
                return;
            RawString = str;
            foreach (string s in str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Only the text between the first and second '=' is kept, so a value that itself
                // holds '=' is cut short. Entries without '=' are skipped.
                string[] ss = s.Trim().Split(new char[] { '=' });
                if (ss.Length < 2)
                    continue;
                // All double quotes are removed, not only surrounding ones. A key that appears
                // twice keeps its last value.
                string v = ss[1].Trim().Replace("\"", "");
                if (ss[0].EqualsIgnoreCase("Product"))
                {
                    ProductName = v;
                }
                else if (ss[0].EqualsIgnoreCase("Version"))
                {
                    Version = v;
                }
                else if (ss[0].EqualsIgnoreCase("WSVersion") || ss[0].EqualsIgnoreCase("WsVersion"))
                {
                    WSVersion = v;
                }
                else if (ss[0].EqualsIgnoreCase("CheckLicense"))
                {
                    CheckLicense = v;
                }
                else if (ss[0].EqualsIgnoreCase("Expiration"))
                {
                    Expiration = v;
                }
                else if (ss[0].EqualsIgnoreCase("LicenceFor"))
                {
                    LicenceFor = v;
                }
                else if (ss[0].EqualsIgnoreCase("InstallDir"))
                {
                    InstallDir = v;
                }
                else if (ss[0].EqualsIgnoreCase("Environment"))
                {
                    Logger.Log("[SDKInfo]Environment name is " + v, Logger.Verbosity.DEFAULT);
                    Environment = v;
                }
                else if (ss[0].EqualsIgnoreCase("MaxRequestLength"))
                {
                    // A value that does not parse makes TryParse write 0, which replaces the
                    // default.
                    long.TryParse(v, out maxRequestLength);
                }
                else if (ss[0].EqualsIgnoreCase("LogClientSignature"))
                {
                    Logger.Log("[SDKInfo]LogClientSignature is " + v, Logger.Verbosity.DEFAULT);
                    // bool.TryParse ignores case, so "True" and "true" both give true; anything
                    // else gives false.
                    bool.TryParse(v, out logClientSignature);
                }
                else if (ss[0].EqualsIgnoreCase("RemoteSigning"))
                {
                    Logger.Log("[SDKInfo]RemoteSigning is " + v, Logger.Verbosity.DEFAULT);
                    // This comparison is case-sensitive, so "True" gives false here, unlike
                    // LogClientSignature.
                    RemoteSigning = "true".Equals(v);
                }
                else if (ss[0].EqualsIgnoreCase("LicCertValidTo"))
                {
                    LicCertValidTo = v;
                }
                else if (ss[0].EqualsIgnoreCase("HSMCertsManagement"))
                {
                    Logger.Log("[SDKInfo]HSMCertsManagement is " + v, Logger.Verbosity.DEFAULT);
                    HSMCertsManagement = "true".Equals(v);
                }
            }
        }
#endregion


#region Properties
        public string RawString { get; private set; }
        /// <summary>
        /// @method public string ProductName()
        ///
        /// @summary Gets the value of "Product" key.
        /// </summary>
        public string ProductName { get; private set; }
        /// <summary>
        /// @method public string Version()
        ///
        /// @summary Gets the value of "Version" key.
        /// </summary>
        public string Version { get; private set; }
        /// <summary>
        /// @method public string WSVersion()
        ///
        /// @summary Gets the value of "WSVersion" key.
        /// </summary>
        public string WSVersion { get; private set; }
        /// <summary>
        /// @method public string CheckLicense()
        ///
        /// @summary Gets the value of "CheckLicense" key.
        /// </summary>
        public string CheckLicense { get; private set; }
        /// <summary>
        /// @method public string Expiration()
        ///
        /// @summary Gets the value of "Expiration" key.
        /// </summary>
        public string Expiration { get; private set; }

        /// <summary>
        /// @method public string LicenceFor()
        ///
        /// @summary Gets the value of "LicenceFor" key.
        /// </summary>
        public string LicenceFor { get; private set; }

        /// <summary>
        /// @method public string InstallDir()
        ///
        /// @summary Gets the value of "InstallDir" key.
        /// </summary>
        public string InstallDir { get; private set; }

        /// <summary>
        /// @method public string Environment()
        ///
        /// @summary Gets the value of "Environment" key.
        /// </summary>
        public string Environment { get; private set; }
        public long MaxRequestLength { get { return maxRequestLength; } }
        public bool LogClientSignature { get { return logClientSignature; } }
        public bool RemoteSigning { get; private set; }
        public string LicCertValidTo { get; private set; }
        public bool HSMCertsManagement { get; private set; }
        public bool FromFormFlowAuth = false;
#endregion

        /// <summary>
        /// @method public bool IsValid()
        ///
        /// @summary Performs an expiration check against the 
        /// expiration of the SDK and the validity of the license certificate.
        ///
        /// @return "True" 
        /// - if this class object's ProductName parameter is not null or empty and neither
        /// the expiration date nor the license certificate validity date lies before the current time.
        ///
        /// @return "False" - if this class object's ProductName parameter is null or empty,
        /// or if the expiration date or the license certificate validity date lies before the current time.
        /// </summary>
        public bool IsValid()
        {
            // A missing Product entry always makes the settings invalid, whatever the dates say.
            if (string.IsNullOrEmpty(ProductName))
                return false;
            
            DateTime exp;
            // A missing or unparseable date skips its check and does not make the licence invalid.
            if(!string.IsNullOrEmpty(Expiration))
            {
                if (DateTime.TryParse(Expiration, out exp))
                {
                    // A parsed time with no zone is treated as UTC by ToLocalTime. So "2030-01-01"
                    // means midnight UTC, shifted to local time before it is compared.
                    var expLocalTime = exp.ToLocalTime();
                    if (expLocalTime.CompareTo(DateTime.Now) < 0)
                        return false;
                }
            }

            if (!string.IsNullOrEmpty(LicCertValidTo))
            {
                DateTime licCertValidTo;
                if (DateTime.TryParse(LicCertValidTo, out licCertValidTo))
                {
                    var licCertValidToLocalTime = licCertValidTo.ToLocalTime();
                    if (licCertValidToLocalTime.CompareTo(DateTime.Now) < 0)
                        return false;
                }
            }

            return true;
        }
    }
}
