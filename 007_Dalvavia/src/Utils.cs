using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;

namespace Dalvavia
{
  /// <summary>
  /// Shared helpers of the Dalvavia libraries: debug log, temporary paths, HTTP queries and
  /// small string conversions.
  /// </summary>
  public static class Utils
  {
    /// <summary>
    /// Log levels, numbered as the native SignPDF library numbers them: a higher value is a more
    /// detailed message, None writes nothing.
    /// </summary>
    public enum LogLevels
    {
      None = 0,
      Critical = 1,
      Error = 2,
      Warning = 3,
      Info = 4,
      Debug = 5,
      Trace = 6
    }

    #region Log

    [ThreadStatic]
    private static string _LogID;

    /// <summary>
    /// Id of the log the calling thread writes to (per thread); the log file is named by it, an
    /// empty id writes to the process's own log file.
    /// </summary>
    public static string LogID
    {
      get { return _LogID ?? ""; }
      set { _LogID = value ?? ""; }
    }

    private static readonly object LogLock = new object();

    /// <summary>
    /// Folder of the debug logs, ending with a separator, taken from the DebugLogPath setting;
    /// empty when no log folder is set (logging is then off).
    /// </summary>
    public static string LogDir
    {
      get
      {
        string dir = ReadConfig(() => Configuration.DebugLogPath);
        if (string.IsNullOrEmpty(dir)) return "";
        return dir.EndsWith(Path.DirectorySeparatorChar.ToString()) || dir.EndsWith("/") || dir.EndsWith("\\")
          ? dir : dir + Path.DirectorySeparatorChar;
      }
    }

    /// <summary>
    /// The most detailed level written (DebugLogLevel setting, Info by default).
    /// </summary>
    public static LogLevels LogLevel
    {
      get { return (LogLevels)ReadConfig(() => Configuration.GetInt("DebugLogLevel", (int)LogLevels.Info, true)); }
    }

    /// <summary>
    /// Reads a setting with the configuration's own logging turned off on this thread, so that
    /// the configuration reader, which logs through here, does not call back into the log.
    /// </summary>
    private static T ReadConfig<T>(Func<T> read)
    {
      bool disabled = Configuration.DebugLogDisabled;
      Configuration.DebugLogDisabled = true;
      try { return read(); }
      catch { return default(T); }
      finally { Configuration.DebugLogDisabled = disabled; }
    }

    public static string Log(string format, params object[] args)
    {
      return Log(LogLevels.Debug, format, args);
    }

    /// <summary>
    /// Formats the message and appends it to the debug log when the level is within LogLevel and
    /// a log folder is set. Returns the formatted message.
    /// </summary>
    public static string Log(LogLevels level, string format, params object[] args)
    {
      string message = FormatMessage(format, args);
      if (level == LogLevels.None || Configuration.DebugLogDisabled) return message;
      try
      {
        if (level > LogLevel) return message;
        string dir = LogDir;
        if (dir == "") return message;
        string name = LogID != "" ? LogID : Process.GetCurrentProcess().ProcessName;
        string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}:{2}] {3}: {4}{5}",
          DateTime.Now, Process.GetCurrentProcess().Id, System.Threading.Thread.CurrentThread.ManagedThreadId,
          level, message, Environment.NewLine);
        lock (LogLock)
        {
          Directory.CreateDirectory(dir);
          File.AppendAllText(dir + name + ".log", line, new UTF8Encoding(false));
        }
      }
      catch
      {
        // a failing log must never break the caller
      }
      return message;
    }

    private static string FormatMessage(string format, object[] args)
    {
      if (format == null) return "";
      if (args == null || args.Length == 0) return format;
      try
      {
        return string.Format(format, args);
      }
      catch (FormatException)
      {
        return format + " [" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + "]";
      }
    }

    /// <summary>
    /// A string for the log: null as null, anything else quoted.
    /// </summary>
    public static string LogStr(string value)
    {
      return value == null ? "null" : "'" + value + "'";
    }

    /// <summary>
    /// Binary data for the log: its length and the first 32 bytes in hex.
    /// </summary>
    public static string LogData(byte[] data)
    {
      if (data == null) return "null";
      const int shown = 32;
      byte[] head = data;
      if (data.Length > shown)
      {
        head = new byte[shown];
        Array.Copy(data, head, shown);
      }
      return string.Format("{0} B: {1}{2}", data.Length, ConvertToHex(head), data.Length > shown ? "..." : "");
    }

    /// <summary>
    /// A DER certificate for the log: subject, issuer and serial number, or its data when it does
    /// not parse.
    /// </summary>
    public static string LogCert(byte[] certData)
    {
      if (certData == null) return "null";
      try
      {
        var cert = new X509Certificate2(certData);
        return string.Format("Subject: {0}, Issuer: {1}, SN: {2}", cert.Subject, cert.Issuer, cert.SerialNumber);
      }
      catch (Exception)
      {
        return LogData(certData);
      }
    }

    /// <summary>
    /// A password for the log: masked unless Reveal is set.
    /// </summary>
    public static string LogPassword(string password, bool Reveal)
    {
      if (password == null) return "null";
      if (Reveal) return LogStr(password);
      return password == "" ? "''" : "'********'";
    }

    #endregion Log

    #region Install and temporary paths

    /// <summary>
    /// Folder of the installed libraries (where this assembly lies), ending with a separator.
    /// </summary>
    public static string LTD_InstallDir
    {
      get
      {
        string dir = Path.GetDirectoryName(typeof(Utils).Assembly.Location);
        if (string.IsNullOrEmpty(dir)) dir = AppDomain.CurrentDomain.BaseDirectory;
        return dir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? dir : dir + Path.DirectorySeparatorChar;
      }
    }

    /// <summary>
    /// Version of the libraries, sent in the User-Agent of their HTTP requests.
    /// </summary>
    public static string Print2PDF_Version
    {
      get { return typeof(Utils).Assembly.GetName().Version.ToString(); }
    }

    /// <summary>
    /// The libraries' own temporary folder (created when missing), ending with a separator.
    /// </summary>
    public static string GetTempPath()
    {
      string dir = Path.Combine(Path.GetTempPath(), "Dalvavia") + Path.DirectorySeparatorChar;
      Directory.CreateDirectory(dir);
      return dir;
    }

    /// <summary>
    /// Creates a new, empty folder inside GetTempPath and returns it, ending with a separator.
    /// </summary>
    public static string GetTempSubDir()
    {
      string dir = GetTempPath() + Guid.NewGuid().ToString("N") + Path.DirectorySeparatorChar;
      Directory.CreateDirectory(dir);
      return dir;
    }

    /// <summary>
    /// A new unique file path inside GetTempPath: prefix, a unique part and the extension (with
    /// or without its leading dot). The file is not created.
    /// </summary>
    public static string GetTempFileName(string prefix, string extension)
    {
      string ext = string.IsNullOrEmpty(extension) ? "" : (extension.StartsWith(".") ? extension : "." + extension);
      return GetTempPath() + (prefix ?? "") + Guid.NewGuid().ToString("N") + ext;
    }

    [DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
    private static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string path, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int shortPathLength);

    /// <summary>
    /// The path in short (8.3) form; the path as given when it has none or the call is not
    /// available.
    /// </summary>
    public static string GetShortPath(string LongPath)
    {
      if (string.IsNullOrEmpty(LongPath)) return LongPath;
      try
      {
        var shortPath = new StringBuilder(1024);
        return GetShortPathName(LongPath, shortPath, shortPath.Capacity) == 0 ? LongPath : shortPath.ToString();
      }
      catch (Exception)
      {
        return LongPath;
      }
    }

    #endregion Install and temporary paths

    #region Conversions

    /// <summary>
    /// Lower-case hex of the bytes, no separators; "" for null.
    /// </summary>
    public static string ConvertToHex(byte[] data)
    {
      if (data == null) return "";
      var sb = new StringBuilder(data.Length * 2);
      foreach (byte b in data) sb.Append(b.ToString("x2"));
      return sb.ToString();
    }

    /// <summary>
    /// A copy of the object's public state made through XmlSerializer (public fields and
    /// read-write properties; non-public state is not copied).
    /// </summary>
    public static T DeepClone<T>(T source)
    {
      if (source == null) return default(T);
      var serializer = new XmlSerializer(typeof(T));
      using (var ms = new MemoryStream())
      {
        serializer.Serialize(ms, source);
        ms.Position = 0;
        return (T)serializer.Deserialize(ms);
      }
    }

    /// <summary>
    /// Escapes an attribute value of a distinguished name (RFC 4514): the special characters
    /// , + " \ &lt; &gt; ; = get a backslash, as do a leading # or space and a trailing space.
    /// </summary>
    public static string EscapeDN(string value)
    {
      if (string.IsNullOrEmpty(value)) return value ?? "";
      var sb = new StringBuilder(value.Length + 8);
      for (int i = 0; i < value.Length; i++)
      {
        char c = value[i];
        bool escape = ",+\"\\<>;=".IndexOf(c) >= 0 ||
                      (i == 0 && (c == '#' || c == ' ')) ||
                      (i == value.Length - 1 && c == ' ');
        if (escape) sb.Append('\\');
        sb.Append(c);
      }
      return sb.ToString();
    }

    #endregion Conversions

    #region HTTP

    /// <summary>
    /// Optional settings of a QueryUrl request.
    /// </summary>
    public class HttpWebRequestParams
    {
      /// <summary>
      /// Content type of the request body.
      /// </summary>
      public string ContentType = "text/xml; charset=utf-8";
    }

    /// <summary>
    /// Sends the request authenticated by a client certificate (none when null) and returns the
    /// response body.
    /// </summary>
    public static string QueryUrl(string url, X509Certificate2 ClientCert, string Method, string Request, HttpWebRequestParams Params)
    {
      var request = CreateRequest(url, Method, Params);
      if (ClientCert != null) request.ClientCertificates.Add(ClientCert);
      return Send(request, Request, Params);
    }

    /// <summary>
    /// Sends the request with HTTP basic authentication (none when the user is empty) and returns
    /// the response body.
    /// </summary>
    public static string QueryUrl(string url, string Username, string Password, string Method, string Request, HttpWebRequestParams Params)
    {
      var request = CreateRequest(url, Method, Params);
      if (!string.IsNullOrEmpty(Username))
      {
        string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(Username + ":" + (Password ?? "")));
        request.Headers[HttpRequestHeader.Authorization] = "Basic " + credentials;
      }
      return Send(request, Request, Params);
    }

    private static HttpWebRequest CreateRequest(string url, string Method, HttpWebRequestParams Params)
    {
      Log(LogLevels.Info, "QueryUrl({0}, {1})", url, Method);
      var request = (HttpWebRequest)WebRequest.Create(url);
      request.Method = string.IsNullOrEmpty(Method) ? "GET" : Method;
      request.UserAgent = "Long-Term Docs " + Print2PDF_Version;
      ProxyOptions.SetupConnectionStatic(request);
      return request;
    }

    private static string Send(HttpWebRequest request, string Body, HttpWebRequestParams Params)
    {
      try
      {
        if (!string.IsNullOrEmpty(Body) && request.Method != "GET" && request.Method != "HEAD")
        {
          byte[] data = Encoding.UTF8.GetBytes(Body);
          request.ContentType = (Params ?? new HttpWebRequestParams()).ContentType;
          request.ContentLength = data.Length;
          using (var stream = request.GetRequestStream())
            stream.Write(data, 0, data.Length);
        }
        using (var response = (HttpWebResponse)request.GetResponse())
        using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
        {
          string result = reader.ReadToEnd();
          Log(LogLevels.Info, "QueryUrl - HTTP {0}, {1} characters received", (int)response.StatusCode, result.Length);
          return result;
        }
      }
      catch (WebException e)
      {
        var response = e.Response as HttpWebResponse;
        Log(LogLevels.Error, "QueryUrl({0}) failed: HTTP {1}, {2}", request.RequestUri,
          response != null ? ((int)response.StatusCode).ToString() : "-", e.Message);
        throw;
      }
    }

    #endregion HTTP
  }
}
