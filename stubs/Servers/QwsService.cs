// Stand-in for the QWS / LansaTro TSP web service, default.asmx, namespace
// http://dalvavia.com/lansatro/: the operations the login agent calls (GetVersionInfo).
using System.Net;
using System.Reflection;
using System.Xml;

namespace StubServers
{
    internal sealed class QwsService : SoapService
    {
        internal const string PathName = "default.asmx";

        protected override string ServiceNamespace => "http://dalvavia.com/lansatro/";

        protected override bool Answer(string operation, XmlElement request, HttpListenerRequest httpRequest, XmlWriter response)
        {
            switch (operation)
            {
                case "GetVersionInfo":
                    // The version of this stand-in and the user the request was sent for.
                    response.WriteElementString("GetVersionInfoResult", ServiceNamespace,
                        "QWS stand-in " + Assembly.GetExecutingAssembly().GetName().Version + "; user " + (GetBasicUser(httpRequest) ?? "anonymous"));
                    return true;
            }
            return false;
        }
    }
}
