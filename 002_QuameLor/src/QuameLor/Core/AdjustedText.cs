using System.Drawing;

namespace QuameLor.Core
{
    public partial class Signer
    {
        /// <summary>
        /// Result of <see cref="AdjustOneLineTextToArea"/>: the font chosen for one line of text and
        /// the size the text measures in it.
        /// </summary>
        public class AdjustedText
        {
            public AdjustedText(Size textArea, Font finalFont)
            {
                TextArea = textArea;
                FinalFont = finalFont;
            }

            public Size TextArea { get; private set; }
            public Font FinalFont { get; private set; }
        }

        /// <summary>
        /// Result of <see cref="AdjustMultiLineTextToArea"/>: the wrapped text (lines joined by
        /// "\n"), the font it fits with and its measured size. The font is kept as a copy, because
        /// the measuring code disposes its own font once this result is built.
        /// </summary>
        public class AdjustedMultilineText : AdjustedText
        {
            public AdjustedMultilineText(Size textArea, Font finalFont, string text) : base(textArea, (Font)finalFont.Clone())
            {
                Text = text;
            }

            public string Text { get; private set; }
        }
    }
}
