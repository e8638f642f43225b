using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using QuameLor.Core;
using QuameLor.Core.Logging;
using QuameLor.Core.PS;
using SBPKCS11CertStorage;
using SBX509;

namespace QuameLor.PKCS11.Tokens
{
    /// <summary>
    /// A hardware token (smart card, eToken) in one slot of a PKCS#11 module, reached through the
    /// module's certificate storage.
    /// </summary>
    public class PKCS11Token
    {
        /// <summary>
        /// Registry value (program key) with the PKCS#11 modules to look for tokens in, separated
        /// by ';'.
        /// </summary>
        private const string ModulesValue = "PKCS11Modules";

        private const string DefaultModule = "eTPKCS11.dll";

        private readonly string moduleFile;
        private readonly string serialNumber;
        private readonly string label;
        private string cachedPin;
        private bool cachePin;

        public PKCS11Token(TElPKCS11CertStorage storage, int slotId, string serialNumber, string label, bool qscd)
        {
            Storage = storage;
            SlotID = slotId;
            moduleFile = storage?.DLLName;
            this.serialNumber = serialNumber;
            this.label = label;
            QSCD = qscd;
        }

        /// <summary>
        /// The module's storage holding this token's objects.
        /// </summary>
        public TElPKCS11CertStorage Storage { get; private set; }

        public int SlotID { get; private set; }

        /// <summary>
        /// True for a qualified signature creation device.
        /// </summary>
        public bool QSCD { get; private set; }

        public string GetSerialNumber()
        {
            return serialNumber;
        }

        /// <summary>
        /// The token's label, with the serial number in brackets when withSerial is set.
        /// </summary>
        public string GetTokenLabel(bool withSerial = false)
        {
            return GetTokenName(withSerial);
        }

        /// <summary>
        /// The label, with the serial number in brackets when withSerial is set.
        /// </summary>
        public string GetTokenName(bool withSerial)
        {
            return withSerial && !string.IsNullOrEmpty(serialNumber) ? label + " (" + serialNumber + ")" : label;
        }

        /// <summary>
        /// The id under which new keys are created on the token: its serial number.
        /// </summary>
        public string GetKeyContainerId()
        {
            return serialNumber;
        }

        /// <summary>
        /// Opens the module's storage; with refresh the token's object list is read again.
        /// </summary>
        public void OpenStorage(bool refresh)
        {
            if (!Storage.Opened)
                Storage.Open();
            if (refresh)
                Storage.RefreshObjectList();
        }

        /// <summary>
        /// True when a session on the token is logged in.
        /// </summary>
        public bool IsTokenLoggedIn()
        {
            for (int i = 0; i < Storage.SessionCount; i++)
            {
                if (Storage.get_Session(i).LoggedIn)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// With caching on, the PIN entered once is reused for this token.
        /// </summary>
        public void SetCachePinPolicy(bool enabled)
        {
            cachePin = enabled;
            if (!enabled)
                cachedPin = null;
        }

        /// <summary>
        /// Reads the token's objects again (keys and certificates may change while it is in).
        /// </summary>
        public void EnumerateDynamicTokenSlotInfo()
        {
            if (Storage.Opened)
                Storage.RefreshObjectList();
        }

        /// <summary>
        /// The first certificate on the token, the one it signs with; null when it holds none.
        /// </summary>
        public TElX509Certificate GetSigningCertificate()
        {
            return Storage.Count > 0 ? Storage.get_Certificates(0) : null;
        }

        /// <summary>
        /// The token's PIN: the cached one, or asked from the user over the owner window.
        /// </summary>
        public string GetPassword(IWin32Window owner)
        {
            if (cachePin && cachedPin != null)
                return cachedPin;
            string pin = null;
            using (var dialog = new PasswordDlg(PasswordDlg.PasswordDlgMode.General, GetTokenName(true), GetTokenName(true), "PIN"))
            {
                if (dialog.ShowDialog(owner) == DialogResult.OK)
                    pin = dialog.Password;
            }
            if (cachePin)
                cachedPin = pin;
            return pin;
        }

        /// <summary>
        /// The certificate requests waiting on this token: its keys that no certificate on the
        /// token belongs to yet. Each request carries the key id (hex) as GUID.
        /// </summary>
        public List<PSPendingRequest> GetPendingRequests(App.Signing.CertRenewalProcessor.PSPendingRequestType requestType)
        {
            var result = new List<PSPendingRequest>();
            if (requestType == App.Signing.CertRenewalProcessor.PSPendingRequestType.RenewalRequestsOnly)
                return result;
            for (int i = 0; i < Storage.KeyCount; i++)
            {
                byte[] keyId = Storage.get_KeyIDs(i);
                bool hasCertificate = false;
                for (int c = 0; c < Storage.Count && !hasCertificate; c++)
                {
                    hasCertificate = Equals(Storage.get_Certificates(c).KeyMaterial, Storage.get_Keys(i));
                }
                if (hasCertificate)
                    continue;
                var request = new PSPendingRequest
                {
                    PendingType = PSPendingRequest.PendingRequestType.PKCS11,
                    ID = Util.BytesToHex(keyId, false, false),
                    Created = DateTime.Now
                };
                request.SetStorage(QSCD ? PSPendingRequest.TargetStorage.QSCD : PSPendingRequest.TargetStorage.NonQSCD, serialNumber, GetTokenName(true), request.ID);
                result.Add(request);
            }
            return result;
        }

        /// <summary>
        /// The tokens in the slots of the configured PKCS#11 modules. Modules that cannot be
        /// loaded are logged and skipped.
        /// </summary>
        public static List<PKCS11Token> EnumerateTokens()
        {
            var tokens = new List<PKCS11Token>();
            string modules = null;
            try
            {
                modules = Registry.GetValue(Constants.Registry.Keys.User.SIGNER, ModulesValue, null) as string;
            }
            catch (Exception)
            {
            }
            foreach (string module in (modules ?? DefaultModule).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var storage = new TElPKCS11CertStorage { DLLName = module.Trim() };
                try
                {
                    storage.Open();
                    for (int slot = 0; slot < storage.SlotCount; slot++)
                    {
                        // The storage gives no slot details: the slot is named by its module and
                        // index.
                        tokens.Add(new PKCS11Token(storage, slot, slot.ToString(), System.IO.Path.GetFileNameWithoutExtension(module) + " " + slot, false));
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("PKCS#11 module " + module + ": " + ex.Message, Logger.Verbosity.Normal);
                }
            }
            return tokens;
        }
    }
}
