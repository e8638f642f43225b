/*
 * Response type that adds nothing to BTResponse beyond a parameterless constructor.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Security.Cryptography.X509Certificates;

namespace QuameLor.Core.Bluetooth.Responses
{
  public class BTGetExpiringCertListResponse : BTResponse
  {
    public BTGetExpiringCertListResponse() : base()
    {
    }
  }
}
