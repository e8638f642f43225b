/*
 * Maps a signing certificate to a service environment by testing its subject common name against
 * three looked-up strings, and closes and clears the active connection. It also declares a holder
 * that pairs an HTTP request with a callback taking an HTTP response.
 */
using QuameLor.Core;
using QuameLor.Core.Logging;
using SBX509;
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Net.Security;
using System.ServiceModel;
using System.Web.Services;

namespace App.Signing
{
    public partial class IsdsClient
    {
        internal static QuameLor.Core.ServiceEnvironment? GetServiceEnvironment(TElX509Certificate certificate)
        {
            if (certificate == null)
            {
                return null;
            }
            else
            {
                // Tests run in the order Prod, Test, Pre, so a name containing several of the
                // strings takes the first match.
                if (certificate.SubjectName.CommonName.Contains(StringTable.GetString2(331791)))
                    return ServiceEnvironment.Prod;
                else if (certificate.SubjectName.CommonName.Contains(StringTable.GetString2(331830)))
                    return ServiceEnvironment.Test;
                else if (certificate.SubjectName.CommonName.Contains(StringTable.GetString2(331867)))
                    return ServiceEnvironment.Pre;
            }
            // A certificate whose name matches none of the strings gets null, the same as a null
            // certificate.
            return null;
        }
        void CloseChannel()
        {
            // Close is called without a null check, so ActiveConnection must be set before this
            // runs.
            ActiveConnection.Close();
            ActiveConnection = null;
        }
        public class PendingRequest
        {
            public HttpWebRequest request;
            public Action<HttpWebResponse> callback;
        };
    }
}
