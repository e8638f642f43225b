/*
 * Acts as a conditional property: it evaluates a predicate against the certificate and yields the
 * string of one of two literal values, chosen by the result. The parser fills the condition, the
 * true value and the false value in that order, and Print lists them in the same order.
 */
using SBX509;
using QuameLor.Core;
using QuameLor.Core.Logging;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    internal class FilterEn : FilterProperty
    {
        private FilterPredicate m_condition;
        private FilterValue m_trueValue;
        private FilterValue m_falseValue;

        public FilterEn()
        {
        }

        public void SetCondition(FilterPredicate condition)
        {
            m_condition = condition;
        }

        public void SetTrueValue(FilterValue value)
        {
            m_trueValue = value;
        }

        public void SetFalseValue(FilterValue value)
        {
            m_falseValue = value;
        }

        /// <summary>
        /// Logs and returns null when no condition is set. A missing branch value also gives null
        /// through the null-conditional call; for example, a satisfied condition with no true value
        /// returns null, not the false value.
        /// </summary>
        public override string GetValue(ref TElX509Certificate certificate)
        {
            if (m_condition == null)
            {
                Logger.Log("[PELDERIA/CERTIFICATE/FILTER/EN/GET_VALUE] Error: condition is not set", Logger.Verbosity.DEFAULT);
                return null;
            }

            if (m_condition.IsSatisfiedBy(ref certificate))
            {
                return m_trueValue?.GetValue();
            }

            return m_falseValue?.GetValue();
        }

        public override void Print()
        {
            Indent();
            if (m_condition != null)
            {
                m_condition.Print();
            }
            else
            {
                PrintNull();
            }

            if (m_trueValue != null)
            {
                m_trueValue.Print();
            }
            else
            {
                PrintNull();
            }

            if (m_falseValue != null)
            {
                m_falseValue.Print();
            }
            else
            {
                PrintNull();
            }
            Unindent();
        }
    }
}
