/*
 * Acts as a property whose string comes from the last of its collected elements, resolving that
 * element as a literal value or as a certificate property. The parser appends every element it
 * reads at the current nesting level, so earlier entries are kept and printed but do not affect
 * GetValue.
 */
using SBX509;
using System.Collections.Generic;
using System.Linq;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    internal class FilterNot : FilterProperty
    {
        private List<FilterElement> m_Properties;

        public FilterNot()
        {
        }

        /// <summary>
        /// Creates the list on first use and accepts duplicates and null elements; a null last
        /// entry makes GetValue return null.
        /// </summary>
        public void SetValue(FilterElement element)
        {
            if (m_Properties == null)
            {
                m_Properties = new List<FilterElement>();
            }

            m_Properties.Add(element);
        }

        public override string GetValue(ref TElX509Certificate certificate)
        {
            // An empty or never-filled list is logged and yields null, so ElementAt is never
            // called with index -1.
            if (m_Properties == null || m_Properties.Count == 0)
            {
                Logger.Log("[PELDERIA/CERTIFICATE/FILTER/IN/GET_VALUE] Error: wrong number of properties", Logger.Verbosity.DEFAULT);
                return null;
            }

            FilterElement last = m_Properties.ElementAt(m_Properties.Count - 1);
            if (last is FilterValue)
            {
                return (last as FilterValue).GetValue();
            }
            else if (last is FilterProperty)
            {
                return (last as FilterProperty).GetValue(ref certificate);
            }

            return null;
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
