/*
 * Negates one predicate: the parser stores a single operand in the inherited m_Properties list,
 * and only its first entry decides the result.
 */
using SBX509;
using System.Linq;
using QuameLor.Core;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    internal class FilterInN : FilterPredicateList
    {
        public FilterInN()
        {
        }

        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            // A missing or empty operand list yields false, not true, so an empty negation never
            // matches; entries after the first are printed but not evaluated.
            if ((m_Properties == null) || (m_Properties.Count == 0))
            {
                return false;
            }

            return !m_Properties.ElementAt(0).IsSatisfiedBy(ref certificate);
        }

        public override void Print()
        {
            Indent();
            if (m_Properties == null)
            {
                PrintNull();
            }
            else if (m_Properties.Count == 0)
            {
                PrintEmpty();
            }
            else
            {
                foreach (var Property in m_Properties)
                {
                    if (Property != null)
                    {
                        Property.Print();
                    }
                    else
                    {
                        PrintNull();
                    }
                }
            }
            Unindent();
        }
    }
}
