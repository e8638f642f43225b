/*
 * Base for every filter element. It declares Print and provides one indentation string that all
 * elements share through static state.
 */
namespace QuameLor.Core.PELDERIA.CertificateFilter.Model
{
    public abstract class FilterElement
    {
        private const int IndentWidth = 4;

        /// <summary>
        /// This is static, so each Indent or Unindent call changes the indentation for every
        /// element, and callers pair Indent with Unindent to restore the level.
        /// </summary>
        protected static string mStrIndent = string.Empty;

        protected static string StrIndent => mStrIndent;

        protected static void Indent()
        {
            for (int arg = 0; arg < 4; arg++)
            {
                mStrIndent = CertificateFilters.StringConcatenation.Concatenate(
                    mStrIndent, CertificateFilters.StringTable.Get(4376));
            }
        }

        protected static void Unindent()
        {
            // Removes four leading characters and does nothing when fewer than four remain, so it
            // never throws on an empty string.
            if (mStrIndent.Length >= 4)
            {
                mStrIndent = mStrIndent.Substring(4);
            }
        }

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

        public abstract void Print();
    }
}
