/*
 * Builds a tree of Rule objects from rule text. Blank input gives null. Text inside outermost
 * brackets is parsed recursively. The first keyword found outside brackets splits the text into an
 * AndRule or OrRule, and the text after the keyword is parsed recursively. Text with neither
 * becomes a plain leaf Rule. Brackets left open raise an exception.
 */
using System;
using System.Collections.Generic;

namespace App.Signing
{
    public class RuleParser
    {
        public static Rule ParseRule(string ruleText)
        {
            if (string.IsNullOrWhiteSpace(ruleText))
                return null;

            Queue<Rule> parsedRules = new Queue<Rule>();
            Stack<int> openBrackets = new Stack<int>();
            string expression = ruleText.Replace(StringTable.GetString2(13439), StringTable.GetString2(3475)).Trim();
            for (int i = 0; i < expression.Length; i++)
            {
                // The stack holds the positions of opening brackets not yet closed. A closing
                // bracket with none open makes Pop throw.
                if(expression[i]== '(')
                    openBrackets.Push(i);
                else if(expression[i] == ')')
                {
                    int openIndex = openBrackets.Pop();
                    // Only a pair that empties the stack is parsed here, and inner pairs are left
                    // to the recursive call. For example, "(a(b))" pops 2 at index 4 with one
                    // bracket still open, then pops 0 at index 5 and parses "a(b)".
                    if(openBrackets.Count == 0)
                    {
                        Rule innerRule = ParseRule(expression.Substring(openIndex + 1, i - openIndex - 1));
                        parsedRules.Enqueue(innerRule);
                    }
                }
                else
                {
                    if (openBrackets.Count == 0)
                    {
                        if (expression.Substring(i).StartsWith(StringTable.GetString2(197835), StringComparison.OrdinalIgnoreCase))
                        {
                            AndRule andRule = new AndRule();
                            // A bracketed group that came before the keyword becomes the left
                            // operand. Otherwise the raw text before the keyword is parsed.
                            if (parsedRules.Count > 0)
                                andRule.AddOperand(parsedRules.Dequeue());
                            else
                                andRule.AddOperand(ParseRule(expression.Substring(0, i)));

                            // The method returns at the first keyword found outside brackets, so
                            // in a chain the rest nests to the right. For example, "a K1 b K2 c"
                            // becomes K1(a, K2(b, c)), with no precedence between the two kinds.
                            andRule.AddOperand(ParseRule(expression.Substring(i + 5)));
                            return andRule;
                        }
                        else if (expression.Substring(i).StartsWith(StringTable.GetString2(197846), StringComparison.OrdinalIgnoreCase))
                        {
                            OrRule orRule = new OrRule();
                            if (parsedRules.Count > 0)
                                orRule.AddOperand(parsedRules.Dequeue());
                            else
                                orRule.AddOperand(ParseRule(expression.Substring(0, i)));

                            orRule.AddOperand(ParseRule(expression.Substring(i + 4)));
                            return orRule;
                        }
                    }
                }
            }
            if (openBrackets.Count > 0)
                throw new Exception(string.Format(Messages.Error_Rule_SyntaxError));

            // This handles a bracketed expression with no keyword outside the brackets, such as
            // "(x)", by returning the parsed inner rule.
            if (parsedRules.Count > 0)
                return parsedRules.Dequeue();

            return new Rule(expression);
        }
    }
}
