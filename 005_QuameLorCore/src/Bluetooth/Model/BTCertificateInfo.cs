/*
 * Declares an empty certificate-info model that has only a parameterless constructor.
 */
using Newtonsoft.Json;

namespace QuameLor.Core.Bluetooth.Model
{
    public class BTCertificateInfo
    {
        public BTCertificateInfo() { }

    }
}
