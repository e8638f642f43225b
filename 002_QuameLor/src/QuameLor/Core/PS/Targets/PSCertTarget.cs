/*
 * Empty abstract base class for certificate targets, such as HSMTarget.
 */
namespace QuameLor.Core.PS.Targets
{
    public abstract class PSCertTarget
    {
    }
}
