/*
 * Splits an identifier string into a card type, a two-character country code and a card number,
 * returning false when the format does not fit.
 */
using System;
using System.Linq;

namespace QuameLor.Core
{
    [Obsolete("Duplicity, use NaturalPersonSemanticsIdenitifier")]
    public class SemanticsIdNaturalResolver
    {
        public SemanticsIdNaturalResolver()
        {

        }

        public enum CardType
        {
            ObcanskyPrukaz,
            CestovniPas,
            PovoleniKPobytu,
            VizovyStitek,
            PobytovyStitek,
            CestovniPrukaz,
            NarodniObcanskeCislo,
            DanoveIdentifikacniCislo,
            Other
        }

        /// <summary>
        /// A three-character prefix selects the type, and the rest must hold at least two
        /// dash-separated parts. Country is the first two characters after the prefix and
        /// cardNumber the second part, e.g. "RZ:CZ-12345" gives NarodniObcanskeCislo, "CZ" and
        /// "12345". Strings of four characters or fewer after trimming are rejected.
        /// </summary>
        public static bool TryParse(string serialNumberStr, out CardType cardType, out string country, out string cardNumber)
        {
            cardType = CardType.Other;
            country = null;
            cardNumber = null;

            if (serialNumberStr == null || serialNumberStr.Trim().Length <= 3)
            {
                return false;
            }


            if (serialNumberStr.StartsWith("IDC"))
            {
                cardType = CardType.ObcanskyPrukaz;
            }
            else if (serialNumberStr.StartsWith("PAS"))
            {
                cardType = CardType.CestovniPas;
            }
            else if (serialNumberStr.StartsWith("RZ:"))
            {
                cardType = CardType.NarodniObcanskeCislo;
            }
            else if (serialNumberStr.StartsWith("BW:") || serialNumberStr.StartsWith("PS:"))
            {
                cardType = CardType.DanoveIdentifikacniCislo;
            }
            else if (serialNumberStr[2] == ':')
            {
                if (serialNumberStr.StartsWith("DL:"))
                {
                    cardType = CardType.PovoleniKPobytu;
                }
                else if (serialNumberStr.StartsWith("VS:"))
                {
                    cardType = CardType.VizovyStitek;
                }
                else if (serialNumberStr.StartsWith("PS:"))
                {
                    cardType = CardType.PobytovyStitek;
                }
                else if (serialNumberStr.StartsWith("PD:"))
                {
                    cardType = CardType.CestovniPrukaz;
                }
            }
            else
            {
                return false;
            }


            string rest = serialNumberStr.Substring(3);
            // Empty entries are dropped, so "PASCZ--1" still yields the two parts "CZ" and "1".
            string[] parts = rest.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                return false;
            }

            string sub = rest.Substring(0, Math.Min(2, rest.Length));
            if (sub.Length != 2)
            {
                return false;
            }

            country = sub;
            cardNumber = parts[1];
            return true;
        }

    }


}
