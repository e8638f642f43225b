// Stand-in for the LTD (long-term docs / PDF) web service, ltd.asmx, namespace
// http://dalvavia.com/longtermdocs/: the operations the login agent calls (GetVersionInfo).
using System.Net;
using System.Reflection;
using System.Xml;

namespace StubServers
{
    internal sealed class LtdService : SoapService
    {
        internal const string PathName = "ltd.asmx";

        protected override string ServiceNamespace => "http://dalvavia.com/longtermdocs/";

        protected override bool Answer(string operation, XmlElement request, HttpListenerRequest httpRequest, XmlWriter response)
        {
            switch (operation)
            {
                case "GetVersionInfo":
                    // The version of this stand-in and the user the request was sent for.
                    response.WriteElementString("GetVersionInfoResult", ServiceNamespace,
                        "LTD stand-in " + Assembly.GetExecutingAssembly().GetName().Version + "; user " + (GetBasicUser(httpRequest) ?? "anonymous"));
                    return true;
            }
            return false;
        }
    }
}
