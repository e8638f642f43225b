/*
 * A fixed dialog of three label-and-button pairs, each pair wired to one shared click handler.
 * Text, images and placement come from the form's resource file, applied in InitializeComponent,
 * which the constructor must call before the controls exist.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.ComponentModel;
using QuameLor.Core;

namespace App.Signing
{
    [System.Obsolete]
    public class AboutForm : Form
    {

        public AboutForm()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Opens the portal page through Util.OpenLink, passing this form as the owner.
        /// </summary>
        private void OnBalanceClick(object sender, EventArgs e)
        {

            QuameLor.Core.Util.OpenLink(this, "https://portal.example/results.html?do=lt-trans&ctype=lt_3", null);
        }

        private void OnInvoicesClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows LicenseForm modally, which blocks this dialog until it closes.
        /// </summary>
        private void OnNotificationsClick(object sender, EventArgs e)
        {
            LicenseForm frm = new LicenseForm();
            DialogResult res = frm.ShowDialog(this);
        }

        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                // Nothing in this class assigns components, so this check keeps Dispose from
                // failing.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm));
            this.balanceLinkLabel = new Label();
            this.invoicesLinkLabel = new Label();
            this.notificationsLinkLabel = new Label();
            this.balanceButton = new Button();
            this.invoicesButton = new Button();
            this.notifButton = new Button();
            this.SuspendLayout();
            // 
            // balanceLinkLabel
            // 
            resources.ApplyResources(this.balanceLinkLabel, "lkBalanceLinkLabel");
            this.balanceLinkLabel.Cursor = Cursors.Hand;
            this.balanceLinkLabel.Name = "lkBalanceLinkLabel";
            this.balanceLinkLabel.Click += new EventHandler(this.OnBalanceClick);
            // 
            // invoicesLinkLabel
            // 
            resources.ApplyResources(this.invoicesLinkLabel, "lkInvoicesLinkLabel");
            this.invoicesLinkLabel.Cursor = Cursors.Hand;
            this.invoicesLinkLabel.Name = "lkInvoicesLinkLabel";
            this.invoicesLinkLabel.Click += new EventHandler(this.OnInvoicesClick);
            // 
            // notificationsLinkLabel
            // 
            resources.ApplyResources(this.notificationsLinkLabel, "lkNotificationsLinkLabel");
            this.notificationsLinkLabel.Cursor = Cursors.Hand;
            this.notificationsLinkLabel.Name = "lkNotificationsLinkLabel";
            this.notificationsLinkLabel.Click += new EventHandler(this.OnNotificationsClick);
            // 
            // balanceButton
            // 
            this.balanceButton.Cursor = Cursors.Hand;
            this.balanceButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.balanceButton, "balanceButton");
            this.balanceButton.Name = "balanceButton";
            this.balanceButton.UseVisualStyleBackColor = true;
            this.balanceButton.Click += new EventHandler(this.OnBalanceClick);
            // 
            // invoicesButton
            // 
            this.invoicesButton.BackColor = Color.Transparent;
            this.invoicesButton.Cursor = Cursors.Hand;
            this.invoicesButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.invoicesButton, "invoicesButton");
            this.invoicesButton.Name = "invoicesButton";
            this.invoicesButton.UseVisualStyleBackColor = false;
            this.invoicesButton.Click += new EventHandler(this.OnInvoicesClick);
            // 
            // notifButton
            // 
            this.notifButton.BackColor = Color.Transparent;
            this.notifButton.Cursor = Cursors.Hand;
            this.notifButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.notifButton, "notifButton");
            this.notifButton.Name = "notifButton";
            this.notifButton.UseVisualStyleBackColor = false;
            this.notifButton.Click += new EventHandler(this.OnNotificationsClick);
            // 
            // HistoryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.notifButton);
            this.Controls.Add(this.invoicesButton);
            this.Controls.Add(this.balanceButton);
            this.Controls.Add(this.notificationsLinkLabel);
            this.Controls.Add(this.invoicesLinkLabel);
            this.Controls.Add(this.balanceLinkLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HistoryForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            
        }

        private Label balanceLinkLabel, invoicesLinkLabel, notificationsLinkLabel;
        private Button balanceButton, invoicesButton, notifButton;
        private IContainer components;
    }
}
