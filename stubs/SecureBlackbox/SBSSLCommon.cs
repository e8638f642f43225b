// Stand-in for SecureBlackbox unit SBSSLCommon (not served): the TLS error the HTTPS client throws
// and the process-wide TLS settings. TLS itself is done by HttpWebRequest (SBHTTPSClient).
using System;

namespace SBSSLCommon
{
    /// <summary>A TLS connection could not be set up (handshake, trust of the server certificate).</summary>
    public class EElSSLError : SBUtils.ESecureBlackboxError
    {
        public EElSSLError(string message) : base(message) { }
        public EElSSLError(string message, int errorCode) : base(message, errorCode) { }
        public EElSSLError(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>Switches kept for the whole process.</summary>
    public class TElSSLEnvironment
    {
        internal TElSSLEnvironment() { }

        public TElSSLMemoryManager MemoryManager { get; } = new TElSSLMemoryManager();
    }

    /// <summary>
    /// Whether the TLS buffers are pooled between connections. When off, the HTTPS client keeps
    /// no connection open after a request (HttpWebRequest.KeepAlive = false).
    /// </summary>
    public class TElSSLMemoryManager
    {
        internal TElSSLMemoryManager() { }

        public bool Enabled { get; set; } = true;
    }

    public static class __Global
    {
        static readonly TElSSLEnvironment environment = new TElSSLEnvironment();

        public static TElSSLEnvironment SSLEnvironment() => environment;
    }
}
