using System;
using System.Net;

namespace Dalvavia
{
  /// <summary>
  /// Proxy of the libraries' outgoing HTTP requests, set by the ProxyURL, ProxyUser and ProxyPass
  /// settings; without ProxyURL a request keeps the system's default proxy.
  /// </summary>
  public class ProxyOptions
  {
    public static void SetupConnectionStatic(HttpWebRequest request)
    {
      if (request == null) return;
      string url = Configuration.GetString("ProxyURL", "");
      if (string.IsNullOrEmpty(url)) return;

      var proxy = new WebProxy(url, true);
      string user = Configuration.GetString("ProxyUser", "");
      if (!string.IsNullOrEmpty(user))
        proxy.Credentials = new NetworkCredential(user, Configuration.GetString("ProxyPass", "", true, true));
      else
        proxy.UseDefaultCredentials = true;
      request.Proxy = proxy;
      Utils.Log(Utils.LogLevels.Debug, "ProxyOptions - request {0} goes through proxy {1}", request.RequestUri, url);
    }
  }
}
