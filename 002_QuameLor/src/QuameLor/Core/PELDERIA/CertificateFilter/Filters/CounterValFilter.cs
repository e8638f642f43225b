using System;
using System.Linq;
using System.Diagnostics;
using QuameLor.Core.ASN1;
using QuameLor.Core.Const;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.PELDERIA.CertificateFilter.Model;

namespace QuameLor.Core.PELDERIA.CertificateFilter.Filters
{
    /// <summary>
    /// Represents condition for further comparing integer value with obtained from certificate.
    /// </summary>
    internal class CounterValFilter : Model.BoolFilterElement
    {
        /// <summary>
        /// GT holds when the left value is greater and LT when it is smaller; equal values fail in
        /// both modes.
        /// </summary>
        public enum ComparingMode
        {
            GT,
            LT
        }

        /// <summary>
        /// It is field of left sign
        /// </summary>
        private FilterElement mValue1 = null;

        /// <summary>
        /// It is field of right sign
        /// </summary>
        private FilterElement mValue2 = null;

        /// <summary>
        /// It is field of comparing mode
        /// </summary>
        protected ComparingMode mMode;

        /// <summary>
        /// Constructor for CounterValFilter
        /// </summary>
        /// <param name="mode">comparing mode</param>
        public CounterValFilter(ComparingMode mode)
        {
            mMode = mode;
        }

        /// <summary>
        /// Sets left sign
        /// </summary>
        /// <param name="fe">New sign for left value</param>
        public void Add1(FilterElement fe)
        {
            mValue1 = fe;
        }

        /// <summary>
        /// Sets right sign
        /// </summary>
        /// <param name="fe">New sign for right value</param>
        public void Add2(FilterElement fe)
        {
            mValue2 = fe;
        }


        #region Overrides
        /// <summary>
        /// <see cref="IFilterElement.Run(SBX509.TElX509Certificate)"/>
        /// </summary>
        public override bool Run(ref SBX509.TElX509Certificate inputCertificate)
        {
            bool fail = false;

            // A rule missing either operand never matches.
            if (mValue1 == null || mValue2 == null)
                return false;

            #region left hand side value
            int value1 = 0;
            bool failParseInt = false;
            string strValue1 = null;

            // Process left hand side function
            if (mValue1 is GeneralTextFilter)
                strValue1 = (mValue1 as GeneralTextFilter).Get();
            else if (mValue1 is Model.StringFilterElement)
                strValue1 = (mValue1 as Model.StringFilterElement).Run(ref inputCertificate);

            try
            {
                // int.Parse throws on null, non-numeric text such as "1.5", and values outside the
                // int range such as "3000000000"; each of these makes the rule return false
                // instead of throwing.
                value1 = int.Parse(strValue1);
            }
            catch (Exception)
            {
                failParseInt = true;
            }
            #endregion

            #region right hand side value
            int value2 = 0;

            string strValue2 = null;

            // Process right hand side function
            if (mValue2 is GeneralTextFilter)
                strValue2 = (mValue2 as GeneralTextFilter).Get();
            else if (mValue2 is Model.StringFilterElement)
                strValue2 = (mValue2 as Model.StringFilterElement).Run(ref inputCertificate);

            try
            {
                value2 = int.Parse(strValue2);
            }
            catch (Exception)
            {
                fail = true;
            }
            #endregion

            // comparison
            if (!fail && !failParseInt)
            {
                // Example: left "10", right "7" gives true for GT and false for LT; "7" against
                // "7" gives false for both.
                switch (mMode)
                {
                    case ComparingMode.GT:
                        return value1 > value2;
                    case ComparingMode.LT:
                        return value1 < value2;
                }
            }

            // Reached when either side did not parse, or when the mode is neither GT nor LT.
            return false;
        }

        /// <summary>
        /// Same comparison, applied to the phone-held certificate summary through the field lookup
        /// overload that takes BTCertificateInfo.
        /// </summary>
        public override bool Run(BTCertificateInfo inputCertificate)
        {
            bool fail = false;

            if (mValue1 == null || mValue2 == null)
                return false;

            #region left hand side value
            int value1 = 0;
            bool failParseInt = false;
            string strValue1 = null;

            // Process left hand side function
            if (mValue1 is GeneralTextFilter)
                strValue1 = (mValue1 as GeneralTextFilter).Get();
            else if (mValue1 is Model.StringFilterElement)
                strValue1 = (mValue1 as Model.StringFilterElement).Run(inputCertificate);

            try
            {
                value1 = int.Parse(strValue1);
            }
            catch (Exception)
            {
                failParseInt = true;
            }
            #endregion

            #region right hand side value
            int value2 = 0;

            string strValue2 = null;

            // Process right hand side function
            if (mValue2 is GeneralTextFilter)
                strValue2 = (mValue2 as GeneralTextFilter).Get();
            else if (mValue2 is Model.StringFilterElement)
                strValue2 = (mValue2 as Model.StringFilterElement).Run(inputCertificate);

            try
            {
                value2 = int.Parse(strValue2);
            }
            catch (Exception)
            {
                fail = true;
            }
            #endregion

            // comparison
            if (!fail && !failParseInt)
            {
                switch (mMode)
                {
                    case ComparingMode.GT:
                        return value1 > value2;
                    case ComparingMode.LT:
                        return value1 < value2;
                }
            }

            return false;
        }


        /// <summary>
        /// For debugging purpose. Shows all filter items in memory.
        /// </summary>
        public override void Print()
        {
        }
        #endregion Overrides
    }
}
