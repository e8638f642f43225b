using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Web;

namespace QuameLor.Core.FormFlowSignerInfoService
{
    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void GetInfoCompletedEventHandler(object sender, GetInfoCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.9032.0")]
    public delegate void GetTokenCompletedEventHandler(object sender, GetTokenCompletedEventArgs e);
}
