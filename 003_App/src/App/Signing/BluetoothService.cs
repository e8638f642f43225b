using System;
using System.Xml;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Requests;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.Logging;

namespace App.Signing
{
    /// <summary>
    /// Sends requests to the Bluetooth signing device (AppSettings.BtService). A request goes out
    /// as its XML through the transport of the connected device and the device's XML answer is
    /// parsed into the response; without a connected device a BTCommunicationException is
    /// thrown, which the callers show.
    /// </summary>
    public class BluetoothService
    {
        /// <summary>
        /// The exchange with the connected device: request XML in, answer XML out. Null while no
        /// device is connected.
        /// </summary>
        public Func<string, string> Transport { get; set; }

        public BTPlainResponse SendGenCertRequest(BTGenCertRequest.CertRequestType type, string name, string email, string login, string password, string env, string saveWithAlias, string saveWithPass, bool logRequest)
        {
            var request = new BTGenCertRequest(type, name, email, login, password, env, saveWithAlias, saveWithPass);
            return new BTPlainResponse(Exchange(request, logRequest));
        }

        public BTResponse SendQuerySignMasterRequest(string requestId, string login, string password, string env, bool logRequest)
        {
            var request = new BTQuerySignMasterRequest(requestId, login, password, env);
            return new BTQuerySignMasterResponse(Exchange(request, logRequest));
        }

        private XmlElement Exchange(BTRequest request, bool logRequest)
        {
            Func<string, string> transport = Transport;
            if (transport == null)
                throw new BTCommunicationException(QuameLor.Core.Properties.Resources.Warning_Bluetooth_NotConnected);
            string xml = request.getXML();
            if (logRequest)
                Logger.Log("BT request: " + request.GetType().Name, Logger.Verbosity.Verbose);
            string answer = transport(xml);
            if (string.IsNullOrEmpty(answer))
                throw new BTCommunicationException(QuameLor.Core.Properties.Resources.Warning_Bluetooth_NotConnected);
            var document = new XmlDocument();
            document.LoadXml(answer);
            return document.DocumentElement;
        }
    }
}
