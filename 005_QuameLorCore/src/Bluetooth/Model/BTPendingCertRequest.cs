/*
 * Subtype of PSPendingRequest that adds no members, only a public parameterless constructor.
 */
using QuameLor.Core.PS;

namespace QuameLor.Core.Bluetooth.Model
{
    public class BTPendingCertRequest : PSPendingRequest
    {
        public BTPendingCertRequest() { }
    }
}
