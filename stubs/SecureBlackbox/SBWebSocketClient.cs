// Stand-in for SecureBlackbox unit SBWebSocketClient (not served): the connection the HTTPS
// client is about to open, handed to its OnBeforeWebSocketClientUsed event.
using System;

namespace SBWebSocketClient
{
    public class TElWebSocketClient
    {
        internal TElWebSocketClient(Uri target)
        {
            Address = target.Host;
            Port = target.Port;
        }

        /// <summary>Host the connection goes to.</summary>
        internal string Address { get; }

        internal int Port { get; }
    }
}
