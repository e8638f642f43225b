/*
 * Copies the Enabled, Checked and Visible state between a WinForms CheckBox and a
 * CertDlgCheckBoxOptions object in both directions, so GetConf can snapshot a checkbox and SetConf
 * can reapply that snapshot.
 */
using System.Windows.Forms;

namespace QuameLor.Core.ClassExtensions
{
    public static class CheckBoxExtension
    {
        public static void SetConf(this CheckBox cb, CertDlg.CertDlgOptions.CertDlgCheckBoxOptions checkBoxOptions)
        {
            // A null options object leaves the checkbox as it is.
            if (checkBoxOptions == null) return;
            cb.Enabled = checkBoxOptions.Enabled;
            cb.Checked = checkBoxOptions.Checked;
            cb.Visible = checkBoxOptions.Visible;
        }

        public static CertDlg.CertDlgOptions.CertDlgCheckBoxOptions GetConf(this CheckBox cb)
        {
            return new CertDlg.CertDlgOptions.CertDlgCheckBoxOptions
            {
                Enabled = cb.Enabled,
                Checked = cb.Checked,
                Visible = cb.Visible
            };
        }
    }
}
