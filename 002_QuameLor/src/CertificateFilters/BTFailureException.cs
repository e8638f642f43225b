/*
 * Exception derived from BTException; both constructors forward the message and signature
 * properties to the base.
 */
using QuameLor.Core.Bluetooth.Model;

namespace CertificateFilters
{
    internal class BTFailureException : BTException
    {
        public BTFailureException(string msg) : base(msg)
        {
        }

        public BTFailureException(string msg, object signatureProperties) : base(msg, signatureProperties)
        {
        }
    }
}
