using SBCustomCertStorage;

using System.Net.Sockets;

using sb = nsoftware.SecureBlackbox;

using A = QuameLor.Core.AdvancedSigning;
using QuameLor.Core.PS.Targets;

namespace QuameLor.PS.Targets
{
    /// <summary>
    /// Adds no members; all behaviour comes from PSCertTarget.
    /// </summary>
    public class BluetoothTarget : PSCertTarget
    {
        public BluetoothTarget()
        {
        }
    }
}
