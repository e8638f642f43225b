/*
 * Provides a modal dialog that creates a new stored login or edits an existing one, with alias,
 * username, password and an optional company web-service URL. A constructor given a login fills
 * the fields and switches to edit mode. Text and checkbox events keep the Save and Check buttons
 * in step with the input. Save works out which login class to build, records which values differ
 * from the original, and hands the result to the overridable AddLogin, RemoveLogin, StoreLogins
 * and ContainsAlias hooks, which a derived dialog supplies. The Check button probes the company
 * URL on a BackgroundWorker and reports the outcome on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Identity.Client;

using QuameLor.Core.FormFlow;
using QuameLor.Core.Logging;

using static QuameLor.Core.Logging.Logger;

using QuameLor.Core.ClassExtensions;

using Resources = QuameLor.Core.Properties.Resources;

namespace QuameLor.Core.Login
{
	public partial class AbstractEditLoginDlg : FormWithWait, ILoginManager
	{
		#region Enums

		/// <summary>
		/// Each value is a distinct bit: Alias = 1, Username = 2, Password = 8, Type = 4,
		/// URL = 16.
		/// </summary>
		[Flags]
		public enum eChangedValues
		{
			Alias = (1 << 0),
			Username = (1 << 1),
			Password = (1 << 3),
			Type = (1 << 2),
			URL = (1 << 4)
		};

		#endregion Enums

		#region Fields

		/// <summary>
		/// The login passed to the constructor; it stays null when the dialog creates a new login,
		/// and every null test on it in Save means "new mode".
		/// </summary>
		private AppLogin origLogin;

		/// <summary>
		/// The login built or edited by Save, exposed through Login once Save has passed its
		/// checks.
		/// </summary>
		private AppLogin newLogin;

		private bool saveAsNew;

		private bool sofaLogin;

		/// <summary>
		/// True while the alias box is still being filled from the username; any key pressed in the
		/// alias box clears it.
		/// </summary>
		private bool isDefaultAlias;

		private System.ComponentModel.IContainer components;
		private Label lblCaption;
		private Label lblAlias;
		private TextBox tbAlias;
		private Label lblUser;
		private TextBox tbUser;
		private Label lblPassword;
		private TextBox tbPassword;
		private CheckBox cbCompany;
		private TextBox tbCompany;
		private Label lblCompanyUrl;
		private Button btnSave;
		private Button btnCancel;
		private Button btnCheckCompany;
		private GroupBox gbCompany;
		private CheckBox cbSOFALogin;
		private CheckBox cbMakeCopy;

		#endregion Fields

		#region Constructors

		public AbstractEditLoginDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A null login leaves the designer defaults (new mode). A non-null login switches the
		/// caption to edit mode, copies its values into the fields, and shows the copy checkbox, so
		/// CreateNew can only be true while editing.
		/// </summary>
		public AbstractEditLoginDlg(AppLogin login = null)
			: this()
		{
			SaveAsNew = false;
			if (login != null)
			{
				Text = Resources.EditLoginDlg_Title_Edit;
				lblCaption.Text = Resources.EditLoginDlg_Label_Edit;

				origLogin = login;
				isDefaultAlias = false;

				tbAlias.Text = login.Alias;
				tbUser.Text = login.Username;
				tbPassword.Text = login.Password;

				// A company login ticks the company box and locks the SOFA box off. A SOFA login
				// does the reverse. Any other class keeps both boxes as designed.
				AppLoginCompany lc = login as AppLoginCompany;
				if (lc != null)
				{
					tbCompany.Text = lc.URL;
					cbCompany.Checked = true;
					cbSOFALogin.Checked = cbSOFALogin.Enabled = false;
				}
				else if (login as AppLoginSofa != null)
				{
					cbCompany.Enabled = cbCompany.Checked = false;
					cbSOFALogin.Checked = cbSOFALogin.Enabled = true;
				}
				cbMakeCopy.Visible = true;
			}
		}

		#endregion Constructors

		#region Properties

		public AppLogin Login { get { return newLogin; } private set { newLogin = value; } }

		protected string CompanyURL { get { return tbCompany.Text.Trim(); } }

		/// <summary>
		/// Reads false whenever the copy box is hidden, so in new mode it stays false even if the
		/// box is checked.
		/// </summary>
		private bool CreateNew { get { return cbMakeCopy.Visible ? cbMakeCopy.Checked : false; } }

		/// <summary>
		/// Whether to replace an existing login or save as new <see cref="AppLogin"/>.
		/// </summary>
		public bool SaveAsNew { get { return saveAsNew; } private set { saveAsNew = value; } }

		public bool SofaLogin { get { return sofaLogin; } private set { sofaLogin = value; } }

		public eChangedValues ChangedValues { get; private set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Implemented by dialog owner to add a new login into a login ring.
		/// </summary>
		/// <param name="login"><see cref="AppLogin"/> to add.</param>
		/// <returns>True if <paramref name="login"/> was added successfully.</returns>
		public virtual bool AddLogin(AppLogin login)
		{
			return false;
		}

		/// <summary>
		/// Implemented by dialog owner to remove an existing login from a login ring.
		/// </summary>
		/// <param name="login"><see cref="AppLogin"/> to be removed.</param>
		/// <param name="save">True to perform save operation upon the really removal.</param>
		/// <returns>True if <paramref name="login"/> was removed.</returns>
		/// <remarks>Login is uniquely identified by <see cref="AppLogin.Alias"/>.</remarks>
		public virtual bool RemoveLogin(AppLogin login, bool save)
		{
			return false;
		}

		/// <summary>
		/// Implemented by dialog owner, if required, to perform a save operation upon logins ring changes.
		/// </summary>
		public virtual bool StoreLogins()
		{
			return false;
		}

		/// <summary>
		/// Implemented by dialog owner to check if a new login alias exists already.
		/// </summary>
		/// <param name="alias">The alias to be checked.</param>
		/// <returns>True if <paramref name="alias"/> collides with an existing login.</returns>
		public virtual bool ContainsAlias(string alias)
		{
			return false;
		}

		/// <summary>
		/// The base version returns null; companyCheckWS_Completed shows no message for a null
		/// result.
		/// </summary>
		public virtual Object GetVersionInfo(CurrentUserData userData, bool dataFromFormFlow)
		{
			return null;
		}

		/// <summary>
		/// Avoid sync user to alias from within tbAlias textbox.
		/// </summary>
		protected void tbAlias_KeyDown(object sender, KeyEventArgs e)
		{
			isDefaultAlias = false;
		}

		/// <summary>
		/// Autofill alias with username if there is a possibility to do so.
		/// </summary>
		protected void tbUser_TextChanged(object sender, EventArgs e)
		{
			if (tbAlias.Text.Length == 0 || isDefaultAlias)
			{
				isDefaultAlias = true;
				tbAlias.Text = tbUser.Text;
			}

			resolveSaveAvailability(sender, e);
		}

		/// <summary>
		/// Perform checks upon input fields' content and set <see cref="btnSave"/> and <see cref="btnCheckCompany"/> enabled or not.
		/// </summary>
		protected void resolveSaveAvailability(object sender, EventArgs e)
		{
			bool left = !string.IsNullOrWhiteSpace(tbAlias.Text);
			bool middle = cbCompany.Checked || !string.IsNullOrWhiteSpace(tbUser.Text);
			bool right = cbCompany.Checked || !string.IsNullOrWhiteSpace(tbPassword.Text);

			btnSave.Enabled = (left && middle && right) && (!cbCompany.Checked || !string.IsNullOrWhiteSpace(CompanyURL));
			btnCheckCompany.Enabled = !string.IsNullOrWhiteSpace(CompanyURL);
		}

		protected void btnSave_Click(object sender, EventArgs e)
		{
			// SaveAsNew is set before any early return, so it shows the copy choice even when the
			// save is abandoned.
			SaveAsNew = CreateNew;

			// The duplicate-alias check runs only for a new login, a copy, or an alias that
			// differs ignoring case. Renaming "Work" to "work" skips it.
			if ((origLogin == null || !tbAlias.Text.Equals(origLogin.Alias, StringComparison.OrdinalIgnoreCase)) || CreateNew)
			{
				if (ContainsAlias(tbAlias.Text))
				{
					Util.ShowMessage(this, string.Format(Resources.Warning_StoredLogin_AliasExists, tbAlias.Text), Resources.Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}

			string wsUrl = string.Empty;
			ServiceEnvironment env = ServiceEnvironment.Prod;
			if (cbCompany.Checked)
			{
				if (FFAuth.CheckUrl(CompanyURL))
				{
					wsUrl = CompanyURL;
				}
				else
				{
					if (!CompanyURL.HasHttpScheme() && !CompanyURL.HasHttpsScheme())
					{
						Log("Company URL has no scheme, HTTPS is assumed", Verbosity.DEFAULT);
						// The prefix is written back into the text box, so CompanyURL, which reads
						// and trims that box, returns the prefixed value on the next line.
						tbCompany.Text = "https://" + tbCompany.Text;
					}
					wsUrl = CompanyURL;
					if (!wsUrl.EndsWith("WS/SPCompany.asmx", StringComparison.OrdinalIgnoreCase))
					{
						Util.ShowMessage(this, string.Format(Resources.Request_Company_URL_Asmx, wsUrl), Resources.Request,
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}
				}
			}
			else
			{
				// Only non-company logins take the environment from the registry setting; the
				// company constructors below are not given one.
				env = RegistrySettings.Debug.UserEnv;
			}

			if (origLogin != null)
			{
				// Type is flagged when the chosen checkbox no longer matches the original login's
				// class: for example, a 602 login saved with company or SOFA checked.
				if (((origLogin as AppLogin602) != null && cbCompany.Checked) || ((origLogin as AppLoginCompany) != null && !cbCompany.Checked) ||
					((origLogin as AppLoginSofa) != null && !cbSOFALogin.Checked) ||
					((origLogin as AppLogin602) != null && cbSOFALogin.Checked))
				{
					ChangedValues |= eChangedValues.Type;
				}
				// These comparisons are case-sensitive, unlike the duplicate check above, so
				// "Work" to "work" still flags Alias. The flags are only ever OR-ed in here, never
				// cleared.
				if (!origLogin.Alias.Equals(tbAlias.Text))
				{
					ChangedValues |= eChangedValues.Alias;
				}
				if (!origLogin.Username.Equals(tbUser.Text))
				{
					ChangedValues |= eChangedValues.Username;
				}
				if (!origLogin.Password.Equals(tbPassword.Text))
				{
					ChangedValues |= eChangedValues.Password;
				}
				AppLoginCompany lc = origLogin as AppLoginCompany;
				if (lc != null)
				{
					if (!lc.URL.Equals(tbCompany.Text))
					{
						ChangedValues |= eChangedValues.URL;
					}
				}
			}

			// New logins and copies are built without an ID argument.
			if ((origLogin == null || CreateNew))
			{
				if (cbCompany.Checked)
				{
					Login = new AppLoginCompany(tbAlias.Text, tbUser.Text, tbPassword.Text, wsUrl, AppLogin.eOrigin.Settings);
				}
				else if (cbSOFALogin.Checked)
				{
					Login = new AppLoginSofa(tbAlias.Text, tbUser.Text, tbPassword.Text, origin: AppLogin.eOrigin.Settings, environment: env);
				}
				else
				{
					Login = new AppLogin602(tbAlias.Text, tbUser.Text, tbPassword.Text, origin: AppLogin.eOrigin.Settings, environment: env);
				}
			}
			else if ((origLogin as AppLogin602) != null)
			{
				if (cbCompany.Checked)
				{
					Login = new AppLoginCompany(origLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, wsUrl, AppLogin.eOrigin.Settings)
					{ LoginVerifyingEndpoint = origLogin.LoginVerifyingEndpoint };
				}
				else if (cbSOFALogin.Checked)
				{
					Login = new AppLoginSofa(origLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, origin: AppLogin.eOrigin.Settings, environment: env);
				}
				else
				{
					Login = origLogin;
					AppLogin602 login602 = Login as AppLogin602;
					login602.Change(tbAlias.Text, tbUser.Text, tbPassword.Text);
				}
			}
			else if ((origLogin as AppLoginCompany) != null)
			{
				if (cbCompany.Checked)
				{
					Login = origLogin;
					AppLoginCompany lc = Login as AppLoginCompany;
					lc.Change(tbAlias.Text, tbUser.Text, tbPassword.Text, wsUrl);
				}
				else if (cbSOFALogin.Checked)
				{
					Login = new AppLoginSofa(origLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, origin: AppLogin.eOrigin.Settings, environment: env);
				}
				else
				{
					Login = new AppLogin602(origLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, origin: AppLogin.eOrigin.Settings, environment: env);
				}
			}
			else if ((origLogin as AppLoginSofa) != null)
			{
				if (cbCompany.Checked)
				{
					Login = new AppLoginCompany(origLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, wsUrl, AppLogin.eOrigin.Settings)
					{ LoginVerifyingEndpoint = origLogin.LoginVerifyingEndpoint };
				}
				else if (cbSOFALogin.Checked)
				{
					Login = origLogin;
					AppLoginSofa loginSofa = Login as AppLoginSofa;
					loginSofa.Change(tbAlias.Text, tbUser.Text, tbPassword.Text);
				}
				else
				{
					Login = new AppLogin602(origLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, origin: AppLogin.eOrigin.Settings, environment: env);
				}
			}

			// After an in-place Change, Login and origLogin are the same object, so storing the
			// ring is all that is needed.
			if (Login.Equals(origLogin))
			{
				if (!StoreLogins())
				{
					Util.ShowMessage(this, Resources.Error_EditLogin_FailedToStoreChangesToCurrent, Resources.Error,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else if (origLogin == null || CreateNew)
			{
				if (!AddLogin(Login))
				{
					Util.ShowMessage(this, Resources.Error_EditLogin_FailedToAddNew, Resources.Error,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else
			{
				if (origLogin.IsDefault)
				{
					Login.IsDefault = true;
				}
				if (!RemoveLogin(origLogin, false))
				{
					Util.ShowMessage(this, Resources.Error_EditLogin_FailedToChangeType, Resources.Warning,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				if (!AddLogin(Login))
				{
					AddLogin(origLogin);
					Util.ShowMessage(this, Resources.Error_EditLogin_FailedToChangeType, Resources.Warning,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			// OK is set only after every hook has succeeded; each failure path above returns with
			// the dialog still open.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Keeps the two type boxes exclusive. Unchecking the company box here fires
		/// company_CheckedChanged, which disables the URL group and recomputes Save. Unchecking
		/// re-enables the other box, which the constructor may have locked.
		/// </summary>
		protected void cbSofaLogin_CheckedChanged(object sender, EventArgs e)
		{
			if (cbSOFALogin.Checked)
			{
				cbCompany.Checked = false;
			}
			else
			{
				cbCompany.Enabled = true;
			}
		}

		/// <summary>
		/// Auto check and save checked states.
		/// </summary>
		protected void company_CheckedChanged(object sender, EventArgs e)
		{
			if (cbCompany.Checked)
			{
				cbSOFALogin.Checked = false;
			}
			else
			{
				cbSOFALogin.Enabled = true;
			}
			gbCompany.Enabled = cbCompany.Checked;
			if (cbCompany.Checked)
				tbCompany.Focus();
			resolveSaveAvailability(null, EventArgs.Empty);
		}

		/// <summary>
		/// The URL, user and password are read into an array on the UI thread, in that order,
		/// because the worker must not touch controls. The wait state begun here is ended in
		/// companyCheckWS_Completed.
		/// </summary>
		protected void companyCheckWS_Click(object sender, EventArgs e)
		{
			BackgroundWorker bg = new BackgroundWorker();
			bg.DoWork += new DoWorkEventHandler(this.companyCheckWS_Work);
			bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.companyCheckWS_Completed);
			BeginWaiting(Resources.ConnectingToService, false);
			bg.RunWorkerAsync(new string[] { CompanyURL, tbUser.Text, tbPassword.Text });
		}

		#region Non-generated

		/// <summary>
		/// Every outcome goes into e.Result rather than being thrown: version info, a
		/// WarningException for input problems, an Error from FFAuth, or any caught exception.
		/// </summary>
		private void companyCheckWS_Work(object sender, DoWorkEventArgs e)
		{
			try
			{
				string wsUrl = string.Empty;
				string userName = string.Empty;
				string password = string.Empty;
				bool fromFormFlow = false;
				string[] args = (string[])e.Argument;
				string companyUrl = args[0];

				Log("companyCheckWS_Work, (company: " + companyUrl + ")", Verbosity.DEFAULT);

				// Check FormFlow
				if (FFAuth.CheckUrl(companyUrl))
				{
					FFAuth ffAuth = new FFAuth(companyUrl, args[1], args[2]);

					if (ffAuth.GetInfo())
					{
						string authURL = ffAuth.GetAuthURL();
						if (string.IsNullOrEmpty(authURL))
						{
							e.Result = new WarningException(Resources.Error_FF_NoSDKUrl);
							return;
						}
						wsUrl = authURL;
						userName = "";
						password = ffAuth.FetchNewToken();
						fromFormFlow = true;
					}
					else
					{
						e.Result = new QuameLor.Core.Error(ffAuth.LastStatusMessage, string.Empty);
						return;
					}
				}
				else
				{
					// The suffix is checked before the scheme is added here, but Save adds the
					// scheme first. Either order accepts "host/WS/SPCompany.asmx".
					if (!companyUrl.EndsWith("WS/SPCompany.asmx", StringComparison.OrdinalIgnoreCase))
					{
						e.Result = new WarningException(string.Format(Resources.Request_Company_URL_Asmx, companyUrl));
						return;
					}

					if (!companyUrl.HasHttpScheme() && !companyUrl.HasHttpsScheme())
						wsUrl = "https://" + companyUrl;
					else
						wsUrl = companyUrl;

					userName = args[1];
					password = args[2];
				}

				e.Result = GetVersionInfo(new CurrentUserData(userName, password, wsUrl), fromFormFlow);
			}
			catch (Exception ex)
			{
				Log("companyCheckWS_Work, exception: " + ex, Verbosity.DEFAULT);

				e.Result = ex;
			}
		}

		/// <summary>
		/// Runs on the UI thread after companyCheckWS_Work. It ends the wait state and reports the
		/// check result: the version info of a reachable service, or the error it produced.
		/// </summary>
		private void companyCheckWS_Completed(object sender, RunWorkerCompletedEventArgs args)
		{
			EndWaiting();

			// SDKInfo is reported as success: the FormFlow message, the product name, or a warning
			// when the name is blank.
			if (args.Result is SDKInfo sdkInfo)
			{
				if (sdkInfo.FromFormFlowAuth)
				{
					Util.ShowMessage(this, Resources.Settings_Login_WSCheck_200_FormFlow, Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				if (!string.IsNullOrWhiteSpace(sdkInfo.ProductName))
				{
					Util.ShowMessage(this, string.Format(Resources.Settings_Login_WSCheck_200_Name, sdkInfo.ProductName), Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				Util.ShowMessage(this, Resources.Settings_Login_WSCheck_NoSDKInfo, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// WebException must be tested before the general Exception case below, since it is
			// also an Exception. A timeout, a missing HTTP response, and known status codes each
			// get a fixed message; any other status shows full details.
			if (args.Result is System.Net.WebException webEx)
			{
				if (webEx.Status == System.Net.WebExceptionStatus.Timeout)
				{
					Util.ShowMessage(this, Resources.Error_Timeout, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (!(webEx.Response is System.Net.HttpWebResponse httpResponse))
				{
					Util.ShowMessage(this, Resources.Settings_Login_WSCheck_NoResponse, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				switch (httpResponse.StatusCode)
				{
					case System.Net.HttpStatusCode.Unauthorized:
						Util.ShowMessage(this, Resources.Settings_Login_WSCheck_401, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					case System.Net.HttpStatusCode.NotFound:
						Util.ShowMessage(this, Resources.Settings_Login_WSCheck_404, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					case System.Net.HttpStatusCode.RequestTimeout:
						Util.ShowMessage(this, Resources.Settings_Login_WSCheck_Timeout, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					case System.Net.HttpStatusCode.InternalServerError:
						Util.ShowMessage(this, Resources.Settings_Login_WSCheck_500, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					default:
						new DetailedMessageDlg(Resources.Settings_Login_WSCheck_General, Resources.Error, webEx.ToString(), DetailedMessageDlg.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
						break;
				}
				return;
			}
			// A WarningException shows only its message with a warning icon; any other exception
			// shows its full text as an error.
			if (args.Result is Exception ex)
			{
				bool warning = ex is WarningException;
				new DetailedMessageDlg(Resources.Settings_Login_WSCheck_General, Resources.Error, warning ? ex.Message : ex.ToString(), DetailedMessageDlg.DMButtons.OK, warning ? MessageBoxIcon.Warning : MessageBoxIcon.Error).ShowDialog(this, true);
			}
		}

		#endregion Non-generated
		/// <summary>
		/// The standard designer dispose: components are released only on an explicit dispose, and
		/// the base is disposed in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AbstractEditLoginDlg));
            this.lblCaption = new System.Windows.Forms.Label();
            this.lblAlias = new System.Windows.Forms.Label();
            this.tbAlias = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.tbUser = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.cbCompany = new System.Windows.Forms.CheckBox();
            this.btnCheckCompany = new System.Windows.Forms.Button();
            this.tbCompany = new System.Windows.Forms.TextBox();
            this.lblCompanyUrl = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbCompany = new System.Windows.Forms.GroupBox();
            this.cbSOFALogin = new System.Windows.Forms.CheckBox();
            this.cbMakeCopy = new System.Windows.Forms.CheckBox();
            this.gbCompany.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            resources.ApplyResources(this.lblCaption, "lblCaption");
            this.lblCaption.Name = "lblCaption";
            // 
            // lblAlias
            // 
            resources.ApplyResources(this.lblAlias, "lblAlias");
            this.lblAlias.Name = "lblAlias";
            // 
            // tbAlias
            // 
            resources.ApplyResources(this.tbAlias, "tbAlias");
            this.tbAlias.Name = "tbAlias";
            this.tbAlias.TextChanged += new System.EventHandler(this.resolveSaveAvailability);
            this.tbAlias.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbAlias_KeyDown);
            // 
            // lblUser
            // 
            resources.ApplyResources(this.lblUser, "lblUser");
            this.lblUser.Name = "lblUser";
            // 
            // tbUser
            // 
            resources.ApplyResources(this.tbUser, "tbUser");
            this.tbUser.Name = "tbUser";
            this.tbUser.TextChanged += new System.EventHandler(this.tbUser_TextChanged);
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.TextChanged += new System.EventHandler(this.resolveSaveAvailability);
            // 
            // cbCompany
            // 
            resources.ApplyResources(this.cbCompany, "cbCompany");
            this.cbCompany.Name = "cbCompany";
            this.cbCompany.UseVisualStyleBackColor = true;
            this.cbCompany.CheckedChanged += new System.EventHandler(this.company_CheckedChanged);
            // 
            // btnCheckCompany
            // 
            resources.ApplyResources(this.btnCheckCompany, "btnCheckCompany");
            this.btnCheckCompany.Name = "btnCheckCompany";
            this.btnCheckCompany.UseVisualStyleBackColor = true;
            this.btnCheckCompany.Click += new System.EventHandler(this.companyCheckWS_Click);
            // 
            // tbCompany
            // 
            resources.ApplyResources(this.tbCompany, "tbCompany");
            this.tbCompany.Name = "tbCompany";
            this.tbCompany.TextChanged += new System.EventHandler(this.resolveSaveAvailability);
            // 
            // lblCompanyUrl
            // 
            resources.ApplyResources(this.lblCompanyUrl, "lblCompanyUrl");
            this.lblCompanyUrl.Name = "lblCompanyUrl";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbCompany
            // 
            this.gbCompany.Controls.Add(this.btnCheckCompany);
            this.gbCompany.Controls.Add(this.lblCompanyUrl);
            this.gbCompany.Controls.Add(this.tbCompany);
            resources.ApplyResources(this.gbCompany, "gbCompany");
            this.gbCompany.Name = "gbCompany";
            this.gbCompany.TabStop = false;
            // 
            // cbSOFALogin
            // 
            resources.ApplyResources(this.cbSOFALogin, "cbSOFALogin");
            this.cbSOFALogin.Name = "cbSOFALogin";
            this.cbSOFALogin.UseVisualStyleBackColor = true;
            this.cbSOFALogin.CheckedChanged += new System.EventHandler(this.cbSofaLogin_CheckedChanged);
            // 
            // cbMakeCopy
            // 
            resources.ApplyResources(this.cbMakeCopy, "cbMakeCopy");
            this.cbMakeCopy.Name = "cbMakeCopy";
            this.cbMakeCopy.UseVisualStyleBackColor = true;
            // 
            // AbstractEditLoginDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.cbSOFALogin);
            this.Controls.Add(this.cbMakeCopy);
            this.Controls.Add(this.cbCompany);
            this.Controls.Add(this.gbCompany);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.tbAlias);
            this.Controls.Add(this.lblAlias);
            this.Controls.Add(this.lblCaption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AbstractEditLoginDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.gbCompany.ResumeLayout(false);
            this.gbCompany.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion Windows Form Designer generated code

		#endregion Methods
    }
}
