using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameLor.Core.eToken;
using QuameLor.Core.Logging;

namespace QuameLor.Core
{
    /// <summary>
    /// Window with the state of the signing devices the dialogs wait for: the eToken application
    /// (installed, running, connected, version) and the token's PKCS#11 library. CertDlg opens it
    /// when a hardware certificate stays unavailable, so the user can see what is missing.
    /// </summary>
    public class SigningDevicesForm : Form
    {
        private static SigningDevicesForm instance;

        private readonly ListView devicesListView;
        private readonly Button refreshButton;
        private readonly Button closeButton;
        private BackgroundWorker worker;

        private SigningDevicesForm()
        {
            Text = Util.CreateMsgBoxTitle(Properties.Resources.Warning);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ShowIcon = false;
            ClientSize = new Size(460, 220);

            devicesListView = new ListView
            {
                Location = new Point(12, 12),
                Size = new Size(436, 160),
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.None
            };
            devicesListView.Columns.Add(string.Empty, 170);
            devicesListView.Columns.Add(string.Empty, 250);

            refreshButton = new Button { Location = new Point(292, 182), Size = new Size(75, 27), UseVisualStyleBackColor = true, Text = "Refresh" };
            refreshButton.Click += (s, e) => RefreshDevices();
            closeButton = new Button { Location = new Point(373, 182), Size = new Size(75, 27), UseVisualStyleBackColor = true, Text = Properties.Resources.BtnClose };
            closeButton.Click += (s, e) => Close();
            CancelButton = closeButton;

            Controls.Add(devicesListView);
            Controls.Add(refreshButton);
            Controls.Add(closeButton);

            Shown += (s, e) => RefreshDevices();
            FormClosed += (s, e) => instance = null;
        }

        /// <summary>
        /// Shows the window (one at a time; a second call brings the open one to the front) and
        /// reads the devices' state.
        /// </summary>
        public static void ShowForm()
        {
            if (instance == null || instance.IsDisposed)
            {
                instance = new SigningDevicesForm();
                instance.Show();
            }
            else
            {
                instance.Activate();
                instance.RefreshDevices();
            }
        }

        /// <summary>
        /// Asks the eToken application and checks the PKCS#11 library off the UI thread, then lists
        /// the results; the eToken state is also stored in Common.eTokenStatus.
        /// </summary>
        private void RefreshDevices()
        {
            if (worker != null && worker.IsBusy)
                return;

            refreshButton.Enabled = false;
            Cursor = Cursors.WaitCursor;
            worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                eTokenStatus status = new eTokenChecker().Check(2000);
                bool pkcs11Valid = LocalCertInfo.IsValidPKCS11Library(out string pkcs11Msg);
                e.Result = Tuple.Create(status, pkcs11Valid, pkcs11Msg);
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                if (IsDisposed)
                    return;
                Cursor = Cursors.Default;
                refreshButton.Enabled = true;
                devicesListView.Items.Clear();
                if (e.Error != null)
                {
                    Logger.Log("SigningDevicesForm: device check failed: " + e.Error, Logger.Verbosity.DEFAULT);
                    devicesListView.Items.Add(new ListViewItem(new[] { "Error", e.Error.Message }));
                    return;
                }

                var result = (Tuple<eTokenStatus, bool, string>)e.Result;
                eTokenStatus status = result.Item1;
                if (status != null)
                    Common.eTokenStatus = status;
                devicesListView.Items.Add(new ListViewItem(new[] { "eToken installed", (status?.Installed ?? false).ToString() }));
                devicesListView.Items.Add(new ListViewItem(new[] { "eToken running", (status?.Running ?? false).ToString() }));
                devicesListView.Items.Add(new ListViewItem(new[] { "eToken connected", (status?.Connected ?? false).ToString() }));
                devicesListView.Items.Add(new ListViewItem(new[] { "eToken version", status?.Version ?? string.Empty }));
                devicesListView.Items.Add(new ListViewItem(new[] { "PKCS#11 library", result.Item2 ? LocalCertInfo.PKCS11_LIBRARY_FILE : result.Item3 }));
            };
            worker.RunWorkerAsync();
        }
    }
}
