/*
 * Declares the fields of a Windows Forms signing window: two string constants, the state that
 * background work and the UI share, and the designer's control fields. The state covers pending
 * requests with their position and count, renewal data, files or a stream to sign, visual
 * signature settings, progress counters, and certificates, logins, PKCS#11 tokens and an HSM web
 * service, each paired with a "selected" or "active" slot. Twelve BackgroundWorker fields are
 * declared to run long operations off the UI thread. Busy, loading and closing flags start false.
 * No methods appear here, so nothing in this code sets the order in which these fields are filled.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using QuameLor.Core.PS;
using QuameLor.Core;
using QuameLor.Core.Login;
using System.IO;
using QuameLor.Core.TSS;
using System.Deployment.Application;
using QuameLor.Core.HSM;
using QuameLor.Properties;
using QuameLor.Core.Utils;
using QuameLor.AppKeys;
using QuameLor.Core.Extensions;
using QuameLor.Core.Certificates;
using System.Web.Security;
using QuameLor.Core.Extensions.Office;
using QuameLor.Core.Extensions.Adobe;
using QuameLor.PKCS11.Tokens;
using QuameLor.Core.DocTimeStamp;
using QuameLor.Core.Widgets;
using QuameLor.PKCS11;
using QuameLor.PKCS11.Certificates;
using QuameLor.Core.eDelivery.DS;
using QuameLor.PKCS11.PKCS11Exceptions;
using QuameLor.Core.eDelivery;
using QuameLor.Core.eDelivery.DS.U3DPortType;
using System.Web.Services.Protocols;
using Microsoft.WindowsAPICodePack.Shell;
using QuameLor.Core.TSA;
using SBCms;
using System.ServiceModel;
using SBConstants;
using SBX509;
using System.Dynamic;
using QuameLor.Core.FlowDocumentLicense.EX;
using QuameLor.Process.Enums;
using QuameLor.Core.Config;
using Newtonsoft.Json.Linq;
using QuameLor.Core.eDelivery.SDS;
using SBASN1Tree;
using QuameLor.Core.OfflineSign.QRCode;
using QuameLor.Core.eDelivery.FileUploaders.Azure;
using QuameLor.Core.eDelivery.Info;

namespace DocumentSigning
{
    /// <summary>
    /// GUI klient pro podepisování PDF
    /// </summary>
    public partial class SigningForm2 : System.Windows.Forms.Form
    {
        /// <summary>
        /// A Czech message warning the user that a debug build sends the request only to a test
        /// server and that handling the reply may fail. The "\n\n" puts a blank line between its
        /// two paragraphs when it is shown as dialog text.
        /// </summary>
        private const string DebugBuildRequestWarning = "V DEBUG buildu je žádost posílána pouze na testovací server a zpracování odpovědi může skončit chybou.\n\nPro reálné odeslání žádosti na SolraLix použijte RELEASE build.";

        /// <summary>
        /// Public so other parts of the program can read the setting that decides whether an HSM
        /// target is offered for SolraLix requests. Renaming the value makes any setting already
        /// stored under the old key unreadable.
        /// </summary>
        public const string PsAllowHsmTargetKey = "KEY_PS_ALLOW_HSM_TARGET";

        private SigningPhase signingPhase;
        /// <summary>
        /// The cast from -1 makes the field start one below the enum's default of 0. It therefore
        /// differs from any member whose value is 0 until a real page is assigned.
        /// </summary>
        private Pages mPageToDisplay = (Pages)(-1);
        /// <summary>
        /// Null until something assigns it. A lock statement on a null reference throws
        /// ArgumentNullException, so an object must be stored here before the field is locked on.
        /// </summary>
        private object syncRoot;
        /// <summary>
        /// In a WinForms app, a BackgroundWorker started from the UI thread raises ProgressChanged
        /// and RunWorkerCompleted back on that thread. Those handlers can touch controls, but
        /// DoWork cannot.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private System.ComponentModel.BackgroundWorker backgroundWorker3;
        private System.ComponentModel.BackgroundWorker backgroundWorker4;
        private System.ComponentModel.BackgroundWorker backgroundWorker5;
        private System.ComponentModel.BackgroundWorker backgroundWorker6;
        private System.ComponentModel.BackgroundWorker backgroundWorker7;
        private System.ComponentModel.BackgroundWorker backgroundWorker8;
        private System.ComponentModel.BackgroundWorker backgroundWorker9;
        private System.ComponentModel.BackgroundWorker backgroundWorker10;
        private System.ComponentModel.BackgroundWorker backgroundWorker11;
        private System.ComponentModel.BackgroundWorker backgroundWorker12;
        /// <summary>
        /// requestIndex and requestCount are plain ints that sit beside this list. The language
        /// does not keep them in step with it, so any code that replaces or changes pendingRequests
        /// has to update them too.
        /// </summary>
        private List<PSPendingRequest> pendingRequests;
        private int requestIndex;
        private int requestCount;
        private List<PSRenewalData> renewalData;        

        private List<string> fileNames;
        /// <summary>
        /// The form only holds a reference to the stream. Reading or seeking it from a worker and
        /// the UI at the same time is not coordinated by anything declared here.
        /// </summary>
        private Stream dataStream;
        private VisualSignatureParams visualSignatureParams;      

        /// <summary>
        /// Both counters start at 0. Any ratio built from them has to handle a totalCount of 0, and
        /// integer division truncates: 2 of 3 gives 66 when computed as processedCount * 100 /
        /// totalCount.
        /// </summary>
        private int processedCount;
        private int totalCount;

        /// <summary>
        /// Static, so every SigningForm2 shares one slot. It stays null until assigned, and the
        /// last assignment wins.
        /// </summary>
        public static SigningForm2 Instance;

        private bool initialized;

        /// <summary>
        /// Created empty so that items can be added or counted without a null check.
        /// selectedCertificateItem stays null until a choice is made, and certificatesLoaded starts
        /// false.
        /// </summary>
        private List<CertificateItem> certificateItems = new List<CertificateItem>();
        private CertificateItem selectedCertificateItem;
        private bool certificatesLoaded;

        private TElX509Certificate selectedCertificate;
        private List<AppLogin> appLogins;
        /// <summary>
        /// selectedLogin and activeLogin are separate slots. A choice made in the UI can therefore
        /// differ from the login currently in use until one is copied to the other.
        /// </summary>
        private AppLogin selectedLogin;
        private string selectedLoginProtocol;
        private AppLogin activeLogin;
        private List<PKCS11Token> pkcs11Tokens;
        /// <summary>
        /// Defaults to 0, which names the first token once pkcs11Tokens holds at least one. While
        /// the list is null or empty, the value indexes nothing.
        /// </summary>
        private int selectedTokenIndex;
        /// <summary>
        /// A TabControl shows every page in its TabPages collection. A page taken out of that
        /// collection needs a reference like the ones kept in this list to be put back later.
        /// </summary>
        private List<TabPage> hiddenTabPages = new List<TabPage>();
        private bool busy;
        private bool loading;
        private bool closing;
        /// <summary>
        /// hsmCounter is a plain int with no synchronization. If workers update it at the same
        /// time, the updates are not atomic.
        /// </summary>
        private HSMWebServiceEx hsmService;  
        private int hsmCounter;

        #region Windows Form Designer
        /// <summary>
        /// The designer adds components such as the ToolTip, ContextMenuStrip and ImageList to this
        /// container, so disposing the container disposes them with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Button button1;
        private Button button2;
        private Label label1;
        private Label label2;
        private Label label3;
        private PictureBox pictureBox1;
        private Button button3;
        private Button button4;
        private TextBox textBox1;
        private Label label4;
        private Label label5;
        private TabPage tabPage3;
        private GroupBox groupBox1;
        private Label label6;
        private Label label7;
        private Label label8;
        private TextBox textBox2;
        private TextBox textBox3;
        private TextBox textBox4;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private TabPage tabPage4;
        private GroupBox groupBox2;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private Button button5;
        private GroupBox groupBox3;
        private Button button6;
        private Label label13;
        private Label label14;
        private Label label15;
        private Label label16;
        private Button button7;
        private TabPage tabPage5;
        private OpenFileDialog openFileDialog1;
        private GroupBox groupBox4;
        private CheckBox checkBox1;
        private TextBox textBox5;
        private TextBox textBox6;
        private Label label17;
        private Label label18;
        private Button button8;
        private TextBox textBox7;
        private Label label19;
        private GroupBox groupBox5;
        private CheckBox checkBox2;
        private TextBox textBox8;
        private TextBox textBox9;
        private Label label20;
        private Label label21;
        private Label label22;
        private Label label23;
        private TrackBar trackBar1;
        private Button button9;
        private TextBox textBox10;
        private Label label24;
        private GroupBox groupBox6;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private CheckBox checkBox5;
        private Button button10;
        private PictureBox pictureBox2;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox checkBox6;
        private CheckBox checkBox7;
        private CheckBox checkBox8;
        private CheckBox checkBox9;
        private Label label25;
        private Button button11;
        private CheckBox checkBox10;
        private Label label26;
        private Label label27;
        private TabPage tabPage6;
        private GroupBox groupBox7;
        private Label label28;
        private Button button12;
        private ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private GroupBox groupBox8;
        private Label label29;
        private Label label30;
        private Button button13;
        private Label label31;
        private Label label32;
        private Label label33;
        private Panel panel1;
        private Label label34;
        private ProgressBar progressBar1;
        private GroupBox groupBox9;
        private NumericUpDown numericUpDown1;
        private Label label35;
        private NumericUpDown numericUpDown2;
        private Label label36;
        private NumericUpDown numericUpDown3;
        private Label label37;
        private NumericUpDown numericUpDown4;
        private Label label38;
        private NumericUpDown numericUpDown5;
        private Label label39;
        private CheckBox checkBox11;
        private Label label40;
        private Label label41;
        private Button button14;
        private Label label42;
        private Label label43;
        private CheckBox checkBox12;
        private Panel panel2;
        private Label label44;
        private Label label45;
        private CheckBox checkBox13;
        private ToolTip toolTip1;
        private Label label46;
        private Panel panel3;
        private Label label47;
        private Label label48;
        private Label label49;
        private ProgressBar progressBar2;
        private FlowLayoutPanel flowLayoutPanel2;
        private Button button15;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private TabPage tabPage7;
        private Panel panel4;
        private GroupBox groupBox10;
        private Button button16;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private CheckBox checkBox14;
        private Label label50;
        private TextBox textBox11;
        private Label label51;
        private TextBox textBox12;
        private TextBox textBox13;
        private Label label52;
        private Button button17;
        private Button button18;
        /// <summary>
        /// Written fully qualified, which keeps the type unambiguous if any of the many imported
        /// namespaces also declares a ComboBox.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox1;
        private Button button19;
        private Button button20;
        private Button button21;
        private Label label53;
        private Label label54;
        private CheckBox checkBox15;
        private Panel panel5;
        private Button button22;
        private FlowLayoutPanel flowLayoutPanel3;
        private ProgressBar progressBar3;
        private PictureBox pictureBox3;
        private System.Windows.Forms.ComboBox comboBox2;
        private Label label55;
        private GroupBox groupBox11;
        private GroupBox groupBox12;
        private TabPage tabPage8;
        private FlowLayoutPanel flowLayoutPanel4;
        private CheckBox checkBox16;
        private CheckBox checkBox17;
        private Button button23;
        private ListView listView2;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private Label label56;
        private Button button24;
        private Button button25;
        private Label label57;
        private GroupBox groupBox13;
        private TextBox textBox14;
        private Label label58;
        private TextBox textBox15;
        private Label label59;
        private TabPage tabPage9;
        private Button button26;
        private Button button27;
        private Button button28;
        private Button button29;
        private GroupBox groupBox14;
        /// <summary>
        /// listView3 uses columnHeader8 to columnHeader12. columnHeader13 is declared further down
        /// but is also a column header that can belong to a list view.
        /// </summary>
        private ListView listView3;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        private Label label60;
        private CheckBox checkBox18;
        private System.Windows.Forms.ColumnHeader columnHeader13;
        private GroupBox groupBox15;
        private Button button30;
        private TextBox textBox16;
        private Label label61;
        private Label label62;
        private CheckBox checkBox19;
        private CheckBox checkBox20;
        private LinkLabel linkLabel1;
        private Button button31;
        private CheckBox checkBox21;
        private CheckBox checkBox22;
        private Label label63;
        private CheckBox checkBox23;
        private RadioButton radioButton7;
        private TextBox textBox17;
        private Label label64;
        private TabPage tabPage10;
        private Label label65;
        private CheckBox checkBox24;
        private CheckBox checkBox25;
        private GroupBox groupBox16;
        private Label label66;
        private CheckBox checkBox26;
        private CheckBox checkBox27;
        private CheckBox checkBox28;
        private Button button32;
        private Button button33;
        private CheckBox checkBox29;
        private Label label67;
        private Label label68;
        private TextBox textBox18;
        private CheckBox checkBox30;
        private CheckBox checkBox31;
        private FlowLayoutPanel flowLayoutPanel5;
        private Label label69;
        /// <summary>
        /// Controls that take images from an ImageList refer to them by index or key. Reordering
        /// its images changes what those controls display.
        /// </summary>
        private ImageList imageList1;
        private Label label70;
        private Label label71;
        private CheckBox checkBox32;
        private CheckBox checkBox33;
        private CheckBox checkBox34;
        private GroupBox groupBox17;
        private Label label72;
        private NumericUpDown numericUpDown6;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem toolStripMenuItem2;
        /// <summary>
        /// A control type from the application's own widgets namespace, declared alongside the
        /// standard WinForms controls.
        /// </summary>
        private QuameLor.Core.Widgets.BorderedLabel borderedLabel1;
        private FlowLayoutPanel flowLayoutPanel6;
        private GroupBox groupBox18;
        private Label label73;
        private Button button34;
        private Label label74;
        private Label label75;
        private CheckBox checkBox35;
        private CheckBox checkBox36;
        private Panel panel6;
        private CheckBox checkBox37;
        private CheckBox checkBox38;
        private Panel panel7;
        /// <summary>
        /// Which RadioButtons exclude each other depends on the parent container each one is added
        /// to, not on the order of these declarations.
        /// </summary>
        private RadioButton radioButton8;
        private RadioButton radioButton9;
        #endregion
    }
}
