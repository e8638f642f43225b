/*
 * Compares two filter operands as 32-bit integers, and the mode picks greater-than or less-than.
 * Each operand is turned into text, either from its own GetValue or, for value extractors, from
 * the certificate, and that text is then parsed with Int32.Parse. A missing operand or a failed
 * parse makes the condition false. Both Matches overloads follow the same steps and differ only in
 * the certificate form passed to value extractors.
 */
using System;
using CertificateFilters;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;
using SBX509;

namespace CertificateFilters
{
    internal class NumericComparison : CertificateCondition
    {
        /// <summary>
        /// Operands are set after construction through SetLeft and SetRight, and while either one
        /// is null every Matches call returns false.
        /// </summary>
        private FilterElement mLeft = null;
        private FilterElement mRight = null;

        /// <summary>
        /// Only these two modes exist, and equal values give false in both.
        /// </summary>
        public enum ComparingMode
        {
            GT,
            LT
        }

        protected ComparingMode mMode;

        public NumericComparison(ComparingMode mode)
        {
            mMode = mode;
        }

        public void SetLeft(FilterElement element)
        {
            mLeft = element;
        }

        public void SetRight(FilterElement element)
        {
            mRight = element;
        }

        public override bool Matches(
            ref TElX509Certificate certificate)
        {
            bool failOnRightError = true;

            if (mLeft == null || mRight == null)
            {
                return false;
            }

            int leftValue = 0;
            int rightValue = 0;
            bool parseFailed = false;

            // An operand that passes neither cast keeps the StringHolder.Text default, which is
            // then parsed like any other text.
            string leftText = StringHolder.Text;
            // This cast is checked first, so an operand that passes both casts uses its
            // parameterless GetValue and never reads the certificate.
            if (LocalCastTargetCast.ToLocalCastTarget(mLeft) != null)
            {
                leftText = LocalCastTargetCast
                    .ToLocalCastTarget(mLeft).GetValue();
            }
            else if (ValueContainerSafeCaster
                     .TryCast(mLeft) != null)
            {
                leftText = ValueContainerSafeCaster
                    .TryCast(mLeft).GetValue(
                        ref certificate);
            }

            // Int32.Parse throws on null, non-numeric or out-of-range text such as "3000000000".
            // The exception is caught and only flags the failure, so the right operand is still
            // read.
            try
            {
                leftValue = Int32.Parse(leftText);
            }
            catch (Exception)
            {
                parseFailed = true;
            }

            var rightText = StringHolder.Text;
            if (LocalCastTargetCast.ToLocalCastTarget(mRight) !=
                null)
            {
                rightText = LocalCastTargetCast
                    .ToLocalCastTarget(mRight).GetValue();
            }
            else if (ValueContainerSafeCaster
                     .TryCast(mRight) != null)
            {
                rightText = ValueContainerSafeCaster
                    .TryCast(mRight).GetValue(
                        ref certificate);
            }

            try
            {
                rightValue = Int32.Parse(rightText);
            }
            catch (Exception)
            {
                // failOnRightError is set to true above, so a bad right operand also blocks the
                // comparison.
                parseFailed |= failOnRightError;
            }

            // Example: left "10" and right "7" give true in GT and false in LT, while left "5" and
            // right "5" give false in either mode.
            if (parseFailed == false)
            {
                if (mMode == ComparingMode.GT)
                {
                    return leftValue > rightValue;
                }
                else if (mMode == ComparingMode.LT)
                {
                    return leftValue < rightValue;
                }
            }

            return false;
        }

        /// <summary>
        /// Same steps as the X.509 overload, except that value extractors read from the Bluetooth
        /// certificate info.
        /// </summary>
        public override bool Matches(BTCertificateInfo certificateInfo)
        {
            bool failOnRightError = true;

            if (mLeft == null || mRight == null)
            {
                return false;
            }

            int leftValue = 0;
            int rightValue = 0;
            bool parseFailed = false;

            string leftText = StringHolder.Text;
            if (LocalCastTargetCast.ToLocalCastTarget(mLeft) != null)
            {
                leftText = LocalCastTargetCast
                    .ToLocalCastTarget(mLeft).GetValue();
            }
            else if (ValueContainerSafeCaster
                     .TryCast(mLeft) != null)
            {
                leftText = ValueContainerSafeCaster
                    .TryCast(mLeft).GetValue(
                        certificateInfo);
            }

            try
            {
                leftValue = Int32.Parse(leftText);
            }
            catch (Exception)
            {
                parseFailed = true;
            }

            var rightText = StringHolder.Text;
            if (LocalCastTargetCast.ToLocalCastTarget(mRight) != null)
            {
                rightText = LocalCastTargetCast
                    .ToLocalCastTarget(mRight).GetValue();
            }
            else if (ValueContainerSafeCaster
                     .TryCast(mRight) != null)
            {
                rightText = ValueContainerSafeCaster
                    .TryCast(mRight).GetValue(
                        certificateInfo);
            }

            try
            {
                rightValue = Int32.Parse(rightText);
            }
            catch (Exception)
            {
                parseFailed |= failOnRightError;
            }

            if (parseFailed == false)
            {
                if (mMode == ComparingMode.GT)
                {
                    return leftValue > rightValue;
                }
                else if (mMode == ComparingMode.LT)
                {
                    return leftValue < rightValue;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes nothing and leaves the shared indentation unchanged.
        /// </summary>
        public override void Print()
        {
        }
    }
}
