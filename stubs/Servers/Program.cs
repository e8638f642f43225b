// Stand-in for the servers the code calls (LTD/PDF service, QWS/TSP service, ...): one HttpListener on
// 127.0.0.1 that hands each request to the service whose file name ends the request path
// (e.g. /ws/ltd.asmx -> the LTD service), or else to the service whose name is the path's first
// segment (e.g. /sharepoint/... -> the SharePoint site). Usage: StubServers.exe [port]   (default 8765)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;

namespace StubServers
{
    internal static class Program
    {
        /// <summary>
        /// The services, keyed by the last segment of their path, or by the first for a site that
        /// answers a whole tree of paths (case-insensitive).
        /// </summary>
        private static readonly Dictionary<string, IStubService> Services =
            new Dictionary<string, IStubService>(StringComparer.OrdinalIgnoreCase)
            {
                { LtdService.PathName, new LtdService() },
                { QwsService.PathName, new QwsService() },
                { TsaService.PathName, new TsaService() },
                { SharePointService.PathName, new SharePointService() },
                { PortalService.PathName, new PortalService() },
            };

        private static int Main(string[] args)
        {
            int port = 8765;
            if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine("usage: StubServers.exe [port]");
                return 2;
            }
            string prefix = string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening on " + prefix + " (" + string.Join(", ", Services.Keys) + ")");

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            var accept = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true };
            accept.Start();
            stop.WaitOne();
            listener.Stop();
            return 0;
        }

        private static void Serve(HttpListenerContext context)
        {
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string name = path.Substring(path.LastIndexOf('/') + 1);
                if (Services.TryGetValue(name, out IStubService service) || Services.TryGetValue(path.Split('/')[1], out service))
                {
                    service.Handle(context);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, path, context.Response.StatusCode);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { context.Response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (Exception) { }
            }
        }
    }

    internal interface IStubService
    {
        void Handle(HttpListenerContext context);
    }
}
