/*
 * Resolves and caches a licence file path, and defines a holder that pairs an HTTP request with
 * its response callback.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO;
using System.Net.NetworkInformation;
using System.Net;
using System.Security;

namespace DocumentSigning
{
    public partial class IsdsService
    {
        private static string GetConfigFilePath()
        {
            // Rebuilds the path when it is unset or its file is missing, so a missing file is
            // rebuilt and logged again on every call.
            if(configFilePath == null || !File.Exists(configFilePath))
            {
                // Plain concatenation adds no separator.
                configFilePath = QuameLor.Core.Util.GetHomeFolder() + "DBSig_lic_ltd_sig.lin";
                QuameLor.Core.Logger.DebugLog("Licence file path - " + configFilePath);
            }
            return configFilePath;
        }

        public class AsyncRequestState
        {
            public System.Net.HttpWebRequest Request;
            public Action<HttpWebResponse> Callback;
        }
    }
}
