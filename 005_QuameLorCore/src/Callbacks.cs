/*
 * Holds public static delegate fields that act as hooks. Other code assigns a handler to a field,
 * and callers invoke it to show forms, check a subscription, or reach a Bluetooth device for
 * certificates and hash signing. The class keeps no other state, and each field stays null until
 * it is assigned.
 */
using QuameLor.Core.Bluetooth.Model;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public class Callbacks
    {
        public delegate void FormAnonymizeDataHandler(PELDERIA.FormAnonymizeData data, IWin32Window owner);
        /// <summary>
        /// Invoking an unassigned field throws NullReferenceException, so callers need a null check
        /// or ?.Invoke.
        /// </summary>
        public static FormAnonymizeDataHandler OnFormAnonymizeData;

        public delegate void FormGetAreaDataHandler(PELDERIA.FormGetAreaData data, IWin32Window owner);
        public static FormGetAreaDataHandler OnFormGetAreaData;

        public delegate DialogResult SettingsVisSignPreviewHandler(Form parent);
        public static SettingsVisSignPreviewHandler OnSettingsVisSignPreview;
        public delegate string CertDlgCustomReasonHandler(string currentCustomReason, Form parent);
        public static CertDlgCustomReasonHandler OnCertDlgCustomReason;

        public delegate bool CheckValidSubscriptionHandler(Login.SecuStamp.SecustampPlainInfoParser.SignerSubscriptionMode mode, bool bShowDialog, Form parent);
        /// <summary>
        /// If several handlers are combined with +=, the call returns only the last handler's
        /// result.
        /// </summary>
        public static CheckValidSubscriptionHandler OnCheckValidSubscription;

        public delegate BTResponse BTGetCertChainHandler(string certAlias);
        public static BTGetCertChainHandler OnBTGetCertChain;

        public delegate BTResponse BTGetCertListHandler();
        public static BTGetCertListHandler OnBTGetCertList;

        public delegate DialogResult BTImportCertHandler(Form parent);
        public static BTImportCertHandler OnImportCert;

        public delegate bool BTGetConnectedHandler();
        public static BTGetConnectedHandler OnBTGetConnected;

        public delegate string BTGetDeviceNameHandler();
        public static BTGetDeviceNameHandler OnBTGetDeviceName;

        /// <summary>
        /// The hash, alias, password and algorithm name go to the handler exactly as given; nothing
        /// here checks them.
        /// </summary>
        public delegate BTResponse BTSignHashHandler(byte[] hash, string certAlias, string certPass, string hashAlgorithm);
        public static BTSignHashHandler OnBTSignHash;
    }
}
