/*
 * Groups three values of independent types into one object whose public fields stay writable after
 * construction.
 */
#region Using Directives

using System.Windows.Forms;
using nsoftware.SecureBlackbox;

#endregion

namespace DocumentSigning {
    internal class Triple<TFirst, TSecond, TThird> {
        public TFirst FirstItem;
        public TSecond SecondItem;
        public TThird ThirdItem;

        /// <summary>
        /// Stores each argument in its matching field, with no checks for null.
        /// </summary>
        public Triple(TFirst first, TSecond second, TThird third) {
            FirstItem = first;
            SecondItem = second;
            ThirdItem = third;
        }
    }
}
