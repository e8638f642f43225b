using System;
using System.Linq;
using QuameLor.Core.Logging;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    /// <summary>
    /// Client info
    /// </summary>
    public class SDKInfo
    {
        /// <summary>
        /// Default of 100 MiB (100 × 1024 × 1024 = 104,857,600 bytes), kept when the string has no
        /// MaxRequestLength entry. A value that fails to parse sets it to 0, because TryParse
        /// writes 0 to its out argument on failure.
        /// </summary>
        readonly long _MaxRequestLength = 100L * 1024L * 1024L;
        /// <summary>
        /// Stays false unless LogClientSignature parses. bool.TryParse accepts "true" in any case,
        /// whereas RemoteSigning and HSMCertsManagement below match only the exact text "True".
        /// </summary>
        readonly bool _LogClientSignature = false;

        public bool FromFormFlowAuth;

        /// <summary>
        /// A null or empty string leaves every string property null and keeps the field defaults.
        /// </summary>
        public SDKInfo(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                RawString = str;
                // Empty segments are dropped, so a trailing ';' or ";;" adds nothing.
                string[] strs = str.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < strs.Length; ++i)
                {
                    // Splits on every '=' and uses only the first two parts, so "Key=a=b" yields
                    // the value "a".
                    string[] substrs = strs[i].Trim().Split( new char[] { '=' } );
                    // Segments without '=' are ignored.
                    if (substrs.Length >= 2)
                    {
                        // Quotes are removed anywhere in the value, not only at its ends.
                        string value = substrs[1].Trim().Replace("\"", "");
                        // Unknown keys are ignored. A repeated key overwrites the earlier value.
                        if (substrs[0].EqualsIgnoreCase("ProductName")) ProductName = value;
                        else if (substrs[0].EqualsIgnoreCase("Version")) Version = value;
                        else if (substrs[0].EqualsIgnoreCase("WSVersion") || substrs[0].EqualsIgnoreCase("WSPRVersion")) WSVersion = value;
                        else if (substrs[0].EqualsIgnoreCase("CheckLicense")) CheckLicense = value;
                        else if (substrs[0].EqualsIgnoreCase("Expiration")) Expiration = value;
                        else if (substrs[0].EqualsIgnoreCase("LicenceFor")) LicenceFor = value;
                        else if (substrs[0].EqualsIgnoreCase("InstallDir")) InstallDir = value;
                        else if (substrs[0].EqualsIgnoreCase("Environment")) { Logging.Logger.Log("<SDKInfo> Parsing environment marker: " + value); Environment = value; }
                        else if (substrs[0].EqualsIgnoreCase("MaxRequestLength")) long.TryParse(value, out _MaxRequestLength);
                        else if (substrs[0].EqualsIgnoreCase("LogClientSignature")) { Logging.Logger.Log("<SDKInfo> Parsing LogClientSignature marker: " + value); bool.TryParse(value, out _LogClientSignature); }
                        else if (substrs[0].EqualsIgnoreCase("RemoteSigning")) { Logging.Logger.Log("<SDKInfo> Parsing RemoteSigning marker: " + value); RemoteSigning = "True".Equals(value); }
                        else if (substrs[0].EqualsIgnoreCase("LicCertValidTo")) LicCertValidTo = value;
                        else if (substrs[0].EqualsIgnoreCase("HSMCertsManagement")) {Logging.Logger.Log("<SDKInfo> Parsing CertsManagement marker: " + value); HSMCertsManagement = "True".Equals(value); }

                    }
                }
            }
        }

        /// <summary>
        /// The source string used to construct this SDKInfo instance
        /// </summary>
        public string RawString { get; private set; }
        /// <summary>
        /// The name of the product / client SDK
        /// </summary>
        public string ProductName { get; private set; }
        /// <summary>
        /// The version of the product / client SDK
        /// </summary>
        public string Version { get; private set; }
        /// <summary>
        /// Concrete version of the client (provider) SDK, denoting which version the customer uses (this infos is used only on the service itself)
        /// </summary>
        public string WSVersion { get; private set; }
        public string CheckLicense { get; private set; }
        /// <summary>
        /// Datetime string of the point in time, when this SDK instance will expire
        /// </summary>
        public string Expiration { get; private set; }
        public string LicenceFor { get; private set; }
        /// <summary>
        /// path this SDKs installation directory
        /// </summary>
        public string InstallDir { get; private set; }
        /// <summary>
        /// The signature service environment this SDK was configured to use (if any, else an empty string)
        /// </summary>
        public string Environment { get; private set; }
        /// <summary>
        /// Maxium number of bytes a request can carry. Useful e.g. for estimating document size after adding visible signature, etc.
        /// </summary>
        public long MaxRequestLength { get { return _MaxRequestLength; } }
        public bool LogClientSignature { get { return _LogClientSignature; } }
        /// <summary>
        /// Indicates, if the remote signing feature from the file service is enabled.
        /// </summary>
        public bool RemoteSigning { get; private set; } = false;
        /// <summary>
        /// Indicates the licence certificate validity period
        /// </summary>
        public string LicCertValidTo { get; private set; }
        public bool HSMCertsManagement { get; private set; } = false;

        /// <summary>
        /// Check sanity of this instance
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // ProductName is the only required entry.
            if (String.IsNullOrEmpty(this.ProductName)) return false;

            // A missing or unparseable date does not fail the check.
            if (!string.IsNullOrEmpty(Expiration))
            {
                DateTime dt;
                if (DateTime.TryParse(Expiration, out dt))
                {
                    // A date parsed without an offset has Kind Unspecified, and ToLocalTime treats
                    // it as UTC. A date that carries an offset is already local and stays
                    // unchanged.
                    DateTime tmp = dt.ToLocalTime();
                    // Only a time strictly before now fails, so a date equal to now still passes.
                    if (tmp.CompareTo(DateTime.Now) < 0) return false;

                }
            }

            // Uses the same rules as Expiration.
            if (!string.IsNullOrEmpty(LicCertValidTo))
            {
                DateTime dt;
                if (DateTime.TryParse(LicCertValidTo, out dt))
                {
                    DateTime tmp = dt.ToLocalTime();
                    if (tmp.CompareTo(DateTime.Now) < 0) return false;
                }
            }

            return true;
        }
    }
}
