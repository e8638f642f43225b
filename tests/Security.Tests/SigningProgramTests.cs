using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The signing program (003_App) started through its own Program.Main.
    /// </summary>
    public class SigningProgramTests
    {
        /// <summary>
        /// With no arguments the main window comes up with its ribbon tabs and the start screen.
        /// </summary>
        [Fact]
        public void MainWindowShowsRibbonAndStartScreen()
        {
            ProgramHost.Run(new string[0], form =>
            {
                AwaitStartCheck(form);
                var ribbon = (Ribbon)form.Controls.Find("mainRibbon", true).Single();
                Assert.True(ribbon.Visible);
                Assert.NotEmpty(ribbon.Tabs);
                Assert.Contains(ribbon.ActiveTab, ribbon.Tabs);

                Control startScreen = form.Controls.Find("splashPanel", true).Single();
                Assert.True(startScreen.Visible);
                Assert.True(startScreen.Controls.Find("splashOpenButton", true).Single().Visible);
            });
        }

        /// <summary>
        /// With a PDF file in the arguments: the main window opens it (title and page status name
        /// it, the start screen is gone); the ribbon's Close button brings the start screen back.
        /// </summary>
        [Fact]
        public void PdfInArgumentsIsOpened()
        {
            string pdf = Path.Combine(Path.GetTempPath(), "Signer-" + Guid.NewGuid().ToString("N") + ".pdf");
            using (var document = new PdfSharp.Pdf.PdfDocument())
            {
                document.AddPage();
                document.AddPage();
                document.Save(pdf);
            }
            try
            {
                ProgramHost.Run(new[] { pdf }, form =>
                {
                    AwaitStartCheck(form);
                    // Util.ExtractFileName splits Windows paths only: under Mono the title shows the whole path.
                    Assert.Contains(" - ", form.Text);
                    Assert.EndsWith(Path.GetFileName(pdf), form.Text);
                    var status = (StatusStrip)form.Controls.Find("statusStrip", true).Single();
                    Assert.Equal("1 / 2", status.Items.Find("fileStatusLabel", false).Single().Text);
                    Control startScreen = form.Controls.Find("splashPanel", true).Single();
                    Assert.False(startScreen.Visible);

                    var ribbon = (Ribbon)form.Controls.Find("mainRibbon", true).Single();
                    ribbon.Tabs.SelectMany(tab => tab.Panels).SelectMany(panel => panel.Items).Single(item => item.Name == "closeButton").PerformClick();
                    Assert.True(startScreen.Visible);
                    Assert.DoesNotContain(Path.GetFileName(pdf), form.Text);
                });
            }
            finally
            {
                File.Delete(pdf);
            }
        }

        /// <summary>
        /// A language forced in the settings that is the regional format's language but not the
        /// UI's: the UI language becomes the forced one; the regional format stays.
        /// </summary>
        [Fact]
        public void ForcedUiLanguageIsAppliedWhenOnlyTheFormatLanguageMatches()
        {
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
            using (var registry = new LoginAgentHost.RegistryValues())
            {
                registry.Set(PdfSigningJobsTests.SignerUserKey, "ForceUILanguage", "de");
                try
                {
                    Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                    Assert.True((bool)typeof(App.Signing.Program).GetMethod("ApplyForcedUiLanguage", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
                    Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
                    Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = uiCulture;
                }
            }
        }

        /// <summary>
        /// Waits for the certificate expiry check the shown window starts; the warning it
        /// shows when a certificate of the user's store expires soon is closed without opening
        /// the certificate manager, as a user answers No.
        /// </summary>
        private static void AwaitStartCheck(App.Signing.SigningForm form)
        {
            using (new Ui.DialogDriver(new List<string>()))
                Ui.PumpUntil(() => Ui.Field<System.Timers.Timer>(form, "autoSaveTimer") != null
                    && !Ui.Field<BackgroundWorker>(form, "refreshWorker").IsBusy, 30, "the expiry check at start");
        }
    }
}
