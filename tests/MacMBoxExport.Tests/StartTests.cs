/*
 * Checks the program at startup: window title and first page, the log folder, an unreadable config
 * file, closing the window, the About and Activate dialogs, and the three buttons that open web
 * pages through BROWSER.
 */
using System.IO;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsOnPage1AsTrialAndMakesTheLogFolder()
        {
            var app = new App();
            string output = app.Run("show\n");
            Assert.Contains("window \"TalsaTix MBOX to Yahoo Mail Converter (Trial Edition)\"", output);
            Assert.Contains("tab \"Add Files\"", output);
            Assert.Contains("ActLic button \"Activate\"", output);
            Assert.True(Directory.Exists(app.LogFolder));
        }

        [Fact]
        public void AnUnreadableConfigFileAlertsAndStaysTrial()
        {
            var app = new App();
            Directory.CreateDirectory(Path.Combine(app.Home, ".TalsaTixMBOXConverter"));
            // The program fails to read this one-line config file, and the test expects that
            // failure to be reported.
            File.WriteAllText(Path.Combine(app.Home, ".TalsaTixMBOXConverter/MBOXConverter.cfg"), "PType:2\n");
            // The blank line answers the alert that appears at startup.
            string output = app.Run("\nshow\n");
            Assert.Contains("ALERT Warning: ErrorCode008: Error in reading product config file.", output);
            Assert.Contains("(Trial Edition)\"", output);
        }

        [Fact]
        public void ClosingTheWindowEndsTheProgram()
        {
            var app = new App();
            // Closing the window ends the program before show is read, so no window dump is
            // printed and the exit code is non-zero.
            string output = app.Run("close\nshow\n");
            Assert.DoesNotContain("window", output);
            Assert.NotEqual(0, app.ExitCode);
        }

        [Fact]
        public void AboutShowsItsDialog()
        {
            string output = new App().Run("click AboutButton\nshow\nclose\nshow\n");
            Assert.Contains("segue AbtModalSegue: showing AboutUsDlg", output);
            Assert.Contains("dialog AboutUsDlg\nAbtName textField \"TalsaTix MBOX to Yahoo Mail Converter\"", output);
            // After the dialog closes, the next show prints the main window again.
            Assert.Contains("closed AboutUsDlg\nwindow", output);
        }

        [Fact]
        public void ActivateShowsItsDialogAndTheProductStaysTrial()
        {
            string output = new App().Run("click ActLic\nshow\nclose\nshow\n");
            Assert.Contains("segue LicModalSegue: showing ActivateLicDlg", output);
            Assert.Contains("dialog ActivateLicDlg", output);
            Assert.Contains("closed ActivateLicDlg\nwindow \"TalsaTix MBOX to Yahoo Mail Converter (Trial Edition)\"", output);
            Assert.Contains("ActLic button \"Activate\"", output);
        }

        [Fact]
        public void BuyHelpAndSupportOpenTheirPages()
        {
            var app = new App();
            app.Run("click BuyButton\nclick HelpButton\nclick SupportButton\n");
            // Waits until all three clicks have reached browser.log, since they land in the
            // background.
            var opened = app.Opened(3);
            Assert.Contains("https://www.talsatix.com/buy/mbox-converter", opened);
            Assert.Contains("https://www.talsatix.com/help/mbox-converter", opened);
            Assert.Contains("https://www.talsatix.com/support", opened);
        }
    }
}
