/*
 * Runs when the signing window loads and trims the ribbon to the current setup, removing or hiding
 * panels and tabs based on ConnectionRequired, registry switches, Bluetooth token support and the
 * eIDAS check. The close type then picks the path. An unauthorized start closes at once, recent
 * files are opened and may end the form for external-sign or editor-only modes, and a dirty state
 * returns early. Only when isDirty is false does it go on to the welcome panel, toolbar and status
 * bar, and, in Normal compact mode, the start screen, login prompt and update check. Log lines in
 * between are written one indent level deeper.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.Login.SecuStamp;
using CompactMode = App.Signing.AppSettings.CompactMode;

namespace App.Signing
{
    public partial class SigningForm : FormWithWait
    {
        private async void SigningForm_Load(object sender, EventArgs e)
        {
            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(394836), Logger.Verbosity.Normal);
            // The indent opened here is undone in the finally block, so every early return below
            // still leaves the log level balanced.
            QuameLor.Core.Logging.Logger.Indent(1);
            try
            {
                Text = ConnectionRequired
                    ? StringTable.GetString2(37332)
                    : Common.APP_NAME_SHORT;
                isTokenLoggedIn = true;
                TaskbarFlasher.Flash(this);
                MinimumSize = new Size(800, 600);

                if (ConnectionRequired)
                {
                    bool remRes1 = toolsTab.Panels.Remove(licensePanel);
                    // Remove returns true only if the item was present, and the button is then
                    // reinserted at index 0, moving it to the top of the drop-down without adding
                    // it when it was absent.
                    if (highlightButton.DropDownItems.Remove(textBoxButton))
                    {
                        highlightButton.DropDownItems.Insert(0, textBoxButton);
                    }
                }
                else
                {
                    toolsTab.Panels.Remove(aboutPanel);
                }

                // Unless this UI registry flag is set, the proxy and trust panels are taken off
                // their tabs.
                if (!RegistrySettings.UI.ElbeNia)
                {
                    pagesTab.Panels.Remove(proxyPanel);
                    toolsTab.Panels.Remove(trustPanel);
                }

                helpTab.Visible = false;
                toolsTab.Panels.Remove(dataPanel);

                currentSignatureId = textFieldButton.Text;

                // With Bluetooth token support the status label starts in the not-connected state
                // and the button offers to connect; otherwise the whole view tab is dropped from
                // the ribbon.
                if (RegistrySettings.BluetoothTokenEnabled)
                {
                    networkStatusLabel.Visible = true;
                    networkStatusLabel.Text = string.Format(
                        ErrorMessages2.Status_Bluetooth,
                        ErrorMessages2.Status_Bluetooth_NotConnected
                    );
                    fitWidthButton.Text = ErrorMessages2.Bluetooth_Ribbon_BtnConnect;
                }
                else
                {
                    mainRibbon.Tabs.Remove(viewTab);
                }

                formsTab.Visible = AppSettings.IsEidasManagerEnabled();

                // Unauthorized start: the form is hidden and CloseApplication is called, and
                // returning skips all further setup while the finally block still runs.
                if (mCloseOptions == AppCloseType.UNAUTHORIZED)
                {
                    // We did not authorize the app
                    Visible = false;
                    CloseApplication();
                    return;
                }
                else
                {
                    InitializeRibbon();

                    // A WebApiData request marked NoGUICompliant sets isDirty and leaves window
                    // size and position alone; otherwise the saved position is restored or the
                    // window maximized.
                    if (WebApiData != null && WebApiData.NoGUICompliant)
                        isDirty = true;
                    else
                    {
                        if (RegistrySettings.UI.RememberMainWindowSizePos)
                            RestoreWindowPosition();
                        else
                            WindowState = FormWindowState.Maximized;
                    }
                    UpdateRibbonState();

                    // The startup status window is closed here only when isDirty is false.
                    if (!isDirty)
                    {
                        Program.CloseStatusWindow();
                    }

                    if (ConnectionRequired)
                    {
                        supportPanel.Items.Remove(viewSourceButton);

                        // Online status is refreshed only in Normal compact mode with a live
                        // connection; when offline it is just logged.
                        if (AppSettings.GetCompactMode() == CompactMode.Normal)
                        {
                            if (Common.Connection.IsOffline)
                                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(394883), Logger.Verbosity.Normal);
                            else
                                RefreshOnlineStatus();
                        }
                    }

                    // The recent files are opened before the close type is checked, so the
                    // external-sign and editor-only modes process them first and then end the
                    // form.
                    if (recentFilePaths != null)
                    {
                        OpenRecentFiles(recentFilePaths);
                        QuameLor.Core.Logging.Logger.Log(
                            StringTable.GetString2(395025) +
                            mCloseOptions,
                            Logger.Verbosity.Normal);
                        if (mCloseOptions == AppCloseType.AFTER_EXTERNAL_SIGN)
                        {
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(395052), Logger.Verbosity.Normal);
                            CloseApplication();
                            return;
                        }
                        if (mCloseOptions == AppCloseType.PDFEDITOR_ONLY)
                        {
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(395127), Logger.Verbosity.Normal);
                            // Unlike the external-sign case, this path closes only the form, with
                            // DialogResult.Ignore as its result.
                            DialogResult = DialogResult.Ignore;
                            Close();
                            return;
                        }
                    }

                    // A dirty form returns before the welcome panel, toolbar and status bar are
                    // set up, and it is hidden unless the request is NoGUICompliant.
                    if (isDirty)
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(395164), Logger.Verbosity.Normal);
                        if (WebApiData == null || !WebApiData.NoGUICompliant)
                        {
                            Visible = false;
                        }
                        return;
                    }
                    else
                    {
                        if (AppSettings.GetCompactMode() == CompactMode.Normal)
                        {
                            ShowWelcomePanel();
                        }
                        else
                        {
                            QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(395217), Logger.Verbosity.Normal);
                        }
                    }

                    // Centres documentPanel using the form's outer size: a form 1000 wide with a
                    // 400-wide panel gives Left = (1000 - 400) / 2 = 300, and integer division
                    // drops any odd pixel.
                    documentPanel.Left = (Width - documentPanel.Width) / 2;
                    documentPanel.Top = (Height - documentPanel.Height) / 2;

                    InitializeToolbar();
                    UpdateStatusBar();
                    
                    if (AppSettings.GetCompactMode() == CompactMode.Normal)
                    {
                        if (RegistrySettings.UI.StartScreenEnabled)
                        {
                            ShowStartScreen();
                            // The click handler is called directly with null sender and event
                            // args, so it must not rely on either.
                            startScreenButton_Click(null, null);
                        }

                        if (!AppSettings.IsSilentStart && !isPasswordRequired)
                        {
                            // The prompt needs a non-silent start, no pending password request, a
                            // user whose login type is not the enum default, and a subscription
                            // mode other than advanced; isPasswordRequired is then set true.
                            if (QuameLor.Core.Common.UserData != null && QuameLor.Core.Common.UserData.Type != default(CurrentUserData.LoginType))
                            {
                                if (QuameLor.Core.Common.UserData.SignerSubscriptionMode != SecustampPlainInfoParser.SignerSubscriptionMode.UPM_Signer_ADVANCED)
                                {
                                    ShowLoginPrompt(AppSettings.WebPdfConverter?.GetLoginMessage());
                                    isPasswordRequired = true;
                                }
                            }
                        }

                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(395310), Logger.Verbosity.Normal);
                        // The update check starts only in Normal compact mode, after any login
                        // prompt has been shown.
                        StartUpdateCheck();
                    }
                    else
                    {
                        QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(395395), Logger.Verbosity.Normal);
                    }

                    // These tooltips are set on every path that reaches the end of setup, whatever
                    // the compact mode.
                    commentButton.ToolTip = ErrorMessages2.Tooltip_Sign_XAdES;
                    highlightButton.ToolTip = ErrorMessages2.Tooltip_Sign_CAdES;
                    underlineButton.ToolTip = ErrorMessages2.Tooltip_Sign_ASiC;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns above, restoring the indent
                // before the closing log line.
                QuameLor.Core.Logging.Logger.Unindent(1);
                QuameLor.Core.Logging.Logger.Log(StringTable.GetString2(395498), Logger.Verbosity.Normal);
            }
        }
    }
}
