using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Signing;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using QuameLor.Core;
using QuameLor.Core.HSM;
using Xunit;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace Security.Tests
{
    /// <summary>
    /// The screens the main window opens from its orb menu and ribbon, run from the program's own
    /// start (ProgramHost): import of a certificate into the HSM from the certificate manager, the
    /// settings window's SignMaster request to the Bluetooth signing device, the about box.
    /// </summary>
    public class ScreenJobsTests
    {
        /// <summary>
        /// The CA issued a certificate for the key the user's HSM holds; in the certificate
        /// manager (ribbon) the user imports it (import button, the file, Import): the QWS service
        /// takes it, the manager reloads and lists it among the HSM's certificates, for the
        /// same key as the HSM's own certificate.
        /// </summary>
        [Fact]
        public void CertificateIssuedForHsmKeyIsImportedFromManagerAndListed()
        {
            string subject = "CN=ScreenJobsTests import " + Guid.NewGuid().ToString("N");
            string file = Path.Combine(Path.GetTempPath(), "ScreenJobsTests-" + Guid.NewGuid().ToString("N") + ".cer");
            var messages = new List<string>();
            List<HSMCertificate> before = null, after = null;
            using (var servers = new LoginAgentHost.StandInServers())
            {
                try
                {
                    ProgramHost.Run(new string[0], form =>
                    {
                        Common.UserData = new CurrentUserData("hsm-user", "hsm-password", servers.BaseUrl + "qws/default.asmx");
                        using (var driver = new Ui.DialogDriver(messages))
                        {
                            driver.On<CertificateManagerForm>(manager =>
                            {
                                List<HSMCertificate> listed = HsmCertificates(manager);
                                if (before == null)
                                {
                                    if (listed.Count == 0)
                                        return false;
                                    before = listed;
                                    File.WriteAllBytes(file, IssueFor(listed[0], subject, DateTime.UtcNow.AddYears(1)).GetEncoded());
                                    Ui.Invoke(manager, "OnImportCertificateClick", null, EventArgs.Empty);
                                    return false;
                                }
                                if (!listed.Any(c => c.Subject == subject))
                                    return false;
                                after = listed;
                                manager.Close();
                                return true;
                            });
                            driver.On<ImportCertificateForm>(import =>
                            {
                                Ui.Field<TextBox>(import, "filePathTextBox").Text = file;
                                Ui.Invoke(import, "ImportButton_Click", null, EventArgs.Empty);
                                return true;
                            });
                            Ui.Field<RibbonButton>(form, "certificateManagerButton").PerformClick();
                        }
                    });
                }
                finally
                {
                    Common.UserData = null;
                    Common.HSMService = null;
                    File.Delete(file);
                }
            }

            Assert.True(after != null, "the imported certificate in the manager's list; messages: " + string.Join(" | ", messages));
            Assert.Single(before);
            Assert.Equal(2, after.Count);
            HSMCertificate imported = after.Single(c => c.Subject == subject);
            Assert.Equal(before[0].GetPublicKeyString(), imported.GetPublicKeyString());
            Assert.StartsWith("imported-", imported.Alias);
            // The one message: the import's success (its resource's placeholder).
            Assert.Single(messages);
            Assert.StartsWith("MessageBoxForm", messages[0]);
            Assert.Contains("Message_ManualRequestFinalizing_Success", messages[0]);
        }

        /// <summary>
        /// Rules of the import: a certificate of a key the HSM does not hold is refused by the
        /// service (its reason shown in the detailed error) and one that has expired is refused
        /// before anything is sent; the window stays open for another file, and the HSM's list is
        /// unchanged.
        /// </summary>
        [Fact]
        public void ImportRefusesForeignKeyAtTheHsmAndExpiredCertificateBeforeSending()
        {
            string foreign = Path.Combine(Path.GetTempPath(), "ScreenJobsTests-" + Guid.NewGuid().ToString("N") + ".cer");
            string expired = Path.Combine(Path.GetTempPath(), "ScreenJobsTests-" + Guid.NewGuid().ToString("N") + ".cer");
            var messages = new List<string>();
            var answers = new List<string>();
            bool stayedOpen = false;
            int listedAfter = -1;
            using (var servers = new LoginAgentHost.StandInServers())
            {
                try
                {
                    ProgramHost.Run(new string[0], form =>
                    {
                        Common.UserData = new CurrentUserData("hsm-user", "hsm-password", servers.BaseUrl + "qws/default.asmx");
                        bool tried = false;
                        using (var driver = new Ui.DialogDriver(messages))
                        {
                            driver.On<CertificateManagerForm>(manager =>
                            {
                                List<HSMCertificate> listed = HsmCertificates(manager);
                                if (listed.Count == 0)
                                    return false;
                                if (!tried)
                                {
                                    tried = true;
                                    var otherKey = new RsaKeyPairGenerator();
                                    otherKey.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
                                    File.WriteAllBytes(foreign, Issue(otherKey.GenerateKeyPair().Public, "CN=ScreenJobsTests foreign key", DateTime.UtcNow.AddYears(1)).GetEncoded());
                                    File.WriteAllBytes(expired, IssueFor(listed[0], "CN=ScreenJobsTests expired", DateTime.UtcNow.AddHours(-1)).GetEncoded());
                                    Ui.Invoke(manager, "OnImportCertificateClick", null, EventArgs.Empty);
                                    // The service's list again, after the refused imports.
                                    Ui.Invoke(manager, "RefreshCertificatesView");
                                    return false;
                                }
                                if (Ui.Field<System.ComponentModel.BackgroundWorker>(manager, "fetchCertificatesWorker").IsBusy)
                                    return false;
                                listedAfter = listed.Count;
                                manager.Close();
                                return true;
                            });
                            driver.On<ImportCertificateForm>(import =>
                            {
                                var path = Ui.Field<TextBox>(import, "filePathTextBox");
                                foreach (string file in new[] { foreign, expired })
                                {
                                    int shown = messages.Count;
                                    path.Text = file;
                                    Ui.Invoke(import, "ImportButton_Click", null, EventArgs.Empty);
                                    Ui.PumpUntil(() => messages.Count > shown, 30, "the answer to " + file, messages);
                                    answers.Add(messages.Last());
                                }
                                stayedOpen = import.Visible && import.DialogResult == DialogResult.None;
                                import.Close();
                                return true;
                            });
                            Ui.Field<RibbonButton>(form, "certificateManagerButton").PerformClick();
                        }
                    });
                }
                finally
                {
                    Common.UserData = null;
                    Common.HSMService = null;
                    File.Delete(foreign);
                    File.Delete(expired);
                }
            }

            Assert.Equal(2, answers.Count);
            Assert.True(answers[0].StartsWith("DetailedMessage"), string.Join(" | ", answers));
            Assert.Contains("Error_ManualRequestFinalizing_Import", answers[0]);
            Assert.Contains("No key of this HSM matches the certificate", answers[0]);
            // (texts: their resources' placeholders)
            Assert.StartsWith("MessageBoxForm", answers[1]);
            Assert.Contains("Error_ManualRequestFinalizing_General_Detail", answers[1]);
            Assert.True(stayedOpen);
            Assert.Equal(1, listedAfter);
        }

        /// <summary>
        /// In the settings window (orb menu) the user asks, on its SignMaster page, for a new
        /// certificate request from the Bluetooth signing device. No device is connected (nothing in
        /// the program connects one): the request ends in the device's communication error, shown
        /// to the user, and the window takes input again.
        /// </summary>
        [Fact]
        public void SignMasterRequestWithoutConnectedDeviceReportsNotConnected()
        {
            var messages = new List<string>();
            bool enabledAgain = false;
            try
            {
                ProgramHost.Run(new string[0], form =>
                {
                    Common.UserData = new CurrentUserData("bt-user", "bt-password", "http://127.0.0.1:9/");
                    bool requested = false;
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<CertificateRequestForm>(settings =>
                        {
                            if (!requested)
                            {
                                var tabs = Ui.Field<TabControl>(settings, "wizardTabs");
                                tabs.SelectedTab = Ui.Field<TabPage>(settings, "profileTab");
                                requested = true;
                                Ui.Invoke(settings, "OnSignMasterRequestClick", null, EventArgs.Empty);
                                return false;
                            }
                            if (!settings.Enabled || !messages.Any(m => m.Contains(QuameLor.Core.Properties.Resources.Warning_Bluetooth_NotConnected)))
                                return false;
                            enabledAgain = true;
                            settings.Close();
                            return true;
                        });
                        Ui.Field<RibbonOrbMenuItem>(form, "orbSettingsItem").PerformClick();
                    }
                });
            }
            finally
            {
                Common.UserData = null;
            }

            Assert.True(enabledAgain, "messages: " + string.Join(" | ", messages));
            Assert.Single(messages, m => m.StartsWith("MessageBoxForm") && m.Contains(QuameLor.Core.Properties.Resources.Warning_Bluetooth_NotConnected));
        }

        /// <summary>
        /// The settings window asks a connected device for the state of a SignMaster request
        /// (AppSettings.BtService): the device reads the request as XML, with the ticket and nonce
        /// and the request id as attributes of its root, and its answer gives the state.
        /// </summary>
        [Fact]
        public void SignMasterStatusQueryReachesTheDeviceAsXml()
        {
            var service = new BluetoothService();
            System.Xml.XmlElement sent = null;
            service.Transport = xml =>
            {
                var request = new System.Xml.XmlDocument();
                request.LoadXml(xml);
                sent = request.DocumentElement;
                return "<BTQuerySignMasterResponse Result=\"0\"><RequestState>ACCEPTED</RequestState></BTQuerySignMasterResponse>";
            };

            var reply = (QuameLor.Core.Bluetooth.Responses.BTQuerySignMasterResponse)service.SendQuerySignMasterRequest("req-1", "bt-user", "bt-password", "client", false);

            Assert.Equal("req-1", sent.GetAttribute("request_id"));
            Assert.True(sent.HasAttribute("ticket") && sent.GetAttribute("rnd").Length == 24);
            Assert.Equal(QuameLor.Core.Bluetooth.Model.BTPendingCertRequest.RequestState.ACCEPTED, reply.RequestState);
        }

        /// <summary>
        /// The about box (orb menu) of the logged-in account; its notifications button shows
        /// the account's licence state: the user's name, login type and account status.
        /// </summary>
        [Fact]
        public void AboutBoxNotificationsShowTheAccountsLicenceState()
        {
            var messages = new List<string>();
            string details = null, state = null;
            try
            {
                ProgramHost.Run(new string[0], form =>
                {
                    var user = new CurrentUserData("about-user", "about-password", "http://127.0.0.1:9/") { FirstName = "Jana", LastName = "Nováková" };
                    Common.UserData = user;
                    state = user.Type + ": " + user.AccountStatus;
                    using (var driver = new Ui.DialogDriver(messages))
                    {
                        driver.On<AboutForm>(about =>
                        {
                            Ui.Invoke(about, "OnNotificationsClick", null, EventArgs.Empty);
                            about.Close();
                            return true;
                        });
                        driver.On<LicenseForm>(licence =>
                        {
                            details = Ui.Field<TextBox>(licence, "detailsTextBox").Text;
                            licence.Close();
                            return true;
                        });
                        Ui.Field<RibbonOrbMenuItem>(form, "orbAboutItem").PerformClick();
                    }
                });
            }
            finally
            {
                Common.UserData = null;
            }

            Assert.True(details != null, "messages: " + string.Join(" | ", messages));
            Assert.Contains("Jana Nováková", details);
            Assert.Contains(state, details);
        }

        /// <summary>
        /// The HSM certificates the certificate manager lists.
        /// </summary>
        private static List<HSMCertificate> HsmCertificates(CertificateManagerForm manager)
        {
            return Ui.Field<ListView>(manager, "certificatesListView").Items.Cast<ListViewItem>()
                .Select(i => ((CertificateProxy)i.Tag).GetCertificate()).OfType<HSMCertificate>().ToList();
        }

        /// <summary>
        /// A certificate of a test CA for the key of the HSM's certificate, valid until notAfter.
        /// </summary>
        private static BcCertificate IssueFor(HSMCertificate hsm, string subject, DateTime notAfter)
        {
            return Issue(new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(hsm.RawData).GetPublicKey(), subject, notAfter);
        }

        private static BcCertificate Issue(AsymmetricKeyParameter publicKey, string subject, DateTime notAfter)
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair ca = keys.GenerateKeyPair();
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            generator.SetIssuerDN(new X509Name("CN=ScreenJobsTests CA"));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(notAfter.AddYears(-2));
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(publicKey);
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.NonRepudiation));
            return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", ca.Private, random));
        }
    }
}
