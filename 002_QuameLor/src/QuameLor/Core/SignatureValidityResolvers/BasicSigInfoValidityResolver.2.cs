/*
 * A public resolver type that adds nothing of its own; all behavior comes from
 * _SigInfoValidityResolver.
 */
using QuameLor.Core.ASN1;
using QuameLor.Core.Datasource;
using QuameLor.Core.PELDERIA.CertificateFilter;
using QuameLor.Core.Models;
using QuameLor.GEscrow;

namespace QuameLor.Core.SignatureValidityResolvers
{
    public class BasicSigInfoValidityResolver : _SigInfoValidityResolver
    {
        public BasicSigInfoValidityResolver()
        { }
    }
}
