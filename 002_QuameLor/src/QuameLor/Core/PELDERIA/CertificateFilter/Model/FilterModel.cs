using System.Collections.Generic;
using System.Linq;
using QuameLor.Core.ASN1;
using SBX509;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    /// <summary>
    /// Keywords of the PELDERIA certificate filter text that PELDERIACertificateFilter matches
    /// exactly. Each keyword is its own name.
    /// </summary>
    internal static class FilterOperation
    {
        public const string NOT_BETWEEN = "NOT_BETWEEN";
        public const string BETWEEN = "BETWEEN";
        public const string NOT_IN = "NOT_IN";
        public const string IN = "IN";
        public const string NOT = "NOT";
        public const string EN = "EN";
        public const string EE = "EE";
        public const string DE = "DE";
        public const string CONTAINS = "CONTAINS";
        public const string DN = "DN";
        public const string DNC = "DNC";
    }

    /// <summary>
    /// A node that accepts or rejects a certificate.
    /// </summary>
    internal abstract class FilterPredicate : FilterElement
    {
        /// <summary>
        /// Keywords of the logical nodes.
        /// </summary>
        public const string AND = "AND";
        public const string OR = "OR";

        public abstract bool IsSatisfiedBy(ref TElX509Certificate certificate);
    }

    /// <summary>
    /// A node whose text value is worked out for a certificate.
    /// </summary>
    internal abstract class FilterProperty : FilterElement
    {
        public abstract string GetValue(ref TElX509Certificate certificate);
    }

    /// <summary>
    /// A literal token of the filter text.
    /// </summary>
    internal class FilterValue : FilterElement
    {
        private readonly string m_value;

        public FilterValue(string value)
        {
            m_value = value;
        }

        public string GetValue()
        {
            return m_value;
        }

        public override void Print()
        {
            Indent();
            Unindent();
        }

        /// <summary>
        /// Text of an operand that is a literal or a certificate property; null for a missing
        /// operand or one of another kind.
        /// </summary>
        internal static string Resolve(FilterElement element, ref TElX509Certificate certificate)
        {
            if (element is FilterValue value)
            {
                return value.GetValue();
            }
            if (element is FilterProperty property)
            {
                return property.GetValue(ref certificate);
            }
            return null;
        }
    }

    /// <summary>
    /// A predicate over an ordered list of predicate operands. Null operands are not stored.
    /// </summary>
    internal abstract class FilterPredicateList : FilterPredicate
    {
        protected List<FilterPredicate> m_Properties;

        public void SetValue(FilterPredicate predicate)
        {
            if (predicate == null)
            {
                return;
            }
            if (m_Properties == null)
            {
                m_Properties = new List<FilterPredicate>();
            }
            m_Properties.Add(predicate);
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
                foreach (var property in m_Properties)
                {
                    property.Print();
                }
            }
            Unindent();
        }
    }

    /// <summary>
    /// IN: accepts a certificate that any operand accepts. With no operand it rejects.
    /// </summary>
    internal class FilterIn : FilterPredicateList
    {
        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            if (m_Properties == null)
            {
                return false;
            }
            foreach (var property in m_Properties)
            {
                if (property.IsSatisfiedBy(ref certificate))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// NOT_IN: accepts a certificate that no operand accepts. With no operand it rejects, like
    /// NOT.
    /// </summary>
    internal class FilterNotIn : FilterPredicateList
    {
        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            if (m_Properties == null || m_Properties.Count == 0)
            {
                return false;
            }
            foreach (var property in m_Properties)
            {
                if (property.IsSatisfiedBy(ref certificate))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// AND / OR over predicate operands: AND accepts when every operand accepts, OR when any
    /// does. With no operand it rejects. The operation token is kept for Print.
    /// </summary>
    internal class FilterLogical : FilterPredicateList
    {
        public enum LogicalAndOr
        {
            AND,
            OR
        }

        private readonly LogicalAndOr m_logical;
        private string m_operation;

        public FilterLogical(LogicalAndOr logical)
        {
            m_logical = logical;
        }

        public void SetOperation(string operation)
        {
            m_operation = operation;
        }

        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            if (m_Properties == null || m_Properties.Count == 0)
            {
                return false;
            }
            if (m_logical == LogicalAndOr.AND)
            {
                foreach (var property in m_Properties)
                {
                    if (!property.IsSatisfiedBy(ref certificate))
                    {
                        return false;
                    }
                }
                return true;
            }
            foreach (var property in m_Properties)
            {
                if (property.IsSatisfiedBy(ref certificate))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// NOT_BETWEEN: the negation of FilterBetween's substring test.
    /// </summary>
    internal class FilterNotBetween : FilterBetween
    {
        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            return !base.IsSatisfiedBy(ref certificate);
        }
    }

    /// <summary>
    /// DE / CONTAINS: compares an attribute of the certificate subject, named by alias (CN, O,
    /// ...) or by dotted OID, with a value. DE accepts an equal value (ignoring case), CONTAINS a
    /// value that holds the given one. A missing attribute or operand rejects.
    /// </summary>
    internal class FilterContainsDE : FilterPredicate
    {
        public enum ContainsDE
        {
            DE,
            CONTAINS
        }

        private readonly ContainsDE m_mode;
        private FilterElement m_attributeName;
        private FilterElement m_attributeValue;

        public FilterContainsDE(ContainsDE mode)
        {
            m_mode = mode;
        }

        public void SetAttributeName(FilterElement element)
        {
            m_attributeName = element;
        }

        public void SetAttributeValue(FilterElement element)
        {
            m_attributeValue = element;
        }

        public override bool IsSatisfiedBy(ref TElX509Certificate certificate)
        {
            if (certificate == null)
            {
                return false;
            }
            string name = FilterValue.Resolve(m_attributeName, ref certificate);
            string expected = FilterValue.Resolve(m_attributeValue, ref certificate);
            if (string.IsNullOrEmpty(name) || expected == null)
            {
                return false;
            }
            string oid = name.Contains(".") ? name : OID.AliasToOID(name);
            if (string.IsNullOrEmpty(oid))
            {
                return false;
            }
            string actual = certificate.SubjectRDN.GetFirstStringValueByOID(SBStrUtils.__Global.StrToOID(oid));
            if (actual == null)
            {
                return false;
            }
            if (m_mode == ContainsDE.DE)
            {
                return string.Equals(actual, expected, System.StringComparison.OrdinalIgnoreCase);
            }
            return actual.IndexOf(expected, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override void Print()
        {
            Indent();
            if (m_attributeName != null) m_attributeName.Print(); else PrintNull();
            if (m_attributeValue != null) m_attributeValue.Print(); else PrintNull();
            Unindent();
        }
    }

    /// <summary>
    /// DNC: the values of all operands joined in order; operands without a value are skipped,
    /// and with none the value is null.
    /// </summary>
    internal class FilterDNC : FilterProperty
    {
        private List<FilterElement> m_Properties;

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
            if (m_Properties == null)
            {
                return null;
            }
            string result = null;
            foreach (var element in m_Properties)
            {
                string value = FilterValue.Resolve(element, ref certificate);
                if (value != null)
                {
                    result = (result ?? string.Empty) + value;
                }
            }
            return result;
        }

        public override void Print()
        {
            Indent();
            if (m_Properties == null)
            {
                PrintNull();
            }
            else
            {
                foreach (var element in m_Properties)
                {
                    if (element != null) element.Print(); else PrintNull();
                }
            }
            Unindent();
        }
    }
}
