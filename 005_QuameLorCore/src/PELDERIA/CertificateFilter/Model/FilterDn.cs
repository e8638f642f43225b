/*
 * Evaluates an emptiness test: its one operand, a literal value or a certificate property, is
 * resolved to a string, and the predicate holds when that string is null or empty.
 */
using SBX509;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    internal class FilterDn : FilterPredicate
    {
        private FilterElement m_currentProperty;

        public FilterDn()
        {
        }

        /// <summary>
        /// Stores the element without checking its kind; any other kind resolves to null below,
        /// which satisfies the test.
        /// </summary>
        public void SetValue(FilterElement element)
        {
            m_currentProperty = element;
        }

        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            string cert = null;
            FilterValue prop;
            if ((prop = m_currentProperty as FilterValue) != null)
            {
                cert = prop.GetValue();
            }
            else
            {
                FilterProperty filterProperty;
                if ((filterProperty = m_currentProperty as FilterProperty) != null)
                {
                    cert = filterProperty.GetValue(ref certificate);
                }
            }

            return string.IsNullOrEmpty(cert);
        }

        public override void Print()
        {
            Indent();
            if (m_currentProperty != null)
            {
                m_currentProperty.Print();
            }
            else
            {
                PrintNull();
            }
            Unindent();
        }
    }
}
