using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using QuameLor.Core;

namespace App.Signing
{
    /// <summary>
    /// The program's login state at the Long-Term Docs service: who is logged in, how, and whether
    /// the program works offline. The login handlers fill it; RefreshLoginState tells the windows
    /// showing it (LoginStateChanged).
    /// </summary>
    public sealed class LTDServer
    {
        /// <summary>
        /// The logged-in user as the service reported it.
        /// </summary>
        public sealed class LoginUser
        {
            public string FullName;
            public string Email;
            public string Username;
        }

        private static readonly LTDServer instance = new LTDServer();

        public static LTDServer Instance => instance;

        /// <summary>
        /// Raised by RefreshLoginState.
        /// </summary>
        public event EventHandler LoginStateChanged;

        private LTDServer()
        {
        }

        public LoginUser User { get; } = new LoginUser();

        /// <summary>The login came from saved credentials.</summary>
        public bool IsLoginSaved { get; set; }

        /// <summary>How the user logged in, as the login agent named it.</summary>
        public string LoginMethod { get; set; }

        /// <summary>The service checks qualified signatures against public DNS records.</summary>
        public bool PublicDNSSupportForQualSigEval { get; set; }

        /// <summary>
        /// The user's picture for the login button; null without a login.
        /// </summary>
        public Image Avatar { get; private set; }

        /// <summary>
        /// Working without the service. It is the program-wide connection state
        /// (Common.Connection), so the checks made elsewhere see it.
        /// </summary>
        public bool OfflineMode
        {
            get { return Common.Connection.IsOffline; }
            set
            {
                if (value)
                    Common.Connection.SetOffline();
                else
                    Common.Connection.SetOnline();
            }
        }

        /// <summary>
        /// Makes the user's picture: the initials of the full name (or of the e-mail address) on a
        /// colour derived from the e-mail address, so the same user always gets the same picture.
        /// </summary>
        public void SetAvatar()
        {
            ClearAvatar();
            string name = !string.IsNullOrWhiteSpace(User.FullName) ? User.FullName : User.Email;
            if (string.IsNullOrWhiteSpace(name))
                return;
            string initials = new string(name.Split(new[] { ' ', '.', '@', '_', '-' }, StringSplitOptions.RemoveEmptyEntries)
                .Take(2).Select(part => char.ToUpperInvariant(part[0])).ToArray());
            int hash = (User.Email ?? name).ToLowerInvariant().Aggregate(17, (h, c) => unchecked(h * 31 + c));
            Color background = Color.FromArgb(255, 64 + (hash & 0x7F), 64 + ((hash >> 8) & 0x7F), 64 + ((hash >> 16) & 0x7F));

            Bitmap avatar = new Bitmap(32, 32);
            using (Graphics g = Graphics.FromImage(avatar))
            using (Brush brush = new SolidBrush(background))
            using (Font font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold, GraphicsUnit.Pixel))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                g.FillEllipse(brush, 0, 0, 31, 31);
                g.DrawString(initials, font, Brushes.White, new RectangleF(0, 0, 32, 32), format);
            }
            Avatar = avatar;
        }

        public void ClearAvatar()
        {
            Avatar?.Dispose();
            Avatar = null;
        }

        /// <summary>
        /// Tells the windows that show the login state to show it again.
        /// </summary>
        public void RefreshLoginState()
        {
            LoginStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
