/*
 * Combines child filters with a logical OR, so a certificate passes when any child filter accepts
 * it; Print writes the child filters as one indented block.
 */
using SBX509;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
using QuameLor.Core.Logging;

namespace QuameLor.Core.PELDERIA.CertificateFilter.BaseFilter
{
    public class CertificateFilterAny : CompositeFilter
    {
        public override bool Evaluate(ref TElX509Certificate cert)
        {
            // A null or empty filter list rejects every certificate instead of accepting it.
            if (Filters == null || Filters.Count == 0)
            {
                QuameLor.Core.Logging.Logger.Log("CertificateFilterAny nema ziadken filter", QuameLor.Core.Logging.Logger.Verbosity.DEFAULT);
                return false;
            }
            var ret = false;

            foreach (var filter in Filters)
            {
                // Evaluation stops at the first filter that returns true, so later filters never
                // run and cannot change the certificate passed by reference.
                ret = ret || filter.Evaluate(ref cert);
                if (ret)
                    break;
            }

            return ret;
        }

        public override void Print()
        {
            // Indent and Unindent are paired so that nested composites print at matching depths.
            FilterElement.Indent();

            if (Filters == null)
            {
                FilterElement.PrintNull();
            }
            else if (Filters.Count == 0)
            {
                FilterElement.PrintEmpty();
            }
            else
            {
                foreach (var filter in Filters)
                {
                    if (filter != null)
                    {
                        filter.Print();
                    }
                    else
                    {
                        FilterElement.PrintNull();
                    }
                }
            }

            FilterElement.Unindent();
        }
    }
}
