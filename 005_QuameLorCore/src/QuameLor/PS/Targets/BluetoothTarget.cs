/*
 * Derives from PSCertTarget without adding any members of its own.
 */
using QuameLor.Core;

namespace QuameLor.PS.Targets
{
    public class BluetoothTarget : PSCertTarget
    {
    }
}
