/*
 * Empty abstract base from which BluetoothTarget and HSMTarget derive.
 */
using QuameLor.Core;

namespace QuameLor.PS.Targets
{
    public abstract class PSCertTarget
    {
    }
}
