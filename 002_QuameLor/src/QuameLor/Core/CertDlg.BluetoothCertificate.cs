/*
 * Fetches a Bluetooth device's certificate on a background worker and defines the flag set that
 * relaxes certificate suitability checks. LoadCertificate first reuses the Base64 certificate
 * already cached on BluetoothInfo; only when none is cached does it ask the device for its
 * certificate chain through Callbacks and cache the first entry. It then decodes that Base64 text
 * into a TElX509Certificate. The worker result is either that certificate or a formatted error
 * string, so the code that receives it must check the result's type.
 */
using System;
using System.ComponentModel;
using System.Linq;
using QuameLor.Core.Bluetooth.Model;
using QuameLor.Core.Bluetooth.Requests;
using QuameLor.Core.Bluetooth.Responses;
using QuameLor.Core.Properties;
using SBX509;

namespace QuameLor.Core
{
    public partial class CertDlg : FormWithWait
    {
        private delegate void NameHandler(string name);

        private sealed partial class BluetoothCertEntry
        {
            /// <summary>
            /// Runs as a DoWork handler, so args.Result carries the outcome: a TElX509Certificate
            /// on success, or a localized message that includes the alias and the device name on
            /// any failure. No exception escapes, because a failure while decoding or loading is
            /// caught below.
            /// </summary>
            internal void LoadCertificate(object sender, DoWorkEventArgs args)
            {
                String captured_error = null;

                // A certificate already cached on BluetoothInfo skips the Bluetooth round trip
                // entirely, so after the first successful load the device is not queried again.
                if (String.IsNullOrWhiteSpace(BluetoothInfo.Base64Public))
                {
                    var btResponse = Callbacks.OnBTGetCertChain(BluetoothInfo.Alias);
                    // Each failure branch sets captured_error and leaves Base64Public unchanged,
                    // so a later call retries the device request.
                    if (btResponse == null)
                    {
                        captured_error = String.Format(Resources.Error_SBT_GetCertData_NullResponse, BluetoothInfo.Alias, Callbacks.OnBTGetDeviceName());
                    }
                    else if (btResponse.resultCode != BTResultCode.BT_RESULT_CODE_OK)
                    {
                        captured_error = String.Format(Resources.Error_SBT_GetCertData_Detail, BluetoothInfo.Alias, Callbacks.OnBTGetDeviceName(), btResponse.resultCode.ToString());
                    }
                    else
                    {
                        BTGetCertificateChainResponse chainResponse;
                        if ((chainResponse = btResponse.AsBTGetCertificateChainResponse()) != null)
                        {
                            if (chainResponse.certList != null && chainResponse.certList.Count > 0)
                            {
                                // Only the leaf is kept. Storing it here is what lets later calls
                                // take the cached path above.
                                BluetoothInfo.Base64Public = chainResponse.certList.ElementAt(0).Base64Public;//the first certificate in chain is the leaf cert
                            }
                            else
                            {
                                captured_error = String.Format(Resources.Error_SBT_GetCertData_NoCertificates, BluetoothInfo.Alias, Callbacks.OnBTGetDeviceName());
                            }
                        }
                        else
                        {
                            captured_error = String.Format(Resources.Error_SBT_GetCertData_InvalidResponse, BluetoothInfo.Alias, Callbacks.OnBTGetDeviceName());
                        }
                    }
                }

                // captured_error is set only on the request path, so a cached certificate always
                // goes straight to decoding.
                if (captured_error != null)
                {
                    args.Result = captured_error;
                }
                else
                {
                    try
                    {
                        TElX509Certificate result = new TElX509Certificate();
                        // Convert.FromBase64String throws on malformed text and LoadFromBuffer may
                        // throw on bad DER data. Both are turned into the same detail message,
                        // with the exception text in the slot that otherwise holds the result
                        // code.
                        result.LoadFromBuffer(Convert.FromBase64String(BluetoothInfo.Base64Public));
                        args.Result = result;
                    }
                    catch (Exception e)
                    {
                        args.Result = String.Format(Resources.Error_SBT_GetCertData_Detail, BluetoothInfo.Alias, Callbacks.OnBTGetDeviceName(), e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Each member is a distinct bit, so options combine with bitwise OR. AllowALL is the OR of
        /// all seven single flags, for example AllowSelfSigned | AllowNotValid is 4 | 8 = 12.
        /// </summary>
        [Flags]
        public enum CertSuitabilityOptions
        {
            AllowMissingPrivateKey = 1 << 0,
            AllowFiddlerCertificates = 1 << 1,
            AllowSelfSigned = 1 << 2,
            AllowNotValid = 1 << 3,
            AllowAnyStore = 1 << 4,
            AllowNoDigitalSignatureKeyUsage = 1 << 5,
            AllowNoDocumentSigningExtKeyUsage = 1 << 6,
            AllowALL = AllowMissingPrivateKey | AllowFiddlerCertificates | AllowSelfSigned | AllowNotValid | AllowAnyStore |
                       AllowNoDigitalSignatureKeyUsage | AllowNoDocumentSigningExtKeyUsage
        };
    }
}
