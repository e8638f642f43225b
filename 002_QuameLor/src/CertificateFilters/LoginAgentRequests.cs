/*
 * Defines the request messages sent to the login agent over pipes. Each subclass passes a display
 * name and a command constant to the Request base, then stores its payload in Data. The handshake,
 * goodbye and load-login requests serialize a small options object to JSON with Newtonsoft.Json,
 * while the broadcast listener request stores its Data string as given. The classes are split
 * across the CertificateFilters and QuameLor.Core.Login.Agent.Requests namespaces.
 */
using QuameLor.Core.Login.Agent.Requests;
using Newtonsoft.Json;

namespace CertificateFilters {
    
    class GoodbyeRequest : Request
    {
        internal GoodbyeRequest(string broadcastListenerID) : base("GoodbyeRequest", QuameLor.Core.Login.Agent.LoginAgentCommunicationPipeServer.CommandNames.GoodbyeCommand) {
            // The goodbye payload carries only the listener ID. When the caller has no broadcast
            // listener, that ID is null and is written as a JSON null.
            string json = JsonConvert.SerializeObject(new QuameLor.Core.Login.Agent.HandshakeData{
                BroadcastListenerID = broadcastListenerID
            });
            
            Data = json;
        }
    }

}
namespace QuameLor.Core.Login.Agent.Requests {
    public class HandshakeRequest : Request {

        internal HandshakeRequest(string broadcastListenerID = null) : base("HandshakeRequest", LoginAgentHandshakePipeServer.HandshakeConstants.HandshakeCommand) {

            string json = JsonConvert.SerializeObject(new HandshakeData {
                BroadcastListenerID = broadcastListenerID
            });

            Data = json;
        }
    
    }

    public class LoadLoginRequest : Request {

        internal LoadLoginRequest(bool forceReload) : base("LoadLoginRequest", LoginAgentCommunicationPipeServer.CommandNames.LoadLoginCommand) {

            string json = JsonConvert.SerializeObject(new CertificateFilters.ReloadOptions {
                ForceReload = forceReload
            });

            Data = json;
        }
    }
}


namespace CertificateFilters {
    
    class BroadcastListenerRequest : Request
    {
        public BroadcastListenerRequest(string data) : base("BroadcastRequest", QuameLor.Core.Login.Agent.LoginAgentBroadcastListener.CommandConstants.CommandName) {
            Data = data;
        }
    }
}

namespace QuameLor.Core.Login.Agent.Requests {
    /// <summary>
    /// Holds one pipe request: Name labels it, Command holds a command constant taken from a pipe
    /// server class, and Data holds the payload string. Name can be set only from within this
    /// class.
    /// </summary>
    public class Request {
        private string _name;
        private string _command;
        private string _data;

        internal Request(string name, string command) {
            Name = name;
            Command = command;
        }

        public Request() {

        }

        public string Name {
            get { return this._name; }
            private set {
                this._name = value;
            }
        }

        public string Command {
            get { return this._command; }
            set { 
                this._command = value;
            }
        }

        public string Data {
            get { return this._data; }
            set {
                this._data = value;
            }
        }
    }
}
