/*
 * Declares handler signatures and public static slots through which this code calls out to
 * host-supplied logic for Bluetooth signing devices, subscription checks, dialogs, form area and
 * anonymization data, and Web API tasks. Each slot is one delegate field shared by the whole
 * process and is null until something assigns it. A plain assignment replaces whatever handler was
 * there before.
 */
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class Callbacks
    {
        /// <summary>
        /// Receives an already computed hash rather than the document, along with the alias,
        /// password and hash algorithm name, and reports the outcome as a BTResponse.
        /// </summary>
        public delegate Core.Bluetooth.Model.BTResponse BTSignHashHandler(byte[] hash, string certAlias, string certPass, string hashAlgorithm);

        public delegate Core.Bluetooth.Model.BTResponse BTGetCertChainHandler(string certAlias);

        public delegate Core.Bluetooth.Model.BTResponse BTGetCertListHandler();

        public delegate bool BTGetConnectedHandler();

        public delegate string BTGetDeviceNameHandler();

        public delegate DialogResult BTImportCertHandler(Form parent);

        public delegate bool CheckValidSubscriptionHandler(Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode mode, bool bShowDialog, Form parent);

        public delegate string CertDlgCustomReasonHandler(string currentCustomReason, Form parent);

        public delegate void FormAnonymizeDataHandler(PELDERIA.FormAnonymizeData data, IWin32Window owner);

        public delegate void FormGetAreaDataHandler(PELDERIA.FormGetAreaData data, IWin32Window owner);

        public delegate DialogResult SettingsVisSignPreviewHandler(Form parent);

        /// <summary>
        /// Invoking this or any other slot while it is null throws NullReferenceException, so
        /// callers must check it first or use ?.Invoke.
        /// </summary>
        public static CheckValidSubscriptionHandler OnCheckValidSubscription;

        public static CertDlgCustomReasonHandler OnCertDlgCustomReason;

        public static SettingsVisSignPreviewHandler OnSettingsVisSignPreview;

        public static FormGetAreaDataHandler OnFormGetAreaData;

        public static FormAnonymizeDataHandler OnFormAnonymizeData;

        public static BTGetCertChainHandler OnBTGetCertChain;

        public static BTGetCertListHandler OnBTGetCertList;

        public static BTImportCertHandler OnImportCert;

        public static BTGetConnectedHandler OnBTGetConnected;

        public static BTGetDeviceNameHandler OnBTGetDeviceName;

        public static BTSignHashHandler OnBTSignHash;

        /// <summary>
        /// Runs a Web API task (sign, visual signature, batch) that came with a custom link, over
        /// owner; the task is done (its result reported) when the returned task ends.
        /// </summary>
        public delegate System.Threading.Tasks.Task WebAPITaskHandler(CustomUrlScheme.WebAPI.WebAPITask task, IWin32Window owner);

        public static WebAPITaskHandler OnWebAPITask;
    }
}
