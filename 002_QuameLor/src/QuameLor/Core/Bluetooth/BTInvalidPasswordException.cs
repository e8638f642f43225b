/*
 * Exception derived from BTException that also carries sender and signer objects; the message-only
 * constructor leaves both null, while the other sets them and forwards signature properties.
 */
using System;
using QuameLor.Core.Bluetooth.Model;

namespace QuameLor.Core.Bluetooth
{
    public class BTInvalidPasswordException : BTException
    {
        public object Sender;
        public object Signer;

        public BTInvalidPasswordException(string msg) : base(msg)
        {
        }

        public BTInvalidPasswordException(string msg, object sender, object signer, Object signatureProperties) : base(msg, signatureProperties)
        {
            Sender = sender;
            Signer = signer;
        }
    }
}
