/*
 * Builds a tree of filter elements that is evaluated against an X.509 certificate: condition nodes
 * return a bool, and value nodes return a string or null. Strings come from constants or from the
 * first issuer or subject attribute that matches an OID, and map lookups can transform them.
 * Conditions compare these strings for exact equality or as parsed integers, and an OR node
 * combines child conditions. Each Evaluate passes the same certificate reference down to its
 * children. Print walks the same tree in the same order, and every node adjusts one static indent
 * string that all elements share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuameLor.Core.Logging;

namespace QuameLor.Core.PELDERIA.CertificateFilter
{
    internal abstract class CompositeCondition : ConditionElement
    {
        /// <summary>
        /// Each concrete subclass must supply its own tree printing.
        /// </summary>
        public abstract override void Print();

        /// <summary>
        /// Null conditions are dropped here, so the list is created lazily and only ever receives
        /// non-null entries through this method.
        /// </summary>
        public void AddCondition(ConditionElement condition)
        {
            if (condition == null)
            {
                return;
            }
            if (this.mConditions == null)
            {
                this.mConditions = new List<ConditionElement>();
            }
            this.mConditions.Add(condition);
        }

        /// <summary>
        /// Stays null until the first non-null condition is added, so readers must handle both null
        /// and empty.
        /// </summary>
        protected List<ConditionElement> mConditions;
    }

    internal class OrCondition : CompositeCondition
    {
        public OrCondition()
        {
        }

        /// <summary>
        /// Returns true as soon as any child is true, and the remaining children are not evaluated.
        /// A null or empty list logs a message and yields false rather than true.
        /// </summary>
        public override bool Evaluate(ref SBX509.TElX509Certificate certificate)
        {
            if (this.mConditions == null || this.mConditions.Count == 0)
            {
                Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(76961), Logger.Verbosity.DEFAULT);
                return false;
            }
            bool result = false;
            using (List<ConditionElement>.Enumerator enumerator = this.mConditions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ConditionElement condition = enumerator.Current;
                    // Because the loop breaks on the first true, result is still false whenever
                    // this line runs, so the OR-assignment is equal to a plain assignment.
                    result |= condition.Evaluate(ref certificate);
                    if (result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Distinguishes a list that was never created from an empty one, and prints a null marker
        /// for any null entry, between a balanced Indent/Unindent pair.
        /// </summary>
        public override void Print()
        {
            Model.FilterElement.Indent();
            if (this.mConditions == null)
            {
                Model.FilterElement.PrintNull();
            }
            else if (this.mConditions.Count == 0)
            {
                Model.FilterElement.PrintEmpty();
            }
            else
            {
                using (List<ConditionElement>.Enumerator enumerator = this.mConditions.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ConditionElement condition = enumerator.Current;
                        if (condition != null)
                        {
                            condition.Print();
                        }
                        else
                        {
                            Model.FilterElement.PrintNull();
                        }
                    }
                }
            }
            Model.FilterElement.Unindent();
        }
    }

    internal class EqualsCondition : ConditionElement
    {
        /// <summary>
        /// Each side resolves to text either by evaluating a value node against the certificate or
        /// by reading a constant. Any other element type leaves that side null.
        /// </summary>
        public override bool Evaluate(ref SBX509.TElX509Certificate certificate)
        {
            string leftText = null;
            string rightText = null;
            if (this.mLeft is ValueElement)
            {
                leftText = ((ValueElement)this.mLeft).Evaluate(ref certificate);
            }
            else if (this.mLeft is ConstantValue)
            {
                leftText = ((ConstantValue)this.mLeft).GetValue();
            }
            if (this.mRight is ValueElement)
            {
                rightText = ((ValueElement)this.mRight).Evaluate(ref certificate);
            }
            else if (this.mRight is ConstantValue)
            {
                rightText = ((ConstantValue)this.mRight).GetValue();
            }
            // A missing or unresolved side makes the condition false, so two null values never
            // count as equal.
            if (leftText == null || rightText == null)
            {
                return false;
            }
            // String.Equals(string) is an ordinal, case-sensitive comparison, so "CN" and "cn"
            // differ.
            return leftText.Equals(rightText);
        }

        public override void Print()
        {
            Model.FilterElement.Indent();
            if (this.mLeft != null)
            {
                this.mLeft.Print();
            }
            else
            {
                Model.FilterElement.PrintNull();
            }
            if (this.mRight != null)
            {
                this.mRight.Print();
            }
            else
            {
                Model.FilterElement.PrintNull();
            }
            Model.FilterElement.Unindent();
        }

        /// <summary>
        /// Elements other than ConstantValue or ValueElement are ignored without error, and any
        /// side set earlier is kept.
        /// </summary>
        public void SetLeft(Model.FilterElement element)
        {
            if (element is ConstantValue || element is ValueElement)
            {
                this.mLeft = element;
            }
        }

        public void SetRight(Model.FilterElement element)
        {
            if (element is ConstantValue || element is ValueElement)
            {
                this.mRight = element;
            }
        }

        private Model.FilterElement mLeft;

        private Model.FilterElement mRight;
    }

    internal class MapValue : ValueElement
    {
        /// <summary>
        /// The key is resolved to text and then compared against match entries in (match, result)
        /// pairs. The first equal match selects the result that follows it, and with no match the
        /// default element is used. The chosen element is then resolved the same way as the key.
        /// </summary>
        public override string Evaluate(ref SBX509.TElX509Certificate certificate)
        {
            // mPairs is still null when fewer than three elements were added, so a map with only a
            // key and a default logs and returns null instead of returning the default.
            if (this.mKey == null || this.mPairs == null)
            {
                Logger.Log(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(77066), Logger.Verbosity.DEFAULT);
                return null;
            }
            string keyText = null;
            if (this.mKey is ConstantValue)
            {
                keyText = ((ConstantValue)this.mKey).GetValue();
            }
            else if (this.mKey is ValueElement)
            {
                keyText = ((ValueElement)this.mKey).Evaluate(ref certificate);
            }
            if (keyText == null)
            {
                return null;
            }
            Model.FilterElement resultElement = this.mDefault;
            string matchText = null;
            int index = 0;
            // The loop steps by two and needs both members of a pair, so a trailing unpaired
            // element is never examined. Example: with three pair entries, index 0 tests entry 0
            // against the key, then index 2 fails 3 < 3 and entry 2 is skipped.
            while (index + 1 < this.mPairs.Count)
            {
                Model.FilterElement matchElement = this.mPairs.ElementAt(index);
                if (matchElement is ConstantValue)
                {
                    matchText = ((ConstantValue)matchElement).GetValue();
                }
                else
                {
                    ValueElement valueElement = matchElement as ValueElement;
                    if (valueElement != null)
                    {
                        matchText = valueElement.Evaluate(ref certificate);
                    }
                }
                // keyText is known to be non-null here, so a null matchText simply fails to match.
                if (keyText.Equals(matchText))
                {
                    resultElement = this.mPairs.ElementAt(index + 1);
                    break;
                }
                index += 2;
            }
            if (resultElement is ConstantValue)
            {
                return ((ConstantValue)resultElement).GetValue();
            }
            if (resultElement is ValueElement)
            {
                return ((ValueElement)resultElement).Evaluate(ref certificate);
            }
            // A default or result that is neither a constant nor a value node, including a null
            // default, gives null.
            return null;
        }

        /// <summary>
        /// Prints the key, the default and then all pair entries in insertion order, with null
        /// markers for anything missing.
        /// </summary>
        public override void Print()
        {
            Model.FilterElement.Indent();
            if (this.mKey != null)
            {
                this.mKey.Print();
            }
            else
            {
                Model.FilterElement.PrintNull();
            }
            if (this.mDefault != null)
            {
                this.mDefault.Print();
            }
            else
            {
                Model.FilterElement.PrintNull();
            }
            if (this.mPairs == null)
            {
                Model.FilterElement.PrintNull();
            }
            else if (this.mPairs.Count == 0)
            {
                Model.FilterElement.PrintEmpty();
            }
            else
            {
                using (List<Model.FilterElement>.Enumerator enumerator = this.mPairs.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Model.FilterElement filterElement = enumerator.Current;
                        if (filterElement != null)
                        {
                            filterElement.Print();
                        }
                        else
                        {
                            Model.FilterElement.PrintNull();
                        }
                    }
                }
            }
            Model.FilterElement.Unindent();
        }

        /// <summary>
        /// The role of each element comes from its position among non-null additions: the first
        /// becomes the key, the second the default, and every later one goes into the pair list.
        /// The caller must therefore add them in that order. Null elements are skipped and do not
        /// advance the count.
        /// </summary>
        public void Add(Model.FilterElement element)
        {
            if (element == null)
            {
                return;
            }
            this.mCount++;
            if (this.mCount == 1)
            {
                this.mKey = element;
                return;
            }
            if (this.mCount == 2)
            {
                this.mDefault = element;
                return;
            }
            if (this.mPairs == null)
            {
                this.mPairs = new List<Model.FilterElement>();
            }
            this.mPairs.Add(element);
        }

        private Model.FilterElement mKey;

        private Model.FilterElement mDefault;

        private List<Model.FilterElement> mPairs;

        private int mCount;
    }

    internal class CompareCondition : ConditionElement
    {
        public CompareCondition(CompareCondition.Operator op)
        {
            this.mOperator = op;
        }

        /// <summary>
        /// Both sides are resolved to text and parsed with int.Parse. Any parse failure, including
        /// null text, overflow or non-numeric input, makes the result false. Example: "10" Greater
        /// "9" compares 10 &gt; 9 and returns true, whereas the same strings compared as text would
        /// not.
        /// </summary>
        public override bool Evaluate(ref SBX509.TElX509Certificate certificate)
        {
            bool flag = true;
            // A side that was never set makes the condition false before anything is evaluated.
            if (this.mLeft == null || this.mRight == null)
            {
                return false;
            }
            int leftNumber = 0;
            int rightNumber = 0;
            bool parseFailed = false;
            string leftText = null;
            if (this.mLeft is ConstantValue)
            {
                leftText = ((ConstantValue)this.mLeft).GetValue();
            }
            else if (this.mLeft is ValueElement)
            {
                leftText = ((ValueElement)this.mLeft).Evaluate(ref certificate);
            }
            try
            {
                // int.Parse throws on null, so an unresolved left value lands in the catch below
                // instead of needing its own check.
                leftNumber = int.Parse(leftText);
            }
            catch (Exception)
            {
                parseFailed = true;
            }
            string rightText = null;
            if (this.mRight is ConstantValue)
            {
                rightText = ((ConstantValue)this.mRight).GetValue();
            }
            else if (this.mRight is ValueElement)
            {
                rightText = ((ValueElement)this.mRight).Evaluate(ref certificate);
            }
            // The right side is still evaluated and parsed after a left-side failure, so any
            // certificate lookup on the right always runs.
            try
            {
                rightNumber = int.Parse(rightText);
            }
            catch (Exception)
            {
                // flag is always true at this point, so any right-side parse failure marks the
                // comparison as failed.
                parseFailed |= flag;
            }
            if (!parseFailed)
            {
                if (this.mOperator == CompareCondition.Operator.Greater)
                {
                    return leftNumber > rightNumber;
                }
                if (this.mOperator == CompareCondition.Operator.Less)
                {
                    return leftNumber < rightNumber;
                }
            }
            return false;
        }

        public override void Print()
        {
        }

        public void SetLeft(Model.FilterElement element)
        {
            this.mLeft = element;
        }

        public void SetRight(Model.FilterElement element)
        {
            this.mRight = element;
        }

        private Model.FilterElement mLeft;

        private Model.FilterElement mRight;

        /// <summary>
        /// Fixed at construction; only Greater and Less produce a comparison, and any other value
        /// falls through to false.
        /// </summary>
        protected CompareCondition.Operator mOperator;

        public enum Operator
        {
            Greater,
            Less
        }
    }

    internal class CertificateAttributeValue : ValueElement
    {
        public CertificateAttributeValue(CertificateAttributeValue.Source source)
        {
            this.mOid = null;
            this.mSource = source;
        }

        /// <summary>
        /// An OID string without the marker text is passed through ASN1.OID.AliasToOID, while one
        /// containing it is stored unchanged. A null OID is stored as null, which later makes
        /// Evaluate return null.
        /// </summary>
        public void SetOid(string oid)
        {
            if (oid != null && !oid.Contains(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(13716)))
            {
                this.mOid = ASN1.OID.AliasToOID(oid);
                return;
            }
            this.mOid = oid;
        }

        /// <summary>
        /// Only a constant can supply the OID, and any other element type leaves the current OID as
        /// it was.
        /// </summary>
        public void SetOid(Model.FilterElement element)
        {
            if (element is ConstantValue)
            {
                this.SetOid(((ConstantValue)element).GetValue());
            }
        }

        /// <summary>
        /// Reads the first string value for the stored OID from the issuer name when the source is
        /// Issuer, and from the subject name in every other case. The OID text is converted by
        /// StrToOID on each call.
        /// </summary>
        public override string Evaluate(ref SBX509.TElX509Certificate certificate)
        {
            if (certificate == null || this.mOid == null)
            {
                return null;
            }
            if (this.mSource == CertificateAttributeValue.Source.Issuer)
            {
                return certificate.IssuerRDN.GetFirstStringValueByOID(SBStrUtils.__Global.StrToOID(this.mOid));
            }
            return certificate.SubjectRDN.GetFirstStringValueByOID(SBStrUtils.__Global.StrToOID(this.mOid));
        }

        public override void Print()
        {
            Model.FilterElement.Indent();
            Model.FilterElement.Unindent();
        }

        protected string mOid;

        protected CertificateAttributeValue.Source mSource;

        public enum Source
        {
            Issuer,
            Subject
        }
    }

    internal class ConstantValue : Model.FilterElement
    {
        public ConstantValue(string value)
        {
            this.mValue = value;
        }

        /// <summary>
        /// When the value starts and ends with the two marker strings, exactly one character is
        /// removed from each end. The field itself is rewritten, so a later call sees the shortened
        /// value and strips it again if the markers still match.
        /// </summary>
        public string GetValue()
        {
            if (this.mValue != null && this.mValue.StartsWith(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(77173)) && this.mValue.EndsWith(A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(77176)))
            {
                this.mValue = this.mValue.Substring(1);
                this.mValue = this.mValue.Substring(0, this.mValue.Length - 1);
            }
            return this.mValue;
        }

        public override string ToString()
        {
            return this.GetValue();
        }

        public override void Print()
        {
            Model.FilterElement.Indent();
            Model.FilterElement.Unindent();
        }

        private string mValue;
    }

    internal abstract class ValueElement : Model.FilterElement
    {
        public abstract string Evaluate(ref SBX509.TElX509Certificate certificate);

        public abstract override void Print();
    }

    /// <summary>
    /// Base for nodes that evaluate to a bool against a certificate, as opposed to ValueElement
    /// nodes that evaluate to a string.
    /// </summary>
    internal abstract class ConditionElement : Model.FilterElement
    {
        public abstract bool Evaluate(ref SBX509.TElX509Certificate certificate);

        public abstract override void Print();
    }
}
namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    public abstract class FilterElement
    {
        public abstract void Print();

        /// <summary>
        /// Static, so every element in every filter reads and changes the same indent.
        /// </summary>
        protected static string StrIndent
        {
            get
            {
                return mStrIndent;
            }
        }

        /// <summary>
        /// Appends the indent text IndentSize times, growing the shared indent by one level.
        /// </summary>
        protected static void Indent()
        {
            for (int i = 0; i < IndentSize; i++)
            {
                mStrIndent += A.cdf737f97909ca679823dea3805220f8d.c08f9929d101551add6612a6850e54c32(8840);
            }
        }

        /// <summary>
        /// Removes the first IndentSize characters of the indent. If the indent is shorter than
        /// that, it is left as it is, so an extra Unindent cannot shrink it below empty.
        /// </summary>
        protected static void Unindent()
        {
            if (mStrIndent.Length >= IndentSize)
            {
                mStrIndent = mStrIndent.Substring(IndentSize);
            }
        }

        /// <summary>
        /// Leaves the indent as it was, because the Indent and Unindent calls cancel each other.
        /// </summary>
        protected static void PrintEmpty()
        {
            Indent();
            Unindent();
        }

        protected static void PrintNull()
        {
            Indent();
            Unindent();
        }

        private const int IndentSize = 4;

        /// <summary>
        /// Starts empty, so Unindent on a fresh indent does nothing.
        /// </summary>
        protected static string mStrIndent = string.Empty;
    }
}
