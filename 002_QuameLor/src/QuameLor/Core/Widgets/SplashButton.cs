using System.Windows.Forms;

namespace QuameLor.Widgets
{
    /// <summary>
    /// Button of the start screen (open, new, sign, help). It is a flat button that takes the
    /// colours of the panel it sits on.
    /// </summary>
    public class SplashButton : Button
    {
        public SplashButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            UseVisualStyleBackColor = false;
        }
    }
}
