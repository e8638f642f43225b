/*
 * Base for conditions that hold child conditions, which are added one at a time and kept in the
 * order they were added.
 */
using System.Collections.Generic;
using CertificateFilters;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
using SBX509;

namespace CertificateFilters
{
    internal abstract class CompositeElement : CertificateCondition
    {
        protected List<CertificateCondition> Children;

        public abstract override void Print();

        /// <summary>
        /// Null elements are skipped and duplicates are kept. The list is created on the first add,
        /// so Children stays null until then and subclasses reading it must allow for that.
        /// </summary>
        public void AddElement(CertificateCondition element)
        {
            if (element == null)
            {
                return;
            }

            if (Children == null)
            {
                Children = new List<CertificateCondition>();
            }

            Children.Add(element);
        }
    }
}
