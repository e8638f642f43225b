using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using App.Signing;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using QuameLor.Core;
using QuameLor.Core.HSM;
using QuameLor.Core.Login.Agent;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Security.Tests
{
    /// <summary>
    /// Account and certificate jobs of the signing program, run from its own start (ProgramHost):
    /// login through the login agent, certificate expiry check, certificate manager (store and HSM
    /// certificates), CMS encrypt/decrypt test window, eToken PIN cache.
    /// </summary>
    public class AccountJobsTests
    {
        private const string SignerUserKey = @"HKEY_CURRENT_USER\Software\Dalvavia\Long-Term Docs Signer";
        private const string SignerMachineKey = @"HKEY_LOCAL_MACHINE\Software\Dalvavia\Long-Term Docs Signer";

        /// <summary>
        /// When its window is shown the program asks the login agent, which it starts from its
        /// install folder, and shows the agent's answer on the status bar; the agent's user
        /// becomes the program's user (the agent knows no login of this user: FAILED-NO-LOGIN).
        /// </summary>
        [Fact]
        public void ProgramStartsLoginAgentAndShowsItsAnswer()
        {
            using (var servers = new LoginAgentHost.StandInServers())
            using (var registry = new LoginAgentHost.RegistryValues())
            using (var agents = new StartedAgents())
            {
                registry.Set(SignerUserKey, "Debug_UserEnv", "Prod");
                registry.Set(SignerUserKey, "Debug_PDFA_Url", servers.BaseUrl + "ws/ltd.asmx");
                registry.Set(SignerUserKey, "Debug_QWS_Url", servers.BaseUrl + "qws/default.asmx");
                registry.Set(SignerMachineKey, "InstallDir", TestPaths.ProjectOutput("004_App"));
                try
                {
                    ProgramHost.Run(new string[0], form =>
                    {
                        var label = Ui.Field<ToolStripStatusLabel>(form, "toolStripStatusLabel1");
                        Ui.PumpUntil(() => label.Text == "FAILED-NO-LOGIN", 60, "the login agent's answer on the status bar");
                        Assert.Equal(Color.Gray, label.ForeColor);
                        Assert.NotNull(Common.UserData);
                        Assert.Null(Common.UserData.UserName);
                    }, 120, loginAgent: true);
                    Assert.NotEmpty(agents.Collect());
                }
                finally
                {
                    Common.UserData = null;
                }
            }
        }

        /// <summary>
        /// Rules of the agent's answer: a user whose services were not reached puts the program
        /// offline with the offline notice; a later successful login with saved credentials brings
        /// it back online with the user's name and address, after telling the user.
        /// </summary>
        [Fact]
        public void LoginAnswerSwitchesOfflineAndBack()
        {
            bool wasOffline = LTDServer.Instance.OfflineMode;
            ProgramHost.Run(new string[0], form =>
            {
                var messages = new List<string>();
                using (new Ui.DialogDriver(messages))
                {
                    var user = new CurrentUserData(false) { UserName = "jane.doe@example.test", FirstName = "Jane", LastName = "Doe", Remember = true };
                    Ui.Invoke(form, "ShowLoginResponse", new LoginVerificationResponse { UserData = user, LTDInfo = new WebServiceInfo { Available = false } });
                    Assert.True(LTDServer.Instance.OfflineMode);
                    Assert.Equal(Util.RetrieveString("OfflineMode"), Ui.Field<ToolStripStatusLabel>(form, "toolStripStatusLabel3").Text);
                    Assert.Empty(messages);

                    Ui.Invoke(form, "ShowLoginResponse", new LoginVerificationResponse { UserData = user, LTDInfo = new WebServiceInfo { Available = true } });
                    Ui.PumpUntil(() => messages.Count > 0, 10, "the login message");
                    Assert.False(LTDServer.Instance.OfflineMode);
                    Assert.Equal("jane.doe@example.test", LTDServer.Instance.User.Email);
                    Assert.Equal("Jane Doe", LTDServer.Instance.User.FullName);
                    Assert.True(LTDServer.Instance.IsLoginSaved);
                    Assert.StartsWith("MessageBoxForm: " + Util.RetrieveString("Success"), messages.Single());
                }
            });
            LTDServer.Instance.OfflineMode = wasOffline;
        }

        /// <summary>
        /// A certificate of the user's store expiring within the warning period is
        /// found by the program's periodic expiry check; the user answers the warning with Yes and
        /// the certificate manager opens, listing it (marked as close to expiry) together with the
        /// certificates of the user's HSM, which the QWS service lists.
        /// </summary>
        [Fact]
        public void ExpiringCertificateWarningOpensManagerWithStoreAndHsmCertificates()
        {
            string subject = "CN=AccountJobsTests expiry " + Guid.NewGuid().ToString("N");
            ExpiringStoreCertificate certificate = null;
            var rows = new List<ListViewItem>();
            var messages = new List<string>();
            using (var servers = new LoginAgentHost.StandInServers())
            {
                try
                {
                    ProgramHost.Run(new string[0], form =>
                    {
                        // The check at start found nothing; the certificate comes now and the next
                        // check (the timer's) finds it.
                        Ui.PumpUntil(() => !Ui.Field<BackgroundWorker>(form, "refreshWorker").IsBusy, 30, "the expiry check at start");
                        certificate = new ExpiringStoreCertificate(subject, DateTime.UtcNow.AddDays(10));
                        // The user of a company account whose signing service is the QWS stand-in.
                        Common.UserData = new CurrentUserData("hsm-user", "hsm-password", servers.BaseUrl + "qws/default.asmx");
                        using (new AnswerDriver()
                            .On("MessageBoxForm", dialog => { messages.Add(dialog.Text); dialog.DialogResult = DialogResult.Yes; return true; })
                            .On("CertificateManagerForm", dialog =>
                            {
                                ListView list = Ui.Field<ListView>(dialog, "certificatesListView");
                                if (!list.Items.Cast<ListViewItem>().Any(i => ((CertificateProxy)i.Tag).GetCertificate() is HSMCertificate))
                                    return false;
                                rows.AddRange(list.Items.Cast<ListViewItem>());
                                dialog.Close();
                                return true;
                            }))
                        {
                            Ui.Invoke(form, "OnWorkerPollTimer", null, null);
                            Ui.PumpUntil(() => rows.Count > 0, 60, "the certificate manager's list", messages);
                        }
                    });
                }
                finally
                {
                    certificate?.Dispose();
                    Common.UserData = null;
                    Common.HSMService = null;
                }
            }

            Assert.Equal(new[] { QuameLor.Core.Properties.Resources.Warning }, messages);
            ListViewItem expiring = rows.Single(r => r.Text.StartsWith(subject.Substring(3)));
            Assert.Equal(Constants.Colors.LVI_CLOSEEXPIRATION, expiring.ForeColor);
            ListViewItem hsm = rows.Single(r => ((CertificateProxy)r.Tag).GetCertificate() is HSMCertificate);
            Assert.StartsWith("QWS stand-in seal", hsm.Text);
        }

        /// <summary>
        /// Rules of the expiry check: only certificates with their key that expire within the
        /// warning period (30 days unless set) count, soonest first; one with a later certificate
        /// of the same holder and issuer, or with a pending renewal request, counts as renewed and
        /// is left out when renewed ones are excluded.
        /// </summary>
        [Fact]
        public void ExpiryCheckTakesKeyedCertificatesInThePeriodAndLeavesRenewedOnesOut()
        {
            Util.Initialize("Security.Tests");
            var storage = new SBCustomCertStorage.TElMemoryCertStorage();
            storage.Add(StorageCertificate("CN=Expiring soon", DateTime.UtcNow.AddDays(10), true));
            storage.Add(StorageCertificate("CN=Expiring first", DateTime.UtcNow.AddDays(4), true));
            storage.Add(StorageCertificate("CN=Expiring later", DateTime.UtcNow.AddDays(60), true));
            storage.Add(StorageCertificate("CN=Expired", DateTime.UtcNow.AddDays(-1), true));
            storage.Add(StorageCertificate("CN=Without key", DateTime.UtcNow.AddDays(5), false));
            storage.Add(StorageCertificate("CN=Renewed", DateTime.UtcNow.AddDays(3), true));
            storage.Add(StorageCertificate("CN=Renewed", DateTime.UtcNow.AddDays(300), true));
            var pending = new List<QuameLor.Core.PS.PSPendingRequest>();

            List<QuameLor.Core.PS.PSRenewalData> all = CertRenewalProcessor.RunExpirationCheck(ExpirationCheckOptions.None, storage, pending);
            Assert.Equal(new[] { "Renewed", "Expiring first", "Expiring soon" }, all.Select(r => r.SubjectCN));
            Assert.Equal(new[] { true, false, false }, all.Select(r => r.AlreadyRenewed));

            var request = new QuameLor.Core.PS.PSPendingRequest { PendingType = QuameLor.Core.PS.PSPendingRequest.PendingRequestType.Renewal };
            request.CertInfo.SerialHEX = all.Single(r => r.SubjectCN == "Expiring soon").SerialNoHex;
            pending.Add(request);
            List<QuameLor.Core.PS.PSRenewalData> toRenew = CertRenewalProcessor.RunExpirationCheck(ExpirationCheckOptions.ExcludeAlreadyRenewedCertificates, storage, pending);
            Assert.Equal(new[] { "Expiring first" }, toRenew.Select(r => r.SubjectCN));
            Assert.InRange(toRenew.Single().ExpDays, 3, 4);
        }

        /// <summary>
        /// A pending request whose certificate is in the user's store is processed: its private
        /// key, saved with the program's own key password, is loaded back and coupled to the
        /// certificate.
        /// </summary>
        [Fact]
        public void PendingRequestKeySavedByTheProgramIsLoadedBack()
        {
            Util.Initialize("Security.Tests");
            using (var stored = new StoreCertificate("CN=AccountJobsTests pending " + Guid.NewGuid().ToString("N")))
            {
                var key = new SBPublicKeyCrypto.TElRSAKeyMaterial();
                key.LoadSecret(Org.BouncyCastle.Pkcs.PrivateKeyInfoFactory.CreatePrivateKeyInfo(stored.PrivateKey).GetEncoded());
                var request = new SBPKCS10.TElCertificateRequest { PreserveKeyMaterial = true };
                request.SetKeyMaterial(key);
                request.Generate(0, 2048, 8);
                request.SaveToBuffer(out byte[] pkcs10);
                // The password the program saves a pending request's key with.
                var password = (string)typeof(CertRenewalProcessor).Assembly.GetType("App.Signing.StringTable")
                    .GetMethod("GetString2", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { 276906 });
                request.SaveKeyToBufferPEM(out byte[] pem, password);
                var pending = new QuameLor.Core.PS.PSPendingRequest();
                // Encrypted as the program's submit and renewal save them: with the key of its version.
                byte[] recordKey = Util.GetKeyForVersion(pending.EncryptionVersion);
                pending.EncryptedPKCS10 = Util.EncryptAESToCompoundString(pkcs10, recordKey, out RetCodes _);
                pending.EncryptedPrivateKey = Util.EncryptAESToCompoundString(pem, recordKey, out RetCodes _);

                Assert.True(CertRenewalProcessor.ProcessPendingRequest(pending, false), CertRenewalProcessor.Error.Message);
                Assert.Equal(stored.Certificate.SerialNumber.ToByteArray(), CertRenewalProcessor.GetCertificate().SerialNumber);
            }
        }

        /// <summary>
        /// A self-signed certificate valid until notAfter, with its private key (loaded from a
        /// PKCS#12) or without.
        /// </summary>
        internal static SBX509.TElX509Certificate StorageCertificate(string subject, DateTime notAfter, bool withKey)
        {
            var random = new SecureRandom();
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(random, 1024));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            var generator = new Org.BouncyCastle.X509.X509V3CertificateGenerator();
            generator.SetSerialNumber(new BigInteger(64, random).Add(BigInteger.One));
            generator.SetIssuerDN(new X509Name(subject));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetNotBefore(notAfter.AddYears(-1));
            generator.SetNotAfter(notAfter);
            generator.SetPublicKey(pair.Public);
            Org.BouncyCastle.X509.X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", pair.Private, random));
            var result = new SBX509.TElX509Certificate();
            if (!withKey)
            {
                result.LoadFromBuffer(certificate.GetEncoded());
                return result;
            }
            var pkcs12 = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
            pkcs12.SetKeyEntry("key", new Org.BouncyCastle.Pkcs.AsymmetricKeyEntry(pair.Private), new[] { new Org.BouncyCastle.Pkcs.X509CertificateEntry(certificate) });
            using (var buffer = new MemoryStream())
            {
                pkcs12.Save(buffer, "test".ToCharArray(), random);
                result.LoadFromBufferPFX(buffer.ToArray(), "test");
            }
            return result;
        }

        /// <summary>
        /// The CMS test window encrypts its input to the certificate chosen in the
        /// certificate dialog (a CMS EnvelopedData for that recipient, shown in Base64) and
        /// decrypts it back with the same certificate's key.
        /// </summary>
        [Fact]
        public void CmsDialogEncryptsToChosenCertificateAndDecryptsBack()
        {
            string subject = "CN=AccountJobsTests CMS " + Guid.NewGuid().ToString("N");
            const string text = "Příliš žluťoučký kůň: CMS test";
            using (var certificate = new ExpiringStoreCertificate(subject, DateTime.UtcNow.AddYears(1)))
            {
                string encrypted = null, decrypted = null, errors = null;
                ProgramHost.Run(new string[0], form =>
                {
                    using (var dialog = new CmsDialog())
                    using (new AnswerDriver().On("CertDlg", certDlg => ChooseCertificate(certDlg, subject)))
                    {
                        dialog.Show(form);
                        var input = Ui.Field<TextBox>(dialog, "textBoxInput");
                        var result = Ui.Field<TextBox>(dialog, "textBoxResult");
                        input.Text = text;
                        Ui.Invoke(dialog, "buttonEncrypt_Click", null, EventArgs.Empty);
                        encrypted = result.Text;
                        input.Text = encrypted;
                        Ui.Invoke(dialog, "buttonDecryptText_Click", null, EventArgs.Empty);
                        decrypted = result.Text;
                        errors = Ui.Field<TextBox>(dialog, "textBoxError").Text;
                    }
                });

                Assert.Equal(string.Empty, errors);
                var enveloped = new Org.BouncyCastle.Cms.CmsEnvelopedData(Convert.FromBase64String(encrypted));
                var recipient = (Org.BouncyCastle.Cms.KeyTransRecipientInformation)enveloped.GetRecipientInfos().GetRecipients().Cast<object>().Single();
                Assert.Equal(new BigInteger(certificate.Certificate.GetSerialNumberString(), 16), recipient.RecipientID.SerialNumber);
                Assert.Equal(text, decrypted);
            }
        }

        /// <summary>
        /// With the eToken's persistent PIN cache mode set, the program opens the PIN cache at
        /// start with the machine's settings: enabled, its lifetime held to the 60-minute maximum
        /// (no extra lifetime allowed).
        /// </summary>
        [Fact]
        public void PersistentPinCacheOpensAtStartWithMachineSettings()
        {
            const string eTokenMachineKey = @"HKEY_LOCAL_MACHINE\Software\Dalvavia\eToken";
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(eTokenMachineKey, "PinCacheMode", (int)QuameLor.Core.CustomUrlScheme.WebAPI.ePinCacheMode.Persistent);
                // CacheEnable and CacheLifeTime: the placeholders of their hidden names (Lng.ITEM).
                registry.Set(eTokenMachineKey, "S15443", 1);
                registry.Set(eTokenMachineKey, "S15472", 90);
                PinCacheSettings cache = null;
                ProgramHost.Run(new string[0], form => cache = AppSettings.PinCache);

                Assert.NotNull(cache);
                Assert.True(cache.Enabled);
                Assert.True(cache.FromHKLM);
                Assert.Equal(60, cache.LifeTime);
            }
        }

        /// <summary>
        /// In the certificate dialog, once its list is loaded: selects the certificate of that
        /// subject and presses the select button.
        /// </summary>
        private static bool ChooseCertificate(Form dialog, string subject)
        {
            ListView list = Ui.Field<ListView>(dialog, "certListView");
            ListViewItem item = list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(s => s.Text.Contains(subject.Substring(3))));
            if (item == null)
                return false;
            item.Selected = true;
            list.FocusedItem = item;
            Ui.Field<Button>(dialog, "selectButton").PerformClick();
            return true;
        }

        /// <summary>
        /// While it lives, hands each window of the program that is shown and whose type has that
        /// name to its action, until the action returns true (a window it cannot answer within
        /// 30 s is closed).
        /// </summary>
        private sealed class AnswerDriver : IDisposable
        {
            private readonly Timer timer = new Timer { Interval = 200 };
            private readonly Dictionary<string, Func<Form, bool>> actions = new Dictionary<string, Func<Form, bool>>();
            private readonly HashSet<Form> done = new HashSet<Form>();
            private readonly Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();

            public AnswerDriver()
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!form.Visible || done.Contains(form) || !actions.TryGetValue(form.GetType().Name, out Func<Form, bool> action))
                            continue;
                        if (action(form))
                            done.Add(form);
                        else if (!seen.ContainsKey(form))
                            seen[form] = DateTime.UtcNow;
                        else if (DateTime.UtcNow - seen[form] > TimeSpan.FromSeconds(30))
                        {
                            // Not answerable (the test then fails on what did not happen).
                            done.Add(form);
                            form.Close();
                        }
                    }
                };
                timer.Start();
            }

            public AnswerDriver On(string typeName, Func<Form, bool> action)
            {
                actions[typeName] = action;
                return this;
            }

            public void Dispose() => timer.Dispose();
        }

        /// <summary>
        /// A StoreCertificate for signing and encryption, valid until notAfter, removed again on
        /// Dispose; Certificate is its .NET form.
        /// </summary>
        internal sealed class ExpiringStoreCertificate : IDisposable
        {
            private readonly StoreCertificate stored;

            public X509Certificate2 Certificate { get; }

            public ExpiringStoreCertificate(string subject, DateTime notAfter)
            {
                stored = new StoreCertificate(subject, notAfter, KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment);
                Certificate = new X509Certificate2(stored.Certificate.GetEncoded());
            }

            public void Dispose() => stored.Dispose();
        }

        /// <summary>
        /// The login agents the program under test started (children of this process running
        /// Signer.LoginAgent.exe), ended on Dispose with the pipe files they and the program left.
        /// </summary>
        private sealed class StartedAgents : IDisposable
        {
            private readonly HashSet<string> pipeFiles = new HashSet<string>(PipeFiles());

            private readonly List<int> started = new List<int>();

            private static IEnumerable<string> PipeFiles() => Directory.GetFiles(Path.GetTempPath(), "CoreFxPipe_*");

            /// <summary>
            /// Adds the agents started so far (Linux: /proc/PID/stat names the parent, cmdline the
            /// program).
            /// </summary>
            public List<int> Collect()
            {
                int self = Process.GetCurrentProcess().Id;
                foreach (string dir in Directory.GetDirectories("/proc"))
                {
                    if (!int.TryParse(Path.GetFileName(dir), out int pid) || started.Contains(pid))
                        continue;
                    try
                    {
                        string stat = File.ReadAllText(Path.Combine(dir, "stat"));
                        string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                        if (int.Parse(fields[1]) == self && File.ReadAllText(Path.Combine(dir, "cmdline")).Contains("Signer.LoginAgent.exe"))
                            started.Add(pid);
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        // Ended meanwhile, or not readable.
                    }
                }
                return started;
            }

            public void Dispose()
            {
                foreach (int pid in Collect())
                {
                    try
                    {
                        using (Process agent = Process.GetProcessById(pid))
                        {
                            agent.Kill();
                            agent.WaitForExit(10000);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Already ended.
                    }
                }
                foreach (string file in PipeFiles().Where(f => !pipeFiles.Contains(f)))
                    File.Delete(file);
            }
        }
    }
}
