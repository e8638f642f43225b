/*
 * Parses a serial-number string made of a type prefix, a country code and a hyphen-separated
 * number into a CardType, a two-letter country and a card number. The constructor does nothing,
 * and all parsing is in the static TryParse. TryParse picks the card type from the leading
 * characters, then drops the first three characters and splits the rest on hyphens to get the
 * country and the number.
 */
using System;

using System.Diagnostics.CodeAnalysis;



using nsoftware.SecureBlackbox;




namespace QuameLor.Core
{
    public class SemanticsIdNaturalResolver
    {
        #region Constructors

        public SemanticsIdNaturalResolver()
        {
        }

        #endregion



        /// <summary>
        /// Values that TryParse assigns by prefix; Other is the starting value and stays when a
        /// colon-style prefix matches none of the known ones.
        /// </summary>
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
        /// The outputs are reset before any check, so a null or short input yields Other with null
        /// strings; a rejection after the prefix step keeps the chosen cardType while country and
        /// cardNumber stay null.
        /// </summary>
        public static bool TryParse(string serialNumberStr, out CardType cardType, out string country, out string cardNumber)
        {
            cardType = CardType.Other;
            country = null;
            cardNumber = null;

            // The length test trims, but later steps use the raw string; more than three
            // characters keeps the index-2 check and Substring(3) in range.
            if (serialNumberStr == null || !(serialNumberStr.Trim().Length > 3))
            {
                return false;
            }

            if (serialNumberStr.StartsWith("I/"))
            {
                cardType = CardType.ObcanskyPrukaz;
            }
            else if (serialNumberStr.StartsWith("P/"))
            {
                cardType = CardType.CestovniPas;
            }
            else if (serialNumberStr.StartsWith("N/"))
            {
                cardType = CardType.NarodniObcanskeCislo;
            }
            else if (serialNumberStr.StartsWith("D/") || serialNumberStr.StartsWith("DE/"))
            {
                cardType = CardType.DanoveIdentifikacniCislo;
            }
            else if (serialNumberStr[2] == ':')
            {
                // Reached only when the third character is a colon; if none of the prefixes below
                // match, cardType stays Other and parsing still goes on.
                if (serialNumberStr.StartsWith("ZO:"))
                {
                    cardType = CardType.PovoleniKPobytu;
                }
                else if (serialNumberStr.StartsWith("Z:"))
                {
                    cardType = CardType.VizovyStitek;
                }
                else if (serialNumberStr.StartsWith("B:"))
                {
                    cardType = CardType.PobytovyStitek;
                }
                else if (serialNumberStr.StartsWith("X:"))
                {
                    cardType = CardType.CestovniPrukaz;
                }
            }
            else
            {
                // Any other prefix is rejected before the split.
                return false;
            }
            // Example: "ZO:CZ-12345" gives countryAndNumber "CZ-12345", pieces "CZ" and "12345",
            // country "CZ" and cardNumber "12345". Pieces after the second are ignored.
            string countryAndNumber = serialNumberStr.Substring(3);
            // RemoveEmptyEntries drops empty pieces, so "CZ--123" still gives the two pieces "CZ"
            // and "123" and passes the count check.
            string[] pieces = countryAndNumber.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (pieces.Length < 2)
            {
                return false;
            }

            // Country is the first two characters of countryAndNumber, not the first piece, so
            // "CZE-1" yields "CZ".
            string countryCode = countryAndNumber.Substring(0, Math.Min(2, countryAndNumber.Length));
            if (countryCode.Length != 2)
            {
                return false;
            }

            country = countryCode;
            cardNumber = pieces[1];
            return true;
        }
    }
}
