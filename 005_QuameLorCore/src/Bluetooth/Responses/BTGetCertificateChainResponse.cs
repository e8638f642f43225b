/*
 * Response subtype of BTResponse that adds no members, only a public parameterless constructor.
 */
using QuameLor.Core.Bluetooth.Model;

namespace QuameLor.Core.Bluetooth.Responses
{
    public class BTGetCertificateChainResponse : BTResponse
    {
        public BTGetCertificateChainResponse() { }
    }
}
