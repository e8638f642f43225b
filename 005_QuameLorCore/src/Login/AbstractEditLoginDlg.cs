/*
 * Shows a dialog that creates a new stored login, or edits an existing one, of one of three kinds:
 * AppLogin602, AppLoginCompany or AppLoginSofa. The constructor copies an existing login into the
 * text boxes and checkboxes. Change handlers then keep the alias in step with the username, keep
 * the Company and Sofa boxes mutually exclusive, and enable Save only when the input is complete.
 * Save validates the alias and the company URL, records which values changed, and builds or
 * mutates the resulting Login. It then persists the result through the abstract AddLogin,
 * RemoveLogin and StoreLogins members. The URL check button runs the abstract GetVersionInfo on a
 * BackgroundWorker and turns its result or exception into a message box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;

using Newtonsoft.Json;

using Dalvavia.Binding.BankID.idsec;

using QuameLor.Core.FormFlow;
using QuameLor.Core.Login.OAuth;
using QuameLor.Core.ClassExtensions;
using QuameLor.Core.Login.Dialogs;
using QuameLor.Core.Login.OIDC.Dialogs;
using QuameLor.Core.Login.OIDC;

namespace QuameLor.Core.Login {
    /// <summary>
    /// Subclasses supply storage and the version query. Callers read Login, SaveAsNew and
    /// ChangedValues once the dialog returns DialogResult.OK, which is set only after the whole
    /// save path succeeds.
    /// </summary>
    public abstract class AbstractEditLoginDlg : FormWithWait, ILoginManager {
        #region Enums
        /// <summary>
        /// Bit flags that are combined with |=, so a Save that changed the alias and the password
        /// yields 1 | 4 = 5.
        /// </summary>
        [Flags]
        public enum eChangedValues {
            Alias		= 1,
			Username	= 2,
			Password	= 4,
            Type		= 8,
			URL         = 16
        }
        #endregion


        #region Private fields
        /// <summary>
        /// The login passed to the constructor. Null means the dialog is adding a brand new login,
        /// and nearly every branch in btnSave_Click tests it.
        /// </summary>
        private AppLogin currentLogin;
        /// <summary>
        /// While true, each username edit is copied into the alias. A key press in the alias box
        /// clears it, so a typed alias stops the mirroring.
        /// </summary>
        private bool changingUsername;
        private IContainer components = null;
        private Label label1;
		private Label label2;
        private TextBox tbAlias;
        private Label label3;
        private TextBox tbUser;
        private Label label4;
        private TextBox tbPassword;
        private CheckBox cbCompany;
		private TextBox tbURL;
		private Label labelCompanyURL;
		private Button btnSave;
		private Button btnCancel;
		private Button cmdCompanyCheckWS;
		private GroupBox gbCompany;
        private CheckBox saveChangesCheckBox;
        private CheckBox cbSofaLogin;
        #endregion

        #region Constructors
        /// <summary>
        /// With a null login the dialog stays in add mode: it keeps the designer title and labels,
        /// and saveChangesCheckBox stays hidden, so SaveAsNewOption can only be false.
        /// </summary>
        public AbstractEditLoginDlg(AppLogin login = null) {
            InitializeComponent();

            SaveAsNew = false;


            // editing mode
            if (login != null) {
                Text = Core.Properties.Resources.EditLoginDlg_Title_Edit;
                label1.Text = Core.Properties.Resources.EditLoginDlg_Label_Edit;

                currentLogin = login;

                changingUsername = false;

                tbAlias.Text = login.Alias;
                tbUser.Text = login.Username;
                tbPassword.Text = login.Password;

                // Checking cbCompany raises company_CheckedChanged, which enables the URL group.
                // Sofa is then unchecked and disabled until Company is unchecked again.
                if (login is AppLoginCompany) {
                    tbURL.Text = (login as AppLoginCompany).URL;
                    cbCompany.Checked = true;
					cbSofaLogin.Checked = cbSofaLogin.Enabled = false;
                } else if (login is AppLoginSofa) {
                    cbCompany.Enabled = cbCompany.Checked = false;
					cbSofaLogin.Checked = cbSofaLogin.Enabled = true;
                }
                // Showing this box in edit mode is the only way SaveAsNewOption can become true.
                saveChangesCheckBox.Visible = true;
            }
        }
        #endregion

        #region Properties

        public AppLogin Login { get; private set; }
		protected string CompanyURL {
			get {
				return tbURL.Text.Trim();
			}
		}
        /// <summary>
        /// True only when the save-as-new box is visible (edit mode) and checked.
        /// </summary>
        private bool SaveAsNewOption {
            get {
                return saveChangesCheckBox.Visible ? saveChangesCheckBox.Checked : false;
            }
        }

        public bool SaveAsNew { get; private set; }
        public bool SofaLogin { get; private set; }
        /// <summary>
        /// Filled in btnSave_Click only when editing. Bits are only ever added in this class, never
        /// cleared.
        /// </summary>
        public eChangedValues ChangedValues { get; private set; }
        #endregion

		public abstract bool AddLogin(AppLogin login);
		public abstract bool RemoveLogin(AppLogin login);
		public abstract bool StoreLogins();
		public abstract bool ContainsAlias(string alias);

        public abstract object GetVersionInfo(CurrentUserData userData, bool dataFromFormFlow);
        #region Misc methods and events

        #region UI event handlers
        /// <summary>
        /// Any key typed into the alias box ends username mirroring, so later username edits leave
        /// the alias alone.
        /// </summary>
        protected void tbAlias_KeyDown(object sender, KeyEventArgs e) {
			changingUsername = false;
		}

        /// <summary>
        /// Mirrors the username into the alias when the alias is empty or mirroring is already
        /// active. Example: alias empty, type "a": alias becomes "a" and mirroring stays on; type
        /// "b": alias becomes "ab". Setting tbAlias.Text also raises resolveSaveAvailability
        /// through its TextChanged handler.
        /// </summary>
        protected void tbUser_TextChanged(object sender, EventArgs e) {
			if (tbAlias.Text.Length == 0 || changingUsername) {
				changingUsername = true;
				tbAlias.Text = tbUser.Text;
			}
			resolveSaveAvailability(sender, e);
		}

        /// <summary>
        /// Save needs a non-blank alias. For a company login the username and password may be
        /// blank, but the URL must not be. For other logins the username and password must be
        /// non-blank. The check button follows the URL alone.
        /// </summary>
        protected void resolveSaveAvailability(object sender, EventArgs e) {
			bool bIsAlias = ! String.IsNullOrWhiteSpace(tbAlias.Text);
			bool bIsUser = cbCompany.Checked || ! String.IsNullOrWhiteSpace(tbUser.Text);
			bool bIsPassword = cbCompany.Checked || ! String.IsNullOrWhiteSpace(tbPassword.Text);
			btnSave.Enabled = bIsAlias && bIsUser && bIsPassword && ! (cbCompany.Checked && String.IsNullOrWhiteSpace(CompanyURL));
			cmdCompanyCheckWS.Enabled = ! String.IsNullOrWhiteSpace(CompanyURL);
		}

        protected void btnSave_Click(object sender, EventArgs e) {
            SaveAsNew = SaveAsNewOption;
		    // Uniqueness is checked unless this is an edit whose alias matches the old one
		    // ignoring case and save-as-new is off. Renaming "Work" to "work" therefore skips the
		    // check.
		    if (!(currentLogin != null && tbAlias.Text.Equals(currentLogin.Alias, StringComparison.OrdinalIgnoreCase)) || SaveAsNewOption) {
				if (ContainsAlias(tbAlias.Text)) {
					DialogResult dr = Util.ShowMessage(this, String.Format(Core.Properties.Resources.Warning_StoredLogin_AliasExists, tbAlias.Text), Core.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}

            String companyURL = null;
            // Company logins never use Env. Other logins use Prod unless RegistrySettings.Debug is
            // set, in which case its UserEnv is used.
            var Env = ServiceEnvironment.Prod;
            if (cbCompany.Checked) {
                #region CHECK FFA URL

                // A URL accepted by FFAuth.CheckUrl is taken as typed, with no scheme or path
                // check.
                if (FFAuth.CheckUrl(CompanyURL)) {
                    companyURL = CompanyURL;
                }
                #endregion CHECK FFA URL
                else {
                    #region Check (and fix) URL address C/V
                    if (!CompanyURL.HasHttpScheme() && !CompanyURL.HasHttpsScheme()) {
                        Logger.Log(@"No 'http[s]://' present in company URL. Appending 'https://'!", Logger.Verbosity.DEFAULT);
                        tbURL.Text = @"https://" + tbURL.Text;
                    }

                    companyURL = CompanyURL;
                    if (!companyURL.EndsWith(UofferConstants.WS.Path, StringComparison.OrdinalIgnoreCase)) {
                        DialogResult dr = Util.ShowMessage(this, String.Format(Core.Properties.Resources.Request_Company_URL_Asmx, companyURL), Core.Properties.Resources.Request, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }


                    #endregion Check (and fix) URL address C/V
                }
            }
            else {
                if (RegistrySettings.Debug is object)
                    Env = RegistrySettings.Debug.UserEnv;
            }
			// These comparisons are case-sensitive, unlike the case-insensitive alias uniqueness
			// check above.
			if (currentLogin != null) {
				// A type change is flagged when an AppLogin602 gains either box, a company login
				// loses Company, or a Sofa login loses Sofa.
				if ((currentLogin is AppLogin602 && (cbCompany.Checked || cbSofaLogin.Checked)) || (currentLogin is AppLoginCompany && ! cbCompany.Checked) || (currentLogin is AppLoginSofa && !cbSofaLogin.Checked))
					ChangedValues |= eChangedValues.Type;
				if (! currentLogin.Alias.Equals(tbAlias.Text))
					ChangedValues |= eChangedValues.Alias;
				if (! currentLogin.Username.Equals(tbUser.Text))
					ChangedValues |= eChangedValues.Username;
				if (! currentLogin.Password.Equals(tbPassword.Text))
					ChangedValues |= eChangedValues.Password;
                if (currentLogin is AppLoginCompany c)
                    if (! c.URL.Equals(tbURL.Text))
                        ChangedValues |= eChangedValues.URL;
			}
			// adding brand new login
			if (currentLogin == null || SaveAsNewOption) {
				if (cbCompany.Checked) {
					Login = new AppLoginCompany(tbAlias.Text, tbUser.Text, tbPassword.Text, companyURL, AppLogin.eOrigin.Settings);
				} else if (cbSofaLogin.Checked) {
                    Login = new AppLoginSofa(tbAlias.Text, tbUser.Text, tbPassword.Text, AppLogin.eOrigin.Settings, false, Env);
				} else {
					Login = new AppLogin602(tbAlias.Text, tbUser.Text, tbPassword.Text, AppLogin.eOrigin.Settings, false, Env);
				}
			}
			// modifying stored login - could change the type (602/Company)
			else {
				// When the type is unchanged, the existing object is updated through Change, so
				// Login is the same instance as currentLogin. When the type changes, a new object
				// is created with the old ID. A switch to company also copies the verifying
				// endpoint.
				if (currentLogin is AppLogin602) {
					if (cbCompany.Checked) {
						Login = new AppLoginCompany(currentLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, companyURL, AppLogin.eOrigin.Settings);
						Login.SetVerifyingEndpoint(currentLogin.LoginVerifyingEndpoint);
					} else if (cbSofaLogin.Checked) {
						Login = new AppLoginSofa(currentLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, AppLogin.eOrigin.Settings, false, Env);
					} else {
						Login = currentLogin;
						(Login as AppLogin602).Change(tbAlias.Text, tbUser.Text, tbPassword.Text);
					}
				} else if (currentLogin is AppLoginCompany) {
					if (cbCompany.Checked) {
						Login = currentLogin;
						(Login as AppLoginCompany).Change(tbAlias.Text, tbUser.Text, tbPassword.Text, companyURL);
					} else if (cbSofaLogin.Checked) {
						Login = new AppLoginSofa(currentLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, AppLogin.eOrigin.Settings, false, Env);
					} else {
						Login = new AppLogin602(currentLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, AppLogin.eOrigin.Settings, false, Env);
					}
				} else if (currentLogin is AppLoginSofa) {
					if (cbCompany.Checked) {
						Login = new AppLoginCompany(currentLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, companyURL, AppLogin.eOrigin.Settings);
						Login.SetVerifyingEndpoint(currentLogin.LoginVerifyingEndpoint);
					} else if (cbSofaLogin.Checked) {
						Login = currentLogin;
						(Login as AppLoginSofa).Change(tbAlias.Text, tbUser.Text, tbPassword.Text);
					} else {
						Login = new AppLogin602(currentLogin.ID, tbAlias.Text, tbUser.Text, tbPassword.Text, AppLogin.eOrigin.Settings, false, Env);
					}
				}
			}

			// modified alias or a user/password that was logged in
			if (Login.Equals(currentLogin)) {
				if (! StoreLogins()) {
					Util.ShowMessage(this, Core.Properties.Resources.Error_EditLogin_FailedToStoreChangesToCurrent, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			// modified other login
			else if (AddLogin(Login)) {
				if (currentLogin != null) {
					// modified type
					if (! SaveAsNewOption)
						if (! RemoveLogin(currentLogin)) {
							Util.ShowMessage(this, Core.Properties.Resources.Error_EditLogin_FailedToChangeType, Core.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
				}
			}
			else {
				// The error text depends on whether a new login was being added or an existing one
				// changed. Either way the dialog remains open.
				if (currentLogin == null || SaveAsNewOption) {
					Util.ShowMessage(this, Core.Properties.Resources.Error_EditLogin_FailedToAddNew, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				} else {
					Util.ShowMessage(this, Core.Properties.Resources.Error_EditLogin_FailedToStoreChangesToCurrent, Core.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return;
			}
			// Reached only after storing, or adding and any removal, succeeded.
			DialogResult = DialogResult.OK;
			Close();
		}
        /// <summary>
        /// Checking Sofa unchecks Company. Unchecking Sofa re-enables Company, which the
        /// constructor disables for Sofa logins.
        /// </summary>
        protected void cbSofaLogin_CheckedChanged(object sender, EventArgs e) {
            if (cbSofaLogin.Checked) {
                cbCompany.Checked = false;
                return;
            }
            cbCompany.Enabled = true;
        }

        /// <summary>
        /// Checking Company unchecks Sofa, and unchecking Company re-enables Sofa. The URL group is
        /// usable only while Company is checked. Save availability is recomputed because the
        /// Company box changes the rules.
        /// </summary>
        protected void company_CheckedChanged(object sender, EventArgs e) {
			if (cbCompany.Checked) {
                cbSofaLogin.Checked = false;
            } else {
                cbSofaLogin.Enabled = true;
            }
			gbCompany.Enabled = cbCompany.Checked;
			if (cbCompany.Checked)
				tbURL.Focus();
			resolveSaveAvailability(null, null);
		}
		protected void companyCheckWS_Click(object sender, EventArgs e) {
			#region Proceed with checking
			// A new worker is created for each click. DoWork runs companyCheckWSAsync off the UI
			// thread. RunWorkerCompleted runs back on the UI thread, where EndWaiting balances the
			// BeginWaiting call made before RunWorkerAsync.
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += new DoWorkEventHandler(companyCheckWSAsync);
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate(object x, RunWorkerCompletedEventArgs args) {
				EndWaiting();

				// companyCheckWSAsync stores exceptions in Result instead of throwing, so
				// args.Error is never inspected. A Result that is neither SDKInfo nor an exception
				// shows nothing.
				if (args.Result is SDKInfo) {
                    SDKInfo sdkInfo = args.Result as SDKInfo;
                    if (sdkInfo.FromFormFlowAuth) {
                        DialogResult dr = Util.ShowMessage(this, Core.Properties.Resources.Settings_Login_WSCheck_200_FormFlow, Core.Properties.Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
					if (! String.IsNullOrWhiteSpace(sdkInfo.ProductName)) {
						DialogResult dr = Util.ShowMessage(this, String.Format(Core.Properties.Resources.Settings_Login_WSCheck_200_Name, sdkInfo.ProductName), Core.Properties.Resources.Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					DialogResult dr2 = Util.ShowMessage(this, Core.Properties.Resources.Settings_Login_WSCheck_NoSDKInfo, Core.Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// WebException is tested before the generic Exception branch so that it gets
				// status-specific messages.
				if (args.Result is System.Net.WebException) {
					System.Net.WebException webEx = args.Result as System.Net.WebException;
					if (webEx.Status == System.Net.WebExceptionStatus.Timeout) {
						DialogResult dr = Util.ShowMessage(this, Core.Properties.Resources.Error_Timeout, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					if (webEx.Response == null) {
						DialogResult dr = Util.ShowMessage(this, Core.Properties.Resources.Settings_Login_WSCheck_NoResponse, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					// Only 401, 404, 408 and 500 have dedicated messages. Every other status shows
					// the full exception text in a DetailedMessage.
					switch ((webEx.Response as System.Net.HttpWebResponse).StatusCode) {
						case System.Net.HttpStatusCode.Unauthorized:
							DialogResult dr1 = Util.ShowMessage(this, Core.Properties.Resources.Settings_Login_WSCheck_401, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						case System.Net.HttpStatusCode.NotFound:
							DialogResult dr2 = Util.ShowMessage(this, Core.Properties.Resources.Settings_Login_WSCheck_404, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						case System.Net.HttpStatusCode.RequestTimeout:
							DialogResult dr3 = Util.ShowMessage(this, Core.Properties.Resources.Settings_Login_WSCheck_Timeout, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						case System.Net.HttpStatusCode.InternalServerError:
							DialogResult dr5 = Util.ShowMessage(this, Core.Properties.Resources.Settings_Login_WSCheck_500, Core.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;
						default:
							DialogResult dr4 = new DetailedMessage(Core.Properties.Resources.Settings_Login_WSCheck_General, Core.Properties.Resources.Error, webEx.ToString(), DetailedMessage.DMButtons.OK, MessageBoxIcon.Error).ShowDialog(this);
							break;
					}
					return;
				}
				if (args.Result is Exception) {
					// A WarningException, such as the missing-URL or path warnings, shows only its
					// message with a warning icon. Other exceptions show their full ToString with
					// an error icon.
					bool warning = args.Result is System.ComponentModel.WarningException;
					Exception ex = args.Result as Exception;
					DialogResult dr = new DetailedMessage(Core.Properties.Resources.Settings_Login_WSCheck_General, Core.Properties.Resources.Error, warning ? ex.Message : ex.ToString(), DetailedMessage.DMButtons.OK, warning ? MessageBoxIcon.Warning : MessageBoxIcon.Error).ShowDialog(this, true);
				}
			});
			BeginWaiting();
			bw.RunWorkerAsync();
			#endregion Proceed with checking
		}
        #endregion UI event handlers

		/// <summary>
		/// Worker body. It builds the credentials and URL for GetVersionInfo, then puts either the
		/// call's result or the exception it caught into e.Result.
		/// </summary>
		private void companyCheckWSAsync(object sender, DoWorkEventArgs e) {
			try {
				String url;
                String user;
                String pass;
                Boolean fromAuthFlow = false;
				Logger.Log(@"companyCheckWSAsync: " + this.CompanyURL + @"/CompanySDK/Service.asmx", Logger.Verbosity.DEFAULT);
                // On the FFAuth route, the URL and token come from the auth service, and the
                // username is fixed to "user1". fromAuthFlow tells GetVersionInfo that the data
                // came from this route.
                if (FFAuth.CheckUrl(CompanyURL)) {
                    FFAuth auth = new FFAuth(CompanyURL, tbUser.Text, tbPassword.Text);
                    if (auth.GetInfo()) {
                        var authURL = auth.GetAuthURL();
                        // A missing SDK URL is reported as a WarningException, so the completion
                        // handler shows only its message.
                        if (string.IsNullOrEmpty(authURL)) {
                            e.Result = new WarningException(Core.Properties.Resources.Error_FF_NoSDKUrl);
                            return;
                        }
                        url = authURL;
                        user = @"user1";
                        pass = auth.FetchNewToken();
                        fromAuthFlow = true;
                    }
                    else {
                        // If GetInfo fails, the result is auth.LastStatusMessage wrapped in Error,
                        // and GetVersionInfo is not called.
                        e.Result = new Error(auth.LastStatusMessage);
                        return;
                    }
                }
                else
                {
                    #region Check (and fix) URL address C/V
                    if (!CompanyURL.EndsWith(UofferConstants.WS.Path, StringComparison.OrdinalIgnoreCase))
                    {
                        e.Result = new WarningException(String.Format(Core.Properties.Resources.Request_Company_URL_Asmx, CompanyURL));
                        return;
                    }
                    if (!CompanyURL.HasHttpScheme() && !CompanyURL.HasHttpsScheme())
                        url = @"https://" + CompanyURL;
                    else
                        url = CompanyURL;
                    user = tbUser.Text;
                    pass = tbPassword.Text;
                    #endregion Check (and fix) URL address C/V
                }
                // GetVersionInfo is supplied by the subclass. Its return value becomes the
                // completion handler's args.Result.
                var response1 = GetVersionInfo(new CurrentUserData(user, pass, url), fromAuthFlow);
                e.Result = response1;
			} catch (Exception exc) {
				Logger.Log(@"Error checking 'GetVersionInfo': " + exc, Logger.Verbosity.DEFAULT);
				e.Result = exc;
			}
		}
        #endregion Misc methods and events
        #region Initialize component
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AbstractEditLoginDlg));
            this.label1 = new Label();
            this.label2 = new Label();
            this.tbAlias = new TextBox();
            this.label3 = new Label();
            this.tbUser = new TextBox();
            this.label4 = new Label();
            this.tbPassword = new TextBox();
            this.cbCompany = new CheckBox();
            this.cmdCompanyCheckWS = new Button();
            this.tbURL = new TextBox();
            this.labelCompanyURL = new Label();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.gbCompany = new GroupBox();
            this.saveChangesCheckBox = new CheckBox();
            this.cbSofaLogin = new CheckBox();
            this.gbCompany.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbAlias
            // 
            resources.ApplyResources(this.tbAlias, "tbAlias");
            this.tbAlias.Name = "tbAlias";
            this.tbAlias.TextChanged += new EventHandler(this.resolveSaveAvailability);
            this.tbAlias.KeyDown += new KeyEventHandler(this.tbAlias_KeyDown);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tbUser
            // 
            resources.ApplyResources(this.tbUser, "tbUser");
            this.tbUser.Name = "tbUser";
            this.tbUser.TextChanged += new EventHandler(this.tbUser_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.TextChanged += new EventHandler(this.resolveSaveAvailability);
            // 
            // cbCompany
            // 
            resources.ApplyResources(this.cbCompany, "cbCompany");
            this.cbCompany.Name = "cbCompany";
            this.cbCompany.UseVisualStyleBackColor = true;
            this.cbCompany.CheckedChanged += new EventHandler(this.company_CheckedChanged);
            // 
            // cmdCompanyCheckWS
            // 
            resources.ApplyResources(this.cmdCompanyCheckWS, "cmdCompanyCheckWS");
            this.cmdCompanyCheckWS.Name = "cmdCompanyCheckWS";
            this.cmdCompanyCheckWS.UseVisualStyleBackColor = true;
            this.cmdCompanyCheckWS.Click += new EventHandler(this.companyCheckWS_Click);
            // 
            // tbURL
            // 
            resources.ApplyResources(this.tbURL, "tbURL");
            this.tbURL.Name = "tbURL";
            this.tbURL.TextChanged += new EventHandler(this.resolveSaveAvailability);
            // 
            // labelCompanyURL
            // 
            resources.ApplyResources(this.labelCompanyURL, "labelCompanyURL");
            this.labelCompanyURL.Name = "labelCompanyURL";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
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
            this.gbCompany.Controls.Add(this.cmdCompanyCheckWS);
            this.gbCompany.Controls.Add(this.labelCompanyURL);
            this.gbCompany.Controls.Add(this.tbURL);
            resources.ApplyResources(this.gbCompany, "gbCompany");
            this.gbCompany.Name = "gbCompany";
            this.gbCompany.TabStop = false;
            // 
            // saveChangesCheckBox
            // 
            resources.ApplyResources(this.saveChangesCheckBox, "saveChangesCheckBox");
            this.saveChangesCheckBox.Name = "saveChangesCheckBox";
            this.saveChangesCheckBox.UseVisualStyleBackColor = true;
            // 
            // cbSofaLogin
            // 
            resources.ApplyResources(this.cbSofaLogin, "cbSofaLogin");
            this.cbSofaLogin.Name = "cbSofaLogin";
            this.cbSofaLogin.UseVisualStyleBackColor = true;
            this.cbSofaLogin.CheckedChanged += new EventHandler(this.cbSofaLogin_CheckedChanged);
            // 
            // EditLoginDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.cbSofaLogin);
            this.Controls.Add(this.saveChangesCheckBox);
            this.Controls.Add(this.cbCompany);
            this.Controls.Add(this.gbCompany);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbUser);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbAlias);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditLoginDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.gbCompany.ResumeLayout(false);
            this.gbCompany.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Initialize component
        #region Cleanup

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Owned components are disposed only on explicit disposal. The base form's Dispose is
            // called in both cases.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Cleanup
    }
}
