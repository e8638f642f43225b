/*
 * Shows a login dialog for the server described by a FormSendData. The user enters a username and
 * password plus the second factor its auth method asks for: a certificate, an SMS code, a token
 * code or an MEP code. SetSendData shows only the panel for that method and creates the
 * BackgroundWorkers it needs. Control text is copied into private fields on the UI thread, so each
 * worker's DoWork can pass it to ISDSAdvancedAuthenticator. Each DoWork returns an error message
 * as its result, with null meaning success, and on success writes cookies and a possibly
 * redirected URL into the shared FormSendData. The completion handlers then either show the error
 * or close the dialog with OK through dialogLoginOk.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.ComponentModel;

using Newtonsoft.Json;
using SBUtils;

using QuameLor.Core.ISDS;
using QuameLor.Core.ClassExtensions;
using System.Web;
using QuameLor.Core.ISDS.AdvancedAuthentication;
using QuameLor.Core.PELDERIA;

namespace QuameLor.Core {
  public partial class ServiceLoginDlg : FormWithWait {

    /// <summary>
    /// Created lazily by the prepare methods, and only for the current auth method, so workers for
    /// other methods stay null.
    /// </summary>
    private BackgroundWorker bWorkerRequestSMSCode;
    private BackgroundWorker bWorkerRequestAuthSMS;
    private BackgroundWorker bWorkerRequestAuthToken;
    private BackgroundWorker bWorkerRequestAuthMEP;

    /// <summary>
    /// Snapshots of control text read by the worker threads, which must not touch WinForms controls
    /// themselves.
    /// </summary>
    private string strUsername;
    private string strPassword;
    private string strSMSCheckCode;
    private string strTokenCheckCode;
    private string strMEPCheckCode;

    /// <summary>
    /// Set from the snapshots only in dialogLoginOk, that is, after an authentication call
    /// succeeded.
    /// </summary>
    public string Username;
    public string Password;

    /// <summary>
    /// Chosen in the certificate dialog; SetSendData resets it to null.
    /// </summary>
    public SBX509.TElX509Certificate Certificate;

    // informace o serveru, pres ktery se ma komunikovat
    private FormSendData m_sendData;

    public ServiceLoginDlg(FormSendData sendData)
    {
      InitializeComponent();
      this.Text = Util.CreateMsgBoxTitle(Text);

      // nalezeni odpovidajiciho ISDS serveru (Produkcni/Testovaci/...)
      SetSendData(sendData);
    }

    /// <summary>
    /// Returns the same object passed to SetSendData, which the auth workers change in place by
    /// filling Cookies and replacing sUrl.
    /// </summary>
    public FormSendData NewSendData
    {
      get
      {
        return m_sendData;
      }
    }

    /// <summary>
    /// Nastaveni dat pro prihlaseni.
    /// </summary>
    /// <param name="sendData"></param>
    public void SetSendData(FormSendData sendData)
    {
      // Clears any certificate and codes left from an earlier call, so reusing the dialog for
      // another server starts empty.
      tbCert.Text = null;
      Certificate = null;
      tbSMSCheckCode.Text = "";
      this.tbTokenCheckCode.Text = "";
      
      m_sendData = sendData;

      // nalezeni odpovidajiciho ISDS serveru
      if (m_sendData != null)
      {
        lbSelectedServer.Text = m_sendData.sUrl;

        // One panel is shown when auth is one of the four methods; for any other value all four
        // stay hidden.
        panelCERT.Visible = (m_sendData.auth == CustomUrlScheme.AuthMethod.CERT);
        panelSMS.Visible = (m_sendData.auth == CustomUrlScheme.AuthMethod.SMS);
        panelTOKEN.Visible = (m_sendData.auth == CustomUrlScheme.AuthMethod.TOKEN);
        this.panelMEP.Visible = m_sendData.auth == CustomUrlScheme.AuthMethod.MEP;

        // MEP login sends no password, so the field is disabled for it.
        tbPassword.Enabled = (m_sendData.auth != CustomUrlScheme.AuthMethod.MEP);

        // The error panel appears only for a login the user set with a status code of 300 or more:
        // code 401 shows it, code 200 leaves it hidden.
        statusErrorPanel.Visible = ((m_sendData.LoginSetByUser == true) && (m_sendData != null) && (m_sendData.Status != null) && (m_sendData.Status.Code >= 300));
        if (m_sendData.Status != null) lbStatus.Text = m_sendData.Status.ToString();

        // SMS needs two workers, one to ask for the code and one to log in with it. The prepare
        // methods check for null, so calling SetSendData again does not attach the handlers twice.
        if (m_sendData.auth == CustomUrlScheme.AuthMethod.SMS)
        {
          prepareSMSRequestWorker();
          prepareAuthSMSRequestWorker();
        }
        else if (m_sendData.auth == CustomUrlScheme.AuthMethod.TOKEN)
        {
          prepareAuthTokenRequestWorker();
        }
        else if (m_sendData.auth == CustomUrlScheme.AuthMethod.MEP)
        {
          this.prepareMEPRequestWorker();
        }
      }

      // Sizes the form to end 100 pixels below the flow panel that holds the method panels.
      this.Height = pLower.Top + pLower.Height + 100;
      this.ActiveControl = tbUsername;
    }

    // Ukazani dialogu.
    private void ServiceLoginDlg_Load(object sender, EventArgs e)
    {
      this.ActiveControl = this.tbUsername;
    }

    #region Workers

    /// <summary>
    /// Each prepare method builds its worker once and wires its DoWork and RunWorkerCompleted
    /// handlers.
    /// </summary>
    void prepareSMSRequestWorker()
    {
      if (this.bWorkerRequestSMSCode == null)
      {
        bWorkerRequestSMSCode = new BackgroundWorker();
        bWorkerRequestSMSCode.DoWork +=
          new System.ComponentModel.DoWorkEventHandler(bWorkerRequestSMSCode_DoWork);
        bWorkerRequestSMSCode.RunWorkerCompleted +=
          new System.ComponentModel.RunWorkerCompletedEventHandler(bWorkerRequestSMSCode_RunWorkerCompleted);
      }
    }

    void prepareAuthSMSRequestWorker()
    {
      if (this.bWorkerRequestAuthSMS == null)
      {
        bWorkerRequestAuthSMS = new BackgroundWorker();
        bWorkerRequestAuthSMS.DoWork +=
          new System.ComponentModel.DoWorkEventHandler(this.bWorkerRequestAuthSMS_DoWork);
        bWorkerRequestAuthSMS.RunWorkerCompleted +=
          new System.ComponentModel.RunWorkerCompletedEventHandler(this.bWorkerRequestAuthSMS_RunWorkerCompleted);
      }
    }

    void prepareAuthTokenRequestWorker()
    {
      if (this.bWorkerRequestAuthToken == null)
      {
        bWorkerRequestAuthToken = new BackgroundWorker();
        bWorkerRequestAuthToken.DoWork +=
          new System.ComponentModel.DoWorkEventHandler(this.bWorkerRequestAuthToken_DoWork);
        bWorkerRequestAuthToken.RunWorkerCompleted +=
          new System.ComponentModel.RunWorkerCompletedEventHandler(this.bWorkerRequestAuthToken_RunWorkerCompleted);
      }
    }

    private void prepareMEPRequestWorker()
    {
      if (this.bWorkerRequestAuthMEP == null)
      {
        bWorkerRequestAuthMEP = new BackgroundWorker();
        bWorkerRequestAuthMEP.DoWork +=
          new System.ComponentModel.DoWorkEventHandler(this.bWorkerRequestAuthMEP_DoWork);
        bWorkerRequestAuthMEP.RunWorkerCompleted +=
          new System.ComponentModel.RunWorkerCompletedEventHandler(this.bWorkerRequestAuthMEP_RunWorkerCompleted);
      }
    }

    #endregion

    private void bSelectCertificate_click(object sender, EventArgs e)
    {
      // On cancel, the previously chosen certificate and its text are kept.
      CertDlg dlg = new CertDlg(CertDlg.CertDlgOptions.DialogConfiguration.ChooseCertAuth, null);
      if (dlg.ShowDialog(this) == DialogResult.OK)
      {
        Certificate = dlg.selectedCert;
        // Shows the subject common name followed by the serial number in hex, in parentheses.
        tbCert.Text = Certificate.SubjectName.CommonName + " (" + Certificate.GetSerialNumberAsHexString(false) + ")";
      }
    }

    private void linkSelectCertificate_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Wired to the request SMS button's Click. It copies the current username, password and SMS
    /// code into the snapshot fields before the worker starts, because DoWork reads the snapshots
    /// rather than the controls.
    /// </summary>
    private void Controls_Changed(object sender, EventArgs e)
    {
      strUsername = tbUsername.Text;
      strPassword = tbPassword.Text;
      strSMSCheckCode = tbSMSCheckCode.Text;

      // The IsBusy check ignores clicks while a request is running, since RunWorkerAsync throws on
      // a busy worker.
      if (bWorkerRequestSMSCode != null)
        if (!bWorkerRequestSMSCode.IsBusy)
        {
          lbInfoSmsSend.Visible = false;
          // The code box stays disabled until the request succeeds; on failure both it and the
          // sent notice remain off.
          tbSMSCheckCode.Enabled = false;
          BeginWaiting(Properties.Resources.Message_Wait_SendingSMSRequest, false);
          bWorkerRequestSMSCode.RunWorkerAsync();
        }
    }

    private void tbSMSCheckCode_KeyUp(object sender, KeyEventArgs e)
    {
      // Enter in the code box acts like the login button, but only while that button is enabled.
      if (e.KeyCode == Keys.Return)
        if (bUsernameLogin.Enabled == true)
          bUsernameLogin_Click(null, null);
    }

    private void tbTokenCheckCode_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
        if (bUsernameLogin.Enabled == true)
          bUsernameLogin_Click(null, null);
    }

    private void tbPassword_KeyUp(object sender, KeyEventArgs e)
    {

    }

    /// <summary>
    /// Zpracovani v par. workeru.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void bWorkerRequestSMSCode_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      string errMessage;
      // The error message is null when the request succeeded, and that null becomes the worker
      // result the completion handler tests.
      ISDSAdvancedAuthenticator.RequestSMSCode(m_sendData.sUrl, strUsername, strPassword, out errMessage);

      e.Result = errMessage;
    }

    void bWorkerRequestSMSCode_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      EndWaiting();

      // Success shows the sent notice and moves focus to the code box.
      if (e.Result == null)
      {
        lbInfoSmsSend.Visible = true;
        tbSMSCheckCode.Enabled = true;
        ActiveControl = tbSMSCheckCode;
      }

      else
      {
        Util.ShowMessage(this, (String)e.Result, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
    }

    void bWorkerRequestAuthSMS_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      string errMessage;
      // The SMS login goes to the URL with /AdvAuthWS removed, unlike the token and MEP calls. It
      // writes the session cookies straight into the shared send data.
      if ((ISDSAdvancedAuthenticator.SendAuthSMS(m_sendData.sUrl.Replace("/AdvAuthWS", ""), strUsername, strPassword, strSMSCheckCode, -1, out m_sendData.Cookies, out errMessage)))
      {
        // On success, a ret parameter in the URL replaces sUrl after URL decoding, so ret=a%2Fb
        // gives a/b. Without that parameter, sUrl stays as it was.
        string ret = Util.GetUriParameter(m_sendData.sUrl, "ret");
        if (!string.IsNullOrEmpty(ret))
          m_sendData.sUrl = HttpUtility.UrlDecode(ret);
      }
      e.Result = errMessage;
    }

    void bWorkerRequestAuthSMS_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      EndWaiting();

      // A null result means success and closes the dialog; otherwise the error is shown and the
      // dialog stays open for another try.
      if (e != null)
      {
        if (e.Result == null)
        {
          this.dialogLoginOk();
          return;
        }
        else
        {
          Util.ShowMessage(this, e.Result as String, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    void bWorkerRequestAuthToken_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      string errMessage;
      // Same flow as the SMS login, but it calls the full sUrl and sends the token code.
      if ((ISDSAdvancedAuthenticator.SendAuthToken(m_sendData.sUrl, strUsername, strPassword, strTokenCheckCode, -1, out m_sendData.Cookies, out errMessage)))
      {
        string ret = Util.GetUriParameter(m_sendData.sUrl, "ret");
        if (!string.IsNullOrEmpty(ret))
          m_sendData.sUrl = HttpUtility.UrlDecode(ret);
      }
      e.Result = errMessage;
    }

    void bWorkerRequestAuthToken_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      EndWaiting();

      if (e != null)
      {
        if (e.Result == null)
        {
          this.dialogLoginOk();
          return;
        }
        else
          Util.ShowMessage(this, e.Result as string, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Zpracovani v par. workeru.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void bWorkerRequestAuthMEP_DoWork(object sender, DoWorkEventArgs e)
    {
      string errMessage;
      // MEP passes no password, only the username and the MEP code.
      if ((ISDSAdvancedAuthenticator.SendAuthMEP(m_sendData.sUrl, strUsername, strMEPCheckCode, -1, out m_sendData.Cookies, out errMessage)))
      {
        string ret = Util.GetUriParameter(m_sendData.sUrl, "ret");
        if (!string.IsNullOrEmpty(ret))
          m_sendData.sUrl = HttpUtility.UrlDecode(ret);
      }
      e.Result = errMessage;
    }

    /// <summary>
    /// Zpracovani v par. workeru.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void bWorkerRequestAuthMEP_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      EndWaiting();

      if (e != null)
      {
        if (e.Result == null)
        {
          this.dialogLoginOk();
        }
        else
        {
          Util.ShowMessage(this, e.Result as string, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// Publishes the snapshot credentials, not the current textbox text, then closes with OK.
    /// </summary>
    private void dialogLoginOk()
    {
      this.Username = strUsername;
      this.Password = strPassword;

      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    #region Designer

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Disposes the designer components only when called through Dispose, not from a finalizer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls from resources and wires their events. The request SMS button calls
    /// Controls_Changed, Enter in the code boxes triggers login, and text changes in the inputs go
    /// to an empty handler.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceLoginDlg));
      this.lbLoginInfo = new System.Windows.Forms.Label();
      this.lbServerCaption = new System.Windows.Forms.Label();
      this.lbSelectedServer = new System.Windows.Forms.Label();
      this.bUsernameLogin = new System.Windows.Forms.Button();
      this.bCancel = new System.Windows.Forms.Button();
      this.panelUsername = new System.Windows.Forms.Panel();
      this.tbPassword = new System.Windows.Forms.TextBox();
      this.lbPassword = new System.Windows.Forms.Label();
      this.tbUsername = new System.Windows.Forms.TextBox();
      this.lbUsername = new System.Windows.Forms.Label();
      this.pLower = new System.Windows.Forms.FlowLayoutPanel();
      this.panelCERT = new System.Windows.Forms.Panel();
      this.lbCertInfo = new System.Windows.Forms.Label();
      this.bSelectCertificate = new System.Windows.Forms.Button();
      this.tbCert = new System.Windows.Forms.TextBox();
      this.lbCert = new System.Windows.Forms.Label();
      this.panelSMS = new System.Windows.Forms.Panel();
      this.lbInfoSmsSend = new System.Windows.Forms.Label();
      this.tbSMSCheckCode = new System.Windows.Forms.TextBox();
      this.bRequestSMS = new System.Windows.Forms.Button();
      this.panelTOKEN = new System.Windows.Forms.Panel();
      this.tbTokenCheckCode = new System.Windows.Forms.TextBox();
      this.lbTokenCheckCode = new System.Windows.Forms.Label();
      this.panelMEP = new System.Windows.Forms.Panel();
      this.tbMEPCheckCode = new System.Windows.Forms.TextBox();
      this.lbMEPCheckCode = new System.Windows.Forms.Label();
      this.lbStatusCaption = new System.Windows.Forms.Label();
      this.lbStatus = new System.Windows.Forms.Label();
      this.statusErrorPanel = new System.Windows.Forms.Panel();
      this.panelUsername.SuspendLayout();
      this.pLower.SuspendLayout();
      this.panelCERT.SuspendLayout();
      this.panelSMS.SuspendLayout();
      this.panelTOKEN.SuspendLayout();
      this.panelMEP.SuspendLayout();
      this.statusErrorPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbLoginInfo
      // 
      resources.ApplyResources(this.lbLoginInfo, "lbLoginInfo");
      this.lbLoginInfo.Name = "lbLoginInfo";
      // 
      // lbServerCaption
      // 
      resources.ApplyResources(this.lbServerCaption, "lbServerCaption");
      this.lbServerCaption.Name = "lbServerCaption";
      // 
      // lbSelectedServer
      // 
      resources.ApplyResources(this.lbSelectedServer, "lbSelectedServer");
      this.lbSelectedServer.Name = "lbSelectedServer";
      // 
      // bUsernameLogin
      // 
      resources.ApplyResources(this.bUsernameLogin, "bUsernameLogin");
      this.bUsernameLogin.Name = "bUsernameLogin";
      this.bUsernameLogin.UseVisualStyleBackColor = true;
      this.bUsernameLogin.Click += new System.EventHandler(this.bUsernameLogin_Click);
      // 
      // bCancel
      // 
      resources.ApplyResources(this.bCancel, "bCancel");
      this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bCancel.Name = "bCancel";
      this.bCancel.UseVisualStyleBackColor = true;
      // 
      // panelUsername
      // 
      resources.ApplyResources(this.panelUsername, "panelUsername");
      this.panelUsername.Controls.Add(this.tbPassword);
      this.panelUsername.Controls.Add(this.lbPassword);
      this.panelUsername.Controls.Add(this.tbUsername);
      this.panelUsername.Controls.Add(this.lbUsername);
      this.panelUsername.Name = "panelUsername";
      // 
      // tbPassword
      // 
      resources.ApplyResources(this.tbPassword, "tbPassword");
      this.tbPassword.Name = "tbPassword";
      this.tbPassword.TextChanged += new System.EventHandler(this.linkSelectCertificate_Click);
      this.tbPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbPassword_KeyUp);
      // 
      // lbPassword
      // 
      resources.ApplyResources(this.lbPassword, "lbPassword");
      this.lbPassword.Name = "lbPassword";
      // 
      // tbUsername
      // 
      resources.ApplyResources(this.tbUsername, "tbUsername");
      this.tbUsername.Name = "tbUsername";
      this.tbUsername.TextChanged += new System.EventHandler(this.linkSelectCertificate_Click);
      // 
      // lbUsername
      // 
      resources.ApplyResources(this.lbUsername, "lbUsername");
      this.lbUsername.Name = "lbUsername";
      // 
      // pLower
      // 
      resources.ApplyResources(this.pLower, "pLower");
      this.pLower.Controls.Add(this.panelCERT);
      this.pLower.Controls.Add(this.panelSMS);
      this.pLower.Controls.Add(this.panelTOKEN);
      this.pLower.Controls.Add(this.panelMEP);
      this.pLower.Name = "pLower";
      // 
      // panelCERT
      // 
      this.panelCERT.Controls.Add(this.lbCertInfo);
      this.panelCERT.Controls.Add(this.bSelectCertificate);
      this.panelCERT.Controls.Add(this.tbCert);
      this.panelCERT.Controls.Add(this.lbCert);
      resources.ApplyResources(this.panelCERT, "panelCERT");
      this.panelCERT.Name = "panelCERT";
      // 
      // lbCertInfo
      // 
      resources.ApplyResources(this.lbCertInfo, "lbCertInfo");
      this.lbCertInfo.Name = "lbCertInfo";
      // 
      // bSelectCertificate
      // 
      resources.ApplyResources(this.bSelectCertificate, "bSelectCertificate");
      this.bSelectCertificate.Name = "bSelectCertificate";
      this.bSelectCertificate.UseVisualStyleBackColor = true;
      this.bSelectCertificate.Click += new System.EventHandler(this.bSelectCertificate_click);
      // 
      // tbCert
      // 
      resources.ApplyResources(this.tbCert, "tbCert");
      this.tbCert.Name = "tbCert";
      this.tbCert.ReadOnly = true;
      this.tbCert.TextChanged += new System.EventHandler(this.linkSelectCertificate_Click);
      // 
      // lbCert
      // 
      resources.ApplyResources(this.lbCert, "lbCert");
      this.lbCert.Name = "lbCert";
      // 
      // panelSMS
      // 
      this.panelSMS.Controls.Add(this.lbInfoSmsSend);
      this.panelSMS.Controls.Add(this.tbSMSCheckCode);
      this.panelSMS.Controls.Add(this.bRequestSMS);
      resources.ApplyResources(this.panelSMS, "panelSMS");
      this.panelSMS.Name = "panelSMS";
      // 
      // lbInfoSmsSend
      // 
      resources.ApplyResources(this.lbInfoSmsSend, "lbInfoSmsSend");
      this.lbInfoSmsSend.ForeColor = System.Drawing.Color.DimGray;
      this.lbInfoSmsSend.Name = "lbInfoSmsSend";
      // 
      // tbSMSCheckCode
      // 
      resources.ApplyResources(this.tbSMSCheckCode, "tbSMSCheckCode");
      this.tbSMSCheckCode.Name = "tbSMSCheckCode";
      this.tbSMSCheckCode.TextChanged += new System.EventHandler(this.linkSelectCertificate_Click);
      this.tbSMSCheckCode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbSMSCheckCode_KeyUp);
      // 
      // bRequestSMS
      // 
      resources.ApplyResources(this.bRequestSMS, "bRequestSMS");
      this.bRequestSMS.Name = "bRequestSMS";
      this.bRequestSMS.UseVisualStyleBackColor = true;
      this.bRequestSMS.Click += new System.EventHandler(this.Controls_Changed);
      // 
      // panelTOKEN
      // 
      this.panelTOKEN.Controls.Add(this.tbTokenCheckCode);
      this.panelTOKEN.Controls.Add(this.lbTokenCheckCode);
      resources.ApplyResources(this.panelTOKEN, "panelTOKEN");
      this.panelTOKEN.Name = "panelTOKEN";
      // 
      // tbTokenCheckCode
      // 
      resources.ApplyResources(this.tbTokenCheckCode, "tbTokenCheckCode");
      this.tbTokenCheckCode.Name = "tbTokenCheckCode";
      this.tbTokenCheckCode.TextChanged += new System.EventHandler(this.linkSelectCertificate_Click);
      this.tbTokenCheckCode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbTokenCheckCode_KeyUp);
      // 
      // lbTokenCheckCode
      // 
      resources.ApplyResources(this.lbTokenCheckCode, "lbTokenCheckCode");
      this.lbTokenCheckCode.Name = "lbTokenCheckCode";
      // 
      // panelMEP
      // 
      this.panelMEP.Controls.Add(this.tbMEPCheckCode);
      this.panelMEP.Controls.Add(this.lbMEPCheckCode);
      resources.ApplyResources(this.panelMEP, "panelMEP");
      this.panelMEP.Name = "panelMEP";
      // 
      // tbMEPCheckCode
      // 
      resources.ApplyResources(this.tbMEPCheckCode, "tbMEPCheckCode");
      this.tbMEPCheckCode.Name = "tbMEPCheckCode";
      // 
      // lbMEPCheckCode
      // 
      resources.ApplyResources(this.lbMEPCheckCode, "lbMEPCheckCode");
      this.lbMEPCheckCode.Name = "lbMEPCheckCode";
      // 
      // lbStatusCaption
      // 
      resources.ApplyResources(this.lbStatusCaption, "lbStatusCaption");
      this.lbStatusCaption.Name = "lbStatusCaption";
      // 
      // lbStatus
      // 
      resources.ApplyResources(this.lbStatus, "lbStatus");
      this.lbStatus.Name = "lbStatus";
      // 
      // statusErrorPanel
      // 
      this.statusErrorPanel.Controls.Add(this.lbStatusCaption);
      this.statusErrorPanel.Controls.Add(this.lbStatus);
      resources.ApplyResources(this.statusErrorPanel, "statusErrorPanel");
      this.statusErrorPanel.Name = "statusErrorPanel";
      // 
      // ServiceLoginDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.statusErrorPanel);
      this.Controls.Add(this.pLower);
      this.Controls.Add(this.panelUsername);
      this.Controls.Add(this.bCancel);
      this.Controls.Add(this.bUsernameLogin);
      this.Controls.Add(this.lbSelectedServer);
      this.Controls.Add(this.lbServerCaption);
      this.Controls.Add(this.lbLoginInfo);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ServiceLoginDlg";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.ServiceLoginDlg_Load);
      this.panelUsername.ResumeLayout(false);
      this.panelUsername.PerformLayout();
      this.pLower.ResumeLayout(false);
      this.panelCERT.ResumeLayout(false);
      this.panelCERT.PerformLayout();
      this.panelSMS.ResumeLayout(false);
      this.panelSMS.PerformLayout();
      this.panelTOKEN.ResumeLayout(false);
      this.panelTOKEN.PerformLayout();
      this.panelMEP.ResumeLayout(false);
      this.panelMEP.PerformLayout();
      this.statusErrorPanel.ResumeLayout(false);
      this.statusErrorPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Controls created by InitializeComponent; the four method panels sit inside pLower.
    /// </summary>
    private System.Windows.Forms.Label lbLoginInfo;
    private System.Windows.Forms.Label lbServerCaption;
    private System.Windows.Forms.Label lbSelectedServer;
    private System.Windows.Forms.Button bUsernameLogin;
    private System.Windows.Forms.Button bCancel;
    private System.Windows.Forms.Panel panelUsername;
    private System.Windows.Forms.TextBox tbPassword;
    private System.Windows.Forms.Label lbPassword;
    private System.Windows.Forms.TextBox tbUsername;
    private System.Windows.Forms.Label lbUsername;
    private System.Windows.Forms.FlowLayoutPanel pLower;
    private System.Windows.Forms.Panel panelCERT;
    private System.Windows.Forms.Button bSelectCertificate;
    private System.Windows.Forms.TextBox tbCert;
    private System.Windows.Forms.Label lbCert;
    private System.Windows.Forms.Panel panelSMS;
    private System.Windows.Forms.TextBox tbSMSCheckCode;
    private System.Windows.Forms.Button bRequestSMS;
    private System.Windows.Forms.Label lbInfoSmsSend;
    private System.Windows.Forms.Panel panelTOKEN;
    private System.Windows.Forms.TextBox tbTokenCheckCode;
    private System.Windows.Forms.Label lbTokenCheckCode;
    private System.Windows.Forms.Label lbCertInfo;
    private System.Windows.Forms.Label lbStatusCaption;
    private System.Windows.Forms.Label lbStatus;
    private System.Windows.Forms.Panel statusErrorPanel;
    private System.Windows.Forms.Panel panelMEP;
    private System.Windows.Forms.TextBox tbMEPCheckCode;
    private System.Windows.Forms.Label lbMEPCheckCode;

    #endregion

  }
}
