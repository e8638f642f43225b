/*
 * Copies the Enabled, Checked and Visible flags between a WinForms CheckBox and a
 * CertDlgCheckBoxOptions object in both directions, so GetConf captures a box's state and SetConf
 * can apply it again.
 */
using CertDlg;
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
    public static class CheckBoxExtension
    {
        public static void SetConf(this CheckBox cb, CertDlgOptions.CertDlgCheckBoxOptions checkBoxOptions)
        {
            // A null options object leaves the check box unchanged.
            if (checkBoxOptions == null)
                return;
            cb.Enabled = checkBoxOptions.Enabled;
            cb.Checked = checkBoxOptions.Checked;
            cb.Visible = checkBoxOptions.Visible;
        }

        public static CertDlgOptions.CertDlgCheckBoxOptions GetConf(this CheckBox cb)
        {
            return new CertDlgOptions.CertDlgCheckBoxOptions
            {
                Enabled = cb.Enabled,
                Checked = cb.Checked,
                Visible = cb.Visible
            };
        }
    }
}
