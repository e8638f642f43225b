/*
 * Resolver that reuses _SigInfoValidityResolver unchanged, adding only a parameterless constructor
 * that calls the base one.
 */
namespace QuameLor.Core.SignatureValidityResolvers
{
    public class BasicSigInfoValidityResolver : _SigInfoValidityResolver
    {
        public BasicSigInfoValidityResolver()
            : base()
        {

        }
    }
}
