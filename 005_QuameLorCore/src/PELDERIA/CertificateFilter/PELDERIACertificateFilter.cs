/*
 * Parses a prefix-notation filter string into a tree of FilterElement nodes when constructed, then
 * evaluates that tree against certificates. ReadElement splits the text into tokens at '(' ')' ','
 * and spaces, and IsSpecialChar tracks bracket depth in m_currentPred as a side effect.
 * ResolveElement reads a token and recursively builds its node, using that depth to find where
 * variable-length operand lists end. m_currentPosition only moves forward, so an instance parses
 * its text once.
 */
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
using SBX509;
using System;
using QuameLor.Core.Logging;

namespace QuameLor.Core.PELDERIA.CertificateFilter
{
    public partial class PELDERIACertificateFilter
    {
        private string m_filter;
        private int m_currentPosition;
        /// <summary>
        /// Bracket depth: IsSpecialChar raises it for each '(' and lowers it for each ')', so it
        /// goes negative if the text closes more brackets than it opens.
        /// </summary>
        private int m_currentPred;
        private FilterElement m_currentElement;

        /// <summary>
        /// Parsing happens here; an error caught at the top level leaves m_currentElement null, and
        /// Resolve then returns false for every certificate.
        /// </summary>
        public PELDERIACertificateFilter(string filter)
        {
            Util.CheckInitialized();

            m_filter = filter;
            m_currentElement = ResolveElement();

            Logger.Log("[PELDERIA/CERTIFICATE/FILTER] Instantiated", Logger.Verbosity.DEFAULT);
        }

        public string GetFilterText()
        {
            return m_filter;
        }

        private bool IsEnded()
        {
            if (!string.IsNullOrEmpty(m_filter))
            {
                return m_currentPosition >= m_filter.Length;
            }

            return true;
        }

        /// <summary>
        /// Builds one node for the next token: keywords consume their operands through recursive
        /// calls in a fixed order, and any other token becomes a literal FilterValue. An empty
        /// token or a caught exception yields null, so the caller receives a partial tree instead
        /// of an error.
        /// </summary>
        private FilterElement ResolveElement()
        {
            try
            {
                var element = ReadElement();
                if (string.IsNullOrEmpty(element))
                {
                    return null;
                }

                if (element.Equals(FilterPredicate.AND) || element.Equals(FilterPredicate.OR))
                {
                    FilterLogical predicate = null;
                    if (element.Equals(FilterPredicate.AND))
                    {
                        predicate = new FilterLogical(FilterLogical.LogicalAndOr.AND);
                    }
                    else if (element.Equals(FilterPredicate.OR))
                    {
                        predicate = new FilterLogical(FilterLogical.LogicalAndOr.OR);
                    }
                    
                    if (predicate == null)
                    {
                        return null;
                    }

                    // AND and OR take the next raw token as their operation text without resolving
                    // it into a node.
                    predicate.SetOperation(ReadElement());

                    return predicate;
                }
                else if (element.Equals(FilterOperation.NOT_BETWEEN))
                {
                    FilterNotBetween notBetween = new FilterNotBetween();
                    // These calls must stay in this order because each consumes text from the
                    // shared position: the first operand read becomes the property, the second the
                    // value.
                    notBetween.SetPropertyName(ResolveElement());
                    notBetween.SetValue(ResolveElement());

                    return notBetween;
                }
                else if (element.Equals(FilterOperation.BETWEEN))
                {
                    FilterBetween between = new FilterBetween();
                    between.SetPropertyName(ResolveElement());
                    between.SetValue(ResolveElement());

                    return between;
                }
                else if (element.Equals(FilterOperation.NOT_IN))
                {
                    FilterNotIn inPredicate = new FilterNotIn();
                    // Depth is recorded after the keyword and its '(' are consumed. For
                    // keyword(P(a),P(b)), where P is a predicate keyword, depth is 1; reading P
                    // raises it to 2, the '),' after a brings it back to 1 so the loop goes on,
                    // and the '))' after b drops it to 0 and ends the loop. Only predicate results
                    // are kept.
                    int depth = m_currentPred;
                    do
                    {
                        var res = ResolveElement();
                        if (res is FilterPredicate)
                        {
                            inPredicate.SetValue(res as FilterPredicate);
                        }
                    } while (m_currentPred == depth && !IsEnded());

                    return inPredicate;
                }
                else if (element.Equals(FilterOperation.IN))
                {
                    FilterIn pIn = new FilterIn();
                    int depth = m_currentPred;
                    do
                    {
                        var res = ResolveElement();
                        if (res is FilterPredicate)
                        {
                            pIn.SetValue(res as FilterPredicate);
                        }
                    } while (m_currentPred == depth && !IsEnded());

                    return pIn;
                }
                else if (element.Equals(FilterOperation.NOT))
                {
                    // NOT wraps one operand in FilterInN; an operand that is not a predicate is
                    // consumed but leaves the negation empty, so it evaluates to false.
                    FilterInN proNot = new FilterInN();
                    var res = ResolveElement();
                    if (res is FilterPredicate)
                    {
                        proNot.SetValue(res as FilterPredicate);
                    }

                    return proNot;
                }
                else if (element.Equals(FilterOperation.EN))
                {
                    // Operands are read as condition, true value and false value; an operand of
                    // the wrong kind is still consumed, leaving that slot null.
                    FilterEn pEn = new FilterEn();
                    var res = ResolveElement();
                    if (res is FilterPredicate)
                    {
                        pEn.SetCondition(res as FilterPredicate);
                    }

                    res = ResolveElement();
                    if (res is FilterValue)
                    {
                        pEn.SetTrueValue(res as FilterValue);
                    }

                    res = ResolveElement();
                    if (res is FilterValue)
                    {
                        pEn.SetFalseValue(res as FilterValue);
                    }

                    return pEn;
                }
                else if (element.Equals(FilterOperation.EE))
                {
                    FilterDn pEe = new FilterDn();
                    var res = ResolveElement();
                    if (res is FilterProperty || res is FilterValue)
                    {
                        pEe.SetValue(res);
                    }

                    return pEe;
                }
                else if (element.Equals(FilterOperation.DE) || element.Equals(FilterOperation.CONTAINS))
                {
                    // DE and CONTAINS share one node type, told apart by the mode given to its
                    // constructor.
                    FilterContainsDE pDe = new FilterContainsDE(element.Equals(FilterOperation.DE) ? FilterContainsDE.ContainsDE.DE : FilterContainsDE.ContainsDE.CONTAINS);
                    pDe.SetAttributeName(ResolveElement());
                    pDe.SetAttributeValue(ResolveElement());
                    return pDe;
                }
                else if (element.Equals(FilterOperation.DN))
                {
                    FilterNot pDn = new FilterNot();
                    // Unlike IN, every result, null included, is appended, and depth is checked
                    // after the append, so the operand that closes the level is kept.
                    int depth = m_currentPred;
                    do
                    {
                        pDn.SetValue(ResolveElement());
                        if (m_currentPred != depth)
                        {
                            break;
                        }
                    } while (!IsEnded());
                    return pDn;
                }
                else if (element.Equals(FilterOperation.DNC))
                {
                    FilterDNC pDnc = new FilterDNC();
                    int depth = m_currentPred;
                    do
                    {
                        pDnc.SetValue(ResolveElement());
                        if (m_currentPred != depth)
                        {
                            break;
                        }
                    } while (!IsEnded());
                    return pDnc;
                }
                // A token that is no keyword, such as an attribute name or a literal, becomes a
                // FilterValue holding the raw token text.
                return new FilterValue(element);
            }
            catch (Exception ex)
            {
                Logger.Log("[PELDERIA/CERTIFICATE/FILTER/RESOLVE_ELEMENT] Error: " + ex.ToString(), Logger.Verbosity.DEFAULT);
                return null;
            }
        }

        public bool Resolve(ref TElX509Certificate certificate)
        {
            if (m_currentElement is FilterPredicate)
            {
                return (m_currentElement as FilterPredicate).IsSatisfiedBy(ref certificate);
            }

            return false;
        }

        /// <summary>
        /// Returns the next token and moves past it and the separators that follow, so the next
        /// call starts at a token or at the end. If only separators remain, the position moves to
        /// the end and null is returned. A null m_filter makes the Length access throw, which
        /// ResolveElement catches.
        /// </summary>
        private string ReadElement()
        {
            if (m_currentPosition == m_filter.Length)
            {
                return null;
            }

            char currentChar = m_filter[m_currentPosition];

            // Each separator passes through IsSpecialChar once, which keeps the depth count
            // accurate; the check on the last character stops the index from running past the end.
            while (IsSpecialChar(currentChar))
            {
                if (m_currentPosition == m_filter.Length - 1)
                {
                    m_currentPosition++;
                    return null;
                }
                m_currentPosition++;
                currentChar = m_filter[m_currentPosition];
            }

            string temp = m_filter.Substring(m_currentPosition);
            int index = FindFirstSpecialChar(temp);

            if (index < 0)
            {
                // Marks the end of input, as this token is everything left.
                m_currentPosition = m_filter.Length;
                return temp;
            }
            else
            {
                // Moves to the separator that ends the token, then consumes the whole run of
                // separators; the token is the text before that separator.
                m_currentPosition += index;
                currentChar = m_filter[m_currentPosition];

                while (IsSpecialChar(currentChar))
                {
                    if (m_currentPosition == m_filter.Length - 1)
                    {
                        m_currentPosition++;
                        break;
                    }

                    m_currentPosition++;
                    currentChar = m_filter[m_currentPosition];
                }
                return temp.Substring(0, index);
            }
        }

        /// <summary>
        /// Combines the positions of '(' ')' and ',' with Util.PositiveMin, and ReadElement treats
        /// a negative result as no separator left. Spaces are not searched here, so a space just
        /// before one of those characters stays in the token.
        /// </summary>
        int FindFirstSpecialChar(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return -1;
            }

            int index1 = s.IndexOf('(');
            int index2 = s.IndexOf(')');
            int index3 = s.IndexOf(',');

            return Util.PositiveMin(Util.PositiveMin(index1, index2), index3);
        }

        /// <summary>
        /// Changes m_currentPred for brackets, so checking the same bracket twice would count the
        /// depth wrong.
        /// </summary>
        bool IsSpecialChar(char ch)
        {
            if (ch == ','){ return true; }

            if (ch == ' '){ return true; }

            if (ch == '('){
                m_currentPred++; 
                return true;
            }

            if (ch == ')'){
                m_currentPred--;
                return true;
            }
            
            return false;
        }

        public void Print()
        {
            if (m_currentElement != null)
            {
                m_currentElement.Print();
            }
        }
    }
}
