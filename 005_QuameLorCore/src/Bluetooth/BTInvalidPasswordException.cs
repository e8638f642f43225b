/*
 * Exception that carries a message plus sender and signer objects; the four-argument constructor
 * passes signatureProperties to the BTException base and stores the other two.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.CustomUrlScheme.WebAPI;
using System;

namespace QuameLor.Core.Bluetooth
{
  public class BTInvalidPasswordException : BTException
  {
    public Object Sender;
    public Object Signer;

    public BTInvalidPasswordException(string msg) : base(msg)
    {
    }

    public BTInvalidPasswordException(string msg, object sender, object signer, object signatureProperties) : base(msg, signatureProperties)
    {
      Sender = sender;
      Signer = signer;
    }
  }
}
