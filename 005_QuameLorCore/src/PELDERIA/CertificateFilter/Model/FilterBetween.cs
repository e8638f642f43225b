/*
 * Implements a two-operand predicate that turns a left and a right element, each either a literal
 * FilterValue or a certificate-derived FilterProperty, into strings. It is satisfied when the left
 * string contains the right one as an ordinal substring, and the parser sets both operands after
 * construction.
 */
using SBX509;
using System;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    internal class FilterBetween : FilterPredicate
    {
        private FilterElement m_currentProperty;
        private FilterElement m_currentValue;

        public FilterBetween()
        {
        }

        /// <summary>
        /// Stores the left operand only when it is a value or a property; a nested predicate or
        /// null is ignored and leaves any earlier operand in place.
        /// </summary>
        public void SetPropertyName(FilterElement element)
        {
            if (element is FilterValue || element is FilterProperty)
            {
                m_currentProperty = element;
            }
        }

        /// <summary>
        /// Unlike SetPropertyName, any non-null element is stored here, so a predicate can end up
        /// in m_currentValue; IsSatisfiedBy then resolves it to no string and returns false.
        /// </summary>
        public void SetValue(FilterElement element)
        {
            if (element != null || element is FilterProperty)
            {
                m_currentValue = element;
            }
        }

        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            string CurrentProperty = null;
            if (m_currentProperty is FilterProperty)
            {
                CurrentProperty = (m_currentProperty as FilterProperty).GetValue(ref certificate);
            }
            else if (m_currentProperty is FilterValue)
            {
                CurrentProperty = (m_currentProperty as FilterValue).GetValue();
            }

            string CurrentValue = null;
            if (m_currentValue is FilterProperty)
            {
                CurrentValue = (m_currentValue as FilterProperty).GetValue(ref certificate);
            }
            else if (m_currentValue is FilterValue)
            {
                CurrentValue = (m_currentValue as FilterValue).GetValue();
            }

            // An unset or unresolvable operand fails the test instead of throwing. For example,
            // left "abc" with right "b" returns true, and right "x" returns false.
            if ((CurrentProperty == null) || (CurrentValue == null))
            {
                return false;
            }

            return CurrentProperty.Contains(CurrentValue);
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

            if (m_currentValue != null)
            {
                m_currentValue.Print();
            }
            else
            {
                PrintNull();
            }
            Unindent();
        }
    }
}
