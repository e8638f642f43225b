/*
 * Reads Windows version details from the HKLM CurrentVersion registry key and composes a readable
 * FullName from product label, build with revision, service pack and bitness. LoadFromRegistry is
 * the only code that fills an instance, since all setters are private, and it returns null when
 * the key cannot be opened. Builds with Major 10 are split three ways by CurrentBuild: builds up
 * to 19042 use ReleaseId, later ones use DisplayVersion, and builds from 22000 up are relabelled
 * Windows 11. The two static helpers turn those labels into fixed version strings. IsWin10OrHigher
 * and IsWin11OrHigher answer from the loaded Major and CurrentBuild.
 */
using Microsoft.Win32;
using System;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
    public class OSVersion
    {
        private Int32 _major;
        private Int32 _currentBuild;
        private Int32 _ubr;
        /// <summary>
        /// Holds 64 or 32, taken from Util.IsOS64Bit when the registry is loaded.
        /// </summary>
        private Int32 _bitness;
        private string _productName;
        private string _servicePack;
        private string _releaseId;
        private string _displayVersion;
        private string _editionId;
        private string _fullName;

        public OSVersion()
        {
        }

        public Int32 Major
        {
            get
            {
                return _major;
            }
            private set
            {
                _major = value;
            }
        }

        public Int32 CurrentBuild
        {
            get
            {
                return _currentBuild;
            }
            private set
            {
                _currentBuild = value;
            }
        }

        public Int32 UBR
        {
            get
            {
                return _ubr;
            }
            private set
            {
                _ubr = value;
            }
        }

        public Int32 Bitness
        {
            get
            {
                return _bitness;
            }
            private set
            {
                _bitness = value;
            }
        }

        public string ProductName
        { 
            get
            {
                return _productName;
            }
            private set
            {
                _productName = value;
            }
        }

        public string ServicePack
        {
            get
            {
                return _servicePack;
            }
            private set
            {
                _servicePack = value;
            }
        }

        public string ReleaseId
        {
            get
            {
                return _releaseId;
            }
            private set
            {
                _releaseId = value;
            }
        }

        public string DisplayVersion
        {
            get
            {
                return _displayVersion;
            }
            private set
            {
                _displayVersion = value;
            }
        }

        public string EditionId
        {
            get
            {
                return _editionId;
            }
            private set
            {
                _editionId = value;
            }
        }

        public string FullName
        {
            get
            {
                return _fullName;
            }
            private set
            {
                _fullName = value;
            }
        }

        /// <summary>
        /// Missing values do not throw: Convert.ToInt32 of null gives 0 and Convert.ToString of
        /// null gives an empty string, so a system without CurrentMajorVersionNumber ends up with
        /// Major 0 and skips the Windows 10 branch.
        /// </summary>
        public static OSVersion LoadFromRegistry()
        {
            var osInfo = new OSVersion();

            var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
            if (key == null)
                return null;

            // Get OS version name
            osInfo = new OSVersion()
            {
                Major = Convert.ToInt32(key.GetValue("CurrentMajorVersionNumber")),
                ProductName = Convert.ToString(key.GetValue("ProductName")),
                Bitness = Util.IsOS64Bit() ? 64 : 32
            };

            string result = osInfo.ProductName;

            int localResult;
            // If CurrentBuild is missing or not numeric, both CurrentBuild and localResult stay 0,
            // and 0 later falls into the ReleaseId branch.
            if (Int32.TryParse(Convert.ToString(key.GetValue("CurrentBuild")), out localResult))
                osInfo.CurrentBuild = localResult;

            //Windows Vista / 7
            if (osInfo.CurrentBuild > 0 && (osInfo.CurrentBuild == 6001 || osInfo.CurrentBuild == 7601))
                osInfo.ServicePack = "SP1";
            else if (osInfo.CurrentBuild == 6002)
                osInfo.ServicePack = "SP2";

            //Windows 10
            if (osInfo.Major == 10)
            {
                // Builds up to 19042 read ReleaseId; e.g. ReleaseId "2009" appends " (2009.1)" to
                // the product name.
                if (osInfo.CurrentBuild <= 19042)
                {
                    osInfo.ReleaseId = Convert.ToString(key.GetValue("ReleaseId"));
                    result += " (" + ReleaseIDsToVersion(osInfo.ReleaseId) + ")";
                }
                else // >= CurrentBuild 19043
                {
                    osInfo.DisplayVersion = Convert.ToString(key.GetValue("DisplayVersion"));
                    // localResult equals CurrentBuild here, because a failed parse leaves
                    // CurrentBuild at 0 and never reaches this branch; builds 19043 to 21999
                    // append the mapped DisplayVersion, e.g. "21H2" gives " (21H2.2130)".
                    if (localResult < 22000)
                        result += " (" + ReleaseIDsToVersionNewFormat(osInfo.DisplayVersion) + ")";
                    else //Win11
                    {
                        // From build 22000 the registry ProductName is replaced and the label is
                        // built from EditionId and DisplayVersion, e.g. "Windows 11 Professional
                        // 23H2"; empty values are left out.
                        result = osInfo.ProductName = "Windows 11";
                        osInfo.EditionId = Convert.ToString(key.GetValue("EditionId"));
                        if (!string.IsNullOrEmpty(osInfo.EditionId))
                            result += " " + osInfo.EditionId;
                        if (!string.IsNullOrEmpty(osInfo.DisplayVersion))
                            result += " " + osInfo.DisplayVersion;
                    }
                }

                // UBR is only read on the Major 10 path; elsewhere it stays 0, so the build text
                // shows no revision.
                object revisionObj;
                if ((revisionObj = key.GetValue("UBR")) != null)
                {
                    Int32 localUBR;
                    localUBR = Convert.ToInt32(revisionObj);
                    osInfo.UBR = localUBR;
                }
            }


            string fullName;
            // Build text is "CurrentBuild.UBR" when a revision is known, e.g. 22631 and 3593 give
            // "22631.3593"; otherwise it is the build number alone.
            if (osInfo.UBR > 0)
                fullName = string.Format("{0}.{1}", osInfo.CurrentBuild, osInfo.UBR);
            else
                fullName = string.Format("{0}", osInfo.CurrentBuild);

            // FullName joins the product label, the build text passed to Util.StringOrDefault with
            // the " Build {0}" format, the service pack with a leading space when set, and a
            // 64-bit or 32-bit suffix.
            osInfo.FullName = string.Format("{0}{1}{2}{3}", result, Util.StringOrDefault(fullName, " Build {0}"), string.IsNullOrEmpty(osInfo.ServicePack) ? string.Empty : " " + osInfo.ServicePack, Util.IsOS64Bit() ? " (64-bit)" : " (32-bit)");

            return osInfo;
        }

        public bool IsWin10OrHigher()
        {
            return this.Major >= 10;
        }

        /// <summary>
        /// Uses the same 22000 build threshold as LoadFromRegistry, which also checks Major 10
        /// before deciding on Windows 11; a Major of 0 from a missing value gives false.
        /// </summary>
        public bool IsWin11OrHigher()
        {
            if (this.Major >= 10)
                return this.CurrentBuild >= 22000;
            return false;
        }

        #region Static
        /// <summary>
        /// Maps a numeric ReleaseId through the fixed table below; a number not in the table gives
        /// the "unknown Win10 version" text, and an empty or non-numeric value, as when ReleaseId
        /// is missing, gives "version not known".
        /// </summary>
        static string ReleaseIDsToVersion(string version)
        {
            int testVersion;
            if (Int32.TryParse(version, out testVersion))
            {
                if (testVersion == 1511)
                    return "1511.3";
                if (testVersion == 1607)
                    return "1607.2";
                if (testVersion == 1703)
                    return "1703.5";
                if (testVersion == 1709)
                    return "1709.4";
                if (testVersion == 1803)
                    return "1803.5";
                if (testVersion == 1809)
                    return "1809.5";
                if (testVersion == 1903)
                    return "1903.4";
                if (testVersion == 1909)
                    return "1909.1";
                if (testVersion == 2004)
                    return "2004.1";
                if (testVersion == 2009)
                    return "2009.1";

                return string.Format("Release ID {0}, unknown Win10 version.", testVersion);
            }
            else
                return string.Format("Release ID {0}, version not known.", version);
        }

        /// <summary>
        /// Labels are compared through the EqualsIgnoreCase extension; null or an unlisted label
        /// falls through to the not-known text, with Util.StringValueOrNullStr supplying printable
        /// text for null.
        /// </summary>
        static string ReleaseIDsToVersionNewFormat(string version)
        {
            if (version != null)
            {
                if (version.EqualsIgnoreCase("21h1"))
                {
                    return "21H1.1415";
                }
                if (version.EqualsIgnoreCase("21H2"))
                {
                    return "21H2.2130";
                }
                if (version.EqualsIgnoreCase("22H2"))
                {
                    return "22H2.3527";
                }
            }
            return string.Format("Release ID {0}, version not known.", Util.StringValueOrNullStr(version));
        }
        #endregion
    }
}
