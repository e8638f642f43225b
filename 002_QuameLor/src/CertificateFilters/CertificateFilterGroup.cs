/*
 * Combines child certificate filters with logical AND, for both X509 certificate objects and
 * Bluetooth certificate info, and prints the group as an indented block. A missing or empty child
 * list does not match.
 */
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
using QuameLor.Core.Logging;

using SBX509;

namespace CertificateFilters
{
    internal class CertificateFilterGroup : CompositeElement
    {
        public CertificateFilterGroup() : base() { }

        /// <summary>
        /// Returns true only when every child matches; the certificate is passed by reference to
        /// each child in turn.
        /// </summary>
        public override bool Matches(ref TElX509Certificate cert)
        {
            if (Children == null || Children.Count == 0)
            {
                Logger.Log("No filter defined in logical construct!", Logger.Verbosity.DEFAULT);
                return false;
            }

            bool result = true;
            foreach (var subFilter in Children)
            {
                result &= subFilter.Matches(ref cert);
                // Stops at the first failing child, so later children are not evaluated.
                if (!result) break;
            }
            return result;
        }

        /// <summary>
        /// Applies the same AND rule as the reference overload, to Bluetooth certificate info.
        /// </summary>
        public override bool Matches(BTCertificateInfo c)
        {
            if (Children == null || Children.Count == 0)
            {
                Logger.Log("No filter defined in logical construct!", Logger.Verbosity.DEFAULT);
                return false;
            }

            bool result = true;
            foreach (var subFilter in Children)
            {
                result &= subFilter.Matches(c);
                if (!result) break;
            }
            return result;
        }

        public override void Print()
        {
            // Indent and Unindent must stay paired so nested groups print one level deeper.
            FilterElement.Indent();
            if (Children == null) FilterElement.PrintNull();
            else if (Children.Count == 0) FilterElement.PrintEmpty();
            else
            {
                foreach (var subFilter in Children)
                {
                    if (subFilter != null) subFilter.Print();
                    else FilterElement.PrintNull();
                }
            }
            FilterElement.Unindent();
        }
    }
}
