/*
 * Shows a read-only report of one certificate's identity, hashes, validity, intended uses, key
 * storage and algorithms. The constructor only stores the certificate. The Load handler sets the
 * title at once, then builds the report text on a background task while the wait indicator runs,
 * and writes the text into the text box once the task finishes. The private helpers turn probe
 * results and algorithm codes into strings so that every report line is plain text.
 */
using CertificateFilters;
using QuameLor.Core.ClassExtensions;
using SBUtils;
using SBWinCertStorage;
using SBX509;
using System;
using System.Text;
using System.Windows.Forms;

namespace QuameLor.Core
{
    public partial class CertDetailsDlg : FormWithWait
    {
        /// <summary>
        /// Set once by the constructor; when it is null the Load handler leaves both controls as
        /// the designer set them.
        /// </summary>
        private TElX509Certificate _certificate;

        /// <summary>
        /// InitializeComponent must run first so the controls exist and the Load handler is
        /// attached before Load can fire.
        /// </summary>
        public CertDetailsDlg(TElX509Certificate cert)
        {
            InitializeComponent();

            _certificate = cert;
        }

        /// <summary>
        /// Declared async void because it is an event handler; after the await, execution returns
        /// to the UI thread, so the control assignments below it are made there.
        /// </summary>
        private async void CertDetailsDlg_Load(object sender, EventArgs e)
        {
            if (_certificate != null)
            {
                // The title is set before the background work starts, so it is already visible
                // while the wait indicator shows.
                _lblTitle.Text = _certificate.GetCertDisplayName(1, CertDisplayNameOptions.CommonNameAndOrg);

                // The builder is filled only inside the task and read only after the task has been
                // awaited, so two threads never use it at the same time.
                var sb = new StringBuilder();
                BeginWaiting(null, false, BoolFuncHolder.Condition);

                // The certificate probes run off the UI thread, so the form stays responsive while
                // the report is built.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    // Each line is either a labelled value passed through CD.Info, with missing
                    // strings replaced by Util.StringValueOrNullStr, or an interpolated flag; the
                    // numeric arguments to GetCertificateHash are passed straight through as the
                    // hash identifiers for the two hash lines.
                    sb.AppendLine(CD.Info("Subject", Util.StringValueOrNullStr(_certificate.SubjectRDN.SaveToDNString()))).
                    AppendLine(CD.Info("Issuer", Util.StringValueOrNullStr(_certificate.IssuerRDN.SaveToDNString()))).
                    AppendLine(CD.Info("Cert Id", Util.StringValueOrNullStr(_certificate.CreateCertificateID()))).
                    AppendLine(CD.Info("Cert SHA-1 Hash", Util.StringValueOrNullStr(Util.BytesToHex(_certificate.GetCertificateHash(28929), true, false)))).
                    AppendLine(CD.Info("Cert MD5 Hash", Util.StringValueOrNullStr(Util.BytesToHex(_certificate.GetCertificateHash(28930), true, false)))).
                    AppendLine(CD.Info("Cert Serial Number", Util.StringValueOrNullStr(_certificate.GetSerialNumberAsHexString(true)))).
                    AppendLine($"IsValid: {_certificate.IsValid()}").
                    AppendLine($"Valid from: {_certificate.ValidFrom}").
                    AppendLine($"Valid to: {_certificate.ValidTo}").
                    AppendLine($"IsPublic: {_certificate.IsPublic()}").
                    AppendLine($"IsQualified: {_certificate.IsQualified()}").
                    AppendLine($"IsQcSign: {_certificate.IsQcSign()}").
                    AppendLine($"IsQcSeal: {_certificate.IsQcSeal()}").
                    AppendLine($"IsForDigitalSignature: {_certificate.CanBeUsedForDigitalSignature()}").
                    AppendLine($"IsForCodeSigning: {_certificate.IsCodeSigning()}").
                    AppendLine($"IsForCiphering: {_certificate.IsForCiphering()}").
                    AppendLine($"IsForClientAuthentication: {_certificate.IsForClientAuthentication()}").
                    AppendLine(CD.Info("Crypto Provider Name", Util.StringValueOrNullStr(_certificate.GetCryptoProviderName()))).
                    AppendLine(CD.Info("Crypto Provider DLL", Util.StringValueOrNullStr(_certificate.GetCryptoProviderInfoFromRegistry().DLL))).
                    AppendLine($"IsOnHardware (Provider Name): {_certificate.IsOnHardware_ProviderName()}").
                    AppendLine(CD.Info("IsOnHardware (Native-Win32)", GetIsOnHwStr(_certificate))).
                    AppendLine(CD.Info("IsOnHardware (PKCS11)", GetIsOnHwPKCS11Str(_certificate))).
                    AppendLine($"IsKeyProtected: {_certificate.IsKeyProtected(true)}").
                    AppendLine($"IsFromEToken: {_certificate.IsFromEToken()}").
                    AppendLine($"IsFromNativeHSM: {_certificate.IsFromNativeHSM()}").
                    AppendLine($"IsFromSBT: {_certificate.IsFromSBT()}").
                    AppendLine(CD.Info("PKCS11 Label", Util.StringValueOrNullStr(_certificate.PKCS11Label))).
                    AppendLine($"PrivateKeyExists: {_certificate.PrivateKeyExists}").
                    AppendLine($"PrivateKeyExtractable: {_certificate.PrivateKeyExtractable}").
                    AppendLine($"SelfSigned: {_certificate.SelfSigned}").
                    AppendLine(CD.Info("Signature Algorithm", SignatureAlgorithmToStr(_certificate.SignatureAlgorithm))).
                    AppendLine(CD.Info("Public Key Algorithm", PubKeyAlgorithmToStr(_certificate.PublicKeyAlgorithm))).
                    AppendLine(CD.Info("Storage Name", Util.StringValueOrNullStr(_certificate.StorageName))).
                    AppendLine(CD.Info("Friendly Name", Util.StringValueOrNullStr(_certificate.FriendlyName)));
                });

                // Ends the wait that began before the task, just before the finished text appears.
                EndWaiting();
                _txtInfo.Text = sb.ToString();
            }
        }

        /// <summary>
        /// Returns the probe result as text, or the exception message if the probe throws, so a
        /// failing probe shows up in its own line and does not stop the whole report.
        /// </summary>
        private string GetIsOnHwStr(TElX509Certificate cert)
        {
            try { return $"{cert.IsOnHardware_Native()}"; }
            catch (Exception ex) { return "IsOnHardware_Native: " + ex.Message; }
        }

        private string GetIsOnHwPKCS11Str(TElX509Certificate cert)
        {
            try 
            { 
                // When byPKCS11Label comes back true, the line shows that note instead of the
                // true/false result.
                bool isOnHw = cert.IsOnHardware(out bool byPKCS11Label);
                return byPKCS11Label ? "(by PKCS11 Label)" : $"{isOnHw}";
            }
            catch (Exception ex) { return "IsOnHardware_Native: " + ex.Message; }
        }

        /// <summary>
        /// Turns a public key algorithm code into a name; for example, 11 gives "RSA", and any code
        /// not listed, such as 5, gives "Unknown".
        /// </summary>
        private string PubKeyAlgorithmToStr(int pubKeyAlg)
        {
            switch (pubKeyAlg)
            {
                case 0: return "None";
                case 12: return "ECDSA";
                case 4: return "DSA";
                case 11: return "RSA";
                case 6: return "ECGOST";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Codes 1 and 11 both give "RSA"; every code not listed falls through to "Unknown".
        /// </summary>
        private string SignatureAlgorithmToStr(int signAlg)
        {
            switch (signAlg)
            {
                case 1: return "RSA";
                case 2: return "DSS";
                case 3: return "Diffie-Hellman";
                case 7: return "Elliptic Curve";
                case 8: return "Diffie-Hellman (X9.42)";
                case 9: return "Gost34.10-2001 EC";
                case 10: return "Gost34.10-2001 EC (V3)";
                case 11: return "RSA";
                case 13: return "eIDAS-compliant EC";
                default: return "Unknown";
            }
        }
    }
}
